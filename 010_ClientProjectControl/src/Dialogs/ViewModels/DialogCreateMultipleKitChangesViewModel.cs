/*
 * Backs a dialog where the user picks several kits of a project, assigns remark letters to each,
 * and then submits those assignments. InitializeContent reads the ProjectControlModel from the
 * dialog parameters and starts InitAsync. InitAsync fills the letter and kit lists and subscribes
 * to the model's collections, so later additions, removals and replacements are mirrored here;
 * Dispose, run on close, unsubscribes. The kit selection and letter checkbox commands share the
 * KitIdSelectedLettersId map: selecting kits rebuilds the tri-state checkboxes from it, and
 * changing letters writes the checkboxes back into it. The send command walks that map and calls
 * kit_logic.AddChangesAsync once per kit with a non-empty letter list before accepting.
 */
using ClientCommand;
using ClientDialogControl.Extentions;
using ClientExtensions.Helpers;
using ClientLogic;
using ClientProjectControl.CommonItems;
using ClientProjectControl.Models;
using ClientUserControls.ViewModels.CommonItem;
using ClientWebConverter.Helpers;
using CoreLogicC.Sources.ProjectObjects.Kit;
using CoreLogicC.Sources.ProjectObjects.Remark;
using Extensions;
using Extensions.CommonTypes.FileType;
using Extensions.CommonTypes.LetterType;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using KitStatus = Extensions.CommonTypes.ProjectKit.CommonProjectKit.KitStatus;

namespace ClientProjectControl.Dialogs.ViewModels

{
    public class DialogCreateMultipleKitChangesViewModel : PrismDialogBase
    {
        #region Properties

        /// <summary>
        /// Project model passed in by the opener; it is null until InitializeContent assigns it,
        /// and both Dispose and CreateNewLetterAsync dereference it.
        /// </summary>
        private ProjectControlModel _Model;
        private ProjectControlModel Model { get => _Model; set => SetProperty(ref _Model, value); }

        private string search_text_kit;
        private string search_text_mail;

        public ObservableCollection<KitLetterElement> LettersCollection
        {
            get => letters_collection;
            set => SetProperty(ref letters_collection, value);
        }

        public ObservableCollection<ProjectControlKitEx> KitsCollection
        {
            get => kits_collection;
            set => SetProperty(ref kits_collection, value);
        }

        public string SearchTextKit
        {
            get { return search_text_kit; }
            set
            {
                // The filter runs on every assignment, even one that leaves the text unchanged,
                // because the call does not depend on SetProperty's result.
                SetProperty(ref search_text_kit, value);
                SearchingInKits(search_text_kit);
            }
        }

        public string SearchTextMail
        {
            get { return search_text_mail; }
            set
            {
                SetProperty(ref search_text_mail, value);
                SearchingInMails(search_text_mail);
            }
        }

        /// <summary>
        /// Maps a kit Id to the mail Ids assigned to it. A kit gets an entry the first time a
        /// letter changes while it is selected, or when the model adds it after loading; a kit with
        /// no entry counts as having no letters.
        /// </summary>
        private Dictionary<int, List<int>> KitIdSelectedLettersId { get => kit_id_selected_letters_id; set => SetProperty(ref kit_id_selected_letters_id, value); }
        private ObservableCollection<KitLetterElement> letters_collection;
        private ObservableCollection<ProjectControlKitEx> kits_collection;

        /// <summary>
        /// Kits currently highlighted in the view, refreshed by SelectedKitChanged; each letter
        /// change applies to every kit in this list at once.
        /// </summary>
        internal List<ProjectControlKitEx> SelectedKitsList { get; set; }
        private Dictionary<int, List<int>> kit_id_selected_letters_id;

        public SyncCommand CloseWindowsCommand { get; }
        public IAsyncCommand SendKitsAndMailCommand { get; }
        public IAsyncCommand CreateLetterCommand { get; }
        public SyncCommand<object> SelectedKitChangedCommand { get; }
        public IAsyncCommand SelectedLetterChangedCommand { get; }
        private ProjectControlKitEx selected_kit;

