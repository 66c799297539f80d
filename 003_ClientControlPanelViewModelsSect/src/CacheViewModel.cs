/*
 * Lets an administrator see and change per-user file cache sizes, and clear one user's cache or
 * the server cache, through Model.admin_control_panel_logic. InitializeAsync only subscribes to
 * changes in WithoutRightsUserCollection. Each online user added after that gets its current and
 * recommended cache size from the server. The four commands act on a UserEx from the view: one
 * copies the recommended size into the edit field, one sends the edited size, one clears that
 * user's cache, and one clears the server cache. Each server action shows its success dialog only
 * when the handler's task_before_catch callback has not run.
 */
using ClientCommand;
using ClientControlPanel.BaseClasses;
using ClientControlPanel.CommonItems;
using ClientDialogControl.ViewModels;
using ClientLogic.PublicLogic;
using Extensions.CommonTypes.GeneralType;
using Prism.Services.Dialogs;
using System;
using System.Collections.Specialized;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace ClientControlPanel.ViewModels.SectionsContent
{
    public class CacheViewModel : TwoUserCollectionsSectionBase
    {
        public IAsyncCommand ClearSystemCacheCommand { get; }
        public IAsyncCommand<UserEx> ClearUserLocalCacheCommand { get; }
        public SyncCommand<UserEx> SetAutoUserLocalCacheCommand { get; }
        public IAsyncCommand<UserEx> ChangeUserLocalCacheCommand { get; }

        public CacheViewModel()
        {
            // The lambda wraps the parameterless ClearCacheAsync to fit the command's delegate,
            // and the command parameter is ignored.
            ClearSystemCacheCommand = new AsyncCommand(async _ => await ClearCacheAsync());
            ClearUserLocalCacheCommand = new AsyncCommand<UserEx>(ClearUserLocalCache);
            // The can-execute predicate keeps the command disabled while the user item reports
            // validation errors on its fields.
            ChangeUserLocalCacheCommand = new AsyncCommand<UserEx>(ChangeUserLocalCache, user => !user.HasErrors);
            SetAutoUserLocalCacheCommand = new SyncCommand<UserEx>(SetAutoUserLocalCache);
        }

        /// <summary>
        /// This only fills the edit field, and nothing is sent to the server until
        /// ChangeUserLocalCacheCommand runs.
        /// </summary>
        private void SetAutoUserLocalCache(UserEx user) => user.LocalCacheSize = user.RecommendedSize.ToString();

        private async Task ChangeUserLocalCache(UserEx user)
        {
            bool? accept = await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.
                ShowConfirmationBlackDialog("Изменение размера кэша может повлиять на производительность. Файлы, превышающие новый размер кэша, могут не открываться. Продолжить?", CancellationToken.None, "Внимание", "Да", "Отмена");
            // A closed dialog gives null and counts as a refusal, the same as the cancel button.
            if (accept is null || accept == false)
                return;

            bool success = true;
            // The size is sent only when the text parses as an int: "512" sends 512, while text
            // such as "abc" sends no request.
            if (int.TryParse(user.LocalCacheSize, out int cache_size))
                await ClientExceptionHandler.HandleMethodExceptions(Model.admin_control_panel_logic.SetFileCacheSizeAsync(
                    user.User.Id, cache_size, CancellationToken.None), task_before_catch: () =>
                {
                    // This callback runs only on the handler's catch path, so clearing the flag
                    // suppresses the success dialog below.
                    success = false;
                    return Task.CompletedTask;
                });

            if (success)
                await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Для пользователя "
                    + user.User.FullNameLong + " задан новый размер кэша", CancellationToken.None);
        }

        /// <summary>
        /// Only Add is handled, and only the first item of each added batch; every other action
        /// passes through the switch with no effect.
        /// </summary>
        private async void WithoutRightsUserCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    UserEx user = e.NewItems[0] as UserEx;
                    try
                    {
                        // Offline users keep their current fields, and no size is requested for
                        // them.
                        if (!user.User.IsOnline)
                            break;

                        int? cache_size = await Model.admin_control_panel_logic.GetFileCacheSizeAsync(user.User.Id, CancellationToken.None);
                        // A null size from the server becomes an empty edit field instead of a
                        // number.
                        user.LocalCacheSize = cache_size is null ? "" : cache_size.ToString();
                        user.RecommendedSize = await Model.admin_control_panel_logic.GetRecommendedCacheSizeAsync(user.User.Id, CancellationToken.None);
                        user.RecommendedSizeToolTip = $"Рекомендуемый размер кэша: {user.RecommendedSize} МБ. Слишком маленький кэш может замедлить работу, а слишком большой — занять лишнюю память.";
                    }
                    catch (FaultException<Extensions.Exceptions.Net.AccessDeniedException>)
                    {
                        // Access denied or an unknown user clears the recommended size, and any
                        // local size already set above is kept.
                        user.RecommendedSize = null;
                    }
                    catch (FaultException<Extensions.Exceptions.Net.UserNotFoundException>)
                    {
                        user.RecommendedSize = null;
                    }
                    break;
            }
        }

        private async Task ClearUserLocalCache(UserEx user)
        {
            bool? accept = await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.
                ShowConfirmationBlackDialog($"Очистка кэша временно снизит производительность, пока файлы не загрузятся заново. Продолжить?", CancellationToken.None, "Внимание", "Да", "Отмена");

            if (accept is null || accept == false)
                return;

            bool success = true;
            await ClientExceptionHandler.HandleMethodExceptions(
                Model.admin_control_panel_logic.ClearFileCacheAsync(user.User.Id, CancellationToken.None),
                task_before_catch: () =>
                {
                    success = false;
                    return Task.CompletedTask;
                });
            if (success)
                await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Кэш пользователя "
                    + user.User.FullNameLong + " очищен", CancellationToken.None);
        }

        /// <summary>
        /// The server-wide cache is cleared without a confirmation dialog, unlike the per-user
        /// clear.
        /// </summary>
        private async Task ClearCacheAsync()
        {
            bool success = true;
            await ClientLogic.PublicLogic.ClientExceptionHandler.HandleMethodExceptions(
                Model.admin_control_panel_logic.ClearCacheAsync(CancellationToken.None),
                task_before_catch: () =>
                {
                    success = false;
                    return Task.CompletedTask;
                });
            if (success)
                await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Серверный кэш очищен", CancellationToken.None);
        }

        internal override async Task InitializeAsync()
        {
            // Because the subscription is made here, only users added after initialization get
            // their cache sizes loaded.
            WithoutRightsUserCollection.CollectionChanged += WithoutRightsUserCollection_CollectionChanged;
        }
    }
}
