/*
 * Builds and maintains one project's milestone table: GroupsCollection holds the groups a project
 * can have, and MilestonesCollection holds rows for the groups the project has created, with
 * per-group progress. On the first navigation, OnNavigatedTo creates a ProjectGipTableModel for
 * the project id, loads every available group with its actions, then builds rows for each created
 * group. It then subscribes to the model's collections and to the milestone logic events. Those
 * async handlers take update_semaphore_slim before changing the collections, then recompute
 * progress and reapply the text filter. The command methods call the server through
 * Model.project_milestone_logic and show a dialog on access or validation faults; none of them
 * adds or removes rows itself, since that happens only during the load and in the event handlers.
 */
namespace ClientUserControls.ViewModels.ProjectManager
{
	using ClientCommand;
	using ClientExtensions.AbstractClasses;
	using ClientExtensions.Contracts.AdditionalTabParameters;
	using ClientExtensions.Models;
	using ClientExtensions.Types;
	using ClientLogic;
	using ClientLogic.PublicLogic.Letters.Items.Folders;
	using ClientUserControls.Models.ProjectManager;
	using ClientUserControls.ViewModels.CommonItem;
	using CoreLogicC;
	using Extensions.AbstractClasses;
	using Extensions.CommonTypes.FileType;
	using Extensions.CommonTypes.GeneralType;
	using Extensions.CommonTypes.LetterType;
	using Extensions.CommonTypes.ProjectKit;
	using Extensions.CommonTypes.ProjectMilestone;
	using Extensions.CommonTypes.ProjectType;
	using Extensions.Exceptions.Net;
	using Extensions.Interfaces.Logic.MainServer;
	using Extensions.Logger;
	using Prism.Regions;
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.IO;
	using System.Linq;
	using System.ServiceModel;
	using System.Threading;
	using System.Threading.Tasks;
	using ProjectStatuses = Extensions.Enums.BackEnd.ProjectStatuses;

	/// <summary>
	/// Each row in MilestonesCollection points to a GipTableGroup in GroupsCollection. A created
	/// group gets one row per created action, then one row built from the group alone.
	/// GroupsCollection entries are never removed here. Removing a created group only clears its
	/// CreatedGroup and makes it visible again.
	/// </summary>
	public sealed class ProjectGipTableViewModel : DefaultBase
	{
		#region Properties

		/// <summary>
		/// Filtering changes each row's IsVisible rather than removing rows, so this collection
		/// always holds every loaded row.
		/// </summary>
		public ObservableCollection<GipTableMilestone> MilestonesCollection { get; set; }

		/// <summary>
		/// An entry whose CreatedGroup is null is a group the project has not created. Once
		/// created, its IsVisible is set to false, and it is set back to true when the created
		/// group is removed.
		/// </summary>
		public ObservableCollection<GipTableGroup> GroupsCollection { get; set; }

		/// <summary>
		/// Assigned once per first navigation. Almost every other member reads Model, including
		/// ApplyingFilter, so the table cannot work before OnNavigatedTo sets it.
		/// </summary>
		internal ProjectGipTableModel Model
		{
			get => model;
			set
			{
				model = value;
				RaisePropertyChanged( nameof(Model) );
			}
		}

		/// <summary>
		/// The new value is stored and announced first, because ApplyingFilter reads FilterString
		/// back. If the value is null, IsFiltering becomes false and ApplyingFilter returns early,
		/// so row visibility stays as it was. An empty string also clears IsFiltering, but still
		/// runs the filter; every description contains "", so all rows become visible.
		/// </summary>
		public String FilterString
		{
			get => filter_string;
			set
			{
				filter_string = value;
				RaisePropertyChanged( nameof(FilterString) );

				// Any non-empty value counts as filtering, including a string of only spaces.
				IsFiltering = !String.IsNullOrEmpty( filter_string );

				ApplyingFilter();
			}
		}

		public Boolean IsFiltering
		{
			get => is_filtering;
			set
			{
				is_filtering = value;
				RaisePropertyChanged( nameof(IsFiltering) );
			}
		}

		/// <summary>
		/// Set false for archived projects without asking the server. Otherwise it takes the result
		/// of CanEditProjectMilestoneTableAsync.
		/// </summary>
		public Boolean IsCurrentUserHaveRights
		{
			get => is_current_user_have_rights;
			set
			{
				is_current_user_have_rights = value;

				RaisePropertyChanged( nameof(IsCurrentUserHaveRights) );
			}
		}

		/// <summary>
		/// True only while the project status is InTheWork or Archive. The constructor starts it at
		/// true, so the view shows as ready until the real status is read.
		/// </summary>
		public Boolean IsProjectReady
		{
			get => is_project_ready;
			set
			{
				is_project_ready = value;

				RaisePropertyChanged( nameof(IsProjectReady) );
			}
		}

		public Boolean IsArchiveProject
		{
			get => is_archive_project;
			set => SetProperty( ref is_archive_project, value );
		}

		public Boolean IsTableLoading
		{
			get => is_table_loading;
			set => SetProperty( ref is_table_loading, value );
		}

		/// <summary>
		/// Set by CheckGroupButtonOpacity: 0.2 when no group can still be added, 1.0 otherwise.
		/// </summary>
		public Double GroupsButtonOpacity
		{
			get => groups_button_opacity;
			set => SetProperty( ref groups_button_opacity, value );
		}

		#endregion


		#region Contructors

		/// <summary>
		/// Loads no data; everything is filled in OnNavigatedTo. Each command only wraps one of the
		/// private async methods below.
		/// </summary>
		public ProjectGipTableViewModel()
		{
			IsProjectReady      = true;
			GroupsCollection    = new ObservableCollection<GipTableGroup>();
			MilestonesCollection = new ObservableCollection<GipTableMilestone>();
			GroupsButtonOpacity = 1.0;

			AddGroupCommand                = new AsyncCommand<Int32>( AddGroupAsync );
			RemoveGroupCommand             = new AsyncCommand<GipTableMilestone>( RemoveGroupAsync );
			RemoveActionCommand            = new AsyncCommand<CommonProjectMilestoneAction>( RemoveActionAsync );
			AcceptAdditionalDescriptionCommand = new AsyncCommand<GipTableMilestone>( AcceptAdditionalDescriptionAsync );
			DownloadProofCommand              = new AsyncCommand<GipTableMilestone>( DownloadProofAsync );
			CreateMilestoneAndActionCommand    = new AsyncCommand<GipTableAvailableMilestoneAction>( CreateMilestoneAndActionAsync );
			ClearProofCommand                  = new AsyncCommand<GipTableMilestone>( action => ClearProofAsync( action ) );
			GoToProofCommand                   = new AsyncCommand<GipTableMilestone>( action => GoToProofAsync( action ) );
		}

