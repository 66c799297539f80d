/*
 * Keeps a table filter string and, per int key, whether a milestone row is expanded.
 */
using System.Collections.Generic;

namespace Extensions.LocalSettingsModels
{
    public class GipTableSettings
    {
        public int Id { set; get; }
        public string Filter { set; get; }
        public Dictionary<int, bool> MilestoneExpandedStates { set; get; }
    }
}
