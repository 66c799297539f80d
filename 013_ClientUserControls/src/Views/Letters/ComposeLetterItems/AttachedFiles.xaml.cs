/*
 * Attachment list control that exposes its items and four action commands as dependency
 * properties, so a parent view or view model binds them in. XAML inside the control raises the
 * static routed commands. The command bindings added in the constructor catch these as they bubble
 * up and forward each parameter to the bound command property. A routed command whose matching
 * property is unbound does nothing.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ClientCommand;
using ClientUserControls.Models.Letters.Data;

namespace ClientUserControls.Views.Letters.ComposeLetterItems
{
    /// <summary>
    /// Interaction logic for AttachedFiles.xaml
    /// </summary>
    public partial class AttachedFiles : UserControl
    {
        /// <summary>
        /// Static routed commands let XAML templates raise them by name. The instance bindings below
        /// forward each one to the matching bindable command property.
        /// </summary>
        public static RoutedCommand AddAttachmentRoutedCommand { get; } = new RoutedCommand("AddAttachmentRoutedCommand", typeof(AttachedFiles));
        public static RoutedCommand RemoveAttachmentRoutedCommand { get; } = new RoutedCommand("RemoveAttachmentRoutedCommand", typeof(AttachedFiles));
        public static RoutedCommand SaveAttachmentRoutedCommand { get; } = new RoutedCommand("SaveAttachmentRoutedCommand", typeof(AttachedFiles));
        public static RoutedCommand OpenAttachToSendRoutedCommand { get; } = new RoutedCommand("OpenAttachToSendRoutedCommand", typeof(AttachedFiles));

        /// <summary>
        /// Bound by the host and invoked when AddAttachmentRoutedCommand reaches this control.
        /// </summary>
        public SyncCommand AddAttachmentCommand
        {
            get => (SyncCommand) GetValue(AddAttachmentCommandProperty);
            set => SetValue(AddAttachmentCommandProperty, value);
        }

        /// <summary>
        /// The generic argument gives the item type the bound command expects; the routed parameter
        /// is passed to it as an untyped object.
        /// </summary>
        public SyncCommand<AttachToSend> RemoveAttachmentCommand
        {
            get => (SyncCommand<AttachToSend>)GetValue(RemoveAttachmentCommandProperty);
            set => SetValue(RemoveAttachmentCommandProperty, value);
        }


        public SyncCommand<AttachedFile> SaveAttachmentCommand
        {
            get => (SyncCommand<AttachedFile>)GetValue(SaveAttachmentCommandProperty);
            set => SetValue(SaveAttachmentCommandProperty, value);
        }


        /// <summary>
        /// Asynchronous command, unlike the other three, so its handler invokes it through the
        /// ICommand interface.
        /// </summary>
        public IAsyncCommand<AttachToSend> OpenAttachToSendCommand
        {
            get => (IAsyncCommand<AttachToSend>)GetValue(OpenAttachToSendCommandProperty);
            set => SetValue(OpenAttachToSendCommandProperty, value);
        }

        /// <summary>
        /// Source sequence for the displayed attachments; it is typed as IEnumerable, so any
        /// collection can be bound.
        /// </summary>
        public IEnumerable AttachmentsList
        {
            get => (IEnumerable) GetValue(AttachmentsListProperty);
            set => SetValue(AttachmentsListProperty, value);
        }


        /// <summary>
        /// Every registration here defaults to null, so each command stays inert until a binding
        /// supplies one.
        /// </summary>
        public static readonly DependencyProperty AddAttachmentCommandProperty =
            DependencyProperty.Register("AddAttachmentCommand", typeof(SyncCommand), typeof(AttachedFiles),
                new PropertyMetadata(null));

        public static readonly DependencyProperty RemoveAttachmentCommandProperty =
            DependencyProperty.Register("RemoveAttachmentCommand", typeof(SyncCommand<AttachToSend>),
                typeof(AttachedFiles),
                new PropertyMetadata(null));

        public static readonly DependencyProperty SaveAttachmentCommandProperty =
            DependencyProperty.Register("SaveAttachmentCommand", typeof(SyncCommand<AttachedFile>),
                typeof(AttachedFiles),
                new PropertyMetadata(null));

        public static readonly DependencyProperty OpenAttachToSendCommandProperty =
            DependencyProperty.Register("OpenAttachToSendCommand", typeof(IAsyncCommand<AttachToSend>),
                typeof(AttachedFiles),
                new PropertyMetadata(null));

        public static readonly DependencyProperty AttachmentsListProperty =
            DependencyProperty.Register("AttachmentsList", typeof(IEnumerable),
                typeof(AttachedFiles),
                new PropertyMetadata(null));


        #region Constructors

        public AttachedFiles()
        {
            InitializeComponent();
            // Runs once per instance, so every control carries its own four command bindings.
            SetUpCommands();
        }

        #endregion


        /// <summary>
        /// Each CommandBinding pairs a routed command with an Executed handler and no CanExecute
        /// handler. The handlers call Execute directly, without asking the bound command's
        /// CanExecute.
        /// </summary>
        private void SetUpCommands()
        {
            // Instance bindings handle these commands for this control. Each handler passes
            // the routed parameter through unchanged.
            CommandBindings.Add(new CommandBinding(AddAttachmentRoutedCommand,
                delegate(object sender, ExecutedRoutedEventArgs args)
                {
                    // Null-conditional call: if AddAttachmentCommand was never bound, nothing runs
                    // when the routed command arrives.
                    AddAttachmentCommand?.Execute(args.Parameter);
                }));

            CommandBindings.Add(new CommandBinding(RemoveAttachmentRoutedCommand,
                delegate(object sender, ExecutedRoutedEventArgs args)
                {
                    RemoveAttachmentCommand?.Execute(args.Parameter);
                }));

            CommandBindings.Add(new CommandBinding(SaveAttachmentRoutedCommand,
                delegate(object sender, ExecutedRoutedEventArgs args)
                {
                    SaveAttachmentCommand?.Execute(args.Parameter);
                }));

            // The value is cast to ICommand before Execute, so the interface's void
            // Execute(object) is called and no task is awaited here.
            CommandBindings.Add(new CommandBinding(OpenAttachToSendRoutedCommand,
                delegate(object sender, ExecutedRoutedEventArgs args)
                {
                    ((ICommand)OpenAttachToSendCommand)?.Execute(args.Parameter);
                }));
        }
    }
}
