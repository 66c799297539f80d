using System;

namespace Extensions.CommonTypes.Analytics
{
    public sealed partial class CommonPrivateProfileInfo
    {
        /// <summary>
        /// Contribution summary
        /// </summary>
        public partial record RDevContribution;

        /// <summary>
        /// Work outside the taldanex
        /// </summary>
        [Serializable]
        public record RDevWorkOutsideTheTaldanex(double Current, double Old);

        /// <summary>
        /// Deadline Kit was developed on time
        /// </summary>
        [Serializable]
        public record RDeadlineKitWasDevelopedOnTime(uint Current, uint Old, double Percent, double KitDispensingEfficiencyRatio, double OldKitDispensingEfficiencyRatio);

        /// <summary>
        /// Task completed on time
        /// </summary>
        [Serializable]
        public record RDeadlineTaskCompletedOnTime(uint Current, uint Old, double Percent);

        /// <summary>
        /// Total number of the tasks completed
        /// </summary>
        [Serializable]
        public record RTaskNumberOfTasksCompleted(uint Current, uint Old, double Percent);

        /// <summary>
        /// Total number of the urgent tasks completed
        /// </summary>
        [Serializable]
        public record RTaskNumberOfUrgentTasksCompleted(uint Current, uint Old, double Percent);

        /// <summary>
        /// Speed of task execution
        /// </summary>
        [Serializable]
        public record RTaskSpeedOfTaskExecution(TimeSpan Current, TimeSpan Old);

        /// <summary>
        /// Total number of the tasks created
        /// </summary>
        [Serializable]
        public partial record RTaskNumberOfTasksCreated(uint Current, uint Old, double Percent);
    }
}
