/*
 * Builds the data for a radar chart that compares one user's indicators with the organization's
 * median. AxesData describes each axis, and SpiderChartDataViewModel holds eight ProdRose
 * indicator objects, the axis list and the chart lines. The constructor stores the indicators
 * first, then builds six axes and two ChartLines whose point lists come from GetUserCurrentDataSet
 * and GetOrganizationMedianDataSet, which read those stored indicators. The GipTable flag from
 * CoreLogicFactory picks the third and fifth axes and the matching third and fifth points in both
 * builders, so axes and points line up by position.
 */
using ClientUserControls.Helpers.PrivateProfile;
using ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.PropertyClasses.LastMonth;
using ClientWpfCharts;
using CoreLogicC;
using Prism.Mvvm;
using System;
using System.Collections.Generic;

namespace ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.SpiderChartData {
    /// <summary>
    /// Describes one axis of the chart as four values stored exactly as passed, with no checks: a
    /// name, a title used on the chart itself, a tooltip and an icon URI. Some titles contain \r\n
    /// so that they break onto two lines.
    /// </summary>
    public sealed class AxesData {
        private readonly string axes_name;
        private readonly string axes_rose_title;
        private readonly Uri icon_uri;

        private readonly string axes_tooltip;

        public string AxesName {
            get {
                return axes_name;
            }
        }
        public string AxesRoseTitle {
            get {
                return axes_rose_title;
            }
        }
        public Uri IconUri {
            get {
                return icon_uri;
            }
        }
        public string AxesTooltip {
            get {
                return axes_tooltip;
            }
        }

        /// <summary>
        /// Watch the argument order: the tooltip comes third and the icon URI last, which differs
        /// from the field order.
        /// </summary>
        public AxesData(string axes_name, string axes_rose_title, string axes_tooltip, Uri icon_uri) {
            this.axes_name = axes_name;
            this.axes_rose_title = axes_rose_title;
            this.axes_tooltip = axes_tooltip;
            this.icon_uri = icon_uri;
        }
    }

    /// <summary>
    /// Every property setter is private and only the constructor calls them, so after construction
    /// the indicators, axes and lines stay fixed. The PropertyChanged notifications from
    /// BindableBase fire during construction only.
    /// </summary>
    public sealed class SpiderChartDataViewModel: BindableBase {
        #region Переменные класса
        /// <summary>
        /// Eight indicator objects are stored, but only six are plotted. GipTable mode skips
        /// ProdRoseAgreement and ProdRoseDelegation; the other mode skips
        /// ProdRoseDelegationAndAgreement and ProdRoseGipWork.
        /// </summary>
        private ProdRoseDevelopment prod_rose_development;
        private ProdRoseTeamWork prod_rose_team_work;
        private ProdRoseGipWork prod_rose_gip_work;
        private ProdRoseSelfOrganization prod_rose_self_organization;
        private ProdRoseDelegationAndAgreement prod_rose_delegation_and_agreement;
        private ProdRoseDeadlines prod_rose_deadlines;
        private ProdRoseAgreement prod_rose_agreement;
        private ProdRoseDelegation prod_rose_delegation;
        private IList<AxesData> axes;
        private IEnumerable<ChartLine> line;
        private int data_count;
        #endregion

