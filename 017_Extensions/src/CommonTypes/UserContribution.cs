/*
 * Serializable record pairing a CommonUser with a PercentEdit value held as a double.
 */
using System;
using Extensions.CommonTypes.GeneralType;

namespace Extensions.CommonTypes;

[Serializable]
public record UserContribution(CommonUser CommonUser, double PercentEdit);