		#endregion


        #region AsyncCommands

        /// <summary>
        /// RemoveGroupCommand takes any row of the group to remove. AddGroupCommand takes the Id of
        /// an available group, not of a created one.
        /// </summary>
        public IAsyncCommand<GipTableMilestone>                   RemoveGroupCommand { get; }
        public IAsyncCommand<Int32>                               AddGroupCommand    { get; }
        public IAsyncCommand<GipTableMilestone>                   ClearProofCommand  { get; }
        public IAsyncCommand<GipTableMilestone>                   GoToProofCommand   { get; }
        public IAsyncCommand<CommonProjectMilestoneAction>        RemoveActionCommand             { get; }
        public IAsyncCommand<GipTableMilestone>                   AcceptAdditionalDescriptionCommand { get; }
        public IAsyncCommand<GipTableMilestone>                   DownloadProofCommand              { get; }
        public IAsyncCommand<GipTableAvailableMilestoneAction> CreateMilestoneAndActionCommand    { get; }

        #endregion

		
		#region Navigation

		/// <summary>
		/// Initial count 1, so it works as an async mutex. Each collection handler awaits it before
		/// touching the collections and releases it in a finally block. Progress and filter updates
		/// run after the release.
		/// </summary>
		private readonly SemaphoreSlim update_semaphore_slim = new SemaphoreSlim( 1 );

		/// <summary>
		/// This is an async void override, so its awaits run past the point where navigation
		/// returns. Later navigations return at once once the model is initialized. The load order
		/// is: model, available groups, created groups with their rows, event subscriptions,
		/// rights, saved filter, button opacity. If the "Project.Id" parameter is not an
		/// IAdditionalTabParameters, an InvalidCastException is thrown.
		/// </summary>
		public override async void OnNavigatedTo( NavigationContext navigation_context )
		{
			Log.Instance.ForMethod().Debug( $"Begin {nameof(OnNavigatedTo)}: NavigationContext navigation_context={navigation_context};" );

			// A null model or one that is not yet initialized means the table has not been built,
			// so loading continues.
			if( Model?.is_initialized == true )
			{
				Log.Instance.ForMethod().Debug( "End OnNavigatedTo: Return void" );
				return;
			}

			IAdditionalTabParameters project_params =
				navigation_context.Parameters["Project.Id"] as IAdditionalTabParameters;

			if( project_params == null )
			{
				Log.Instance.ForMethod().Warn( "Throw InvalidCastException." );
				throw new InvalidCastException( "navigation_context is not IAdditionalTabParameters" );
			}

			IsTableLoading = true;

			project_id = project_params.ProjectId;
			Model      = new ProjectGipTableModel( project_id );

			await Model.InitializeAsync();

			// Derived from the loaded project status. The same values are recomputed after the
			// groups load, together with the rights check.
			IsProjectReady   =  Model.Project.ProjectStatus.ProjectStatus == ProjectStatuses.InTheWork ||
			                                  Model.Project.ProjectStatus.ProjectStatus == ProjectStatuses.Archive;
			IsArchiveProject = Model.Project.ProjectStatus.ProjectStatus == ProjectStatuses.Archive;

			// Groups are built one at a time, and each fetches its available actions before it is
			// added. GroupsCollection therefore keeps the order of Model.AvailableGroups.
			foreach( CommonAvailableProjectMilestone available_group in Model.AvailableGroups )
			{
				GipTableGroup group = new GipTableGroup( available_group, Model );
				await group.GetAvailableActionsAsync();
				GroupsCollection.Add( group );
			}

			// A created group is matched to its available group by AvailableProjectMilestone.Id.
			// If none matches, or rows for that group already exist, that created group is skipped
			// and loading goes on with the next one.
			foreach( CommonProjectMilestone created_group in Model.CreatedGroups )
			{
				#region Первый перебор вех

				GipTableGroup group =
					GroupsCollection.FirstOrDefault( a => a.AvailableGroup.Id == created_group.AvailableProjectMilestone.Id );

				// The Any clause can only match once group.CreatedGroup is already set. Example:
				// two created groups share available group 5. The first sets CreatedGroup and adds
				// rows. For the second, the first group's rows are found, so it is skipped.
				if( group == null || MilestonesCollection.Any( milestone =>
					group.CreatedGroup != null && milestone.Group.CreatedGroup.Id == group.CreatedGroup.Id ) )
				{
					Log.Instance.ForMethod 
						().Debug( $"End CreatedGroups_CollectionChanged: Return void" );
					continue;
				}

				// Must be set before the rows are built. CalculateProgress finds both the rows and
				// the group through group.CreatedGroup.Id.
				group.CreatedGroup = created_group;

				CommonProjectMilestoneAction[] created_actions = await Model.GetCreatedActionsAsync( group.CreatedGroup );

				if( created_actions.Length != 0 )
				{
					foreach( CommonProjectMilestoneAction action in created_actions )
					{
						GipTableMilestone gip_table_milestone = new GipTableMilestone( group, action );

						await gip_table_milestone.CheckRightsAndStates();
						
						// When the created action does not accept additional text, the matching
						// available action is hidden so it is not offered again. Actions that
						// accept text stay offered; CreateMilestoneAndActionAsync allows extra
						// instances only for those.
						if( gip_table_milestone.CreatedAction.CreatedAction.AvailableContainAdditionalText == false )
						{
							gip_table_milestone.AvailableAction.IsVisible = false;
						}

						MilestonesCollection.Add( gip_table_milestone );
					}
				}

				// The group-only row is added even when the group has no created actions.
				// CalculateProgress skips rows with IsDummy set.
				MilestonesCollection.Add( new GipTableMilestone( group ) );

				// Progress runs per group right after its rows exist, since it counts only rows
				// already in MilestonesCollection.
				CalculateProgress( created_group.Id );

				// A created group is hidden from the groups that can be added.
				// CheckGroupButtonOpacity later dims the button when every group is hidden.
				group.IsVisible = false;
				#endregion
			}

			// LoadSettings has an empty body. The saved filter comes back through the FilterString
			// assignment further down.
			LoadSettings();
			// The handlers attach only after the initial rows are built. The load loops above
			// therefore run without the semaphore and without competing handlers.
			Model.AvailableGroups.CollectionChanged += AvailableGroups_CollectionChanged;
			Model.CreatedGroups.CollectionChanged   += CreatedGroups_CollectionChanged;

			Model.project_info_logic.OnProjectStatusChanged           += Project_info_logic_OnProjectStatusChanged;

			IsProjectReady = Model.Project.ProjectStatus.ProjectStatus == ProjectStatuses.InTheWork ||
			                Model.Project.ProjectStatus.ProjectStatus == ProjectStatuses.Archive;
			IsArchiveProject = Model.Project.ProjectStatus.ProjectStatus ==
			                   ProjectStatuses.Archive;
			// Because && short-circuits, the server is asked about edit rights only for a project
			// that is not archived.
			IsCurrentUserHaveRights = IsArchiveProject == false &&
			                           await Model.project_milestone_logic.CanEditProjectMilestoneTableAsync(
				                           CancellationToken.None );

			// This filters the freshly loaded rows. Since the value equals the saved filter,
			// ApplyingFilter does not save the settings again. A null saved filter leaves every
			// row visible.
			FilterString = Model.gip_table_settings.Filter;

			Model.project_milestone_logic.OnChangedProjectMilestoneAction += Project_milestone_logic_OnChangedProjectMilestoneAction;
			Model.project_milestone_logic.OnDeleteProjectMilestoneAction  += Project_milestone_logic_OnDeleteProjectMilestoneAction;

			IsTableLoading = false;
			// Opacity is computed only after all created groups have hidden their entries.
			CheckGroupButtonOpacity();
			Log.Instance.ForMethod().Debug( "End OnNavigatedTo: Return void" );
		}

