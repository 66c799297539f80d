/*
 * Dialog view model in which the current user accepts or rejects a statement passed in under
 * "Object1". InitializeContent reads the statement, builds an ApplicationBase for it and fills
 * OverworkDays from its date ranges. It then starts InitAsync without awaiting it, so the reason,
 * mentorship details and accepting users appear as they load. The accept and reject commands send
 * a resolution to StatementLogic and close the dialog with "Boolean1" set to true or false.
 * CloseCommand closes it with null and makes no server call.
 */
using ClientCommand;
using ClientDialogControl.Extentions;
using ClientExtensions;
using ClientLogic.PublicLogic;
using ClientUserControls.ViewModels.Profiles.Applications.ApplicationLogic.Additional;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.GeneralType;
using Extensions.Enums.BackEnd;
using Prism.Services.Dialogs;
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

namespace ClientUserControls.ViewModels.Dialog.Applications
{
    public sealed class DialogAcceptApplicationViewModel : PrismDialogBase
	{
		/// <summary>
		/// Filled in InitializeContent from the incoming statement; InitAsync relies on it being
		/// set first.
		/// </summary>
		private ApplicationBase statement_base;
		private bool is_mentorship_info_visible;
		private CommonUser beginner;
		private EngineerCategory engineer_category;
		private string total_over_work;

		private Bill25Reason bill25_reason;
		private CommonStatement statement;

		public CommonStatement Statement
		{
			get => statement;
			set => SetProperty(ref statement, value);
		}
		public ApplicationBase StatementBase
		{ 
			get => statement_base;
			private set => SetProperty(ref statement_base, value, nameof(StatementBase));
		}
		/// <summary>
		/// Filled by InitAsync with one entry per accepting user, in the statement's order.
		/// </summary>
		public ObservableCollection<AcceptingStatementUser> AcceptingStatementUsers { get; private set; }
		public bool IsMentorshipInfoVisible
		{
			get => is_mentorship_info_visible;
			private set => SetProperty(ref is_mentorship_info_visible, value, nameof(IsMentorshipInfoVisible));
		}

		public CommonUser Beginner 
		{ 
			get => beginner; 
			private set => SetProperty(ref beginner, value, nameof(Beginner));
		}

		public EngineerCategory EngineerCategory
		{
			get => engineer_category;
			private set => SetProperty(ref engineer_category, value, nameof(EngineerCategory));
		}

		/// <summary>
		/// Filled in InitializeContent, before InitAsync reads it to compute TotalOverWork.
		/// </summary>
		public ObservableCollectionEx<OverworkDay> OverworkDays { get; private set; }

		public string TotalOverWork
		{
			get => total_over_work;
			private set => SetProperty(ref total_over_work, value, nameof(TotalOverWork));

		}

		public Bill25Reason Bill25Reason 
		{ 
			get => bill25_reason;
			private set => SetProperty(ref bill25_reason, value, nameof(Bill25Reason));
		}

		public SyncCommand CloseCommand { get; }


