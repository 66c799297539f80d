/*
 * Holds fixed status captions for kit filters, plus one caption for hiding the cancelled status.
 * The values are public static strings that all code in the application shares.
 */
using ClientCommand;
using ClientUserControls.Models.ProjectManager.ProjectControl;
using ClientExtensions.Models;
using ClientExtensions.Types;
using Extensions;
using Extensions.CommonTypes.ProjectKit;
using Extensions.CommonTypes.ProjectType;
using Extensions.Exceptions.Net;
using Extensions.Interfaces.Logic.MainServer;
using Extensions.Logger;
using ClientLogic;

namespace ClientUserControls.ViewModels.ProjectManager.ProjectControl
{
    static class FilterNames
    {
        public static string StatusApproved = "Согласован";
        public static string StatusStoped = "Приостановлен";
        public static string StatusInTheWork = "В разработке";
        public static string StatusObsoleted = "Аннулирован";
        public static string StatusOnApprove = "На согласовании";
        /// <summary>
        /// Not a status itself but the caption of the option that hides cancelled kits.
        /// </summary>
        public static string StatusHideObsolete = "Не показывать Аннулирован";
    }
}
