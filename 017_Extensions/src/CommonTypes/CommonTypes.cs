/*
 * Declares serializable records that carry per-day values with flags, a file path with a
 * timestamp, ratings and date ranges; they hold data only.
 */
using System;
using System.Collections.Generic;

namespace Extensions.CommonTypes;

/// <summary>
/// Exceeded Median Value
/// </summary>
[Serializable]
public record ExceedingMedian(DateTime Day, double Value, bool IsExceed, double Median);

/// <summary>
/// Nothing here checks that the path or timestamp is valid.
/// </summary>
[Serializable]
public record InvalidProject(string FilePath, DateTime Datetime);


/// <summary>
/// File Changes per Day
/// </summary>
[Serializable]
public record DecreasedProductivity(DateTime Day, double Value, bool IsDecreased);         

/// <summary>
/// Record equality compares the array and both dictionaries by reference, not by their contents.
/// </summary>
[Serializable]
public record DecreasedProductivityComplex(DecreasedProductivity[] DecreasedProductivities,
                                      Dictionary<DateTime, double> NumberOfFileChanges,
                                      Dictionary<DateTime, double> Polynomial,
                                      double Median,
                                      bool Increase);

[Serializable]
public record ProductivityOverTime(Dictionary<DateTime, double> NumberOfFileChanges,
                                      Dictionary<DateTime, double> Polynomial,
                                      double Median,
                                      bool Increase);

/// <summary>
/// A ushort rating can't be negative.
/// </summary>
[Serializable]
public record RatingHistory(DateTime Date, ushort Rating);
/// <summary>
/// Nothing enforces that StartPeriod precedes EndPeriod.
/// </summary>
[Serializable]
public record DateRange(DateTime StartPeriod, DateTime EndPeriod);