        public DialogCreateMultipleKitChangesViewModel()
        {
            SelectedKitsList = new List<ProjectControlKitEx>();
            KitsCollection = new ObservableCollection<ProjectControlKitEx>();
            LettersCollection = new ObservableCollection<KitLetterElement>();
            KitIdSelectedLettersId = new Dictionary<int, List<int>>();

            CloseWindowsCommand = new SyncCommand(() => Cancel());
            SendKitsAndMailCommand = new AsyncCommand(async _ => await ChoseKitsAndMailAsync());
            CreateLetterCommand = new AsyncCommand(async _ => await CreateNewLetterAsync());
            SelectedKitChangedCommand = new SyncCommand<object>(SelectedKitChanged);
            SelectedLetterChangedCommand = new AsyncCommand(async _ => await SelectedLetterChanged());
        }

        #endregion Properties

        #region Commands

        /// <summary>
        /// Writes the checkbox state into the map for each selected kit. For a kit that already has
        /// an entry, checked letters are added once and unchecked ones removed, while indeterminate
        /// (null) letters stay as they were. A kit with no entry gets every checked letter.
        /// Example: kit A holds [5], kit B has no entry, and letters 5 and 7 are checked; A becomes
        /// [5, 7] and B gets [5, 7].
        /// </summary>
        private async Task SelectedLetterChanged()
        {
            // With no kit selected there is nowhere to store the choice, so all boxes are reset
            // before the user is told to pick a kit.
            if (SelectedKitsList.Count == 0)
            {
                foreach (KitLetterElement _letter in LettersCollection)
                {
                    _letter.IsChecked = false;
                }
                await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Выберите комплект", System.Threading.CancellationToken.None, "Внимание", "Ок", true);
                return;
            }
            foreach (ProjectControlKitEx _kit_ex in SelectedKitsList)
            {
                bool success = KitIdSelectedLettersId.TryGetValue(_kit_ex.Kit.Kit.Id, out List<int> mails_id);
                if (success)
                {
                    foreach (KitLetterElement _letter in LettersCollection)
                    {
                        if (_letter.IsChecked == true)
                        {
                            if (mails_id.All(id => id != _letter.Mail.Id))
                            {
                                mails_id.Add(_letter.Mail.Id);
                            }
                        }
                        else if (_letter.IsChecked == false)
                        {
                            int id = mails_id.FirstOrDefault(i => i == _letter.Mail.Id);
                            mails_id.Remove(id);
                        }
                    }
                }
                else
                {
                    // GetValueOrDefault treats an indeterminate box as unchecked here.
                    KitIdSelectedLettersId.Add(_kit_ex.Kit.Kit.Id, LettersCollection.Where(element => element.IsChecked.GetValueOrDefault()).Select((letter) => letter.Mail.Id).ToList());
                }
            }
            CheckSelectedLettersAmount();
        }

        /// <summary>
        /// Refreshes the per-kit counter shown in the list from the size of its map entry. Kits
        /// without an entry keep their current LettersAmount, which the wrapper constructor sets to
        /// 0.
        /// </summary>
        private void CheckSelectedLettersAmount()
        {
            foreach (ProjectControlKitEx _ex_kit in KitsCollection)
            {
                bool success = KitIdSelectedLettersId.TryGetValue(_ex_kit.Kit.Kit.Id, out List<int> letters_id);
                if (success)
                {
                    _ex_kit.LettersAmount = letters_id.Count;
                }
            }
        }

