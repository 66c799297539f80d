/*
 * Closes a WPF window with a DialogResult when its data context implements IDialogWindowResult and
 * raises OnRequestClose with a bool.
 */
using System.Windows;
using ClientExtensions.Contracts.Dialog;

namespace ClientUserControls.Controls {
/// <summary>
/// Interaction logic for DialogWindowControl.xaml
/// </summary>
public partial class DialogWindowControl : Window {
	public DialogWindowControl() {
		InitializeComponent();
		DataContextChanged += DialogWindowControl_DataContextChanged;
	}

	private void DialogWindowControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
		if (e.NewValue is IDialogWindowResult result)
			result.OnRequestClose += DialogWindowResult_OnRequestClose;
	}

	/// <summary>
	/// Unsubscribes first, so the result is set only once per request; setting DialogResult is what
	/// closes the window.
	/// </summary>
	private void DialogWindowResult_OnRequestClose(object sender, bool e) {
		((IDialogWindowResult)sender).OnRequestClose -= DialogWindowResult_OnRequestClose;
		this.DialogResult = e;
	}
}
}
