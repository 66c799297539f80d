/*
 * Serializable record whose value equality compares Id, Brand and Description together.
 */
using System;

namespace Extensions.CommonTypes;

[Serializable]
public record BrandKit(int Id, string Brand, string Description);
