/*
 * Decides whether a token found by a search counts as a match for the chosen look-at mode. All
 * mode accepts every token. The other modes compare the token against name lists in the info's
 * ProgrammingLookAtInfo, choosing the lists by mode and by the ladder flag. Case sensitivity
 * follows the match-case flag.
 */
using System;
using System.Linq;
using System.Windows;

namespace PelreLin.DranoVel.UIFramework.Modules.SearchResults
{
    public static class FindReplaceUtils
    {
        public static bool HasMatchLookAt(this IFindReplaceInfo info, string tokenText, bool IsLadder = true)
        {
            if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.All)
                return true;

            StringComparison stringComparison = info.IsCheckedMatchCase ? StringComparison.InvariantCulture : StringComparison.InvariantCultureIgnoreCase;
            if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.VariableName)
            {
                // Only the text before the first '.' or '[' is compared, so "motor.speed[2]" is
                // checked as "motor".
                string varName = tokenText.Split('.', '[').FirstOrDefault();

                // A null list makes ?.Any yield null, and "== true" treats that as no match
                // instead of throwing.
                if (info.ProgrammingLookAtInfo.LocalVariableNames?.Any(x => x.Equals(varName, stringComparison)) == true
                    || info.ProgrammingLookAtInfo.GlobalVariableNames?.Any(x => x.Equals(varName, stringComparison)) == true)
                    return true;
            }
            else if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.Instructions)
            {
                // Instruction tokens are compared whole, with no splitting as for variable names.
                string instructionName = tokenText;

                if (info.ProgrammingLookAtInfo.APINames?.Any(x => x.Equals(instructionName, stringComparison)) == true
                    || info.ProgrammingLookAtInfo.FunctionNames?.Any(x => x.Equals(instructionName, stringComparison)) == true)
                    return true;

                // Ladder code also matches logical-compare API and FB names; other code matches
                // local or global FB instance names instead.
                if (IsLadder == true)
                {
                    if (info.ProgrammingLookAtInfo.LogicalCompareAPINames?.Any(x => x.Equals(instructionName, stringComparison)) == true
                        || info.ProgrammingLookAtInfo.FBNames?.Any(x => x.Equals(instructionName, stringComparison)) == true)
                        return true;
                }
                else
                {
                    if (info.ProgrammingLookAtInfo.LocalFbInstanceNames?.Any(x => x.Equals(instructionName, stringComparison)) == true
                        || info.ProgrammingLookAtInfo.GlobalFbInstanceNames?.Any(x => x.Equals(instructionName, stringComparison)) == true)
                        return true;
                }
            }

            // Also reached for any mode other than All, VariableName or Instructions.
            return false;
        }
    }
}
