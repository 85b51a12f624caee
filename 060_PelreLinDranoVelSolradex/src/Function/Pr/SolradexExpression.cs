/*
 * Holds one expression as operand texts strOpA, strOpB and strOpC plus an operator text, with
 * isHex flagging hexadecimal numbers.
 */
namespace PelreLin.DranoVel.Solradex.Function.Pr
{
    /// <summary>
    /// 數學表達式的結構
    /// </summary>
    public struct SolradexExpression
    {
        public string strOpA;

        public string strOpB;

        public string strOpC;

        public string strSymbol;

        /// <summary>
        /// 是否使用16進位數
        /// </summary>
        public bool isHex;
    }
}
