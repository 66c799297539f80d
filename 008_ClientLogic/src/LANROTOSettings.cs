/*
 * Lazily created singleton grouping six settings logic objects: statements, channels, privates,
 * the application, the message sender and linear graphs. Each is created on first access to its
 * property and then cached. A settings area that is never requested is never constructed, and
 * every later caller shares the one instance.
 */
using ClientExtensions.Contracts.Settings;
using ClientLogic.PublicLogic.Settings;
using System;

namespace ClientLogic
{
    public sealed class LANROTOSettings
    {
        private static readonly Lazy<LANROTOSettings> instance = new Lazy<LANROTOSettings>(() => new LANROTOSettings());

        /// <summary>
        /// The fields are typed by interface, so the cached objects are reachable here only through
        /// their contracts.
        /// </summary>
        private IStatementsSettingsLogic statements_settings_logic;

        private IChannelsSettingsLogic channels_settings_logic;

        private IPrivatesSettingsLogic privates_settings_logic;

        private IApplicationSettingsLogic application_settings_logic;

        private IMessageSenderSettingsLogic message_sender_settings_logic;

        private ILinearGraphSettingsLogic linear_graph_settings_logic;

        public static LANROTOSettings Instance => instance.Value;

        public IStatementsSettingsLogic StatementsSettingsLogic => statements_settings_logic ?? (statements_settings_logic = new StatementsSettingsLogic());

        public IChannelsSettingsLogic ChannelsSettingsLogic => channels_settings_logic ?? (channels_settings_logic = new ChannelsSettingsLogic());

        public IPrivatesSettingsLogic PrivatesSettingsLogic => privates_settings_logic ?? (privates_settings_logic = new PrivatesSettingsLogic());

        public IApplicationSettingsLogic ApplicationSettingsLogic => application_settings_logic ?? (application_settings_logic = new ApplicationSettingsLogic());

        public IMessageSenderSettingsLogic MessageSenderSettingsLogic => message_sender_settings_logic ?? (message_sender_settings_logic = new MessageSenderSettingsLogic());

        public ILinearGraphSettingsLogic LinearGraphSettingsLogic => linear_graph_settings_logic ?? (linear_graph_settings_logic = new LinearGraphSettingsLogic());

        /// <summary>
        /// The private constructor leaves Instance as the only way to obtain the object.
        /// </summary>
        private LANROTOSettings()
        {
        }
    }
}
