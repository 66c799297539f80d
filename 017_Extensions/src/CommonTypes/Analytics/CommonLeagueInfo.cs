/*
 * Holds one user's league standing at four points in time: today, yesterday, last month and the
 * month before. The constructor takes flat arguments and groups them into four nested records,
 * each with a league type, a position and a color. Only the two daily records also carry a total
 * member count. Every value is set once in the constructor and exposed through getter-only
 * properties.
 */
using System;

namespace Extensions.CommonTypes.Analytics;

[Serializable]
public sealed class CommonLeagueInfo
{
    [Serializable]
    public enum ELeagueType { None = 0, Gold, Silver, Bronze, Successful, NotRanking, }

    [Serializable]
    public record RLeagueColor(int Id, string Name, string HexCode);

    [Serializable]
    public record RTodayInfo(ELeagueType TodayLeagueType, ushort TodayPosition, ushort TodayTotalMember, RLeagueColor TodayLeagueColor);

    [Serializable]
    public record RYesterdayInfo(ELeagueType YesterdayLeagueType, ushort YesterdayPosition, ushort YesterdayTotalMember, RLeagueColor YesterdayLeagueColor);

    [Serializable]
    public record RLastMonthInfo(ELeagueType LastMonthLeagueType, ushort LastMonthPosition, RLeagueColor LastMonthLeagueColor);

    [Serializable]
    public record RBeforeLastMonth(ELeagueType BeforeLastMonthLeagueType, ushort BeforeLastMonthPosition, RLeagueColor BeforeLastMonthLeagueColor);

    /// <summary>
    /// Position and total member arguments share the ushort type, so swapping them still compiles
    /// but stores the values in the wrong fields.
    /// </summary>
    public CommonLeagueInfo(ELeagueType today_league_type, ushort today_position, ushort today_total_member, RLeagueColor today_league_color, ELeagueType yesterday_league_type, ushort yesterday_position, ushort yesterday_total_member, RLeagueColor yesterday_league_color, ELeagueType last_month_league_type, ushort last_month_position, RLeagueColor last_month_league_color, ELeagueType before_last_month_league_type, ushort before_last_month_position, RLeagueColor before_last_month_league_color, int id_user)
    {
        this.id_user = id_user;

        today_info = new(today_league_type, today_position, today_total_member, today_league_color);
        yesterday_info = new(yesterday_league_type, yesterday_position, yesterday_total_member, yesterday_league_color);
        last_month_info = new(last_month_league_type, last_month_position, last_month_league_color);
        before_last_month = new(before_last_month_league_type, before_last_month_position, before_last_month_league_color);
    }

    /// <summary>
    /// The fields are readonly and have no setters, so the standing cannot be replaced after
    /// construction.
    /// </summary>
    private readonly int id_user;
    private readonly RTodayInfo today_info;
    private readonly RYesterdayInfo yesterday_info;
    private readonly RLastMonthInfo last_month_info;
    private readonly RBeforeLastMonth before_last_month;

    public int IdUser
    {
        get => id_user;
    }
    public RTodayInfo TodayInfo
    {
        get => today_info;
    }
    public RYesterdayInfo YesterdayInfo
    {
        get => yesterday_info;
    }
    public RLastMonthInfo LastMonthInfo
    {
        get => last_month_info;
    }
    public RBeforeLastMonth BeforeLastMonth
    {
        get => before_last_month;
    }
}