		/// <summary>
		/// Ignores status changes of other projects. It reads the edit right synchronously through
		/// .Result, and only for a project that is not archived. It changes only flags, so it does
		/// not take the semaphore.
		/// </summary>
		private void Project_info_logic_OnProjectStatusChanged( Object sender, CommonEventArgs<int, CommonProjectStatus> e )
		{
			Log.Instance.ForMethod()
			   .Debug( $"Begin {nameof(Project_info_logic_OnProjectStatusChanged)}: Object sender={sender}; CommonEventArgs<Int32, CommonProjectStatus> e={e};" );

			if( Model.Project.Id == e.UserObject )
			{
				IsProjectReady = e.UserObject2.ProjectStatus == ProjectStatuses.InTheWork ||
				                e.UserObject2.ProjectStatus == ProjectStatuses.Archive;
				IsArchiveProject = e.UserObject2.ProjectStatus ==
				                   ProjectStatuses.Archive;
				IsCurrentUserHaveRights = IsArchiveProject == false &&
				                           (Boolean)Model.project_milestone_logic.CanEditProjectMilestoneTableAsync(
					                            CancellationToken.None )
				                                        .Result;
			}

			Log.Instance.ForMethod().Debug( "End Project_info_logic_OnProjectStatusChanged: Return void" );
		}

		#endregion



		#region Logic

		private void SetSettings() => Model.SaveSettings();

		private void LoadSettings()
		{
		}


		/// <summary>
		/// Only rows of the created group with this Id count, and the group-only row is excluded. A
		/// row is finished when its CreatedAction is set and IsProofLoaded is true. Example: 4 rows
		/// with 1 proof loaded gives 100.0 / 4 * 1 = 25.
		/// </summary>
		private void CalculateProgress( Int32 group_id )
		{
			List<GipTableMilestone> milestones = MilestonesCollection.Where( milestone
				=> milestone.Group.CreatedGroup != null && milestone.Group.CreatedGroup.Id == group_id &&
				    milestone.IsDummy == false ).Select( milestone => milestone ).ToList();

			Double count_milestones = milestones.Count;

			Double count_finished_milestones =
				milestones.Count( milestone => milestone.CreatedAction != null && milestone.CreatedAction.IsProofLoaded );

			GipTableGroup group_to_change = GroupsCollection.FirstOrDefault( group =>
				group.CreatedGroup != null && group.CreatedGroup.Id == group_id );

			// If no created group has this Id, nothing changes.
			if( group_to_change != null )
			{
				// With no action rows, progress is set to 0 directly instead of dividing 100 by
				// zero.
				if( milestones.Count == 0 )
				{
					group_to_change.SetProgress( 0 );
				}
				else
				{
					group_to_change.SetProgress(                 100.0 / count_milestones * count_finished_milestones );
				}
			}
		}

		#region Commands

		#region Clear Proof

		/// <summary>
		/// Asks for confirmation, then asks the server to delete the row's proof. The row is not
		/// changed here. An access-denied fault is shown in a dialog; other exceptions leave the
		/// method.
		/// </summary>
		private async Task ClearProofAsync( GipTableMilestone action )
		{
			Log.Instance.ForMethod()
			   .Debug( $"Begin {nameof(ClearProofAsync)}: GipTableCreatedMilestoneAction action={action};" );

			Boolean res = await LANROTODialog.Instace.DialogCommonLogic.ShowConfirmationAsync( DialogControlName.DialogCustomControl,
																						   new DialogBaseData( "Предупреждение",
																											   "Удалить загруженый результат работы?",
																											   "Ок", "Отмена" ) );
			if( res )
			{
				try
				{
					await Model.project_milestone_logic.DeleteProofAsync( action.CreatedAction.CreatedAction,
																		  CancellationToken.None );
				}
				catch( FaultException<AccessDeniedException> exc )
				{
					await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync( DialogControlName.DialogCustomControl,
																					new DialogBaseData( "Внимание", exc.Message,
																										"Ок", null, true ) );

				}
			}
			Log.Instance.ForMethod().Debug( "End ClearProofAsync: Return void" );
		}

		#endregion

		#region Go To Proof

