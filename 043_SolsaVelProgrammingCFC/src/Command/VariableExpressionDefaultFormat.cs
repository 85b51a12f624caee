namespace SolsaVel.Programming.CFC.Command
{
    /// <summary>
    /// defalt format setting of variable expression
    /// </summary>
    public enum VariableExpressionDefaultFormat
    {
        /// <summary>
        /// undefine type varible expression
        /// </summary>
        UnKnown,

        /// <summary>
        /// id not support expression
        /// </summary>
        Ignore,
        Number,
        Symbol,
    }
}
