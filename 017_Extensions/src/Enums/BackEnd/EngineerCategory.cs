using System;
using System.ComponentModel;

namespace Extensions.Enums.BackEnd
{
    /// <summary>
    /// Категории инженерного отдела
    /// </summary>
    [Serializable]
    public enum EngineerCategory
    {
        /// <summary>
        /// значение не присвоено
        /// </summary>
        [Description("значение не присвоено")]
        None,

        /// <summary>
        /// Техник
        /// </summary>
        [Description("Техник")]
        Technician,

        /// <summary>
        /// Инженер 3 категории
        /// </summary>
        [Description("Инженер 3 категории")]
        ThirdCategoryEngineer,

        /// <summary>
        /// Подрядчик
        /// </summary>
        [Description("Подрядчик")]
        Contractor,
    }
}
