/*
 * Conditions numbered 0 to 13 without gaps. Greater (4) and GraterThan (8) are distinct values, as
 * are Less and LessThan.
 */
namespace SolsaVel.Define.Enum
{
    public enum Condition : int
    {
        Between = 0,
        NotBetween,
        Equal,
        NotEqual,
        Greater,
        Less,
        GreaterOrEqual,
        LessOrEqual,
        // Members that the network device model names.
        GraterThan = 8,
        LessThan = 9,
        Match = 10,
        NoLessLimit = 11,
        NoMatch = 12,
        NoMoreLimit = 13,
    }
}
