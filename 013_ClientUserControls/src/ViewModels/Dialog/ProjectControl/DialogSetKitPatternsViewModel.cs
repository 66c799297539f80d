/*
 * Lets the user check kits of one stage and save them to a template file. The constructor copies
 * the stage's kits that are not Obsolete from the model's KitsList into a checklist and checks
 * them all. It then subscribes to KitsList changes, so the checklist follows later additions,
 * removals and replacements, with elements matched to model kits by Kit.Id. The browse command
 * stores a path chosen in a save dialog, and Accept writes the checked kits there through the
 * model's kit logic. The model argument is cast to ProjectControlModel and read for kits, stages
 * and kit logic.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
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
using ReactiveUI;

namespace ClientUserControls.ViewModels.Dialog.ProjectControl
{
    public class DialogSetKitPatternsViewModel : DialogBaseAsync<bool>
    {
        public List<ShortKitElement> StageKitsList
        {
            get => this.stage_kits_list;
            set => this.RaiseAndSetIfChanged(ref this.stage_kits_list, value);
        }
        private List<ShortKitElement> stage_kits_list;

        public string SavePath
        {
            get => this.save_path;
            set => this.RaiseAndSetIfChanged(ref this.save_path, value);
        }
        private string save_path;

        private ProjectControlModel Model
        {
            get => this.model;
            set => this.RaiseAndSetIfChanged(ref this.model, value);
        }
        private ProjectControlModel model;
        
        /// <summary>
        /// Checks or unchecks every element in the list at the moment of setting.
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

        private int StageId { get; }

        public SyncCommand OpenBrowserCommand { get; }

        public DialogSetKitPatternsViewModel(object model, int stage_id, DialogBaseData dialog_base_data) : base(dialog_base_data)
        {
            this.StageId = stage_id;
            this.Model = model as ProjectControlModel;
            this.StageKitsList = new List<ShortKitElement>();
            // Example: with kits on stages 1 and 2 and stage_id 2, only the stage-2 kits that are
            // not Obsolete are listed, in KitsList order.
            foreach (var common_project_kit in this.Model.KitsList)
            {
                if (common_project_kit.KitStat.Uid == CommonProjectKit.KitStatus.UID.Obsolete
                    || common_project_kit.IdStage != stage_id)
                    continue;
                // The stage is looked up by the kit's own IdStage, which equals stage_id at this
                // point.
                this.StageKitsList.Add(new ShortKitElement(common_project_kit, this.Model.StagesList.First(stage => stage.Id == common_project_kit.IdStage)));
            }
            // Runs after the list is filled so all initial elements start checked; kits added
            // later by the change handler get whatever IsSelected the ShortKitElement constructor
            // gives them.
            this.SelectAll = true;
            this.OpenBrowserCommand = new SyncCommand(() =>
            {
                var dialog = new System.Windows.Forms.SaveFileDialog();
                dialog.Filter = "Файлы шаблонов (*.sdptpl)|*.sdptpl|Все файлы (*.*)|*.*";
                DialogResult result = dialog.ShowDialog();
                if (result == DialogResult.OK) 
                {
                    this.SavePath = dialog.FileName; 
                }
            }
            );
            // Subscribed last, once the list and the command exist.
            this.Model.KitsList.CollectionChanged += KitsList_CollectionChanged;
        }

        /// <summary>
        /// Each branch looks only at the first item of NewItems or OldItems and ignores kits of
        /// other stages.
        /// </summary>
        private async void KitsList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // A new kit is listed only when it belongs to this stage and is not Obsolete,
                    // the same rule the constructor uses.
                    if ((e.NewItems[0] as CommonProjectKit) is CommonProjectKit new_kit)
                    {
                        if (new_kit.IdStage == this.StageId)
                        {
                            if (new_kit.KitStat.Uid != CommonProjectKit.KitStatus.UID.Obsolete)
                            {
                                this.StageKitsList.Add(new ShortKitElement(new_kit, this.Model.StagesList.First(stage => stage.Id == new_kit.IdStage)));
                            }
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if ((e.OldItems[0] as CommonProjectKit) is CommonProjectKit old_kit)
                    {
                        if (old_kit.IdStage == this.StageId)
                        {
                            // A removed deleted kit of this stage was never added, so the lookup
                            // may find nothing and the removal is then skipped.
                            var first = this.StageKitsList.FirstOrDefault(element => element.Kit.Id == old_kit.Id);
                            this.StageKitsList.Remove(first);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    // A Replace that moves a kit into this stage finds no listed element, so the
                    // kit is added instead.
                    if ((e.NewItems[0] as CommonProjectKit) is CommonProjectKit replaced_kit)
                    {
                        if (replaced_kit.IdStage == this.StageId)
                        {
                            if (replaced_kit.KitStat.Uid != CommonProjectKit.KitStatus.UID.Obsolete)
                            {
                                var first = this.StageKitsList.FirstOrDefault(element => element.Kit.Id == replaced_kit.Id);
                                // IndexOf gives -1 when the lookup returned null, which selects
                                // the add branch.
                                var index_of = this.StageKitsList.IndexOf(first);
                                // An existing element is swapped for a new one at the same index,
                                // so the kit keeps its place, but its check mark is not copied
                                // from the old element.
                                if (index_of < 0)
                                    this.StageKitsList.Add(new ShortKitElement(replaced_kit, this.Model.StagesList.First(stage => stage.Id == replaced_kit.IdStage)));
                                else
                                    this.StageKitsList[index_of] = new ShortKitElement(replaced_kit, this.Model.StagesList.First(stage => stage.Id == replaced_kit.IdStage));
                            }
                            else
                            {
                                // A kit marked deleted through Replace is dropped from the list,
                                // if it is listed.
                                var first = this.StageKitsList.FirstOrDefault(element => element.Kit.Id == replaced_kit.Id);
                                this.StageKitsList.Remove(first);
                            }
                        }
                    }
                    break;
                // Move and Reset leave the checklist as it is; only an Action outside the five
                // defined values reaches the throw.
                case NotifyCollectionChangedAction.Move:
                    break;
                case NotifyCollectionChangedAction.Reset:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Accept is never blocked; a blank path is handled inside Accept, where it does nothing
        /// and the dialog stays open.
        /// </summary>
        protected override bool CanAccept()
        {            
            return true;
        }
                
        protected override async void Accept()
        {
            if (!string.IsNullOrEmpty(this.SavePath))
            {
                // The dialog closes with true once the file is written; a file that cannot be
                // written shows a warning and the dialog stays open. An empty selection still
                // writes a template.
                try
                {
                    // Example: with three elements of which two are checked, the array holds those
                    // two kits in list order.
                    await this.Model.kit_logic.SaveTemplateAsync(this.StageKitsList.Where(kit => kit.IsSelected).Select(kit => kit.Kit).ToArray(), this.SavePath, CancellationToken.None);
                    this.SetResult(true);
                }
                catch (UnauthorizedAccessException ex)
                {
                    await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync(DialogControlName.MessageBox, new DialogBaseData("Предупреждение", ex.Message, "Хорошо"));
                }
                catch (IOException ex)
                {
                    await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync(DialogControlName.MessageBox, new DialogBaseData("Предупреждение", ex.Message, "Хорошо"));
                }
            }
        }

        protected override void Cancel()
        {
            this.SetResult(false);
        }
    }
}
