/*
 * Serializable record of three strings, Name, Cn and Md5, compared by value.
 */
using System;

namespace Extensions.CommonTypes;

[Serializable]
public record PeSign(string Name,string Cn,string Md5);
