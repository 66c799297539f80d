/*
 * Holds the project list for the hours table and the FilterManager built from it. InitializeAsync
 * fetches projects through GetMyProjectAsync and hands them to the filter manager first. It then
 * clears and refills the observable collection one item at a time, so subscribers see one Reset
 * and then one Add per project.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using ClientAnalyticsProjectHours.CommonItems;
using CoreLogicC;
using Extensions.CommonTypes.ProjectType;
using Extensions.Interfaces.Logic.MainServer;

namespace ClientAnalyticsProjectHours.Models
{
    public class ProjectHoursModel
    {
        internal ObservableCollection<CommonProject> Projects { get; set; }
        internal readonly IGeneralInfoLogic general_info_logic;
        private FilterManager filtration;
        public FilterManager Filtration
        {
            get => filtration;
            set => filtration = value;
        }
        public ProjectHoursModel()
        {
            Projects = new ObservableCollection<CommonProject>();
            Filtration = new FilterManager();
            general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic;
        }        
        internal async Task InitializeAsync()
        {
            var my_projects = await general_info_logic.GetMyProjectAsync(System.Threading.CancellationToken.None);
            // The filter is set up before the collection is refilled, so listeners that filter
            // each added project work against the new filter state.
            await Filtration.InitializeAsync(my_projects, general_info_logic);
            // Clear raises a Reset event, which a subscriber can use to drop everything it built
            // from the previous load.
            Projects.Clear();
            foreach (var common_project in my_projects)
            {
                
                Projects.Add(common_project);
            }            
        }
    }
}