        #region Свойства
        public ProdRoseDevelopment ProdRoseDevelopment {
            get => prod_rose_development;
            private set {
                // Compares by reference, so passing the same instance again raises no
                // PropertyChanged, while a different instance with equal contents still raises it.
                // Every setter in this class follows this pattern.
                if(ReferenceEquals(prod_rose_development, value)) { return; }
                prod_rose_development = value;
                RaisePropertyChanged(nameof(ProdRoseDevelopment));
            }
        }
        public ProdRoseTeamWork ProdRoseTeamWork {
            get => prod_rose_team_work;
            private set {
                if(ReferenceEquals(prod_rose_team_work, value)) { return; }
                prod_rose_team_work = value;
                RaisePropertyChanged(nameof(ProdRoseTeamWork));
            }
        }
        public ProdRoseGipWork ProdRoseGipWork {
            get => prod_rose_gip_work;
            private set {
                if(ReferenceEquals(prod_rose_gip_work, value)) { return; }
                prod_rose_gip_work = value;
                RaisePropertyChanged(nameof(ProdRoseGipWork));
            }
        }
        public ProdRoseSelfOrganization ProdRoseSelfOrganization {
            get => prod_rose_self_organization;
            private set {
                if(ReferenceEquals(prod_rose_self_organization, value)) { return; }
                prod_rose_self_organization = value;
                RaisePropertyChanged(nameof(ProdRoseSelfOrganization));
            }
        }
        public ProdRoseDelegationAndAgreement ProdRoseDelegationAndAgreement {
            get => prod_rose_delegation_and_agreement;
            private set {
                if(ReferenceEquals(prod_rose_delegation_and_agreement, value)) { return; }
                prod_rose_delegation_and_agreement = value;
                RaisePropertyChanged(nameof(ProdRoseDelegationAndAgreement));
            }
        }
        public ProdRoseDeadlines ProdRoseDeadlines {
            get => prod_rose_deadlines;
            private set {
                if(ReferenceEquals(prod_rose_deadlines, value)) { return; }
                prod_rose_deadlines = value;
                RaisePropertyChanged(nameof(ProdRoseDeadlines));
            }
        }
        public ProdRoseAgreement ProdRoseAgreement {
            get => prod_rose_agreement;
            private set {
                if(ReferenceEquals(prod_rose_agreement, value)) { return; }
                prod_rose_agreement = value;
                RaisePropertyChanged(nameof(ProdRoseAgreement));
            }
        }
        public ProdRoseDelegation ProdRoseDelegation {
            get => prod_rose_delegation;
            private set {
                if(ReferenceEquals(prod_rose_delegation, value)) { return; }
                prod_rose_delegation = value;
                RaisePropertyChanged(nameof(ProdRoseDelegation));
            }
        }

        /// <summary>
        /// Both data-set builders add their points in the same order as the axes added in the
        /// constructor, so the i-th axis and the i-th point of each line refer to the same
        /// indicator.
        /// </summary>
        public IList<AxesData> Axes {
            get => axes;
            private set {
                if(ReferenceEquals(axes, value)) { return; }
                axes = value;
                RaisePropertyChanged(nameof(Axes));
            }
        }

        /// <summary>
        /// After construction this holds the user line at index 0 and the median line at index 1,
        /// both in the single List the constructor creates.
        /// </summary>
        public IEnumerable<ChartLine> Line {
            get => line;
            private set {
                if(ReferenceEquals(line, value)) { return; }
                line = value;
                RaisePropertyChanged(nameof(Line));
            }
        }
        #endregion

