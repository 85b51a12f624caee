namespace LumenWorks.Framework.IO.Csv
{
    /// <summary>
    /// Specifies an action for the CSV reader to take if the CSV contains
    /// less fields than the headers at any time.
    /// </summary>
    public enum MissingFieldAction
    {
        /// <summary>
        /// Explicit values keep stored or serialized settings stable if members are reordered.
        /// </summary>
        ParseError = 0,
        ReplaceByEmpty = 1,
        ReplaceByNull = 2
    }
}