        /// <summary>
        /// Rebuilds the letter checkboxes for the new kit selection. A letter held by every
        /// selected kit shows checked, one held by only some shows indeterminate (null), and any
        /// other stays unchecked. Example: kit A holds [5, 7], kit B holds [5], and both are
        /// selected; letter 5 ends true and letter 7 ends null.
        /// </summary>
        private void SelectedKitChanged(object selected_kits_list)
        {
            // The list is cleared before the type check, so an argument that is not a sequence
            // leaves no kit selected and the checkboxes untouched.
            SelectedKitsList.Clear();
            if (selected_kits_list is IEnumerable<object> _selected_kits_list)
            {
                foreach (object item in _selected_kits_list)
                {
                    if (item is ProjectControlKitEx _kit_ex)
                    {
                        SelectedKitsList.Add(_kit_ex);
                    }
                }
            }
            else
            {
                return;
            }

            // Union of letter Ids across the selected kits, without duplicates; only these letters
            // can end up checked or indeterminate.
            List<int> checked_letters = new List<int>();
            foreach (ProjectControlKitEx _kit_ex in SelectedKitsList)
            {
                bool success = KitIdSelectedLettersId.TryGetValue(_kit_ex.Kit.Kit.Id, out List<int> _letters_id);
                if (success)
                {
                    foreach (int _letter_id in _letters_id)
                    {
                        if (checked_letters.All(id => id != _letter_id))
                        {
                            checked_letters.Add(_letter_id);
                        }
                    }
                }
            }
            // All boxes are cleared first so that letters outside the union show unchecked.
            foreach (KitLetterElement _letter in LettersCollection)
            {
                _letter.IsChecked = false;
            }
            foreach (int letter_id in checked_letters)
            {
                // is_null becomes true when any selected kit holds the letter. is_all stays true
                // only if every selected kit holds it, and a kit without an entry counts as not
                // holding it.
                bool is_all = true;
                bool is_null = false;
                foreach (ProjectControlKitEx ex in SelectedKitsList)
                {

                    KitIdSelectedLettersId.TryGetValue(ex.Kit.Kit.Id, out List<int> letters_id);
                    if (letters_id != null && letters_id.Any(kit_letter_id => letter_id == kit_letter_id))
                    {
                        is_null = true;
                    }
                    if (letters_id == null || letters_id.All(kit_letter_id => letter_id != kit_letter_id))
                    {
                        is_all = false;
                    }
                }
                KitLetterElement _chek_letter = LettersCollection.FirstOrDefault(element => element.Mail.Id == letter_id);
                if (_chek_letter != null)
                {
                    // Indeterminate is set first, then overridden to checked when every selected
                    // kit has the letter.
                    if (is_null)
                    {
                        _chek_letter.IsChecked = null;
                    }
                    if (is_all)
                    {
                        _chek_letter.IsChecked = true;
                    }
                }
            }
            CheckSelectedLettersAmount();
        }

        /// <summary>
        /// Opens the external letter creation dialog with the project. If the model's RemarkLetters
        /// collection gains the new letter, the Add handler shows it here.
        /// </summary>
        private async Task CreateNewLetterAsync()
        {
            DialogParameters parameters = new DialogParameters();
            parameters.Add("Object1", Model.Project);
            await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowExternalDialog("CreateKitLetterView", System.Threading.CancellationToken.None, parameters);
        }

        /// <summary>
        /// Submits the assignments one kit at a time, awaiting each call through the client
        /// exception handler, and skips kits with an empty list. Accept runs once the loop
        /// finishes.
        /// </summary>
        private async Task ChoseKitsAndMailAsync()
        {
            foreach (KeyValuePair<int, List<int>> key_value_pair in KitIdSelectedLettersId)
            {
                if (key_value_pair.Value.Count > 0)
                {
                    await ClientLogic.PublicLogic.ClientExceptionHandler.HandleMethodExceptions
                    (
                        Model.kit_logic.AddChangesAsync(new[] { key_value_pair.Key }, key_value_pair.Value.ToArray())
                    );
                }
            }
            Accept();
        }
        #endregion Commands

        #region Initializing

