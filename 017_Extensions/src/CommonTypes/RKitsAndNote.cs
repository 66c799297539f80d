/*
 * Serializable record tying a kit id to a note and a timestamp.
 */
using System;

namespace Extensions.CommonTypes;
[Serializable]
public record RKitsAndNote(int IdKit, string Note, DateTime DateTime);
