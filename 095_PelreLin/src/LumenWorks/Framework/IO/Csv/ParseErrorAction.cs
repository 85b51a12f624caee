namespace LumenWorks.Framework.IO.Csv
{
    /// <summary>
    /// Specifies an action for the CSV reader to take if it encounters
    /// a parsing error.
    /// </summary>
    public enum ParseErrorAction
    {
        /// <summary>
        /// Explicit values keep stored settings stable if members are reordered.
        /// </summary>
        RaiseEvent = 0,
        AdvanceToNextLine = 1,
        ThrowException = 2
    }
}