        #region Конструктор
        /// <summary>
        /// The parameter list puts Delegation before Agreement, which differs from the property
        /// order, so positional callers must follow this exact list. Each indicator used by the
        /// active GipTable branch must be non-null, because the builders read Current and Median on
        /// it and would throw NullReferenceException otherwise.
        /// </summary>
        public SpiderChartDataViewModel(
            ProdRoseDevelopment prod_rose_development,
            ProdRoseTeamWork prod_rose_team_work,
            ProdRoseGipWork prod_rose_gip_work,
            ProdRoseSelfOrganization prod_rose_self_organization,
            ProdRoseDelegationAndAgreement prod_rose_delegation_and_agreement,
            ProdRoseDeadlines prod_rose_deadlines,
            ProdRoseDelegation prod_rose_delegation,
            ProdRoseAgreement prod_rose_agreement
        ) {
            // The indicators are assigned before the lines are built because GetUserCurrentDataSet
            // and GetOrganizationMedianDataSet read them through these properties. Building the
            // lines first would dereference null backing fields.
            ProdRoseDevelopment = prod_rose_development;
            ProdRoseDeadlines = prod_rose_deadlines;
            ProdRoseDelegationAndAgreement = prod_rose_delegation_and_agreement;
            ProdRoseSelfOrganization = prod_rose_self_organization;
            ProdRoseGipWork = prod_rose_gip_work;
            ProdRoseTeamWork = prod_rose_team_work;
            ProdRoseAgreement = prod_rose_agreement;
            ProdRoseDelegation = prod_rose_delegation;

            // The capacity of 10 is only an initial size; each branch adds exactly six axes. Their
            // order must match the point order in both data-set builders.
            Axes = new List<AxesData>(10);
            Axes.Add(new AxesData("Разработка", "Разработка", " Разработка документации, черчение чертежей, написание текстов, выполнение расчётов", new Uri("pack://application:,,,/ClientUserControls;component/Resources/Icons/PrivateProfile/GearsMC.svg")));
            Axes.Add(new AxesData("Следование плану", "Следование\r\nплану", "Плановое завершение комплектов, загрузка документации и согласование в срок", new Uri("pack://application:,,,/ClientUserControls;component/Resources/Icons/PrivateProfile/CalendarMC.svg")));
            // With GipTable true, the third axis covers delegation and agreement together and
            // pairs with ProdRoseDelegationAndAgreement. Otherwise it covers delegation only and
            // pairs with ProdRoseDelegation. Both branches use the same icon, so only the texts
            // change.
            if(CoreLogicFactory.Instance.SystemLogic.GlobalServerCan().GipTable) {
                Axes.Add(new AxesData("Согласование и делегирование", "Согласование\r\n и делегирование", "Назначение ответственных, исполнителей и согласующих, внутренние согласования комплектов или отправка на доработку", new Uri("pack://application:,,,/ClientUserControls;component/Resources/Icons/PrivateProfile/UserAndArrowsMC.svg")));
            }
            else {
                Axes.Add(new AxesData("Делегирование", "Делегирование", "Назначение ответственных, исполнителей и согласующих", new Uri("pack://application:,,,/ClientUserControls;component/Resources/Icons/PrivateProfile/UserAndArrowsMC.svg")));
            }
            Axes.Add(new AxesData("Cамоорганизованность", "Cамоорганизованность", "Отсутствие опозданий и развлечений на работе", new Uri("pack://application:,,,/ClientUserControls;component/Resources/Icons/PrivateProfile/FlagMC.svg")));
            // The flag is read again here to choose the fifth axis: ProdRoseGipWork when true,
            // ProdRoseAgreement when false, again with a shared icon.
            if(CoreLogicFactory.Instance.SystemLogic.GlobalServerCan().GipTable) {
                Axes.Add(new AxesData("Работа ГИПа", "Работа ГИПа", "Показатель эффективности вашей работы как главного инженера проекта, заполнение таблицы ГИПа", new Uri("pack://application:,,,/ClientUserControls;component/Resources/Icons/PrivateProfile/UserTasksMC.svg")));
            }
            else {
                Axes.Add(new AxesData("Согласование", "Согласование", "Внутренние согласования комплектов или отправка на доработку", new Uri("pack://application:,,,/ClientUserControls;component/Resources/Icons/PrivateProfile/UserTasksMC.svg")));
            }
            Axes.Add(new AxesData("Командная работа", "Командная\r\n работа", "Помощь при разработке документации, участие в нескольких проектах, наставничество", new Uri("pack://application:,,,/ClientUserControls;component/Resources/Icons/PrivateProfile/ListMC.svg")));

            // The user's line parses its outline colour from a hex string. Its fill reuses the
            // same red, green and blue with alpha 0x80, which is 128 of 255 and so about half
            // opaque, and DrawDataOnPoints is on.
            ChartLine user_line = new ChartLine() {
                LineColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#0078D7"),
                FillColor = System.Windows.Media.Color.FromArgb(0x80, 0x00, 0x78, 0xD7),
                LineThickness = 2.0,
                DrawDataOnPoints = true,
                Name = "Мои показатели",
                PointDataSource = GetUserCurrentDataSet()
            };

            // The list starts with only the user line and is assigned to Line, which raises
            // PropertyChanged once.
            List<ChartLine> lines = new List<ChartLine>(10);
            lines.Add(user_line);
            Line = lines;

            // The median line gets fill alpha 0x00, so its filled area is fully transparent and
            // only the outline colour remains; DrawDataOnPoints is off.
            ChartLine org_line = new ChartLine() {
                LineColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFCCA1"),
                FillColor = System.Windows.Media.Color.FromArgb(0x00, 0xFF, 0xCC, 0xA1),
                LineThickness = 2.0,
                DrawDataOnPoints = false,
                Name = "Медианный показатель предприятия",
                PointDataSource = GetOrganizationMedianDataSet()
            };

            // The median line is appended to the same list that Line already holds. The next
            // assignment therefore passes the same reference, the setter returns early, and
            // PropertyChanged is not raised a second time, although Line now contains both lines.
            lines.Add(org_line);
            Line = lines;
        }

