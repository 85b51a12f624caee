/*
 * Handles toolbox and library items dropped onto the ladder editor. Each entry point first runs
 * context checks and returns early with a warning or error box if the drop is not allowed.
 * Examples are transitions, FB-only APIs, FB-in-FB and program-only rules. It then unfolds the
 * current network and inserts a block through the LadderEditorVM taken from the view's
 * DataContext. Logic and comparison instructions become a BlockInfo resolved through
 * graphic-language events. APIs come from the ApiLibraryManager. Library or project POUs become FB
 * or function calls, and library POUs are pasted into the project tree first. FB inserts run
 * inside one undo transaction that ends with an instance-symbol popup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Caliburn.Micro;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Motion.Project;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.LadderEditor.Interface;
using PelreLin.DranoVel.Programming.Library.Api;
using PelreLin.DranoVel.Programming.Library.Function;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.Library.ToolboxManager;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.Module;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Utility.Pattern;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.VariableTable;
using DevExpress.Mvvm.Native;
using ClipboardK = System.Windows.Clipboard;
using ModifierKeysK = System.Windows.Input.ModifierKeys;
using KeyK = System.Windows.Input.Key;
using DeviceOption = PelreLin.DIAStudio.Programming.UI.Utility.Device.DeviceOption;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
   public partial class LadderViewModel :
    DeviceDocumentPanelViewModel, IToolBoxFunction, IShowToolBox, ILibraryFunction, IDisposable, IPouEditor, IVarEditor, IPreCheck, ICommandRerouter, IBookmarkBase, IFindReplace, IBatchReplaceRegister, IFindAllReference, IObserver, ISetRegisterable, IDebugable, IGraphicLangAddressUsages, IApiToolBoxFunction
    {
        #region 關聯EventHandler
        /// <summary>
        /// ILibraryFunction, IPouEditor
        /// </summary>
        /// <param name="item"></param>
        /// <param name="hitType"></param>
        /// <param name="targetBlockID"></param>
        public void DragDropInsertInstruction(ToolBoxItem item, HIT_TYPE hitType, long targetBlockID)
        {
            // Only a ProgrammingToolboxItem carries API data. For any other item apiData stays
            // null and apiName ends up empty.
            ProgrammingToolboxItem node = item as ProgrammingToolboxItem;
            ProgrammingApi apiData = null;
            if (node != null)
            {
                apiData = node.APIData;
            }

            var apiName = apiData != null ? apiData.Name : string.Empty;

            // The lookup both decides whether the name is a library API and replaces apiData with
            // the library's own object. So the toolbox item contributes only its name, and apiData
            // is used later only when isAnAPI is true.
            var isAnAPI = LibraryFunction.ApiLibraryManager.TryGetProgrammingApiByName(apiName, out apiData);

            // Add Block前判斷是否為Transition, 能否Add Block
            if (OnIsTransitionHandler() && isAnAPI)
            {
                // This check comes before every other check and only applies to APIs; logic
                // instructions may still be dropped into a transition.
                UIFramework.Modules.MessageBox.MessageBoxService.Show(UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_DONT_ALLOW_ADD_API_OR_FB_IN_TRANSITION"), UIFramework.UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), null, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // Add Block前判斷是否為原生FB分類裡的API (非Program(Normal/Interrupt)或Function), 能否Add Block
            if (POUType != PouType.FUNCTION_BLOCK && LibraryFunction.ApiCategoryManager.IsFbOnlyApi(apiName))
            {
                // FB-only APIs are refused in every POU type except FUNCTION_BLOCK, whether or not
                // the name also resolved as an API.
                UIFramework.Modules.MessageBox.MessageBoxService.Show(UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_ONLY_ALLOW_ADD_API_IN_FB"), UIFramework.UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), null, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // LadderEditorView must be a UserControl whose DataContext is a LadderEditorVM, and
            // its LadderCanvasView a LadderCanvasView. The next line dereferences sheetVM without
            // a null check.
            var sheetVM = (LadderEditorView as UserControl)?.DataContext as LadderEditorVM;
            var canvasVM = ((sheetVM.LadderCanvasView as LadderCanvasView).DataContext as LadderCanvasVM);

            // From here the flag can only be cleared. A drop is rejected if any one of the
            // following checks fails.
            var isAddBlockValid = true;

            //Check Function
            {
                isAddBlockValid = true;
            }

            // Names that are not APIs must be known logic commands; API names skip this test.
            if (!isAnAPI && isAddBlockValid)
            {
                if (!IsLogicCommandExistByInstructionName(apiName))
                {
                    isAddBlockValid = false;
                }
            }

            // The FB-only rule is checked with INSTRUCTION_TYPE.LOGIC for APIs and logic commands
            // alike.
            if (!IsInstructionAllowedUsedInFBOnly(INSTRUCTION_TYPE.LOGIC, apiName))
            {
                isAddBlockValid = false;
            }

            //** 檢查是否為Program且為INT格式**
            if (Option.OnIsToolExisted(LDToolPattern.TOOL_INT_API_VISIBLE) && !IsInstructionAllowedUsedInProgramOnly(INSTRUCTION_TYPE.LOGIC, apiName))
            {
                // The program-only rule applies only when the option has TOOL_INT_API_VISIBLE.
                // Without that tool every instruction passes this step.
                isAddBlockValid = false;
            }

            if (!isAddBlockValid)
            {
                // One generic message covers the three preceding checks, unlike the specific
                // warnings shown for the transition and FB-only cases.
                ShowInvalidErrorMessge();
                return;
            }

            // The flag is true on reaching this point; only the pulse-API test below can clear it
            // again.
            if (isAnAPI && isAddBlockValid)
            {
                // A pulse API is refused only in an FB definition sheet whose canvas lacks
                // TOOL_FOLLOWING_ALLNETWORK_TO_CONSTANT_VISIBLE. The name is upper-cased before
                // the pulse lookup.
                if (sheetVM.IsFunctionBlock && POUType == PouType.FUNCTION_BLOCK && ApiCategoryManager.Instance.IsPulseApi(apiName.ToUpper()))
                {
                    if (canvasVM != null)
                    {
                        if (!canvasVM.OnIsToolExisted(LDToolPattern.TOOL_FOLLOWING_ALLNETWORK_TO_CONSTANT_VISIBLE))
                        {
                            isAddBlockValid = false;

                            UIFramework.Modules.MessageBox.MessageBoxService.Show(UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_DONT_ALLOW_ADD_PULSE_API_IN_FB"), UIFramework.UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), null, MessageBoxButton.OK, MessageBoxImage.Warning);
                        }
                    }
                }

                // The folded network is unfolded even when the pulse test has just rejected the
                // block.
                if (canvasVM.IsCurrentNetworkFoldingIn())
                {
                    canvasVM.TriggerCurrentNetworkFoldingOut();
                }
                if (isAddBlockValid)
                {
                    // Inserts the library's ProgrammingApi obtained by the lookup above, not the
                    // toolbox item's copy.
                    sheetVM.OnInsertAPIBlock(apiData, hitType, targetBlockID);
                }
            }
            else if (isAddBlockValid)
            {
                if (canvasVM.IsCurrentNetworkFoldingIn())
                {
                    canvasVM.TriggerCurrentNetworkFoldingOut();
                }
                // NOT bypasses the compare-command lookup in InsertLogicCommand and goes straight
                // to OnInsertCommand.
                if (apiName == InstructionPattern.TRIGGER_NOT)
                {
                    // NOT Insert 特別處理
                    InsetLogicINV(apiName, hitType, targetBlockID);
                }
                else
                {
                    InsertLogicCommand(apiName, hitType, targetBlockID);
                }
            }
        }

        /// <summary>
        /// Inserts NOT with TRIGGER_NOT as the command and instructionName as the name. When called
        /// from DragDropInsertInstruction the two values are equal.
        /// </summary>
        private void InsetLogicINV(string instructionName, HIT_TYPE hitType, long targetBlockID = 0)
        {
            var sheetVM = (LadderEditorView as UserControl)?.DataContext as LadderEditorVM;
            var canvasVM = ((sheetVM.LadderCanvasView as LadderCanvasView).DataContext as LadderCanvasVM);

            // An empty network with only the network focused has no block to hit, so the position
            // is left to HIT_TYPE.Auto. In every other case the caller's hit type is kept.
            if (canvasVM.IsFocusOnNetworkOnly() && canvasVM.IsEmptyContentOnCurrentNetwork() == true)
            {
                sheetVM.OnInsertCommand(InstructionPattern.TRIGGER_NOT, HIT_TYPE.Auto, instructionName, targetBlockID);
            }
            else
            {
                sheetVM.OnInsertCommand(InstructionPattern.TRIGGER_NOT, hitType, instructionName, targetBlockID);
            }
        }

        public void InsertLogicCommand(string instructionName, HIT_TYPE hitType, long targetBlockID = 0)
        {
            // In monitoring, simulating or simulation-monitoring mode the call returns without
            // inserting or showing any message.
            if (OnlineMode == ProgrammingDef.ONLINE_MODE.MONITORING || OnlineMode == ProgrammingDef.ONLINE_MODE.SIMULATING || OnlineMode == ProgrammingDef.ONLINE_MODE.SIMULATION_MONITORING_ONLY)
            {
                return;
            }

            var sheetVM = (LadderEditorView as UserControl)?.DataContext as LadderEditorVM;
            var canvasVM = ((sheetVM.LadderCanvasView as LadderCanvasView).DataContext as LadderCanvasVM);

            // The dropped name is only used to find a compare-command key. If nobody handles the
            // event, the key is empty.
            var compareCommandKeyName = OnGraphicLangTryGetCompareInstructionByInstructionNameEvent != null ? OnGraphicLangTryGetCompareInstructionByInstructionNameEvent(instructionName) : string.Empty;

            // instructionName is reset here and refilled by the second event. The block is
            // therefore built from the event's output, not from the caller's name. If that event
            // has no handler, the name stays empty and operatorCount stays 0.
            instructionName = string.Empty;
            int operatorCount = 0;
            List<string> operatorName = new List<string>();
            List<List<BaseType>> ts = new List<List<BaseType>>();
            bool isSupportabel = false;

            if (OnGraphicLangTryGetCompareCommandByInstructionEvent != null)
            {
                OnGraphicLangTryGetCompareCommandByInstructionEvent(compareCommandKeyName, ref instructionName, ref operatorCount, ref operatorName, ref ts, ref isSupportabel);
            }

            INSTRUCTION_TYPE type = INSTRUCTION_TYPE.LOGIC;

            // 預設為logic
            type = INSTRUCTION_TYPE.LOGIC;

            // Builds the block from the resolved name, operand count and per-operand type lists;
            // operatorName and isSupportabel are filled but not used.
            BlockInfo info = InstructionUtility.GetLogicBlockInfo(instructionName, operatorCount, ts, null);

            var isInsertSuccess = false;
            // Only BESIDE is remapped to Auto when just the network is focused, since there is no
            // block to sit beside. Other hit types pass through.
            if (canvasVM.IsFocusOnNetworkOnly() && hitType == HIT_TYPE.BESIDE)
            {
                isInsertSuccess = sheetVM.OnInsertBlock(info, HIT_TYPE.Auto, type, targetBlockID);
            }
            else
            {
                isInsertSuccess = sheetVM.OnInsertBlock(info, hitType, type, targetBlockID);
            }

            // The symbol popup opens only after a successful insert. A failed insert leaves the
            // canvas without a popup.
            if (isInsertSuccess)
            {
                if (type == INSTRUCTION_TYPE.INSTR_FUNCTION_BLOCK)
                {
                    canvasVM.PopupAddSymbolWindow(info.Name, string.Empty);
                    return;
                }

                // Opens the add-symbol window on the new block's default editor so the user can
                // bind its operand right away.
                canvasVM.PopupAddSymbolWindowToBlockDefaultEditor();
            }
        }

        /// <summary>
        /// Fills info from the library API of that name and returns whether such an API was found.
        /// </summary>
        private bool OnTryGetApiInfoByNameHandler(string apiName, ref BlockInfo info)
        {
            ProgrammingApi api = null;

            // Outside an FB definition, FB-only APIs are refused before the lookup and info is
            // left untouched. A null result from the null-conditional chain counts as not FB-only.
            if (!IsFbDef())
            {
                if (LibraryFunction?.ApiCategoryManager?.IsFbOnlyApi(apiName) == true)
                {
                    return false;
                }
            }

            LibraryFunction.ApiLibraryManager.TryGetProgrammingApiByName(apiName, out api);

            // Name, inputs, outputs and EN/ENO are set only for a found API. Otherwise info keeps
            // its previous contents.
            if (api != null)
            {
                info.Name = api.Name;
                SetInputVariables(info, api.InputVariableList);
                SetOutputVariables(info, api.OutputVariableList);
                info.IsEnEno = api.EnEno;
            }

            var isFunctionBlockInstanceExist = false;
            // The instance flag is written whenever the handler reports success, even if no API
            // was found and the method returns false.
            if (OnIsFunctionBlockInstanceExistHandler(apiName, ref isFunctionBlockInstanceExist))
            {
                info.IsInstanceDecalreExist = isFunctionBlockInstanceExist;
            }

            return api != null;
        }

        /// <summary>
        /// Gives the API's Number and true, or -1 and false when the lookup yields no API.
        /// </summary>
        private bool OnTryGetApiNumberByNameHandler(string apiName, out int apiNumber)
        {
            ProgrammingApi api = null;
            LibraryFunction.ApiLibraryManager.TryGetProgrammingApiByName(apiName, out api);

            if (api != null)
            {
                apiNumber = api.Number;
                return true;
            }

            apiNumber = -1;

            return false;
        }

        /// <summary>
        /// Aligns info's input list to the API's parameters by position, growing but never
        /// shrinking it. For example, with 1 existing entry and 3 API inputs, 2 new BlockParameters
        /// are added and entries 0 to 2 get name and accept lists. With 4 entries and 2 inputs,
        /// entries 2 and 3 keep their old values.
        /// </summary>
        private void SetInputVariables(BlockInfo info, List<ApiParameter> vars)
        {
            if (vars == null)
            {
                return;
            }

            var offset = vars.Count - info.InputVariableList.Count;
            if (offset > 0)
            {
                for (int i = 0; i < offset; i++)
                {
                    info.InputVariableList.Add(new BlockParameter());
                }
            }

            var index = 0;

            foreach (var varData in vars)
            {
                // A null entry is skipped but index still advances, so later parameters stay
                // matched to their own positions.
                var bp = (info.InputVariableList[index] != null) ? info.InputVariableList[index] : null;

                if (bp != null)
                {
                    bp.Name = varData.Name;
                    bp.AcceptVarTypeList = varData.AcceptVarTypeList;
                    bp.AcceptAddressList = varData.AcceptAddressList;
                }

                index++;
            }
        }

        /// <summary>
        /// Same position-aligned grow-and-fill as SetInputVariables, applied to the output list.
        /// </summary>
        private void SetOutputVariables(BlockInfo info, List<ApiParameter> vars)
        {
            if (vars == null)
            {
                return;
            }

            var offset = vars.Count - info.OutputVariableList.Count;

            if (offset > 0)
            {
                for (int i = 0; i < offset; i++)
                {
                    info.OutputVariableList.Add(new BlockParameter());
                }
            }

            var index = 0;

            foreach (var varData in vars)
            {
                var bp = (info.OutputVariableList[index] != null) ? info.OutputVariableList[index] : null;

                if (bp != null)
                {
                    bp.Name = varData.Name;
                    bp.AcceptVarTypeList = varData.AcceptVarTypeList;
                    bp.AcceptAddressList = varData.AcceptAddressList;
                }

                index++;
            }
        }

        /// <summary>
        /// Returns whatever the lookup writes to its out parameter and ignores its bool result.
        /// </summary>
        public ProgrammingApi TryGetProgrammingApiByNameHandler(string apiName)
        {
            ProgrammingApi api = null;
            LibraryFunction.ApiLibraryManager.TryGetProgrammingApiByName(apiName, out api);

            return api;
        }

        /// <summary>
        /// Does nothing if no handler is attached or the handler does not recognise the name. An
        /// unknown name gets no message.
        /// </summary>
        public void DragDropInsertComparisonCommand(string instructionName, HIT_TYPE hitType, long targetBlockID)
        {
            if (null == OnGraphicLangTryGetCompareCommandByNameEvent)
            {
                return;
            }

            var operatorCount = 0;
            List<string> operatorName = new List<string>();
            List<List<BaseType>> ts = new List<List<BaseType>>();
            bool isSupportabel = false;

            if (OnGraphicLangTryGetCompareCommandByNameEvent(instructionName, ref operatorCount, ref operatorName, ref ts, ref isSupportabel))
            {
                // Same FB-only and program-only rules as for dropped instructions, both reported
                // with the generic error.
                if (!IsInstructionAllowedUsedInFBOnly(INSTRUCTION_TYPE.LOGIC, instructionName))
                {
                    ShowInvalidErrorMessge();
                    return;
                }

                //** 檢查是否為Program且為INT格式**
                if (Option.OnIsToolExisted(LDToolPattern.TOOL_INT_API_VISIBLE) && !IsInstructionAllowedUsedInProgramOnly(INSTRUCTION_TYPE.LOGIC, instructionName))
                {
                    ShowInvalidErrorMessge();
                    return;
                }

                var sheetVM = (LadderEditorView as UserControl)?.DataContext as LadderEditorVM;
                var canvasVM = ((sheetVM.LadderCanvasView as LadderCanvasView).DataContext as LadderCanvasVM);

                if (canvasVM.IsCurrentNetworkFoldingIn())
                {
                    canvasVM.TriggerCurrentNetworkFoldingOut();
                }
                var info = InstructionUtility.GetLogicBlockInfo(instructionName, operatorCount, ts, null);

                // Uses the caller's hit type unchanged, and neither the result nor a symbol popup
                // follows the insert.
                sheetVM.OnInsertBlock(info, hitType, INSTRUCTION_TYPE.LOGIC, targetBlockID);
            }
        }

        public bool OnIsPouExistHandler(Object globalId)
        {
            // Reports false when no handler is attached.
            return OnGraphicLangIsPouExistEvent != null ? OnGraphicLangIsPouExistEvent(globalId) : false;
        }

        /// <summary>
        /// Returns the first tree node with the given Key whose NodePath contains "." + deviceName
        /// + " (". For example, device Dev1 matches a path segment ".Dev1 (". A null deviceName
        /// concatenates as empty and matches ". (". Every matching node must be a TreeNodeItem,
        /// since the cast result is dereferenced.
        /// </summary>
        public ITreeNodeItem GetNodeByKeyNameAndDeviceName(String keyName, String deviceName)
        {
            foreach (var tn in (from n in IoC.Get<ITreeViewManager>().TreeNodeItems
                                where n.Key == keyName
                                select n))
            {
                if ((tn as TreeNodeItem).NodePath.Contains("." + deviceName + " ("))
                    return tn;
            }

            return null;
        }

        private void DragDropInsertLibraryFB(object pouItem, HIT_TYPE hitType, long targetBlockID)
        {
            if (OnIsTransitionHandler())
            {
                // Library FBs and functions are refused in transitions, just as APIs are.
                UIFramework.Modules.MessageBox.MessageBoxService.Show(UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_DONT_ALLOW_ADD_API_OR_FB_IN_TRANSITION"), UIFramework.UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), null, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            if (OnIsFunctionBlockHandler())
            {
                // Inside a function block, inserting another FB needs OnFbCanInvokeFbHandler to
                // allow it.
                if (!OnFbCanInvokeFbHandler())
                {
                    UIFramework.Modules.MessageBox.MessageBoxService.Show(UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_DONT_ALLOW_ADD_FB_IN_FB"), UIFramework.UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), null, MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
            }

            // Items are tried as Syvonia first, then user-defined; isSyvoNia becomes
            // false as soon as the first cast fails, even if the second also fails.
            bool isSyvoNia = true;

            Type.POU pou = (pouItem as ProgrammingSyvoNiaPouItem)?.Pou;

            if (pou == null)
            {
                pou = (pouItem as ProgrammingUserDefinedLibraryPouItem)?.Pou;
                isSyvoNia = false;
            }

            // A pouItem of neither type, or one without a Pou, ends the drop silently.
            if (pou == null)
            {
                return;
            }

            // Programs cannot be placed as blocks, so they are dropped with no message.
            if (pou.PouType == PouType.PROGRAM)
            {
                return;
            }

            var insertPOUName = pou.Name;
            // The namespace-qualified name is used only when the Syvonia FB tool is present
            // and the POU is not already a Syvonia POU; otherwise the bare name is used.
            var funcName = string.IsNullOrWhiteSpace(pou.NameSpace) ? pou.Name : $"{pou.NameSpace}.{pou.Name}";

            var sheetVM = (LadderEditorView as UserControl)?.DataContext as LadderEditorVM;
            var canvasVM = ((sheetVM.LadderCanvasView as LadderCanvasView).DataContext as LadderCanvasVM);

            // The qualified name also needs a non-blank NameSpace; with a blank one both paths
            // give pou.Name.
            if (!canvasVM.OnIsToolExisted(LDToolPattern.TOOL_DELTALIB_FUNCTION_BLOCK_VISIBLE) || pou.IsDeltaLib)
            {
                //Library的function, ex:ADD (:ABC)
                funcName = pou.Name;
            }

            var isLibrary = false;
            if (isSyvoNia)
            {
                // Existence is checked in the library matching the item type found above, by the
                // POU's bare name.
                isLibrary = LibraryFunction.ProgrammingLibraryManager.IsSyvoNiaItemExist(insertPOUName);
            }
            else
            {
                isLibrary = LibraryFunction.ProgrammingLibraryManager.IsUserDefinedLibraryItemExist(insertPOUName);
            }


            // Library/User-Defined Library POU Exist
            if (isLibrary)
            {
                Type.POU fbPou = null;
                // The POU counts as present if its GlobalId is in the project, or if any FB of the
                // same name is defined.
                var isFbInProject = OnGraphicLangIsPouExistEvent?.Invoke(pou.GlobalId) ?? false;
                var isFbDef = OnGraphicLangTryGetFbPouByNameEvent?.Invoke(pou.Name, out fbPou) ?? false;

                if (isFbInProject == false && isFbDef == false)
                {
                    // Pasting needs TOOL_FUNCTION_BLOCK_VISIBLE. Without it nothing is pasted and
                    // the insert below still runs.
                    if (canvasVM.OnIsToolExisted(LDToolPattern.TOOL_FUNCTION_BLOCK_VISIBLE))
                    {
                        //Set FB、Function是否為Program全域或區域複製貼上
                        if (LibraryFunction.ProgrammingLibraryManager.IsSyvoNiaItemExist(pou.Name) == true)
                        {
                            pou.IsDeltaLib = true;
                            pou.ForeverLock = true;
                            pou.IsEnableRename = false;
                        }
                        else
                        {
                            pou.IsEnableRename = true;
                        }

                        // Selection moves to the device's PRG_FunctionBlock folder for the paste
                        // and is restored afterwards. If the folder is not found, the current
                        // selection stays during the paste.
                        ITreeNodeItem programSelector = IoC.Get<ITreeViewManager>().SelectedItem;
                        ITreeNodeItem foldernode = GetNodeByKeyNameAndDeviceName("PRG_FunctionBlock", deviceInfoObject?.Name);

                        if (foldernode != null)
                        {
                            IoC.Get<ITreeViewManager>().SelectedItem = foldernode;
                        }

                        ProjectEventObject.PouPasteOperation(pou, deviceInfoObject, false, pou.Name);

                        //還原原本選取
                        if (programSelector != null)
                        {
                            IoC.Get<ITreeViewManager>().SelectedItem = programSelector;
                        }

                        // Motion Project 正在開啟 diaCompiledLibrary 檔, read only is ture.
                        PLCLibraryItem plcLibraryItem = pouItem as PLCLibraryItem;
                        if (plcLibraryItem != null)
                        {
                            // GetExtension includes the dot and Equals is case-sensitive, so only
                            // this exact casing marks the POU read-only.
                            if (Path.GetExtension(plcLibraryItem.FilePath).Equals(".diaCompiledLibrary"))
                            {
                                pou.IsReadOnly = true;
                            }
                        }
                    }
                }
                else
                {
                    // A POU already in the project is refused only when the FB tool exists;
                    // otherwise the drop proceeds and inserts a call to it.
                    if (canvasVM.OnIsToolExisted(LDToolPattern.TOOL_FUNCTION_BLOCK_VISIBLE))
                    {
                        var warnTitle = UIFramework.UIFrameworkManager.LanguageManager;
                        //ex: Warning: Title xxx is defined in Library, Please rename this Pou.
                        UIFramework.Modules.MessageBox.MessageBoxService.Show($"{UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_TITLE_LIBRARY")}: {funcName} {UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_PlcLibraryApiExisted")}", UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_Warning"), null, MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }
                }

                if (canvasVM.IsCurrentNetworkFoldingIn())
                {
                    canvasVM.TriggerCurrentNetworkFoldingOut();
                }

                // The insert and the popup form one undo step. The transaction is committed
                // whether or not the insert succeeded.
                UndoableActionManager.CreateTransaction();
                var functionBlockAddSuccess = false;
                var isInvokedPou = false;

                //Add FB with complete (vairable is ture, FB is false) or incomplete (vairable is false, FB is false) or undefined(vairable is false, FB is true)
                //Invoke FB is for checking insert success or double insert

                if (pou.PouType == PouType.FUNCTION_BLOCK)
                {
                    // InsertFB reports by ref whether an instance was invoked. InsertFunction
                    // receives the flag by value, so the function branch leaves it false.
                    functionBlockAddSuccess = InsertFB(pou, funcName, hitType, targetBlockID, ref isInvokedPou);
                }
                else if (pou.PouType == PouType.FUNCTION)
                {
                    if (pou.CodeLanguage == ProgrammingLanguage.STRU)
                    {
                        isInvokedPou = false;
                    }

                    functionBlockAddSuccess = InsertFunction(pou, string.Empty, funcName, hitType, targetBlockID, isInvokedPou);
                }

                // Only the FB branch can set isInvokedPou, so only FB inserts reach the instance
                // popup.
                if (functionBlockAddSuccess && isInvokedPou)
                {
                    var networkData = (canvasVM.GraphicCanvasModel().FindNetworkByIndex(canvasVM.GraphicCanvasModel().CurrentNetworkIndex) as NetworkCanvasData);

                    if (networkData != null)
                    {
                        // Hides the network's active shape so it does not show under the popup.
                        networkData.IsShowActiveShape = false;
                    }

                    // Devices that support namespaces receive pou.FullName; others receive the
                    // bare pou.Name.
                    var funcConnectionString = DeviceOption.IsSupportNameSpace(DeviceInfoObject.ProductType, DeviceInfoObject.ProductSeries) ? pou.FullName : pou.Name;

                    canvasVM.PopupAddSymbolWindowForFbInstance(funcConnectionString);
                }

                UndoableActionManager.CommitTransaction();
            }
            else
            {
                ShowInvalidErrorMessge();
            }
        }

        /// <summary>
        /// True only for a FUNCTION_BLOCK sheet that is a definition and not an instance.
        /// </summary>
        public bool IsFbDef()
        {
            return POUType == PouType.FUNCTION_BLOCK && !IsFbInstance;
        }

        /// <summary>
        /// Inserts a POU already in the project by name; the FB lookup is tried first.
        /// </summary>
        public void DragDropInsertFB(string FBName, HIT_TYPE hitType, long targetBlockID)
        {
            //Add Block前判斷是否為Transition, 能否Add Block
            if (OnIsTransitionHandler())
            {
                UIFramework.Modules.MessageBox.MessageBoxService.Show(UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_DONT_ALLOW_ADD_API_OR_FB_IN_TRANSITION"), UIFramework.UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), null, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            //Add Block前判斷是否為FB且是否現為FB, 現為FB則不能Add Block
            if (OnIsFunctionBlockHandler())
            {
                if (!OnFbCanInvokeFbHandler())
                {
                    UIFramework.Modules.MessageBox.MessageBoxService.Show(UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_DONT_ALLOW_ADD_FB_IN_FB"), UIFramework.UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), null, MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
            }

            if (OnGraphicLangTryGetFbPouByNameEvent != null)
            {
                bool isFbInProject = false;
                bool isFunctionInProject = false;
                Type.POU pou;
                // The function lookup runs only if no FB matched. pou then holds the result of
                // whichever lookup ran last.
                isFbInProject = OnGraphicLangTryGetFbPouByNameHandler(FBName, out pou);

                if (!isFbInProject)
                {
                    // If neither lookup finds the name, the method ends with no message.
                    isFunctionInProject = OnGraphicLangTryGetFunctionPouByNameHandler(FBName, out pou);
                }

                //Check FB inside PROGRAM itself (program Can't insert program)
                var isFbInProgramItself = pouName.Equals(FBName, StringComparison.InvariantCultureIgnoreCase);

                if (isFbInProject || isFunctionInProject)
                {
                    // This path reaches the canvas through FrameworkElement rather than
                    // UserControl, with the same DataContext chain.
                    var canvasVM = ((((LadderEditorView as FrameworkElement).DataContext) as LadderEditorVM).LadderCanvasView as LadderCanvasView).DataContext as LadderCanvasVM;

                    // Self-reference is compared case-insensitively, so dropping "MyFb" onto a POU
                    // named "MYFB" ends in the invalid-drop notification.
                    if (!isFbInProgramItself)
                    {
                        if (canvasVM.IsCurrentNetworkFoldingIn())
                        {
                            canvasVM.TriggerCurrentNetworkFoldingOut();
                        }
                        // As in the library path, one undo step covers the insert and popup and is
                        // always committed.
                        UndoableActionManager.CreateTransaction();
                        var functionBlockAddSuccess = false;
                        var isInstance = false;

                        if (isFbInProject)
                        {
                            // isInstance is set by ref only here; the function branch passes it by
                            // value and it stays false.
                            functionBlockAddSuccess = InsertFB(pou, FBName, hitType, targetBlockID, ref isInstance);
                        }
                        else
                        {
                            if (pou.CodeLanguage == ProgrammingLanguage.STRU)
                            {
                                isInstance = false;
                            }

                            functionBlockAddSuccess = InsertFunction(pou, string.Empty, FBName, hitType, targetBlockID, isInstance);
                        }

                        if (functionBlockAddSuccess && isInstance)
                        {
                            // The popup always receives the bare pou.Name here, with no namespace
                            // handling.
                            canvasVM.PopupAddSymbolWindowForFbInstance(pou.Name);
                        }
                        UndoableActionManager.CommitTransaction();
                    }
                    else
                    {
                        canvasVM.OnInvalidDragDropNotification();
                    }
                }
            }
        }
        #endregion
    }
}
