/*
 * Builds a VariableTableView and configures the VariableTableViewModel that the view already holds
 * as its DataContext, for one of two cases. The first overload targets a global variable worksheet
 * and picks the array base types and the variable cap from the worksheet's subtype. The second
 * targets one POU's variables and picks function, function block or program settings from the POU
 * type and an optional owner type. Both read the view model from the new view, set its
 * collaborators and option lists, assign it back as DataContext and return the view, so each call
 * yields an independent view.
 */
using System.Collections.Generic;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Checker.Tag;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Programming.Project.Function.Allocation;
using PelreLin.DranoVel.Programming.Project.Function.Notify;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Tag.Parser;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using PelreLin.DranoVel.Programming.Address.Usage;
using PelreLin.DranoVel.Programming.Address.View;

namespace PelreLin.DranoVel.VariableTable
{
    public static class VariableTableViewFactory
    {
        /// <summary>
        /// Creates a table for a global variable worksheet. globalVarManager, pouManager,
        /// dutManager and variableOptionManager are dereferenced here, so a null in any of them
        /// throws.
        /// </summary>
        public static VariableTableView Create(bool isLibraryProject, IVariableOptionManager variableOptionManager, VarWorkSheet currentVarWorkSheet, GlobalVarManager globalVarManager, PouManager pouManager, DutManager dutManager, AddressManager addressManager, VarTypeChecker varTypeChecker,
                                                        VariableReader variableReader, KeyWordManager keyWordManager, DeviceInfoObject deviceInfoObject, ICsvImportManager csvImportManager,IImportSearchTagManager importSearchTagManager, ProjectNotifyCenter projectNotifyCenter,VarTypeParser varTypeParser, ILibraryManager programmingLibraryManager, ProgrammingProject project, List<AllocationUnit> allocationUnitList,
                                                        AddressUsageManager addressUsageManager, VarAddressManager varAddressManager, VarSubCmtManager varSubCmtManager)
        {
            VariableTableView view = new VariableTableView();
            // The view model comes from the view's own DataContext. If it is not a
            // VariableTableViewModel, `as` yields null and the next assignment throws
            // NullReferenceException.
            VariableTableViewModel viewmodel = view.DataContext as VariableTableViewModel;
            // The `as` cast gives null when the library manager is some other ILibraryManager
            // implementation, so the property can end up null without an error.
            viewmodel.ProgrammingLibraryManager = programmingLibraryManager as ProgrammingLibraryManager;
            viewmodel.CsvImportManager = csvImportManager;
            viewmodel.ImportSearchTagManager = importSearchTagManager;
            viewmodel.GlobalVarManager = globalVarManager;
            viewmodel.PouManager = pouManager;
            viewmodel.DutManager = dutManager;
            // Binds the duplicate-name check to the global variable manager, so names are checked
            // against global variables. The POU overload binds it to the POU instead.
            viewmodel.CheckNameDuplicated = globalVarManager.CheckNameDuplicated;
            viewmodel.AddressManager = addressManager;
            viewmodel.VarAddressManager = varAddressManager;
            viewmodel.VarSubCmtManager = varSubCmtManager;
            viewmodel.IsLibraryProject = isLibraryProject;
            viewmodel.VariableOptionManager = variableOptionManager;


            // The type tests run in this order and the first match wins. Any worksheet that
            // matches none of them gets the plain global list.
            if (currentVarWorkSheet is EipGlobalVarWorkSheet)
                viewmodel.ArrayBaseTypeList = variableOptionManager.GetEipArrayBaseTypeList;
            else if (currentVarWorkSheet is OpcuaGlobalVarWorkSheet)
                viewmodel.ArrayBaseTypeList = variableOptionManager.GetOpcuaArrayBaseTypeList;
            else if (currentVarWorkSheet is CGlobalVarWorkSheet)
                viewmodel.ArrayBaseTypeList = variableOptionManager.GetCArrayBaseTypeList;
            else
                viewmodel.ArrayBaseTypeList = variableOptionManager.GetGlobalArrayBaseTypeList;

            // Scope and qualifier lists are the global ones for every worksheet subtype. Only the
            // array base type list varies.
            viewmodel.VarScopeList = variableOptionManager.GetGlobalVarScopeList;
            viewmodel.VarQualifierList = variableOptionManager.GetGlobalVarQualifierList;
            viewmodel.AllowSorting = true;
            // GetFbPouList is called once here, at creation time.
            viewmodel.GetFbPouList = pouManager.GetFbPouList();

            viewmodel.GetDataTypeList = dutManager.DataTypeList;
            viewmodel.Project = project;

            // Each view gets its own search function and name checker, both built over the given
            // project.
            viewmodel.VarSearchFunction = new Programming.Project.Function.VarSearchFunction(project);
            viewmodel.KeyWordManager = keyWordManager;


            viewmodel.VarTypeChecker = varTypeChecker;
            viewmodel.VarTypeParser = varTypeParser;
            viewmodel.VarNameChecker = new VarNameChecker(project);

            viewmodel.VariableReader = variableReader;

            // OPC UA worksheets take their variable cap from the option manager. Every other
            // global worksheet gets the fixed 32767.
            if (currentVarWorkSheet is OpcuaGlobalVarWorkSheet)
                viewmodel.CheckVariablesUpperLimit = variableOptionManager.OpcuaTagCountLimit;
            else
                viewmodel.CheckVariablesUpperLimit = 32767;

            viewmodel.CommentMaxLength = variableOptionManager.CommentMaxLength;

            viewmodel.VariableDeviceInfoObject = deviceInfoObject;
            viewmodel.ProjectNotifyCenter = projectNotifyCenter;

            viewmodel.CurrentVarWorkSheet = currentVarWorkSheet;
            viewmodel.AllocationUnitList = allocationUnitList;
            viewmodel.AddressUsageManager = addressUsageManager;
            // Assigns back the same instance that was read from DataContext at the start.
            view.DataContext = viewmodel;

            return view;
        }