        /// <summary>
        /// Builds the user's six points in axis order. Each point's value is the indicator's
        /// Current, coloured red when Current is below Median and green otherwise. For example,
        /// Current 3 with Median 5 gives red, and Current 5 with Median 5 gives green, because
        /// equality falls to the green branch.
        /// </summary>
        List<ChartLine.PointData> GetUserCurrentDataSet() {
            List<ChartLine.PointData> ord_collect = new List<ChartLine.PointData>(10);
            // This is the same GipTable check as in the constructor. Here the third and fifth
            // points come from ProdRoseDelegationAndAgreement and ProdRoseGipWork.
            if(CoreLogicFactory.Instance.SystemLogic.GlobalServerCan().GipTable) {
                ord_collect.Add(new ChartLine.PointData(
                    ProdRoseDevelopment.Current,
                    ProdRoseDevelopment.Current < ProdRoseDevelopment.Median ?
                    System.Windows.Media.Brushes.Red :
                    System.Windows.Media.Brushes.Green)
                );
                ord_collect.Add(new ChartLine.PointData(
                    ProdRoseDeadlines.Current,
                    ProdRoseDeadlines.Current < ProdRoseDeadlines.Median ?
                    System.Windows.Media.Brushes.Red :
                    System.Windows.Media.Brushes.Green)
                );
                ord_collect.Add(new ChartLine.PointData(
                    ProdRoseDelegationAndAgreement.Current,
                    ProdRoseDelegationAndAgreement.Current < ProdRoseDelegationAndAgreement.Median ?
                    System.Windows.Media.Brushes.Red :
                    System.Windows.Media.Brushes.Green)
                );
                ord_collect.Add(new ChartLine.PointData(
                    ProdRoseSelfOrganization.Current,
                    ProdRoseSelfOrganization.Current < ProdRoseSelfOrganization.Median ?
                    System.Windows.Media.Brushes.Red :
                    System.Windows.Media.Brushes.Green
                    ));
                ord_collect.Add(new ChartLine.PointData(
                    ProdRoseGipWork.Current,
                    ProdRoseGipWork.Current < ProdRoseGipWork.Median ?
                    System.Windows.Media.Brushes.Red :
                    System.Windows.Media.Brushes.Green)
                );
                ord_collect.Add(new ChartLine.PointData(
                    ProdRoseTeamWork.Current,
                    ProdRoseTeamWork.Current < ProdRoseTeamWork.Median ?
                    System.Windows.Media.Brushes.Red :
                    System.Windows.Media.Brushes.Green)
                );
            }
            else {
                // Without GipTable, the third and fifth points come from ProdRoseDelegation and
                // ProdRoseAgreement, matching the third and fifth axes built in that mode.
                ord_collect.Add(new ChartLine.PointData(
                    ProdRoseDevelopment.Current,
                    ProdRoseDevelopment.Current < ProdRoseDevelopment.Median ?
                    System.Windows.Media.Brushes.Red :
                    System.Windows.Media.Brushes.Green)
                );
                ord_collect.Add(new ChartLine.PointData(
                    ProdRoseDeadlines.Current,
                    ProdRoseDeadlines.Current < ProdRoseDeadlines.Median ?
                    System.Windows.Media.Brushes.Red :
                    System.Windows.Media.Brushes.Green)
                );
                ord_collect.Add(new ChartLine.PointData(
                    ProdRoseDelegation.Current,
                    ProdRoseDelegation.Current < ProdRoseDelegation.Median ?
                    System.Windows.Media.Brushes.Red :
                    System.Windows.Media.Brushes.Green)
                );
                ord_collect.Add(new ChartLine.PointData(
                    ProdRoseSelfOrganization.Current,
                    ProdRoseSelfOrganization.Current < ProdRoseSelfOrganization.Median ?
                    System.Windows.Media.Brushes.Red :
                    System.Windows.Media.Brushes.Green
                    ));
                ord_collect.Add(new ChartLine.PointData(
                    ProdRoseAgreement.Current,
                    ProdRoseAgreement.Current < ProdRoseAgreement.Median ?
                    System.Windows.Media.Brushes.Red :
                    System.Windows.Media.Brushes.Green)
                );
                ord_collect.Add(new ChartLine.PointData(
                    ProdRoseTeamWork.Current,
                    ProdRoseTeamWork.Current < ProdRoseTeamWork.Median ?
                    System.Windows.Media.Brushes.Red :
                    System.Windows.Media.Brushes.Green)
                );
            }
            // Either branch returns a new list of exactly six points.
            return ord_collect;
        }

