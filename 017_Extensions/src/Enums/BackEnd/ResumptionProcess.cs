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
        Rename,
        /// <summary>
        /// Go on with the next file after a pause.
        /// </summary>
        AfterFile,
        /// <summary>
        /// Run the file that failed once more.
        /// </summary>
        FromCatchBlock,
        /// <summary>
        /// The kind of error is remembered, but no action is chosen for it yet.
        /// </summary>
        Save
    }
}
