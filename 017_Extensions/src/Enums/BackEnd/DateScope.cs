/*
 * Date granularity levels, ordered from none through day, month, year.
 */
namespace Extensions.Enums.BackEnd
{
    public enum DateScope
    {
        None = 0,
        Day = 1,
        Month = 2,
        Year = 3
    }
}
