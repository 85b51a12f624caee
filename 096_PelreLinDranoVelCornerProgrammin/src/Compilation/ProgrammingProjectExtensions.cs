/*
 * Fills the compiler's global tables (ScopeSymbolTableWithNamespace, IecNamespaceTable,
 * IecTaskTable, TagExtensions.IecVarToErrorMessageDic) from a programming project and the
 * libraries it depends on. Each loading pass converts data types, functions, interfaces, function
 * blocks, their methods and, for the project itself, programs into IecType objects and registers
 * them. Only after a pass has registered everything does it run UpdateMemberOfIecType and
 * UpdateOopOfIecType over the collected map. Per the summaries, dependency libraries go in first,
 * then the project's own types, then global variables and tasks. The dependency lists come from
 * one recursive walk that yields each library before its own dependencies, without duplicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Corner;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Base;
using Corner.Model;
using IecInterface = Corner.Model.IecInterface;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility.Error;

namespace PelreLin.DranoVel.CornerProgramming.Compilation
{
    public static class ProgrammingProjectExtensions
    {
        /// <summary>
        /// 展開 depLibs 刪除重複, 順序: 父先 子後
        /// </summary>
        /// <param name="prj"></param>
        /// <param name="depLibs"> 父先 子後 </param>
        public static void AddDepLibElementIntoSymbolTable(this ProgrammingProject prj, IEnumerable<ILibraryObject> depLibs)
        {
            // Maps each source object (a DUT's BaseType, a POU or a method) to its converted
            // IecType. The update pass at the end reads it once every type is already in the
            // symbol table. Dictionary.Add throws on a repeated key, so depLibs must not list the
            // same library twice.
            var tagToIecTypeDic = new Dictionary<object, IecType>();
            #region 展開 depLibs Add 

            foreach (var lib in depLibs)
            {
                // Each entry is expected to be a ProgrammingLibrary; any other type makes the `as`
                // yield null, and reading .Project then throws NullReferenceException.
                ProgrammingProject depTmpPrj = (lib as ProgrammingLibrary).Project;
                // Types registered until the PopNamespace at the end of this iteration fall under
                // this library's namespace.
                IecNamespaceTable.PushNamespace(depTmpPrj.NameSpace);
                IecType iecType;
                #region dut
                foreach (var dut in depTmpPrj.DutManager.DataTypeList)
                {
                    iecType =  dut.ConvertToIecType(prj);
                    // Library types are flagged IsSkipGen here, while
                    // AddDutFcFbProgIntoSymbolTable leaves the project's own types unflagged.
                    iecType.IsSkipGen = true;
                    // Only types with member variables enter the update map; the rest are
                    // registered and need no later update.
                    if (iecType is IIecMemberVariables)
                        tagToIecTypeDic.Add(dut.BaseType, iecType);
                    ScopeSymbolTableWithNamespace<IecType>.Add(iecType);
                }
                #endregion

                #region function
                foreach (var pou in depTmpPrj.PouManager.GetFunctionPouList())
                {
                    iecType =  pou.ConvertToIecPou(depTmpPrj);
                    iecType.IsSkipGen = true;
                    tagToIecTypeDic.Add(pou, iecType);
                    ScopeSymbolTableWithNamespace<IecType>.Add(iecType);
                }
                #endregion

                #region OOP Interface

                foreach (var pou in depTmpPrj.PouManager.GetInterfacePouList())
                {
                    // Each interface method is converted, attached to the interface's Methods and
                    // also put in the map, so it gets its own update pass.
                    IecInterface iecInterface = pou.ConvertToIecPou(prj) as IecInterface;
                    iecInterface.IsSkipGen = true;
                    tagToIecTypeDic.Add(pou, iecInterface);
                    ScopeSymbolTableWithNamespace<IecType>.Add(iecInterface);
                    foreach (var method in pou.MethodManager.MethodList)
                    {
                        IecMethod iecMethod = (IecMethod) method.ConvertToIecPou(prj);
                        iecInterface.Methods.Add(iecMethod);
                        tagToIecTypeDic.Add(method, iecMethod);
                    }
                }
                #endregion

                #region function block
                foreach (var pou in depTmpPrj.PouManager.GetFbPouList())
                {
                    IecFunctionBlock iecFunctionBlock = pou.ConvertToIecPou(depTmpPrj) as IecFunctionBlock;
                    iecFunctionBlock.IsSkipGen = true;
                    tagToIecTypeDic.Add(pou, iecFunctionBlock);
                    ScopeSymbolTableWithNamespace<IecType>.Add(iecFunctionBlock);
                    foreach (var method in pou.MethodManager.MethodList)
                    {
                        IecMethod iecMethod = (IecMethod)method.ConvertToIecPou(prj);
                        iecFunctionBlock.Methods.Add(iecMethod);
                        tagToIecTypeDic.Add(method, iecMethod);
                    }
                }
                #endregion

                IecNamespaceTable.PopNamespace();
            }
            #endregion

            #region 展開 depLibs Using 展開的順序不知道有沒有問題 for 大家
            // Namespaces are imported only after every library's types are registered, in depLibs
            // order.
            foreach (var lib in depLibs)
            {
                IecNamespaceTable.Using(lib.NameSpace);
            }
            #endregion

            #region finish做UpdateMemberOfIecType & UpdateOopOfIecType
            // Runs after all registrations so references between types resolve regardless of which
            // kind or library was loaded first.
            foreach (var kvp in tagToIecTypeDic)
            {
                kvp.UpdateMemberOfIecType();
                kvp.UpdateOopOfIecType();
            }
            #endregion
        }

        /// <summary>
        /// Follows the same steps as AddDepLibElementIntoSymbolTable for the project itself, but in
        /// the current namespace, without IsSkipGen, and with programs added last.
        /// </summary>
        public static void AddDutFcFbProgIntoSymbolTable(this ProgrammingProject prj)
        {
            var tagToIecTypeDic = new Dictionary<object, IecType>();

            #region dut
            foreach (var dut in prj.DutManager.DataTypeList)
            {
                var iecType = dut.ConvertToIecType(prj);
                if (iecType is IIecMemberVariables)
                    tagToIecTypeDic.Add(dut.BaseType, iecType);
                ScopeSymbolTableWithNamespace<IecType>.Add(iecType);
            }
            #endregion

            #region function
            foreach (var pou in prj.PouManager.GetFunctionPouList())
            {
                var iecType = pou.ConvertToIecPou(prj);
                tagToIecTypeDic.Add(pou, iecType);
                ScopeSymbolTableWithNamespace<IecType>.Add(iecType);
            }
            #endregion

            #region OOP Interface

            foreach (var pou in prj.PouManager.GetInterfacePouList())
            {
                IecInterface iecInterface = pou.ConvertToIecPou(prj) as IecInterface;
                tagToIecTypeDic.Add(pou, iecInterface);
                ScopeSymbolTableWithNamespace<IecType>.Add(iecInterface);
                foreach (var method in pou.MethodManager.MethodList)
                {
                    IecMethod iecMethod = (IecMethod) method.ConvertToIecPou(prj);
                    iecInterface.Methods.Add(iecMethod);
                    tagToIecTypeDic.Add(method, iecMethod);
                }
            }
            #endregion

            #region function block
            foreach (var pou in prj.PouManager.GetFbPouList())
            {
                // A POU that does not convert to IecFunctionBlock gives null here, and the null is
                // stored in the map and the symbol table.
                var iecFunctionBlock = pou.ConvertToIecPou(prj) as IecFunctionBlock;
                tagToIecTypeDic.Add(pou, iecFunctionBlock);
                ScopeSymbolTableWithNamespace<IecType>.Add(iecFunctionBlock);
                foreach (var method in pou.MethodManager.MethodList)
                {
                    IecMethod iecMethod = (IecMethod)method.ConvertToIecPou(prj);
                    iecFunctionBlock.Methods.Add(iecMethod);
                    tagToIecTypeDic.Add(method, iecMethod);
                }
            }
            #endregion

            #region program
            foreach (var pou in prj.PouManager.GetProgramPouList())
            {
                var iecType = pou.ConvertToIecPou(prj);
                tagToIecTypeDic.Add(pou, iecType);
                ScopeSymbolTableWithNamespace<IecType>.Add(iecType);
            }
            #endregion

            #region finish做Update
            foreach (var kvp in tagToIecTypeDic)
            {
                kvp.UpdateMemberOfIecType();
                kvp.UpdateOopOfIecType();
            }
            #endregion
        }

        /// <summary>
        /// Pre-order depth-first walk: the action runs on a device before any of its sub-devices,
        /// down to any depth.
        /// </summary>
        private static void TraverseEachDevicesAndDoAction(Device device, Action<Device> action)
        {
            action(device);
            foreach (var subDevice in device.SubDevices)
            {
                TraverseEachDevicesAndDoAction(subDevice, action);
            }
        }
        /// <summary>
        /// 建立上面結構後再做
        /// </summary>
        /// <param name="project"></param>
        /// <param name="devices"></param>
        /// <param name="isEtherCATEnabled"></param>
        public static void AddCurPrjVarTaskIntoSymbolTable(this ProgrammingProject project, List<Device> devices, bool isEtherCATEnabled)
        {
            #region collect device空間
            // Collects the PlcVariableName of every device and nested sub-device, so global
            // variables with those names can be flagged below.
            var devVarNameTable = new HashSet<string>();
            foreach (var device in devices)
            {
                TraverseEachDevicesAndDoAction(device, d => { devVarNameTable.Add(d.PlcVariableName); });
            }
            #endregion
            #region Var
            foreach (var varWs in project.GlobalVarManager.GlobalVarWorkSheetList)
            {
                // CFC sheets are loaded only when EtherCAT is enabled; every other sheet type is
                // always loaded. The foreach is the if's single body.
                if (varWs.Type != GlobalVarSheetType.CFC 
                    || isEtherCATEnabled)
                    foreach (var globalCfcVariable in varWs.VariableWorkSheet)
                {
                    var errorMsg = globalCfcVariable.CreateErrorMessage(varWs, SourceType.GlobalVar);
                    var iecVar = globalCfcVariable.ConvertToIecVar(project, errorMsg);
                    // A global whose name matches a device variable is flagged IsSkipGen. For
                    // example, a device with PlcVariableName "Axis1" and a global named "Axis1"
                    // gives true.
                    iecVar.IsSkipGen = devVarNameTable.Contains(globalCfcVariable.Name);

                    // The error message is stored per IecVar instance for later lookup; adding the
                    // same instance twice would make Dictionary.Add throw.
                    TagExtensions.IecVarToErrorMessageDic.Add(iecVar, errorMsg);
                    ScopeSymbolTableWithNamespace<IecVar>.Add(iecVar);
                }
            }
            #endregion
            #region Task

            foreach (var programmingTaskInstance in project.TaskManager.TaskList)
            {
                // Inactive tasks are neither converted nor added to IecTaskTable.
                if (programmingTaskInstance.Active == true)
                {
                    var iecTask = programmingTaskInstance.ConvertToIecTask();
                    
                    foreach (var pou in programmingTaskInstance.GetAllProgramPouInTask())
                    {
                        // Inactive programs inside an active task get no instance.
                        if (pou.Active == false)
                            continue;
                        // One variable instance per active program is appended in the order
                        // GetAllProgramPouInTask returns them.
                        var varInstace = TagExtensions.CreateIecVar(pou, project);
                        iecTask.ProgInstances.Add(varInstace);
                    }
                    
                    IecTaskTable.Add(iecTask);
                }
            }
            #endregion
           
        }
        /// <summary>
        /// Depth-first walk: each direct dependency is added before its own dependencies, and a
        /// library already present under the comparer keeps its first position. For example, if A
        /// depends on B and C, and B depends on C and D, the walk from A gives B, C, D. Null or
        /// empty DependentLibraries gives an empty list.
        /// </summary>
        private static List<ILibraryObject> GetAllLibsByDependencyResolutionRule(ILibraryObject lib)
        {
            List<ILibraryObject> libs = new List<ILibraryObject>();

            ILibraryObjectEqualityComparer comparer = new ILibraryObjectEqualityComparer();
            if (lib.DependentLibraries != null && lib.DependentLibraries.Libraries.Count > 0)
            {
                foreach (ILibraryObject item in lib.DependentLibraries.Libraries)
                {
                    if (!libs.Contains(item, comparer))
                    {
                        libs.Add(item);
                    }
                    foreach (ILibraryObject subitem in GetAllLibsByDependencyResolutionRule(item))
                    {
                        if (!libs.Contains(subitem, comparer))
                        {
                            libs.Add(subitem);
                        }
                    }
                }
            }
            return libs;
        }
        /// <summary>
        /// 展開自己的lib and pp
        /// order : 父(先) 子(後)
        /// </summary>
        /// <param name="pp"></param>
        /// <returns></returns>
        public static List<ProgrammingProject> GetAllPps(this ProgrammingProject pp)
        {
            var res = new List<ProgrammingProject>();
            // Wraps the project in a temporary ProgrammingLibrary built from its LibraryManager,
            // so its dependencies can be walked like any library's.
            var libs = GetAllLibsByDependencyResolutionRule(new ProgrammingLibrary(new LibraryInformation(), pp, pp.LibraryManager, null));
            foreach (var lib in libs)
            {
                // Entries that are not ProgrammingLibrary are dropped. The root project is
                // appended last, so the list runs from dependencies to the project itself.
                if (lib is ProgrammingLibrary)
                {
                    res.Add((lib as ProgrammingLibrary).Project);
                }
            }

            res.Add(pp);
            return res;
        }
        
        /// <summary>
        /// 展開自己這個 lib and pp所有相依的dep lib
        /// order : 父(先) 子(後)
        /// </summary>
        /// <param name="ppRoot"></param>
        /// <returns></returns>
        public static List<ILibraryObject> GetDepLibsByDependencyResolutionRule(this ProgrammingProject ppRoot)
        {
            List<ILibraryObject> Libs = new List<ILibraryObject>();
            // Same wrapping as in GetAllPps. The root itself is never in the result, only what it
            // depends on.
            ILibraryObject projLibObj = new ProgrammingLibrary(new LibraryInformation(), ppRoot, ppRoot.LibraryManager, null);
            var libs = GetAllLibsByDependencyResolutionRule(projLibObj);
            foreach (var lib in libs)
            {
                #region 設定lib的filePath 如果為空 因為讀取test project失敗
                // A blank path is filled by matching the library's Name against every repository
                // in turn, so a match in a later repository overwrites an earlier one.
                if (string.IsNullOrWhiteSpace(lib.FilePath))
                {
                    foreach (var rep in ((LibraryManager)ppRoot.LibraryManager).LibRepositoryManager.LibraryRepositories)
                    {
                        if (rep.Libraries.Any(x => x.Name == lib.Name))
                        {
                            // FirstOrDefault cannot return null here, because Any has just found a
                            // match in the same repository.
                            lib.FilePath = rep.Libraries.FirstOrDefault(x => x.Name == lib.Name).FilePath;
                        }
                    }
                }
                #endregion

                #region 只取存在地的
                // Libraries that still have no path after the lookup are left out. A path of only
                // whitespace that matched no repository passes this check and is kept.
                if (!string.IsNullOrEmpty(lib.FilePath))
                {
                    Libs.Add(lib);
                }
                #endregion
            }

            // Keeps the dependency order of the walk, minus the libraries dropped above.
            return Libs;
        }
      
    }
}
