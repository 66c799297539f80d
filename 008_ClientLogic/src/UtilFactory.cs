/*
 * Lazily created singleton that builds the pin and expander helpers on first access. Both are
 * given LANROTOGeneral's shared local settings logic, so they work over the same settings object.
 */
using ClientLogic.Interfaces.Util;
using ClientLogic.PublicLogic.UtilHelpers;
using System;

namespace ClientLogic
{
    public sealed class UtilFactory
    {
        private static readonly Lazy<UtilFactory> instance = new Lazy<UtilFactory>(() => new UtilFactory());

        private PinHelper pin_helper;

        private ExpanderHelper expander_helper;

        public static UtilFactory Instance => instance.Value;

        public IPinHelper PinHelper => pin_helper ?? (pin_helper = new PinHelper(LANROTOGeneral.Instace.LocalSettingsLogic));

        public IExpanderHelper ExpanderHelper => expander_helper ?? (expander_helper = new ExpanderHelper(LANROTOGeneral.Instace.LocalSettingsLogic));

        private UtilFactory()
        {
        }
    }
}
