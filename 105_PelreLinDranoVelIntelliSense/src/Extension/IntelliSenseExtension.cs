using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.IntelliSense
{
    /// <summary>
    /// Helpers the search logics call on names and POUs.
    /// </summary>
    public static class IntelliSenseExtension
    {
        /// <summary>
        /// Compares two names, ignoring the letter case when ignoreCase is set.
        /// </summary>
        public static bool Equals(this string text, string other, bool ignoreCase)
        {
            return string.Equals(text, other, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
        }

        /// <summary>
        /// The item at the index, when the list has one there.
        /// </summary>
        public static bool TryGetValue<T>(this IList<T> list, int index, out T value)
        {
            bool has = index >= 0 && index < list.Count;
            value = has ? list[index] : default(T);
            return has;
        }

        /// <summary>
        /// The local variables that an SFC POU's chart uses: the STEP variables of its steps and
        /// jump targets, the ACTION variables its action blocks name and the TRANSITION variables
        /// its transitions refer to. False when the POU has no SFC worksheet.
        /// </summary>
        public static bool TryGetSFCUsageList(this POU pou, out List<Variable> usageVariables)
        {
            usageVariables = null;
            var sfcWorkSheet = pou?.CodeWorkSheet as SFCWorkSheet;
            var localVariables = pou?.GetVarWorkSheet()?.VariableWorkSheet;
            if (sfcWorkSheet == null || localVariables == null)
            {
                return false;
            }

            Func<string, Variable> getVariableByName = name => localVariables.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
            usageVariables = new List<Variable>();
            usageVariables.AddRange(sfcWorkSheet.ScanStepNameUsingVariable(getVariableByName));
            usageVariables.AddRange(sfcWorkSheet.ScanActionNameUsingVariable(localVariables.Where(x => IsDerivedType(x, "ACTION"))));
            usageVariables.AddRange(sfcWorkSheet.ScanTransitionNameUsingVariable(localVariables.Where(x => IsDerivedType(x, "TRANSITION"))));
            return true;
        }

        private static bool IsDerivedType(Variable variable, string typeName)
        {
            return variable.DataType is DerivedType derivedType && string.Equals(derivedType.Name, typeName, StringComparison.OrdinalIgnoreCase);
        }
    }
}
