/*
 * A WPF control that holds a project's id, full name, icon settings, a highlight flag and a click
 * command, all as dependency properties so they can be bound and styled. The constructor hooks the
 * tunnelling left-button press, and each press runs the click command with the click parameter.
 * Only the command and its parameter are read by the class itself; the other values have no change
 * callbacks and simply hold whatever is assigned or bound.
 */
using ClientCommand;
using ClientExtensions.Types;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace ClientUserControls.Controls
{
    public sealed class ProjectItemControl:
        System.Windows.Controls.Control
    {
        /// <summary>
        /// Defaults to 0 until set or bound.
        /// </summary>
        public int ProjectId
        {
            get => (int)GetValue(ProjectIdProperty);
            set => SetValue(ProjectIdProperty, value);
        }

        /// <summary>
        /// Defaults to null, so readers must allow for no name.
        /// </summary>
        public string FullName
        {
            get => (string)GetValue(FullNameProperty);
            set => SetValue(FullNameProperty, value);
        }

        // SyncCommand
        public SyncCommand<int> ClickCommand
        {
            // The cast needs the stored value to be a SyncCommand<int> or null, which the
            // registered property type enforces.
            get => (SyncCommand<int>)GetValue(ClickCommandProperty);
            set => SetValue(ClickCommandProperty, value);
        }

        /// <summary>
        /// Typed as object and passed to the command unchanged; it defaults to null when nothing is
        /// bound.
        /// </summary>
        public object ClickCommandParameter
        {
            get => GetValue(ClickCommandParameterProperty);
            set => SetValue(ClickCommandParameterProperty, value);
        }

        /// <summary>
        /// Defaults to 0.0, so an icon sized from this gets no size unless a value is supplied.
        /// </summary>
        public double IconSize
        {
            get => (double)GetValue(IconSizeProperty);
            set => SetValue(IconSizeProperty, value);
        }

        /// <summary>
        /// Defaults to the enum's default value.
        /// </summary>
        public IconType IconType
        {
            get => (IconType)GetValue(IconTypeProperty);
            set => SetValue(IconTypeProperty, value);
        }

        public Brush IconForeground
        {
            get => (Brush)GetValue(IconForegroundProperty);
            set => SetValue(IconForegroundProperty, value);
        }

        /// <summary>
        /// Defaults to false; nothing in this class reads it.
        /// </summary>
        public bool HighlightOnMouseOver
        {
            get => (bool)GetValue(HighlightOnMouseOverProperty);
            set => SetValue(HighlightOnMouseOverProperty, value);
        }

        // Dependency property.
        public static readonly DependencyProperty ProjectIdProperty = DependencyProperty.Register(
            "ProjectId",
            typeof(int),
            typeof(ProjectItemControl),
            new PropertyMetadata(default(int)));

        // Dependency property.
        public static readonly DependencyProperty FullNameProperty = DependencyProperty.Register(
            "FullName",
            typeof(string),
            typeof(ProjectItemControl),
            new PropertyMetadata(null));

        // Dependency property.
        public static readonly DependencyProperty ClickCommandProperty = DependencyProperty.Register(
            "ClickCommand",
            typeof(SyncCommand<int>),
            typeof(ProjectItemControl),
            new PropertyMetadata(null));

        /// <summary>
        /// Registered with a null default, so a click with no binding passes null to the command.
        /// </summary>
        public static readonly DependencyProperty ClickCommandParameterProperty = DependencyProperty.Register(
            "ClickCommandParameter",
            typeof(object),
            typeof(ProjectItemControl),
            new PropertyMetadata(null));

        // Dependency property.
        public static readonly DependencyProperty IconSizeProperty = DependencyProperty.Register(
            "IconSize",
            typeof(double),
            typeof(ProjectItemControl),
            new PropertyMetadata(default(double)));

        // Dependency property.
        public static readonly DependencyProperty IconTypeProperty = DependencyProperty.Register(
            "IconType",
            typeof(IconType),
            typeof(ProjectItemControl),
            new PropertyMetadata(default(IconType)));

        // Dependency property.
        public static readonly DependencyProperty IconForegroundProperty = DependencyProperty.Register(
            "IconForeground",
            typeof(Brush),
            typeof(ProjectItemControl),
            new PropertyMetadata(null));

        // Dependency property.
        // Flag.
        public static readonly DependencyProperty HighlightOnMouseOverProperty = DependencyProperty.Register(
            "HighlightOnMouseOver",
            typeof(bool),
            typeof(ProjectItemControl),
            new PropertyMetadata(false));

        public ProjectItemControl()
        {
            // The Preview event tunnels, so the handler runs before child elements see the press,
            // even if a child later marks the event handled.
            PreviewMouseLeftButtonDown += ProjectItemControl_PreviewMouseLeftButtonDown;
        }

        private void ProjectItemControl_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Runs on press rather than release, once per press. Does nothing when no command is
            // set. It leaves e.Handled unchanged, so the press still reaches other handlers.
            ClickCommand?.Execute(ClickCommandParameter);
        }
    }
}