        /// <summary>
        /// Обработчик закрытия окна
        /// </summary>
        public override void OnDialogClosed()
        {
            base.OnDialogClosed();
            // Unsubscribes from the model collections so the closed dialog no longer reacts to kit
            // or letter changes.
            Dispose();
        }

        /// <summary>
        /// Функция заполения данными коллекции Замечаний к комплекту
        /// </summary>
        private async Task InitAsync()
        {
            // Letters are loaded into the model first, then wrapped as unchecked elements and
            // ordered by creation date.
            await Model.GetProjectRemarkLettersAsync();
            IOrderedEnumerable<KitLetterElement> kit_letters = Model.RemarkLetters.Select((letter) => new KitLetterElement(letter, false)).OrderBy((element) => element.Mail.CreateDate);
            LettersCollection.AddRange(kit_letters);
            List<ProjectControlKitEx> for_order = new List<ProjectControlKitEx>();
            foreach (ProjectControlKit kit in Model.Kits.Where((kit) => kit.IsEmpty == false))
            {
                // Only non-empty kits with status InternalConfirmation or InDesigning are offered.
                if (kit.Kit.KitStat.Uid == KitStatus.UID.InternalConfirmation || kit.Kit.KitStat.Uid == KitStatus.UID.InDesigning)
                {
                    ProjectControlKitEx kit_ex = new ProjectControlKitEx(kit, 0);
                    // The wrapper starts with a letter count of 0 and copies the kit's selection
                    // flag.
                    kit_ex.IsSelected = kit.IsSelected;
                    for_order.Add(kit_ex);
                }

            }
            // Kits are ordered by stage order number, then by index number within the stage.
            KitsCollection.AddRange(for_order.OrderBy((element) => element.Kit.Stage.OrderNumber).ThenBy((element) => element.Kit.Kit.IndexNumber));
            // Subscriptions are made after the initial fill; from here on, model changes are
            // mirrored into the dialog lists.
            Model.RemarkLetters.CollectionChanged += RemarkLettersList_CollectionChanged;
            Model.Kits.CollectionChanged += KitsList_CollectionChanged;

        }

        /// <summary>
        /// Mirrors letter changes from the model. Only the first item of an Add is taken, and a
        /// letter whose Id is already listed is skipped. Reset empties the list but leaves the
        /// letter Ids in the map in place, and other actions leave the list as it is.
        /// </summary>
        private void RemarkLettersList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems[0] is CommonLetter letter)
                    {
                        if (LettersCollection.All(element => element.Mail.Id != letter.Id))
                        {
                            LettersCollection.Add(new KitLetterElement(letter, false));
                        }
                    }
                    break;

