namespace Extensions.Enums.BackEnd
{
    /// <summary>
    /// Implicit values start at None = 0; order matters if the values are stored or sent.
    /// </summary>
    public enum ResumptionProcess
    {
        None,
        Break,
        TryAgain,
        Skip,
        Resume,
        Replace,
        Rename
    }
}
