/*
 * Mutable set of boolean capability flags for a server. Each flag defaults to false until set and
 * is tagged with a numeric IdElement value. The class holds no logic and validates nothing.
 */
using Extensions.Attributes;

namespace Extensions.CommonTypes.LicenseType
{
    public sealed class GlobalServerCanResult
    {
        /// <summary>
        /// The tag numbers in use run from 1 to 19, and 8 and 9 are not used by any flag here.
        /// </summary>
        [IdElement(1)]
        public bool Base { get; set; }

        [IdElement(2)]
        public bool GipTable { get; set; }

        [IdElement(3)]
        public bool Experimental { get; set; }

        [IdElement(4)]
        public bool OverWorkStatement { get; set; }

        [IdElement(5)]
        public bool Bill25Statement { get; set; }

        [IdElement(6)]
        public bool NewWorkflowForProjectSections { get; set; }

        [IdElement(7)]
        public bool JustificationLaborCosts { get; set; }

        [IdElement(10)]
        public bool WorkingTimeUtilizationRate { get; set; }

        [IdElement(11)]
        public bool CurrentDayPoints { get; set; }

        [IdElement(12)]
        public bool EditingLaborCostsInRequestWindow { get; set; }

        [IdElement(13)]
        public bool GIPCanUnArchiveProjects { get; set; }

        [IdElement(14)]
        public bool AutoIncreaseFilestream { get; set; }

        [IdElement(15)]
        public bool LineGraphTabularForm { get; set; }

        [IdElement(16)]
        public bool CloseRatingFromMainWindow { get; set; }

        [IdElement(17)]
        public bool LeaguesInRanking { get; set; }

        [IdElement(18)]
        public bool DisableControlInvalidProjects { get; set; }

        [IdElement(19)]
        public bool AlternativeNamesRating { get; set; }
    }
}