        /// <summary>
        /// Creates a table for the variables of one POU. ownerType is only consulted when the POU
        /// is neither a function nor a function block, so it defaults to null.
        /// </summary>
        public static VariableTableView Create(bool isLibraryProject, IVariableOptionManager variableOptionManager, PouManager pouManager, DutManager dutManager, AddressManager addressManager, POU pou, VarTypeChecker varTypeChecker,
                                               VariableReader variableReader, KeyWordManager keyWordManager, DeviceInfoObject deviceInfoObject, GlobalVarManager globalVarManager,
                                               ICsvImportManager csvImportManager, ProjectNotifyCenter projectNotifyCenter, VarTypeParser varTypeParser, ILibraryManager programmingLibraryManager, ProgrammingProject project, List<AllocationUnit> allocationUnitList, VarAddressManager varAddressManager, VarSubCmtManager varSubCmtManager,
                                               PouType? ownerType = null)
        {
            VariableTableView view = new VariableTableView();
            VariableTableViewModel viewmodel = view.DataContext as VariableTableViewModel;
            viewmodel.ProgrammingLibraryManager = programmingLibraryManager as ProgrammingLibraryManager;
            viewmodel.CsvImportManager = csvImportManager;
            viewmodel.GlobalVarManager = globalVarManager;
            viewmodel.PouManager = pouManager;
            viewmodel.DutManager = dutManager;
            // Duplicate names are checked against this POU's own variables rather than the global
            // set.
            viewmodel.CheckNameDuplicated = pou.CheckVarNameDuplicated;
            viewmodel.AddressManager = addressManager;

            viewmodel.IsLibraryProject = isLibraryProject;
            viewmodel.VariableOptionManager = variableOptionManager;

            viewmodel.GetFbPouList = pouManager.GetFbPouList();
            viewmodel.GetDataTypeList = dutManager.DataTypeList;
            viewmodel.Project = project;
            viewmodel.VarSearchFunction = new Programming.Project.Function.VarSearchFunction(project);
            viewmodel.KeyWordManager = keyWordManager;


            viewmodel.VarTypeChecker = varTypeChecker;
            viewmodel.VarTypeParser = varTypeParser;
            viewmodel.VarNameChecker = new VarNameChecker(project);

            viewmodel.VariableReader = variableReader;

            // POU variable tables use a fixed cap of 4096, whatever the POU type.
            viewmodel.CheckVariablesUpperLimit = 4096;
            
            viewmodel.CommentMaxLength = variableOptionManager.CommentMaxLength;

            // IsSFC is true only when the POU's code language is SFC.
            viewmodel.IsSFC = pou.CodeLanguage == Programming.Utility.Language.ProgrammingLanguage.SFC;
            viewmodel.GetPOU = pou;

            viewmodel.VariableDeviceInfoObject = deviceInfoObject;
            viewmodel.AllocationUnitList = allocationUnitList;
            viewmodel.VarAddressManager = varAddressManager;
            viewmodel.VarSubCmtManager = varSubCmtManager;

            // FUNCTION and BasicFunction share the function lists, and FUNCTION_BLOCK gets the FB
            // lists. Every other POU type is decided by ownerType below. IsFB and IsFunction are
            // set in every branch, so they always match the chosen lists.
            if (pou.PouType == PouType.FUNCTION || pou.PouType == PouType.BasicFunction)
            {
                viewmodel.IsFB = false;
                viewmodel.IsFunction = true;
                viewmodel.ArrayBaseTypeList = variableOptionManager.GetFuncArrayBaseTypeList;
                viewmodel.VarScopeList = variableOptionManager.GetFuncVarScopeList;
                viewmodel.VarQualifierList = variableOptionManager.GetFuncVarQualifierList;
            }
            else if (pou.PouType == PouType.FUNCTION_BLOCK)
            {
                viewmodel.IsFB = true;
                viewmodel.IsFunction = false;
                viewmodel.ArrayBaseTypeList = variableOptionManager.GetFbArrayBaseTypeList;
                viewmodel.VarScopeList = variableOptionManager.GetFbVarScopeList;
                viewmodel.VarQualifierList = variableOptionManager.GetFbVarQualifierList;
            }
            else
            {
                // A POU that is not itself a function or FB but whose ownerType is FUNCTION_BLOCK
                // is set up with FB settings. For example, a PROGRAM with ownerType FUNCTION_BLOCK
                // gets IsFB true and the FB scope list. A null or any other ownerType falls
                // through to the program settings.
                if (ownerType != null && ownerType == PouType.FUNCTION_BLOCK)
                {
                    viewmodel.IsFB = true;
                    viewmodel.IsFunction = false;
                    viewmodel.ArrayBaseTypeList = variableOptionManager.GetFbArrayBaseTypeList;
                    viewmodel.VarScopeList = variableOptionManager.GetFbVarScopeList;
                    viewmodel.VarQualifierList = variableOptionManager.GetFbVarQualifierList;
                }
                else
                {
                    viewmodel.IsFB = false;
                    viewmodel.IsFunction = false;
                    // Sorting is turned on only in this program branch. The function and FB
                    // branches leave AllowSorting at whatever value the view model already has.
                    viewmodel.AllowSorting = true;
                    viewmodel.ArrayBaseTypeList = variableOptionManager.GetProgArrayBaseTypeList;
                    viewmodel.VarScopeList = variableOptionManager.GetProgVarScopeList;
                    viewmodel.VarQualifierList = variableOptionManager.GetProgVarQualifierList;
                }
            }

            viewmodel.ProjectNotifyCenter = projectNotifyCenter;
            // The worksheet comes from the POU itself rather than from a parameter, so the table
            // edits that POU's own variable sheet.
            viewmodel.CurrentVarWorkSheet = pou.GetVarWorkSheet();
            view.DataContext = viewmodel;

            return view;
        }
    }
}
