using System;

namespace LumenWorks.Framework.IO.Csv
{
    /// <summary>
    /// Specifies the fields' values trimming options when reading from a CSV.
    /// </summary>
    [Flags]
    public enum ValueTrimmingOptions
    {
        None = 0,
        UnquotedOnly = 1,
        QuotedOnly = 2,
        /// <summary>
        /// All equals 3, the union of both flags; test single options with a bit mask.
        /// </summary>
        All = UnquotedOnly | QuotedOnly
    }
}
