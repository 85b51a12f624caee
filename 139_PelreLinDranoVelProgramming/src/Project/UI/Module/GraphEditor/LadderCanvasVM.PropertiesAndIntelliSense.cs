/*
 * Part of the partial LadderCanvasVM class, which derives from the WPF Canvas through the
 * CaliburnCanvas alias. It declares the events through which the canvas hands editing, lookup,
 * validation, monitoring, comment and IntelliSense requests to whatever code subscribes. Each
 * event here is paired with a read-only count of its attached handlers, read from the event's
 * backing delegate field. Subscribers attach with += before the canvas raises an event. The counts
 * are the only way for outside code to see how many handlers are attached, since outside the class
 * a field-like event allows only += and -=.
 */
using PelreLin.DranoVel.Core;
using System;
using System.Reflection;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework;
using BrushConverter = System.Windows.Media.BrushConverter;
using Brushes = System.Windows.Media.Brushes;
using Point = System.Windows.Point;
using Size = System.Windows.Size;
using IDataObject = System.Windows.IDataObject;
using DragEventArgs = System.Windows.DragEventArgs;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Programming.Checker;
using PelreLin.DranoVel.Programming.TextEditor;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.ErrorCodeDefinition;
using PelreLin.DranoVel.VariableTable;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using CaliburnCanvas = System.Windows.Controls.Canvas;
using Colors = System.Windows.Media.Colors;
using Color = System.Windows.Media.Color;
using PelreLin.DranoVel.Localization;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public partial class LadderCanvasVM : CaliburnCanvas, IGraphicLangAddressUsages, IDisposable, IGraphicEventObject,
        ICommandRerouter, ICommonEdit, IFindReplace
    {

        #region 屬性

        /// <summary>
        /// Counts the handlers on OnUpdateNetworksEvent, which is declared elsewhere in the partial
        /// class. GetInvocationList returns one entry per subscription, so a handler added twice
        /// counts as 2. When nothing is attached, or the last handler has been removed with -=, the
        /// delegate field is null, and ?? turns that into 0 instead of throwing.
        /// </summary>
        public int UpdateNetworksCount => OnUpdateNetworksEvent?.GetInvocationList().Length ?? 0;

        /// <summary>
        /// A field-like event: inside this class the name reads the backing multicast delegate,
        /// which is why the property below can call GetInvocationList on it.
        /// </summary>
        public event UpdateNetworkBlockHandler OnUpdateNetworkBlockEvent;

        /// <summary>
        /// Same pattern as every count in this file: the ?. reads the delegate once. For example,
        /// subscribe handler A, subscribe A again, then remove A once: the list still holds one A,
        /// so the count is 1, not 0.
        /// </summary>
        public int UpdateNetworkBlockCount => OnUpdateNetworkBlockEvent?.GetInvocationList().Length ?? 0;

        public event UpdateNetworkFbFnBlockHandler OnUpdateNetworkFbFnBlockEvent;

        public int UpdateNetworkFbFnBlockCount => OnUpdateNetworkFbFnBlockEvent?.GetInvocationList().Length ?? 0;

        /// <summary>
        /// Branch deletion and the deletion of a branch's child blocks are separate events with
        /// separate invocation lists. A subscriber to one is not called when the other is raised.
        /// </summary>
        public event DeleteNetworkBranchHandler OnDeleteNetworkBranchEvent;

        public int DeleteNetworkBranchCount => OnDeleteNetworkBranchEvent?.GetInvocationList().Length ?? 0;

        public event DeleteNetworkBranchChildBlocksHandler OnDeleteNetworkBranchChildBlocksEvent;

        public int DeleteNetworkBranchChildBlocksEventCount => OnDeleteNetworkBranchChildBlocksEvent?.GetInvocationList().Length ?? 0;

        /// <summary>
        /// Whole-network deletion is a third delete event, and its count does not include the
        /// branch or block delete handlers.
        /// </summary>
        public event DeleteNetworksHandler OnDeleteNetworksEvent;

        public int DeleteNetworksCount => OnDeleteNetworksEvent?.GetInvocationList().Length ?? 0;

        public event DeleteNetworkBlockHandler OnDeleteNetworkBlockEvent;

        public int DeleteNetworkBlockCount => OnDeleteNetworkBlockEvent?.GetInvocationList().Length ?? 0;

        public event ScrollToNetworkHandler OnScrollToNetworkEvent;

        public int ScrollToNetworkCount => OnScrollToNetworkEvent?.GetInvocationList().Length ?? 0;


        /// <summary>
        /// Toggling and disabling bookmarks are distinct events. Each count reflects only its own
        /// subscribers.
        /// </summary>
        public event ToggleBookmarkHandler OnToggleBookmarkEvent;

        public int ToggleBookmarkCount => OnToggleBookmarkEvent?.GetInvocationList().Length ?? 0;


        public event DisableBookmarkHandler OnDisableBookmarkEvent;

        public int DisableBookmarkCount => OnDisableBookmarkEvent?.GetInvocationList().Length ?? 0;

        /// <summary>
        /// The event for updating bookmark sort indexes is counted on its own. A nonzero toggle
        /// count says nothing about whether this one is handled.
        /// </summary>
        public event BookmarksUpdateSortIndexHandler OnBookmarksUpdateSortIndexEvent;

        public int BookmarksUpdateSortIndexEventCount => OnBookmarksUpdateSortIndexEvent?.GetInvocationList().Length ?? 0;

        /// <summary>
        /// The drag-drop insert events are split by kind: instruction, command, library FB, FB and
        /// method. A zero count for one kind means raising that event with ?.Invoke does nothing,
        /// even if other kinds are handled.
        /// </summary>
        public event DragDropInsertInstructionHandler OnDragDropInsertInstructionEvent;

        public int DragDropInsertInstructionCount => OnDragDropInsertInstructionEvent?.GetInvocationList().Length ?? 0;

        public event DragDropInsertCommandHandler OnDragDropInsertCommandEvent;

        public int DragDropInsertCommandCount => OnDragDropInsertCommandEvent?.GetInvocationList().Length ?? 0;

        /// <summary>
        /// The count property for this event starts with "On", unlike most counts here. Use the
        /// name as it stands when checking subscribers.
        /// </summary>
        public event GetToolButtonInsertDirectionHandler OnGetToolButtonInsertDirectionEvent;

        public int OnGetToolButtonInsertDirectionCount => OnGetToolButtonInsertDirectionEvent?.GetInvocationList().Length ?? 0;

        public event DragDropInsertLibraryFBHandler OnDragDropInsertLibraryFBEvent;

        public int DragDropInsertLibraryFBCount => OnDragDropInsertLibraryFBEvent?.GetInvocationList().Length ?? 0;

        /// <summary>
        /// A Func&lt;bool&gt; event: invoking a multicast Func returns only the last handler's
        /// result. With no subscriber, OnIsFbDefEvent?.Invoke() yields a null bool?, so any caller
        /// needs a fallback value.
        /// </summary>
        public event Func<bool> OnIsFbDefEvent;
        /// <summary>
        /// A value above 1 means earlier handlers run but their results are discarded on invoke,
        /// because only the last return value survives.
        /// </summary>
        public int IsFbDefEventCount => OnIsFbDefEvent?.GetInvocationList().Length ?? 0;

        public event DragDropInsertFBHandler OnDragDropInsertFBEvent;

        public int DragDropInsertFBCount => OnDragDropInsertFBEvent?.GetInvocationList().Length ?? 0;

        public event DragDropInsertMethodHandler OnDragDropInsertMethodEvent;

        public int DragDropInsertMethodCount => OnDragDropInsertMethodEvent?.GetInvocationList().Length ?? 0;

        /// <summary>
        /// The theme-change notification is counted like the others. A zero count means raising it
        /// reaches no subscriber.
        /// </summary>
        public event ThemeChangedHandler OnThemeChangedEvent;

        public int ThemeChangedCount => OnThemeChangedEvent?.GetInvocationList().Length ?? 0;

        public event GetScrollDisplayAreaHandler OnGetScrollDisplayAreaEvent;

        public int GetScrollDisplayAreaEventCount => OnGetScrollDisplayAreaEvent?.GetInvocationList().Length ?? 0;

        /// <summary>
        /// Keyed-in instructions and their cancellation use separate events, so a subscriber to one
        /// is not attached to the other.
        /// </summary>
        public event KeyinInstructionHandler OnKeyinInstructionEvent;

        public int KeyinInstructionCount => OnKeyinInstructionEvent?.GetInvocationList().Length ?? 0;

        /// <summary>
        /// Action&lt;bool&gt; returns nothing. When raised, every attached handler runs in
        /// subscription order with the same argument.
        /// </summary>
        public event Action<bool> OnCancelKeyinInstructionEvent;

        public int CancelKeyinInstructionEventCount => OnCancelKeyinInstructionEvent?.GetInvocationList().Length ?? 0;

        /// <summary>
        /// Both this event and OnCheckAddSymbolForFbInstanceEvent use CheckAddSymbolHandler, but
        /// they are distinct events with independent invocation lists and counts.
        /// </summary>
        public event CheckAddSymbolHandler OnCheckAddSymbolEvent;

        public int CheckAddSymbolCount => OnCheckAddSymbolEvent?.GetInvocationList().Length ?? 0;

        /// <summary>
        /// The FB-instance variant of the add-symbol check. Attaching a handler to
        /// OnCheckAddSymbolEvent does not attach it here.
        /// </summary>
        public event CheckAddSymbolHandler OnCheckAddSymbolForFbInstanceEvent;

        public int CheckAddSymbolForFbInstanceCount => OnCheckAddSymbolForFbInstanceEvent?.GetInvocationList().Length ?? 0;

        public event IsAddSymbolHandlingHandler OnIsAddSymbolHandlingEvent;

        public int IsAddSymbolHandlingEventCount => OnIsAddSymbolHandlingEvent?.GetInvocationList().Length ?? 0;


        /// <summary>
        /// Showing and hiding dragging arrows are separate events. Each count only shows whether
        /// its own side has a subscriber.
        /// </summary>
        public event ShowAllowedDraggingArrowHandler OnShowAllowedDraggingArrowEvent;

        public int ShowAllowedDraggingArrowCount => OnShowAllowedDraggingArrowEvent?.GetInvocationList().Length ?? 0;

        public event HideAllDraggingArrowHandler OnHideAllDraggingArrowEvent;

        public int HideAllDraggingArrowCount => OnHideAllDraggingArrowEvent?.GetInvocationList().Length ?? 0;


        /// <summary>
        /// The validation queries from here to OnIsValidObjectNameEvent each have their own
        /// delegate type and count. None falls back to another when it has no subscriber.
        /// </summary>
        public event GetCheckIDHandler OnGetCheckIDEvent;

        public int GetCheckIDEventCount => OnGetCheckIDEvent?.GetInvocationList().Length ?? 0;

        public event GetVarNameErrorHandler OnGetVarNameErrorEvent;

        public int GetVarNameErrorCount => OnGetVarNameErrorEvent?.GetInvocationList().Length ?? 0;

        public event GetVarNameLengthErrorHandler OnGetVarNameLengthErrorEvent;

        public int GetVarNameLengthErrorCount => OnGetVarNameLengthErrorEvent?.GetInvocationList().Length ?? 0;

        public event IsValidObjectNameHandler OnIsValidObjectNameEvent;

        public int IsValidObjectNameCount => OnIsValidObjectNameEvent?.GetInvocationList().Length ?? 0;

        /// <summary>
        /// The variable lookups from here through OnTryGetVarInLocalEvent are separate events by
        /// scope and kind: local and global, source and name, global only, axis, DUT, DUT last
        /// element, and local only. Subscribing to one leaves the others at 0.
        /// </summary>
        public event TryGetVarInLocalAndGlobalHandler OnTryGetVarInLocalAndGlobalEvent;

        public int TryGetVarInLocalAndGlobalCount => OnTryGetVarInLocalAndGlobalEvent?.GetInvocationList().Length ?? 0;

        public event TryGetVarAddressAndTypeWithSourceAndVarNameHandler OnTryGetVarAddressAndTypeWithSourceAndVarNameEvent;

        public int TryGetVarAddressAndTypeWithSourceAndVarNameCount => OnTryGetVarAddressAndTypeWithSourceAndVarNameEvent?.GetInvocationList().Length ?? 0;

        public event TryGetVarInGlobalHandler OnTryGetVarInGlobalEvent;

        public int TryGetVarInGlobalCount => OnTryGetVarInGlobalEvent?.GetInvocationList().Length ?? 0;

        public event TryGetAxisVariableByNameHandler OnTryGetAxisVariableByNameEvent;

        public int TryGetAxisVariableByNameEventCount => OnTryGetAxisVariableByNameEvent?.GetInvocationList().Length ?? 0;

        public event TryGetDutHandler OnTryGetDutEvent;

        public int TryGetDutEventCount => OnTryGetDutEvent?.GetInvocationList().Length ?? 0;

        public event TryGetDutLastElementHandler OnTryGetDutLastElementEvent;

        public int TryGetDutLastElementEventCount => OnTryGetDutLastElementEvent?.GetInvocationList().Length ?? 0;

        public event TryGetVarInLocalHandler OnTryGetVarInLocalEvent;

        public int TryGetVarInLocalCount => OnTryGetVarInLocalEvent?.GetInvocationList().Length ?? 0;

        /// <summary>
        /// The event name and its handler type name differ in wording. Its count is
        /// TryGetLogicCommandInfoByNameEventCount, and it is distinct from
        /// OnTryGetCompareCommandByNameEvent, which uses TryGetCompareCommandByNameHandler.
        /// </summary>
        public event GraphicLangTryGetCompareCommandByNameHandler OnTryGetLogicCommandInfoByNameEvent;

        public int TryGetLogicCommandInfoByNameEventCount => OnTryGetLogicCommandInfoByNameEvent?.GetInvocationList().Length ?? 0;

        /// <summary>
        /// The parameter lookups for logic commands, FB POUs, FB methods and function POUs are four
        /// independent events, each with its own count.
        /// </summary>
        public event TryGetLogicCommandParametersByNameHandler OnTryGetLogicCommandParametersByNameEvent;

        public int TryGetLogicCommandParametersByNameEventCount => OnTryGetLogicCommandParametersByNameEvent?.GetInvocationList().Length ?? 0;

        public event TryGetFbPouParametersByNameHandler OnTryGetFbPouParametersByNameEvent;

        public int TryGetFbPouParametersByNameEventCount => OnTryGetFbPouParametersByNameEvent?.GetInvocationList().Length ?? 0;

        public event TryGetFbMethodParametersByNameHandler OnTryGetFbMethodParametersByNameEvent;

        public int TryGetFbMethodParametersByNameEventCount => OnTryGetFbMethodParametersByNameEvent?.GetInvocationList().Length ?? 0;

        public event TryGetFunctionPouParametersByNameHandler OnTryGetFunctionPouParametersByNameEvent;

        public int TryGetFunctionPouParametersByNameEventCount => OnTryGetFunctionPouParametersByNameEvent?.GetInvocationList().Length ?? 0;

        /// <summary>
        /// The IsFunctionBlock and IsFunctionBlockInstanceExist events are separate, so a check on
        /// one count does not cover the other.
        /// </summary>
        public event IsFunctionBlockHandler OnIsFunctionBlockEvent;
        public int IsFunctionBlockEventCount => OnIsFunctionBlockEvent?.GetInvocationList().Length ?? 0;

        public event IsFunctionBlockInstanceExistHandler OnIsFunctionBlockInstanceExistEvent;
        public int IsFunctionBlockInstanceExistEventCount => OnIsFunctionBlockInstanceExistEvent?.GetInvocationList().Length ?? 0;
        

        public event IsTransitionHandler OnIsTransitionEvent;

        public int IsTransitionEventCount => OnIsTransitionEvent?.GetInvocationList().Length ?? 0;

        /// <summary>
        /// The API lookups by name are split into info, number, the whole API and the manual key.
        /// Each is subscribed and counted on its own.
        /// </summary>
        public event TryGetApiInfoByNameHandler OnTryGetApiInfoByNameEvent;

        public int TryGetApiInfoByNameEventCount => OnTryGetApiInfoByNameEvent?.GetInvocationList().Length ?? 0;

        public event TryGetApiNumberByNameHandler OnTryGetApiNumberByNameEvent;

        public int TryGetApiNumberByNameEventCount => OnTryGetApiNumberByNameEvent?.GetInvocationList().Length ?? 0;

        /// <summary>
        /// 獲取指定名稱的系統功能
        /// </summary>
        public event TryGetApiByNameHandler OnTryGetApiByNameEvent;

        public int TryGetApiByNameEventCount => OnTryGetApiByNameEvent?.GetInvocationList().Length ?? 0;

        /// <summary>
        /// Uses TryGetCompareCommandByNameHandler, a different delegate type from
        /// OnTryGetLogicCommandInfoByNameEvent, even though the names are similar.
        /// </summary>
        public event TryGetCompareCommandByNameHandler OnTryGetCompareCommandByNameEvent;

        public int TryGetCompareCommandByNameEventCount => OnTryGetCompareCommandByNameEvent?.GetInvocationList().Length ?? 0;

        public event TryGetApiManualKeyByNameHandler OnTryGetApiManualKeyByNameEvent;

        public int TryGetApiManualKeyByNameEventCount => OnTryGetApiManualKeyByNameEvent?.GetInvocationList().Length ?? 0;

        public event TryGetSyvoNiaManualKeyByNameHandler OnTryGetSyvoNiaManualKeyByNameEvent;

        public int TryGetSyvoNiaManualKeyByNameEventCount => OnTryGetSyvoNiaManualKeyByNameEvent?.GetInvocationList().Length ?? 0;

        /// <summary>
        /// The FB POU and function POU lookups come as parallel pairs: the POU, a pin and a name.
        /// Each of the six events has its own invocation list.
        /// </summary>
        public event TryGetFbPouByNameHandler OnTryGetFbPouByNameEvent;

        public int TryGetFbPouByNameEventCount => OnTryGetFbPouByNameEvent?.GetInvocationList().Length ?? 0;

        public event TryGetFbPouPinByNameHandler OnTryGetFbPouPinByNameEvent;

        public int TryGetFbPouPinByNameEventCount => OnTryGetFbPouPinByNameEvent?.GetInvocationList().Length ?? 0;

        public event TryGetFunctionPouByNameHandler OnTryGetFunctionPouByNameEvent;

        public int TryGetFunctionPouByNameEventCount => OnTryGetFunctionPouByNameEvent?.GetInvocationList().Length ?? 0;

        public event TryGetFunctionPouPinByNameHandler OnTryGetFunctionPouPinByNameEvent;

        public int TryGetFunctionPouPinByNameEventCount => OnTryGetFunctionPouPinByNameEvent?.GetInvocationList().Length ?? 0;

        public event TryGetFbPouNameHandler OnTryGetFbPouNameEvent;

        public int TryGetFbPouNameEventCount => OnTryGetFbPouNameEvent?.GetInvocationList().Length ?? 0;

        public event TryGetFunctionPouNameHandler OnTryGetFunctionPouNameEvent;

        public int TryGetFunctionPouNameEventCount => OnTryGetFunctionPouNameEvent?.GetInvocationList().Length ?? 0;

        /// <summary>
        /// The lookup of a method by global id has its own count, separate from
        /// OnIsMethodExistEvent below.
        /// </summary>
        public event TryGetMethodByGlobalIdHandler OnTryGetMethodByGlobalIdEvent;

        public int TryGetMethodByGlobalIdEventCount => OnTryGetMethodByGlobalIdEvent?.GetInvocationList().Length ?? 0;


        public event IsMethodExistHandler OnIsMethodExistEvent;

        public int IsMethodExistEventCount => OnIsMethodExistEvent?.GetInvocationList().Length ?? 0;

        public event IsPouExistHandler OnIsPouExistEvent;

        public int IsPouExistEventCount => OnIsPouExistEvent?.GetInvocationList().Length ?? 0;

        /// <summary>
        /// The address lookups in local and global scope are split by result: the address, the
        /// address type, the instance by address, and the variable by address.
        /// </summary>
        public event TryGetVarAddressInLocalAndGlobalScopeHandler OnTryGetVarAddressInLocalAndGlobalScopeEvent;

        public int TryGetVarAddressInLocalAndGlobalScopeEventCount => OnTryGetVarAddressInLocalAndGlobalScopeEvent?.GetInvocationList().Length ?? 0;

        public event TryGetVarAddressTypeInLocalAndGlobalScopeHandler OnTryGetVarAddressTypeInLocalAndGlobalScopeEvent;

        public int TryGetVarAddressTypeInLocalAndGlobalScopeEventCount => OnTryGetVarAddressTypeInLocalAndGlobalScopeEvent?.GetInvocationList().Length ?? 0;

        public event TryGetVarInstanceInLocalAndGlobalByAddressHandler OnTryGetVarInstanceInLocalAndGlobalByAddressEvent;

        public int TryGetVarInstanceInLocalAndGlobalByAddressEventCount => OnTryGetVarInstanceInLocalAndGlobalByAddressEvent?.GetInvocationList().Length ?? 0;

        public event TryGetVarInLocalAndGlobalByAddressHandler OnTryGetVarInLocalAndGlobalByAddressEvent;

        public int TryGetVarInLocalAndGlobalByAddressEventCount => OnTryGetVarInLocalAndGlobalByAddressEvent?.GetInvocationList().Length ?? 0;

        /// <summary>
        /// The keyed-in address validation and the monitoring checks from here through
        /// OnIsValidDataTypeAddressEvent are independent events, one per question asked about an
        /// address or type.
        /// </summary>
        public event IsValidUserKeyinVarAddressHandler OnIsValidUserKeyinVarAddressEvent;

        public int IsValidUserKeyinVarAddressEventCount => OnIsValidUserKeyinVarAddressEvent?.GetInvocationList().Length ?? 0;

        public event IsMonitorableAddressHandler OnIsMonitorableAddressEvent;

        public int IsMonitorableAddressEventCount => OnIsMonitorableAddressEvent?.GetInvocationList().Length ?? 0;

        public event GetMonitorTypeModeHanlder OnGetMonitorTypeModeEvent;

        public int GetMonitorTypeModeEventCount => OnGetMonitorTypeModeEvent?.GetInvocationList().Length ?? 0;

        public event IsMonitorableTypeHandler OnIsMonitorableTypeEvent;

        public int IsMonitorableTypeEventCount => OnIsMonitorableTypeEvent?.GetInvocationList().Length ?? 0;

        /// <summary>
        /// Force on/off capability and trigger capability are separate events, so an address can be
        /// checked for one without any handler for the other.
        /// </summary>
        public event CanAddressBeForceOnAndOffHandler OnCanAddressBeForceOnAndOffEvent;

        public int CanAddressBeForceOnAndOffEventCount => OnCanAddressBeForceOnAndOffEvent?.GetInvocationList().Length ?? 0;

        public event CanAddressBeTriggerHandler OnCanAddressBeTriggerEvent;

        public int CanAddressBeTriggerEventCount => OnCanAddressBeTriggerEvent?.GetInvocationList().Length ?? 0;

        public event IsValidDataTypeAddressHandler OnIsValidDataTypeAddressEvent;

        /// <summary>
        /// This count's name also starts with "On". It counts OnIsValidDataTypeAddressEvent
        /// subscribers the same way as the others.
        /// </summary>
        public int OnIsValidDataTypeAddressEventCount => OnIsValidDataTypeAddressEvent?.GetInvocationList().Length ?? 0;

        /// <summary>
        /// Reading, availability and setting of comments are three events, and each count only
        /// covers its own.
        /// </summary>
        public event TryGetCommentByAddressHandler OnTryGetCommentByAddressEvent;

        public int TryGetCommentByAddressEventCount => OnTryGetCommentByAddressEvent?.GetInvocationList().Length ?? 0;

        public event IsCommentAvailableHandler OnIsCommentAvailableEvent;

        public int IsCommentAvailableEventCount => OnIsCommentAvailableEvent?.GetInvocationList().Length ?? 0;

        public event TrySetCommentHandler OnTrySetCommentEvent;

        public int TrySetCommentEventCount => OnTrySetCommentEvent?.GetInvocationList().Length ?? 0;

        /// <summary>
        /// The enum queries (defined list, value, and whether it is defined) are separate events
        /// with separate counts.
        /// </summary>
        public event GetEnumDefinedHandler OnGetEnumDefinedEvent;

        public int GetEnumDefinedEventCount => OnGetEnumDefinedEvent?.GetInvocationList().Length ?? 0;

        public event GetEnumValueHandler OnGetEnumValueEvent;

        public int GetEnumValueEventCount => OnGetEnumValueEvent?.GetInvocationList().Length ?? 0;

        public event IsEnumDefinedHandler OnIsEnumDefinedEvent;

        public int IsEnumDefinedEventCount => OnIsEnumDefinedEvent?.GetInvocationList().Length ?? 0;

        /// <summary>
        /// The SFC POU check by name is counted like the rest, and a count of 0 means raising it
        /// reaches no handler.
        /// </summary>
        public event IsSFCPouCheckByNameHandler OnIsSFCPouCheckByNameEvent;

        public int IsSFCPouCheckByNameEventCount => OnIsSFCPouCheckByNameEvent?.GetInvocationList().Length ?? 0;

        #endregion


        #region IntelliSense
        /// <summary>
        /// The IntelliSense events, both content update and move-to-next-item, follow the same
        /// event-plus-count pattern as the properties region.
        /// </summary>
        public event UpdateIntelliSenseContentHandler OnUpdateIntelliSenseContentEvent;

        public int UpdateIntelliSenseContentCount => OnUpdateIntelliSenseContentEvent?.GetInvocationList().Length ?? 0;

        /// <summary>
        /// Moving to the next IntelliSense item is independent of the content update event. Each
        /// needs its own subscriber for its raise to reach anyone.
        /// </summary>
        public event MoveToNextIntelliSenseItemHandler OnMoveToNextIntelliSenseItemEvent;

        public int MoveToNextIntelliSenseItemCount => OnMoveToNextIntelliSenseItemEvent?.GetInvocationList().Length ?? 0;
        #endregion



    }
}