		public DialogAcceptApplicationViewModel() : base()
		{
			// Dialog size is given as percentages (30 and 60) and applied by PrismDialogBase.
			DesiredSizePercentage = new Tuple<double, double>(30.0, 60.0);

			AcceptingStatementUsers = new ObservableCollection<AcceptingStatementUser>();
			OverworkDays = new ObservableCollectionEx<OverworkDay>();
			// Accept sends an Accept resolution for the current statement, then closes with
			// "Boolean1" = true; the can-execute check blocks a second run while the first is
			// still pending.
			AcceptAsyncCommand = new AsyncCommand(async _ =>
			{
				DialogParameters parameters = new DialogParameters();
				await ClientExceptionHandler.HandleMethodExceptions(CoreLogicFactory.Instance.StatementLogic.ResolutionActionAsync(statement.Id, CommonStatement.AcceptingUser.EResolution.Accept, CancellationToken.None),
				null,
				async () =>
				{
					parameters.Add("Boolean1", null);
					Accept(parameters);
				});
						
				parameters.Add("Boolean1", true);
				Accept(parameters);
			}, _ => AcceptAsyncCommand.Task.IsNotRunning);

			// Reject mirrors accept with a Reject resolution and closes through Cancel with
			// "Boolean1" = false, so a caller can tell a rejection from a plain close (null).
			CancelAsyncCommand = new AsyncCommand(async _ =>
			{
				DialogParameters parameters = new DialogParameters();

				await ClientExceptionHandler.HandleMethodExceptions(CoreLogicFactory.Instance.StatementLogic.ResolutionActionAsync(statement.Id, CommonStatement.AcceptingUser.EResolution.Reject, CancellationToken.None),
				null,
				async () =>
				{
					parameters.Add("Boolean1", null);
					Cancel(parameters);
				});

				parameters.Add("Boolean1", false);
				Cancel(parameters);

			}, _ => CancelAsyncCommand.Task.IsNotRunning);

			// Closes without any server call; null in "Boolean1" marks that no decision was made.
			CloseCommand = new SyncCommand(() =>
			{
				DialogParameters dp = new DialogParameters();
				dp.Add("Boolean1", null);
				Cancel(dp);
			});
		}

		private async Task InitAsync()
		{
			// Additional info is started fire-and-forget, so the steps below do not wait for it.
			StatementBase.GetAdditionalInfoAsyncCommand.ExecuteAsync(null).ForgetSafely();

			// This only works because InitializeContent added the overwork days before starting
			// InitAsync; with an empty collection the total is zero.
			TotalOverWork = OverworkDay.GetTotalCalculatedOverworkFormattedString(OverworkDays);

			// The reason is fetched only when the statement references one; otherwise Bill25Reason
			// stays null.
			if (StatementBase.Statement.IdBill25Reason != null)
				Bill25Reason = await CoreLogicFactory.Instance.StatementLogic.GetBill25ReasonAsync((int)StatementBase.Statement.IdBill25Reason, CancellationToken.None);

			// Mentorship statements also show the beginner and the engineer category, each loaded
			// only if the statement sets it.
			if (StatementBase.Statement.StatementType == StatementType.Mentorship)
			{
				IsMentorshipInfoVisible = true;

				if (StatementBase.Statement.IdBeginnerUser != null)
					Beginner = await Helpers.UserHelper.GetUserByIdAsync((int)StatementBase.Statement.IdBeginnerUser, CancellationToken.None);

				if (StatementBase.Statement.EngineerCategory != null)
					EngineerCategory = (EngineerCategory)StatementBase.Statement.EngineerCategory;
			}

			// Each user lookup is awaited in turn, so users are added one by one in the
			// statement's order, not all at once.
			foreach (CommonStatement.AcceptingUser accepting_user in StatementBase.Statement.AcceptingUsers)
			{
				AcceptingStatementUsers.Add(new AcceptingStatementUser(accepting_user.Resolution, await Helpers.UserHelper.GetUserByIdAsync(accepting_user.IdUser, CancellationToken.None)));
			}
		}

		/// <summary>
		/// Accept stays enabled no matter what has loaded; the only guard is the command's check
		/// that it is not already running.
		/// </summary>
		protected override bool CanAccept()
		{
			return true;
		}

		protected override void InitializeContent()
		{
			// The caller must pass the statement under "Object1"; a missing value stops
			// initialisation with ArgumentNullException.
			Statement = Parameters.GetValue<CommonStatement>("Object1");

			if (Statement == null)
				throw new ArgumentNullException(nameof(Statement));

			StatementBase = Profiles.Applications.ApplicationLogic.ApplicationsClientLogic.GetApplication(Statement);

			// A statement without DateRanges leaves OverworkDays empty, and the total becomes
			// zero.
			if (Statement.DateRanges != null)
			{
				foreach (DateRange date in Statement.DateRanges)
				{
					OverworkDays.Add(new OverworkDay(date.StartPeriod, date.EndPeriod));
				}
			}


			Title = "Решение по заявлению";
			// Not awaited, so the dialog opens before the reason, beginner and users have loaded.
			InitAsync().ForgetSafely();
		}
	}
}
