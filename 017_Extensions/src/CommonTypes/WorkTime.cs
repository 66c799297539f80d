/*
 * Serializable record of four local time-of-day spans bounding work and dinner.
 */
using System;

namespace Extensions.CommonTypes;

[Serializable]
public record WorkTime(TimeSpan StartWorkLocal, TimeSpan EndWorkLocal, TimeSpan StartDinnerLocal, TimeSpan EndDinnerLocal);
