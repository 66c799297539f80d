/*
 * Edits a user's secondary profile data (contacts, town, birthdate, phone, department, the FL text
 * fields and the avatar) and shows their online and statement status. Navigation passes in a user
 * id, and OnNavigatedTo starts InitializeAsync. InitializeAsync loads the user, pending status,
 * departments and avatar through one profile logic object and copies the values into bound
 * properties. Validated setters check each new value against its attributes. After loading, the
 * first property change marks the model dirty, and that plus no validation errors enables the
 * accept command. Accept uploads a changed avatar, sends every field in one edit call, then offers
 * a client restart for the user's own profile or navigates back.
 */
using ClientCommand;
using ClientExtensions.AbstractClasses;
using ClientExtensions.Helpers;
using ClientExtensions.Types;
using ClientExtensions.Types.Profiles;
using ClientLogic;
using ClientUserControls.ViewModels.Profiles.Applications.ApplicationLogic.Additional;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.GeneralType;
using Extensions.Enums.BackEnd;
using Extensions.Exceptions.Net;
using Extensions.Interfaces.Logic.MainServer;
using Humanizer;
using Microsoft.Win32;
using Prism.Regions;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using ClientExtensions.Helpers.Attributes;

// ReSharper disable once CheckNamespace
namespace ClientUserControls.ViewModels.Profiles
{
	/// <summary>
	/// Validation comes from BindableValidableBase: each validated setter calls ValidateAsync with
	/// the new value, and the inherited HasErrors gates the accept command together with IsDirty.
	/// </summary>
	public sealed class PublicUserProfileSecondViewModel : BindableValidableBase, INavigationAware
	{
		#region construction

		public PublicUserProfileSecondViewModel()
		{
			// The collection is created once and afterwards only cleared and refilled, so bindings
			// to this instance stay valid across reloads.
			Departments = new ObservableCollection<CommonDepartment>();

			AvatarFileName = null;

			LoadAvatarCommand = new SyncCommand(() =>
			{
				// Only one file may be picked. A cancelled or closed dialog returns false or null,
				// and either ends the command with no changes.
				var dialog = new OpenFileDialog { Filter = "Jpg;Jpeg;Png|*.JPG;*.JPEG;*.PNG", Multiselect = false };
				var you_think = dialog.ShowDialog();
				if (you_think != true) return;

				// This check looks only at the file name. A file whose content cannot be decoded
				// is caught by the try block below instead.
				if (!Extensions.IOClass.IsImage(Path.GetFileName(dialog.FileName)))
				{
					LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Загрузите изображение",
						System.Threading.CancellationToken.None, "Ошибка", "Ок", true);
					return;
				}

				try
				{
					// Whatever format is picked, the image is re-encoded as JPEG, so the preview
					// is built from the same bytes that will be uploaded.
					var image = System.Drawing.Image.FromFile(dialog.FileName);

					using (var stream = new MemoryStream())
					{
						image.Save(stream, ImageFormat.Jpeg);
						// AvatarBytes is assigned only after Save succeeds, so a failing file
						// leaves the previous avatar bytes, preview and file name as they were.
						AvatarBytes = stream.ToArray();
						AvatarImage = ImageHelper.ToBitmapImage(AvatarBytes);
						AvatarFileName = Path.GetFileName(dialog.FileName);
					}
				}
				catch (Exception)
				{
					LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Загрузите корректное изображение",
						System.Threading.CancellationToken.None, "Ошибка", "Ок", true);
				}
			});

			RemoveAvatarCommand = new SyncCommand(() =>
			{
				// An empty array, unlike null, passes the null check in the accept command, so an
				// empty avatar is sent to SetUserAvatarAsync. AvatarImage is left unchanged here.
				AvatarBytes = new byte[0];
				AvatarFileName = null;
			});