		/// <summary>
		/// Chooses what to open from the action's ClientResultType and resolves IdProof into a file
		/// entry, kit or letter. A missing IdProof, entity or stage ends the method with no dialog.
		/// Result types without a case do nothing.
		/// </summary>
		private async Task GoToProofAsync( GipTableMilestone action )
		{
			Log.Instance.ForMethod().Debug( $"Begin {nameof(GoToProofAsync)}: GipTableMilestone action={action};" );

			switch( action.CreatedAction.CreatedAction.ClientResultType )
				{
					case CommonProjectMilestoneAction.EResultType.UploadDocument:
					{
						// The file manager logic is disposed when this block ends, after the
						// navigation call.
						using( IFileManagerLogic file_manager_logic = CoreLogicFactory.Instance.FileManagerLogic )
						{

							CommonFileSystemEntryFileManager proof_entry = null;

							if( action.CreatedAction.CreatedAction.IdProof != null )
							{
								proof_entry = await file_manager_logic.GetFileSystemEntryByIdAsync( action.CreatedAction.CreatedAction
																									.IdProof.Value,
																									CancellationToken.None );
							}

							if( proof_entry == null )
							{
								Log.Instance.ForMethod()
								   .Debug( $"End {nameof(GoToProofAsync)}: Return void" );
								break;
							}

							// Directories and files without an extension are refused with a
							// dialog. Example: a path ending in "report.pdf" passes; one ending in
							// "report" does not.
							if( proof_entry.IsDirectory || !Path.HasExtension( proof_entry.FullPath ) )
							{
								await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync( DialogControlName.DialogCustomControl,
																								new DialogBaseData( "Предупреждение", "Файл не имеет расширения", "Ок" ) );
								Log.Instance.ForMethod()
								   .Debug( $"End {nameof(GoToProofAsync)}: Return void" );
								break;
							}

							// IsStepFromChat is set on the file manager panel before the taldanex path
							// is opened.
							ClientLogic.LANROTOFileManager.Instace.FileManagerClientLogic.ActivePanel.IsStepFromChat = true;
							ClientLogic.LANROTONavigation.Instace.NavigationLogic.OpenTaldanexUrl( $"taldanex://path/{proof_entry.FullPath}" );
						}

						break;
					}

					// Needs three lookups: the kit by IdProof, the project stages, then the stage
					// whose Id equals kit.IdStage. The URL is built from the project short name,
					// stage name and kit code, inserted as they are.
					case CommonProjectMilestoneAction.EResultType.CompleteKits:
					{
						using( IKitLogic kit_logic = CoreLogicFactory.Instance.GetKitLogicInterface( Model.Project.Id ) )
						{
							CommonProjectKit kit = null;
							if( action.CreatedAction.CreatedAction.IdProof != null )
							{
								kit = await kit_logic.GetKitByIdAsync( action.CreatedAction.CreatedAction.IdProof.Value,
																	   CancellationToken.None );
							}

							if( kit == null )
							{
								Log.Instance.ForMethod()
								   .Debug( $"End {nameof(GoToProofAsync)}: Return void" );
								break;
							}

							// The stages are fetched again on every call; nothing in this class
							// caches them.
							CommonProjectStage[] stages = await Model.project_info_logic.GetStagesAsync( CancellationToken.None, false );

							CommonProjectStage kit_stage = stages.FirstOrDefault( stage => stage.Id == kit.IdStage );

							if( kit_stage == null )
							{
								Log.Instance.ForMethod()
								   .Debug( $"End {nameof(GoToProofAsync)}: Return void" );
								break;
							}

							String path = $"taldanex://kit/{Model.Project.ShortName}/{kit_stage.StageName}/{kit.Code}";

							ClientLogic.LANROTONavigation.Instace.NavigationLogic.OpenTaldanexUrl( path );
						}

						break;
					}

					// Fetches every letter of the project mailbox with the three optional filters
					// passed as null. It then finds the proof by Id and reloads that letter by Id
					// and direction before opening it.
					case CommonProjectMilestoneAction.EResultType.Letter:
					{
						ILettersLogic letters_logic = CoreLogicFactory.Instance.LettersLogic;

						if( action.CreatedAction.CreatedAction.IdProof == null )
						{
							Log.Instance.ForMethod()
							   .Debug( $"End {nameof(GoToProofAsync)}: Return void" );
							return;
						}

						CommonLetter[] letters = await letters_logic.GetLettersAsync(
							Model.Project.IdMailbox, null, null, null, CancellationToken.None );

						CommonLetter proof_letter = letters.FirstOrDefault( letter =>
							letter.Id == action.CreatedAction.CreatedAction.IdProof.Value );

						if( proof_letter == null )
						{
							Log.Instance.ForMethod()
							   .Debug( $"End {nameof(GoToProofAsync)}: Return void" );
							return;
						}

						CommonLetter common_letter = await letters_logic.GetLetterAsync( proof_letter.Id, proof_letter.Direction,
						                                                           CancellationToken.None );

						if( common_letter == null )
						{
							Log.Instance.ForMethod()
							   .Debug( $"End {nameof(GoToProofAsync)}: Return void" );
							return;
						}

						ClientLogic.LANROTONavigation.Instace.NavigationLogic.ChangeMainPage( Extensions.Enums.FrontEnd.MainPageName.MailboxListPage );
						// OpenLetter is called only after the main page is switched to the mailbox
						// list and 200 ms have passed.
						await Task.Delay( 200 );

						// A BasisForChange letter opens in its own folder whatever its direction.
						// Otherwise Incoming opens the incoming folder and every other direction
						// opens the outgoing one.
						if( proof_letter.LetterType == CommonLetter.LType.BasisForChange )
						{
							ClientLogic.LANROTONavigation.Instace.NavigationLogic.OpenLetter(
								Model.Project.IdMailbox, new BasisForChangeFolder(), common_letter.Id );
						}
						else
						{
							switch( proof_letter.Direction )
							{
								case CommonLetter.LDirection.Incoming:
								{
									ClientLogic.LANROTONavigation.Instace.NavigationLogic.OpenLetter(
										Model.Project.IdMailbox, new IncomingFolder(), common_letter.Id );
									break;
								}

								default:
								{
									ClientLogic.LANROTONavigation.Instace.NavigationLogic.OpenLetter(
										Model.Project.IdMailbox, new OutgoingFolder(), common_letter.Id );
									break;
								}
							}
						}


						break;
					}

					// Resolves the proof the same way as UploadDocument, but without the directory
					// and extension check, so a directory path is opened as well.
					case CommonProjectMilestoneAction.EResultType.FolderLink:
					{
						using( IFileManagerLogic file_manager_logic = CoreLogicFactory.Instance.FileManagerLogic )
						{
							CommonFileSystemEntryFileManager proof_entry = null;

							if( action.CreatedAction.CreatedAction.IdProof != null )
							{
								proof_entry = await file_manager_logic.GetFileSystemEntryByIdAsync( action.CreatedAction.CreatedAction
																									.IdProof.Value,
																									CancellationToken.None );
							}

							if( proof_entry == null )
							{
								Log.Instance.ForMethod()
								   .Debug( $"End {nameof(GoToProofAsync)}: Return void" );
								break;
							}

							ClientLogic.LANROTONavigation.Instace.NavigationLogic.OpenTaldanexUrl( $"taldanex://path/{proof_entry.FullPath}" );
						}

						break;
					}

					// Same lookup and URL as CompleteKits, but its early exits write no log entry.
					case CommonProjectMilestoneAction.EResultType.RightContractor:
					{
						using( IKitLogic kit_logic = CoreLogicFactory.Instance.GetKitLogicInterface( Model.Project.Id ) )
						{
							CommonProjectKit kit = null;
							if( action.CreatedAction.CreatedAction.IdProof != null )
							{
								kit = await kit_logic.GetKitByIdAsync( action.CreatedAction.CreatedAction.IdProof.Value,
																	   CancellationToken.None );
							}

							if( kit == null )
							{
								break;
							}


							CommonProjectStage[] stages = await Model.project_info_logic.GetStagesAsync( CancellationToken.None, false );

							CommonProjectStage kit_stage = stages.FirstOrDefault( stage => stage.Id == kit.IdStage );

							if( kit_stage == null )
							{
								break;
							}

							String path = $"taldanex://kit/{Model.Project.ShortName}/{kit_stage.StageName}/{kit.Code}";

							ClientLogic.LANROTONavigation.Instace.NavigationLogic.OpenTaldanexUrl( path );
						}

						break;
					}

					// Same as RightContractor. The null IdProof case leaves through its own else
					// branch before any kit lookup.
					case CommonProjectMilestoneAction.EResultType.RightContractorAndApproval:
					{
						using( IKitLogic kit_logic = CoreLogicFactory.Instance.GetKitLogicInterface( Model.Project.Id ) )
						{
							CommonProjectKit kit = null;
							if( action.CreatedAction.CreatedAction.IdProof != null )
							{
								kit = await kit_logic.GetKitByIdAsync( action.CreatedAction.CreatedAction.IdProof.Value,
																	   CancellationToken.None );
							}
							else
							{
								break;
							}

							if( kit == null )
							{
								break;
							}

							CommonProjectStage[] stages = await Model.project_info_logic.GetStagesAsync( CancellationToken.None, false );

							CommonProjectStage kit_stage = stages.FirstOrDefault( stage => stage.Id == kit.IdStage );

							if( kit_stage == null )
							{
								break;
							}

							String path = $"taldanex://kit/{Model.Project.ShortName}/{kit_stage.StageName}/{kit.Code}";

							ClientLogic.LANROTONavigation.Instace.NavigationLogic.OpenTaldanexUrl( path );
						}

						break;
					}
				}
		}

