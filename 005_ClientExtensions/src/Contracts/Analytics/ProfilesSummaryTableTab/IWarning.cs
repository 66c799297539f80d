/*
 * Describes an analytic warning: its type, full and short text, read and new flags, display color
 * and an asynchronous click command.
 */
using ClientCommand;
using Extensions.Enums.FrontEnd.Analytic;
using System.Windows.Media;

namespace ClientExtensions.Contracts.Analytics.ProfilesSummaryTableTab
{
    public interface IWarning
    {
        AnalyticWarningType WarningType { get; }
        string WarningInfo { get; }
        string ShortWarningInfo { get; }
        /// <summary>
        /// Settable, so the warning can be marked read after it is created.
        /// </summary>
        bool IsRead { get; set; }
        /// <summary>
        /// Свойство, указывающее на новизну предупреждения
        /// </summary>
        bool IsNew { get; set; }
        Color WarningColor { get; }
        IAsyncCommand ClickAsyncCommand { get; }
    }
}
