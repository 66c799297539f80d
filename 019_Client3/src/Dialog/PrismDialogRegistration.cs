using ClientDialogControl.DialogWindowTypes;
using Prism.Ioc;

namespace Client3.Dialog
{
	/// <summary>
	/// Registers the dialog host windows and the dialog views under the names that PrismDialogLogic
	/// and the view models show them by. Each module registers the dialogs its pages show.
	/// </summary>
	public static class PrismDialogRegistration
	{
		/// <summary>The windows a dialog is shown in, under the window names PrismDialogLogic passes.</summary>
		public static void RegisterDialogWindows(IContainerRegistry container_registry)
		{
			// nameof makes each key follow the class name. Renaming a window class therefore
			// changes the name PrismDialogLogic has to pass.
			container_registry.RegisterDialogWindow<InternalDialogWindow>(nameof(InternalDialogWindow));
			container_registry.RegisterDialogWindow<ExternalDialogWindow>(nameof(ExternalDialogWindow));
			container_registry.RegisterDialogWindow<ExternalDialogWindowWithOwner>(nameof(ExternalDialogWindowWithOwner));
			container_registry.RegisterDialogWindow<ExternalDialogWindowForConfirmationAndInfo>(nameof(ExternalDialogWindowForConfirmationAndInfo));
		}

		/// <summary>Information, confirmation and text input (also the two-factor PIN at sign-in).</summary>
		public static void RegisterInfoDialogs(IContainerRegistry container_registry)
		{
			// These string keys are what a dialog is shown by. They match the class names now, but
			// unlike nameof they do not follow a rename, so the literal and every caller must
			// change together. Prism expects the view's DataContext to implement IDialogAware.
			container_registry.RegisterDialog<ClientDialogControl.Views.DialogInformationView>("DialogInformationView");
			container_registry.RegisterDialog<ClientDialogControl.Views.DialogConfirmationView>("DialogConfirmationView");
			container_registry.RegisterDialog<ClientDialogControl.Views.DialogInputEditTextView>("DialogInputEditTextView");
		}

		public static void RegisterAuthorizationDialogs(IContainerRegistry container_registry)
		{
			container_registry.RegisterDialog<ClientUserControls.Views.Dialog.DialogRestorePasswordView>("DialogRestorePasswordView");
			// The key drops the TALDANEX namespace, so only the class name has to stay unique
			// among registered dialogs.
			container_registry.RegisterDialog<ClientUserControls.Views.Dialog.TALDANEX.DialogTermsOfUseView>("DialogTermsOfUseView");
		}

		/// <summary>The main page's own dialogs and those of the top-right panel.</summary>
		public static void RegisterMainDialogs(IContainerRegistry container_registry)
		{
			container_registry.RegisterDialog<ClientUserControls.Views.Dialog.DialogFeedbackView>("DialogFeedbackView");
			container_registry.RegisterDialog<ClientUserControls.Views.Dialog.DialogWebBrowserView>("DialogWebBrowserView");
			container_registry.RegisterDialog<ClientUserControls.Views.Dialog.TALDANEX.DialogAbsenceHoursView>("DialogAbsenceHoursView");
			container_registry.RegisterDialog<ClientUserControls.Views.Dialog.DialogProgramAboutView>("DialogProgramAboutView");
			container_registry.RegisterDialog<ClientUserControls.Views.Dialog.Applications.DialogCreateApplicationView>("DialogCreateApplicationView");
		}

		public static void RegisterAnalyticsDialogs(IContainerRegistry container_registry)
		{
			container_registry.RegisterDialog<ClientUserControls.Views.Dialog.Analytics.ProfilesSummaryTableTab.DialogProductivityOverTimeView>("DialogProductivityOverTimeView");
			container_registry.RegisterDialog<ClientUserControls.Views.Dialog.Analytics.ProfilesSummaryTableTab.DialogRatingHistoriesView>("DialogRatingHistoriesView");
			container_registry.RegisterDialog<ClientUserControls.Views.Dialog.Analytics.ProfilesSummaryTableTab.DialogDecreaseProductivityWarningView>("DialogDecreaseProductivityWarningView");
			container_registry.RegisterDialog<ClientUserControls.Views.Dialog.Analytics.ProfilesSummaryTableTab.DialogExceedMedianWarningView>("DialogExceedMedianWarningView");
			container_registry.RegisterDialog<ClientUserControls.Views.Dialog.Analytics.ProfilesSummaryTableTab.DialogInvalidProjectsView>("DialogInvalidProjectsView");
		}

		public static void RegisterFileManagerDialogs(IContainerRegistry container_registry)
		{
			container_registry.RegisterDialog<ClientUserControls.Views.Dialog.FileManager.DialogFolderPropertiesView>("DialogFolderPropertiesView");
			container_registry.RegisterDialog<ClientUserControls.Views.Dialog.DialogRestorePreviousVersionView>("DialogRestorePreviousVersionView");
			container_registry.RegisterDialog<ClientUserControls.Views.Dialog.DialogImageViewerView>("DialogImageViewerView");
		}

		public static void RegisterLettersDialogs(IContainerRegistry container_registry)
		{
			// These views live under Views.Letters, not Views.Dialog, yet they are shown through
			// the dialog service by these keys.
			container_registry.RegisterDialog<ClientUserControls.Views.Letters.ComposeLetterView>("ComposeLetterView");
			container_registry.RegisterDialog<ClientUserControls.Views.Letters.ComposeLetterAdvancedView>("ComposeLetterAdvancedView");
		}

		public static void RegisterProfilesDialogs(IContainerRegistry container_registry)
		{
			container_registry.RegisterDialog<ClientUserControls.Views.Dialog.Applications.DialogAcceptApplicationView>("DialogAcceptApplicationView");
		}

		/// <summary>Projects, project control (kits, letters, documentation) and the GIP table.</summary>
		public static void RegisterProjectDialogs(IContainerRegistry container_registry)
		{
			container_registry.RegisterDialog<ClientProjects.Dialogs.Views.DialogCreateProjectView>("DialogCreateProjectView");
			container_registry.RegisterDialog<ClientProjects.Dialogs.Views.DialogEditProjectView>("DialogEditProjectView");
			container_registry.RegisterDialog<ClientProjects.Dialogs.Views.DialogAddEditStageView>("DialogAddEditStageView");
			container_registry.RegisterDialog<ClientProjects.Dialogs.Views.DialogAddEditUserView>("DialogAddEditUserView");
			container_registry.RegisterDialog<ClientGipTable.Views.Dialog.DialogGipTableProofView>("DialogGipTableProofView");
			container_registry.RegisterDialog<ClientProjectControl.Dialogs.Views.DialogKitHistoryView>("DialogKitHistoryView");
			container_registry.RegisterDialog<ClientProjectControl.Dialogs.Views.DialogKitPatternsView>("DialogKitPatternsView");
			container_registry.RegisterDialog<ClientProjectControl.Dialogs.Views.DialogCreateMultipleKitChangesView>("DialogCreateMultipleKitChangesView");
			container_registry.RegisterDialog<ClientProjectControl.Dialogs.Views.DialogDownloadDocumentationView>("DialogDownloadDocumentationView");
			container_registry.RegisterDialog<ClientProjectControl.Dialogs.Views.CreateKitLetterView>("CreateKitLetterView");
			// Of the methods here, only this one registers ElementShowLetterContentView. A module
			// that shows it must therefore call RegisterProjectDialogs.
			container_registry.RegisterDialog<ClientUserControls.Views.Dialog.ElementShowLetterContentView>("ElementShowLetterContentView");
		}
	}
}
