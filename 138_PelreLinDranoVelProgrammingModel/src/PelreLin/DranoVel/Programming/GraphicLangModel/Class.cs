/*
 * Declares, without method bodies, the contracts that a graphical network editor's canvas uses to
 * call back into its host and into the project. INetworkEventObject gathers callbacks for layout,
 * editing, drag-and-drop, clipboard, undo/redo, name lookups and online monitoring, and its
 * members are keyed by long network, object and block IDs. It also carries a settable
 * IProjectEventObject for project-wide variable, type and symbol-mode queries. The delegates in
 * the Model namespace repeat many of those signatures, so a single callback can be passed or
 * stored on its own. The enums and small interfaces describe block, contact, coil, clipboard,
 * find, print-range and paste-check states, block geometry, brushes and address usage, while any
 * shared state lives in the implementing types.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Linq;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.Programming;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Programming.Model;
using System.Collections.ObjectModel;
using System.Windows.Controls.Primitives;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using System.Diagnostics;
using System.Reflection;
using System.ComponentModel;
using DevExpress.Xpf.Core;
using System.Xml.Serialization;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.Programming.GraphicLangModel.Inetrface;
using GraphicDefition = PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using Option = PelreLin.DranoVel.Programming.Utility.Option;

namespace PelreLin.DranoVel.Programming.GraphicLangModel
{
    /// <summary>
    /// Host surface that a network canvas calls into. Objects are named by long IDs rather than
    /// passed as references, so an implementer has to look each networkID, objID or blockID up in
    /// its own data and decide what an unknown ID does.
    /// </summary>
    public interface INetworkEventObject
    {
        /// <summary>
        /// Holds System.Drawing.Color values keyed by int, not the WPF System.Windows.Media.Color
        /// that SolidColorBrush needs, so consumers must copy the channels across before drawing.
        /// The namespace is spelled out because System.Drawing isn't imported.
        /// </summary>
        System.Collections.Generic.Dictionary<int, System.Drawing.Color> Colors { get; }
        /// <summary>
        /// Takes only the new flag and offers no getter, so a caller that wants to restore the
        /// earlier behaviour must remember it itself.
        /// </summary>
        void DontScroll(bool bDontScroll);

        void OnPopupPinsTooltip(Model.ObjectBase block);
        /// <summary>
        /// Unlike the pins tooltip, which gets only the block, this one also receives a WPF Point,
        /// so it can be positioned relative to the cursor.
        /// </summary>
        void OnPopupBlockNameTooltip(Model.ObjectBase block, Point cursorLocation);
        /// <summary>
        /// Read-write reference, so it can be reassigned during the object's lifetime and is null
        /// until something assigns it.
        /// </summary>
        IProjectEventObject ProjectEventObject { get; set; }

        /// <summary>
        /// Takes one network and a vertical offset and returns a WPF Size, so the caller gets the
        /// resulting dimensions from the call itself. The two Yoffset handlers that follow return
        /// nothing.
        /// </summary>
        Size OnUpdateNetworkHeightEvent(long networkID, double Yoffset);
        /// <summary>
        /// Both trailing flags default to true. A call that passes only the ID and offset therefore
        /// behaves as if it passed true for both, and only a caller that wants either one off must
        /// spell them out.
        /// </summary>
        void OnCalculateUpdateNetworkCommentsYOffsetHandler(long networkID, double Yoffset,
                bool isShiftNetworkFoldingArrow = true, bool isShiftNetworkTitle = true);
        void OnCalculateUpdateNetworkObjsYoffsetHandler(long networkID, double Yoffset);
        /// <summary>
        /// Takes only a starting network ID and returns a Size, unlike the single-network handlers
        /// above that also take an offset.
        /// </summary>
        Size OnCalculateUpdateRemainingNetworksHandler(long startNetworkID);
        void UpdateCanvas(long networkID);
        /// <summary>
        /// isOffsetAllObjs defaults to false. The delegate CalculateNetworkBlocksCanvasDataHandler
        /// further down has only the ID parameter, so this member can't be converted to that
        /// delegate directly; a lambda that supplies the flag is needed.
        /// </summary>
        void OnCalculateNetworkBlocksCanvasDataHandler(long networkID, bool isOffsetAllObjs = false);
        void OnCalculateNetworkHeadCanvasDataHandler(long networkID);

        void OnContentChangedHandler();
        /// <summary>
        /// Receives its editor settings bundled in one NetworkCanvasData.ActiveEditorParameter,
        /// whereas the comment-editor variant below takes each setting as a separate argument.
        /// </summary>
        void OnUpdateActiveEditorHandler(long networkID, NetworkCanvasData.ActiveEditorParameter parameters);


        /// <summary>
        /// Returns bool and positions a text selection by start index and length; for example,
        /// selectIndex 4 with selectLength 3 covers the fifth through seventh characters of the
        /// text.
        /// </summary>
        bool OnFocusActiveEditorHandler(IFindReplaceInfo info, long networkID, long objID,
            GraphicDefition.OBJECT_TYPE objType, int selectIndex, int selectLength);

        /// <summary>
        /// Takes the editing Rect, WPF vertical and horizontal alignments, and lists of accepted
        /// types and addresses. isUserTrigger defaults to false, as in the matching delegate
        /// UpdateActiveCmntEditorHandler.
        /// </summary>
        void OnUpdateActiveCmntEditorHandler(long networkID, long objID, GraphicDefition.OBJECT_TYPE objType, string text, string referenceName,
            Rect edtArea, VerticalAlignment textVAlignment, HorizontalAlignment textHAlignment, List<BaseType> acceptVarTypeList,
            List<string> acceptAddressList, string secondaryCmtAddress, bool isUserTrigger = false);

        /// <summary>
        /// isReadOnly defaults to false and condition to 0. UpdateActiveShapeHandler declares the
        /// same defaults, so omitted arguments get equal values whichever declaration the call goes
        /// through.
        /// </summary>
        void OnUpdateActiveShapeHandler(long networkID, long objID, GraphicDefition.OBJECT_TYPE objType, Rect hightlightArea, 
            string referenceName, bool isReadOnly=false, int condition = 0);
        /// <summary>
        /// Both IDs are ref, so callers must initialize them before the call, and either one may be
        /// overwritten alongside the bool that comes back.
        /// </summary>
        bool OnGetActiveShapeBlockIDHandler(ref long networkID, ref long blockID);

        // add for user mouse selection mode
        void OnUpdateActiveAreaShapeHandler(long networkID, Rect area);
        /// <summary>
        /// Gets only a block's Rect and no network ID, so the test can only use whatever area
        /// selection the implementer currently holds.
        /// </summary>
        bool OnBlockIntersectWithAreaSelectionHandler(Rect blockArea);
        void OnHitActiveAreaSelectionActionHandler();
        bool IsActiveAreaSelectionHandler();
        /// <summary>
        /// Returns object rather than a typed block, so callers must type-test or cast the result
        /// and allow for null.
        /// </summary>
        object FindTopLeftBlockObject(BlockBase block);
        void OnUpdateActiveLineHandler(long networkID, long objID, GraphicDefition.OBJECT_TYPE objType,
                GraphicDefition.HIT_TYPE hitType, Rect hightlightArea);
        /// <summary>
        /// Same shape as the active-line update above, plus isVisible, which defaults to true so a
        /// call that omits it behaves as if true were passed.
        /// </summary>
        void OnUpdateActiveDefaultLineHandler(long networkID, long objID, GraphicDefition.OBJECT_TYPE objType,
            GraphicDefition.HIT_TYPE hitType, Rect hightlightArea, bool isVisible = true);

        void OnLostActiveLineFocusHandler();

        /// <summary>
        /// isRemoveCloseBranchOnly defaults to false, matching the delegate
        /// DeleteNetworkBranchHandler.
        /// </summary>
        void OnDeleteNetworkBranchHandler(long networkID, long blockID, bool isRemoveCloseBranchOnly = false);
        void OnDeleteNetworkBranchChildBlocksHandler(long networkID, long blockID);
        void OnEditNetworkBlockHandler(long networkID, long blockID);
        void OnDeleteNetworkBlockHandler(long networkID, long blockID);
        /// <summary>
        /// Defaults canSelectNetworkContinuously to true and isUserOperation to false, the same as
        /// SelectNetworkHandler, so either route passes equal values when the flags are omitted.
        /// </summary>
        void OnSelectNetworkHandler(GraphicDefition.IObject obj, bool canSelectNetworkContinuously = true, bool isUserOperation = false);
        bool IsMultiSelectNetworks();
        /// <summary>
        /// Addresses the network by an int index, not by the long networkID used almost everywhere
        /// else, and also takes scroll positions and a width and height as doubles.
        /// </summary>
        void OnScrollToNetworkHandler(int networkIndex, double horizentalPos, double verticalPos, double width, double height);
        void OnMoveToFoundNetworkHandler(GraphicDefition.IObject obj);

        bool OnIsFbDefHandler();
        /// <summary>
        /// None of the drag-drop insert members here give targetBlockID a default, but their
        /// delegate counterparts default it to 0. A caller that invokes through the delegate and
        /// omits the argument therefore passes 0.
        /// </summary>
        void OnDragDropInsertFBHandler(string FBName, GraphicDefition.HIT_TYPE hitType, long targetBlockID);
        /// <summary>
        /// The guid is typed object, so implementers have to type-test it before treating it as a
        /// Guid.
        /// </summary>
        bool IsMethodExistHandler(object guid);
        void OnDragDropInsertMethodHandler(object guid, GraphicDefition.HIT_TYPE hitType, long targetBlockID);

        void OnDragDropInsertLibraryFBHandler(object pouItem, GraphicDefition.HIT_TYPE hitType, long targetBlockID);
        void OnDragDropInsertCommandHandler(string CommandName, GraphicDefition.HIT_TYPE hitType, long targetBlockID);
        void OnDragDropInsertInstructionHandler(PelreLin.DranoVel.UIFramework.Modules.ToolBox.ToolBoxItem item, PelreLin.DranoVel.Programming.Utility.GraphicDefition.HIT_TYPE hitType, long targetBlockID);
        /// <summary>
        /// Returns object from the drag arguments, so callers must cast it and handle null.
        /// </summary>
        object OnGetDragDropLibraryDataHandler(DragEventArgs e);

        void OnHitOnArrowHandler(bool isHit, long networkID);
        bool OnIsAllowHitOnRectArrowHandler(DragEventArgs e);
        bool OnIsAllowHitOnDirectionArrowHandler(DragEventArgs e);
        bool OnIsDragDropLibraryDataHandler(DragEventArgs e);
        /// <summary>
        /// Returns a string, which is the type WPF's IDataObject uses to name data formats.
        /// </summary>
        string OnGetDragDropLibraryDataFormatHandler();
        /// <summary>
        /// Drag information arrives as a string-to-object dictionary, so each value has to be cast
        /// by the implementer.
        /// </summary>
        bool OnIsSameDeviceHandler(Dictionary<string, object> dragInfos);
        /// <summary>
        /// condition defaults to 0 and symbolName to an empty string. HitObjectHandler lacks both
        /// parameters, so the two declarations aren't interchangeable as method groups.
        /// </summary>
        void OnHitObjectActionHandler(long networkID, long objID, GraphicDefition.HIT_TYPE hitType, GraphicDefition.OBJECT_TYPE objType,
            int condition = 0, string symbolName = "");
        /// <summary>
        /// Start takes MouseButtonEventArgs while stop takes plain EventArgs, so the stop handler
        /// can be attached to events that carry no mouse data.
        /// </summary>
        void OnStartVerticalLineHandler(object sender, MouseButtonEventArgs e);
        void OnStopVerticalLineHandler(object sender, EventArgs e);
        /// <summary>
        /// All three parameters are optional here, but the delegate HitObjectNotificationHandler
        /// has only the bool, so the click coordinates can't travel through that delegate.
        /// </summary>
        void OnHitObjectNotificationHandler(bool IsAddNetwork = false, double clickX = 0, double clickY = 0);
        /// <summary>
        /// Receives WPF KeyEventArgs, whose Handled flag an implementer can set to stop further
        /// routing of the key.
        /// </summary>
        void OnKeyinInstructionHandler(long objID, GraphicDefition.HIT_TYPE hitType, KeyEventArgs e);

        void OnShowAllowedDraggingArrowHandler(long currObjID, GraphicDefition.OBJECT_TYPE srcObjType);
        /// <summary>
        /// isDraggingLeave defaults to false, matching HideAllDraggingArrowHandler.
        /// </summary>
        void OnHideAllDraggingArrowHandler(object sender, EventArgs e, bool isDraggingLeave = false);

        Guid OnGetCheckIDHandler();

        // add for checking network body objects
        bool IsValidNetworkTailInsertion(GraphicDefition.HIT_TYPE tailObjHitType, GraphicDefition.OBJECT_TYPE instObjType);
        /// <summary>
        /// Gets the network canvas data, the current block and both the hit and inserted object
        /// types. isInBranch defaults to false, as in IsValidBlockInsertionHandler.
        /// </summary>
        bool IsValidBlockInsertion(NetworkCanvasData network, BlockBase currBlock, GraphicDefition.HIT_TYPE currObjHitType, GraphicDefition.OBJECT_TYPE instObjType, bool isInBranch = false);
        bool IsOutLinkBlockHandler(GraphicDefition.OBJECT_TYPE objType);
        #region Selected Block
        void OnSelectNetworkObject(long objID);
        /// <summary>
        /// Returns a long rather than a bool, so the copy result is an ID-sized value that the
        /// caller must interpret.
        /// </summary>
        long OnCopySelectedBlockHandler();
        /// <summary>
        /// Every parameter is optional here: both IDs default to 0 and isRefreshFocus to true. The
        /// delegate CutBlockHandler requires both IDs.
        /// </summary>
        void OnCutSelectedBlockHandler(long cutNetworkID = 0, long cutBlockID = 0, bool isRefreshFocus = true);
        void OnFocusOnNetworkHandler(long srcNetworkID, long destNetworkID);
        /// <summary>
        /// isSuccess is ref, so callers must initialize it and read it after the call together with
        /// the long return value. The defaults for destination IDs (0) and hit type (REGION_NONE)
        /// match PasteSelectedBlockHandler exactly.
        /// </summary>
        long OnPasteSelectedBlockHandler(ref bool isSuccess, long srcNetworkID, long destNetworkID = 0, long destBlockID = 0, GraphicDefition.HIT_TYPE hitType = GraphicDefition.HIT_TYPE.REGION_NONE);
        /// <summary>
        /// isUpdateFocusOnly defaults to false; the undo/redo variant below adds source IDs and
        /// keeps the same default.
        /// </summary>
        bool OnFocusOnBlockHandler(long destNetworkID, long blockID, bool isUpdateFocusOnly = false);

        bool OnFocusOnBlockUseUndoRedoHandler(long srcNetworkID, long srcBlockID,
                                            long destNetworkID, long destBlockID, bool isUpdateFocusOnly = false);

        void OnSendInvalidInputNotificationHandler(string detailMessage = "");

        /// <summary>
        /// The list is passed by ref, so the implementer can replace the whole list object and not
        /// only fill it. Callers must pass an initialized variable, which may hold null.
        /// </summary>
        bool OnTryGetLogicCommandParametersByNameHandler(string name, ref List<BlockParameter> parameter);
        bool OnTryGetFbPouByNameHandler(string FBname);
        /// <summary>
        /// Returns a Variable reference, so callers must allow for null when no pin is found; the
        /// function-POU counterpart below works the same way.
        /// </summary>
        PelreLin.DranoVel.Tag.Variable OnTryGetFbPouPinByNameHandler(string FBname, string pinName);
        bool OnTryGetFunctionPouByNameHandler(string Fcname);
        PelreLin.DranoVel.Tag.Variable OnTryGetFunctionPouPinByNameHandler(string Fcname, string pinName);
        /// <summary>
        /// The lists are ref and IsReplace is out, so the implementer must assign IsReplace on
        /// every return path. This variant also takes a LibraryInfo string that the method and
        /// function variants do not.
        /// </summary>
        bool OnTryGetFbPouParametersByNameHandler(string name, ref List<BlockParameter> inputs, ref List<BlockParameter> outputs, out bool IsReplace, string LibraryInfo);
        bool OnTryGetFbMethodParametersByNameHandler(string name, ref List<BlockParameter> inputs, ref List<BlockParameter> outputs, out bool IsReplace);
        bool OnTryGetFunctionPouParametersByNameHandler(string name, ref List<BlockParameter> inputs, ref List<BlockParameter> outputs, out bool IsReplace);
        bool OnIsFunctionBlockHandler();
        /// <summary>
        /// Gives two results: the bool return and the ref bool isFBinstanceExist, whose incoming
        /// value the caller must set first.
        /// </summary>
        bool OnIsFunctionBlockInstanceExistHandler(string name, ref bool isFBinstanceExist);
        bool OnIsTransitionHandler();
        bool OnIsValidUserKeyinVarAddressHandler(string addressString);
        bool OnIsMonitorableAddressHandler(string addressString);
        /// <summary>
        /// If an implementer returns default(MONITOR_TYPE_MODE), the value is Monitor_NULL_Mode,
        /// the member at 0.
        /// </summary>
        Definition.MONITOR_TYPE_MODE OnGetMonitorTypeModeHandler();
        bool OnIsMonitorableTypeHandler(BaseType type);

        /// <summary>
        /// Both sync members have the (object, EventArgs) shape, so they can be attached directly
        /// to events of that signature.
        /// </summary>
        void OnSyncActiveInlineEditorValueToTextHandler(object sender, EventArgs e);
        void OnSyncActiveEditorValueToTextHandler(object sender, EventArgs e);

        Option.SYMBOL_MODE OnGetSymbolModeHandler();

        ToolTip OnGetCommentTooltipHandler();
        bool OnIsShowRegisterCommentHandler();
        /// <summary>
        /// The ref bool isCanEdit is a second output next to the bool return, and the caller must
        /// initialize it before calling.
        /// </summary>
        bool OnIsCommentAvailableHandler(string address, ref bool isCanEdit);
        string OnTryGetCommentByAddressHandler(string address);
        Variable OnTryGetVarInLocalAndGlobalHandler(string varName);
        PelreLin.DranoVel.Tag.Variable OnTryGetVarInGlobalHandler(string varName);
        /// <summary>
        /// dataType is out, so implementers must assign it even when returning false.
        /// </summary>
        bool TryGetDutHandler(string typeName, out DataType dataType);
        /// <summary>
        /// nextElements is a string array of element names applied to the given data type; an empty
        /// array is a valid argument that the implementer must handle.
        /// </summary>
        Variable TryGetDutLastElementHandler(DataType dutType, string[] nextElements);
        PelreLin.DranoVel.Tag.Variable OnTryGetVarInLocalHandler(string varName);
        /// <summary>
        /// Address, and in the next overload the data type, come back through ref parameters. The
        /// caller's initial values can therefore survive a failed call unless the implementer
        /// clears them.
        /// </summary>
        bool OnTryGetVarAddressInLocalAndGlobalScopeHandler(string varName, ref string address);
        bool OnTryGetVarAddressTypeInLocalAndGlobalScopeHandler(string varName, ref string address, ref BaseType dataType);
        bool OnTryGetVarInstanceInLocalAndGlobalByAddressHandler(string address, ref Variable variable);
        bool OnTryGetVarInLocalAndGlobalByAddressHandler(string address, ref string varName);
        //task 150590
        bool OnTryGetLogicCommandInfoByNameHandler(string instructionName, ref int inputAmount, ref List<List<BaseType>> inputTypes, ref bool isOrBlock);
        /// <summary>
        /// info is ref and apiNumber in the next member is out, so only the number is guaranteed to
        /// be assigned by the implementer.
        /// </summary>
        bool OnTryGetApiInfoByNameHandler(string apiName, ref BlockInfo info);
        bool OnTryGetApiNumberByNameHandler(string apiName, out int apiNumber);

        //task 132974 MonitorEnhancement
        bool OnIsOnlineHandler();
        bool OnIsDeviceDisplayOctHandler();
        ProgrammingDef.ONLINE_MODE OnGetOnlineModeHandler();
        /// <summary>
        /// Both display settings are ref, so the caller's values go in and may be replaced by the
        /// implementer's defaults.
        /// </summary>
        bool OnTryGetDefaultDisplayFormatHandler(ElementaryType elementaryType,
                                                ref DisplayBit displayBit,
                                                ref DisplayFormat displayFormat);
        /// <summary>
        /// Mixes ref default format and size, which can be rewritten, with by-value requested
        /// format and size and a floatCount. The text comes back through the ref displayString, not
        /// through the bool return.
        /// </summary>
        bool OnGetDisplayStringHandler(string value, BaseType dataType,
                                      ref DisplayFormat defaultDispFormat, ref DisplayBit defaultDispSize,
                                      DisplayFormat dispFormat, DisplayBit dispSize, int floatCount, ref string displayString);
        /// <summary>
        /// The boolean fold-out takes a bool state, while the value fold-out below adds a string
        /// value, default and requested formats, the data type and lastEditValue.
        /// </summary>
        void OnOnlineFoldingOutBooleanHandler(Rect area,
                                              long networkID, long objID,
                                              Utility.GraphicDefition.OBJECT_TYPE type,
                                              string tagName, string address, bool state,
                                              string referenceName);
        void OnOnlineFoldingOutValueHandler(Rect area,
                                          long networkID, long objID, Utility.GraphicDefition.OBJECT_TYPE type,
                                          string tagName, string address, string value,
                                          DisplayFormat defaultDispFormat, DisplayBit defaultDispSize,
                                          DisplayFormat dispFormat, DisplayBit dispSize, BaseType dataType,
                                          string lastEditValue, string referenceName);
        void OnOnlineFoldingInValueHandler();
        void OnHitOnlineActionHandler(object sender, EventArgs e);
        //task 132974 Monitor Enhancement ToolTip
        void OnClearContextMenuHandler();
        /// <summary>
        /// Returns an int, and the GetNumberOfDecimalPlace delegate has the same shape.
        /// </summary>
        int OnGetNumberOfDecimalHandler();

        /// <summary>
        /// Receives all creation inputs in one CreateBlockParameter and returns the created
        /// BlockBase, which callers should check for null.
        /// </summary>
        BlockBase AddBlockUseUndoRedoHandler(CreateBlockParameter arg);
        void OnRemoveLastUndoRedoHandler();

        /// <summary>
        /// Stop returns bool and start takes a flag defaulting to false. The delegate
        /// StartRecordUndoRedoHandler names that flag isAddBlockSuccess, and callers that use named
        /// arguments must use the name of the declaration they call through.
        /// </summary>
        bool OnStopRecordUndoRedoHandler();
        void OnStartRecordUndoRedoHandler(bool obj=false);

        bool OnIsLoadContentOnlyHandler();
        bool OnIsPasteNetworkIsRunHandler();
        /// <summary>
        /// These three run in opposite directions: one maps an int to a name through ref string,
        /// the next maps a name to an int through ref int, and the third only tests that a name
        /// exists.
        /// </summary>
        bool OnGetEnumDefinedHandler(string typeName, int enumValue, ref string enumType);
        bool OnGetEnumValueHandler(string typeName, string enumType, ref int enumValue);
        bool OnIsEnumDefinedHandler(string typeName, string enumType);
        

        void OnActivateDocumentHandler();
        /// <summary>
        /// Returns a long, the same type as IGraphicProg.NetworkCount.
        /// </summary>
        long OnGetNetworkCount();
        bool OnIsToolExisted(Utility.Pattern.LDToolPattern operation);
        /// <summary>
        /// One setter keys the comment by address and the next by variable name; both return
        /// nothing, so callers get no success signal.
        /// </summary>
        void OnTrySetCommentHandler(string address, string comment);
        void OnTrySetVariableCommentHandler(string varName, string comment);
        void OnActiveShapeClickHandler(object sender, MouseButtonEventArgs e);

        void OnShowMessageWhenPouForeverLock(object sender, MouseButtonEventArgs e);
        /// <summary>
        /// Returns a WPF Rect in the implementer's coordinates.
        /// </summary>
        System.Windows.Rect OnGetDisplayAreaHandler();
        #endregion  // Selected Block
        string GetReplaceAllDisplayName(IFindReplaceInfo info);
        string GetReplaceAllSourceName();
        string GetReplaceAllMemberName();

        /// <summary>
        /// subCmt is out, so implementers must assign it on every path. isAllSubCmt defaults to
        /// false.
        /// </summary>
        bool OnTryGetVarSubCmtInLocalAndGlobalHandler(string varName, out string subCmt, bool isAllSubCmt = false);

        //TT-18775
        void SetCurrentObjInlineText(ObjInlineText currentObjInlineText);
        bool GetIsShowVarComment();
        /// <summary>
        /// Takes the target network, the text object and the new text, and reports the result as
        /// bool.
        /// </summary>
        bool UpdateVariableText(long networkID, ObjectTextBase textObj, string editText);
        void HideActiveEditor();
        bool NotifyInlineSTFindNext(IFindReplaceInfo info, ObjInlineText obj);
    }

    /// <summary>
    /// Project-level lookups reached through INetworkEventObject.ProjectEventObject.
    /// </summary>
    public interface IProjectEventObject
    {
        bool TryGetDut(string typeName, out DataType dataType);
        Variable TryGetVarInLocalAndGlobal(string varName);
        /// <summary>
        /// The two TryGetVarInGlobal overloads differ by parameter count: the two-argument form
        /// reports success as bool with an out variable, and the one-argument form returns the
        /// Variable, which can be null.
        /// </summary>
        bool TryGetVarInGlobal(string name, out Variable variable);
        Variable TryGetVarInGlobal(string varName);
        bool TryGetVarWithSource(string source, string varName, out Variable variable);

        //task 132974 Monitor Enhancement
        bool TryGetVarAddressAndTypeInLocalAndGlobalScope(string varName, out string address, out BaseType type);
        /// <summary>
        /// Uses ref for the address, unlike the address-and-type lookup above, which uses out. Here
        /// the caller must initialize the address first, and a failed call may leave that initial
        /// value in place.
        /// </summary>
        bool TryGetVarAddressInLocalAndGlobalScope(string varName, ref string address);
        bool TryGetVarInLocalAndGlobalByAddress(string address, ref string varName);

        bool IsValidObjectName(string name);
        /// <summary>
        /// Unlike the network-level versions, these take no IsReplace output and no LibraryInfo.
        /// </summary>
        bool OnTryGetFbPouParametersByName(string name, ref List<BlockParameter> inputs, ref List<BlockParameter> outputs);
        bool OnTryGetFunctionPouParametersByName(string name, ref List<BlockParameter> inputs, ref List<BlockParameter> outputs);
        bool IsStructDefined(string type);
        bool IsEnumDefined(string type);
        bool IsMonitorType(BaseType type);
        bool IsUserAvaliableAddress(string address);
        /// <summary>
        /// Takes find/replace info and a POU name and returns nothing, so any result is left in the
        /// objects passed in or in implementer state.
        /// </summary>
        void UpdateLocalVarInfos(IFindReplaceInfo info, string pouName);

        /// <summary>
        /// Setter and getter for the same symbol mode, exchanged as Option.SYMBOL_MODE.
        /// </summary>
        void SetSymbolMode(Option.SYMBOL_MODE SymbolMode);
        Option.SYMBOL_MODE GetSymbolMode();
        /// <summary>
        /// getNamespace defaults to false here, but the delegate IsLibraryItemHanlder declares no
        /// default, so calls through the delegate must pass both arguments.
        /// </summary>
        bool IsLibraryItem(out string LibraryInfo, bool getNamespace = false);
    }
}
namespace PelreLin.DranoVel.Programming.GraphicLangModel.Inetrface
{
    #region NetworkRange Print
    /// <summary>
    /// Parameterless ValidateNetworkRange can only judge the range from state on the implementing
    /// object, such as RangeType and the two index strings.
    /// </summary>
    public interface ILadderPrintNetworkRangeManager
    {
        PelreLin.DranoVel.Programming.GraphicLangModel.Modules.LadderPrintNetworkRange.LadderPrintNetworkRangeType RangeType { get; set; }
        /// <summary>
        /// The indexes are strings, not numbers, so they must be parsed, and the implementer
        /// decides how empty or non-numeric text is treated.
        /// </summary>
        string StartIndex { get; set; }
        string EndIndex { get; set; }
        bool ValidateNetworkRange();
    }
    #endregion
    #region NetworkContinuousPaste
    /// <summary>
    /// Inherits IDisposable, so whoever creates an implementation should dispose it when finished,
    /// for example with a using block.
    /// </summary>
    public interface INetworkContinuousPasteManager : IDisposable
    {
        /// <summary>
        /// Pasting times and batch offset are held as strings, whereas
        /// PastingTimesForFindingInvalid is an int, so the string values need parsing before any
        /// arithmetic.
        /// </summary>
        string PastingTimes { get; set; }
        string BatchOffset { get; set; }
        int PastingTimesForFindingInvalid { get; set; }
        bool AnyOffsetInvalid { get; set; }
        /// <summary>
        /// Modules.NetworkContinuousPaste resolves relative to the enclosing GraphicLangModel
        /// namespace. The ObservableCollection raises change notifications when items are added or
        /// removed, while replacing the whole collection goes through the setter.
        /// </summary>
        ObservableCollection<Modules.NetworkContinuousPaste.NetworkParamOffset> ParamOffsets { get; set; }
        void SyncNetworkParamOffsets();
        /// <summary>
        /// The parameterless sync covers all offsets and this overload covers a single one.
        /// </summary>
        void SyncNetworkParamOffset(Modules.NetworkContinuousPaste.NetworkParamOffset paramOffset);
        /// <summary>
        /// Returns the check state and two out values, which the implementer must assign even when
        /// the state is Valid, for example by setting invalidItem to null.
        /// </summary>
        Modules.NetworkContinuousPaste.CheckPastedNetworkElementState
            TryGetValidPasteNetworkElements(out List<XElement> result, out Modules.NetworkContinuousPaste.NetworkParamOffset invalidItem);
        bool ValidatePastingTimes();
        /// <summary>
        /// A plain Action event passes no arguments, so handlers must re-read ParamOffsets or other
        /// properties themselves.
        /// </summary>
        event Action ReloadTableEvent;
    }
    #endregion
}
namespace PelreLin.DranoVel.Programming.GraphicLangModel.Definition
{
    /// <summary>
    /// Values are implicit, from None at 0 to OtherRegionView at 9, so default(ItemType) is None.
    /// Inserting a member renumbers every later one.
    /// </summary>
    public enum ItemType
    {
        None,
        Step,
        Transition,
        DiversionLine,
        Jump,
        Stop,
        Action,
        Comment,
        RenderCanvas,
        // A render region that is none of the above (the render views' default).
        OtherRegionView
    }
    //======================================================
    // Monitor_Address_Mode:  For ST language
    // Monitor_Variable_Mode: For Ladder, FBD, and Inline ST language (and use symbol)
    //======================================================
    public enum MONITOR_TYPE_MODE
    {
        /// <summary>
        /// Monitor_NULL_Mode (0) and Monitor_Null (3) are distinct values, so a comparison matches
        /// only the member it names.
        /// </summary>
        Monitor_NULL_Mode,
        Monitor_Address_Mode,
        Monitor_Variable_Mode,
        Monitor_Null,
        MonitorFirstAddressThenSymbol,
        MonitorFirstSymbolThenAddress,
    }
}
namespace PelreLin.DranoVel.Programming.GraphicLangModel.Modules.NetworkContinuousPaste
{
    /// <summary>
    /// Valid is 0, so an uninitialized or default value of this enum reads as Valid.
    /// </summary>
    public enum CheckPastedNetworkElementState
    {
        Valid,
        OverPastingLimit,
        FindInvalidWhenPasting
    }
}
namespace PelreLin.DranoVel.Programming.GraphicLangModel.Modules.LadderPrintNetworkRange
{
    /// <summary>
    /// AllNetwork is 0, so the default range type covers all networks.
    /// </summary>
    public enum LadderPrintNetworkRangeType
    {
        AllNetwork,
        PartialNetwork
    }
}
namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// Seven implicit values from ST_OPEN at 0 to ST_RISE_EDGE at 6, so default(CONTACT_TYPE) is
    /// ST_OPEN. Anything that stores these as integers shifts if a member is inserted.
    /// </summary>
    public enum CONTACT_TYPE
    {
        ST_OPEN,
        ST_CLOSE,
        ST_ASCEND,
        ST_DESCEND,
        ST_ASCEND_NOT,
        ST_DESCEND_NOT,
        ST_RISE_EDGE,
    }

    /// <summary>
    /// Implicit values run from CT_OUT at 0 to CT_OUT_TRANSITION at 6, so default(COIL_TYPE) is
    /// CT_OUT.
    /// </summary>
    public enum COIL_TYPE
    {
        CT_OUT,
        CT_SET,
        CT_RST,
        CT_JMP,
        CT_PCR,
        CT_NOT,
        CT_OUT_TRANSITION,
    }

    /// <summary>
    /// FIND_NONE is 0, FIND_PARTIAL_CONTENT 1 and FIND_ENTIRE_CONTENT 2. Failed is pinned to 3,
    /// which equals the next implicit value, and Success follows at 4.
    /// </summary>
    public enum FIND_CONTENT
    {
        FIND_NONE = 0,
        FIND_PARTIAL_CONTENT,
        FIND_ENTIRE_CONTENT,
        Failed = 3,
        Success,
    }

    /// <summary>
    /// Network is 0 and therefore the default; GroupBlock is 3.
    /// </summary>
    public enum ClipboardType
    {
        Network,
        Block,
        Editor,
        GroupBlock
    }


    public enum ConnectPoint_Location
    {
        Top,
        Bottom
    }

    /// <summary>
    /// Eighteen implicit values. The default is BLOCK_EMPTY at 0, not BLOCK_TYPE_UNKNOWN at 10 or
    /// NONE at 17, so an unset value reads as empty.
    /// </summary>
    public enum BLOCK_TYPE
    {
        BLOCK_EMPTY,
        BLOCK_NORMAL,
        BLOCK_BRANCH,
        BLOCK_CONTINUOUS,
        BLOCK_COIL_BRANCH,
        BLOCK_PARALLEL,
        BLOCK_PARALLEL_FIRST_OR,
        BLOCK_SERIES,
        BLOCK_OR,
        BLOCK_PART,
        BLOCK_TYPE_UNKNOWN,
        CONTACT_OR_COIL,
        FunctionBlock,
        GROUP,
        GROUP_BRANCH,
        Instruction,
        JumpLabel,
        NONE,
    }

    /// <summary>
    /// DELETE_LEFT is 0 and the default; DELETE_ALL is 4.
    /// </summary>
    public enum BLOCK_DELETE_RANGE
    {
        DELETE_LEFT,
        DELETE_RIGHT,
        DELETE_ETHER,
        DELETE_BOTH,
        DELETE_ALL,
    }

    public interface IDebug
    {
        bool IsBreakPoint { get; set; }
    }

    /// <summary>
    /// BlockType is read-only through this interface, so a block's type can't be changed through an
    /// IBlock reference.
    /// </summary>
    public interface IBlock
    {
        BLOCK_TYPE BlockType { get; }
    }

    /// <summary>
    /// NameX and NameY are get-only, while the body area, in/out edit size and baseline offset can
    /// be set by anyone holding the interface.
    /// </summary>
    public interface IBlockProperties
    {
        double NameX { get; }
        double NameY { get; }

        Rect BlockBodyArea { get; set; }
        Size InoutEditSize { get; set; }

        double BaseLineYoffset { get; set; }
    } // end IBlockProperties

    /// <summary>
    /// Start and end are both settable WPF Points, so a connection can be moved by assigning either
    /// end alone.
    /// </summary>
    public interface IConnection
    {
        Point ConnectionStart { get; set; }
        Point ConnectionEnd { get; set; }
    } // end IConnection

    /// <summary>
    /// Brushes are obtained by method calls rather than properties, and each call returns a
    /// SolidColorBrush for enabled, disabled, fill, active and inactive states.
    /// </summary>
    public interface IColorProperty
    {
       SolidColorBrush EnableStrokeBrush();
       SolidColorBrush DisableStrokeBrush();
       SolidColorBrush FillBrush();
       SolidColorBrush ActiveFillBrush();
       SolidColorBrush InactiveFillBrush();

       SolidColorBrush DisableActiveFillBrush();
       SolidColorBrush DisableInactiveFillBrush();
    } // end IColorProperty

    public interface IFoldingProperty
    {
        /// <summary>
        /// WPF Visibility has three values: Hidden keeps the element's layout space, and Collapsed
        /// gives it up.
        /// </summary>
        Visibility FoldingOutVisibility { get; set; }
    } // end IFoldingProperty
    public delegate System.Windows.Controls.ToolTip GetCommentTooltipHandler();
    public delegate bool IsCommentAvailableHandler(string address, ref bool isCanEdit);
    /// <summary>
    /// The out bool isSubCmt must be assigned by every implementation alongside the returned
    /// string.
    /// </summary>
    public delegate string GetVariableCommentHandler(string varName, out bool isSubCmt);
    public delegate string TryGetCommentByAddressHandler(string address);
    /// <summary>
    /// All three values are ref, so the caller supplies initial values and reads the viewport
    /// offset, width and zoom back, with the bool result.
    /// </summary>
    public delegate bool GetViewportHorizontalInfoHandler(ref double viewContentHorizontalOffset, ref double viewportWidth, ref double zoomValue);
    /*Task 132974 Monitor Enhancement*/
    public delegate bool TryGetVarAddressInLocalAndGlobalScopeHandler(string varName, ref string address);
    public delegate bool TryGetVarAddressTypeInLocalAndGlobalScopeHandler(string varName, ref string address, ref BaseType dataType);
    public delegate bool TryGetVarInstanceInLocalAndGlobalByAddressHandler(string address, ref Variable variable);
    public delegate bool TryGetVarInLocalAndGlobalByAddressHandler(string address, ref string varName);

    /// <summary>
    /// Amount, types and OR flag all come back through ref, and the input types form a list of
    /// lists of BaseType.
    /// </summary>
    public delegate bool TryGetLogicCommandInfoByNameHandler(string instructionName, ref int inputAmount, ref List<List<BaseType>> inputTypes, ref bool isOrBlock);
    public delegate bool TryGetApiInfoByNameHandler(string apiName, ref Model.BlockInfo info);
    public delegate bool TryGetApiNumberByNameHandler(string apiName, out int apiNumber);
    public delegate bool IsOnlineHandler();
    public delegate bool IsDeviceDisplayOctHandler();
    public delegate ProgrammingDef.ONLINE_MODE OnlineModeHandler();
    public delegate bool TryGetDefaultDisplayFormatHandler(ElementaryType elementaryType, ref DisplayBit displayBit,
                                                            ref DisplayFormat displayFormat);

    //2014-05-30, New function to store multiple network variable
    public delegate Variable TryGetDutLastElementHandler(DataType dutType, string[] nextElements);
    public delegate bool TryGetDutHandler(string typeName, out DataType dataType);

    public delegate void OnlineFoldingOutBooleanHandler(Rect area,
                                                        long networkID, 
                                                        long objID,
                                                         Utility.GraphicDefition.OBJECT_TYPE type, string tagName,
                                                        string address, bool state, 
                                                        string referenceName);
    public delegate void OnlineFoldingOutValueHandler(Rect area,
                                                    long networkID, long objID,
                                                     Utility.GraphicDefition.OBJECT_TYPE type,
                                                     string tagName, string address, string value,
                                                     DisplayFormat defaultDispFormat, DisplayBit defaultDispSize,
                                                     DisplayFormat dispFormat, DisplayBit dispSize,
                                                     BaseType dataType,
                                                     string lastEditValue,
                                                     string  referenceName);
    public delegate void OnlineFoldingInValueHandler();
    public delegate void SyncActiveInlineEditorValueToTextHandler(object sender, EventArgs e);
    public delegate void SyncActiveEditorValueToTextHandler(object sender, EventArgs e);

    //task 132974 Monitor Enhancement ToolTip
    public delegate void TrySetCommentHandler(string address, string comment);
    public delegate void TrySetVariableCommentHandler(string varName, string comment);
    public delegate int GetNumberOfDecimalPlace();

    /// <summary>
    /// Same single-argument shape as INetworkEventObject.OnMoveToFoundNetworkHandler.
    /// </summary>
    public delegate void MoveToFoundNetworkHandler(Utility.GraphicDefition.IObject obj);

    public delegate bool TryGetFbPouByNameHandler(string FBname);
    public delegate Variable OnTryGetFbPouPinByNameHandler(string FBname,string pinName);
    public delegate bool TryGetFunctionPouByNameHandler(string Fcname);
    public delegate Variable OnTryGetFunctionPouPinByNameHandler(string Fcname, string pinName);
    public delegate bool IsMonitorableAddressHandler(string addressString);
    public delegate bool IsMonitorableTypeHandler(BaseType type);
    public delegate GraphicLangModel.Definition.MONITOR_TYPE_MODE GetMonitorTypeModeHanlder();
    /// <summary>
    /// The out parameter is named IsLibraryItem here but IsReplace in INetworkEventObject, so
    /// named-argument calls must use the name of whichever declaration they target.
    /// </summary>
    public delegate bool TryGetFbPouParametersByNameHandler(string name, ref List<BlockParameter> inputs, ref List<BlockParameter> outputs, out bool IsLibraryItem, string LibraryInfo);
    public delegate bool TryGetFbMethodParametersByNameHandler(string name, ref List<BlockParameter> inputs, ref List<BlockParameter> outputs, out bool IsLibraryItem);
    public delegate bool TryGetFunctionPouParametersByNameHandler(string name, ref List<BlockParameter> inputs, ref List<BlockParameter> outputs, out bool IsLibraryItem);
    public delegate bool TryGetLogicCommandParametersByNameHandler(string name, ref List<BlockParameter> parameter);
    /// <summary>
    /// Carries only the bool, unlike the interface member, which also takes click coordinates.
    /// </summary>
    public delegate void HitObjectNotificationHandler(bool IsAddNetwork = false);
    public delegate string GetVarNameErrorHandler(string value);

    public delegate string GetVarNameLengthErrorHandler(string value);


    #region Inline Action - using Attribute 
    public delegate void CancelIntelliSenseContentHandler();
    public delegate void ConfirmIntelliSenseContentHandler();
    #endregion // Inline Action - Attribute

    public delegate void HideActiveEditorsHandler();
    public delegate ObjCommonEditor GetActiveEditorHandler();
    /// <summary>
    /// targetBlockID defaults to 0 in these three insert delegates, so a call that omits it passes
    /// 0.
    /// </summary>
    public delegate void DragDropInsertFBHandler(string FBName, Utility.GraphicDefition.HIT_TYPE hitType, long targetBlockID = 0);
    public delegate void DragDropInsertCommandHandler(string CommandName, Utility.GraphicDefition.HIT_TYPE hitType, long targetBlockID = 0);
    public delegate void DragDropInsertInstructionHandler(PelreLin.DranoVel.UIFramework.Modules.ToolBox.ToolBoxItem item,
        PelreLin.DranoVel.Programming.Utility.GraphicDefition.HIT_TYPE hitType, long targetBlockID = 0);
    /// <summary>
    /// Takes only isHit, whereas OnHitOnArrowHandler also takes a network ID, so the two can't bind
    /// to each other directly.
    /// </summary>
    public delegate void HitOnArrowHandler(bool isHit);

    public delegate bool IsValidObjectNameHandler(string name);
    public delegate void DragDropInsertLibraryFBHandler(object pouItem, GraphicDefition.HIT_TYPE hitType, long targetBlockID = 0);
    public delegate bool IsDragDropLibraryDataHandler(DragEventArgs e);
    /// <summary>
    /// The guid is typed object, as in IsMethodExistHandler, so targets must type-test it.
    /// </summary>
    public delegate bool MethodExistHandler(object guid);
    public delegate object GetDragDropLibraryDataHandler(DragEventArgs e);

    /// <summary>
    /// Maps a command name to an INSERT_DIRECTION value.
    /// </summary>
    public delegate GraphicDefition.INSERT_DIRECTION GetToolButtonInsertDirectionHandler(string CommandName);

    // add for user mouse selection mode
    public delegate void UpdateActiveAreaShapeHandler(long networkID, Rect area);
    //拉proxy時候需要的屬性
    public delegate bool isGetSymbolSource();

    public delegate void GraphicalSizeChangedHandler(Size size);

    #region Action of Selected Block
    public delegate void SelectNetworkObjectHandler(long selectObjID);
    /// <summary>
    /// Both IDs are required here, while the interface's cut member gives them defaults of 0;
    /// isRefreshFocus defaults to true in both.
    /// </summary>
    public delegate void CutBlockHandler(long nwID, long blockID, bool isRefreshFocus = true);
    /// <summary>
    /// Same signature and defaults as OnPasteSelectedBlockHandler, so that member converts directly
    /// to this delegate.
    /// </summary>
    public delegate long PasteSelectedBlockHandler(ref bool isSuccess, long srcNetworkID, long destNetworkID = 0, long destBlockID = 0, GraphicDefition.HIT_TYPE hitType = GraphicDefition.HIT_TYPE.REGION_NONE);

    public delegate void SendInvalidInputNotificationHandler(string detailMessage = "");
    public delegate bool IsFunctionBlockHandler();
    public delegate bool IsFunctionBlockInstaceExistHandler(string name, ref bool isFBinstanceExist);
    public delegate bool IsTransitionHandler();
    public delegate bool IsValidUserKeyinVarAddressHandler(string addressString);
    public delegate Option.SYMBOL_MODE GetSymbolModeHandler();

    public delegate void ContentModifiedByOperationHandler();

    /// <summary>
    /// The optional flag is named isAddBlockSuccess here but obj in the interface.
    /// </summary>
    public delegate void StartRecordUndoRedoHandler(bool isAddBlockSuccess=false);
    public delegate bool StopRecordUndoRedoHandler();

    public delegate void RemoveLastUndoRedoHandler();


    public delegate void DeleteNetworkBranchHandler(long networkID, long blockID, bool isRemoveCloseBranchOnly = false);
    public delegate void DeleteNetworkBranchChildBlocksHandler(long networkID, long blockID);
    public delegate void EditNetworkBlockHandler(long networkID, long blockID);
    public delegate void DeleteNetworkBlockHandler(long networkID, long blockID);
    /// <summary>
    /// Takes a list of network IDs and reports one bool for the whole list.
    /// </summary>
    public delegate bool DeleteNetworksHandler(List<long> IDs);

    /// <summary>
    /// Matches IsValidBlockInsertion, including the isInBranch default of false.
    /// </summary>
    public delegate bool IsValidBlockInsertionHandler(NetworkCanvasData network, BlockBase currBlock, GraphicDefition.HIT_TYPE currObjHitType, GraphicDefition.OBJECT_TYPE instObjType, bool isInBranch = false);
    public delegate bool IsValidNetworkTailInsertionHandler(GraphicDefition.HIT_TYPE tailObjHitType, GraphicDefition.OBJECT_TYPE instObjType);
    public delegate bool IsOutLinkHandler(GraphicDefition.OBJECT_TYPE objType);
    public delegate bool IsMultiSelectNetworksHandler();
    public delegate bool IsUpdateNetworkRemarkHandler(long networkID, string content);
    public delegate bool IsStartUsingJumpLabelHandler(string name);
    public delegate bool IsUsingJumpAddressHandler(long networkId, string name);
    public delegate void RemovingJumpLabelFromTableHandler(long JumpId, string name);
    #region event declaration (Context Menu)
    public delegate bool IsToolExistedHandler(Utility.Pattern.LDToolPattern operation);
    #endregion // Context Menu
    public delegate void ContentChangedHandler();
    /// <summary>
    /// Has only the network ID, without the interface's optional isOffsetAllObjs.
    /// </summary>
    public delegate void CalculateNetworkBlocksCanvasDataHandler(long networkID);
    public delegate void CalculateNetworkHeadCanvasDataHandler(long networkID);
    public delegate bool CanAddressBeTriggerHandler(string addressString);
    public delegate bool CanAddressBeForceOnAndOffHandler(string addressString);

    /// <summary>
    /// Takes the sender, a block ID and a hit type, and returns whether the connection was accepted
    /// as a bool.
    /// </summary>
    public delegate bool ConnectVerticalLineHandler(object sender, long blockID, Utility.GraphicDefition.HIT_TYPE hitType);

    public delegate bool GetEnumDefinedHandler(string typeName, int enumValue, ref string enumType);
    public delegate bool GetEnumValueHandler(string typeName, string enumType, ref int enumValue);
    public delegate bool IsCodingRecordedHandler();

    public delegate System.Guid GetCheckIDHandler();

    /// <summary>
    /// Returns the same dictionary type as INetworkEventObject.Colors.
    /// </summary>
    public delegate Dictionary<int, System.Drawing.Color> GetColorsHandler();

    public delegate Variable CheckAutoGenSymbolHandler(string blockName, string prefixStr, List<BaseType> types, bool isFBBlock);
    /// <summary>
    /// isCancelToAddSymbol is ref, so the callee can report cancellation back while also returning
    /// a Variable that may be null.
    /// </summary>
    public delegate Variable CheckAddSymbolHandler(string varName, BaseType type, string referenceName, string blockName, ref bool isCancelToAddSymbol);
    /// <summary>
    /// Takes a list of variable names and returns an int.
    /// </summary>
    public delegate int CheckUnGenSymbolsHandler(List<string> varNames);

    /// <summary>
    /// Lacks the condition and symbolName parameters that OnHitObjectActionHandler has.
    /// </summary>
    public delegate void HitObjectHandler(long networkID, long objID, Utility.GraphicDefition.HIT_TYPE hitType, Utility.GraphicDefition.OBJECT_TYPE objType);
    public delegate void KeyInInstructionHandler(long objID, Utility.GraphicDefition.HIT_TYPE hitType, KeyEventArgs e);

    public delegate void ShowAllowedDraggingArrowHandler(long currObjID, GraphicDefition.OBJECT_TYPE srcObjType);
    public delegate void HideAllDraggingArrowHandler(object sender, EventArgs e, bool isDraggingLeave = false);

    public delegate void SelectNetworkHandler(Utility.GraphicDefition.IObject obj, bool canSelectNetworkContinuously = true, bool isUserOperation = false);
    public delegate bool IsAllowHitOnRectArrowHandler(DragEventArgs e);
    public delegate bool IsAllowHitOnDirectionArrowHandler(DragEventArgs e);

    /// <summary>
    /// Same signature as OnUpdateNetworkHeightEvent, returning a WPF Size.
    /// </summary>
    public delegate System.Windows.Size UpdateNetworkHeightEventHandler(long networkID, double Yoffset);
    public delegate void UpdateALLCanvasHandler(long networkID);
    public delegate void PopupToolTipHandler(Model.ObjectBase block);
    public delegate void PopupBlockNameHandler(Model.ObjectBase block, Point cursorLocation);
    public delegate void UpdateActiveEditorHandler(long networkID, NetworkCanvasData.ActiveEditorParameter parameters);
    public delegate void UpdateActiveCmntEditorHandler(long networkID, long objID, GraphicDefition.OBJECT_TYPE objType, string text, string referenceName,
            Rect edtArea, VerticalAlignment textVAlignment, HorizontalAlignment textHAlignment, List<BaseType> acceptVarTypeList,
            List<string> acceptAddressList, string secondaryCmtAddress,bool isUserTrigger = false);

    public delegate void UpdateActiveShapeHandler(long networkID, long objID, GraphicDefition.OBJECT_TYPE objType, Rect hightlightArea,
        string referenceName, bool isReadOnly = false,int condition = 0);
    /// <summary>
    /// Like the interface member, both IDs are ref, so callers must initialize them before
    /// invoking.
    /// </summary>
    public delegate bool GetActiveShapeBlockIDHandler(ref long networkID, ref long blockID);
    public delegate void UpdateActiveLineHandler(long networkID, long objID, GraphicDefition.OBJECT_TYPE objType,
        GraphicDefition.HIT_TYPE hitType, Rect hightlightArea);
    public delegate void UpdateActiveDefaultLineHandler(long networkID, long objID, GraphicDefition.OBJECT_TYPE objType,
    GraphicDefition.HIT_TYPE hitType, Rect hightlightArea, bool isVisible = true);

    public delegate void LostActiveLineFocusHandler();

    public delegate bool IsInlineModeHandler(); 

    /// <summary>
    /// Use 'IsLibraryItem' to get 'Namespace.AssemblyName.type<interface>.Item'
    /// <para> => LibraryInfo = type<interface></para>
    /// </summary>
    /// <param name="LibraryInfo">Library Information</param>
    /// <param name="getNamespace">BOOL value to set to get namespace.</param>
    /// <returns>True/False</returns>
    public delegate bool IsLibraryItemHanlder(out string LibraryInfo, bool getNamespace);


    #endregion // Action of Selected Block

    /// <summary>
    /// All members are settable, and Addresses is a List reference that can be null or shared
    /// unless an implementer prevents it.
    /// </summary>
    public interface IGraphicLangAddressUsageInfo
    {
        GraphicDefition.IObject Obj { get; set; }
        long NetworkIndex { get; set; }
        long ObjectID { get; set; }
        string ObjectName { get; set; }
        List<string> Addresses { get; set; }
        Utility.Debug.ProgramLocation Location { get; set; }
        int InlineBlockIndex { get; set; }
        int InlineLineNumber { get; set; }

    }

    /// <summary>
    /// The list is get-only, but List is mutable, so callers can still add or remove entries
    /// through the returned reference.
    /// </summary>
    public interface IGraphicLangAddressUsages
    {
        List<IGraphicLangAddressUsageInfo> AllRegisterUsageList { get; }
    }

    /// <summary>
    /// networks is a get-only List of INetwork, while NetworkCount is a separate long, so an
    /// implementer must keep the two consistent. InsertNetwork takes networkNumber by ref and
    /// returns the concrete Network type.
    /// </summary>
    public interface IGraphicProg
    {
        List<INetwork> networks { get; }
        long NetworkCount { get; }
        bool IsNetworkExist();
        /// <summary>
        /// networkNumber is ref, so callers must initialize it and may read an updated value after
        /// the insert.
        /// </summary>
        Network InsertNetwork(long CurrID, GraphicDefition.INSERT_DIRECTION flag, ref int networkNumber);
    }

    public interface IKeyInInstruction
    {
        string Instruction { get; }
    }
}
