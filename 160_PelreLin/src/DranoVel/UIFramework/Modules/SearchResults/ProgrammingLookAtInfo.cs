/*
 * Holds the name lists that HasMatchLookAt compares tokens against, one list per category of name.
 * Each list is created once and never replaced. Callers fill the lists through the getter-only
 * properties, which return the same instances. ResetNames empties them in place, so references
 * held elsewhere stay valid and see the cleared contents.
 */
using System.Collections.Generic;

namespace PelreLin.DranoVel.UIFramework.Modules.SearchResults
{
    public class ProgrammingLookAtInfo
    {
        private List<string> globalVariableNames;
        private List<string> localVariableNames;
        private List<string> apiNames;
        private List<string> logicalCompareAPINames;
        private List<string> fbNames;
        private List<string> functionNames;
        private List<string> globalFbInstanceNames;
        private List<string> localFbInstanceNames;


        /// <summary>
        /// These properties have no setters, so callers can change a list's contents but cannot
        /// replace or null it.
        /// </summary>
        public List<string> GlobalVariableNames => globalVariableNames;
        public List<string> LocalVariableNames => localVariableNames;
        public List<string> APINames => apiNames;
        public List<string> LogicalCompareAPINames => logicalCompareAPINames;
        public List<string> FBNames => fbNames;
        public List<string> FunctionNames => functionNames;
        public List<string> GlobalFbInstanceNames => globalFbInstanceNames;
        public List<string> LocalFbInstanceNames => localFbInstanceNames;

        /// <summary>
        /// Every list starts empty and non-null, so a new instance matches nothing until it is
        /// filled.
        /// </summary>
        public ProgrammingLookAtInfo()
        {
            globalVariableNames = new List<string>();
            localVariableNames = new List<string>();
            logicalCompareAPINames = new List<string>();
            apiNames = new List<string>();
            fbNames = new List<string>();
            functionNames = new List<string>();
            globalFbInstanceNames = new List<string>();
            localFbInstanceNames = new List<string>();
        }

        /// <summary>
        /// Clear keeps the same list objects rather than allocating new ones, which keeps earlier
        /// references in step.
        /// </summary>
        public void ResetNames()
        {
            globalVariableNames.Clear();
            localVariableNames.Clear();
            apiNames.Clear();
            logicalCompareAPINames.Clear();
            fbNames.Clear();
            functionNames.Clear();
            globalFbInstanceNames.Clear();
            localFbInstanceNames.Clear();
        }
    }
}
