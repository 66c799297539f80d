/*
 * Bindable caption and tooltip for the score column header, chosen from the AlternativeNamesRating
 * flag passed in: a contribution-percentage header when set, a plain points header otherwise.
 */
using CoreLogicC;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.LicenseType;
using Prism.Mvvm;

namespace ClientUserControls.ViewModels.Analytics.ProfilesSummaryTableTab.CommonItem.FlagDynamicData
{
    public class ScoreHeaderColumnFlagData : BindableBase
    {
        private string name;
        private string tool_tip;

        public string Name
        {
            get => name;
            // Public setters let callers replace the captions later; PropertyChanged is raised
            // only when the text differs.
            set
            {
                if (name == value) return;
                name = value;
                RaisePropertyChanged();
            }
        }

        public string ToolTip
        {
            get => tool_tip;
            set
            {
                if (tool_tip == value) return;
                tool_tip = value;
                RaisePropertyChanged();
            }
        }

        public ScoreHeaderColumnFlagData(GlobalServerCanResult server_flags)
        {
            if (server_flags.AlternativeNamesRating)
            {
                Name = "Вклад, " + "%";
                ToolTip = "Вклад в общий выполненный объем работ, " + "%";
            }
            else
            {
                Name = "Баллы";
                ToolTip = "Баллы";
            }
        }
    }
}
