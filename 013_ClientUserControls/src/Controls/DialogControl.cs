using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using ClientExtensions;
using ClientExtensions.Contracts.Dialog;
using ClientExtensions.Types;
using ClientExtensions.Helpers;
using ClientUserControls.AbstractClasses;
using ClientUserControls.Events.Letters;
using Prism.Events;
using Prism.Ioc;


namespace ClientUserControls.Controls {
/// <summary>
/// Библиотека для диалогов.
///
/// ==========================================================
/// Создание диалога подразумевает создание обычного user control,
/// который будет выполнять функцию View модели (Решения подхода на основе контента),
/// после чего создается класс-модель "наследуясь" от IDialogBase.
/// ==========================================================
/// 
/// USAGE:
///   - В XAML макете добавить Control и назначить его свойству DialogName значение DialogControlName.Type,
///     где Type является одним из перечисленны значений DialogControlName.
///   - В преложении откройте диалог с помощью метода OpenDialogAsync, который вернет результат диалога.
///     OpenDialogAsync работает аналогично MessageBox.Show, но не блокирует вызывающий метод.
/// </summary>
    public class DialogControl : ContentControl {
    /// <summary>
    /// Static registry keyed by name, shared by every instance; two loaded controls with the same
    /// DialogName make the second Loaded throw on Add.
    /// </summary>
    private static readonly Dictionary<DialogControlName, DialogControl> dialog_controls = new Dictionary<DialogControlName, DialogControl>();
    private DependencyObject parent_element;
    private IEventAggregator event_aggregator;
    private object data_template_key;
    private Border outer_border;
    // Completes the open dialog's task with the default result; set on each open.
    private Action close_with_default;

    #region DependencyProperty
    public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register("IsOpen", typeof(bool), typeof(DialogControl), new PropertyMetadata(false, null));
    public static readonly DependencyProperty DialogNameProperty = DependencyProperty.Register("DialogName", typeof(DialogControlName), typeof(DialogControl), new PropertyMetadata(DialogControlName.Empty));
    #endregion

    public bool IsOpen
    {
	    get => (bool)GetValue(IsOpenProperty);
	    set => SetValue(IsOpenProperty, value);
    }
    public DialogControlName DialogName
    {
	    get => (DialogControlName)GetValue(DialogNameProperty);
	    set => SetValue(DialogNameProperty, value);
    }

    public static readonly DependencyProperty ContentBackgroundProperty = DependencyProperty.Register("ContentBackground", typeof(Brush), typeof(DialogControl), new PropertyMetadata(null));

    public Brush ContentBackground
    {
	    get => (Brush)GetValue(ContentBackgroundProperty);
	    set => SetValue(ContentBackgroundProperty, value);
    }

    public DialogControl()
    {
        Loaded += DialogControl_Loaded;
        Unloaded += DialogControl_Unloaded;
        MouseLeftButtonDown+=DialogControlOnMouseLeftButtonDown;
        // Resolving here requires the Prism container to be set up before any DialogControl is
        // constructed, including from XAML.
        this.event_aggregator = ContainerLocator.Current.Resolve<IEventAggregator>();
    }

    private void DialogControlOnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
	    // Only the Main host closes on a click that lands directly on the ScrollViewer, i.e.
	    // outside the dialog content; the result task is then completed with the default result.
	    if (IsOpen && DialogName== DialogControlName.Main && e.OriginalSource is ScrollViewer)
	    {
		    var focus = Keyboard.FocusedElement;
		    IsOpen = false;
		    this.Content = null;
		    this.ContentTemplate = null;
		    // The template was added to application resources on open, so it must be removed here
		    // or it stays registered after the dialog is gone.
		    Application.Current.Resources.Remove(this.data_template_key);
		    // Captured before clearing Content so focus returns to the element that held it, not
		    // to whatever WPF picks when the dialog visuals disappear.
		    Keyboard.Focus(focus);
		    // The close in CreateDialogAsync then runs as for a result: it restores the focus held
		    // before the dialog opened and the keyboard navigation of the parent.
		    this.close_with_default?.Invoke();
	    }
    }

    private void OuterBorderOnMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
	    DialogControl dialogControl = (sender as Border)?.TemplatedParent as DialogControl;
	    // Throws if the sender is not a templated Border of a DialogControl, or if Content is not
	    // a DialogBase.
	    DialogBase dialogBase = (DialogBase)dialogControl.Content;
	    if (dialogBase == null) return;

