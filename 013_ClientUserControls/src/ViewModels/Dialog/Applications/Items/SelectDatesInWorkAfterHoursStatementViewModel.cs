/*
 * Exposes an observable collection of OverworkStatementData for binding. The constructor takes a
 * date but does not use it, so the collection starts empty.
 */
using ClientUserControls.ViewModels.Profiles.Applications.ApplicationLogic;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;

namespace ClientUserControls.ViewModels.Dialog.Applications.Items
{
    public sealed class SelectDatesInWorkAfterHoursStatementViewModel : BindableBase
    {
        public ObservableCollection<OverworkStatementData> OverworkDates { get; } = new ObservableCollection<OverworkStatementData>();
        public SelectDatesInWorkAfterHoursStatementViewModel(DateTime date_today)
        {
        }
    }
}
