/*
 * Holds the rights and UI-state flags of a project control view and raises PropertyChanged
 * whenever one of them actually changes, so bound controls can refresh. The check methods take the
 * kit collection and keep only kits that are selected and neither empty nor obsolete. They then
 * answer whether a command is available. CheckSomeRights writes its results back into the flags
 * instead of returning them. Two of those results read CanUserEditKits, so that flag must be set
 * before CheckSomeRights runs. Some checks also consult the open-dialog list of LANROTODialog so
 * that the same dialog is not opened twice.
 */
using ClientDialogControl.Extentions;
using ClientLogic;
using ClientProjectControl.CommonItems;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ClientProjectControl.Extensions
{
    public class ProjectControlRights : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields for the bindable flags. Every field starts as false until a setter or
        /// CheckSomeRights assigns it.
        /// </summary>
        private bool can_user_edit_kits;
        private bool can_user_create_kits;
        private bool is_project_in_archive;
        private bool is_user_letter_manager;
        private bool is_project_have_stages;
        private bool is_data_grid_active;
        private bool is_table_editing;
        private bool is_dragging;
        private bool is_dragging_allowed;
        private bool is_pdf_creation_in_process;
        private bool can_change_responsible;
        private bool can_change_executors;
        private bool can_change_matching;
        private bool can_only_replace_matching;
        private bool can_change_planned_date;

        /// <summary>
        /// Display options for the table, stored and notified the same way as the rights.
        /// </summary>
        private bool cell_vertical_borders;
        private bool stretch_rows;

        /// <summary>
        /// Assigned by CheckSomeRights; true when every selected kit allows replacing the matching
        /// user but not editing it.
        /// </summary>
        public bool CanOnlyReplaceMatching
        {
            get { return can_only_replace_matching; }
            set { SetField(ref can_only_replace_matching, value); }
        }
        public bool CanChangeMatching
        {
            get { return can_change_matching; }
            set { SetField(ref can_change_matching, value); }
        }
        public bool CanChangeExecutors
        {
            get { return can_change_executors; }
            set { SetField(ref can_change_executors, value); }
        }
        public bool CanChangeResponsible
        {
            get { return can_change_responsible; }
            set { SetField(ref can_change_responsible, value); }
        }
        public bool IsPdfCreationInProcess
        {
            get { return is_pdf_creation_in_process; }
            set { SetField(ref is_pdf_creation_in_process, value); }
        }
        public bool CanUserEditKits
        {
            get { return can_user_edit_kits; }
            set { SetField(ref can_user_edit_kits, value); }
        }
        public bool CanUserCreateKits
        {
            get { return can_user_create_kits; }
            set { SetField(ref can_user_create_kits, value); }
        }
        public bool IsProjectInArchive
        {
            get { return is_project_in_archive; }
            set { SetField(ref is_project_in_archive, value); }
        }
        public bool IsUserLetterManager
        {
            get { return is_user_letter_manager; }
            set { SetField(ref is_user_letter_manager, value); }
        }
        public bool IsTableEditing
        {
            get { return is_table_editing; }
            set { SetField(ref is_table_editing, value); }
        }
        public bool IsProjectHaveStages
        {
            get { return is_project_have_stages; }
            set { SetField(ref is_project_have_stages, value); }
        }
        public bool IsDataGridActive
        {
            get { return is_data_grid_active; }
            set { SetField(ref is_data_grid_active, value); }
        }
        public bool IsDragging
        {
            get { return is_dragging; }
            set { SetField(ref is_dragging, value); }
        }
        public bool IsDraggingAllowed
        {
            get { return is_dragging_allowed; }
            set { SetField(ref is_dragging_allowed, value); }
        }
        public bool CanChangePlannedDate
        {
            get { return can_change_planned_date; }
            set { SetField(ref can_change_planned_date, value); }
        }
        public bool CellVerticalBorders
        {
            get { return cell_vertical_borders; }
            set { SetField(ref cell_vertical_borders, value); }
        }
        public bool StretchRows
        {
            get { return stretch_rows; }
            set { SetField(ref stretch_rows, value); }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// With CallerMemberName the event carries the name of the calling property, or the name
        /// passed in by SetField.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Stores the value and notifies listeners only when it differs from the current one. It
        /// returns whether a change happened. For example, setting IsDragging to true twice raises
        /// a single PropertyChanged.
        /// </summary>
        private bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            // An equal value returns early, so repeated assignments from CheckSomeRights do not
            // cause redundant binding updates.
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// True only when exactly one usable selected kit exists, that kit allows downloading
        /// documentation, and no download documentation dialog is already open. Two selected kits
        /// give false even if both allow downloading.
        /// </summary>
        public bool CanOpenDownloadDoc(ObservableCollection<ProjectControlKit> kits)
        {
            // The same filter starts every check: the kit is selected, not empty and not obsolete.
            // Unselected or obsolete kits therefore never block or enable a command.
            List<ProjectControlKit> not_obsolete_kits = kits.Where(kit => !kit.IsEmpty && !kit.IsObsolete && kit.IsSelected).ToList();
            return not_obsolete_kits.Count == 1 && not_obsolete_kits.First().CanDownloadDocumentation && 
                LANROTODialog.Instace.PrismDialogLogic.DialogsList.All(locator => locator.ViewName != "DialogDownloadDocumentationView");
        }
        /// <summary>
        /// Ignores kits entirely and only checks that no dialog for multiple kit changes is already
        /// registered.
        /// </summary>
        public bool CanOpenMultipleKitChanges()
        {
            return LANROTODialog.Instace.PrismDialogLogic.DialogsList.All(locator => locator.ViewName != "DialogCreateMultipleKitChangesView");
        }
        /// <summary>
        /// Like CanOpenDownloadDoc, this requires exactly one usable selected kit, but it does not
        /// consult the dialog list.
        /// </summary>
        public bool CanTravelToKitFolder(ObservableCollection<ProjectControlKit> kits)
        {
            List<ProjectControlKit> not_obsolete_kits = kits.Where(kit => !kit.IsEmpty && !kit.IsObsolete && kit.IsSelected).ToList();
            return not_obsolete_kits.Count == 1 && not_obsolete_kits.First().CanTravelToKitFolder;
        }
        /// <summary>
        /// Recomputes five flags from the current selection. With no usable selected kit, all five
        /// become false.
        /// </summary>
        public void CheckSomeRights(ObservableCollection<ProjectControlKit> kits)
        {
            List<ProjectControlKit> not_obsolete_kits = kits.Where(kit => !kit.IsEmpty && !kit.IsObsolete && kit.IsSelected).ToList();
            // Reads the current CanUserEditKits, so a stale value there gives a stale result here.
            CanChangeResponsible = not_obsolete_kits.Count > 0 && not_obsolete_kits.All(kit => !kit.IsEmpty && !kit.IsObsolete) && CanUserEditKits;
            CanChangeExecutors = not_obsolete_kits.Count > 0 && not_obsolete_kits.All(kit => kit.CanEditExecutor);
            // Example: kit A can only replace the matching user and kit B can edit it. This line
            // gives true, while the next line gives false because B can edit.
            CanChangeMatching = not_obsolete_kits.Count > 0 && not_obsolete_kits.All(kit => kit.CanReplaceMatchingUser || kit.CanEditMatchingUser);
            CanOnlyReplaceMatching = not_obsolete_kits.Count > 0 && not_obsolete_kits.All(kit => kit.CanReplaceMatchingUser && !kit.CanEditMatchingUser);
            // Any usable selected kit together with general edit rights is enough; per-kit rights
            // are not consulted for the planned date.
            CanChangePlannedDate = not_obsolete_kits.Count > 0 && CanUserEditKits;
        }
        /// <summary>
        /// True only for a single usable selected kit whose CanMatchKit is set.
        /// </summary>
        public bool CheckMatching(ObservableCollection<ProjectControlKit> kits, bool is_matched = false)
        {
            List<ProjectControlKit> not_obsolete_kits = kits.Where(kit => !kit.IsEmpty && !kit.IsObsolete && kit.IsSelected).ToList();
            return not_obsolete_kits.Count == 1 && not_obsolete_kits.First().CanMatchKit;
        }
        /// <summary>
        /// Requires at least one usable selected kit, and all such kits must allow stopping. A
        /// single kit that cannot be stopped disables the command for the whole selection.
        /// </summary>
        public bool CanKitsBeStopped(ObservableCollection<ProjectControlKit> kits)
        {
            List<ProjectControlKit> not_obsolete_kits = kits.Where(kit => !kit.IsEmpty && !kit.IsObsolete && kit.IsSelected).ToList();
            return not_obsolete_kits.Count > 0 && not_obsolete_kits.All(kit => !kit.IsEmpty && !kit.IsObsolete && kit.CanBeStopped);
        }
        /// <summary>
        /// Same all-or-nothing rule as stopping, using CanBeResumed.
        /// </summary>
        public bool CanKitsBeResumed(ObservableCollection<ProjectControlKit> kits)
        {
            List<ProjectControlKit> not_obsolete_kits = kits.Where(kit => !kit.IsEmpty && !kit.IsObsolete && kit.IsSelected).ToList();
            return not_obsolete_kits.Count > 0 && not_obsolete_kits.All(kit => !kit.IsEmpty && !kit.IsObsolete && kit.CanBeResumed);
        }
        /// <summary>
        /// All usable selected kits must allow returning to the previous version.
        /// </summary>
        public bool CanKitsBeReturnedToPreviousVersion(ObservableCollection<ProjectControlKit> kits)
        {
            List<ProjectControlKit> not_obsolete_kits = kits.Where(kit => !kit.IsEmpty && !kit.IsObsolete && kit.IsSelected).ToList();
            return not_obsolete_kits.Count > 0 && not_obsolete_kits.All(kit => kit.CanBeReturned);
        }
        /// <summary>
        /// All usable selected kits must allow deletion; an empty selection gives false.
        /// </summary>
        public bool CanKitsBeDeleted(ObservableCollection<ProjectControlKit> kits)
        {
            List<ProjectControlKit> not_obsolete_kits = kits.Where(kit => !kit.IsEmpty && !kit.IsObsolete && kit.IsSelected).ToList();
            return not_obsolete_kits.Count > 0 && not_obsolete_kits.All(kit => kit.CanBeDeleted);
        }
        /// <summary>
        /// Needs at least one usable selected kit that is not empty.
        /// </summary>
        public bool CanCopyKitsPaths(ObservableCollection<ProjectControlKit> kits)
        {
            List<ProjectControlKit> not_obsolete_kits = kits.Where(kit => !kit.IsEmpty && !kit.IsObsolete && kit.IsSelected).ToList();
            return not_obsolete_kits.Count > 0 && not_obsolete_kits.All(kit => !kit.IsEmpty);
        }
    }
}
