/*
 * Kit dialogs that take an untyped model plus kit or stage ids; ShowCreateKitInSpecifiedPlaceAsync
 * also takes a ushort kit index.
 */
using System.Threading.Tasks;

namespace ClientExtensions.Contracts.Logic.Dialog;
public interface IDialogKitLogic
{
    /// <summary>
    /// Matches CreateNewKitChangeAsync in IDialogConstructor.
    /// </summary>
    Task<bool> ShowCreateKitChangeAsync(object model, int kit_id);
    Task<bool> ShowPermissionMailForKitsAsync(object model);
    Task<bool> ShowSaveKitPatternsAsync(object model, int stage_id);
    Task<bool> ShowLoadKitPatternsAsync(object model, int stage_id);
    Task<bool> ShowDownloadDocumentationAsync(int kit_id, object model);
    Task<bool> ShowCreateKitInSpecifiedPlaceAsync(ushort kit_index, int stage_id, object model);
}
