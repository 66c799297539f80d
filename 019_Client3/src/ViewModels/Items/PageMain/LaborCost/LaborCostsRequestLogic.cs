using ClientCommand;
using Extensions.CommonTypes;
using Extensions.CommonTypes.GeneralType;
using Extensions.Interfaces.Logic.MainServer;
using ClientExtensions.Contracts.Settings;
using ClientExtensions.Contracts.Logic.Dialog;
using System;
using System.Threading.Tasks;
using System.Threading;
using Prism.Mvvm;
using ClientLogic;
using ClientLogic.PublicLogic;

namespace Client3.ViewModels.Items.PageMain.LaborCost
{
    /// <summary>
    /// Singleton. Класс для логики запросов данных, геттеров и сеттеров пользовательских данных,  и команд связанных запросом трудозатраты
    /// </summary>
    public class LaborCostsRequestLogic : BindableBase
    {
        #region singleton

        /// <summary>
        /// Lazy&lt;T&gt; defaults to thread-safe creation, so the private constructor runs once, on
        /// the first read of Instance, and pulls its dependencies from the factories at that
        /// moment.
        /// </summary>
        private static readonly Lazy<LaborCostsRequestLogic> instance = new Lazy<LaborCostsRequestLogic>(() => new LaborCostsRequestLogic());

        /// <summary>
        /// Instance singleton.
        /// </summary>
        public static LaborCostsRequestLogic Instance
        {
            get { return instance.Value; }
        }

        #endregion
        private readonly ILaborCostLogic labor_cost_logic;
        private readonly IApplicationSettingsLogic application_settings_logic;
        /// <summary>
        /// Replaced on every manual request. The method_is_running guard keeps two runs from
        /// sharing it.
        /// </summary>
        private TaskCompletionSource<bool> tcs;

        #region properties
        /// <summary>
        /// Whole cool-down length or the part still left. The view counts it down.
        /// </summary>
        private TimeSpan cool_down_time;
        /// <summary>
        /// Оставшееся время кулдауна
        /// </summary>
        public TimeSpan CoolDownTime
        {
            get { return cool_down_time; }
            private set { SetProperty(ref cool_down_time, value); }
        }

        /// <summary>
        /// True only when the previous manual request was less than the cool-down length ago at
        /// startup.
        /// </summary>
        private bool start_cool_down_on_start;
        /// <summary>
        /// Запускать ли кулдаун при запуске приложения.
        /// </summary>
        public bool StartCoolDownOnStart
        {
            get { return start_cool_down_on_start; }
            private set { SetProperty(ref start_cool_down_on_start, value); }
        }
        
        #endregion
        #region Command
        public IAsyncCommand OpenLaborCostDialogAsyncCommand { get; }
        #endregion
        private readonly TimeSpan default_cooldown_time = TimeSpan.FromMinutes(5);
        /// <summary>
        /// 0 means free and 1 means busy. These flags are only changed through Interlocked.
        /// </summary>
        private int method_is_running = 0;
        private int is_absence_dialog_open = 0;

