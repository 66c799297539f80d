/*
 * Stores line-graph view options. The nullable flags and Scale stay null until set, so an unset
 * option differs from an explicit false or zero.
 */
namespace Extensions.LocalSettingsModels
{
    public class LinearGraphSettings
    {
        public int Id { set; get; }
        public SettingData[] ViewingSettings { set; get; }
        public bool? ViewPlan { set; get; }
        public bool? ViewFact { set; get; }
        public bool? LineView { set; get; }
        /// <summary>
        /// Минимая дата как текущая
        /// </summary>
        public bool? MinIsNow { get; set; }
        public double? Scale { get; set; }
    }
}
