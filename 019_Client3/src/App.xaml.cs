/*
 * Configures the Prism and Unity application that hosts the client pages. The shell window is
 * resolved from the container, dialog windows are registered, StackPanel gets its own region
 * adapter and every region gets an extra behavior. The module catalog is filled from
 * ModuleCreator's list. Startup merges the theme dictionaries first, then lets Prism start, then
 * hooks logging of unhandled exceptions. Ending the Windows session signs the user off when the
 * main page is selected.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using ClientExtensions.Helpers;
using ClientLogic;
using CoreLogicC;
using CoreLogicC.LogicLogin;
using Extensions;
using Extensions.Enums.FrontEnd;
using Extensions.Logger;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using Prism.Unity;

namespace Client3
{
	public partial class App
	{
		protected override Window CreateShell()
		{
			return Container.Resolve<Views.ApplicationView>();
		}

		protected override void RegisterTypes( IContainerRegistry container_registry )
		{
			// The dialog host windows serve every module's dialogs.
			Dialog.PrismDialogRegistration.RegisterDialogWindows( container_registry );
		}

		protected override void ConfigureRegionAdapterMappings( RegionAdapterMappings region_adapter_mappings )
		{
			// Mapping StackPanel before calling the base lets regions hosted in a StackPanel work,
			// since the base only adds the stock control adapters.
			region_adapter_mappings.RegisterMapping( typeof( StackPanel ), Container.Resolve<StackPanelRegionAdapter>() );

			base.ConfigureRegionAdapterMappings( region_adapter_mappings );
		}

		protected override void ConfigureDefaultRegionBehaviors( IRegionBehaviorFactory region_behaviors )
		{
			// AddIfMissing leaves an existing behavior under the same key in place rather than
			// replacing it.
			region_behaviors.AddIfMissing( "RegionManagerAwareBehavior", typeof( ClientExtensions.Behaviors.RegionManagerAwareBehavior ) );

			base.ConfigureDefaultRegionBehaviors( region_behaviors );
		}

		protected override void ConfigureModuleCatalog(IModuleCatalog catalog)
		{
			// Each entry is marked OnDemand, so it is only listed here and loads when first
			// requested by name.
			foreach (var module_info in ModuleCreator.ModuleInfos)
			{
				catalog.AddModule(module_info);
			}

			base.ConfigureModuleCatalog(catalog);
		}

		protected override void OnStartup(StartupEventArgs e)
		{
			// Dictionaries are merged before base.OnStartup, which in Prism builds the container
			// and creates the shell, so their styles and colors exist when the first window is
			// built.
			ThemeManager();

			base.OnStartup(e);

			// These handlers are attached after base startup, so they do not catch exceptions
			// thrown while the shell is being created.
			DispatcherUnhandledException += App_DispatcherUnhandledException;

			AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
		}

		private void ThemeManager()
		{
			// Clearing drops any dictionaries merged from the App markup. Lookup gives later
			// merged dictionaries precedence, so Light and Blue override matching keys from the
			// control styles.
			Current.Resources.MergedDictionaries.Clear();

			var controls_styles = new ResourceDictionary { Source = new Uri("pack://application:,,,/ClientCustomControls;component/Themes/CustomControls.xaml") };
			Current.Resources.MergedDictionaries.Add(controls_styles);

			var controls_styles_1 = new ResourceDictionary { Source = new Uri("pack://application:,,,/ClientUserControls;component/Themes/Controls.xaml") };
			Current.Resources.MergedDictionaries.Add(controls_styles_1);

			var light = new ResourceDictionary { Source = new Uri("pack://application:,,,/ClientThemes;component/Themes/Light.xaml") };
			Current.Resources.MergedDictionaries.Add(light);

			var colors = new ResourceDictionary { Source = new Uri("pack://application:,,,/ClientThemes;component/Colors/Blue.xaml") };
			Current.Resources.MergedDictionaries.Add(colors);
		}

		private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
		{
			// Handled is left false, so after logging the exception still takes its normal course.
			Log.Instance.For(sender).Fatal("Неперехваченное исключение", e.Exception);
		}

		private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			Log.Instance.For(sender).Fatal("Неперехваченное исключение", (Exception ) e.ExceptionObject);
		}

		protected override void OnSessionEnding( SessionEndingCancelEventArgs e )
		{
			// Signs off from TALDANEX only when the selected page is PageMainView. Cancel is
			// left untouched, so the session still ends.
			if (LANROTONavigation.Instace.NavigationInfoLogic.SelectedApplicationPageName ==
			    ApplicationPageName.PageMainView)
			{				
				CoreLogicFactory.Instance.LoginLogic.LogOffTALDANEX();
			}
		}

		protected override void OnExit( ExitEventArgs e )
		{
		}
	}
}
