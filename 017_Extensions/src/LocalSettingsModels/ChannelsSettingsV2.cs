using Extensions.Interfaces.Settings;
using LiteDB;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Extensions.LocalSettingsModels
{
    /// <summary>
    /// Настройка видимости каналов рабочего стола
    /// </summary>
    public sealed class ChannelsSettingsV2 : IPinnedItems
    {
        /// <summary>
        /// Record key; collections may be null when not yet saved.
        /// </summary>
        public int Id { set; get; }
        /// <summary>
        /// Ширина панели слева на рабочем столе
        /// </summary>
        public double ChannelsListWidth { set; get; }

        /// <summary>
        /// На каждый канал разная ширина панели пользователей и признак раскрытия панели пользователей
        /// </summary>
        public IDictionary<int, ElementWidthAndExpandedState> ChannelsUsersListWidthAndExpandedState { set; get; }

        /// <summary>
        /// Время и время, в которое началось отключение
        /// </summary>
        public IDictionary<int, MuteChannelInfo> ChannelsMuteState { set; get; }

        public IList<int> PinnedItemsList { set; get; }

        /// <summary>
        /// Keyed by channel id; holds unsent message text.
        /// </summary>
        public IDictionary<int, string> MessageDrafts { set; get; }

        /// <summary>
        /// Being a record, two entries with the same width and flag compare equal.
        /// </summary>
        public record ElementWidthAndExpandedState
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
            /// Parameterless constructor lets the serializer create the record.
            /// </summary>
            public MuteChannelInfo() : this(default, default) { }

            public override string ToString()
            {
                return $"{nameof(Time)}: {Time}, {nameof(MuteStartDate)}: {MuteStartDate}";
            }
        }
    }
}
