namespace ClientProjectControl.CommonItems
{
    /// <summary>One row of a kit's upload history: who did it and what was done.</summary>
    public sealed record TwoStringRecord
    {
        public string UserName { get; init; }
        public string Action { get; init; }
    }
}
