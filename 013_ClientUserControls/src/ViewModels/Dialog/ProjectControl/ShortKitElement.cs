/*
 * Wraps one project kit for a dialog list: the kit and its stage, an editable code and name, an
 * index, and selection and visibility flags, each raising change notifications for binding. Code
 * and Name are cleaned up on every assignment and then validated. An element is built either from
 * an existing kit, copying its code, name and index, or from a stage plus raw code and name, with
 * no kit attached.
 */
using Extensions;
using ClientExtensions.AbstractClasses;
using Extensions.CommonTypes.ProjectKit;
using Extensions.CommonTypes.ProjectType;
using System.ComponentModel.DataAnnotations;

namespace ClientUserControls.ViewModels.Dialog.ProjectControl
{
    public class ShortKitElement : BindableValidableBase
    {
        private bool is_selected;
        private bool is_visible;
        private CommonProjectKit kit;
        private CommonProjectStage stage;
        public CommonProjectKit Kit
        {
            get => kit;
            set
            {
                kit = value;
                RaisePropertyChanged(nameof(Kit));
            }
        }
        public CommonProjectStage Stage 
        { 
            get => stage; 
            set
            {
                stage = value;
                RaisePropertyChanged(nameof(Stage));
            }
        }

        public bool IsSelected
        {
            get => is_selected;
            set
            {
                is_selected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        public bool IsVisible
        {
            get => is_visible;
            set
            {
                is_visible = value;
                RaisePropertyChanged(nameof(IsVisible));
            }
        }
        private string code;
        /// <summary>
        /// The pattern needs a final character that is not a dot, a pipe or whitespace; an empty
        /// string passes, since this attribute skips empty values.
        /// </summary>
        [RegularExpression(".*[^\\.|\\s]$", ErrorMessage = "Точка или пробел в конце обозначения(шифра) запрещена")]
        public string Code
        {
            get => code;
            set
            {
                // Blank or whitespace-only input is stored as an empty string, not null. Other
                // input goes through TruncateRight with 40, and then double quotes are removed.
                if (string.IsNullOrWhiteSpace(value))
                    SetProperty(ref code, string.Empty, nameof(Code));
                else
                    SetProperty(ref code, value.TruncateRight(40, "").Replace("\"", ""), nameof(Code));
                // Validation runs on the already cleaned value, not on the raw input.
                ValidateAsync(Code, nameof(Code));
            }
        }
        private string name;
        public string Name
        {
            get => name;
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                    SetProperty(ref name, string.Empty, nameof(Name));
                else
                    SetProperty(ref name, value.TruncateRight(490, "").Replace("\"", ""), nameof(Name));
                // Name has no validation attribute here.
                ValidateAsync(Name, nameof(Name));
            }
        }
        private ushort kit_index;
        public ushort KitIndex
        {
            get => kit_index;
            set
            {
                kit_index = value;
                RaisePropertyChanged(nameof(KitIndex));
            }
        }
        public ShortKitElement(CommonProjectKit kit, CommonProjectStage stage)
        {
            Stage = stage;
            // Kit is assigned before Code, Name and KitIndex because they read from it. A null kit
            // throws here.
            Kit = kit;
            Code = Kit.Code;
            Name = Kit.Name;
            KitIndex = Kit.IndexNumber;
            IsSelected = false;
            IsVisible = true;
        }
        /// <summary>
        /// No kit is attached, so Kit stays null and KitIndex is 0.
        /// </summary>
        public ShortKitElement(CommonProjectStage stage, string code, string name)
        {
            Stage = stage;
            Code = code;
            Name = name;
            KitIndex = 0;
            IsSelected = false;
            IsVisible = true;
        }
    }
}
