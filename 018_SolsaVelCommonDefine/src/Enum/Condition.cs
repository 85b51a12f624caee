namespace SolsaVel.Common.Define.Enum
{
    public enum Condition : int
    {
        /// <summary>
        /// Values follow declaration order from 0, so new conditions belong at the end.
        /// </summary>
        Between = 0,
        NotBetween,
        Equal,
        NotEqual,
        Greater,
        Less,
        GreaterOrEqual,
        LessOrEqual,
    }
}
