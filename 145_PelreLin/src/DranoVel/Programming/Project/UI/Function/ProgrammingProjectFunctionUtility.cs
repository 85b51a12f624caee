/*
 * Searches a programming project for find-or-replace hits and attaches an editor-opening action to
 * each hit. Each FindReplaceAll method reads one kind of content from the project (POUs, global
 * variable worksheets, data types, C resources). It calls FindAll or ReplaceAll on each item with
 * the shared IFindReplaceInfo, passes every hit through
 * PaddingDoubleClickAtProgrammingFindResultInfo, and collects the hits into a new list. The info
 * object is shared state. FindReplaceAllPou appends FB and function names to its
 * ProgrammingLookAtInfo without clearing them, while RefreshFindReplaceInfo starts with ResetNames
 * and refills those lists from regex matches.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;

using PelreLin.DranoVel.Programming.Library.Api;
using PelreLin.DranoVel.Programming.Library.Function;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;

namespace PelreLin.DranoVel.Programming.Project.UI.Function
{
    /// <summary>
    /// Provides utility methods for Programming Project searching, replacing,
    /// and navigating double-click operations across POUs, Data Types, etc.
    /// </summary>
    public class ProgrammingProjectFunctionUtility
    {
        /// <summary>
        /// Finds and optionally replaces information across all POUs (programs, FBs with their methods, functions, interfaces).
        /// </summary>
        /// <param name="info">Search and replace parameters.</param>
        /// <param name="projectFunction">Project-level functional module.</param>
        /// <param name="deviceName">Current device name.</param>
        /// <param name="replaceAll">Whether to execute a replace all pass.</param>
        /// <returns>List of search results.</returns>
        public static IEnumerable<ProgrammingFindResultInfo> FindReplaceAllPou(
            IFindReplaceInfo info, 
            ProgrammingProjectFunction projectFunction, 
            string deviceName, 
            bool replaceAll = false)
        {
            // Hits from all four POU kinds go into this single list, in the order programs, FBs
            // (each followed by its methods), functions, interfaces.
            var results = new List<ProgrammingFindResultInfo>();

            ProgrammingProject progProject = projectFunction?.ProgrammingProject;
            // A missing project yields an empty list rather than null, so callers can enumerate
            // the result without a null check.
            if (progProject == null)
            {
                return results;
            }

            // Each of these four lists is null when PouManager is null, and every section below
            // checks its list before looping.
            ObservableCollection<POU> programList = progProject.PouManager?.GetProgramPouList();
            ObservableCollection<POU> fbList = progProject.PouManager?.GetFbPouList();
            ObservableCollection<POU> functionList = progProject.PouManager?.GetFunctionPouList();
            ObservableCollection<POU> interfaceList = progProject.PouManager?.GetInterfacePouList();

            // 1. Search within Programs
            if (programList != null && programList.Any())
            {
                foreach (var pou in programList)
                {
                    // A POU with any of IsDeltaLib, ForeverLock or IsHidden set is neither
                    // searched nor replaced.
                    if (pou.IsDeltaLib || pou.ForeverLock || pou.IsHidden)
                        continue;

                    // Local variable infos are refreshed for this POU before it is searched, and
                    // only when a look-at mode is active.
                    if (info.ProgrammingLookAtMode != ProgrammingLookAtMode.None)
                    {
                        projectFunction?.ProgrammingProject?.UpdateLocalVarInfos(info, pou);
                    }

                    // The replaceAll flag picks ReplaceAll or FindAll. OfType keeps only
                    // ProgrammingFindResultInfo items, and the null-conditional turns a null
                    // return into null, which the check below skips.
                    IEnumerable<ProgrammingFindResultInfo> findResultInfo = replaceAll
                        ? pou.ReplaceAll(info)?.OfType<ProgrammingFindResultInfo>()
                        : pou.FindAll(info)?.OfType<ProgrammingFindResultInfo>();

                    if (findResultInfo != null && findResultInfo.Any())
                    {
                        foreach (var item in findResultInfo)
                        {
                            // Each hit gets its double-click action here, before it is added to
                            // the results.
                            PaddingDoubleClickAtProgrammingFindResultInfo(item, projectFunction);
                        }
                        results.AddRange(findResultInfo);
                    }
                }
            }

            // 2. Search within Function Blocks (including their methods)
            if (fbList != null && fbList.Any())
            {
                // Every FB name is appended, including FBs skipped below for their flags, and no
                // regex filter is applied. Names accumulate across calls until ResetNames runs.
                info.ProgrammingLookAtInfo.FBNames.AddRange(fbList?.Select(x => x.Name));
                foreach (var fb in fbList)
                {
                    // Because this continue comes before the method loop, the methods of a skipped
                    // FB are not searched either.
                    if (fb.IsDeltaLib || fb.ForeverLock || fb.IsHidden)
                        continue;

                    if (info.ProgrammingLookAtMode != ProgrammingLookAtMode.None)
                    {
                        projectFunction?.ProgrammingProject?.UpdateLocalVarInfos(info, fb);
                    }

                    // Find in FB core
                    IEnumerable<ProgrammingFindResultInfo> findResultInfo = replaceAll
                        ? fb.ReplaceAll(info)?.OfType<ProgrammingFindResultInfo>()
                        : fb.FindAll(info)?.OfType<ProgrammingFindResultInfo>();

                    if (findResultInfo != null && findResultInfo.Any())
                    {
                        foreach (var item in findResultInfo)
                        {
                            PaddingDoubleClickAtProgrammingFindResultInfo(item, projectFunction);
                        }
                        results.AddRange(findResultInfo);
                    }

                    // Find inside FB Methods
                    if (fb.MethodManager?.MethodList?.Any() == true)
                    {
                        // Methods are searched right after their FB's own body, so an FB's method
                        // hits follow its core hits in the list. Methods are not checked for the
                        // IsDeltaLib, ForeverLock or IsHidden flags.
                        foreach (var method in fb.MethodManager.MethodList)
                        {
                            findResultInfo = replaceAll
                                ? method.ReplaceAll(info)?.OfType<ProgrammingFindResultInfo>()
                                : method.FindAll(info)?.OfType<ProgrammingFindResultInfo>();

                            if (findResultInfo != null && findResultInfo.Any())
                            {
                                foreach (var item in findResultInfo)
                                {
                                    PaddingDoubleClickAtProgrammingFindResultInfo(item, projectFunction);
                                }
                                results.AddRange(findResultInfo);
                            }
                        }
                    }
                }
            }

            // 3. Search within Functions
            if (functionList != null && functionList.Any())
            {
                // All function names are appended the same way as the FB names, unfiltered and
                // before the flag check.
                info.ProgrammingLookAtInfo.FunctionNames.AddRange(functionList?.Select(x => x.Name));
                foreach (var func in functionList)
                {
                    if (func.IsDeltaLib || func.ForeverLock || func.IsHidden)
                        continue;

                    if (info.ProgrammingLookAtMode != ProgrammingLookAtMode.None)
                    {
                        projectFunction?.ProgrammingProject?.UpdateLocalVarInfos(info, func);
                    }

                    IEnumerable<ProgrammingFindResultInfo> findResultInfo = replaceAll
                        ? func.ReplaceAll(info)?.OfType<ProgrammingFindResultInfo>()
                        : func.FindAll(info)?.OfType<ProgrammingFindResultInfo>();

                    if (findResultInfo != null && findResultInfo.Any())
                    {
                        foreach (var item in findResultInfo)
                        {
                            PaddingDoubleClickAtProgrammingFindResultInfo(item, projectFunction);
                        }
                        results.AddRange(findResultInfo);
                    }
                }
            }

            // 4. Search within Interfaces
            if (interfaceList != null && interfaceList.Any())
            {
                // Interfaces follow the same skip-and-search pattern, but no interface names are
                // added to the look-at lists.
                foreach (var interfacePou in interfaceList)
                {
                    if (interfacePou.IsDeltaLib || interfacePou.ForeverLock || interfacePou.IsHidden)
                        continue;

                    if (info.ProgrammingLookAtMode != ProgrammingLookAtMode.None)
                    {
                        projectFunction?.ProgrammingProject?.UpdateLocalVarInfos(info, interfacePou);
                    }

                    IEnumerable<ProgrammingFindResultInfo> findResultInfo = replaceAll
                        ? interfacePou.ReplaceAll(info)?.OfType<ProgrammingFindResultInfo>()
                        : interfacePou.FindAll(info)?.OfType<ProgrammingFindResultInfo>();

                    if (findResultInfo != null && findResultInfo.Any())
                    {
                        foreach (var item in findResultInfo)
                        {
                            PaddingDoubleClickAtProgrammingFindResultInfo(item, projectFunction);
                        }
                        results.AddRange(findResultInfo);
                    }
                }
            }

            // Remove POU-level entries of Structured Text function blocks
            filterInValidResult(results, fbList, info.ProgrammingLookAtMode);

            // The returned list has already had the ST function-block POU entries removed.
            return results;
        }

        /// <summary>
        /// Removes POU-level entries of function blocks written in Structured Text from the results.
        /// </summary>
        /// <param name="result">Resulting findings collected.</param>
        /// <param name="pouList">List of POUs scanned.</param>
        /// <param name="mode">Look-at mode of current search configurations.</param>
        private static void filterInValidResult(List<ProgrammingFindResultInfo> result, ObservableCollection<POU> pouList, ProgrammingLookAtMode mode)
        {
            // Matches are gathered first and removed afterwards, because removing from result
            // while a foreach is walking it would throw InvalidOperationException.
            var removeList = new List<ProgrammingFindResultInfo>();
            foreach (var pou in pouList)
            {
                // Only FBs whose CodeLanguage is ST are considered. FBs in other languages keep
                // their POU-level entries.
                if (pou.CodeLanguage == PelreLin.DranoVel.Programming.Utility.Language.ProgrammingLanguage.ST)
                {
                    foreach (var findInfo in result)
                    {
                        // An entry is dropped only when TypeName equals the FB's FullName exactly
                        // and ElementType is POU. For example, a hit with that TypeName but a
                        // different ElementType stays in the results.
                        if (findInfo.TypeName == pou.FullName && findInfo.ElementType == ElementType.POU)
                        {
                            removeList.Add(findInfo);
                        }
                    }
                }
            }

            if (removeList.Count > 0)
            {
                foreach (var item in removeList)
                {
                    // List.Remove removes the first element equal to item, which for each entry
                    // here is the one collected above.
                    result.Remove(item);
                }
            }
        }

        /// <summary>
        /// Finds and optionally replaces information across all global variables worksheets.
        /// </summary>
        /// <param name="info">Search settings.</param>
        /// <param name="projectFunction">Project data manager.</param>
        /// <param name="deviceName">Target device name.</param>
        /// <param name="replaceAll">Whether this search is a replace operation.</param>
        /// <returns>Search hits list.</returns>
        public static IEnumerable<ProgrammingFindResultInfo> FindReplaceAllGlobalVarWorkSheet(
            IFindReplaceInfo info, 
            ProgrammingProjectFunction projectFunction, 
            string deviceName, 
            bool replaceAll = false)
        {
            var results = new List<ProgrammingFindResultInfo>();

            ProgrammingProject progProject = projectFunction?.ProgrammingProject;
            if (progProject == null)
            {
                return results;
            }

            // Worksheets are not filtered by any lock or hidden flag, so every worksheet in the
            // list is searched.
            ObservableCollection<GlobalVarWorkSheet> globalVarList = progProject.GlobalVarManager?.GlobalVarWorkSheetList;
            if (globalVarList != null && globalVarList.Any())
            {
                foreach (GlobalVarWorkSheet varWorks in globalVarList)
                {
                    // The replaceAll switch and OfType filtering work the same way as for POUs.
                    IEnumerable<ProgrammingFindResultInfo> findResultInfo = replaceAll 
                        ? varWorks.ReplaceAll(info)?.OfType<ProgrammingFindResultInfo>() 
                        : varWorks.FindAll(info)?.OfType<ProgrammingFindResultInfo>();

                    if (findResultInfo != null && findResultInfo.Any())
                    {
                        foreach (var item in findResultInfo)
                        {
                            // Global variable hits go through the same double-click wiring as POU
                            // hits.
                            PaddingDoubleClickAtProgrammingFindResultInfo(item, projectFunction);
                        }
                        results.AddRange(findResultInfo);
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Finds and optionally replaces information across all data types (DUTs).
        /// </summary>
        public static IEnumerable<ProgrammingFindResultInfo> FindReplaceAllDut(
            IFindReplaceInfo info,
            ProgrammingProjectFunction projectFunction,
            string deviceName,
            bool replaceAll = false)
        {
            var results = new List<ProgrammingFindResultInfo>();

            ProgrammingProject progProject = projectFunction?.ProgrammingProject;
            if (progProject == null)
            {
                return results;
            }

            // System-default, IsDeltaLib and hidden data types are excluded. The Where is lazy, so
            // Any and foreach each re-run the filter.
            IEnumerable<DataType> dataTypes = progProject.DutManager?.DataTypeList?
                .Where(x => !x.IsSystemDefault && !x.IsDeltaLib && !x.IsHidden);

            if (dataTypes != null && dataTypes.Any())
            {
                foreach (DataType dataType in dataTypes)
                {
                    // The results are used without OfType because they are already typed as
                    // ProgrammingFindResultInfo.
                    IEnumerable<ProgrammingFindResultInfo> findResultInfo = replaceAll
                        ? dataType.ReplaceAll(info)
                        : dataType.FindAll(info);

                    // A null or empty result from a data type contributes nothing.
                    if (findResultInfo != null && findResultInfo.Any())
                    {
                        foreach (var item in findResultInfo)
                        {
                            PaddingDoubleClickAtProgrammingFindResultInfo(item, projectFunction);
                        }
                        results.AddRange(findResultInfo);
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Finds and optionally replaces information across all C language resources (CResource).
        /// </summary>
        public static IEnumerable<ProgrammingFindResultInfo> FindReplaceAllCResource(
            IFindReplaceInfo info,
            ProgrammingProjectFunction projectFunction,
            string deviceName,
            bool replaceAll = false)
        {
            var results = new List<ProgrammingFindResultInfo>();

            ProgrammingProject progProject = projectFunction?.ProgrammingProject;
            if (progProject == null)
            {
                return results;
            }

            // C resources are stored as POU objects and are searched without any flag filtering.
            ObservableCollection<POU> cResources = progProject.CLangResourceManager?.CResourceList;
            if (cResources != null && cResources.Any())
            {
                foreach (POU cResource in cResources)
                {
                    // C resource hits follow the same replace-or-find and OfType pattern as the
                    // other sections.
                    IEnumerable<ProgrammingFindResultInfo> findResultInfo = replaceAll
                        ? cResource.ReplaceAll(info)?.OfType<ProgrammingFindResultInfo>()
                        : cResource.FindAll(info)?.OfType<ProgrammingFindResultInfo>();

                    if (findResultInfo != null && findResultInfo.Any())
                    {
                        foreach (var item in findResultInfo)
                        {
                            PaddingDoubleClickAtProgrammingFindResultInfo(item, projectFunction);
                        }
                        results.AddRange(findResultInfo);
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Sets the double-click behavior inside search results, navigating to target editor instances or utilities.
        /// </summary>
        /// <param name="findResultInfo">Result item containing location hints.</param>
        /// <param name="projectFunction">Project manager providing functional handles.</param>
        public static void PaddingDoubleClickAtProgrammingFindResultInfo(ProgrammingFindResultInfo findResultInfo, ProgrammingProjectFunction projectFunction)
        {
            // If the hit or its ProgramLocation is null, or the project is null, the method
            // returns and leaves OnDoubleClick as it was.
            ProgramLocation location = findResultInfo?.ProgramLocation;
            if (location == null || projectFunction == null)
            {
                return;
            }

            // POU and global variable worksheet hits are both resolved here. The code tries a POU
            // name, then a POU global id, then a C resource name, and stops at the first one that
            // succeeds. If none succeeds, no action is set.
            if (findResultInfo.ProgrammingViewManagerType == ProgrammingViewManagerType.POU ||
                findResultInfo.ProgrammingViewManagerType == ProgrammingViewManagerType.GlobalVarWorkSheet)
            {
                POU targetPou = null;

                // 1. Try direct name check
                if (projectFunction.ProgrammingProject?.IsPouExist(findResultInfo.ProgramLocation.SourceName) == true)
                {
                    // The lambda captures location and projectFunction, so the view manager is
                    // looked up at click time. A null PouViewManager at that point makes the click
                    // do nothing.
                    findResultInfo.OnDoubleClick = () =>
                    {
                        projectFunction.PouViewManager?.OpenEditorAtProgramLocation(location);
                    };
                    return;
                }
                
                // 2. Try mapping global ID
                if (projectFunction.ProgrammingProject?.TryGetPouByGlobalId(findResultInfo.ProgramLocation.SourceGlobalId, out targetPou) == true)
                {
                    // targetPou is only the out parameter of the existence test. The action opens
                    // the editor from location, exactly as in the name branch.
                    findResultInfo.OnDoubleClick = () =>
                    {
                        projectFunction.PouViewManager?.OpenEditorAtProgramLocation(location);
                    };
                    return;
                }

                // 3. Check C Language resource
                if (projectFunction.ProgrammingProject?.CLangResourceManager?.IsCResourceExist(findResultInfo.ProgramLocation.SourceName) == true)
                {
                    // Names found among C resources open in the C resource editor instead of the
                    // POU editor.
                    findResultInfo.OnDoubleClick = () =>
                    {
                        projectFunction.CResourceViewManager?.OpenEditorAtProgramLocation(location);
                    };
                    return;
                }
            }
            else if (findResultInfo.ProgrammingViewManagerType == ProgrammingViewManagerType.GlobalVarWorkSheet)
            {
                findResultInfo.OnDoubleClick = () =>
                {
                    projectFunction.GlobalVarViewManager?.OnGlobalVarEditorByName(location);
                };
            }
            else if (findResultInfo.ProgrammingViewManagerType == ProgrammingViewManagerType.DUT)
            {
                // DUT hits open through the data type view manager at the stored location.
                findResultInfo.OnDoubleClick = () =>
                {
                    projectFunction.DutViewManager?.OpenEditorAtProgramLocation(location);
                };
            }
            else if (findResultInfo.ProgrammingViewManagerType == ProgrammingViewManagerType.SfcElement)
            {
                // SFC element hits open through their own view manager.
                findResultInfo.OnDoubleClick = () =>
                {
                    projectFunction.SfcElementViewManager?.OpenEditorAtProgramLocation(location);
                };
            }
            else if (findResultInfo.ProgrammingViewManagerType == ProgrammingViewManagerType.Method)
            {
                // Method hits open in the method editor. Hits with any other view manager type get
                // no double-click action.
                findResultInfo.OnDoubleClick = () =>
                {
                    projectFunction.MethodViewManager?.OpenEditorAtProgramLocation(location);
                };
            }
        }

        /// <summary>
        /// Refreshes the look-at name lists of the search settings from the project's APIs, compare commands, FBs, functions and global variables.
        /// </summary>
        /// <param name="projectFunction">Project manager providing handles.</param>
        /// <param name="libraryFunction">Library manager providing handles.</param>
        /// <param name="info">Search working configuration.</param>
        public static void RefreshFindReplaceInfo(ProgrammingProjectFunction projectFunction, LibraryFunction libraryFunction, IFindReplaceInfo info)
        {
            // Clearing the lists first means each refresh replaces the earlier names, including
            // those appended by FindReplaceAllPou.
            info.ProgrammingLookAtInfo.ResetNames();

            IEnumerable<ProgrammingApi> apiList = null;
            HashSet<string> compareCommandList = null;
            IEnumerable<POU> fbList = null;
            IEnumerable<POU> functionList = null;
            IEnumerable<GlobalVarWorkSheet> globalVarList = null;

            // The same regex filters every source below, so only names matching the current search
            // pattern are kept.
            Regex searchItem = StringMatch.GetRegEx(info, false);

            // With look-at mode None, every source stays null, and the name lists are left empty
            // after the reset.
            if (info.ProgrammingLookAtMode != ProgrammingLookAtMode.None)
            {
                // Any missing manager along the chain leaves its source null, and that source is
                // then skipped.
                apiList = projectFunction?.ApiLibraryManager?.ApiList;
                compareCommandList = libraryFunction?.CompareCommandManager?.GetCompareCommandNameList();
                fbList = projectFunction?.ProgrammingProject?.PouManager?.GetFbPouList();
                functionList = projectFunction?.ProgrammingProject?.PouManager?.GetFunctionPouList();
                globalVarList = projectFunction?.ProgrammingProject?.GlobalVarManager?.GlobalVarWorkSheetList;
            }

            if (apiList != null && apiList.Any())
            {
                // Regex.Match succeeds on a match anywhere in the name unless the pattern itself
                // is anchored.
                info.ProgrammingLookAtInfo.APINames.AddRange(
                    apiList?.Where(x => searchItem.Match(x.Name).Success).Select(x => x.Name));
            }

            if (compareCommandList != null && compareCommandList.Any())
            {
                // The compare command names are already strings, so ToString returns each name
                // unchanged.
                info.ProgrammingLookAtInfo.LogicalCompareAPINames.AddRange(
                    compareCommandList?.Where(x => searchItem.Match(x.ToString()).Success).Select(x => x.ToString()));
            }

            if (fbList != null && fbList.Any())
            {
                // Unlike the FB list built in FindReplaceAllPou, this one keeps only regex matches
                // and ignores the lock and hidden flags.
                info.ProgrammingLookAtInfo.FBNames.AddRange(
                    fbList?.Where(x => searchItem.Match(x.Name).Success).Select(x => x.Name));
            }

            if (functionList != null && functionList.Any())
            {
                // Function names are filtered by the regex in the same way.
                info.ProgrammingLookAtInfo.FunctionNames.AddRange(
                    functionList?.Where(x => searchItem.Match(x.Name).Success).Select(x => x.Name));
            }

            if (globalVarList != null && globalVarList.Any())
            {
                // Every variable in every worksheet is checked, both as a plain global variable
                // and as a possible FB instance.
                foreach (GlobalVarWorkSheet varWorksheet in globalVarList)
                {
                    foreach (Variable varTable in varWorksheet.VariableWorkSheet)
                    {
                        if (searchItem.Match(varTable.Name).Success)
                        {
                            // A variable whose name matches the regex is recorded as a global
                            // variable name.
                            info.ProgrammingLookAtInfo.GlobalVariableNames.Add(varTable.Name);
                        }

                        // A variable counts as an FB instance when its type is a DerivedType whose
                        // name matches an FB name, compared case-insensitively with the invariant
                        // culture.
                        if (varTable.DataType is PelreLin.DranoVel.Tag.Type.DerivedType derivedType)
                        {
                            string typeName = derivedType.Name;
                            if (fbList != null && fbList.Any(x => x.Name.Equals(typeName, StringComparison.InvariantCultureIgnoreCase)))
                            {
                                if (searchItem.Match(varTable.Name).Success)
                                {
                                    // For example, variable m1 of type motor, with an FB named
                                    // Motor in the project, is added here if m1 matches the regex.
                                    // In that case it also appears in GlobalVariableNames.
                                    info.ProgrammingLookAtInfo.GlobalFbInstanceNames.Add(varTable.Name);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