	    bool shouldClose = dialogBase.CloseOnClick;
		// While the TasksMain dialog is open, its CloseOnClick overrides the clicked dialog's own
		// setting, so an open TasksMain that forbids closing blocks outside-click close
		// everywhere.
		if (dialog_controls.ContainsKey(DialogControlName.TasksMain)) {
			dialog_controls.TryGetValue(DialogControlName.TasksMain, out DialogControl dc);
			if (dc?.IsOpen == true) {
				DialogBase tasks_dialog = dc.Content as DialogBase;
				shouldClose = tasks_dialog != null && tasks_dialog.CloseOnClick;
			}
		}

	    // Closes only when the click originates on PART_OuterBorder itself, not on a child inside
	    // the dialog.
	    if (IsOpen & shouldClose && e.OriginalSource is Border b && b.Name == "PART_OuterBorder") {
		    var focus = Keyboard.FocusedElement;
		    IsOpen = false;
		    this.Content = null;
		    this.ContentTemplate = null;
		    Application.Current.Resources.Remove(this.data_template_key);
		    Keyboard.Focus(focus);
		    this.close_with_default?.Invoke();
	    }

	    // Marking the click handled keeps a non-closable dialog from letting it bubble to controls
	    // underneath.
	    if (IsOpen && !dialogBase.CloseOnClick)
		    e.Handled = true;
    }

	private void DialogControl_Loaded(object sender, RoutedEventArgs e) {
		this.event_aggregator.GetEvent<OpenAppDialogEvent>().Publish(false);

		// Looked up in Loaded because the template is applied by then; a template without
		// PART_OuterBorder simply disables click-to-close.
		this.outer_border = (this.GetTemplateChild("PART_OuterBorder") as Border);
		if (this.outer_border != null) this.outer_border.MouseLeftButtonDown += OuterBorderOnMouseLeftButtonDown;
		
		// Thrown after hooking the border handler, so a misconfigured control still has that
		// handler attached.
		if (this.DialogName == DialogControlName.None) throw new InvalidOperationException("DialogName не задан");

		// Disable keyboard tabbing, arrow key bounderies etc for the visual automation below this control
		SetKeyboardNavigation(this, KeyboardNavigationMode.Cycle);

		// Add this dialog into the list of currently open dialogs.
		dialog_controls.Add(this.DialogName, this);
		DependencyObject parent = FindVisualElementHelper.FindParent<DependencyObject>(this);
		// Stored so CreateDialogAsync can switch keyboard navigation off for the content
		// underneath while a dialog is open.
		this.parent_element = parent ?? throw new ArgumentNullException("dependency_object parent element dont find");
	}

	private void DialogControl_Unloaded(object sender, RoutedEventArgs e)
	{
		// Remove must pair with the Add in Loaded; unloading a control that never registered
		// throws.
		if (this.DialogName == DialogControlName.None) throw new InvalidOperationException("DialogName не задан");
		dialog_controls.TryGetValue(this.DialogName, out DialogControl dialog_control);
		if (dialog_control == null) throw new InvalidOperationException("DialogControl не найден");		
		dialog_controls.Remove(this.DialogName);
		this.event_aggregator.GetEvent<CloseAppDialogEvent>().Publish(true);
	}

    /// <summary>
    /// Awaits until the view model completes the TaskCompletionSource it was given (a click outside
    /// that closes the dialog gives the default result), so callers get the result without blocking
    /// the UI thread.
    /// </summary>
    public static async Task<TDialogResult> OpenDialogAsync<TDialogView, TDialogContext, TDialogResult>(DialogControlName dialog_control_name,TDialogView dialog_view, TDialogContext dialog_context)
		where TDialogView : UserControl
		where TDialogContext : class, IDialogBase<TDialogResult>
	{
			// At least one host must be loaded first; calling before any DialogControl has loaded
			// throws.
			if (dialog_controls.Count == 0) throw new InvalidOperationException("dialog_controls не содержит элементов");
			IEventAggregator aggregator = ContainerLocator.Current.Resolve<IEventAggregator>();
			aggregator.GetEvent<OpenAppDialogEvent>().Publish(false);

			dialog_controls.TryGetValue(dialog_control_name, out DialogControl dialog_control);
			if (dialog_control == null) throw new ArgumentNullException("dialog_control елемент не найден");
			// Make sure that we aren't loading a modal dialog now while there already is a modal dialog open. Only one modal is allowed at a time
			if (dialog_control.DialogName == DialogControlName.Other)
			{
				// For the Other host, returns default(TDialogResult) without showing anything if
				// any registered host is already open.
				if (DialogControl.dialog_controls.Any(dc => dc.Value.IsOpen)) return default(TDialogResult);
			}
			return await dialog_control.CreateDialogAsync<TDialogView,TDialogContext, TDialogResult>(dialog_view, dialog_context);
	}

	private async Task<TDialogResult> CreateDialogAsync<TDialogView,TDialogViewModel, TDialogResult>(TDialogView dialog_view, TDialogViewModel dialog_view_model){
	    try
	    {
		    // One dialog per host; a second open on the same host throws instead of queuing.
		    if (this.IsOpen) throw new InvalidOperationException("CreateDialogAsync диалог уже открыт");
		    // Since we are going to disable keyboard focus for the visuals below this
		    // control we need to cache the current focus so that we can restore it after
		    var last_focused_element = Keyboard.FocusedElement;

		    this.IsOpen = true;
		    // Cycle on this control plus None on its parent keeps Tab and arrow keys inside the
		    // dialog.
		    this.SetKeyboardNavigation(this.parent_element, KeyboardNavigationMode.None);
		    TaskCompletionSource<TDialogResult> task_completion_source = new TaskCompletionSource<TDialogResult>();
		    this.close_with_default = () => task_completion_source.TrySetResult(default(TDialogResult));

		    // Inform the dialog about the callback so that we can use
		    // the result from the dialog when it closes.
		    ((IDialogBase<TDialogResult>)dialog_view_model).SetTaskCompletionSource(task_completion_source);
			    
		    DataTemplate template = CreateTemplate(dialog_view_model.GetType(), dialog_view.GetType());
		    // The key is derived from the view model type, so two dialogs using the same view
		    // model type at once would collide on Resources.Add.
		    object key = template.DataTemplateKey;
		    if (key == null) throw new ArgumentNullException("key не удалось получить ключ шаблона");
		    data_template_key = key;
		    Application.Current.Resources.Add(key, template);

		    // Bind the view data to the content control so that visual layout 
		    // be generated based on the content template:
		    this.ContentTemplate = template;
		    this.Content = dialog_view_model;

		    // Set the focus to the dialog
		    this.Focus();
		    // Execution resumes here when the view model sets the result, or with the default
		    // result when a click outside closes the dialog.
		    TDialogResult result = await task_completion_source.Task;

		    this.IsOpen = false;

		    this.Content = null;
		    this.ContentTemplate = null;
		    Application.Current.Resources.Remove(key);

		    Keyboard.Focus(last_focused_element);
		    return result;
	    }
	    finally{
    		// In finally so navigation is restored and the close event published even if opening
    		// throws.
    		this.SetKeyboardNavigation(this.parent_element, KeyboardNavigationMode.Continue);
			this.event_aggregator.GetEvent<CloseAppDialogEvent>().Publish(true);
	    }
    }

    private DataTemplate CreateTemplate(Type dialog_view_model_type,Type dialog_view_type)
    {
	    // Types without a namespace cannot be mapped to an XAML prefix below.
	    if (dialog_view_model_type.Namespace == null) throw new InvalidOperationException("Namespace");
	    if (dialog_view_type.Namespace == null) throw new InvalidOperationException("Namespace");
	    // Builds a DataTemplate at run time mapping the view model type to the view, e.g. DataType
	    // vm:EditVm with content v:EditView, so ContentControl picks the view from the Content's
	    // type.
	    ParserContext parser_context = new ParserContext { XamlTypeMapper = new XamlTypeMapper(new string[0]) };
	    // define the mapping from the prefix vm to namespace ViewModel in this app
	    parser_context.XamlTypeMapper.AddMappingProcessingInstruction("vm", dialog_view_model_type.Namespace, dialog_view_model_type.Assembly.FullName);

	    // define the mapping from the prefix v to namespace View in this app
	    parser_context.XamlTypeMapper.AddMappingProcessingInstruction("v", dialog_view_type.Namespace, dialog_view_type.Assembly.FullName);

	    // since we dont define a xmlns for the presentation, we need to map it here
	    parser_context.XmlnsDictionary.Add("", "http://schemas.microsoft.com/winfx/2006/xaml/presentation");

	    // define xaml
	    parser_context.XmlnsDictionary.Add("x", "http://schemas.microsoft.com/winfx/2006/xaml");

	    // define prefix for view model
	    parser_context.XmlnsDictionary.Add("vm", "vm");

	    // define prefix for view
	    parser_context.XmlnsDictionary.Add("v", "v");

	    // now we can XamlReader.Parse
	    return (DataTemplate)XamlReader.Parse("<DataTemplate DataType=\"{x:Type vm:" + dialog_view_model_type.Name + "}\"><v:"+dialog_view_type.Name+" /></DataTemplate>", parser_context);
    }

    private void SetKeyboardNavigation(DependencyObject dependency_object, KeyboardNavigationMode keyboard_navigation_mode)
    {
	    KeyboardNavigation.SetTabNavigation(dependency_object, keyboard_navigation_mode);
	    KeyboardNavigation.SetControlTabNavigation(dependency_object, keyboard_navigation_mode);
	    KeyboardNavigation.SetDirectionalNavigation(dependency_object, keyboard_navigation_mode);
    }
}
}
