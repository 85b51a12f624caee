/*
 * Builds the dialog for adding a variable to a POU or to a global variable worksheet, then wraps
 * it in a popup window. Create fills the view's model from the managers passed in and picks scope,
 * qualifier and array base type lists by the POU's kind. It builds a blank variable model and
 * lists the POU plus every global worksheet outside the hardware table names as targets.
 * CreateDXWindow expects a view whose DataContext is an AddSymbolViewModel, as Create returns, and
 * ties closing and key handling to that model.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Checker.Tag;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Tag.Parser;

namespace PelreLin.DranoVel.VariableTable
{
    public static class AddSymbolViewFactory
    {
        /// <summary>
        /// Worksheet names that CanAddUserDefinedVariable rejects. List&lt;string&gt;.Contains uses
        /// default string equality, so a name must match exactly, including case.
        /// </summary>
        private static readonly List<string> hardwareTableNames = new List<string>() {"CANopen_Tag_Table",
                                                                                      "EtherCAT_Tag_Table",
                                                                                      "HwConfig_Tag_Table",
                                                                                      "Motion_Tag_Table",
                                                                                      "ECAM_Tag_Table"};

        private static NotifyCollectionChangedEventHandler globalVarWorkSheetList_CollectionChangedHandler;
        /// <summary>
        /// pou, pouManager, dutManager, globalVarManager and variableOptionManager are
        /// dereferenced, so they must not be null. varTypeChecker and varTypeParser may be null.
        /// ownerType only matters when pou is neither a function nor a function block.
        /// </summary>
        public static AddSymbolView Create(IVariableOptionManager variableOptionManager,
                                           PouManager pouManager,
                                           DutManager dutManager,
                                           AddressManager addressManager,
                                           POU pou,
                                           VarTypeChecker varTypeChecker,
                                           KeyWordManager keyWordManager,
                                           GlobalVarManager globalVarManager,
                                           VarTypeParser varTypeParser,
                                           ILibraryManager programmingLibraryManager,
                                           ProgrammingProject project,
                                           VarAddressManager varAddressManager,
                                           PouType? ownerType = null)
        {
            AddSymbolView addSymbolView = new AddSymbolView();
            
            // Relies on the view creating its own AddSymbolViewModel. The as cast yields null
            // otherwise, and the first assignment below would throw.
            AddSymbolViewModel viewModel = addSymbolView.DataContext as AddSymbolViewModel;

            // The as cast stores null when the given manager is some other ILibraryManager
            // implementation.
            viewModel.ProgrammingLibraryManager = programmingLibraryManager as ProgrammingLibraryManager;
            viewModel.GlobalVarManager = globalVarManager;
            viewModel.AddressManager = addressManager;
            viewModel.VariableOptionManager = variableOptionManager;
            viewModel.GetFbPouList = pouManager.GetFbPouList();
            viewModel.GetDataTypeList = dutManager.DataTypeList;
            viewModel.Project = project;
            viewModel.KeyWordManager = keyWordManager;
            // A null checker or parser leaves the model's existing value in place instead of
            // overwriting it with null.
            if (varTypeChecker != null)
            {
                viewModel.VarTypeChecker = varTypeChecker;
            }
            if (varTypeParser != null)
            {
                viewModel.VarTypeParser = varTypeParser;
            }
            viewModel.CheckVariablesUpperLimit = 4096;
            // IsSFC depends only on the language, not on the POU kind, so it is set for functions,
            // function blocks and others alike.
            viewModel.IsSFC = pou.CodeLanguage == ProgrammingLanguage.SFC;


            viewModel.GetPOU = pou;

            // Function and function block POUs get their own option lists. Every other kind falls
            // to the else branch, where ownerType decides between FB and program lists.
            if (pou.PouType == PouType.FUNCTION)
            {
                viewModel.IsFB = false;
                viewModel.IsFunction = true;

                viewModel.ArrayBaseTypeList = variableOptionManager.GetFuncArrayBaseTypeList;
                viewModel.VarScopeList = variableOptionManager.GetFuncVarScopeList;
                viewModel.VarQualifierList = variableOptionManager.GetFuncVarQualifierList;
            }
            else if (pou.PouType == PouType.FUNCTION_BLOCK)
            {
                viewModel.IsFB = true;
                viewModel.IsFunction = false;

                viewModel.ArrayBaseTypeList = variableOptionManager.GetFbArrayBaseTypeList;
                viewModel.VarScopeList = variableOptionManager.GetFbVarScopeList;
                viewModel.VarQualifierList = variableOptionManager.GetFbVarQualifierList;

            }
            else
            {
                // Example: a non-FB, non-function POU with ownerType FUNCTION_BLOCK gets the FB
                // lists and IsFB true. With ownerType null, the comparison is false, so it gets
                // the program lists with IsFB and IsFunction both false.
                if (ownerType != null && ownerType == PouType.FUNCTION_BLOCK)
                {
                    viewModel.IsFB = true;
                    viewModel.IsFunction = false;

                    viewModel.ArrayBaseTypeList = variableOptionManager.GetFbArrayBaseTypeList;
                    viewModel.VarScopeList = variableOptionManager.GetFbVarScopeList;
                    viewModel.VarQualifierList = variableOptionManager.GetFbVarQualifierList;
                }
                else
                {
                    viewModel.IsFB = false;
                    viewModel.IsFunction = false;

                    viewModel.ArrayBaseTypeList = variableOptionManager.GetProgArrayBaseTypeList;
                    viewModel.VarScopeList = variableOptionManager.GetProgVarScopeList;
                    viewModel.VarQualifierList = variableOptionManager.GetProgVarQualifierList;
                }
            }
            VarWorkSheet varWorkSheet = null;

            // This runs after the kind-specific lists are chosen, so for C code it
            // replaces whichever array base type list was set above. It must stay before the
            // VariableModel is built, because the model is given the list at construction.
            if (pou.CodeLanguage == ProgrammingLanguage.C)
            {
                viewModel.ArrayBaseTypeList = variableOptionManager.GetCArrayBaseTypeList;
                // For C code the worksheet is the first CGlobalVarWorkSheet in the
                // global list. If none exists it stays null and the model is built with a null
                // worksheet.
                varWorkSheet = globalVarManager.GlobalVarWorkSheetList.FirstOrDefault(x => x is CGlobalVarWorkSheet);
            }
            else
            {
                // For non-C code the model gets a new, empty LocalVarWorkSheet rather than any
                // worksheet already held by pou.
                varWorkSheet = new LocalVarWorkSheet();
            }

            // The model starts from a variable with an empty name, type BOOL and scope VAR. It
            // receives the view model's VarTypeChecker, which may still be the default if the
            // parameter was null, but the raw varTypeParser parameter, which may be null.
            // pou.CheckVarNameDuplicated is passed as a method group.
            viewModel.VariableModel = new VariableModel(new Variable("",
                                                                        new ElementaryType(PelreLin.DranoVel.Tag.Type.ElementaryDataType.BOOL),
                                                                        PelreLin.DranoVel.Tag.VarScope.VAR),
                                                          variableOptionManager,
                                                          viewModel.VarScopeList,
                                                          viewModel.IsSFC,
                                                          viewModel.ArrayBaseTypeList,
                                                          viewModel.IsFB,
                                                          viewModel.IsFunction,
                                                          varWorkSheet,
                                                          viewModel.VarTypeChecker,
                                                          addressManager,
                                                          pou.CheckVarNameDuplicated,
                                                          null,
                                                          null,
                                                          project,
                                                          varTypeParser,
                                                          new VarNameChecker(project),
                                                          null,
                                                          null,
                                                          varAddressManager,
                                                          null,
                                                          keyWordManager)
            {
                // Set in the initializer, so it holds before the model is stored on the view
                // model.
                IsAddSymbol = true
            };


            // Checks only pou's own kind. A POU that got FB lists through ownerType does not set
            // this flag.
            if (pou.PouType == PouType.FUNCTION_BLOCK)
            {
                viewModel.VariableModel.OpenAddSymbolViewFromFB = true;
            }


            // The handler lets the model react when global worksheets are added or removed while
            // the dialog is open. While it stays attached, the list holds a reference to the
            // model.
            globalVarManager.GlobalVarWorkSheetList.CollectionChanged += viewModel.GlobalVarWorkSheetList_CollectionChanged;

            // Clearing first means the targets are only the ones added here. The POU name is first
            // and is the default selection.
            viewModel.ObjectList.Clear();
            viewModel.ObjectList.Add(pou.Name);
            viewModel.SelectedObject = pou.Name;

            // Worksheets follow the POU in the global list's order, with hardware tables skipped.
            // Example: worksheets "GVL" and "EtherCAT_Tag_Table" give ObjectList = [pou.Name,
            // "GVL"].
            foreach (var varWs in globalVarManager.GlobalVarWorkSheetList)
            {
                if (CanAddUserDefinedVariable(varWs.Name))
                {
                    viewModel.ObjectList.Add(varWs.Name);
                }
            }

            addSymbolView.DataContext = viewModel;
            return addSymbolView;
        }

        /// <summary>
        /// Builds the window without showing it, so the caller decides how to display it.
        /// </summary>
        public static PopupWindowView CreateDXWindow(AddSymbolView addSymbolView, VarWorkSheet localVarWorkSheet)
        {
            // The window is owned by the application's main window, centered on screen, sized to
            // its content and not resizable. The title comes from the language manager by resource
            // key.
            PopupWindowView window = new PopupWindowView()
            {
                ResizeMode = ResizeMode.NoResize,
                Title = UIFrameworkManager.LanguageManager.GetString("PRG_ADD_VARIABLE_TO_POU"),
                ShowIcon = false,
                SizeToContent = SizeToContent.WidthAndHeight,
                CustomContent = addSymbolView,
                Owner = Window.GetWindow(Application.Current.MainWindow),
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };

            // Like Create, this relies on the DataContext being an AddSymbolViewModel. A null
            // model would make the subscriptions below throw.
            AddSymbolViewModel viewModel = addSymbolView.DataContext as AddSymbolViewModel;
            // Cancel and Confirmed both just close the window. The lambdas capture window, so the
            // model's events keep the window reachable while subscribed.
            viewModel.Cancel += delegate (object s, EventArgs e)
            {
                window.Close();
            };

            viewModel.Confirmed += delegate (object s, ItemChangedEventArgs e)
            {
                window.Close();
            };

            // Key presses anywhere in the window go to the model, which decides what each key
            // does.
            window.KeyDown += delegate (object s, KeyEventArgs args)
            {
                viewModel.OnKeyDown(args);
            };

            return window;
        }

        /// <summary>
        /// Returns true for any name not in hardwareTableNames, including null, because
        /// Contains(null) finds no match. Example: "Motion_Tag_Table" gives false, while
        /// "motion_tag_table" gives true.
        /// </summary>
        public static bool CanAddUserDefinedVariable(string tableName)
        {
            return hardwareTableNames.Contains(tableName) == false;
        }
    }
}
