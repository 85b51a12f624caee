/*
 * Connects a ladder canvas view model to the document view model that owns it. The canvas can then
 * ask the document about names, variables, POUs, APIs, addresses, comments and device or online
 * state, and can pass editing, bookmark, drag-and-drop, IntelliSense, register lock and trigger,
 * and trace-into requests back to it. BindingCanvasVMEvent finds the canvas by going from the
 * editor view through two data contexts. It copies the shared project, device, debug and
 * breakpoint objects onto the canvas, then subscribes this view model's handlers one event at a
 * time. UnBindingEditorVMEvent works on the editor view model instead: it detaches editor-level
 * handlers and clears that model's breakpoint collection and online edit manager.
 */
using PelreLin.DranoVel.Programming.LadderEditor;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using System;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.UIFramework;
using Caliburn.Micro;
using PelreLin.DranoVel.Programming.Utility.OnlineEdit;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public partial class LadderViewModel
    {
        /// <summary>
        /// Expects LadderEditorView to be a UserControl whose DataContext is a LadderEditorVM, and
        /// that model's LadderCanvasView to carry a LadderCanvasVM as its DataContext. Each
        /// subscription below runs only while a count on the canvas is zero. Provided each count
        /// tracks its event's subscribers, calling this method again after a rebind does not attach
        /// a second copy of any handler.
        /// </summary>
        private void BindingCanvasVMEvent()
        {
            // The ?. covers only the first step. If an earlier cast fails, reading the next member
            // (LadderCanvasView or DataContext) throws. If only the last cast fails, panelVM is
            // null and the assignment just below throws instead.
            LadderCanvasVM panelVM = (((LadderEditorView as System.Windows.Controls.UserControl)?.DataContext as LadderEditorVM).LadderCanvasView as LadderCanvasView).DataContext as LadderCanvasVM;

            // The canvas gets the same project event object instance that this document holds, not
            // a separate one.
            panelVM.ProjectEventObject = ProjectEventObject;

            // When no device info is held yet, ReInitDeviceInfoObject is stored in the field, so
            // later calls reuse it. If that value is also null, the ?. below sets DebugAdaptor to
            // null instead of throwing, and DeviceInfoObject is set to null as well.
            if (this.deviceInfoObject == null)
            {
                this.deviceInfoObject = ReInitDeviceInfoObject;
            }
            panelVM.DebugAdaptor = this.deviceInfoObject?.DebugAdaptor;

            panelVM.DeviceInfoObject = this.deviceInfoObject;


            // The breakpoint callbacks are assigned, not added with +=, so each call replaces
            // whatever the canvas held before with this view model's handlers.
            panelVM.OnSetBreakPointHandler = OnSetBreakPointHandler;
            panelVM.OnUnsetBreakPointHandler = OnUnsetBreakPointHandler;

            // IsDocumentActiveEvent is a Func<bool> event, and invoking a multicast Func returns
            // only the last handler's value, so one subscriber means one answer. If another object
            // subscribed first, the count is not zero, this handler is skipped, and the canvas
            // keeps asking the earlier subscriber.
            if (panelVM.IsDocumentActiveCount == 0)
            {
                panelVM.IsDocumentActiveEvent += new Func<bool>(IsDocumentActiveHandler);
            }

            // Naming queries follow the same single-subscriber rule. One event maps a proposed
            // name to a name without duplicates (string to string); another answers a validity
            // check (string to bool).
            if (panelVM.GetVaildNameWithoutDuplicateCount == 0)
            {
                panelVM.GetVaildNameWithoutDuplicate += new Func<string, string>(GetVaildNameWithoutDuplicateHandler);
            }
            if (panelVM.IsValidObjectNameCount == 0)
            {
                panelVM.IsValidObjectName += new Func<string, bool>(OnIsValidObjectNameHandler);
            }

            // The is-transition and is-POU-member queries use handler delegate types declared in
            // the Model namespace, and this view model supplies the answers.
            if (panelVM.IsTransitionEventCount == 0)
            {
                panelVM.OnIsTransitionEvent += new PelreLin.DranoVel.Programming.Model.IsTransitionHandler(OnIsTransitionHandler);
            }

            if (panelVM.IsPouMemberEventCount == 0)
            {
                panelVM.OnIsPouMemberEvent += new PelreLin.DranoVel.Programming.Model.IsPouMemberHandler(OnIsPouMemberHandler);
            }
            // Network block and network FB/function block updates requested by the canvas are
            // carried out by UpdateNetworkBlock and UpdateNetworkFbFnBlock on this view model.
            if (panelVM.UpdateNetworkBlockCount == 0)
            {
                panelVM.OnUpdateNetworkBlockEvent += new PelreLin.DranoVel.Programming.Model.UpdateNetworkBlockHandler(UpdateNetworkBlock);
            }

            if (panelVM.UpdateNetworkFbFnBlockCount == 0)
            {
                panelVM.OnUpdateNetworkFbFnBlockEvent += new PelreLin.DranoVel.Programming.Model.UpdateNetworkFbFnBlockHandler(UpdateNetworkFbFnBlock);
            }

            // Bookmark toggle, bookmark disable and sort-index updates raised on the canvas are
            // handled by this document's bookmark methods.
            if (panelVM.ToggleBookmarkCount == 0)
            {
                panelVM.OnToggleBookmarkEvent += ToggleBookmark;
            }

            if (panelVM.DisableBookmarkCount == 0)
            {
                panelVM.OnDisableBookmarkEvent += DisableBookmark;
            }

            if (panelVM.BookmarksUpdateSortIndexEventCount == 0)
            {
                panelVM.OnBookmarksUpdateSortIndexEvent += OnBookmarksUpdateSortIndexHandler;
            }

            // Drag-and-drop insertion of instructions, library FBs, FBs and methods is routed
            // here. The IsFbDef query is subscribed among these inserts under its own count.
            if (panelVM.DragDropInsertInstructionCount == 0)
            {
                panelVM.OnDragDropInsertInstructionEvent += DragDropInsertInstruction;
            }
            if (panelVM.DragDropInsertLibraryFBCount == 0)
            {
                panelVM.OnDragDropInsertLibraryFBEvent += new PelreLin.DranoVel.Programming.Model.DragDropInsertLibraryFBHandler(DragDropInsertLibraryFB);
            }
            if (panelVM.IsFbDefEventCount == 0)
            {
                panelVM.OnIsFbDefEvent += IsFbDef;
            }
            if (panelVM.DragDropInsertFBCount == 0)
            {
                panelVM.OnDragDropInsertFBEvent += new PelreLin.DranoVel.Programming.Model.DragDropInsertFBHandler(DragDropInsertFB);
            }
            if (panelVM.DragDropInsertMethodCount == 0)
            {
                panelVM.OnDragDropInsertMethodEvent += DragDropInsertMethod;
            }
            // Instruction lookup, instruction info, instruction adding and check-ID requests are
            // all answered by this view model.
            if (panelVM.FindInstructionEventCount == 0)
            {
                panelVM.FindInstructionEvent += FindInstructionHandler;
            }


            if (panelVM.GetInstructionInfoEventCount== 0)
            {
                panelVM.GetInstructionInfoEvent += OnGetInstructionInfoHandler;
            }
            if (panelVM.AddInstructionEventCount == 0)
            {
                panelVM.AddInstructionEvent += OnAddInstructionHandler;
            }

            if (panelVM.GetCheckIDEventCount == 0)
            {
                panelVM.OnGetCheckIDEvent += OnGetCheckIDHandler;
            }

            // Typed instruction entry and its cancellation go to KeyinInstruction and
            // CancelKeyinInstruction.
            if (panelVM.KeyinInstructionCount == 0)
            {
                panelVM.OnKeyinInstructionEvent += KeyinInstruction;
            }

            if (panelVM.CancelKeyinInstructionEventCount == 0)
            {
                panelVM.OnCancelKeyinInstructionEvent += CancelKeyinInstruction;
            }

            if (panelVM.CheckAddSymbolCount == 0)
            {
                panelVM.OnCheckAddSymbolEvent += OnCheckAddSymbol;
            }

            if (panelVM.CheckAutoGenSymbolEventCount == 0)
            {
                panelVM.OnCheckAutoGenSymbolEvent += OnCheckAutoGenSymbolHandler;
            }

            if (panelVM.CheckUnGenSymbolsEventCount == 0)
            {
                panelVM.OnCheckUnGenSymbolsEvent += OnCheckUnGenSymbolsHandler;
            }

            if (panelVM.CheckAddSymbolForFbInstanceCount == 0)
            {
                panelVM.OnCheckAddSymbolForFbInstanceEvent += OnCheckAddSymbolForFbInstance;
            }

            if (panelVM.IsAddSymbolHandlingEventCount == 0)
            {
                panelVM.OnIsAddSymbolHandlingEvent += OnIsAddSymbolHandlingHandler;
            }


            // Every IntelliSense popup action lands on this view model: content update, next and
            // previous item, page up and down, confirm, cancel, hide, and the content-exists
            // query.
            if (panelVM.UpdateIntelliSenseContentCount == 0)
            {
                panelVM.OnUpdateIntelliSenseContentEvent += OnUpdateIntelliSenseContent;
            }

            if (panelVM.MoveToNextIntelliSenseItemCount == 0)
            {
                panelVM.OnMoveToNextIntelliSenseItemEvent += OnMoveToNextIntelliSenseItem;
            }
            if (panelVM.MoveToPreviousIntelliSenseItemCount == 0)
            {
                panelVM.OnMoveToPreviousIntelliSenseItemEvent += OnMoveToPreviousIntelliSenseItem;
            }
            if (panelVM.PageUpIntelliSenseCount == 0)
            {
                panelVM.OnPageUpIntelliSenseEvent += OnPageUpIntelliSense;
            }
            if (panelVM.PageDownIntelliSenseCount == 0)
            {
                panelVM.OnPageDownIntelliSenseEvent += OnPageDownIntelliSense;
            }
            if (panelVM.ConfirmIntelliSenseContentCount == 0)
            {
                panelVM.OnConfirmIntelliSenseContentEvent += OnConfirmIntelliSenseContent;
            }

            if (panelVM.CancelIntelliSenseContentCount == 0)
            {
                panelVM.OnCancelIntelliSenseContentEvent += OnCancelIntelliSenseContent;
            }

            if (panelVM.HideIntelliSensePopupCount == 0)
            {
                panelVM.OnHideIntelliSensePopupEvent += OnHideIntelliSensePopup;
            }
            if (panelVM.IsIntelliSenseContentExistEventCount == 0)
            {
                panelVM.OnIsIntelliSenseContentExistEvent += OnIsIntelliSenseContentExist;
            }
            // The canvas fetches variable name errors and name length errors from this document.
            if (panelVM.GetVarNameErrorCount == 0)
            {
                panelVM.OnGetVarNameErrorEvent += OnGetVarNameError;
            }
            if (panelVM.GetVarNameLengthErrorCount == 0)
            {
                panelVM.OnGetVarNameLengthErrorEvent += OnGetVarNameLengthError;
            }

            if (panelVM.IsValidObjectNameCount == 0)
            {
                panelVM.OnIsValidObjectNameEvent += OnIsValidObjectNameHandler;
            }


            // Variable lookups by name: local and global scope together, global only, local only,
            // address and type by source and name, and axis variables by name.
            if (panelVM.TryGetVarInLocalAndGlobalCount == 0)
            {
                panelVM.OnTryGetVarInLocalAndGlobalEvent += OnTryGetVarInLocalAndGlobal;
            }

            if (panelVM.TryGetVarAddressAndTypeWithSourceAndVarNameCount == 0)
            {
                panelVM.OnTryGetVarAddressAndTypeWithSourceAndVarNameEvent += OnTryGetVarAddressAndTypeWithSourceAndVarName;
            }
            if (panelVM.TryGetVarInGlobalCount == 0)
            {
                panelVM.OnTryGetVarInGlobalEvent += OnTryGetVarInGlobal;
            }
            if (panelVM.TryGetVarInLocalCount == 0)
            {
                panelVM.OnTryGetVarInLocalEvent += OnTryGetVarInLocal;
            }

            if (panelVM.TryGetAxisVariableByNameEventCount == 0)
            {
                panelVM.OnTryGetAxisVariableByNameEvent += OnTryGetAxisVariableByName;
            }

            // DUT lookups (including the last element) and the function block and FB instance
            // existence checks.
            if (panelVM.TryGetDutEventCount == 0)
            {
                panelVM.OnTryGetDutEvent += OnTryGetDutHandler;
            }

            if (panelVM.TryGetDutLastElementEventCount == 0)
            {
                panelVM.OnTryGetDutLastElementEvent += OnTryGetDutLastElementHandler;
            }
            if (panelVM.IsFunctionBlockEventCount == 0)
            {
                panelVM.OnIsFunctionBlockEvent += OnIsFunctionBlockHandler;
            }
            if (panelVM.IsFunctionBlockInstanceExistEventCount == 0)
            {
                panelVM.OnIsFunctionBlockInstanceExistEvent += OnIsFunctionBlockInstanceExistHandler;
            }

            // API lookups by name (info, number and the API itself), compare commands by name, and
            // the API and SyvoNia manual keys by name.
            if (panelVM.TryGetApiInfoByNameEventCount == 0)
            {
                panelVM.OnTryGetApiInfoByNameEvent += OnTryGetApiInfoByNameHandler;
            }

            if (panelVM.TryGetApiNumberByNameEventCount == 0)
            {
                panelVM.OnTryGetApiNumberByNameEvent += OnTryGetApiNumberByNameHandler;
            }

            if (panelVM.TryGetApiByNameEventCount == 0)
            {
                panelVM.OnTryGetApiByNameEvent += OnTryGetApiByName;
            }

            if (panelVM.TryGetCompareCommandByNameEventCount == 0)
            {
                panelVM.OnTryGetCompareCommandByNameEvent += OnTryGetCompareCommandByName;
            }
            if (panelVM.TryGetApiManualKeyByNameEventCount == 0)
            {
                panelVM.OnTryGetApiManualKeyByNameEvent += OnTryGetApiManualKeyByName;
            }

            if (panelVM.TryGetSyvoNiaManualKeyByNameEventCount == 0)
            {
                panelVM.OnTryGetSyvoNiaManualKeyByNameEvent += OnTryGetSyvoNiaManualKeyByName;
            }

            // POU lookups: FB and function POUs with their pins, names and parameters, FB method
            // parameters, methods by global ID, and existence checks for methods and POUs.
            if (panelVM.TryGetFbPouByNameEventCount == 0)
            {
                panelVM.OnTryGetFbPouByNameEvent += OnTryGetFbPouByName;
            }

            if (panelVM.TryGetFbPouPinByNameEventCount == 0)
            {
                panelVM.OnTryGetFbPouPinByNameEvent += OnTryGetFbPouPinByName;
            }

            if (panelVM.TryGetFunctionPouByNameEventCount == 0)
            {
                panelVM.OnTryGetFunctionPouByNameEvent += OnTryGetFunctionPouByName;
            }

            if (panelVM.TryGetFunctionPouPinByNameEventCount == 0)
            {
                panelVM.OnTryGetFunctionPouPinByNameEvent += OnTryGetFunctionPouPinByName;
            }

            if (panelVM.TryGetFbPouNameEventCount == 0)
            {
                panelVM.OnTryGetFbPouNameEvent += OnTryGetFbPouName;
            }

            if (panelVM.TryGetFunctionPouNameEventCount == 0)
            {
                panelVM.OnTryGetFunctionPouNameEvent += OnTryGetFunctionPouName;
            }

            if (panelVM.TryGetMethodByGlobalIdEventCount==0)
            {
                panelVM.OnTryGetMethodByGlobalIdEvent += OnTryGetMethodByGlobalId;
            }

            if (panelVM.IsMethodExistEventCount == 0)
            {
                panelVM.OnIsMethodExistEvent += OnIsMethodExist;
            }

            if (panelVM.IsPouExistEventCount == 0)
            {
                panelVM.OnIsPouExistEvent += OnIsPouExistHandler;
            }

            if (panelVM.TryGetFbPouParametersByNameEventCount == 0)
            {
                panelVM.OnTryGetFbPouParametersByNameEvent += OnTryGetFbPouParametersByName;
            }

            if (panelVM.TryGetFbMethodParametersByNameEventCount == 0)
            {
                panelVM.OnTryGetFbMethodParametersByNameEvent += OnTryGetFbMethodParametersByName;
            }

            if (panelVM.TryGetFunctionPouParametersByNameEventCount == 0)
            {
                panelVM.OnTryGetFunctionPouParametersByNameEvent += OnTryGetFunctionPouParametersByName;
            }
            // Logic command info and parameters by name, and compare instructions by instruction
            // name.
            if (panelVM.TryGetLogicCommandInfoByNameEventCount == 0)
            {
                panelVM.OnTryGetLogicCommandInfoByNameEvent += OnTryGetLogicCommandInfoByName;
            }
            if (panelVM.TryGetLogicCommandParametersByNameEventCount == 0)
            {
                panelVM.OnTryGetLogicCommandParametersByNameEvent += OnTryGetLogicCommandParametersByName;
            }

            if (panelVM.TryGetCompareInstructionByInstructionNameEventCount == 0)
            {
                panelVM.OnTryGetCompareInstructionByInstructionNameEvent += OnTryGetCompareInstructionByInstructionNameHandler;
            }
            // Address-based lookups: address and address type in local and global scope, and the
            // variable or variable instance found at an address.
            if (panelVM.TryGetVarAddressInLocalAndGlobalScopeEventCount == 0)
            {
                panelVM.OnTryGetVarAddressInLocalAndGlobalScopeEvent += OnTryGetVarAddressInLocalAndGlobalScope;
            }
            if (panelVM.TryGetVarAddressTypeInLocalAndGlobalScopeEventCount == 0)
            {
                panelVM.OnTryGetVarAddressTypeInLocalAndGlobalScopeEvent += OnTryGetVarAddressTypeInLocalAndGlobalScope;
            }
            if (panelVM.TryGetVarInLocalAndGlobalByAddressEventCount == 0)
            {
                panelVM.OnTryGetVarInLocalAndGlobalByAddressEvent += OnTryGetVarInLocalAndGlobalByAddressHandler;
            }
            if (panelVM.TryGetVarInstanceInLocalAndGlobalByAddressEventCount == 0)
            {
                panelVM.OnTryGetVarInstanceInLocalAndGlobalByAddressEvent += OnTryGetVarInstanceInLocalAndGlobalByAddressHandler;
            }
            // Address checks the canvas applies to user input: whether a typed address is valid,
            // whether an address and a type are monitorable, whether an address can be forced on
            // and off or triggered, and whether it fits a data type.
            if (panelVM.IsValidUserKeyinVarAddressEventCount == 0)
            {
                panelVM.OnIsValidUserKeyinVarAddressEvent += OnGraphicLangIsValidUserKeyinVarAddressHandler;
            }
            if (panelVM.IsMonitorableAddressEventCount == 0)
            {
                panelVM.OnIsMonitorableAddressEvent += OnGraphicLangIsMonitorableAddressHandler;
            }

            if (panelVM.IsMonitorableTypeEventCount == 0)
            {
                panelVM.OnIsMonitorableTypeEvent += OnGraphicLangIsMonitorableTypeHandler;
            }
            if (panelVM.CanAddressBeForceOnAndOffEventCount == 0)
            {
                panelVM.OnCanAddressBeForceOnAndOffEvent += OnGraphicLangCanAddressBeForceOnAndOffHandler;
            }
            if (panelVM.CanAddressBeTriggerEventCount == 0)
            {
                panelVM.OnCanAddressBeTriggerEvent += OnGraphicLangCanAddressBeTriggerHandler;
            }
            if (panelVM.OnIsValidDataTypeAddressEventCount == 0)
            {
                panelVM.OnIsValidDataTypeAddressEvent += OnGraphicLangIsValidDataTypeAddressHandler;
            }
            // FB POU attributes by name come from this document.
            if (panelVM.TryGetFbPouAttrByNameEventCount == 0)
            {
                panelVM.OnTryGetFbPouAttrByNameEvent += OnTryGetFbPouAttrByName;
            }

            // PLC state queries and the SFC POU check by name.
            if (panelVM.TryGetPlcStatesEventCount == 0)
            {
                panelVM.OnTryGetPlcStatesEvent += OnTryGetPlcStates;
            }
            if (panelVM.IsSFCPouCheckByNameEventCount == 0)
            {
                panelVM.OnIsSFCPouCheckByNameEvent += OnIsSFCPouCheckByName;
            }

            // Comment queries: reading a comment by address, asking whether comments are
            // available, trying to set one, and reading variable sub-comments across local and
            // global scope.
            if (panelVM.TryGetCommentByAddressEventCount == 0)
            {
                panelVM.OnTryGetCommentByAddressEvent += OnGraphicLangTryGetCommentByAddressHandler;
            }
            
            if (panelVM.IsCommentAvailableEventCount == 0)
            {
                panelVM.OnIsCommentAvailableEvent += OnGraphicLangIsCommentAvailableHandler;
            }
            
            if (panelVM.TrySetCommentEventCount == 0)
            {
                panelVM.OnTrySetCommentEvent += OnGraphicLangTrySetCommentHandler;
            }

            if (panelVM.TryGetVarSubCmtInLocalAndGlobalEventCount == 0)
            {
                panelVM.TryGetVarSubCmtInLocalAndGlobalEvent += TryGetVarSubCmtInLocalAndGlobalHandler;
            }

            // Monitor list queries (updating and updated) and the DisplayOct query are answered
            // here.
            if (panelVM.IsUpdatingMonitorListEventCount == 0)
            {
                panelVM.OnIsUpdatingMonitorListEvent += OnIsUpdatingMonitorListHandle;
            }
            if (panelVM.IsUpdatedMonitorListEventCount == 0)
            {
                panelVM.OnIsUpdatedMonitorListEvent += OnIsUpdatedMonitorListHandler;
            }
            if (panelVM.IsDeviceDisplayOctEventCount == 0)
            {
                panelVM.OnIsDeviceDisplayOctEvent += OnIsDeviceDisplayOctHandler;
            }

            // Online status query.
            if (panelVM.IsOnlineEventCount == 0)
            {
                panelVM.OnIsOnlineEvent += OnIsOnlineHandler;
            }

            // Boolean and value edits on the canvas are handed to this view model, both while
            // editing is in progress and after a change.
            if (panelVM.BooleanStateChangedEventCount == 0)
            {
                panelVM.OnBooleanStateChangedEvent += OnBooleanStateChangedHandler;
            }

            if (panelVM.BooleanStateEditingEventCount == 0)
            {
                panelVM.OnBooleanStateEditingEvent += OnBooleanStateEditingHandler;
            }

            if (panelVM.ValueChangedEventCount == 0)
            {
                panelVM.OnValueChangedEvent += OnValueChangedHandler;
            }

            if (panelVM.ValueEditingEventCount == 0)
            {
                panelVM.OnValueEditingEvent += OnValueEditingHandler;
            }

            // Enum queries (defined values, a single value, and whether an enum is defined) plus
            // the Markdown help request.
            if (panelVM.GetEnumDefinedEventCount == 0)
            {
                panelVM.OnGetEnumDefinedEvent += OnGraphicLangGetEnumDefinedHandler;
            }
            if (panelVM.GetEnumValueEventCount == 0)
            {
                panelVM.OnGetEnumValueEvent += OnGraphicLangGetEnumValueHandler;
            }
            if (panelVM.IsEnumDefinedEventCount == 0)
            {
                panelVM.OnIsEnumDefinedEvent += OnGraphicLangIsEnumDefinedHandler;
            }
            if (panelVM.GraphicLangShowMarkDownHelpEventCount == 0)
            {
                panelVM.OnGraphicLangShowMarkDownHelpEvent += OnGraphicLangShowMarkDownHelpHandler;
            }

            // The canvas asks this view model whether the document is an online edit target.
            if (panelVM.IsOnlineEditTargetEventCount == 0)
            {
                panelVM.OnIsOnlineEditTargetEvent += IsOnlineEditTarget;
            }

            // Register lock, unlock, unlock-all, and rising and falling trigger commands run
            // LockExecute, UnLockExecute, UnLockAllExecute, RisingTriggerExecute and
            // FallingTriggerExecute.
            if (panelVM.LockBooleanRegisterEventCount== 0)
            {
                panelVM.OnLockBooleanRegisterEvent += LockExecute;
            }
            if (panelVM.UnlockBooleanRegisterEventCount== 0)
            {
                panelVM.OnUnlockBooleanRegisterEvent += UnLockExecute;
            }
            if (panelVM.UnlockAllBooleanRegistersEventCount== 0)
            {
                panelVM.OnUnlockAllBooleanRegistersEvent += UnLockAllExecute;
            }
            if (panelVM.RisingTriggerRegisterEventCount == 0)
            {
                panelVM.OnRisingTriggerRegisterEvent += RisingTriggerExecute;
            }
            if (panelVM.FallingTriggerRegisterEventCount == 0)
            {
                panelVM.OnFallingTriggerRegisterEvent += FallingTriggerExecute;
            }
            // Trace-into requests (by FB instance path, into an FB, into a function) are handled
            // here, with the POU type and FB instance queries placed among them.
            if (panelVM.TraceIntoFBInstancebyPathEventCount == 0)
            {
                panelVM.OnTraceIntoFBInstancebyPathEvent += OnTraceIntoFBInstancebyPathHandler;
            }

            if (panelVM.GetPOUTypeCount==0)
            {
                panelVM.OnGetPOUTypeEvent += OnGetPOUTypeHandler;
            }

            if (panelVM.IsFBInstanceCount== 0)
            {
                panelVM.OnIsFBInstanceEvent += OnIsFBInstanceHandler;
            }

            if (panelVM.TraceIntoFBEventCount == 0)
            {
                panelVM.OnTraceIntoFBEvent += OnTraceIntoFBHandler;
            }

            if (panelVM.TraceIntoFnEventCount == 0)
            {
                panelVM.OnTraceIntoFnEvent += OnTraceIntoFnHandler;
            }
            // Adding a transition output and activating the document go to the two small handlers
            // defined after this method.
            if (panelVM.OnAddTransitionOutputEventCount==0)
            {
                panelVM.OnAddTransitionOutputEvent += OnAddTransitionOutputHandler;
            }
            if (panelVM.ActivateDocumentEventCount == 0)
            {
                panelVM.OnActivateDocumentEvent += OnActivateDocumentHandler;
            }
            // Go-to-variable-table and find-all-references each pair an action event with a Can
            // query, so the canvas can ask before acting.
            if (panelVM.GoToVariableTableEventCount == 0)
            {
                panelVM.OnGoToVariableTableEvent += OnGoToVariableTableHandler;
            }
            if (panelVM.CanGoToVariableTableEventCount == 0)
            {
                panelVM.CanGoToVariableTableEvent += CanGoToVariableTableHandler;
            }
            if (panelVM.OnFindAllReferenceEventCount == 0)
            {
                panelVM.OnFindAllReferenceEvent += OnFindAllReferenceHandler;
            }
            if (panelVM.CanFindAllReferenceEventCount == 0)
            {
                panelVM.CanFindAllReferenceEvent += CanFindAllReferenceHandler;
            }
            // The final links cover variable name validity, address format validation and the AS
            // check on FB instructions.
            if (panelVM.IsValidVarNameEventCount == 0)
            {
                panelVM.IsValidVarNameEvent += OnIsValidName;
            }
            if (panelVM.OnValidateAddressFormatCount==0)
            {
                panelVM.OnValidateAddressFormatEvent+=OnValidateAddressFormatHandler;
            }
            if (panelVM.OnIsValidFBInstructionsForASEventCount==0)
            {
                panelVM.OnIsValidFBInstructionsForASEvent += CheckIsValidFBInstructionsForAS;
            }

        }

        /// <summary>
        /// Calls the base class's Activate, so an action on the canvas can activate the document
        /// that owns it.
        /// </summary>
        private void OnActivateDocumentHandler()
        {
            base.Activate();
        }

        /// <summary>
        /// Reads the editor view model from the view on every call instead of caching it. Because
        /// the call is guarded by ?., nothing happens when the view or its DataContext has another
        /// type. The argument is this document's MemberName.
        /// </summary>
        private void OnAddTransitionOutputHandler()
        {
            (((LadderEditorView as System.Windows.Controls.UserControl)?.DataContext as LadderEditorVM))?.AddTransitionOutput(MemberName);
        }

        /// <summary>
        /// Detaches editor-level links from the given LadderEditorVM. vm itself must not be null,
        /// but each of its sub-objects may be null.
        /// </summary>
        private void UnBindingEditorVMEvent(LadderEditorVM vm)
        {
            // With ?., a null LdCommandFunction turns the test into null > 0, which is false, so
            // nothing is removed and nothing throws. A count above zero means a handler is there
            // to remove.
            if (vm.LdCommandFunction?.DragDropInsertComparisonCommandCount>0)
            {
                vm.LdCommandFunction.OnDragDropInsertComparisonCommandEvent -= DragDropInsertComparisonCommand;
            }

            // LdGraphicFunction's variable table event uses the same null-tolerant count check.
            if (vm.LdGraphicFunction?.GetVariableTableEventCount>0)
            {
                vm.LdGraphicFunction.OnGetVariableTableEvent -= GetVariableTableView;
            }

            // These two events hang directly off vm and are removed without any count check.
            vm.OnInsertLogicCommandEvent -= InsertLogicCommand;
            vm.OnGraphicLangTryGetCompareCommandByInstructionEvent -= OnGraphicLangTryGetCompareCommandByInstructionHandler;
            // Setting BreakPointCollection and OnlineEditManager to null leaves the debug and
            // online-edit helpers with no reference to those objects. Each step is skipped when
            // its helper is null.
            if (vm.LdDebugFunction != null)
            {
                vm.LdDebugFunction.BreakPointCollection = null;
            }

            if ((vm.LdOnlineEditFunction) != null) {
                vm.LdOnlineEditFunction.OnlineEditManager = null;
            }
            
        }
    }
}