        #region methods
        private LaborCostsRequestLogic()
        {
            // Must come before InitCooldownTimeOnStart, which reads the settings logic.
            labor_cost_logic = CoreLogicC.CoreLogicFactory.Instance.LaborCostLogic;
            application_settings_logic = LANROTOSettings.Instance.ApplicationSettingsLogic;

            InitCooldownTimeOnStart();

            //Заполнение запроса трудозатрат запрошенными данными и открытие диалогового окна
            OpenLaborCostDialogAsyncCommand = new AsyncCommand(async o =>
            {
                // A second run while one is pending is ignored, not queued.
                if (Interlocked.CompareExchange(ref method_is_running, 1, 0) == 0)
                {
                    try
                    {
                        //оборачивает диалог и запрос LaborCostsRequestInfoFormed в асинхронную обертку 
                        tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                        // Removes itself on the first event so each run waits for one answer only.
                        // Continuations run asynchronously, so the code after await tcs.Task never
                        // runs inside the event raise.
                        void handler(object sender, CommonEventArgs<LaborCostsRequestInfo> args)
                        {
                            // TrySetResult because the failure branch may already have completed
                            // the task.
                            tcs.TrySetResult(true);
                            labor_cost_logic.OnLaborCostRequestInfo -= handler; //не забываем отписать обработчик
                        }

                        //подписка на событие заполнения оболочки запроса трудозатрат
                        labor_cost_logic.OnLaborCostRequestInfo += handler;

                        await Task.Delay(TimeSpan.FromMilliseconds(500));

                        //обновление времени последнего запроса
                        application_settings_logic.SetLastTimeRequestLaborCost(DateTime.Now);
                        // The timestamp and full cool-down are set before the request is sent, so
                        // a failed request still starts a new cool-down.
                        CoolDownTime = default_cooldown_time;
                        //запрос полной оболочки запроса трудозатрат
                        bool got_exception = false;
                        // This command only requests and waits. The dialog opens from
                        // OnLaborCostRequestInfo, which must already be subscribed through
                        // InitializeLaborCost.
                        await ClientExceptionHandler.HandleMethodExceptions(labor_cost_logic.ManualRequestLaborCostsAsync(CancellationToken.None),
                            null,
                            async () =>
                            {
                                got_exception = true;
                            });
                        // After a failure no event arrives. Completing with false and
                        // unsubscribing here keeps await tcs.Task from waiting for ever and the
                        // busy flag from staying set.
                        if (got_exception)
                        {
                            tcs.TrySetResult(false);
                            labor_cost_logic.OnLaborCostRequestInfo -= handler; //не забываем отписать обработчик
                        }

                        //ждем окончания асинхронной обертки 
                        await tcs.Task;
                    }
                    finally
                    {
                        // Runs even on exceptions, so the command becomes usable again.
                        Interlocked.Exchange(ref method_is_running, 0);
                    }
                }
            });
        }

        /// <summary>
        /// Инициализация Cooldown'а запроса на сервере
        /// </summary>
        private void InitCooldownTimeOnStart()
        {
            //время последнего запроса клиента в удаленную службу
            DateTime last_request_time = application_settings_logic.GetLastTimeRequestLaborCost();
            //отнимаем от текущего времени время последнего запроса
            TimeSpan time_from_last_request = DateTime.Now - last_request_time;

            //если разница больше 5 минут то, не запускаем кулдаун, 
            //если она меньше 5 минут, то начинаем кулдаун и отнимаем от 5 минут разницу
            if (time_from_last_request > default_cooldown_time)
            {
                // More than five minutes have passed, so no cool-down runs at startup.
                CoolDownTime = default_cooldown_time;
            }
            else
            {
                // Example: last request 2 min ago gives 5 − 2 = 3 min left. Exactly 5 min gives
                // zero, but StartCoolDownOnStart is still set.
                CoolDownTime = default_cooldown_time - time_from_last_request;
                StartCoolDownOnStart = true;
            }
        }

        /// <summary>
        /// Инициализирует подписку обработки событий LogicLaborCosts в PageMain.
        /// </summary>
        internal void InitializeLaborCost()
        {
            //трудозатраты. Подписывается на событие отрисовки диалога.
            labor_cost_logic.OnLaborCostRequestInfo += OnLaborCostRequestInfo;
        }

        /// <summary>
        /// Событие появления запроса на заполнение трудозатрат
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void OnLaborCostRequestInfo(object sender, CommonEventArgs<LaborCostsRequestInfo> e)
        {
            // Events that arrive while the dialog is open are dropped, not shown later.
            if (Interlocked.CompareExchange(ref is_absence_dialog_open, 1, 0) == 0)
            {
                try
                {
                    //запуск диалога
                    Prism.Services.Dialogs.DialogParameters parameters = new Prism.Services.Dialogs.DialogParameters();
                    // The dialog reads the request under the key "Object1".
                    parameters.Add("Object1", e.UserObject);
                    // Awaited, so the flag stays set until the dialog closes.
                    await LANROTODialog.Instace.PrismDialogLogic.ShowDialog("DialogAbsenceHoursView", CancellationToken.None, parameters, false);
                }
                catch (Exception)
                {
                    Extensions.Logger.Log.Instance.ForMethod().Error($"Ошибка при выполнении действий в событии DialogAbsenceHoursView");
                    // Rethrowing from async void raises the exception on the synchronization
                    // context that was current when the handler started.
                    throw;
                }
                finally
                {
                    // Released in finally so one failed dialog does not block all later ones.
                    Interlocked.Exchange(ref is_absence_dialog_open, 0);
                }
            }
        }
        #endregion
    }
}