		#endregion

		#region CreateMilestoneAndAction

		/// <summary>
		/// Reads available_action.Group.CreatedGroup.Id, so it expects the action's group to be
		/// created. If no row uses this available action in that created group, the action is
		/// created. If one does, a second instance is created only when that row's action accepts
		/// additional text; otherwise a dialog says so. New rows arrive through
		/// OnChangedProjectMilestoneAction, not here.
		/// </summary>
		private async Task CreateMilestoneAndActionAsync( GipTableAvailableMilestoneAction available_action )
		{
			Log.Instance.ForMethod()
			   .Debug( $"Begin {nameof(CreateMilestoneAndActionAsync)}: GipTableAvailableMilestoneAction available_action={available_action};" );

			// Finds the first real row, not the group-only one, with the same available action Id
			// in the same created group.
			GipTableMilestone table_milestone = MilestonesCollection.FirstOrDefault( milestone =>
				milestone.IsDummy == false && milestone.AvailableAction != null &&
				milestone.AvailableAction.AvailableAction.Id == available_action.AvailableAction.Id &&
				milestone.Group.CreatedGroup != null && milestone.Group.CreatedGroup.Id == available_action.Group.CreatedGroup.Id );

			try
			{
				if( table_milestone == null )
				{
					GipTableGroup group = GroupsCollection.FirstOrDefault( a =>
						a.CreatedGroup != null && a.CreatedGroup.Id == available_action.Group.CreatedGroup.Id );

					// The group is looked up again by created Id. If it is missing, the method
					// returns without contacting the server.
					if( group == null )
					{
						Log.Instance.ForMethod()
						   .Debug( $"End {nameof(CreateMilestoneAndActionAsync)}: Return void" );
						return;
					}

					await Model.project_milestone_logic.CreateProjectMilestoneActionAsync( group.CreatedGroup, available_action.AvailableAction,
					                                                                       CancellationToken.None );
				}
				else
				{
					if( table_milestone.CreatedAction.CreatedAction.AvailableContainAdditionalText )
					{
						await Model.project_milestone_logic
						   .CreateProjectMilestoneActionAsync( table_milestone.Group.CreatedGroup,
															   table_milestone.AvailableAction.AvailableAction,
															   CancellationToken.None );
					}
					else
					{
						await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync( DialogControlName.DialogCustomControl,
																						new DialogBaseData( "Предупреждение",
																											"Создание дополнительного" +
																											" экземпляра невозможно",
																											"Ок" ) );
					}
				}
			}
			catch( FaultException<InvalidActionException> exc )
			{
				Log.Instance.ForMethod().Error( exc );
				await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync( DialogControlName.DialogCustomControl,
																				new DialogBaseData( "Предупреждение", exc.Message,
																									"Ок" ) );
			}
			catch( FaultException<AccessDeniedException> exc )
			{
				Log.Instance.ForMethod().Error( exc );
				await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync( DialogControlName.DialogCustomControl,
																				new DialogBaseData( "Предупреждение", exc.Message,
																									"Ок" ) );
			}
		}

		#endregion

		#region DownloadProof

		/// <summary>
		/// All proof loading is done by the row itself, which receives the model.
		/// </summary>
		private async Task DownloadProofAsync( GipTableMilestone selected_milestone )
		{
			Log.Instance.ForMethod().Debug( $"Begin {nameof(DownloadProofAsync)}: GipTableMilestone selected_milestone={selected_milestone};" );
			await selected_milestone.ShowGipTableProofLoaderAsync( Model );
			Log.Instance.ForMethod().Debug( $"End {nameof(DownloadProofAsync)}: Return void" );

		}

		#endregion

		#region AcceptAdditionalDescription

