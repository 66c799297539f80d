/*
 * Declares nested record types for paired profile metrics. Each productivity rose record holds a
 * current value and a median as doubles. Each development record holds a current value and an old
 * value: unsigned integers for two of them and doubles for the contribution one. The Serializable
 * attribute marks them for runtime serialization.
 */
using System;

namespace Extensions.CommonTypes.Analytics;

public sealed partial class CommonPrivateProfileInfo
{
    /// <summary>
    /// Общие сведения.
    /// </summary>
    public partial record RCurrentDayRating;

    /// <summary>
    /// Процесс, сетевые технологии.
    /// </summary>
    [Serializable]
    public record RProdRoseDevelopment(double Current, double Median);
    /// <summary>
    /// Record equality also compares the runtime type, so two of these rose records with identical
    /// numbers never compare equal across different types.
    /// </summary>
    [Serializable]
    public record RProdRoseTasks(double Current, double Median);
    [Serializable]
    public record RProdRoseAgreement(double Current, double Median);
    [Serializable]
    public record RProdRoseSelfOrganization(double Current, double Median);
    [Serializable]
    public record RProdRoseDelegation(double Current, double Median);
    [Serializable]
    public record RProdRoseDeadlines(double Current, double Median);
    [Serializable]
    public record RProdRoseTeamWork(double Current, double Median);

    /// <summary>
    /// Образование развитие.
    /// </summary>
    [Serializable]
    public record RDevDeveloped(UInt32 Current, UInt32 Old);
    /// <summary>
    /// UInt32 fields cannot hold negative values, unlike the double-valued contribution record
    /// below.
    /// </summary>
    [Serializable]
    public record RDevJointDevelopment(UInt32 Current, UInt32 Old);
    [Serializable]
    public partial record RDevContribution(
          double Current
        , double Old
    );
} // class CommonPrivateProfileInfo
