/*
 * Wraps an integer kit-status id as a value for the settings manager, exposing the raw id as the
 * setting's data and a Russian display label as its presentation. The static Tostring casts the id
 * to the shared kit status UID enum and maps each listed member to its label. Any other value gets
 * a generic "status not found" label.
 */
using CommonKitStatus = Extensions.CommonTypes.ProjectKit.CommonProjectKit.KitStatus;
using ClientUserControls.ViewModels.SettingsManager;

namespace ClientLinearGraph.TimeGraph.Settings
{
    public class KitStatus : ISettingValue
    {
        /// <summary>
        /// Set only in the constructor, so Id, Name and the setting data stay consistent for the
        /// object's lifetime.
        /// </summary>
        private readonly int id;
        public KitStatus(int id) => this.id = id;
        public int Id => id;
        public string Name => Tostring(id);

        public object SettingValueData => Id;

        /// <summary>
        /// Recomputed through Tostring on every read rather than cached.
        /// </summary>
        public string SettingValuePresentation => Name;

        public static string Tostring(int id)
        {
            // Casting an int to an enum never throws, so an id with no listed member, such as a
            // negative number, falls through to the default label instead of failing.
            switch ((CommonKitStatus.UID) id)
            {
                case (CommonKitStatus.UID.InDesigning):
                    return "В разработке";
                case (CommonKitStatus.UID.OnConfirmation):
                    return "На согласовании";
                case CommonKitStatus.UID.Agreed:
                    return "Согласован";
                case CommonKitStatus.UID.Suspended:
                    return "Приостановлен";
                case CommonKitStatus.UID.Obsolete:
                    return "Аннулирован";
                case CommonKitStatus.UID.ReDesigning:
                    return "На доработке";
                case CommonKitStatus.UID.InternalConfirmation:
                    return "Внутреннее соглаование";
                case CommonKitStatus.UID.ExternalConfirmation:
                    return "Внешнее согласование";
                case CommonKitStatus.UID.OnDigitalSignature:
                    return "На ЭЦП";
                case CommonKitStatus.UID.OnRegArchive:
                    return "На регистрации в архив";
                case CommonKitStatus.UID.Archived:
                    return "В архиве";
                case CommonKitStatus.UID.IssuedToCustomer:
                    return "Выдан заказчику";
                default:
                    return "Статус комплекта не найден";

            }
        }
    }
}