		/// <summary>
		/// Sends the row's edited text to the server only when it differs from the stored text.
		/// Clearing stored non-blank text is refused: the old text is put back in the row. Example:
		/// stored "abc" with typed "" or "  " is refused. Stored null with typed "" is not equal
		/// and not refused, so "" is sent.
		/// </summary>
		private async Task AcceptAdditionalDescriptionAsync( GipTableMilestone selected_milestone )
		{
			Log.Instance.ForMethod().Debug(
				$"Begin {nameof(AcceptAdditionalDescriptionAsync)}: GipTableMilestone selected_milestone={selected_milestone};" );

			try
			{
				// Проверка. Если данные заменились - делаем повторный запрос
				if( selected_milestone.AdditionalDescription ==
				    selected_milestone.CreatedAction.CreatedAction.AdditionalText )
				{
					Log.Instance.ForMethod().Debug(
						$"End {nameof(AcceptAdditionalDescriptionAsync)}: Return void" );
					return;
				}

				if( String.IsNullOrWhiteSpace( selected_milestone.AdditionalDescription ) &&
				    !String.IsNullOrWhiteSpace( selected_milestone.CreatedAction.CreatedAction.AdditionalText ) )
				{
					await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync( DialogControlName.DialogCustomControl,
																					new DialogBaseData( "Предупреждение",
																										"Нельзя полностью очистить" +
																										" поле ввода", "Ок" ) );

					selected_milestone.AdditionalDescription = selected_milestone.CreatedAction.CreatedAction.AdditionalText;

					Log.Instance.ForMethod().Debug(
						$"End {nameof(AcceptAdditionalDescriptionAsync)}: Return void" );
					return;
				}

				if( selected_milestone == null )
				{
					return;
				}

				// Only the server call is made here; the row's CreatedAction is not updated
				// locally.
				await Model.project_milestone_logic
				   .EditTextProjectMilestoneActionAsync( selected_milestone.CreatedAction.CreatedAction,
														 selected_milestone.AdditionalDescription,
														 CancellationToken.None );
			}
			catch( FaultException<AccessDeniedException> exc )
			{
				Log.Instance.ForMethod().Error( exc );
				await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync( DialogControlName.DialogCustomControl,
																				new DialogBaseData( "Предупреждение", exc.Message,
																									"Ок" ) );
			}
			catch( FaultException<InvalidActionException> exc )
			{
				Log.Instance.ForMethod().Error( exc );
				await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync( DialogControlName.DialogCustomControl,
																				new DialogBaseData( "Предупреждение", exc.Message,
																									"Ок" ) );
			}

			Log.Instance.ForMethod().Debug( $"End {nameof(AcceptAdditionalDescriptionAsync)}: Return void" );
		}

		#endregion

		#region Add Group

		/// <summary>
		/// Takes an available group Id. Nothing happens when that group is already created or the
		/// Id is unknown. Otherwise the server creates it, and the rows appear when
		/// Model.CreatedGroups raises an Add to CreatedGroups_CollectionChanged.
		/// </summary>
		private async Task AddGroupAsync( Int32 group_id )
		{
			Log.Instance.ForMethod().Debug( $"Begin {nameof(AddGroupAsync)}: Int32 group_id={group_id};" );

			Boolean group_already_created = GroupsCollection.Any( gr => gr.AvailableGroup.Id == group_id &&
			                                                             gr.CreatedGroup != null );

			if( group_already_created )
			{
				Log.Instance.ForMethod().Debug( $"End {nameof(AddGroupAsync)}: Return void" );
				return;
			}

			GipTableGroup selected_group = GroupsCollection.FirstOrDefault( gr => gr.AvailableGroup.Id == group_id );

			if( selected_group == null )
			{
				Log.Instance.ForMethod().Debug( $"End {nameof(AddGroupAsync)}: Return void" );
				return;
			}

			try
			{
				await Model.project_milestone_logic.CreateProjectMilestoneAsync( selected_group.AvailableGroup, CancellationToken.None );
			}
			catch( FaultException<AccessDeniedException> exc )
			{
				Log.Instance.ForMethod().Error( exc );
				await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync( DialogControlName.DialogCustomControl,
																				new DialogBaseData( "Предупреждение", exc.Message,
																									"Ок" ) );
			}
		}

		#endregion

		#region RemoveGroup

		/// <summary>
		/// The group is found through the given row's created group Id. A group that has action
		/// rows asks for confirmation first. A group with only its group-only row is deleted at
		/// once. Both paths make the same server call.
		/// </summary>
		private async Task RemoveGroupAsync( GipTableMilestone milestone )
		{
			Log.Instance.ForMethod()
			   .Debug( $"Begin {nameof(RemoveGroupAsync)}: GipTableMilestone milestone={milestone};" );

			GipTableGroup deleted_group = GroupsCollection.FirstOrDefault( group => group.CreatedGroup != null &&
			                                                                         group.CreatedGroup.Id ==
			                                                                         milestone.Group.CreatedGroup.Id );

			if( deleted_group == null )
			{
				Log.Instance.ForMethod().Debug( $"End {nameof(RemoveGroupAsync)}: Return void" );
				return;
			}

			try
			{
				if( MilestonesCollection.Count( table_milestone => table_milestone.Group.CreatedGroup.Id ==
				                                                    deleted_group.CreatedGroup.Id &&
				                                                    table_milestone.IsDummy == false ) > 0 )
				{
					Boolean res =
						await LANROTODialog.Instace.DialogCommonLogic.ShowConfirmationAsync( DialogControlName.DialogCustomControl,
																						 new DialogBaseData( "Предупреждение",
																											 "В вехе есть действия. Удалить?",
																											 "Ок", "Отмена" ) );
					if( !res )
					{
						Log.Instance.ForMethod()
						   .Debug( $"End {nameof(RemoveGroupAsync)}: Return void" );
						return;
					}

					await Model.project_milestone_logic
					   .DeleteProjectMilestoneAsync( deleted_group.CreatedGroup, CancellationToken.None );
				}
				else
				{
					await Model.project_milestone_logic.DeleteProjectMilestoneAsync( deleted_group.CreatedGroup, CancellationToken.None );
				}
			}
			catch( FaultException<AccessDeniedException> exc )
			{
				Log.Instance.ForMethod().Error( exc );
				await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync( DialogControlName.DialogCustomControl,
																				new DialogBaseData( "Предупреждение", exc.Message,
																									"Ок" ) );
			}
		}

		#endregion

		#region RemoveAction

