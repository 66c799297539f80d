/*
 * Wraps one LaborCostsTotal record as a bindable row. The constructor derives the display names
 * and order fields from the record's Bill25Reason or CommonProject. Every property setter goes
 * through SetField, so PropertyChanged fires only on real changes. Two internal methods hand
 * navigation requests to the shared navigation singleton.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Extensions.CommonTypes.LaborCostsType;
using ClientCommand;
using ClientExtensions.Events.AdditionalTabParameters;
using ClientExtensions.Types;
using CommonNavigationType = ClientLogic.LANROTONavigation;


namespace ClientAnalyticsWorkReport.CommonItems
{
    public class WorkReport : INotifyPropertyChanged
    {
        private string work_reason_name;
        private bool is_visible;
        private string order;
        private string sub_order;
        private LaborCostsTotal labor_costs;
        private string full_work_reason_name;
        public string WorkReasonName { get => work_reason_name; set => SetField(ref work_reason_name, value); }
        public string FullWorkReasonName { get => full_work_reason_name; set => SetField(ref full_work_reason_name, value); }
        public bool IsVisible { get => is_visible; set => SetField(ref is_visible, value); }
        public string Order { get => order; set => SetField(ref order, value); }
        public string SubOrder { get => sub_order; set => SetField(ref sub_order, value); }
        public LaborCostsTotal LaborCosts { get => labor_costs; set => SetField(ref labor_costs, value); }

        /// <summary>
        /// Expects a non-null argument because LaborCosts is dereferenced at once. Bill25Reason
        /// wins over CommonProject for both names; if both are null the names stay null. Order and
        /// SubOrder always come from the project when one is present. For example, a record with
        /// both a reason and a project takes its names from the reason and its orders from the
        /// project.
        /// </summary>
        public WorkReport(LaborCostsTotal labor_costs_total)
        {
            IsVisible = true;

            LaborCosts = labor_costs_total;

            if(LaborCosts.Bill25Reason != null || LaborCosts.CommonProject != null)
            {
                WorkReasonName = LaborCosts.Bill25Reason == null ? LaborCosts.CommonProject.ShortName : LaborCosts.Bill25Reason.ReasonName;
                FullWorkReasonName = LaborCosts.Bill25Reason == null ? LaborCosts.CommonProject.Name : LaborCosts.Bill25Reason.Description;
            }

            // Without a project, Order gets the fixed label and SubOrder an empty string, so
            // neither is null.
            Order = LaborCosts.CommonProject != null ? LaborCosts.CommonProject.Order : "Счет 25";
            SubOrder = LaborCosts.CommonProject != null ? LaborCosts.CommonProject.Suborder : "";
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Compares with the default equality comparer and returns false without notifying when the
        /// value is unchanged. Otherwise it stores the value and raises PropertyChanged with the
        /// calling property's name.
        /// </summary>
        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        #region "Delegate commands"

        #region "Open private commands"
        /// <summary>
        /// Relies on CommonUser being set, since its Id is read unguarded.
        /// </summary>
        internal void OpenPrivate()
        {
            CommonNavigationType.Instace.NavigationLogic.OpenPrivate(this.LaborCosts.CommonUser.Id);
        }
        #endregion

        #region "Project commands"
        internal void OpenProject()
        {

            // Records without a project, such as reason-only rows, make this a no-op.
            if (this.LaborCosts.CommonProject != null)
            {
                CommonNavigationType.Instace.NavigationLogic.OpenProject(this.LaborCosts.CommonProject.Id,
                    new ProjectTabParameters(this.LaborCosts.CommonProject.Id, null, default(ProjectTabName)));
            }
        }
        #endregion

        #endregion
    }
}
