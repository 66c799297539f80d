/*
 * General-purpose dialogs such as the image viewer, application forms, password restore and file
 * properties; each one has an IDialogConstructor Create* method with the same parameters.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ClientExtensions.Models;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.FileType;
using Extensions.Enums.BackEnd;

namespace ClientExtensions.Contracts.Logic.Dialog;

public interface IDialogGeneralLogic
{
    /// <summary>
    /// The image viewer opens either from an id and an id-to-string map, or from one file manager
    /// entry.
    /// </summary>
    Task<bool> ShowImageViewerDialogAsync(int selected_image_id, IReadOnlyDictionary<int, string> images_info);
    Task<bool> ShowImageViewerDialogAsync(CommonFileSystemEntryFileManager entry);
    Task<bool> ShowProgramAboutDialogAsync();
    Task<CommonStatement> ShowCreateApplicationDialogAsync(StatementType statement_type = StatementType.None);
    /// <summary>
    /// Returns bool?, so a caller must handle null as well as true and false.
    /// </summary>
    Task<bool?> ShowDialogAcceptApplicationDialogAsync(CommonStatement statement);
    Task<bool> ShowFeedbackDialogAsync();
    Task<bool> ShowRestorePasswordDialogAsync();
    /// <summary>
    /// Returns an int-to-string dictionary rather than a bool.
    /// </summary>
    Task<Dictionary<int, string>> ShowRestorePreviousVersionAsync(CommonFileSystemEntry file_system_entry, CommonFileEditInfo[] common_file_edit_infos);
    Task<bool> ShowFolderPropertiesAsync(CommonFileSystemEntryFileManager file_system_entry);
    Task<bool> ShowTermsOfUseDialogAsync();
    Task<bool> ShowAbsenceHoursDialogAsync(Extensions.CommonTypes.LaborCostsRequestInfo labor_costs_request_info);
    Task<bool> ShowAbsenceHoursDialogInDialogAsync(DialogBaseData dialog_base_data);
}
