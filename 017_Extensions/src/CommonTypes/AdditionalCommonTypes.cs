/*
 * Declares serializable, immutable record types that group holiday, project, user, department and
 * labor-cost data into value objects compared by content.
 */
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.LaborCostsType;
using System;

namespace Extensions.CommonTypes
{
    [Serializable]
    public record Holiday(DateTime Day, bool IsHoliday);
    [Serializable]
    public record FunctionalityRecord(int IdFunc, string Description)
    {
        /// <summary>
        /// Chains to the primary constructor with IdFunc 0 and an empty Description, so an instance
        /// can be created without arguments.
        /// </summary>
        public FunctionalityRecord() : this(0, "")
        {
        }
    }
    [Serializable]
    public record NetworkQuality(int Ball, string Description);
    [Serializable]
    public record DepartmentHead(CommonUser CommonUser, CommonDepartment CommonDepartment);
    /// <summary>
    /// Record equality compares UserFrom by array reference, so equal users in distinct arrays make
    /// two values unequal.
    /// </summary>
    [Serializable]
    public record BlackList(CommonUser UserTo, CommonUser[] UserFrom);
    [Serializable]
    public record ShortProjectInfo(int Id, string ShortName, string Name);
    [Serializable]
    public record Bill25Reason(int Id, string ReasonName, string Description);
    [Serializable]
    public record ControlPanelFunctionality(string Name, string Description);
    [Serializable]
    public record LaborCostsRequestInfo(CommonLaborCosts[] LaborCosts, bool CanCloseWindow);
}