        /// <summary>
        /// Builds the median line's six points in the same axis order. Each value is the
        /// indicator's Median, and each point gets a transparent brush instead of the red or green
        /// used for the user's points.
        /// </summary>
        List<ChartLine.PointData> GetOrganizationMedianDataSet() {
            List<ChartLine.PointData> ord_collect = new List<ChartLine.PointData>(10);
            // In GipTable mode, the third and fifth medians come from
            // ProdRoseDelegationAndAgreement and ProdRoseGipWork, as for the user's line.
            if(CoreLogicFactory.Instance.SystemLogic.GlobalServerCan().GipTable) {
                ord_collect.Add(new ChartLine.PointData(
                    ProdRoseDevelopment.Median,
                    System.Windows.Media.Brushes.Transparent)
                );
                ord_collect.Add(new ChartLine.PointData(
                    ProdRoseDeadlines.Median,
                    System.Windows.Media.Brushes.Transparent)
                );
                ord_collect.Add(new ChartLine.PointData(
                    ProdRoseDelegationAndAgreement.Median,
                    System.Windows.Media.Brushes.Transparent)
                );
                ord_collect.Add(new ChartLine.PointData(
                    ProdRoseSelfOrganization.Median,
                    System.Windows.Media.Brushes.Transparent)
                );
                ord_collect.Add(new ChartLine.PointData(
                    ProdRoseGipWork.Median,
                    System.Windows.Media.Brushes.Transparent)
                );
                ord_collect.Add(new ChartLine.PointData(
                    ProdRoseTeamWork.Median,
                    System.Windows.Media.Brushes.Transparent)
                );
            }
            else {
                // Otherwise, the third and fifth medians come from ProdRoseDelegation and
                // ProdRoseAgreement.
                ord_collect.Add(new ChartLine.PointData(
                    ProdRoseDevelopment.Median,
                    System.Windows.Media.Brushes.Transparent)
                );
                ord_collect.Add(new ChartLine.PointData(
                    ProdRoseDeadlines.Median,
                    System.Windows.Media.Brushes.Transparent)
                );
                ord_collect.Add(new ChartLine.PointData(
                    ProdRoseDelegation.Median,
                    System.Windows.Media.Brushes.Transparent)
                );
                ord_collect.Add(new ChartLine.PointData(
                    ProdRoseSelfOrganization.Median,
                    System.Windows.Media.Brushes.Transparent)
                );
                ord_collect.Add(new ChartLine.PointData(
                    ProdRoseAgreement.Median,
                    System.Windows.Media.Brushes.Transparent)
                );
                ord_collect.Add(new ChartLine.PointData(
                    ProdRoseTeamWork.Median,
                    System.Windows.Media.Brushes.Transparent)
                );
            }
            // The constructor calls this builder once, so the median line keeps this list for the
            // life of the view model.
            return ord_collect;
        }
        #endregion
    }
}
