/*
 * Runs the WPF App under the Visual Basic single-instance base. The first launch starts App only
 * after the update window returns true. Later launches just show the running instance's main
 * window.
 */
using ClientLogic;
using Microsoft.VisualBasic.ApplicationServices;
using ClientExtensions.Contracts.Logic;

namespace Client3
{
	public class SingleInstance : WindowsFormsApplicationBase
	{
		App app;

		public SingleInstance()
		{
			this.IsSingleInstance = EntryPoint.IsSingleInstance;
		}  
		
		protected override bool OnStartup(StartupEventArgs e)
		{
			var window = new WindowSearchUpdate();
			var result = window.ShowDialog();

			if (!result.HasValue)
				return false;

			if (!result.Value)
				return false;

			app = new App();
			app.Run();

			// app.Run blocks until the WPF app exits. Returning false then stops the base from
			// starting its own message loop.
			return false;
		}

		protected override void OnStartupNextInstance(StartupNextInstanceEventArgs e)
		{
			LANROTOGeneral.Instace.MainWindowStateLogic.Show();
		}
	}
}
