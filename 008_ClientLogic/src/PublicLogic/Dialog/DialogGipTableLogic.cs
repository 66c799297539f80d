using ClientExtensions.Contracts.GipTable;
using Extensions.AbstractClasses;
using Extensions.CommonTypes.ProjectMilestone;
using Prism.Services.Dialogs;
using System.Threading;
using System.Threading.Tasks;

namespace ClientLogic.PublicLogic.Dialog
{
    /// <summary>
    /// Opens "DialogGipTableProofView" with the table model, the milestone action and the proof
    /// type under "Object1", "Object2" and "Enum1", and waits until it closes.
    /// </summary>
    internal sealed class DialogGipTableLogic : IDialogGipTableLogic
    {
        public async Task ShowGipTableProofLoaderAsync(object model, CommonProjectMilestoneAction action, BaseProjectMilestoneAction.EResultType type)
        {
            var parameters = new DialogParameters
            {
                { "Object1", model },
                { "Object2", action },
                { "Enum1", type }
            };
            await LANROTODialog.Instace.PrismDialogLogic.ShowDialog("DialogGipTableProofView", CancellationToken.None, parameters);
        }
    }
}
