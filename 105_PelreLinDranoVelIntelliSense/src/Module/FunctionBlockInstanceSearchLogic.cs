/*
 * Offers completion entries for variables whose data type is one of the function-block derived
 * types among the requested target types. The constructor takes the global and per-POU trie
 * managers from the IntelliSense function, configures their search options and binds the POU id.
 * TryGetMatchedItems reduces the target types to function-block type names and runs a prefix
 * search on both tries through GetTrieVariablesByPrefix and GetTrieNodesByPrefix. It then keeps
 * variables of those types and fills the caller's list with global matches, then local matches.
 * The managers act as shared state: SearchText and CurrentPouId are written on them before their
 * MatchedTrieNodes are read.
 */
using PelreLin.DranoVel.IntelliSense.Function;
using PelreLin.DranoVel.IntelliSense.VariableTrie;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using ICSharpCode.AvalonEdit.CodeCompletion;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.IntelliSense.Module
{
    public class FunctionBlockInstanceSearchLogic : SearchLogicBase
    {
        #region Private Variable
        private readonly ProgrammingProject programmingProject = null;
        /// <summary>
        /// This class writes SearchAllOption, CurrentPouId and SearchText on these managers before
        /// reading their matches.
        /// </summary>
        private readonly GlobalTrieManager globalTrieManager = null;
        private readonly PouTrieManager pouTrieManager = null;
        /// <summary>
        /// Guid.Empty here makes GetTrieNodesByPrefix skip the search, so no items are ever
        /// matched.
        /// </summary>
        private readonly Guid pouId = Guid.Empty;
        #endregion

        public FunctionBlockInstanceSearchLogic(IntelliSenseFunction intelliSenseFunction, Guid pouId)
        {
            if (intelliSenseFunction != null)
            {
                this.globalTrieManager = intelliSenseFunction.GlobalTrieManager;
                this.pouTrieManager = intelliSenseFunction.PouTrieManager;
                this.programmingProject = intelliSenseFunction.ProgrammingProject;

                this.globalTrieManager.SearchAllOption = true;
                this.pouTrieManager.SearchAllOption = false;
            }

            this.pouId = pouId;
            // GetTrieNodesByPrefix sets CurrentPouId again before every search.
            pouTrieManager.CurrentPouId = pouId;
        }

        public override bool TryGetMatchedItems(string prefix, IEnumerable<BaseType> targetTypes, ref List<ICompletionData> matchedItems)
        {
            bool result = false;
            // Deferred LINQ query, so it is re-run for each variable passed to IsMatchedFbType;
            // only types the project reports as function-block derived types contribute their
            // names.
            IEnumerable<string> fbNameList = targetTypes.Where(x => programmingProject.IsFbDerivedType(x)).Select(x => (x as DerivedType).Name);
            // A null list is left null and the method returns false.
            if (matchedItems != null)
            {
                // Earlier contents of the caller's list are discarded, not merged.
                matchedItems.Clear();

                List<Variable> globalVars;
                List<Variable> localVars;
                GetTrieVariablesByPrefix(prefix, pouId, out globalVars, out localVars);

                var globalList = globalVars?.Where(x => IsMatchedFbType(x, fbNameList));
                var localList = localVars?.Where(x => IsMatchedFbType(x, fbNameList));

                // Globals come before locals, and each group is sorted by name on its own; globals
                // "Timer2" and "Motor" plus local "Axis" give Motor, Timer2, Axis.
                var globalItem = globalList.OrderBy(x => x.Name);
                var localItem = localList.OrderBy(x => x.Name);

                foreach (Variable var in globalItem)
                {
                    // Global entries are tagged Display_Variable and shown as "[class] name :
                    // type".
                    matchedItems.Add(new CompletionData(var.Name,
                        String.Format("[{0}] {1} : {2}", var.VariableClass, var.Name, var.DataType.ToString()),
                        CompletionDataType.Display_Variable, null, null));
                }

                // Local entries use the same text but are tagged Display_FB_Instance.
                foreach (Variable fb in localItem)
                {
                    matchedItems.Add(new CompletionData(fb.Name,
                        String.Format("[{0}] {1} : {2}", fb.VariableClass, fb.Name, fb.DataType.ToString()),
                        CompletionDataType.Display_FB_Instance, null, null));
                }
            }

            // Returns true only when at least one entry was added.
            if (matchedItems != null && matchedItems.Any())
            {
                result = true;
            }

            return result;
        }

        private void GetTrieVariablesByPrefix(string prefix, Guid pouID, out List<Variable> globalVars, out List<Variable> localVars)
        {
            List<VariableTrieNode> globalTries;
            List<VariableTrieNode> localTries;
            GetTrieNodesByPrefix(prefix, pouID, out globalTries, out localTries);

            // Only the first variable stored on each matched trie node becomes a candidate.
            globalVars = globalTries?.Select(x => x.Variables[0])?.ToList();
            localVars = localTries?.Select(x => x.Variables[0])?.ToList();
        }

        // Search Trie Managers
        private List<VariableTrieNode> GetTrieNodesByPrefix(string prefix, Guid pouID, out List<VariableTrieNode> globalVars, out List<VariableTrieNode> localVars)
        {
            // The combined list is returned, but GetTrieVariablesByPrefix uses only the two out
            // lists.
            List<VariableTrieNode> output = new List<VariableTrieNode>();
            globalVars = new List<VariableTrieNode>();
            localVars = new List<VariableTrieNode>();

            if (pouID != Guid.Empty) //Pou Editor
            {
                // SearchText must be set before MatchedTrieNodes is read; on the POU manager,
                // CurrentPouId is set first so the search runs against this POU.
                globalTrieManager.SearchText = prefix;
                pouTrieManager.CurrentPouId = pouID;
                pouTrieManager.SearchText = prefix;

                output.AddRange(globalTrieManager.MatchedTrieNodes);
                output.AddRange(pouTrieManager.MatchedTrieNodes);

                globalVars.AddRange(globalTrieManager.MatchedTrieNodes);
                localVars.AddRange(pouTrieManager.MatchedTrieNodes);
            }

            return output;
        }

        /// <summary>
        /// Matches when the variable's type is a DerivedType whose name equals any function-block
        /// name, ignoring case; "TON" matches "ton". Elementary types and an empty name list give
        /// false.
        /// </summary>
        private bool IsMatchedFbType(Variable variable, IEnumerable<string> fbNameList)
        {
            foreach (var fbName in fbNameList)
            {
                if (variable.DataType is DerivedType)
                {
                    if ((variable.DataType as DerivedType).Name.Equals(fbName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