			// The avatar and the edited fields are written through the profile logic; the fields
			// this editor does not show (Discord, job title, personnel number, name) are sent back
			// as loaded.
			AcceptAsyncCommand = new AsyncCommand(async (o) =>
			{
				// The logic is opened for the edited user's id, which can differ from the
				// signed-in user checked below.
				using (var profile_logic = CoreLogicFactory.Instance.GetProfileLogic(User.Id))
				{
					try
					{
						// Null means the avatar was neither loaded nor removed since
						// InitializeAsync, so no upload happens. The avatar goes first, so a
						// failed upload stops the profile edit from being sent.
						if (AvatarBytes != null)
							await profile_logic.SetUserAvatarAsync(AvatarBytes);

						// A null SelectedDepartment sends a null department id.
						await profile_logic.EditProfileAsync(SelectedDepartment?.Id, Phone, Vk, Skype, Telegram, Viber, WhatsApp,
							Facebook, Birthdate, Town, FLCourses, FLEducation, FLExperience, FLSoftware, FLSpeciality, FLWorks,
							User.Discord, User.JobTitle, User.PersonnelNumber, User.Name, User.Surname, User.Patronymic,
							System.Threading.CancellationToken.None);

						// Editing another user's profile only confirms and goes back; editing
						// one's own profile asks whether to reload the client.
						if (User.Id != LANROTOGeneral.Instace.MyProfile.Id)
						{
							await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Изменения применены успешно.",
								System.Threading.CancellationToken.None, "Внимание", "Ок", true);
							NavigateToPreviousLocation();
							
						}
						else
						{
							var restart = await LANROTODialog.Instace.PrismDialogLogic
								.ShowConfirmationBlackDialog("Изменения применены успешно.\r\nТребуется перезагрузка клиента, Вы согласны?",
								System.Threading.CancellationToken.None, "Внимание", "Перезагрузить", "Отмена", true);
							// The dialog result is nullable. Both a closed dialog (null) and
							// Cancel (false) navigate back instead of reloading.
							if (restart.HasValue && restart.Value)
								LANROTOGeneral.Instace.ApplicationLogic.Reload();
							else
								NavigateToPreviousLocation();
						}
					}
					catch (FaultException<AccessDeniedException> e)
					{
						// Only access-denied faults are caught and shown here; any other exception
						// propagates out of the command.
						await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(e.Message,
							System.Threading.CancellationToken.None, "Внимание", "Ок", true);
					}
				}
			}, (o) => IsDirty && !HasErrors);

			// Cancel writes nothing and simply navigates back.
			CancelCommand = new SyncCommand(NavigateToPreviousLocation);
		}

		#endregion

		#region properties

		/// <summary>
		/// Only InitializeAsync sets this. IsNavigationTarget compares its Id, and the accept
		/// command reads the fields this editor does not show from it.
		/// </summary>
		public CommonUser User
		{
			get => user;
			private set
			{
				if (user == value) return;

				user = value;
				RaisePropertyChanged();
			}
		}
		public BitmapImage AvatarImage
		{
			get => avatar_image;
			set
			{
				if (avatar_image == value) return;

				avatar_image = value;
				RaisePropertyChanged();
			}
		}

		public string LastVisitInfo
		{
			get => last_visit_info;
			set
			{
				if (last_visit_info == value) return;

				last_visit_info = value;
				RaisePropertyChanged();
			}
		}

		public string StatementInfo
		{
			get => statement_info;
			set
			{
				if (statement_info == value) return;

				statement_info = value;
				RaisePropertyChanged();
			}
		}

		public bool CanEditProfile
		{
			get => can_edit_profile;
			private set
			{
				if (can_edit_profile == value) return;

				can_edit_profile = value;
				RaisePropertyChanged();
			}
		}

		public CommonDepartment SelectedDepartment
		{
			get => selected_department;
			set
			{
				if (selected_department == value) return;

				selected_department = value;
				RaisePropertyChanged();
			}
		}
		public ObservableCollection<CommonDepartment> Departments { get; private set; }

		/// <summary>
		/// At most 69 characters and none of the characters listed in ExcludeChar; the value is
		/// validated on every change.
		/// </summary>
		[System.ComponentModel.DataAnnotations.StringLength(69, ErrorMessage = "Превышена допустимая длина в 69 символа")]
		[ExcludeChar(@"*|\/:""<>?", ErrorMessage = @"Удалите запрещенные символы")]
		public string Town
		{
			get => town;
			set
			{
				if (town == value) return;

				town = value;
				RaisePropertyChanged();
				ValidateAsync(Town);
			}
		}

		/// <summary>
		/// The first bound compares against LowBirthdateLimit ticks; the second, given 0, is the
		/// upper bound its message describes.
		/// </summary>
		[DateComparisonTicks(LowBirthdateLimit, ComparisonType.GreaterThan,
			ErrorMessage = "Дата рождения не может быть раньше 1901.1.1")]
		[DateComparisonTicks(0, ComparisonType.LessThan,
			ErrorMessage = "Дата рождения не может больше сегодняшнего дня")]
		public DateTime? Birthdate
		{
			get => birthdate;
			set
			{
				if (birthdate == value) return;

				birthdate = value;
				RaisePropertyChanged();
				ValidateAsync(Birthdate);
			}
		}

		[System.ComponentModel.DataAnnotations.StringLength(20, ErrorMessage = "Превышена допустимая длина в 20 символа")]
		public string Phone
		{
			get => phone;
			set
			{
				if (phone == value) return;

				phone = value;
				RaisePropertyChanged();
				ValidateAsync(Phone);
			}
		}

		/// <summary>
		/// InitializeAsync fills the contact fields through CommonDataContact.GetOnlyUserName, so
		/// they hold only that part of the stored contact; each is limited to 256 characters.
		/// </summary>
		[System.ComponentModel.DataAnnotations.StringLength(256, ErrorMessage = "Превышена допустимая длина в 256 символа")]
		public string Vk
		{
			get => vk;
			set
			{
				if (vk == value) return;

				vk = value;
				RaisePropertyChanged();
				ValidateAsync(Vk);
			}
		}

		[System.ComponentModel.DataAnnotations.StringLength(256, ErrorMessage = "Превышена допустимая длина в 256 символа")]
		public string Skype
		{
			get => skype;
			set
			{
				if (skype == value) return;

				skype = value;
				RaisePropertyChanged();
				ValidateAsync(Skype);
			}
		}

		[System.ComponentModel.DataAnnotations.StringLength(256, ErrorMessage = "Превышена допустимая длина в 256 символа")]
		public string Facebook
		{
			get => facebook;
			set
			{
				if (facebook == value) return;

				facebook = value;
				RaisePropertyChanged();
				ValidateAsync(Facebook);
			}
		}

		[System.ComponentModel.DataAnnotations.StringLength(256, ErrorMessage = "Превышена допустимая длина в 256 символа")]
		public string Viber
		{
			get => viber;
			set
			{
				if (viber == value) return;

				viber = value;
				RaisePropertyChanged();
				ValidateAsync(Viber);
			}
		}

		[System.ComponentModel.DataAnnotations.StringLength(256, ErrorMessage = "Превышена допустимая длина в 256 символа")]
		public string WhatsApp
		{
			get => whats_app;
			set
			{
				if (whats_app == value) return;

				whats_app = value;
				RaisePropertyChanged();
				ValidateAsync(WhatsApp);
			}
		}

		[System.ComponentModel.DataAnnotations.StringLength(256, ErrorMessage = "Превышена допустимая длина в 256 символа")]
		public string Telegram
		{
			get => telegram;
			set
			{
				if (telegram == value) return;

				telegram = value;
				RaisePropertyChanged();
				ValidateAsync(Telegram);
			}
		}

		[System.ComponentModel.DataAnnotations.StringLength(256, ErrorMessage = "Превышена допустимая длина в 256 символа")]
		public string FLEducation
		{
			get => fl_education;
			set
			{
				if (fl_education == value) return;

				fl_education = value;
				RaisePropertyChanged();
				ValidateAsync(FLEducation);
			}
		}

		[System.ComponentModel.DataAnnotations.StringLength(256, ErrorMessage = "Превышена допустимая длина в 256 символа")]
		public string FLSpeciality
		{
			get => fl_speciality;
			set
			{
				if (fl_speciality == value) return;

				fl_speciality = value;
				RaisePropertyChanged();
				ValidateAsync(FLSpeciality);
			}
		}

		/// <summary>
		/// The four longer FL texts allow 4000 characters; education and speciality allow 256.
		/// </summary>
		[System.ComponentModel.DataAnnotations.StringLength(4000, ErrorMessage = "Превышена допустимая длина в 4000 символа")]
		public string FLExperience
		{
			get => fl_experience;
			set
			{
				if (fl_experience == value) return;

				fl_experience = value;
				RaisePropertyChanged();
				ValidateAsync(FLExperience);
			}
		}

		[System.ComponentModel.DataAnnotations.StringLength(4000, ErrorMessage = "Превышена допустимая длина в 4000 символа")]
		public string FLCourses
		{
			get => fl_courses;
			set
			{
				if (fl_courses == value) return;

				fl_courses = value;
				RaisePropertyChanged();
				ValidateAsync(FLCourses);
			}
		}

		[System.ComponentModel.DataAnnotations.StringLength(4000, ErrorMessage = "Превышена допустимая длина в 4000 символа")]
		public string FLWorks
		{
			get => fl_works;
			set
			{
				if (fl_works == value) return;

				fl_works = value;
				RaisePropertyChanged();
				ValidateAsync(FLWorks);
			}
		}

		[System.ComponentModel.DataAnnotations.StringLength(4000, ErrorMessage = "Превышена допустимая длина в 4000 символа")]
		public string FLSoftware
		{
			get => fl_software;
			set
			{
				if (fl_software == value) return;

				fl_software = value;
				RaisePropertyChanged();
				ValidateAsync(FLSoftware);
			}
		}

		/// <summary>
		/// Pending avatar upload: null means no change, an empty array means removed, and anything
		/// else is JPEG from LoadAvatarCommand. It is private and raises no PropertyChanged, so
		/// setting it alone does not mark the model dirty.
		/// </summary>
		private byte[] AvatarBytes
		{
			get => avatar_bytes;
			set => avatar_bytes = value;
		}

		public string AvatarFileName
		{
			get => avatar_file_name;
			private set
			{
				if (avatar_file_name == value) return;

				avatar_file_name = value;

				RaisePropertyChanged();
			}
		}

		/// <summary>
		/// Only IsPropertyChanged sets this, and nothing here sets it back to false.
		/// </summary>
		private bool IsDirty
		{
			get => is_dirty;
			set => is_dirty = value;
		}

		#endregion

		#region commands

		public SyncCommand LoadAvatarCommand { get; }

		public SyncCommand RemoveAvatarCommand { get; }

		public AsyncCommand AcceptAsyncCommand { get; }

		public SyncCommand CancelCommand { get; }

		#endregion

		#region public and private methods

		internal async Task InitializeAsync(int user_id)
		{
			// All four requests are awaited before the using block ends, so none is still running
			// on the logic object when it is disposed.
			using (var profile_logic = CoreLogicFactory.Instance.GetProfileLogic(user_id))
			{
				// All four requests start before any await so they run concurrently; each result
				// is awaited only where it is first needed.
				var user_task = profile_logic.GetUserAsync();
				var online_task = profile_logic.GetPendingStatusAsync(user_id);
				var departments_task = profile_logic.GetAllDepartmentsAsync(System.Threading.CancellationToken.None);
				var avatar_task = profile_logic.GetAvatarAsync(System.Threading.CancellationToken.None);

				User = await user_task;

				// Clears any pending upload, so Accept does not resend an earlier load or removal.
				AvatarBytes = null;

				var avatars = await avatar_task;
				// The preview comes from the stored avatar. AvatarFileName is not touched, so it
				// keeps its previous value.
				AvatarImage = ImageHelper.ToBitmapImage(avatars.Body);

				Town = User.Town;
				Birthdate = User.Birthdate;
				Phone = User.Phone;

				var departments = await departments_task;
				// Departments are sorted by Name for display. SelectedDepartment is then matched
				// by Id, which gives null if the user has no department or it is missing from the
				// list.
				CommonDepartment[] sorted_departments = departments.OrderBy(u => u.Name).ToArray();

				// Each edit loads the list again, so it replaces the previous one.
				Departments.Clear();
				foreach (var department in sorted_departments)
					Departments.Add(department);

				SelectedDepartment = Departments.FirstOrDefault(d => d.Id == User.CommonDepartment?.Id);

				var online_info = await online_task;
				// The pending status gives the last visit (Item1) and the nearest statement (Item2).
				ProcessOnlineInfo(online_info.Item1);

				await ProcessStatementInfoAsync(online_info.Item2);

				// Requeries the accept command now that data is in. On a first load IsDirty is
				// still false at this point, so the command stays disabled.
				AcceptAsyncCommand.RaiseCanExecuteChanged();

				// A null contact keeps the field's previous value, which is null on a fresh
				// instance.
				if (User.Vk != null)
				{
					Vk = CommonDataContact.GetOnlyUserName(User.Vk);
				}

				if (User.Facebook != null)
				{
					Facebook = CommonDataContact.GetOnlyUserName(User.Facebook);
				}

				if (User.Viber != null)
				{
					Viber = CommonDataContact.GetOnlyUserName(User.Viber);
				}

				if (User.WhatsApp != null)
				{
					WhatsApp = CommonDataContact.GetOnlyUserName(User.WhatsApp);
				}

				if (User.Telegram != null)
				{
					Telegram = CommonDataContact.GetOnlyUserName(User.Telegram);
				}

				if (User.Skype != null)
				{
					Skype = CommonDataContact.GetOnlyUserName(User.Skype);
				}

				FLEducation = User.FlEducation;
				FLSpeciality = User.FlSpeciality;
				FLExperience = User.FlExperience;
				FLCourses = User.FlCourses;
				FLWorks = User.FlWorks;
				FLSoftware = User.FlSoftware;

				// Subscribing only after every value is assigned keeps the load itself from
				// marking the model dirty.
				PropertyChanged += IsPropertyChanged;
			}
		}

        // ReSharper disable once UnusedParameter.Local
		private void IsPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Any property change counts, including AvatarImage from LoadAvatarCommand. The
			// handler unsubscribes itself after the first change, because one change is enough to
			// mark the model dirty.
			IsDirty = true;
			PropertyChanged -= IsPropertyChanged;
		}

		private void NavigateToPreviousLocation()
		{
			LANROTONavigation.Instace.NavigationLogic.NavigateToPreviousLocation();
		}

		/// <summary>
		/// Online takes precedence. Otherwise the last visit date is shown in local time with the
		/// short "g" format, and a null LastVisitDate leaves only the prefix. An idle user with a
		/// known last_visit gets Humanizer's relative wording instead.
		/// </summary>
		private void ProcessOnlineInfo(DateTime? last_visit)
		{
			LastVisitInfo = User.IsOnline ? "Сейчас онлайн" : $"Последний онлайн {User.LastVisitDate?.ToLocalTime():g}";
			if (User.Idle && last_visit.HasValue)
				LastVisitInfo = "Последняя активность пользователя - " + last_visit.Value.Humanize();
		}

		/// <summary>
		/// A statement that has already started produces a "now in …" sentence; a future one
		/// produces a "nearest statement" sentence. total_time is computed once and used by both.
		/// </summary>
		private async Task ProcessStatementInfoAsync(CommonStatement nearest_statement)
		{
			if (nearest_statement == null || nearest_statement.StatementType == StatementType.None)
			{
				StatementInfo = null;
				return;
			}

			var total_time = await ApplicationBase.CalculateTotalSelectedTimeAsync(nearest_statement.StartPeriod,
				nearest_statement.EndPeriod, nearest_statement.StatementType, false);

			// The start is compared with local DateTime.Now, and a start equal to now counts as
			// started.
			if (nearest_statement.StartPeriod <= DateTime.Now)
			{
				string declension_statement_type = null;

				// Each named case sets its phrase and jumps with goto case to the shared block
				// under None. For example, a Vacation that has begun yields "Сейчас в отпуске до
				// <end, g format> (всего <total>)".
				switch (nearest_statement.StatementType)
				{
					case StatementType.BusinessTrip:
						declension_statement_type = "в командировке";
						goto case StatementType.None;
					case StatementType.DayOff:
						declension_statement_type = "в отгуле";
						goto case StatementType.None;
					case StatementType.Vacation:
						declension_statement_type = "в отпуске";
						goto case StatementType.None;
					case StatementType.SickLeave:
						declension_statement_type = "на больничном";
						goto case StatementType.None;
					case StatementType.UnrecordedWork:
						declension_statement_type = "неучтенная работа";
						goto case StatementType.None;
					case StatementType.Bill25:
						declension_statement_type = "основание по счету 25";
						goto case StatementType.None;

					case StatementType.WorkAfterHours:
					case StatementType.Mentorship:
					// Extra, Mentorship and None arrive here with a null phrase, so StatementInfo
					// becomes empty rather than a sentence with a gap.
					case StatementType.None:
						var final_string = $"Сейчас {declension_statement_type} до {nearest_statement.EndPeriod:g} (всего {total_time})";
						StatementInfo = declension_statement_type == null
							? string.Empty
							: final_string;
						return;

					// Any other started StatementType throws out of InitializeAsync. The contact
					// and FL fields are then left unloaded and the dirty handler is not
					// subscribed.
					default:
						throw new ArgumentOutOfRangeException();
				}
			}

			// A future None, Extra or Mentorship statement leaves StatementInfo unchanged.
			if (nearest_statement.StatementType != StatementType.None &&
				nearest_statement.StatementType != StatementType.WorkAfterHours &&
				nearest_statement.StatementType != StatementType.Mentorship)
				StatementInfo = $"Ближайшее заявление - {nearest_statement.StatementType.GetEnumDescription().ToLower()}, " +
				                $"c {nearest_statement.StartPeriod:g} по {nearest_statement.EndPeriod:g} (всего {total_time})";
		}

		#endregion

		#region regionsupport

		/// <summary>
		/// The "profiles" parameter is read as a tuple of user id, tab name and a third int, and
		/// only the id is used. Loading starts without being awaited, so the view appears before
		/// the data arrives.
		/// </summary>
		public void OnNavigatedTo(NavigationContext navigation_context)
		{
			var (user_id, profile_tab_name, _) = PrismHelper.GetParameter<(int, ProfileTabName, int)>(navigation_context, "profiles");

			InitializeAsync(user_id).ForgetSafely();
		}

		public bool IsNavigationTarget(NavigationContext navigation_context)
		{
			var (user_id, profile_tab_name, _) = PrismHelper.GetParameter<(int, ProfileTabName, int)>(navigation_context, "profiles");
			// The tab is reused only when navigation points to the user already loaded; while no
			// user is loaded (the first load still running or failed) it is not the target.
			return user_id == User?.Id;
		}

		/// <summary>
		/// Nothing is done on leaving. Edits stay in this instance, which Prism reuses when
		/// IsNavigationTarget matches the same user.
		/// </summary>
		public void OnNavigatedFrom(NavigationContext navigation_context)
		{
		}
		#endregion

		#region fields
		/// <summary>
		/// This tick count is the lower Birthdate bound. It must be a constant to be used as an
		/// attribute argument.
		/// </summary>
		private const long LowBirthdateLimit = 599581440000000000L;
		private const string PhoneMask = "8 (___) ___-__-__";
		private const ProfileTabName TabName = ProfileTabName.SecondInfo;
		private CommonUser user;
		private BitmapImage avatar_image;
		private string last_visit_info;
		private string statement_info;
		private bool can_edit_profile;
		private CommonDepartment selected_department;
		private string town;
		private DateTime? birthdate;
		private string phone;
		private string vk;
		private string skype;
		private string facebook;
		private string viber;
		private string whats_app;
		private string telegram;
		private string fl_education;
		private string fl_speciality;
		private string fl_experience;
		private string fl_courses;
		private string fl_works;
		private string fl_software;
		private byte[] avatar_bytes;
		private string avatar_file_name;
		private bool is_dirty;

		#endregion
	}
}
