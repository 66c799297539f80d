using CommonKitStatus = Extensions.CommonTypes.ProjectKit.CommonProjectKit.KitStatus;
using ClientUserControls.ViewModels.SettingsManager;

namespace ClientLinearGraph.TimeGraph.Settings
{
    /// <summary>
    /// This class has the same name as the kit status type in Extensions, which is why that type is
    /// imported under the CommonKitStatus alias.
    /// </summary>
    public class KitStatus : ISettingValue
    {
        private readonly int id;
        public KitStatus(int id) => this.id = id;
        public int Id => id;
        public string Name => Tostring(id);

        /// <summary>
        /// Data holds the raw int code, and the Russian label is only its presentation.
        /// </summary>
        public object SettingValueData => Id;

        public string SettingValuePresentation => Name;

        public static string Tostring(int id)
        {
            // The int is cast to the nested UID enum. An unknown code does not throw and gets the
            // fallback label.
            switch ((CommonKitStatus.UID) id)
            {
                case (CommonKitStatus.UID.DEVELOPMENT):
                    return "В разработке";
                case (CommonKitStatus.UID.APPROVEMENT):
                    return "На согласовании";
                case CommonKitStatus.UID.APPROVED:
                    return "Согласован";
                case CommonKitStatus.UID.PAUSED:
                    return "Приостановлен";
                case CommonKitStatus.UID.CANCELED:
                    return "Аннулирован";
                case CommonKitStatus.UID.ON_UPDATE:
                    return "На доработке";
                case CommonKitStatus.UID.INTERNAL_CHECK:
                    return "Внутреннее соглаование";
                case CommonKitStatus.UID.EXTERNAL_CHECK:
                    return "Внешнее согласование";
                case CommonKitStatus.UID.DIGITAL_SIGNING:
                    return "На ЭЦП";
                case CommonKitStatus.UID.ON_STORAGE:
                    return "На регистрации в архив";
                case CommonKitStatus.UID.STORAGED:
                    return "В архиве";
                case CommonKitStatus.UID.DELIVERED:
                    return "Выдан заказчику";
                default:
                    return "Статус комплекта не найден";

            }
        }
    }
}
