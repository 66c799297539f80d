using System;
using System.Collections.Generic;
using System.Linq;
using Extensions.CommonTypes.ProjectType;
using Extensions.Interfaces.Logic.MainServer;
using ReactiveUI;

namespace ClientUserControls.ViewModels.Graph
{
    /// <summary>
    /// Диаграмма этапов проекта: этапы верхнего уровня по порядку, у каждого его подэтапы по дате
    /// начала, и общий отрезок времени от самого раннего начала до самого позднего окончания.
    /// Удалённые этапы не показываются.
    /// </summary>
    public sealed class GraphViewModel : ReactiveObject
    {
        public CommonProject Project { get; }

        /// <summary>
        /// Key — этап верхнего уровня, элементы — его подэтапы.
        /// </summary>
        public IReadOnlyList<IGrouping<CommonProjectStage, CommonProjectStage>> Stages { get; }

        public DateTime? StartDate { get; }

        public DateTime? EndDate { get; }

        public GraphViewModel(CommonProjectStage[] stages, CommonProject project, IProjectInfoLogic project_info_logic)
        {
            if (stages == null) throw new ArgumentNullException(nameof(stages));

            Project = project;

            CommonProjectStage[] actual = stages.Where(s => !s.IsDelete).ToArray();

            Stages = actual.Where(s => s.IdParent == null)
                           .OrderBy(s => s.OrderNumber)
                           .Select(parent => (IGrouping<CommonProjectStage, CommonProjectStage>)new StageGroup(parent,
                               actual.Where(s => s.IdParent == parent.Id).OrderBy(s => s.StartDate)))
                           .ToList();

            StartDate = actual.Min(s => s.StartDate);
            EndDate = actual.Max(s => s.EndDate ?? s.StartDate);
        }

        private sealed class StageGroup : List<CommonProjectStage>, IGrouping<CommonProjectStage, CommonProjectStage>
        {
            public StageGroup(CommonProjectStage key, IEnumerable<CommonProjectStage> sub_stages) : base(sub_stages) => Key = key;

            public CommonProjectStage Key { get; }
        }
    }
}
