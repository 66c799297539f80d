/*
 * Contract that creates the application's dialogs and returns each outcome as a task. The Show*
 * methods of IDialogCommonLogic, IDialogGeneralLogic, IDialogKitLogic, IDialogProjectLogic and
 * IDialogAnalyticLogic have Create* counterparts here with matching parameter types. The universal
 * dialog ties a UserControl view to a view model that implements IDialogBase<TResult>, and it
 * returns Task<TResult> of the same result type.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Controls;
using ClientExtensions.Contracts.Dialog;
using ClientExtensions.Models;
using ClientExtensions.Types;
using Extensions.AbstractClasses;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.FileType;
using Extensions.CommonTypes.ProjectMilestone;
using Extensions.CommonTypes.ProjectType;
using Extensions.Enums.BackEnd;

namespace ClientExtensions.Contracts.ControlConstructor;

/// <summary>
/// Стандартные диалоги. Возвращают результат выбора пользователя
/// </summary>
public interface IDialogConstructor
{
    /// <exception cref="System.Exception"/>
    Task<TResult> CreateUniversalDialogAsync<TView, TViewModel, TData, TResult>(DialogControlName dialog_control_name, DialogBaseData dialog_base_data, TData data)
        where TView : UserControl
        where TViewModel : class, IDialogBase<TResult>;
    /// <summary>
    /// Information and confirmation dialogs share one signature: a control name plus the title,
    /// text and button names carried by DialogBaseData.
    /// </summary>
    Task<bool> CreateInformationDialogAsync(DialogControlName dialog_control_name, DialogBaseData dialog_base_data);

    Task<bool> CreateConfirmationDialogAsync(DialogControlName dialog_control_name, DialogBaseData dialog_base_data);

    /// <summary>
    /// Returns the entered text with an IsSuccessed flag; forbidden_symbols and text_amount have no
    /// defaults here, unlike the 8000 default in IDialogCommonLogic.
    /// </summary>
    Task<(string Result, bool IsSuccessed)> CreateInputTextDialogAsync(DialogControlName dialog_control_name, DialogBaseData dialog_base_data, string forbidden_symbols, int text_amount,
        bool allow_empty_comment = default);
    /// <summary>
    /// Like the input dialog but starts from existing text with a TextSelectionType;
    /// allow_empty_comment must be passed explicitly here.
    /// </summary>
    Task<(string Result, bool IsSuccessed)> CreateEditTextDialogAsync(DialogControlName dialog_control_name, DialogBaseData dialog_base_data, string text, TextSelectionType text_selection_type,
        string forbidden_symbols, int text_amount,
        bool allow_empty_comment);
    Task<bool> CreateWebBrowserDialogAsync(DialogControlName dialog_control_name, DialogBaseData dialog_base_data, string url);
    /// <summary>
    /// Two image viewer overloads: one takes the selected id and a map from id to string, the other
    /// takes a single file manager entry.
    /// </summary>
    Task<bool> CreateImageViewerDialogAsync(int selected_image_id, IReadOnlyDictionary<int, string> images_info);
    Task<bool> CreateImageViewerDialogAsync(CommonFileSystemEntryFileManager entry);
    Task<bool> CreateProgramAboutDialogAsync();
    /// <summary>
    /// Several kit and project dialogs take their model as object, so argument types are not
    /// checked at compile time.
    /// </summary>
    Task<bool> CreateNewKitChangeAsync(object model, int kit_id);
    Task<bool> CreatePermissionMailForKitsAsync(object model);
    Task<bool> CreateSaveKitPatternsAsync(object model, int stage_id);
    Task<bool> CreateLoadKitPatternsAsync(object model, int stage_id);
    Task<bool> CreateFeedbackDialogAsync();
    Task<CommonProject> CreateCreateProjectDialogAsync();
    Task<bool> CreateEditProjectDialogAsync(object project_element);
    Task<bool> CreateAddEditStageDialogAsync(object project_element);
    Task<bool> CreateAddEditUserDialogAsync(object project_element);
    Task<bool> CreateOpenFileProcessDialogAsync(string full_path);
    Task<bool> CreateRestorePasswordDialogAsync();
    /// <summary>
    /// Takes an entry and its edit history, and returns an int-to-string dictionary instead of a
    /// bool.
    /// </summary>
    Task<Dictionary<int, string>> CreateRestorePreviousVersionDialogAsync(CommonFileSystemEntry file_system_entry, CommonFileEditInfo[] common_file_edit_infos);
    Task<bool> CreateFolderPropertiesDialogAsync(CommonFileSystemEntryFileManager file_system_entry);

    Task<bool> CreateDownloadDocumentationAsync(int kit_id, object model);
    Task<bool> CreateTermsOfUseDialogAsync();
    Task<bool> CreateAbsenceHoursDialogAsync(Extensions.CommonTypes.LaborCostsRequestInfo labor_costs_request_info);
    Task<bool> CreateAbsenceHoursDialogInDialogAsync(DialogBaseData dialog_base_data);
    /// <summary>
    /// The analytics dialogs match IDialogAnalyticLogic, except that the invalid-projects warning
    /// returns Task&lt;bool&gt; here and a plain Task there.
    /// </summary>
    Task<bool> CreateExceedMedianWarningDialogAsync(Extensions.CommonTypes.GeneralType.CommonUser user, ICollection<Extensions.CommonTypes.ExceedingMedian> exceeding_medians);
    Task<bool> CreateDecreaseProductivityWarningDialogAsync(Extensions.CommonTypes.GeneralType.CommonUser user, Extensions.CommonTypes.DecreasedProductivityComplex decreased_productivity);
    Task<bool> CreateProductivityOverTimeDialogAsync(Extensions.CommonTypes.GeneralType.CommonUser user, Extensions.CommonTypes.ProductivityOverTime productivity_data);
    Task<bool> CreateShowRatingHistoriesDialogAsync(Extensions.CommonTypes.GeneralType.CommonUser common_user, Extensions.CommonTypes.RatingHistory[] rating_histories);
    Task<bool> CreateShowInvalidProjectsWarningDialogAsync(Extensions.CommonTypes.GeneralType.CommonUser user, Extensions.CommonTypes.InvalidProject[] invalid_projects);
    /// <summary>
    /// Returns a CommonStatement; statement_type defaults to StatementType.None.
    /// </summary>
    Task<CommonStatement> CreateCreateApplicationDialogAsync(StatementType statement_type = StatementType.None);
    /// <summary>
    /// The nullable bool gives three possible results: true, false or null.
    /// </summary>
    Task<bool?> CreateDialogAcceptApplicationDialogAsync(CommonStatement statement);
    /// <summary>
    /// kit_index is a ushort, so it cannot be negative and has an upper limit of 65535.
    /// </summary>
    Task<bool> CreateKitInSpecifiedPlaceAsync(ushort kit_index, int stage_id, object model);
    Task<bool> CreateGipTableProofLoaderAsync(object model, CommonProjectMilestoneAction action, BaseProjectMilestoneAction.EResultType proof_type);
}
