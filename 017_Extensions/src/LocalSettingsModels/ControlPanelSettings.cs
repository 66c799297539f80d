using System.Collections.Generic;

namespace Extensions.LocalSettingsModels
{
    /// <summary>
    /// Настройка панели управления (ControlPanel)
    /// </summary>
    public class ControlPanelSettings
    {
        /// <summary>
        /// Record key; the list may be null when nothing is saved.
        /// </summary>
        public int Id { set; get; }
        /// <summary>
        /// Список последних открытых файлов описания сообщений
        /// </summary>
        public List<string> SystemMessagesList { set; get; }

        /// <summary>
        /// Ширина левой панели в панели управления 
        /// </summary>
        public double LeftPanelWidth { set; get; }
    }
}
