/*
 * Abstract bindable view of one league standing: current place, comparison place, direction of
 * movement, place difference, member total, group name, colour and league type. The constructor
 * calls the abstract SetupLeagueInfo, where each subclass reads its own period fields from
 * CommonLeagueInfo and fills the properties. The static helpers GetIsUpPosition,
 * CalculatePlaceDifference and GetLeagueName give subclasses a shared rule for direction, distance
 * and empty names. Setters are private protected, so values are only written by subclasses in this
 * assembly, and each raises PropertyChanged only when the value changes.
 */
using ClientExtensions;
using ClientExtensions.ExcelReporting.Utilities;
using Extensions.CommonTypes.Analytics;
using Prism.Mvvm;
using System;

namespace ClientUserControls.ViewModels.TopRightPanel.TopRightPanelItems.League.Positions
{
    public abstract class BaseLeaguePosition : BindableBase
    {
        private CurrentLeaguePosition current_position;
        private TwoPropClass<ushort, string> old_position;
        private int place_difference;
        private bool? is_up_position;
        private ushort total_number;
        private string name;
        private string group_color_hex;
        private CommonLeagueInfo.ELeagueType league_type;

        public CurrentLeaguePosition CurrentPosition
        {
            get
            {
                return current_position;
            }
            private protected set
            {
                if (current_position == value) return;
                current_position = value;
                RaisePropertyChanged();
            }
        }

        public virtual TwoPropClass<ushort, string> OldPosition
        {
            get
            {
                return old_position;
            }
            private protected set
            {
                if (old_position == value) return;
                old_position = value;
                RaisePropertyChanged();
            }
        }

        public virtual int PlaceDifference
        {
            get
            {
                return place_difference;
            }
            private protected set
            {
                if (place_difference == value) return;
                place_difference = value;
                RaisePropertyChanged();
            }
        }

        public virtual bool? IsUpPosition
        {
            get
            {
                return is_up_position;
            }
            private protected set
            {
                if (is_up_position == value) return;
                is_up_position = value;
                RaisePropertyChanged();
            }
        }

        public virtual ushort TotalNumber
        {
            get
            {
                return total_number;
            }
            private protected set
            {
                if (total_number == value) return;
                total_number = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Name carries the Excel reporting attribute with its column settings, so it is the
        /// property exported as that column; its values come from the subclasses.
        /// </summary>
        [Excel(105, ColumnName = "Группа", ManualOrder = 5, Width = 12)]
        public string Name
        {
            get
            {
                return name;
            }
            private protected set
            {
                if (name == value) return;
                name = value;
                RaisePropertyChanged();
            }
        }

        public string GroupColorHex
        {
            get
            {
                return group_color_hex;
            }
            private protected set
            {
                if (group_color_hex == value) return;
                group_color_hex = value;
                RaisePropertyChanged();
            }
        }
        
        public CommonLeagueInfo.ELeagueType LeagueType
        {
            get
            {
                return league_type;
            }
            private protected set
            {
                if (league_type == value) return;
                league_type = value;
                RaisePropertyChanged();
            }
        }

        public BaseLeaguePosition(CommonLeagueInfo common_league_info)
        {
            // SetupLeagueInfo is a virtual call from the base constructor, so it runs before any
            // derived constructor body; subclasses must set everything inside SetupLeagueInfo and
            // must not depend on state their own constructor would set.
            Init(common_league_info);
        }

        private void Init(CommonLeagueInfo common_league_info)
        {
         SetupLeagueInfo(common_league_info);
        }

        private protected abstract void SetupLeagueInfo(CommonLeagueInfo common_league_info);

        /// <summary>
        /// Returns true for a move up, false for a move down and null for no change, where a
        /// smaller place number is higher and 0 means unplaced: current 3 with old 5 gives true, 5
        /// with 3 gives false, 4 with 0 gives true, 0 with 5 gives null, and equal places give
        /// null.
        /// </summary>
        internal static bool? GetIsUpPosition(ushort current_position, ushort old_position)
        {
            if(old_position == 0 && current_position > 0)
            {
                return true;
            }else if(current_position == 0 && old_position > 0)
            {
                return null;
            }
            else if (current_position < old_position)
            {
                return true; //вверх
            }
            else if (current_position > old_position)
            {
                return false; //вниз
            }
            else
            {
                return null; //не изменилась
            }
        }

        /// <summary>
        /// Maps a league type to its fixed display name, with "-" for None; any other enum value
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        internal static string GetLeagueName(CommonLeagueInfo.ELeagueType league_type)
        {
            switch (league_type)
            {
                case CommonLeagueInfo.ELeagueType.None:
                    return "-";
                case CommonLeagueInfo.ELeagueType.Bronze:
                    return "Бронзовая";
                case CommonLeagueInfo.ELeagueType.Silver:
                    return "Серебряная";
                case CommonLeagueInfo.ELeagueType.Gold:
                    return "Золотая";
                default:
                    throw new ArgumentOutOfRangeException(nameof(league_type), league_type, null);
            }
        }

        /// <summary>
        /// Distance between the two places, except that a first placing counts as the whole place:
        /// old 0 and current 4 gives 4, old 5 and current 3 gives 2, and current 0 with old 5 gives
        /// 5.
        /// </summary>
        internal static int CalculatePlaceDifference(int cur, int old)
        {
            if (old == 0 && cur > 0)
            {
                return cur;
            }

            return Math.Abs(old - cur);
        }

        /// <summary>
        /// Dereferences CurrentPosition and OldPosition, so it relies on SetupLeagueInfo having set
        /// both, as every subclass here does.
        /// </summary>
        public override string ToString()
        {
            return $"{nameof(CurrentPosition)}: {CurrentPosition.Position}, {nameof(OldPosition)}: {OldPosition.PropOne}, {nameof(IsUpPosition)}: {IsUpPosition}, {nameof(Name)}: {Name}, {nameof(LeagueType)}: {LeagueType}";
        }
    }
}
