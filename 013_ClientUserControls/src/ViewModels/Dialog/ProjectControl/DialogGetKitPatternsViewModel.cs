/*
 * Lets the user pick a template file, read the kits it holds into a checklist for one stage, and
 * add the checked kits to that stage. The browse command only stores the chosen path. The second
 * command reads that file through the model's kit logic, or empties the list when the path is
 * blank or the file is absent. Accept skips checked kits whose code the stage already has, looks
 * up the stage's entry in StageIdMaxIndex, and passes the remaining kits with that entry's second
 * item to ApplyTemplateAsync. The model argument is cast to ProjectControlModel and read for its
 * kits, stages and kit logic.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ClientCommand;
using ClientExtensions.Models;
using ClientExtensions.Types;
using ClientLogic;
using ClientUserControls.AbstractClasses;
using ClientUserControls.Models.ProjectManager.ProjectControl;
using ClientUserControls.Views.Dialog.ProjectControl;
using Extensions.AbstractClasses;
using Extensions.CommonTypes.ProjectKit;
using Extensions.Exceptions.Net;
using ReactiveUI;

namespace ClientUserControls.ViewModels.Dialog.ProjectControl
{
    public class DialogGetKitPatternsViewModel : DialogBaseAsync<bool>
    {
        public string PathToPattern
        {
            get => this.path_to_pattern;
            set => this.RaiseAndSetIfChanged(ref this.path_to_pattern, value);
        }
        private string path_to_pattern;
        
        public ObservableCollection<ShortKitElement> StageKitsList
        {
            get => this.stage_kits_list;
            set => this.RaiseAndSetIfChanged(ref this.stage_kits_list, value);
        }
        private ObservableCollection<ShortKitElement> stage_kits_list;

        /// <summary>
        /// Setting it checks or unchecks every element in the list at that moment; elements loaded
        /// afterwards are left as they are.
        /// </summary>
        public bool SelectAll
        {
            get => this.select_all;
            set
            {
                this.RaiseAndSetIfChanged(ref this.select_all, value);
                if (this.select_all)
                {
                    foreach (var element in this.StageKitsList)
                        element.IsSelected = true;
                }
                else
                {
                    foreach (var element in this.StageKitsList)
                        element.IsSelected = false;
                }
            }
        }
        private bool select_all;

        private ProjectControlModel Model
        {
            get => this.model;
            set => this.RaiseAndSetIfChanged(ref this.model, value);
        }
        private ProjectControlModel model;

        private int StageId { get; }

        public SyncCommand OpenBrowserCommand { get; }

        public IAsyncCommand OpenBrowserSecondCommand { get; }

        public DialogGetKitPatternsViewModel(object model, int stage_id, DialogBaseData dialog_base_data) : base(dialog_base_data)
        {
            this.StageId = stage_id;
            this.Model = model as ProjectControlModel;
            this.StageKitsList = new ObservableCollection<ShortKitElement>();
            this.OpenBrowserCommand = new SyncCommand(() =>
            {
                var dialog = new System.Windows.Forms.OpenFileDialog();
                dialog.Filter = "Файлы шаблонов (*.sdptpl)|*.sdptpl|Все файлы (*.*)|*.*";
                DialogResult result = dialog.ShowDialog();
                if (result == DialogResult.OK) 
                {
                    this.PathToPattern = dialog.FileName; 
                }
            });
            
            // Loading happens only here, so this command must run after PathToPattern has been set
            // by the browse command or the binding.
            this.OpenBrowserSecondCommand = new AsyncCommand(async (o) =>
            {
                if (!string.IsNullOrEmpty(this.PathToPattern) && File.Exists(PathToPattern))
                {
                    await GetPatternAsync();
                }
                else
                    StageKitsList.Clear();
            });
        }

        private async Task GetPatternAsync()
        {
            // The list starts empty, so when loading fails with a missing file or an invalid
            // operation, the warning is shown and the clear below leaves the checklist empty
            // instead of keeping the previous file's kits.
            List<CommonProjectKit> projectKits = new List<CommonProjectKit>();
            try
            {
                projectKits.AddRange(await Model.kit_logic.LoadTemplateAsync(PathToPattern, CancellationToken.None));
            }
            catch (FileNotFoundException ex)
            {
                await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync(DialogControlName.MessageBox, new DialogBaseData("Предупреждение", ex.Message, "Хорошо"));
            }
            catch (InvalidOperationException ex)
            {
                await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync(DialogControlName.MessageBox, new DialogBaseData("Предупреждение", ex.Message, "Хорошо"));
            }
                
            this.StageKitsList.Clear();
            foreach (var common_project_kit in projectKits)
            {
                // Every element is tied to the stage whose Id is StageId, looked up again for each
                // kit; First requires that stage to be present in StagesList.
                this.StageKitsList.Add(new ShortKitElement(common_project_kit, this.Model.StagesList.First(stage => stage.Id == this.StageId)));
            }
        }

        /// <summary>
        /// Accept is never blocked; an empty selection is handled inside Accept.
        /// </summary>
        protected override bool CanAccept()
        {            
            return true;
        }
        
        protected override async void Accept()
        {
            // With nothing checked, the method goes straight to SetResult(true) without calling
            // the kit logic.
            if (this.StageKitsList.Any(ex => ex.IsSelected))
            {
                List<CommonProjectKit> common_project_kits = new List<CommonProjectKit>();
                foreach (var kit in this.StageKitsList.Where(element => element.IsSelected))
                {
                    // Kits are matched by stage and Code: if the file lists codes A and B and the
                    // stage already has A, only B is sent.
                    CommonProjectKit existed_kit = this.Model.KitsList.FirstOrDefault(project_kit => project_kit.IdStage == this.StageId && project_kit.Code == kit.Code);
                    if (existed_kit != null) continue;
                    common_project_kits.Add(kit.Kit);
                }
                
                var index = this.Model.StageIdMaxIndex.FirstOrDefault(ind => ind.Item1 == this.StageId);

                // The stage's entry is recognised by its first item equalling StageId; without
                // one, the warning is shown and SetResult is not called.
                if (index.Item1 != this.StageId)
                {
                    await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync(DialogControlName.MessageBox, new DialogBaseData("Предупреждение", "Не удалось добавить комплекты в этап. Этап не найден", "Ок"));
                    return;
                }

                try
                {
                    // The call is made even when every checked kit already exists and the list
                    // passed is empty.
                    await this.Model.kit_logic.ApplyTemplateAsync(this.StageId, common_project_kits, CancellationToken.None, index.Item2);
                }
                catch (FaultException<FileAlreadyExistException> ex)
                {
                    await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync(DialogControlName.MessageBox, new DialogBaseData("Предупреждение", ex.Message, "Хорошо"));
                }
                catch (FaultException<AccessDeniedException> ex)
                {
                    await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync(DialogControlName.MessageBox, new DialogBaseData("Предупреждение", ex.Message, "Хорошо"));
                }
            }
            
            // Also reached after a caught service fault, so true means the dialog finished, not
            // that the kits were added.
            this.SetResult(true);
        }

        protected override void Cancel()
        {
            this.SetResult(false);
        }
    }
}