		/// <summary>
		/// Acts only when a row with this action's Id is in the table. Confirmation is asked only
		/// when the action has a proof or non-blank text; a bare action is deleted without a
		/// prompt. The row is removed later by OnDeleteProjectMilestoneAction.
		/// </summary>
		private async Task RemoveActionAsync( CommonProjectMilestoneAction action )
		{
			Log.Instance.ForMethod()
			   .Debug( $"Begin {nameof(RemoveActionAsync)}: CommonProjectMilestoneAction action={action};" );

			try
			{
				if( MilestonesCollection.Any( milestone =>
					milestone.CreatedAction               != null &&
					milestone.CreatedAction.CreatedAction.Id == action.Id ) )
				{
					Boolean res = true;
					if( action.IdProof != null || !String.IsNullOrWhiteSpace( action.AdditionalText ) )
					{
						res =
							await LANROTODialog.Instace.DialogCommonLogic.ShowConfirmationAsync( DialogControlName.DialogCustomControl,
																							 new DialogBaseData( "Внимание",
																												 "Удалить действие?", "Ок",
																												 "Отмена" ) );
					}

					if( res && action != null )
					{
						await Model.project_milestone_logic.DeleteProjectMilestoneActionAsync( action, CancellationToken.None );
					}
				}
			}
			catch( FaultException<AccessDeniedException> exc )
			{
				Log.Instance.ForMethod().Error( exc );
				await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync( DialogControlName.DialogCustomControl,
																				new DialogBaseData( "Предупреждение", exc.Message,
																									"Ок" ) );
			}

			Log.Instance.ForMethod().Debug( $"End {nameof(RemoveActionAsync)}: Return void" );
		}

		#endregion

		#region FilterApplying

		/// <summary>
		/// Matching ignores case by lowering both strings. Example: filter "Pro" matches "Project
		/// plan". Group-only rows keep their visibility. The filter is saved to local settings only
		/// when it differs from the stored one, so repeated calls from the handlers do not rewrite
		/// the settings.
		/// </summary>
		private void ApplyingFilter()
		{
			Log.Instance.ForMethod().Debug( $"Begin {nameof(ApplyingFilter)}" );
			if( FilterString == null )
			{
				Log.Instance.ForMethod().Debug( $"End {nameof(ApplyingFilter)}: Return void" );
				return;
			}

			foreach( GipTableMilestone milestone in MilestonesCollection.Where( milestone => milestone.IsDummy == false ) )
			{
				milestone.IsVisible = milestone.Description.ToLower().Contains( FilterString.ToLower() );
			}

			if( Model.gip_table_settings.Filter != FilterString )
			{
				Model.gip_table_settings.Filter = FilterString;
				Model.local_settings.SaveState( Model.gip_table_settings );
			}
		}

		#endregion

		#endregion

		#endregion


		#region EventHandlers

		/// <summary>
		/// UserObject is the created group Id and UserObject2 the deleted action Id. The matching
		/// available action is offered again before the row goes, and an unknown pair changes
		/// nothing.
		/// </summary>
		private async void Project_milestone_logic_OnDeleteProjectMilestoneAction( Object                                   sender, CommonEventArgs<Int32, Int32> e )
		{
			Log.Instance.ForMethod()
			   .Debug(
					$"Begin {nameof(Project_milestone_logic_OnDeleteProjectMilestoneAction)}: Object sender={sender}; CommonEventArgs<Int32, Int32> e={e};" );
			await update_semaphore_slim.WaitAsync();
			try
			{
				GipTableMilestone deleted_milestone = MilestonesCollection
				   .FirstOrDefault( milestone => milestone.Group.CreatedGroup != null &&
				                                 milestone.CreatedAction                != null &&
				                                 milestone.Group.CreatedGroup.Id            == e.UserObject &&
				                                 milestone.CreatedAction.CreatedAction.Id   == e.UserObject2 );

				if( deleted_milestone != null )
				{
					GipTableAvailableMilestoneAction available_milestone_action = deleted_milestone.Group.AvailableActionsCollection
					   .FirstOrDefault( action => action.AvailableAction.Id == deleted_milestone.AvailableAction.AvailableAction.Id );

					if( available_milestone_action != null )
					{
						available_milestone_action.IsVisible = true;
					}

					MilestonesCollection.Remove( deleted_milestone );
				}
			}
			finally
			{
				update_semaphore_slim.Release();
			}

			// Progress and filter run after the semaphore is released, using the group Id from the
			// event.
			CalculateProgress( e.UserObject );
			ApplyingFilter();
			Log.Instance.ForMethod().Debug( $"End {nameof(Project_milestone_logic_OnDeleteProjectMilestoneAction)}: Return void" );
		}

		/// <summary>
		/// For a new action Id, a row is added and its available action is hidden if it does not
		/// accept additional text. For a known Id, the row gets a fresh
		/// GipTableCreatedMilestoneAction and its rights and states are checked again.
		/// </summary>
		private async void Project_milestone_logic_OnChangedProjectMilestoneAction( Object                                            sender, CommonEventArgs<CommonProjectMilestoneAction> e )
		{
			Log.Instance.ForMethod()
			   .Debug(
					$"Begin {nameof(Project_milestone_logic_OnChangedProjectMilestoneAction)}: Object sender={sender}; CommonEventArgs<CommonProjectMilestoneAction> e={e};" );
			await update_semaphore_slim.WaitAsync();
			try
			{
				GipTableMilestone created_milestone = MilestonesCollection.FirstOrDefault( milestone =>
					milestone.IsDummy == false && milestone.CreatedAction.CreatedAction != null &&
					milestone.CreatedAction.CreatedAction.Id == e.UserObject.Id );

				// If no created group has this IdMilestone yet, the event is ignored; the finally
				// block still releases the semaphore.
				GipTableGroup group = GroupsCollection.FirstOrDefault( a =>
					a.CreatedGroup != null && a.CreatedGroup.Id == e.UserObject.IdMilestone );

				// Returning here skips the progress and filter updates that follow the finally
				// block.
				if( group == null )
				{
					return;
				}

				if( created_milestone == null )
				{
					GipTableMilestone milestone = new GipTableMilestone( group, e.UserObject );
					await milestone.CheckRightsAndStates();
					MilestonesCollection.Add( milestone );

					GipTableAvailableMilestoneAction available_milestone_action = milestone.Group.AvailableActionsCollection
					   .FirstOrDefault( action => action.AvailableAction.Id ==
					                              milestone.CreatedAction.CreatedAction
					                                       .AvailableProjectMilestoneAction.Id );

					if( available_milestone_action != null )
					{
						if( milestone.CreatedAction.CreatedAction.AvailableContainAdditionalText == false )
						{
							available_milestone_action.IsVisible = false;
						}
					}
				}
				else
				{
					// The row keeps its identity; only its CreatedAction wrapper is replaced, so
					// bindings to the row stay in place.
					created_milestone.CreatedAction = new GipTableCreatedMilestoneAction( e.UserObject, group );
					await created_milestone.CheckRightsAndStates();
				}
			}
			finally
			{
				update_semaphore_slim.Release();
			}

			CalculateProgress( e.UserObject.IdMilestone );
			ApplyingFilter();
			Log.Instance.ForMethod()
			   .Debug( $"End {nameof(Project_milestone_logic_OnChangedProjectMilestoneAction)}: Return void" );
		}


