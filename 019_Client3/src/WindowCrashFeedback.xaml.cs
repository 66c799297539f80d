/*
 * Crash report dialog exposing the typed text as CrashFeedbackText. OK closes it with DialogResult
 * true and Cancel with false, and links go to Process.Start.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Navigation;

namespace Client3
{
	public partial class WindowCrashFeedback
	{
		public WindowCrashFeedback()
		{
			InitializeComponent();
			Title = "Отчет об ошибке";
		}

		public string CrashFeedbackText => PART_TextBox.Text;

		private void OkButton_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
		}

		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
		}

		private void Hyperlink_OnRequestNavigate(object sender, RequestNavigateEventArgs e)
		{
			Process.Start(e.Uri.ToString());
		}
	}
}
