using SolsaVel.Programming.CFC.Command;
using SolsaVel.Programming.CFC.GraphicObject;
using PelreLin.DranoVel.Tag.Type;

namespace SolsaVel.Programming.CFC.Command
{
    /// <summary>
    /// variable expression is default type, like ??? or ...
    /// </summary>
    public static class VariableExpressionDefaultStr
    {
        /// <summary>
        /// unknown variable
        /// </summary>
        public const string UnKnownStr = "???";

        /// <summary>
        /// ignore variable
        /// </summary>
        public const string IgnoreStr = "...";

        /// <summary>
        /// get variable expression by expression default format
        /// </summary>
        /// <param name="varExp"></param>
        /// <returns></returns>
        public static string GetExpression(VariableExpressionDefaultFormat varExp)
        {
            // Any other format gives an empty string.
            if (varExp.Equals(VariableExpressionDefaultFormat.UnKnown))
            {
                return UnKnownStr;
            }
            else if (varExp.Equals(VariableExpressionDefaultFormat.Ignore))
            {
                return IgnoreStr;
            }

            return string.Empty;
        }

        /// <summary>
        /// check string is ignore or default
        /// </summary>
        /// <param name="varString"></param>
        /// <returns></returns>
        public static bool IsDefaultVariableString(string varString)
        {
            // Comparison is exact and case-sensitive; a null argument throws.
            return varString.Equals(UnKnownStr) || varString.Equals(IgnoreStr);
        }
    }
}
