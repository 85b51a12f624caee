/*
 * Answers the ladder canvas view model's questions about names, variables, data unit types (DUTs)
 * and compare or logic commands, and detaches those callbacks from a canvas view model. Most
 * lookups are not answered here: they forward to this class's own OnGraphicLang... events or to
 * DutManager, and fall back to null, false, zero or an empty value when nobody has subscribed.
 * Name checks go to ValidationNameHelper and to the variable table's KeyWordManager. Local lookups
 * read the localVarWorkSheet field directly, and global lookups go through the events.
 */
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.ErrorCodeDefinition;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Motion.Project.BaseProject.AxesVar;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.LadderEditor;
using PelreLin.DranoVel.Programming.LadderEditor.Interface;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.LibraryDeveloper;
using PelreLin.DranoVel.Programming.LibraryUI;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.TextEditor;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.Utility.Pattern;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Helper;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using PelreLin.DranoVel.VariableTable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// NetworkEditor文档面板view Model.
    /// </summary>
    public partial class LadderViewModel : DeviceDocumentPanelViewModel, IToolBoxFunction, IShowToolBox, ILibraryFunction, IDisposable,
                                                                 IPouEditor, IVarEditor, 
                                                                 IPreCheck, ICommandRerouter, IBookmarkBase, IFindReplace, IBatchReplaceRegister, IFindAllReference
                                                               , IObserver, ISetRegisterable, IDebugable, IGraphicLangAddressUsages, IApiToolBoxFunction
    {
        /// <summary>
        /// 取消綁定繪圖區VM的事件
        /// </summary>
        /// <param name="vm"></param>
        /// <param name="view"></param>
        private void UnBindingCanvasVMEvent(LadderCanvasVM vm, LadderCanvasView view)
        {
            // Every removal must name the same handler method that was added to the canvas VM,
            // because delegate removal matches on both target and method. If one does not match,
            // the canvas VM still holds a reference to this view model and keeps calling it after
            // unbinding. OnIsValidObjectNameHandler is detached from two separate events,
            // IsValidObjectName and OnIsValidObjectNameEvent.
            vm.IsDocumentActiveEvent -= IsDocumentActiveHandler;
            vm.GetVaildNameWithoutDuplicate -= GetVaildNameWithoutDuplicateHandler;
            vm.IsValidObjectName -= OnIsValidObjectNameHandler;
            vm.OnIsTransitionEvent -= OnIsTransitionHandler;
            vm.OnIsPouMemberEvent -= OnIsPouMemberHandler;
            vm.OnUpdateNetworkBlockEvent -= UpdateNetworkBlock;
            vm.OnUpdateNetworkFbFnBlockEvent -= UpdateNetworkFbFnBlock;
            vm.OnToggleBookmarkEvent -= ToggleBookmark;
            vm.OnDisableBookmarkEvent -= DisableBookmark;
            vm.OnBookmarksUpdateSortIndexEvent -= OnBookmarksUpdateSortIndexHandler;
            vm.OnDragDropInsertInstructionEvent -= DragDropInsertInstruction;
            vm.OnDragDropInsertLibraryFBEvent -= DragDropInsertLibraryFB;
            vm.OnIsFbDefEvent -= IsFbDef;
            vm.OnDragDropInsertFBEvent -= DragDropInsertFB;
            vm.OnDragDropInsertMethodEvent -= DragDropInsertMethod;
            vm.FindInstructionEvent -= FindInstructionHandler;
            vm.GetInstructionInfoEvent -= OnGetInstructionInfoHandler;
            vm.AddInstructionEvent -= OnAddInstructionHandler;
            vm.OnGetCheckIDEvent -= OnGetCheckIDHandler;
            vm.OnKeyinInstructionEvent -= KeyinInstruction;
            vm.OnCancelKeyinInstructionEvent -= CancelKeyinInstruction;
            vm.OnCheckAddSymbolEvent -= OnCheckAddSymbol;
            vm.OnCheckAutoGenSymbolEvent -= OnCheckAutoGenSymbolHandler;
            vm.OnCheckUnGenSymbolsEvent -= OnCheckUnGenSymbolsHandler;
            vm.OnCheckAddSymbolForFbInstanceEvent -= OnCheckAddSymbolForFbInstance;
            vm.OnIsAddSymbolHandlingEvent -= OnIsAddSymbolHandlingHandler;
            vm.OnUpdateIntelliSenseContentEvent -= OnUpdateIntelliSenseContent;
            vm.OnMoveToNextIntelliSenseItemEvent -= OnMoveToNextIntelliSenseItem;
            vm.OnMoveToPreviousIntelliSenseItemEvent -= OnMoveToPreviousIntelliSenseItem;
            vm.OnPageUpIntelliSenseEvent -= OnPageUpIntelliSense;
            vm.OnPageDownIntelliSenseEvent -= OnPageDownIntelliSense;
            vm.OnConfirmIntelliSenseContentEvent -= OnConfirmIntelliSenseContent;
            vm.OnCancelIntelliSenseContentEvent -= OnCancelIntelliSenseContent;
            vm.OnHideIntelliSensePopupEvent -= OnHideIntelliSensePopup;
            vm.OnIsIntelliSenseContentExistEvent -= OnIsIntelliSenseContentExist;
            vm.OnGetVarNameErrorEvent -= OnGetVarNameError;
            vm.OnGetVarNameLengthErrorEvent -= OnGetVarNameLengthError;
            vm.OnIsValidObjectNameEvent -= OnIsValidObjectNameHandler;
            vm.OnTryGetVarInLocalAndGlobalEvent -= OnTryGetVarInLocalAndGlobal;
            vm.OnTryGetVarAddressAndTypeWithSourceAndVarNameEvent -= OnTryGetVarAddressAndTypeWithSourceAndVarName;
            vm.OnTryGetVarInGlobalEvent -= OnTryGetVarInGlobal;
            vm.OnTryGetVarInLocalEvent -= OnTryGetVarInLocal;
            vm.OnTryGetAxisVariableByNameEvent -= OnTryGetAxisVariableByName;
            vm.OnTryGetDutEvent -= OnTryGetDutHandler;
            vm.OnTryGetDutLastElementEvent -= OnTryGetDutLastElementHandler;
            vm.OnIsFunctionBlockEvent -= OnIsFunctionBlockHandler;
            vm.OnIsFunctionBlockInstanceExistEvent -= OnIsFunctionBlockInstanceExistHandler;
            vm.OnTryGetApiInfoByNameEvent -= OnTryGetApiInfoByNameHandler;
            vm.OnTryGetApiNumberByNameEvent -= OnTryGetApiNumberByNameHandler;
            vm.OnTryGetApiByNameEvent -= OnTryGetApiByName;
            vm.OnTryGetCompareCommandByNameEvent -= OnTryGetCompareCommandByName;
            vm.OnTryGetApiManualKeyByNameEvent -= OnTryGetApiManualKeyByName;
            vm.OnTryGetSyvoNiaManualKeyByNameEvent -= OnTryGetSyvoNiaManualKeyByName;
            vm.OnTryGetFbPouByNameEvent -= OnTryGetFbPouByName;
            vm.OnTryGetFbPouPinByNameEvent -= OnTryGetFbPouPinByName;
            vm.OnTryGetFunctionPouByNameEvent -= OnTryGetFunctionPouByName;
            vm.OnTryGetFunctionPouPinByNameEvent -= OnTryGetFunctionPouPinByName;
            vm.OnTryGetFbPouNameEvent -= OnTryGetFbPouName;
            vm.OnTryGetFunctionPouNameEvent -= OnTryGetFunctionPouName;
            vm.OnIsMethodExistEvent -= OnIsMethodExist;
            vm.OnTryGetMethodByGlobalIdEvent -= OnTryGetMethodByGlobalId;
            vm.OnIsPouExistEvent -= OnIsPouExistHandler;
            vm.OnTryGetFbPouParametersByNameEvent -= OnTryGetFbPouParametersByName;
            vm.OnTryGetFbMethodParametersByNameEvent -= OnTryGetFbMethodParametersByName;
            vm.OnTryGetFunctionPouParametersByNameEvent -= OnTryGetFunctionPouParametersByName;
            vm.OnTryGetLogicCommandInfoByNameEvent -= OnTryGetLogicCommandInfoByName;
            vm.OnTryGetLogicCommandParametersByNameEvent -= OnTryGetLogicCommandParametersByName;
            vm.OnTryGetCompareInstructionByInstructionNameEvent -= OnTryGetCompareInstructionByInstructionNameHandler;
            vm.OnTryGetVarAddressInLocalAndGlobalScopeEvent -= OnTryGetVarAddressInLocalAndGlobalScope;
            vm.OnTryGetVarAddressTypeInLocalAndGlobalScopeEvent -= OnTryGetVarAddressTypeInLocalAndGlobalScope;
            vm.OnTryGetVarInLocalAndGlobalByAddressEvent -= OnTryGetVarInLocalAndGlobalByAddressHandler;
            vm.OnTryGetVarInstanceInLocalAndGlobalByAddressEvent -= OnTryGetVarInstanceInLocalAndGlobalByAddressHandler;
            vm.OnIsValidUserKeyinVarAddressEvent -= OnGraphicLangIsValidUserKeyinVarAddressHandler;
            vm.OnIsMonitorableAddressEvent -= OnGraphicLangIsMonitorableAddressHandler;
            vm.OnIsMonitorableTypeEvent -= OnGraphicLangIsMonitorableTypeHandler;
            vm.OnCanAddressBeForceOnAndOffEvent -= OnGraphicLangCanAddressBeForceOnAndOffHandler;
            vm.OnCanAddressBeTriggerEvent -= OnGraphicLangCanAddressBeTriggerHandler;//GraphicLang
            vm.OnTryGetFbPouAttrByNameEvent -= OnTryGetFbPouAttrByName;
            vm.OnTryGetPlcStatesEvent -= OnTryGetPlcStates;
            vm.OnIsValidDataTypeAddressEvent -= OnGraphicLangIsValidDataTypeAddressHandler;
            vm.OnIsSFCPouCheckByNameEvent -= OnIsSFCPouCheckByName;
            vm.OnTryGetCommentByAddressEvent -= OnGraphicLangTryGetCommentByAddressHandler;
            vm.OnIsCommentAvailableEvent -= OnGraphicLangIsCommentAvailableHandler;
            vm.OnTrySetCommentEvent -= OnGraphicLangTrySetCommentHandler;//GraphicLang Comment
            vm.TryGetVarSubCmtInLocalAndGlobalEvent -= TryGetVarSubCmtInLocalAndGlobalHandler;
            vm.OnIsUpdatingMonitorListEvent -= OnIsUpdatingMonitorListHandle;
            vm.OnIsUpdatedMonitorListEvent -= OnIsUpdatedMonitorListHandler;
            vm.OnIsDeviceDisplayOctEvent -= OnIsDeviceDisplayOctHandler;
            vm.OnIsOnlineEvent -= OnIsOnlineHandler;
            vm.OnBooleanStateChangedEvent -= OnBooleanStateChangedHandler;
            vm.OnBooleanStateEditingEvent -= OnBooleanStateEditingHandler;
            vm.OnValueChangedEvent -= OnValueChangedHandler;
            vm.OnValueEditingEvent -= OnValueEditingHandler;
            vm.OnGetEnumDefinedEvent -= OnGraphicLangGetEnumDefinedHandler;
            vm.OnGetEnumValueEvent -= OnGraphicLangGetEnumValueHandler;
            vm.OnIsEnumDefinedEvent -= OnGraphicLangIsEnumDefinedHandler;
            vm.OnGraphicLangShowMarkDownHelpEvent -= OnGraphicLangShowMarkDownHelpHandler;
            vm.OnIsOnlineEditTargetEvent -= IsOnlineEditTarget;
            vm.OnLockBooleanRegisterEvent -= LockExecute;
            vm.OnUnlockBooleanRegisterEvent -= UnLockExecute;
            vm.OnUnlockAllBooleanRegistersEvent -= UnLockAllExecute;
            vm.OnRisingTriggerRegisterEvent -= RisingTriggerExecute;
            vm.OnFallingTriggerRegisterEvent -= FallingTriggerExecute;
            vm.OnTraceIntoFBInstancebyPathEvent -= OnTraceIntoFBInstancebyPathHandler;
            vm.OnGetPOUTypeEvent -= OnGetPOUTypeHandler;
            vm.OnIsFBInstanceEvent -= OnIsFBInstanceHandler;
            vm.OnTraceIntoFBEvent -= OnTraceIntoFBHandler;
            vm.OnTraceIntoFnEvent -= OnTraceIntoFnHandler;
            vm.OnAddTransitionOutputEvent -= OnAddTransitionOutputHandler;
            vm.OnActivateDocumentEvent -= OnActivateDocumentHandler;
            vm.IsValidVarNameEvent -= OnIsValidName;
            vm.OnValidateAddressFormatEvent -= OnValidateAddressFormatHandler;
            // These two breakpoint members are assigned rather than subscribed with +=, so they
            // are cleared by assigning null. This drops whatever delegate they held.
            vm.OnSetBreakPointHandler = null;
            vm.OnUnsetBreakPointHandler = null;
            vm.OnGoToVariableTableEvent -= OnGoToVariableTableHandler;
            vm.CanGoToVariableTableEvent -= CanGoToVariableTableHandler;
            vm.OnFindAllReferenceEvent -= OnFindAllReferenceHandler;
            vm.CanFindAllReferenceEvent -= CanFindAllReferenceHandler;
            vm.OnIsValidFBInstructionsForASEvent -= CheckIsValidFBInstructionsForAS;
        }
        /// <summary>
        /// Asks the editor VM behind LadderEditorView whether it is a transition. It answers false
        /// when the view is not a UserControl or its DataContext is not a LadderEditorVM.
        /// </summary>
        private bool OnIsTransitionHandler()
        {
            return (LadderEditorView as UserControl)?.DataContext is LadderEditorVM editorVM ? editorVM.OnIsTransitionHandler() : false;
        }
        /// <summary>
        /// Works the same way as OnIsTransitionHandler, but the fallback is true. Without an editor
        /// VM, an FB is treated as able to invoke another FB.
        /// </summary>
        private bool OnFbCanInvokeFbHandler()
        {
            return (LadderEditorView as UserControl)?.DataContext is LadderEditorVM editorVM ? editorVM.OnFbCanInvokeFbHandler() : true;
        }

        /// <summary>
        /// 取得變數名稱的錯誤訊息字串
        /// </summary>
        /// <param name="value">變數名稱</param>
        /// <returns>null則名稱正確，若有錯誤則回覆錯誤訊息字串</returns>
        public string OnGetVarNameError(string value)
        {
            // A null result means the name is acceptable. The same 42 is passed as the limit in
            // OnGetVarNameLengthError, so both checks agree on the limit.
            return ValidationNameHelper.GetNameError(value, 42);
        }

        /// <summary>
        /// 取得變數名稱長度超過上限的錯誤訊息字串
        /// </summary>
        /// <param name="value">變數名稱</param>
        /// <returns>null則名稱正確，若有錯誤則回覆錯誤訊息字串</returns>
        public string OnGetVarNameLengthError(string value)
        {
            // A name is length-checked only when it first passes the format check. A badly
            // formatted name falls through and returns null here.
            if (ValidationNameHelper.IsValidVarNameFormat(value))
            {
                // The localized maximum-characters message is returned exactly when
                // IsNameLengthUnderLimit returns true for the limit 42.
                if (ValidationNameHelper.IsNameLengthUnderLimit(value, 42))
                {
                    return UIFrameworkManager.LanguageManager.GetString("PRG_VAR_MAXIMUM_CHARACTERS_VIOLATION");
                }
            }
            return null;
        }

        /// <summary>
        /// 判斷某變數是否為命名允許
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        //[SRS_TA_FR_09_09_01_06_01_002]
        public bool OnIsValidObjectName(string value)
        {
            // Precondition: VariableTableView must be the VariableTable view type, and its
            // DataContext must be a VariableTableViewModel. Otherwise one of the as casts yields
            // null and the chained member access throws a NullReferenceException.
            return ((VariableTableView as PelreLin.DranoVel.VariableTable.VariableTableView).DataContext as VariableTableViewModel).KeyWordManager.IsValidObjectName(value);
        }

        /// <summary>
        /// From Global Var WorkSheet取得單個Var數據
        /// 
        /// 先尋找Local Variable，沒找到再找Global Variable
        /// 
        /// </summary>
        /// <param name="varName">Var名稱字串</param>
        /// <returns>Variable物件</returns>
        public Variable OnTryGetVarInLocalAndGlobal(string varName)
        {
            // The result stays null when nobody subscribes to
            // OnGraphicLangTryGetVarInLocalAndGlobalEvent or when varName is null. A null name is
            // never handed to the subscriber.
            Variable var = null;

            if (this.OnGraphicLangTryGetVarInLocalAndGlobalEvent != null)
            {
                if (varName != null)
                {
                    // The subscriber receives the local worksheet, so it can search locals before
                    // globals, along with a true flag passed unchanged.
                    this.OnGraphicLangTryGetVarInLocalAndGlobalEvent.Invoke(this.localVarWorkSheet, varName, out var, true);
                }
            }
            return var;
        }


        /// <summary>
        /// 取得某變數的【變數裝置名稱】與【變數名稱】所組成的字串，對應的變數位址與資料型態
        /// </summary>
        /// <param name="sourceAndVarName">【變數裝置名稱】與【變數名稱】所組成的字串</param>
        /// <param name="address">out 變數位址</param>
        /// <param name="type">out 變數資料型態</param>
        /// <returns>成功取得或失敗取得變數位址與資料型態</returns>
        public bool OnTryGetVarAddressAndTypeWithSourceAndVarName(string sourceAndVarName, out string address, out BaseType type)
        {
            // Out parameters must be assigned on every path. These defaults are what the caller
            // sees when no subscriber exists: false, an empty address and a null type. When a
            // subscriber exists, it overwrites both values.
            address = string.Empty;
            type = null;

            return this.OnTryGetVarAddressAndTypeWithSourceAndVarNameEvent?.Invoke(sourceAndVarName, out address, out type) ?? false;
        }


        /// <summary>
        /// From Local Var WorkSheet取得單個Var數據
        /// </summary>
        /// <param name="name">Var名稱字串</param>
        /// <returns>Variable物件</returns>
        public Variable OnTryGetVarInLocal(string varName)
        {
            // Searches this document's own localVarWorkSheet. To search another worksheet, call
            // TryGetVarInLocal directly.
            return this.TryGetVarInLocal(this.localVarWorkSheet, varName);
        }


        /// <summary>
        /// From指定的Local Var WorkSheet取得單個Var數據
        /// </summary>
        /// <param name="localVarWorkSheet">指定的Local Var WorkSheet</param>
        /// <param name="name">Var名稱字串</param>
        /// <returns>Variable物件</returns>
        public Variable TryGetVarInLocal(LocalVarWorkSheet localVarWorkSheet, string varName)
        {
            // Returns null when the worksheet is null. When the worksheet is not null, varName
            // must be non-null, because Contains is called on it.
            Variable var = null;

            if (localVarWorkSheet != null)
            {
                // Convert variable name string if it included a specific characters
                if (varName.Contains('['))         // convert remove index variable
                {
                    // Only the base name is looked up, with indexing stripped first. For example,
                    // "arr[3].x" becomes "arr", and "st.a[2]" becomes "st.a" here and then "st" at
                    // the next step.
                    varName = varName.Split('[').First();
                }

                if (varName.Contains('.'))         // convert remove structure variable
                {
                    // The member path is cut off after the index, so a structure variable resolves
                    // to its root declaration rather than the member.
                    varName = varName.Split('.').First();
                }

                ((VarWorkSheet)localVarWorkSheet).TryGetVariableByName(varName, out var);

                return var;
            }

            return var;
        }

        /// <summary>
        /// From Global Var WorkSheet取得單個Var數據
        /// </summary>
        /// <param name="name">Var名稱字串</param>
        /// <returns>Variable物件</returns>
        public Variable OnTryGetVarInGlobal(string varName)
        {
            // Mirrors OnTryGetVarInLocalAndGlobal, but the subscriber receives only the name and
            // searches globals. The result is null when there is no subscriber or the name is
            // null.
            Variable var = null;

            if (this.OnGraphicLangTryGetVarInGlobalEvent != null)
            {
                if (varName != null)
                {
                    this.OnGraphicLangTryGetVarInGlobalEvent.Invoke(varName, out var);
                }
            }

            return var;
        }

        /// <summary>
        ///  是否為Axis Variable(Base on Global Variable)
        /// </summary>
        /// <param name="varName">variable name</param>
        /// <returns></returns>
        public bool OnTryGetAxisVariableByName(string varName)
        {
            // Only the subscriber's boolean answer is kept. The axis worksheet it reports through
            // the out parameter is discarded.
            bool isAxisVariable = false;

            // This receives the out value from the event invocation and is not read afterwards.
            AxesVarWorkSheet axisVarWorkSheet;

            if (this.OnGraphicLangTryGetAxisVariableByNameEvent != null)
            {
                if (varName != null)
                {
                    isAxisVariable = this.OnGraphicLangTryGetAxisVariableByNameEvent.Invoke(varName, out axisVarWorkSheet);
                }
            }

            return isAxisVariable;
        }

        /// <summary>
        /// 驗證是否為已定義的DUT
        /// </summary>
        /// <param name="typeName">該DUT名稱</param>
        /// <param name="derDataType">回傳DataType</param>
        /// <returns>回傳DUT是否存在</returns>
        public bool OnTryGetDutHandler(string typeName, out DataType derDataType)
        {
            // Returns false with a null derDataType when DutManager is null or does not know
            // typeName. derDataType is set only on success.
            bool resultbool = false;
            derDataType = null;
            if (DutManager != null)
            {
                DataType dataType = null;
                resultbool = DutManager.TryGetDut(typeName, out dataType);
                if (resultbool)
                {
                    derDataType = (DataType)dataType;
                }
            }
            return resultbool;
        }

        /// <summary>
        /// 驗證是否為已定義的DUT，並依照nextElements回傳最後一個element
        /// </summary>
        /// <param name="dutType">該DUT型別</param>
        /// <param name="nextElements">該DUT持有的最後一個element</param>
        /// <returns>回傳最後element結構</returns>
        public Variable OnTryGetDutLastElementHandler(DataType dutType, string[] nextElements)
        {
            // nextElements is the chain of member names to follow inside dutType. For example, {
            // "a", "b" } resolves to the element reached by a then b. The result is null when
            // DutManager is null, or whatever TryGetDutLastElement returns.
            Variable variable = null;
            if (DutManager != null)
            {
                variable = DutManager.TryGetDutLastElement(dutType, nextElements);
            }
            return variable;
        }

        /// <summary>
        /// 取得邏輯命令的腳位參數
        /// </summary>
        /// <param name="name">邏輯命令名字</param>
        /// <param name="parameter">out邏輯命令資訊</param>
        /// <returns>是否可成功取得邏輯命令資訊</returns>
        private bool OnTryGetLogicCommandParametersByName(string name, ref List<BlockParameter> parameter)
        {
            #region 變數宣告
            // cnt, pinName and varTypes are filled by the compare-command subscriber through ref.
            // Together they describe the command's input pins.
            bool isSucceed = false;

            int cnt = 0;
            List<string> pinName = new List<string>();
            List<List<BaseType>> varTypes = new List<List<BaseType>>();

            #endregion

            bool isOrBlock = false;
            // Without a subscriber, the result is false and parameter is left untouched.
            isSucceed = OnGraphicLangTryGetCompareCommandByNameEvent != null
                ? OnGraphicLangTryGetCompareCommandByNameEvent.Invoke(name, ref cnt, ref pinName, ref varTypes, ref isOrBlock)
                : false;

            // Success alone is not enough: an empty varTypes list also adds nothing to parameter.
            if (isSucceed && varTypes.Count > 0)
            {
                // Loops cnt times and indexes pinName and varTypes by position, so the subscriber
                // must return at least cnt entries in each. A shorter list throws
                // ArgumentOutOfRangeException.
                for (int i = 0; i < cnt; i++)
                {
                    // Each pin becomes one BlockParameter whose default DataType is the first
                    // accepted type. For example, cnt 2, names ["IN1","IN2"] and types [[A,B],[A]]
                    // append IN1 with type A accepting A and B, then IN2 with type A accepting
                    // only A.
                    BlockParameter JsonStr = new BlockParameter();
                    JsonStr.Name = pinName[i];
                    JsonStr.DataType = varTypes[i][0];
                    JsonStr.AcceptVarTypeList = varTypes[i];
                    // Entries are appended to the caller's list, which is not cleared first, so
                    // parameter must be non-null and any existing items are kept.
                    parameter.Add(JsonStr);
                }
            }

            return isSucceed;
        }

        /// <summary>
        /// 取得邏輯命令資訊
        /// </summary>
        /// <param name="instructionName">指令名稱</param>
        /// <param name="inputAmount">此指令的輸入數量</param>
        /// <param name="insPinsName">此指令的輸入腳位名稱</param>
        /// <param name="insPinsType">此指令的輸入腳位列表與腳位類型</param>
        /// <param name="isOrBlock">是否為OR型態指令</param>
        /// <returns>是否可成功取得邏輯命令</returns>
        public bool OnTryGetLogicCommandInfoByName(string instructionName, ref int inputAmount, ref List<string> pinsName, ref List<List<BaseType>> inputTypes, ref bool isOrBlock)
        {
            // When the built-in compare command tool is absent, the code takes the else branch.
            // There the lists come back null, not empty, so callers must handle both null and
            // empty lists.
            if (Option.OnIsToolExisted(LDToolPattern.BUILT_IN_COMPARE_COMMAND))
            {
                // A name is accepted only if it appears in the library's compare command list and
                // also in ValidLogicCommands. The == true comparison turns a null anywhere in the
                // chain into false.
                bool result = libraryFunction?.CompareCommandManager?.GetCompareCommandNameList()?.Contains(instructionName) == true && ValidLogicCommands.Contains(instructionName);
                if (this.OnGraphicLangTryGetCompareCommandByNameEvent != null)
                {
                    // A rejected name resets every ref argument to empty lists, zero and false, so
                    // the caller never sees stale values.
                    if (result == false)
                    {
                        pinsName = new List<string>();
                        inputTypes = new List<List<BaseType>>();
                        inputAmount = 0;
                        isOrBlock = false;
                    }
                    else
                    {
                        // The subscriber fills the ref arguments, but its own return value is
                        // ignored. The method still returns result, which was computed above.
                        OnGraphicLangTryGetCompareCommandByNameEvent.Invoke(instructionName, ref inputAmount, ref pinsName, ref inputTypes, ref isOrBlock);
                    }
                }
                else
                {
                    // With no subscriber, the ref arguments are reset to empty values, yet result
                    // is returned unchanged. A valid name can therefore return true with zero
                    // inputs.
                    pinsName = new List<string>();
                    inputTypes = new List<List<BaseType>>();
                    inputAmount = 0;
                    isOrBlock = false;
                }
                return result;
            }
            else
            {
                pinsName = null;
                inputTypes = null;
                inputAmount = 0;
                isOrBlock = false;

                return false;
            }
        }

        /// <summary>
        /// 取得命令的對應邏輯命令
        /// </summary>
        /// <param name="instructionName">指令名稱</param>
        /// <returns>邏輯命令名稱</returns>
        private string OnTryGetCompareInstructionByInstructionNameHandler(string instructionName)
        {
            // Forwards the instruction name to the subscriber, which maps it to its compare
            // instruction name.
            if (this.OnGraphicLangTryGetCompareInstructionByInstructionNameEvent != null)
            {
                return this.OnGraphicLangTryGetCompareInstructionByInstructionNameEvent.Invoke(instructionName);
            }

            // An empty string, not null, signals that no subscriber is attached.
            return string.Empty;
        }

    }
}
