using Extensions.Interfaces.Settings;
using LiteDB;
using System;
using System.Collections.Generic;

namespace Extensions.LocalSettingsModels
{
    /// <summary>
    /// Настройка видимости каналов рабочего стола
    /// </summary>
    public sealed class ChannelsSettings : IPinnedItems
    {
        /// <summary>
        /// Record key; the dictionaries and lists below may be null when not yet saved.
        /// </summary>
        public int Id { set; get; }
        /// <summary>
        /// Ширина панели слева на рабочем столе
        /// </summary>
        public double ChannelsListWidth { set; get; }

        /// <summary>
        /// На каждый канал разная ширина панели пользователей и признак раскрытия панели пользователей
        /// </summary>
        public Dictionary<int, ElementWidthAndExpandedState> ChannelsUsersListWidthAndExpandedState { set; get; }

        /// <summary>
        /// Время и время, в которое началось отключение
        /// </summary>
        public Dictionary<int, MuteChannelInfo> ChannelsMuteState { set; get; }


        #region Devel
        /// <summary>
        /// Kept so earlier stored records still load; PinnedItemsList is the list that implements
        /// IPinnedItems.
        /// </summary>
        [Obsolete]
        public List<int> PinnedChannelsIds { set; get; }
        #endregion


        #region Realize
        public IList<int> PinnedItemsList { set; get; }
        #endregion


        public sealed class ElementWidthAndExpandedState
        {
            public double Width { set; get; }
            public bool IsExpanded { set; get; }
            #region Constructs
            public ElementWidthAndExpandedState(double width, bool is_expanded)
            {
                Width = width; 
                IsExpanded = is_expanded;
            }
            /// <summary>
            /// Parameterless constructor is needed for deserialization.
            /// </summary>
            public ElementWidthAndExpandedState() { }
            #endregion
            public override string ToString()
            {
                return $"width: {Width} is_expanded: {IsExpanded}";
            }
        }


        /// <summary>
        /// Состояние "отключения" канала
        /// </summary>
        /// <param name="Time">сколько отключен</param>
        /// <param name="MuteStartDate">когда отключение началось</param>
        public record MuteChannelInfo(TimeSpan Time, DateTime MuteStartDate)
        {
            /// <summary>
            /// Parameterless constructor lets the serializer create the record; zero length and
            /// default date.
            /// </summary>
            public MuteChannelInfo() : this(default, default) { }
        }
    }
}
