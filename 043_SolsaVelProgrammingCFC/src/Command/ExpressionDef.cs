/*
 * Defines how a variable expression is defined, copied onto blocks and variables from variable
 * info.
 */
namespace SolsaVel.Programming.CFC.Command
{
    /// <summary>
    /// 表示变数表达式的定义方式
    /// </summary>
    public enum ExpressionDef
    {
        Default,
        GlobalVar,
        LocalVar
    }
}
