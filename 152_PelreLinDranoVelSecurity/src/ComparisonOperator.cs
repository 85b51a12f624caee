using System.ComponentModel;

namespace PelreLin.DranoVel.Security
{
    /// <summary>
    /// Denotes comparing operators
    /// </summary>
    enum ComparisonOperator
    {
        /// <summary>
        /// Greater than, >
        /// </summary>
        [Description(">")]
        GreaterThan,
        /// <summary>
        /// Greater than or equal to, >=
        /// </summary>
        [Description(">=")]
        GreaterThanOrEqualTo,
        /// <summary>
        /// Lesser than, <
        /// </summary>
        [Description("<")]
        LesserThan,
        /// <summary>
        /// Lesser than or equal to, <=
        /// </summary>
        [Description("<=")]
        LesserThanOrEqualTo,
        /// <summary>
        /// Equal to, =
        /// </summary>
        [Description("=")]
        EqualTo,
        /// <summary>
        /// Not equal to, !=
        /// </summary>
        [Description("!=")]
        NotEqualTo
    }
}
