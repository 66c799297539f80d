/*
 * Project dialogs: creation returns a CommonProject, while the edit, stage and user dialogs take
 * an untyped project element and return bool.
 */
using System.Threading.Tasks;
using Extensions.CommonTypes.ProjectType;

namespace ClientExtensions.Contracts.Logic.Dialog;

public interface IDialogProjectLogic
{
    Task<CommonProject> ShowCreateProjectDialogAsync();
    Task<bool> ShowEditProjectDialogAsync(object project_element);
    Task<bool> ShowAddEditStageDialogAsync(object project_element);
    Task<bool> ShowAddEditUserDialogAsync(object project_element);
}
