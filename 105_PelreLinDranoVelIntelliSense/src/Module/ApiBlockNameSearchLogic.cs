/*
 * Builds the completion list offered when a block or API name is typed in an AvalonEdit editor. It
 * collects candidates from the API library, from compare and logic commands, from function blocks
 * and their methods in the project and in dependent libraries that support namespaces, and from
 * function POUs. It then keeps those whose text starts with the prefix, ignoring case, and sorts
 * them by text. The constructor takes the managers from the IntelliSense function and resolves the
 * POU being edited by its global id. That POU decides which names are left out as self-references
 * and whether only sibling methods are offered; helper methods format each candidate's
 * parameter-list description.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PelreLin.DranoVel.IntelliSense.Function;
using PelreLin.DranoVel.Programming.Library.Api;
using PelreLin.DranoVel.Programming.Library.Function;
using PelreLin.DranoVel.Programming.Library.Operator;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Base;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DIAStudio.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using ICSharpCode.AvalonEdit.CodeCompletion;

namespace PelreLin.DranoVel.IntelliSense.Module
{
    /// <summary>
    /// Completion search for block names; one instance is bound to a single POU id, and its
    /// candidate sources are fixed when it is constructed.
    /// </summary>
    public class ApiBlockNameSearchLogic : SearchLogicBase
    {
        #region Field
        /// <summary>
        /// These managers come from the IntelliSense function in the constructor; each stays null
        /// when that function, or the link leading to it, is null.
        /// </summary>
        private readonly LibraryFunction libraryFunction;
        private readonly ApiLibraryManager apiLibraryManager;
        private readonly CompareCommandManager compareCommandManager;
        private readonly LogicCommandManager logicCommandManager;
        private readonly ProgrammingLibraryManager programmingLibraryManager;
        private readonly ProgrammingProject programmingProject;
        private readonly PouManager pouManager;

        /// <summary>
        /// Global id of the POU being edited; the constructor uses it to look up the pou field.
        /// </summary>
        private readonly Guid pouId;
        private readonly POU pou;
        private readonly bool isPouExisted;

        /// <summary>
        /// Passed with each library's Series to DeviceOption.IsSupportNameSpace to decide whether
        /// that library's FBs, functions and namespace are offered.
        /// </summary>
        private readonly string productType = "dont_care";
        #endregion

        #region Properties
        /// <summary>
        /// Gets the pou name.
        /// </summary>
        public string PouName
        {
            get
            {
                // The POU is null when the constructor got no IntelliSense function, no project,
                // or an id the project did not find.
                if (pou != null)
                {
                    // For a METHOD-type POU that really is a Method, FullName is read through the
                    // Method type; any other POU uses POU.FullName.
                    return PouType.METHOD.Equals(pou.PouType) && pou is Method ? (pou as Method).FullName : pou.FullName;
                }

                // With no POU, the empty name never equals a non-empty candidate name, so nothing
                // is excluded as a self-reference.
                return string.Empty;
            }
        }

        /// <summary>
        /// Can shows the logic command list.
        /// </summary>
        public bool CanShowLogicCommandList { get; set; }

        /// <summary>
        /// Can shows the logic compare command list.
        /// </summary>
        public bool CanShowLogicCompareCommandList { get; set; } = true;

        /// <summary>
        /// Consulted only by IsValidApi, which rejects FB-only APIs when this is false.
        /// </summary>
        public bool CanShowFbOnlyApi { get; set; } = true;
        #endregion

        #region Constructor
        public ApiBlockNameSearchLogic(IntelliSenseFunction intelliSenseFunction, Guid pouId)
        {
            this.pouId = pouId;

            if (intelliSenseFunction != null)
            {
                // The null-conditional chain means a missing LibraryFunction leaves all five
                // library managers null instead of throwing.
                this.libraryFunction = intelliSenseFunction?.LibraryFunction;
                this.apiLibraryManager = this.libraryFunction?.ApiLibraryManager;
                this.compareCommandManager = this.libraryFunction?.CompareCommandManager;
                this.logicCommandManager = this.libraryFunction?.LogicCommandManager;
                this.programmingLibraryManager = this.libraryFunction?.LibraryManager;

                this.programmingProject = intelliSenseFunction?.ProgrammingProject;
                this.pouManager = intelliSenseFunction?.ProgrammingProject?.PouManager;

                // The out argument fills pou; when the project is null the call is skipped, pou
                // stays null and isPouExisted is false.
                this.isPouExisted = this.programmingProject?.TryGetPouByGlobalId(this.pouId, out this.pou) ?? false;
            }
        }
        #endregion

        #region Method
        /// <summary>
        /// Try Get Matched Items.
        /// </summary>
        /// <param name="prefix"> is Input content.</param>
        /// <param name="targetTypes"> is data type.</param>
        /// <param name="matchedItems"> is output object for display.</param>
        /// <returns> is success object.</returns>
        public override bool TryGetMatchedItems(string prefix, IEnumerable<BaseType> targetTypes, ref List<ICompletionData> matchedItems)
        {
            // Reused for each category so the same add code can tag its items as API,
            // FunctionBlock or Function in turn.
            CompletionDataType completionDataType;
            // Every candidate gathers here unfiltered; prefix filtering and sorting happen only
            // once, at the end.
            List<ICompletionData> unSortData = new List<ICompletionData>();

            // With a null list nothing is collected, so the method falls through and returns
            // false.
            if (matchedItems != null)
            {
                // Clearing first leaves the caller's list empty when no candidate matches, instead
                // of keeping results from an earlier prefix.
                matchedItems.Clear();

                #region 系統函數需直接提供 IntelliSense

                #region  API
                // Compare and logic commands are nested inside this check, so they are offered
                // only when the API library has a list.
                if (this.apiLibraryManager?.ApiList != null)
                {
                    completionDataType = CompletionDataType.API;
                    foreach (ProgrammingApi api in this.apiLibraryManager.ApiList)
                    {
                        // Parameter names go into the completion data, and the description comes
                        // from GetApiDescription, for example "[API] Name(A, B, Q)".
                        unSortData.Add(new CompletionData(
                                api.Name,
                                this.GetApiDescription(api),
                                completionDataType,
                                api.InputVariableList.Select(x => x.Name),
                                api.OutputVariableList.Select(x => x.Name),
                                InvokerFormat.None));
                    }

                    #region 比較指令 (LD/AND/OR)
                    if (this.CanShowLogicCompareCommandList)
                    {
                        // A compare command name is offered only when the API index dictionary has
                        // it as a key, and it is tagged as API.
                        foreach (var item in this.compareCommandManager.GetCompareCommandNameList())
                        {
                            if (this.apiLibraryManager.APIIndexDictionary.ContainsKey(item))
                            {
                                string name = item.ToString();
                                unSortData.Add(new CompletionData(
                                    name,
                                    this.GetLogicCmdDescription(name),
                                    CompletionDataType.API,
                                    null, null, InvokerFormat.None));
                            }
                        }
                    }
                    #endregion

                    #region 邏輯指令 (LD/LDN/AND/OR)
                    // CanShowLogicCommandList defaults to false, so logic commands are left out
                    // unless a caller turns it on; unlike compare commands they are tagged
                    // LogicCommand.
                    if (this.CanShowLogicCommandList)
                    {
                        foreach (var item in this.logicCommandManager.GetLogicCommandNameList())
                        {
                            string name = item.ToString();
                            unSortData.Add(new CompletionData(
                                name,
                                this.GetLogicCmdDescription(name),
                                CompletionDataType.LogicCommand,
                                null, null, InvokerFormat.None));
                        }
                    }
                    #endregion
                }
                #endregion

                #region Method & FB
                completionDataType = CompletionDataType.FunctionBlock;

                #region Methods、FBs within the project
                // While a method is being edited, only the other methods of its owner are offered,
                // and no FBs from the project or libraries.
                if (this.pou != null && this.pou.PouType == PouType.METHOD)
                {
                    #region Methods of the same owner FB
                    // The edited method is left out by a case-insensitive name match; a missing
                    // owner or method manager gives null, and the loop is skipped.
                    IEnumerable<Method> methodList =
                        this.pou.MethodOwner?.MethodManager?.MethodList
                        ?.Where(x => !x.Name.Equals(this.pou.Name, StringComparison.InvariantCultureIgnoreCase));

                    if (methodList != null && methodList.Any())
                    {
                        foreach (Method method in methodList)
                        {
                            // Sibling methods are added with showOwner false, so they appear by
                            // bare name.
                            this.AddMethodCompletionData(method, unSortData, false);
                        }
                    }
                    #endregion
                }
                else
                {
                    #region FBs
                    // Calls GetFbPouList for the Any check and again for the loop.
                    if (this.pouManager?.GetFbPouList()?.Any() == true)
                    {
                        foreach (POU fb in this.pouManager.GetFbPouList())
                        {
                            // Ordinal, case-sensitive comparison with PouName; an FB whose name
                            // equals PouName has its type entry left out, but its methods are
                            // still listed below.
                            if (fb.Name != this.PouName)
                            {
                                // Add Fb name
                                unSortData.Add(new CompletionData(
                                    fb.Name,
                                    $"(Type) {fb.Name}",
                                    completionDataType,
                                    null, null, InvokerFormat.None));
                            }

                            ObservableCollection<Method> methodList =
                                fb?.MethodManager?.MethodList;

                            if (methodList?.Any() == true)
                            {
                                foreach (Method method in methodList)
                                {
                                    // Add Method name
                                    bool showOwner = fb.Name != this.PouName;
                                    this.AddMethodCompletionData(method, unSortData, showOwner);
                                }
                            }
                        }
                    }
                    #endregion

                    #region FBs within the dependent library
                    // The outer check uses the same predicate as the inner per-library test and
                    // only skips the loop when no library qualifies.
                    if (this.programmingLibraryManager?.ProgrammingLibraryList?.Any(x => DeviceOption.IsSupportNameSpace(this.productType, x.Series)) == true)
                    {
                        string namespaceName = string.Empty;

                        foreach (ProgrammingLibrary item in this.programmingLibraryManager.ProgrammingLibraryList)
                        {
                            if (DeviceOption.IsSupportNameSpace(this.productType, item.Series))
                            {
                                foreach (POU fb in item.Project.PouManager.GetFbPouList())
                                {
                                    // Library FBs are listed and compared with PouName by
                                    // FullName, while project FBs above use Name.
                                    namespaceName = fb.FullName;
                                    if (namespaceName != this.PouName)
                                    {
                                        // Add Fb name
                                        unSortData.Add(new CompletionData(
                                            namespaceName,
                                            $"(Type) {namespaceName}",
                                            completionDataType,
                                            null, null, InvokerFormat.None));
                                    }

                                    ObservableCollection<Method> methodList =
                                        fb?.MethodManager?.MethodList;

                                    if (methodList?.Any() == true)
                                    {
                                        foreach (Method method in methodList)
                                        {
                                            // Add Method name
                                            bool showOwner = fb.Name != this.PouName;
                                            this.AddMethodCompletionData(method, unSortData, showOwner);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    #endregion
                }
                #endregion

                #endregion

                #region Functions
                // Functions are gathered in both cases, whether or not the edited POU is a method.
                completionDataType = CompletionDataType.Function;

                #region Function within the project
                if (this.pouManager?.GetFunctionPouList()?.Any() == true)
                {
                    foreach (POU func in this.pouManager.GetFunctionPouList())
                    {
                        // The variable worksheet supplies both the parameter names passed to the
                        // completion data and, through GetFunctionPouDescription, the description
                        // text.
                        ObservableCollection<Variable> variables = func.PouInterface.GetVarWorkSheet().VariableWorkSheet;

                        IEnumerable<string> inputVariables = this.GetInputVariables(variables)?
                            .Select(x => x.Name);

                        IEnumerable<string> outputVariables = this.GetOutputVariables(variables)?
                            .Select(x => x.Name);

                        // Add Function name
                        if (func.Name != this.PouName)
                        {
                            unSortData.Add(new CompletionData(
                                    func.Name,
                                    this.GetFunctionPouDescription(func),
                                    completionDataType,
                                    inputVariables,
                                    outputVariables,
                                    InvokerFormat.None));
                        }
                    }
                }
                #endregion

                #region Function within the dependent library
                // Library functions get only a "(Type) FullName" description with no parameter
                // lists, unlike project functions.
                if (this.programmingLibraryManager?.ProgrammingLibraryList?.Any(x => DeviceOption.IsSupportNameSpace(this.productType, x.Series)) == true)
                {
                    string namespaceName = string.Empty;

                    foreach (ProgrammingLibrary item in this.programmingLibraryManager.ProgrammingLibraryList)
                    {
                        if (DeviceOption.IsSupportNameSpace(this.productType, item.Series))
                        {
                            foreach (POU func in item.Project.PouManager.GetFunctionPouList())
                            {
                                namespaceName = func.FullName;
                                if (namespaceName != this.PouName)
                                {
                                    // Add Function name
                                    unSortData.Add(new CompletionData(
                                        namespaceName,
                                        $"(Type) {namespaceName}",
                                        completionDataType,
                                        null, null, InvokerFormat.None));
                                }
                            }
                        }
                    }
                }
                #endregion

                #endregion

                #endregion
            }

            if (unSortData.Any())
            {
                // Filtering ignores case, so prefix "ad" matches both "ADD" and "Add_FB". Entries
                // with the same text from different sources are all kept, and equal texts stay
                // next to each other after OrderBy.
                var sortData = unSortData.Where(x => x.Text.StartsWith(prefix, StringComparison.InvariantCultureIgnoreCase)).OrderBy(x => x.Text)?.ToList();
                if (sortData?.Any() == true)
                {
                    // The caller's variable is pointed at a new list; the list it passed in stays
                    // cleared.
                    matchedItems = sortData;
                    return true;
                }
            }

            // Reached when no candidate was gathered or none starts with the prefix.
            return false;
        }

        /// <summary>
        /// Tries the get namespace.
        /// </summary>
        /// <param name="prefix">The prefix.</param>
        /// <param name="matchedItems">The matched items.</param>
        private bool TryGetNamespace(string prefix, ref List<ICompletionData> matchedItems)
        {
            // Add NamespaceName
            IEnumerable<ProgrammingLibrary> programmingLibraryNamespace =
                this.libraryFunction?.LibraryManager
                ?.ProgrammingLibraryList
                ?.Where(x => x.Information.NameSpace.StartsWith(prefix, this.ignoreCase))
                ?.Where(x => DeviceOption.IsSupportNameSpace(this.productType, x.Series));

            // Libraries are kept when their namespace starts with the prefix, using the ignoreCase
            // comparison, and when they support namespaces for productType.
            if (programmingLibraryNamespace != null &&
                programmingLibraryNamespace.Any())
            {
                foreach (var item in programmingLibraryNamespace)
                {
                    // A namespace is offered only if its library holds at least one FB or function
                    // POU, so choosing it can lead to a real block.
                    if (item.Project.PouManager.GetFbPouList().Any() ||
                            item.Project.PouManager.GetFunctionPouList().Any())
                    {
                        string description = $"[Namespace] {item.Information.NameSpace}";
                        // Appends to matchedItems without clearing it, so entries already in the
                        // list remain.
                        matchedItems.Add(new CompletionData(
                            item.Information.NameSpace,
                            description,
                            CompletionDataType.Namespace,
                            null, null, InvokerFormat.None));
                    }
                }

                // Checks the whole list, so entries present before the call also make this return
                // true.
                if (matchedItems.Any())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Adds the method completion data.
        /// </summary>
        /// <param name="method">The method.</param>
        /// <param name="unsortData">The add data.</param>
        /// <param name="showOwner">if set to <c>true</c> [show owner].</param>
        private void AddMethodCompletionData(Method method, IList<ICompletionData> unsortData, bool showOwner)
        {
            // Every method is tagged Method, whichever branch adds it, and its parameters come
            // from its own variable worksheet.
            CompletionDataType completionDataType = CompletionDataType.Method;
            ObservableCollection<Variable> variables = method.PouInterface.GetVarWorkSheet().VariableWorkSheet;

            IEnumerable<string> inputVariables = this.GetInputVariables(variables)?
                            .Select(x => x.Name);

            IEnumerable<string> outputVariables = this.GetOutputVariables(variables)?
                .Select(x => x.Name);

            var methodName = method.Name;
            // Qualification needs both the flag and an owner; a method without an owner keeps its
            // bare name even when showOwner is true.
            if (showOwner && method.MethodOwner != null)
            {
                methodName = $"{method.MethodOwner.FullName}.{method.Name}";
            }

            // The description uses the method's bare Name even when the completion text is
            // qualified, for example text "Pump.Start" with description "[Method] Start(...)".
            unsortData.Add(new CompletionData(
                    methodName,
                    this.GetFunctionPouDescription(method, isMethod: true),
                    completionDataType,
                    inputVariables,
                    outputVariables,
                    InvokerFormat.None));
        }

        /// <summary>
        /// Get description of API.
        /// </summary>
        /// <param name="api">The API.</param>
        private string GetApiDescription(ProgrammingApi api)
        {
            string description = string.Empty;
            // A null API gives an empty description.
            if (api != null)
            {
                List<ApiParameter> inputVariables = api.InputVariableList;
                List<ApiParameter> outputVariables = api.OutputVariableList;

                var sb = new System.Text.StringBuilder(api.Name + "(");

                // Inputs come first and outputs follow. Inputs "A", "B" and output "Q" give
                // "Name(A, B, Q)".
                if (inputVariables.Any() || outputVariables.Any())
                {
                    // Input parameters
                    if (inputVariables.Count > 0)
                    {
                        sb.Append(string.Join(", ", inputVariables.Select(x => x.Name).ToArray()));
                    }

                    // Output parameters
                    if (outputVariables.Count > 0)
                    {
                        // The separator is written whenever outputs exist, so with output "Q" and
                        // no inputs the text is "Name(, Q)".
                        sb.Append(", ");
                        sb.Append(string.Join(", ", outputVariables.Select(x => x.Name).ToArray()));
                    }
                }
                else
                {
                    // An API with no parameters is shown as "Name(<NULL>)".
                    sb.Append($"<NULL>");
                }

                sb.Append(")");

                // The "[API] " prefix is added last, after the parentheses are closed.
                description = $"[API] {sb.ToString()}";
            }

            return description;
        }

        /// <summary>
        /// 判斷是否為有效的 API.
        /// </summary>
        /// <param name="apiName">API 名稱.</param>
        /// <returns>
        ///   <c>true</c> if [is valid API] [the specified API name]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsValidApi(string apiName)
        {
            // Returns false only when the category manager marks the name as FB-only and
            // CanShowFbOnlyApi is off; a missing manager counts as valid.
            if (this.libraryFunction?.ApiCategoryManager?.IsFbOnlyApi(apiName) == true &&
                !this.CanShowFbOnlyApi)
            {
                // FB API
                return false;
            }
            return true;
        }

        /// <summary>
        /// Get description of logic command.
        /// </summary>
        /// <param name="logicCmdName">The logic cmd name.</param>
        private string GetLogicCmdDescription(string logicCmdName)
        {
            string description = string.Empty;

            // Null, empty or whitespace names give an empty description, and any other name gives
            // "[API] name".
            if (!string.IsNullOrWhiteSpace(logicCmdName))
            {
                description = $"[API] {logicCmdName}";
            }
            return description;
        }

        /// <summary>
        /// Get description of function POU.
        /// </summary>
        /// <param name="funcPou">The function POU.</param>
        private string GetFunctionPouDescription(POU funcPou, bool isMethod = false)
        {
            string description = string.Empty;
            if (funcPou != null)
            {
                // Builds the same "Name(inputs, outputs)" text as GetApiDescription, but from the
                // POU's variable worksheet instead of API parameter lists.
                ObservableCollection<Variable> variables = funcPou.PouInterface.GetVarWorkSheet().VariableWorkSheet;

                IEnumerable<Variable> inputVariables = this.GetInputVariables(variables);
                IEnumerable<Variable> outputVariables = this.GetOutputVariables(variables);

                var sb = new System.Text.StringBuilder(funcPou.Name + "(");
                // With no input or output variables the result is "Name(<NULL>)"; with only
                // outputs it begins "Name(, ".
                if (inputVariables.Any() || outputVariables.Any())
                {
                    // Input parameters
                    if (inputVariables.Count() > 0)
                    {
                        sb.Append(string.Join(", ", inputVariables.Select(x => x.Name).ToArray()));
                    }

                    // Output parameters
                    if (outputVariables.Count() > 0)
                    {
                        sb.Append(", ");
                        sb.Append(string.Join(", ", outputVariables.Select(x => x.Name).ToArray()));
                    }
                }
                else
                {
                    sb.Append($"<NULL>");
                }

                sb.Append(")");

                // The isMethod flag chooses the "[Method] " or "[Function] " prefix;
                // AddMethodCompletionData passes true.
                description = isMethod ? $"[Method] {sb.ToString()}" : $"[Function] {sb.ToString()}";
            }

            return description;
        }

        /// <summary>
        /// Gets the input variables.
        /// </summary>
        /// <param name="variables">The variables.</param>
        private IEnumerable<Variable> GetInputVariables(IEnumerable<Variable> variables)
        {
            // A null worksheet gives null rather than an empty sequence; callers that only need
            // names guard with a null-conditional Select.
            if (variables == null)
            {
                return null;
            }

            // VAR_IN_OUT variables count as inputs, so an in-out "X" is listed with the inputs in
            // both the completion data and the description.
            return variables.Where(x =>
               x.VariableClass == VarScope.VAR_INPUT ||
               x.VariableClass == VarScope.VAR_IN_OUT);
        }

        /// <summary>
        /// Gets the output variables.
        /// </summary>
        /// <param name="variables">The variables.</param>
        private IEnumerable<Variable> GetOutputVariables(IEnumerable<Variable> variables)
        {
            if (variables == null)
            {
                return null;
            }

            // Only VAR_OUTPUT counts; in-out variables are already listed with the inputs, so none
            // is shown twice.
            return variables.Where(x => x.VariableClass == VarScope.VAR_OUTPUT);
        }
        #endregion
    }
}
