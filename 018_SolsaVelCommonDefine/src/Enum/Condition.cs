namespace SolsaVel.Define.Enum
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
        // Names that the DDF parameter associations use for the same conditions.
        BETWEEN = Between,
        NOT_BETWEEN = NotBetween,
        EQUAL = Equal,
        NOT_EQUAL = NotEqual,
        GREAT_THAN = Greater,
        LESS_THAN = Less,
        GREAT_EQUAL = GreaterOrEqual,
        LESS_EQUAL = LessOrEqual,
        // Members that the network device model names.
        GraterThan = 8,
        LessThan = 9,
        Match = 10,
        NoLessLimit = 11,
        NoMatch = 12,
        NoMoreLimit = 13,
    }
}