                case NotifyCollectionChangedAction.Reset:
                    LettersCollection.Clear();
                    break;
                case NotifyCollectionChangedAction.Replace:
                    break;
                case NotifyCollectionChangedAction.Move:
                    break;
            }
        }
        /// <summary>
        /// Mirrors kit changes from the model, looking only at the first item of each event.
        /// </summary>
        private void KitsList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // This filter keeps every status except IssuedToCustomer and differs from the
                    // InternalConfirmation/InDesigning filter used in InitAsync. An empty letter list
                    // is stored for a new kit so later merges find an entry.
                    if (e.NewItems[0] is ProjectControlKit kit)
                    {
                        if (kit.IsEmpty == false && kit.Kit.KitStat.Uid != KitStatus.UID.IssuedToCustomer)
                        {
                            KitsCollection.Add(new ProjectControlKitEx(kit, 0));
                            if (!KitIdSelectedLettersId.ContainsKey(kit.Kit.Id))
                            {
                                KitIdSelectedLettersId.Add(kit.Kit.Id, new List<int>());
                            }
                        }
                    }
                    break;

                // Removing a kit also drops its map entry, so its letters are not submitted.
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems[0] is ProjectControlKit kit2)
                    {
                        if (kit2.IsEmpty == false)
                        {
                            ProjectControlKitEx ex = KitsCollection.FirstOrDefault((element) => element.Kit.Kit.Id == kit2.Kit.Id);
                            if (ex != null)
                            {
                                KitsCollection.Remove(ex);
                                if (KitIdSelectedLettersId.ContainsKey(kit2.Kit.Id))
                                {
                                    KitIdSelectedLettersId.Remove(kit2.Kit.Id);
                                }

                            }
                        }
                    }
                    break;
                // For a non-obsolete kit that is already listed, the wrapper is rebuilt with a
                // zero count and its assigned letters are cleared, so the replaced kit loses its
                // letter choice. The new wrapper is appended at the end rather than placed at the
                // old position.
                case NotifyCollectionChangedAction.Replace:
                    if (e.NewItems[0] is ProjectControlKit kit3)
                    {
                        if (kit3.IsEmpty == false)
                        {
                            ProjectControlKitEx ex = KitsCollection.FirstOrDefault((element) => element.Kit.Kit.Id == kit3.Kit.Id);
                            if (ex != null && kit3.IsObsolete == false)
                            {
                                KitsCollection.Remove(ex);
                                if (KitIdSelectedLettersId.TryGetValue(kit3.Kit.Id, out List<int> letters))
                                {
                                    letters.Clear();
                                }
                                KitsCollection.Add(new ProjectControlKitEx(kit3, 0));
                            }
                        }
                    }
                    break;


            }
        }
        /// <summary>
        /// Shows kits whose Code or Name contains the text, ignoring case; empty or whitespace text
        /// shows every kit. Only IsVisible changes, and the collection itself keeps all items.
        /// </summary>
        private void SearchingInKits(string search_in_kits)
        {
            if (!String.IsNullOrWhiteSpace(search_in_kits))
            {
                foreach (ProjectControlKitEx _kit_ex in KitsCollection)
                {
                    _kit_ex.IsVisible = _kit_ex.Kit.Kit.Code.Contains(search_in_kits, StringComparison.InvariantCultureIgnoreCase) || _kit_ex.Kit.Kit.Name.Contains(search_in_kits, StringComparison.InvariantCultureIgnoreCase);
                }
            }
            else
            {
                foreach (ProjectControlKitEx _kit_ex in KitsCollection)
                {
                    _kit_ex.IsVisible = true;
                }
            }
        }

        /// <summary>
        /// Фильтрует коллекцию писем по теме
        /// </summary>
        /// <param name="search_in_mails">Текст фильтрации</param>
        private void SearchingInMails(string search_in_mails)
        {
            // Blank or whitespace text makes every letter visible again.
            if (!String.IsNullOrWhiteSpace(search_in_mails))
            {
                foreach (KitLetterElement _letter in LettersCollection)
                {
                    _letter.IsVisible = _letter.Mail.Theme.Contains(search_in_mails, StringComparison.InvariantCultureIgnoreCase);
                }
            }
            else
            {
                foreach (KitLetterElement _letter in LettersCollection)
                {
                    _letter.IsVisible = true;
                }
            }
        }

        /// <summary>
        /// Accept is never blocked; the send command calls Accept directly after submitting.
        /// </summary>
        protected override bool CanAccept()
        {
            return true;
        }

        /// <summary>
        /// The title and model are set synchronously, while loading runs in the background through
        /// ForgetSafely, so the lists fill after the dialog opens.
        /// </summary>
        protected override void InitializeContent()
        {
            Title = "Выбрать замечания к комплектам";
            Model = Parameters.GetValue<ProjectControlModel>("Object1");
            InitAsync().ForgetSafely();
        }
        /// <summary>
        /// Detaches the handlers attached in InitAsync; it needs Model to have been set by
        /// InitializeContent.
        /// </summary>
        private void Dispose()
        {
            Model.Kits.CollectionChanged -= KitsList_CollectionChanged;
            Model.RemarkLetters.CollectionChanged -= RemarkLettersList_CollectionChanged;
        }
        #endregion Ones time functions
    }
}