		/// <summary>
		/// Handles only Add, and only the first of NewItems: a batch add builds a group for the
		/// first item alone. Items that are not CommonAvailableProjectMilestone, and all other
		/// collection actions, are ignored.
		/// </summary>
		private async void AvailableGroups_CollectionChanged( Object                                sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e )
		{
			Log.Instance.ForMethod()
			   .Debug(
					$"Begin {nameof(AvailableGroups_CollectionChanged)}: Object sender={sender}; NotifyCollectionChangedEventArgs e={e};" );
			await update_semaphore_slim.WaitAsync();
			try
			{
				switch( e.Action )
				{
					case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
					{
						Object new_group = e.NewItems[0];
						if( new_group is CommonAvailableProjectMilestone new_available_project_milestone )
						{
							GipTableGroup group = new GipTableGroup( new_available_project_milestone, Model );
							await group.GetAvailableActionsAsync();
							GroupsCollection.Add( group );
						}

						break;
					}
				}
			}
			finally
			{
				update_semaphore_slim.Release();
			}

			Log.Instance.ForMethod().Debug( $"End {nameof(AvailableGroups_CollectionChanged)}: Return void" );
		}

		/// <summary>
		/// Add builds the created group's rows the same way OnNavigatedTo does. Remove drops every
		/// row of the matching available group, then makes the group offered again and clears its
		/// CreatedGroup. Returns taken inside the try skip the opacity check and the filter pass.
		/// </summary>
		private async void CreatedGroups_CollectionChanged( Object                                sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e )
		{
			Log.Instance.ForMethod()
			   .Debug(
					$"Begin {nameof(CreatedGroups_CollectionChanged)}: Object sender={sender}; NotifyCollectionChangedEventArgs e={e};" );
			await update_semaphore_slim.WaitAsync();
			try
			{
				switch( e.Action )
				{
					case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
					{
						Object new_group = e.NewItems[0];
						if( new_group is CommonProjectMilestone new_created_milestone )
						{
							GipTableGroup group = GroupsCollection.FirstOrDefault( gr =>
								gr.AvailableGroup.Id == new_created_milestone.AvailableProjectMilestone.Id );

							if( group == null || MilestonesCollection.Any( milestone =>
								group.CreatedGroup != null && milestone.Group.CreatedGroup.Id == group.CreatedGroup.Id ) )
							{
								Log.Instance.ForMethod()
								   .Debug(
										$"End {nameof(CreatedGroups_CollectionChanged)}: Return void" );
								return;
							}

							group.CreatedGroup = new_created_milestone;

							CommonProjectMilestoneAction[] created_actions =
								await Model.GetCreatedActionsAsync( group.CreatedGroup );

							if( created_actions.Length != 0 )
							{
								foreach( CommonProjectMilestoneAction action in created_actions )
								{
									GipTableMilestone gip_table_milestone = new GipTableMilestone( group, action );

									await gip_table_milestone.CheckRightsAndStates();
									if( gip_table_milestone.CreatedAction.CreatedAction.AvailableContainAdditionalText == false )
									{
										gip_table_milestone.AvailableAction.IsVisible = false;
									}

									MilestonesCollection.Add( gip_table_milestone );
								}
							}

							MilestonesCollection.Add( new GipTableMilestone( group ) );

							CalculateProgress( new_created_milestone.Id );

							group.IsVisible = false;
						}

						break;
					}

					case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
					{
						Object deleted_milestone_object = e.OldItems[0];
						if( deleted_milestone_object is CommonProjectMilestone deleted_milestone )
						{
							GipTableGroup fod_milestone = GroupsCollection.FirstOrDefault( group =>
								group.AvailableGroup.Id == deleted_milestone.AvailableProjectMilestone.Id );

							if( fod_milestone == null )
							{
								Log.Instance.ForMethod()
								   .Debug(
										$"End {nameof(CreatedGroups_CollectionChanged)}: Return void" );
								return;
							}

							// The loop condition matches rows by available group Id, while each
							// removal picks a row by the deleted created group's Id. The loop ends
							// once no row of that available group remains.
							while( MilestonesCollection.Any( milestone =>
								milestone.Group.AvailableGroup.Id ==
								deleted_milestone.AvailableProjectMilestone.Id ) )
							{
								GipTableMilestone milestone = MilestonesCollection.First( table_milestone =>
									table_milestone.Group.CreatedGroup.Id == deleted_milestone.Id );
								MilestonesCollection.Remove( milestone );
							}

							CalculateProgress( 0 );

							// The group can be added again, and CheckGroupButtonOpacity below
							// restores the button when needed.
							fod_milestone.IsVisible      = true;
							fod_milestone.CreatedGroup = null;
						}

						break;
					}
				}

				// Recomputed after each handled Add or Remove, since both change which groups are
				// hidden.
				CheckGroupButtonOpacity();
			}
			finally
			{
				update_semaphore_slim.Release();
			}

			// Runs after the release, so new rows get visibility from the current filter.
			ApplyingFilter();
		}

		#endregion


		#region Logic

		/// <summary>
		/// All returns true on an empty collection, so with no groups the button is dimmed to 0.2.
		/// </summary>
		private void CheckGroupButtonOpacity()
		{
			GroupsButtonOpacity = GroupsCollection.All( group => group.IsVisible == false ) ? 0.2 : 1.0;
		}

		#endregion


		#region Variables

		/// <summary>
		/// Read only when the model is built in OnNavigatedTo.
		/// </summary>
		private Int32 project_id;
		private ProjectGipTableModel model;

		private String filter_string;
		private Boolean is_filtering;

		private Boolean is_current_user_have_rights;
		private Boolean is_project_ready;
		private Boolean is_table_loading;
		private Double  groups_button_opacity;
		private Boolean is_archive_project;

		#endregion
	}
}
