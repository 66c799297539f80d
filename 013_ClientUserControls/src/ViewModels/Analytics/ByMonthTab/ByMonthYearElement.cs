/*
 * Groups project stages of one year and splits them into month elements, shown through a view
 * sorted by month number. The constructor builds the month collection and its view, takes the year
 * from the latest planned term among the first stage's kits, and hands that stage to AddStage.
 * AddStage picks the month from the same latest term. It either passes the stage to the month
 * element with that number or creates a new element. Years are never compared there, so callers
 * must pass only stages of this year.
 */
using Extensions.CommonTypes.Analytics;
using Extensions.Interfaces.Logic.MainServer;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace ClientUserControls.ViewModels.Analytics.ByMonthTab
{
    /// <summary>
    /// Модель представления
    /// Класс нужен, чтобы объединить элементы пакетов по одинаковому <see cref="DateTime.Year"/>
    /// </summary>
    public class ByMonthYearElement : BindableBase
    {


        /// <summary>
        /// плановый срок в этом году
        /// </summary>
        List<CommonProjectStageByMonthInfo> this_year_stages;

        /// <summary>
        /// Логика
        /// </summary>
        private readonly IProjectStageByMonthLogic project_stage_by_month_logic;

        /// <summary>
        /// Месяца, которые обёрнуты в <see cref="ByMonthOneMonthElement"/> 
        /// </summary>
        private ObservableCollection<ByMonthOneMonthElement> months_list;

        private ObservableCollection<ByMonthOneMonthElement> MonthsList
        {
            get => months_list;

            set
            {
                months_list = value;
                RaisePropertyChanged("MonthsList");
            }
        }


        /// <summary>
        /// Коллекция месяцев с сортировкой
        /// </summary>
        private ListCollectionView months_collection;
        /// <summary>
        /// Live sorting on MonthNumber keeps month elements in ascending order in the view, even
        /// though new ones are appended to the end of the source collection.
        /// </summary>
        public ListCollectionView MonthsCollection 
        {
            get => months_collection;

            set
            {
                months_collection = value;
                RaisePropertyChanged("MonthsCollection");
            }
        }

        /// <summary>
        /// Месяца, которые сожержались в пакетах
        /// </summary>
        List<int> monts_in_this_year;


        private int year;

        public int Year
        {
            get => year;

            set
            {
                year = value;
                RaisePropertyChanged("Year");
            }
        }

        private Visibility year_visibility;

        public Visibility YearVisibility
        {
            get => year_visibility;

            set
            {
                year_visibility = value;
                RaisePropertyChanged("YearVisibility");
            }
        }

        public ByMonthYearElement(CommonProjectStageByMonthInfo stage, IProjectStageByMonthLogic logic)
        {
            MonthsList = new ObservableCollection<ByMonthOneMonthElement>();
            MonthsCollection = new ListCollectionView(MonthsList);

            MonthsCollection.IsLiveSorting = true;
            MonthsCollection.SortDescriptions.Add(new SortDescription("MonthNumber", ListSortDirection.Ascending));
            MonthsCollection.LiveSortingProperties.Add("MonthNumber");
            // Stored before AddStage is called below, because AddStage hands this logic to every
            // new month element it creates.
            project_stage_by_month_logic = logic;

            // Max throws on a stage with no kits, so such a stage cannot start a year element.
            Year = stage.CommonProjectKit.Max(kit => kit.PlannedTerm).Year;

            AddStage(stage);
        }

        public void AddStage(CommonProjectStageByMonthInfo stage)
        {
            // Only the latest planned term picks the month: a stage whose kits are due in months 2
            // and 5 goes under month 5.
            var time_max = stage.CommonProjectKit.Max(kit => kit.PlannedTerm).Date;

            // This holds unless MonthsCollection was replaced, through its public setter, by a
            // view over another collection type; in that case the stage is ignored.
            if (!(MonthsCollection.SourceCollection is ObservableCollection<ByMonthOneMonthElement> months))
                return;

            //Если нет месяца, в который хотим добавить, то добавляем его, ели он есть, то лист просит добавить его
            if(!months.All(element => element.MonthNumber != time_max.Month))
                 months.First(element => element.MonthNumber == time_max.Month).AddStage(stage);
            else
            {
                // AddNewItem puts the element into the source collection and opens an add
                // transaction; CommitNew closes it so the next AddNewItem can start a fresh one.
                MonthsCollection.AddNewItem( new ByMonthOneMonthElement(stage, project_stage_by_month_logic) );
                MonthsCollection.CommitNew();
            }
            

        }
    }
}
