/*
 * Holds one main kit's optional text fields, set only during initialization; as a record,
 * instances compare equal when all fields match.
 */
namespace ClientProjectControl.CommonItems;

internal record MainKitDescription
{
    internal string? Name { get; init; }
    internal string? Code { get; init; }
    internal string? Mark { get; init; }
    internal string? MarkDescription { get; init; }
    internal string? AgreeTime { get; init; }
    internal string? Status { get; init; }
    internal string? Comment { get; init; }
}
