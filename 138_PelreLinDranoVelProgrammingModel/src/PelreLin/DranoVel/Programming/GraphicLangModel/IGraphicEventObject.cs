/*
 * Declares a contract of editor callbacks and queries and holds no state of its own. Networks and
 * their elements are addressed by long IDs with OBJECT_TYPE and HIT_TYPE values, areas by Rect,
 * and drag, mouse and key input arrive as WPF event arguments. Lookups follow a Try shape, with a
 * bool result and ref or out parameters carrying data back, or they return a Variable directly.
 * Many members share names with ICoreEventObject but add parameters or defaults, such as
 * condition, symbolName, LibraryInfo and isDraggingLeave.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.Pattern;
using PelreLin.DranoVel.Programming.GraphicLangModel.Definition;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;

namespace PelreLin.DranoVel.Programming.GraphicLangModel
{
    public interface IGraphicEventObject
    {
        /// <summary>
        /// The values are System.Drawing.Color, the GDI+ colour type, not the WPF
        /// System.Windows.Media.Color, so WPF code must convert them.
        /// </summary>
        Dictionary<int, System.Drawing.Color> Colors { get; }

        void DontScrollHandler(bool bDontScroll);

        void OnBookmarksUpdateSortIndexHandler();

        void OnPopupPinsTooltip(ObjectBase block);

        /// <summary>
        /// Takes the cursor position as well as the block, unlike OnPopupPinsTooltip.
        /// </summary>
        void OnPopupBlockNameTooltip(ObjectBase block, Point cursorLocation);

        void OnGraphicalSizeChangedHandler(Size size, Point graphicRealBoundary);

        bool OnIsPouMemberHandler();

        //Called by Undo/Redo due to content changed by user/system operation
        void OnContentModifiedByOperationHandler();

        void OnContentLoadingHandler();
        void OnContentChangedHandler();

        //Network Editors

        void UpdateCanvas(bool isViewLoaded = false);
        /// <summary>
        /// The editor settings arrive bundled in the nested NetworkCanvasData.ActiveEditorParameter
        /// type instead of separate arguments.
        /// </summary>
        void OnUpdateActiveEditorHandler(long networkID, NetworkCanvasData.ActiveEditorParameter parameters);
        bool OnFocusActiveEditorHandler(IFindReplaceInfo info, long networkID, long objID, OBJECT_TYPE objType, int selectIndex, int selectLength);
        /// <summary>
        /// Differs from the ICoreEventObject version by the extra secondaryCmtAddress before
        /// isUserTrigger, and by isUserTrigger defaulting to false.
        /// </summary>
        void OnUpdateActiveCmntEditorHandler(long networkID, long objID, OBJECT_TYPE objType, string text, string referenceName, Rect edtArea, VerticalAlignment textVAlignment, HorizontalAlignment textHAlignment, List<BaseType> acceptVarTypeList, List<string> acceptAddressList, string secondaryCmtAddress, bool isUserTrigger = false);
        bool OnIsShowActiveShapeBlockHandler();
        /// <summary>
        /// Both IDs are ref, so callers must initialise them before the call and the implementation
        /// may write new values back.
        /// </summary>
        bool OnGetActiveShapeBlockIDHandler(ref long networkID, ref long blockID);
        void OnUpdateActiveAreaShapeHandler(long networkID, Rect area);
        void OnHitActiveAreaSelectionActionHandler();
        bool IsActiveAreaSelectionHandler();
        bool OnBlockIntersectWithAreaSelectionHandler(Rect blockArea);

        /// <summary>
        /// Adds an int condition defaulting to 0, absent from the ICoreEventObject signature.
        /// </summary>
        void OnUpdateActiveShapeHandler(long networkID, long objID, OBJECT_TYPE objType, Rect hightlightArea, string referenceName, bool isReadOnly = false, int condition = 0);
        void OnUpdateActiveLineHandler(long networkID, long objID, OBJECT_TYPE objType, HIT_TYPE hitType, Rect hightlightArea);
        void OnUpdateActiveDefaultLineHandler(long networkID, long objID, OBJECT_TYPE objType, HIT_TYPE hitType, Rect hightlightArea, bool isVisible = true);
        void OnLostActiveLineFocusHandler();
        void HideActiveCmntEditor();
        UIElement OnGetActiveEditorHandler();
        void HideActiveEditors();
        void HideActiveEditor();
        void HideActiveAreaSelection();
        void HideActiveFocusShape();
        bool OnDeleteNetworkHandler(long ID);
        /// <summary>
        /// Plural form of OnDeleteNetworkHandler, taking a List of IDs and returning one bool for
        /// the whole call.
        /// </summary>
        bool OnDeleteNetworksHandler(List<long> IDs);
        /// <summary>
        /// isRemoveCloseBranchOnly has no default here, so every call through this interface must
        /// pass it.
        /// </summary>
        void OnDeleteNetworkBranchHandler(long networkID, long blockID, bool isRemoveCloseBranchOnly);
        void OnDeleteNetworkBranchChildBlocksHandler(long networkID, long blockID);

        void OnDeleteNetworkBlockHandler(long networkID, long blockID);
        bool OnUpdateDeletedBlockHandler(long networkID, long blockID);
        void OnEditNetworkBlockHandler(long networkID, long blockID);




        /// <summary>
        /// Omitted arguments become canSelectNetworkContinuously true and isUserOperation false.
        /// </summary>
        bool NetworkOperations(IObject obj, bool canSelectNetworkContinuously = true, bool isUserOperation = false);


        /// <summary>
        /// Both parameters default to null, so the method fits an event handler signature and can
        /// also be called with no arguments.
        /// </summary>
        void OnAreaSelectionUnSelectingHandler(object sender = null, EventArgs e = null);

        //Out Anchor Network Selected , Log View/Filter View , clck item goto network
        void MoveToFoundNetwork(IObject obj);
        bool OnIsDragDropLibraryDataHandler(DragEventArgs e);
        string OnGetDragDropLibraryDataFormatHandler();
        /// <summary>
        /// The drag infos are a string-keyed dictionary of object, so each value must be cast by
        /// the implementation.
        /// </summary>
        bool OnIsSameDeviceHandler(Dictionary<string, object> dragInfos);



        void OnHitOnArrowHandler(bool isHit);
        /// <summary>
        /// This and OnIsAllowHitOnDirectionArrowHandler take the same DragEventArgs and each return
        /// their own bool.
        /// </summary>
        bool OnIsAllowHitOnRectArrowHandler(DragEventArgs e);
        bool OnIsAllowHitOnDirectionArrowHandler(DragEventArgs e);
        object OnGetDragDropLibraryDataHandler(DragEventArgs e);

        //Instruction Parameters Drag Drop
        void OnDragDropInsertInstructionHandler(ToolBoxItem item, HIT_TYPE hitType, long targetBlockID = 0);
        /// <summary>
        /// targetBlockID defaults to 0 in this and the following insert overloads, unlike
        /// ICoreEventObject.
        /// </summary>
        void OnDragDropInsertCommandHandler(string CommandName, HIT_TYPE hitType, long targetBlockID = 0);
        void OnDragDropInsertLibraryFBHandler(object pouItem, HIT_TYPE hitType, long targetBlockID = 0);
        bool OnIsFbDefHandler();
        void OnDragDropInsertFBHandler(string FBName, HIT_TYPE hitType, long targetBlockID = 0);
        /// <summary>
        /// The guid is typed object, and OnDragDropInsertMethodHandler takes the same object type.
        /// </summary>
        bool IsMethodExistHandler(object guid);
        void OnDragDropInsertMethodHandler(object guid, HIT_TYPE hitType, long targetBlockID = 0);

        void OnKeyinInstructionHandler(long objID, HIT_TYPE hitType, KeyEventArgs e);

        void OnShowAllowedDraggingArrowHandler(long currObjID, OBJECT_TYPE srcObjType);
        /// <summary>
        /// Adds isDraggingLeave, default false, to the ICoreEventObject signature.
        /// </summary>
        void OnHideAllDraggingArrowHandler(object sender, EventArgs e, bool isDraggingLeave = false);

        //Transparency Checkbox would be clicked
        Guid OnGetCheckIDHandler();
        /// <summary>
        /// Omitted arguments become condition 0 and symbolName the empty string.
        /// </summary>
        void OnHitObjectActionHandler(long networkID, long objID, HIT_TYPE hitType, OBJECT_TYPE objType, int condition = 0, string symbolName = "");

        /// <summary>
        /// The start handler takes MouseButtonEventArgs while OnStopVerticalLineHandler takes plain
        /// EventArgs.
        /// </summary>
        void OnStartVerticalLineHandler(object sender, MouseButtonEventArgs e);
        void OnStopVerticalLineHandler(object sender, EventArgs e);
        /// <summary>
        /// clickX and clickY default to 0.
        /// </summary>
        void OnHitObjectNotificationHandler(bool IsAddNetwork = false, double clickX = 0, double clickY = 0);

        //Instruction View >> clck item goto network
        void OnScrollToNetworkHandler(int networkIndex, double horizentalPos, double verticalPos, double width, double height);

        void OnAddTransitionOutputHandler();
        /// <summary>
        /// inputTypes is a list of lists of BaseType; all three out-values are ref, so the caller
        /// must initialise them first.
        /// </summary>
        bool OnTryGetLogicCommandInfoByNameHandler(string instructionName, ref int inputAmount, ref List<List<BaseType>> inputTypes, ref bool isOrBlock);
        //Instruction Parameters
        bool OnTryGetLogicCommandParametersByNameHandler(string name, ref List<Model.BlockParameter> parameter);

        bool OnTryGetFbPouByNameHandler(string FBname);
        Variable OnTryGetFbPouPinByNameHandler(string FBname, string pinName);
        bool OnTryGetFunctionPouByNameHandler(string Fcname);
        Variable OnTryGetFunctionPouPinByNameHandler(string Fcname, string pinName);

        /// <summary>
        /// Both this and OnTryGetFunctionPouNameHandler return their name through an out parameter
        /// named FBname, which implementations must assign.
        /// </summary>
        bool OnTryGetFbPouNameHandler(string input, out string FBname);
        bool OnTryGetFunctionPouNameHandler(string input, out string FBname);
        /// <summary>
        /// Takes a required LibraryInfo string after the out parameter, unlike the ICoreEventObject
        /// version.
        /// </summary>
        bool OnTryGetFbPouParametersByNameHandler(string name, ref List<Model.BlockParameter> inputs,
            ref List<Model.BlockParameter> outputs, out bool IsReplace, string LibraryInfo);
        bool OnTryGetFbMethodParametersByNameHandler(string name, ref List<Model.BlockParameter> inputs,
                                                        ref List<Model.BlockParameter> outputs, out bool IsReplace);
        bool OnTryGetFunctionPouParametersByNameHandler(string name, ref List<Model.BlockParameter> inputs,
                                                        ref List<Model.BlockParameter> outputs, out bool IsReplace);

        //Properties View Extension
        bool OnIsFunctionBlockHandler();
        /// <summary>
        /// Returns a bool and also writes a second bool through ref isFBinstanceExist.
        /// </summary>
        bool OnIsFunctionBlockInstanceExistHandler(string name, ref bool isFBinstanceExist);
        bool OnIsTransitionHandler();

        long CopySelectedBlock();
        void CutSelectedBlock(long cutNetworkID = 0, long cutBlockID = 0, bool isRefreshFocus = true);
        /// <summary>
        /// isSuccess is a ref parameter, which C# cannot make optional, so it comes first ahead of
        /// the defaulted IDs and hit type; the long result is separate.
        /// </summary>
        long PasteSelectedBlock(ref bool isSuccess, long srcNetworkID = 0, long destNetworkID = 0, long destBlockID = 0, HIT_TYPE hitType = default(HIT_TYPE));

        /// <summary>
        /// isUpdateFocusOnly defaults to false.
        /// </summary>
        void OnFocusOnBlock(long destNetworkID, long blockID, bool isUpdateFocusOnly = false);

        /// <summary>
        /// detailMessage defaults to the empty string, so the no-argument call stays valid.
        /// </summary>
        void OnInvalidInputNotificationHandler(string detailMessage = "");

        bool OnIsValidUserKeyinVarAddressHandler(string addressString);
        bool OnIsMonitorableAddressHandler(string addressString);
        MONITOR_TYPE_MODE OnGetMonitorTypeModeHandler();
        bool OnIsMonitorableTypeHandler(BaseType type);
        /// <summary>
        /// Returns one bool and writes a second through ref isCanEdit.
        /// </summary>
        bool OnIsCommentAvailableHandler(string address, ref bool isCanEdit);
        string OnTryGetCommentByAddressHandler(string address);

        void OnSyncActiveInlineEditorValueToTextHandler(object sender, EventArgs e);
        void OnSyncActiveEditorValueToTextHandler(object sender, EventArgs e);

        bool OnTryGetVarAddressInLocalAndGlobalScopeHandler(string varName, ref string address);
        /// <summary>
        /// Extends OnTryGetVarAddressInLocalAndGlobalScopeHandler with a ref BaseType for the data
        /// type.
        /// </summary>
        bool OnTryGetVarAddressTypeInLocalAndGlobalScopeHandler(string varName, ref string address, ref BaseType dataType);
        bool OnTryGetVarInstanceInLocalAndGlobalByAddressHandler(string address, ref Variable variable);
        bool OnTryGetVarInLocalAndGlobalByAddressHandler(string address, ref string varName);

        /// <summary>
        /// Returns a Variable directly; OnTryGetVarInGlobalHandler and OnTryGetVarInLocalHandler
        /// take the same string but name a single scope.
        /// </summary>
        Variable OnTryGetVarInLocalAndGlobalHandler(string varName);

        Variable OnTryGetVarInGlobalHandler(string varName);

        /// <summary>
        /// The DataType comes back through out, so every implementation must assign it.
        /// </summary>
        bool TryGetDutHandler(string typeName, out DataType dataType);

        /// <summary>
        /// Takes the DUT type and a string array of further element names and returns a single
        /// Variable.
        /// </summary>
        Variable TryGetDutLastElementHandler(DataType dutType, string[] nextElements);

        Variable OnTryGetVarInLocalHandler(string varName);
        ToolTip OnGetCommentTooltipHandler();
        //Instruction Parameters
        bool OnTryGetApiInfoByNameHandler(string apiName, ref BlockInfo info);
        /// <summary>
        /// Unlike OnTryGetApiInfoByNameHandler, which uses ref BlockInfo, the number comes back
        /// through out, so the caller need not initialise it.
        /// </summary>
        bool OnTryGetApiNumberByNameHandler(string apiName, out int apiNumber);
        bool OnIsOnlineHandler();
        bool OnIsDeviceDisplayOctEventHandler();
        /// <summary>
        /// All three doubles are ref, so the caller supplies initial values and the implementation
        /// may overwrite them.
        /// </summary>
        bool OnGetViewportHorizontalInfoHandler(ref double viewContentHorizontalOffset, ref double viewportWidth, ref double zoomValue);
        /// <summary>
        /// The part of the canvas that the editor's scroll viewer shows.
        /// </summary>
        Rect OnGetDisplayAreaHandler();
        /// <summary>
        /// Returns the ONLINE_MODE enum nested in ProgrammingDef.
        /// </summary>
        ProgrammingDef.ONLINE_MODE OnGetOnlineModeHandler();
        bool OnTryGetDefaultDisplayFormatHandler(ElementaryType elementaryType, ref DisplayBit displayBit, ref DisplayFormat displayFormat);
        /// <summary>
        /// Only the ref parameters can be written back; the by-value DisplayFormat, DisplayBit and
        /// floatCount are inputs whose changes never reach the caller.
        /// </summary>
        bool OnGetDisplayStringHandler(string value, BaseType dataType, ref DisplayFormat defaultDispFormat,
                                      ref DisplayBit defaultDispSize, DisplayFormat dispFormat, DisplayBit dispSize,
                                      int floatCount, ref string displayString);
        void OnOnlineFoldingOutBooleanHandler(Rect area, long networkID, long objID, OBJECT_TYPE type,string tagName, string address,
                                      bool state, string referenceName);
        /// <summary>
        /// Value counterpart of OnOnlineFoldingOutBooleanHandler, adding the value, display
        /// formats, data type and lastEditValue.
        /// </summary>
        void OnOnlineFoldingOutValueHandler(Rect area, long networkID, long objID, OBJECT_TYPE type, string tagName, string address, string value,
                                      DisplayFormat defaultDispFormat, DisplayBit defaultDispSize, DisplayFormat dispFormat, DisplayBit dispSize,
                                      BaseType dataType, string lastEditValue, string referenceName);
        void OnOnlineFoldingInValueHandler();
        void OnHitOnlineActionHandler(object sender, EventArgs e);
        void OnClearContextMenu();

        //TransitionView  Condition
        void OnUpdateVisibleDeviceListHandler();

        /// <summary>
        /// Takes an XElement of the same type that OnGetNetworkXMLHandler returns, plus two flags.
        /// </summary>
        void OnReloadNetWorkByXMLHandler(long networkID, XElement xml, bool isForceInsert, bool isFromPaste);

        XElement OnGetNetworkXMLHandler(long networkID);

        void HideActiveFocusLines();

        /// <summary>
        /// Takes the network ID and a deletedObjID.
        /// </summary>
        void OnUpdateNetworkHeadStateHandler(long ID, long deletedObjID);

        long OnGetCurrentObjectID();

        /// <summary>
        /// 设置editor控件的可见性
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="flag"></param>
        void SetActiveEditorFlag(IObject obj, bool flag);
        bool OnIsLoadContentOnlyHandler();
        /// <summary>
        /// Maps an int enumValue to a ref string enumType; OnGetEnumValueHandler maps the other
        /// way.
        /// </summary>
        bool OnGetEnumDefinedHandler(string typeName, int enumValue, ref string enumType);
        bool OnGetEnumValueHandler(string typeName, string enumType, ref int enumValue);
        bool OnIsEnumDefinedHandler(string typeName, string enumType);
        void OnActivateDocumentHandler();
        /// <summary>
        /// Takes an LDToolPattern value and returns a bool.
        /// </summary>
        bool OnIsToolExisted(LDToolPattern operation);
        void OnTrySetCommentHandler(string address,string comment);

        /// <summary>
        /// Keyed by variable name, while OnTrySetCommentHandler is keyed by address.
        /// </summary>
        void OnTrySetVariableCommentHandler(string varName, string comment);

        void OnActiveShapeClickHandler(object sender, MouseButtonEventArgs e);

        void OnShowMessageWhenPouForeverLock(object sender, MouseButtonEventArgs e);

        /// <summary>
        /// Takes a block name, a prefix, a list of BaseType and an isFBBlock flag, and returns a
        /// Variable.
        /// </summary>
        Variable OnCheckAutoGenSymbolHandler(string blockName, string prefixStr, List<BaseType> types, bool isFBBlock);

        /// <summary>
        /// Takes a list of variable names and returns an int.
        /// </summary>
        int OnCheckUnGenSymbolsHandler(List<string> varNames);

        void OnScrollToRelativeVerticalOffset(double relativeVerticalOffset);

        /// <summary>
        ///显示在消息框的信息；显示信息时手动截取前18个字符，并在后面拼接三个点
        /// </summary>
        /// <param name="info">IFindReplaceInfo类型参数</param>
        string GetReplaceAllDisplayName(IFindReplaceInfo info);

        /// <summary>
        ///替换的值
        /// </summary> 
        string GetReplaceAllSourceName();
        /// <summary>
        ///源码位置
        /// </summary>
        string GetReplaceAllMemberName();
        //根据名称获取subcomment
        bool OnTryGetVarSubCmtInLocalAndGlobalHandler(string varName, out string subCmt, bool isAllSubCmt = false);
        /// <summary>
        /// 字面量注释编辑器编辑时，事先赋值，为撤销重做找准对象
        /// </summary>
        /// <param name="currentObjInlineText"></param>
        void SetCurrentObjInlineText(ObjInlineText currentObjInlineText);
        /// <summary>
        /// 字面量注释编辑器提示框，根据相应设定查找文本
        /// </summary>
        /// <param name="info"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        bool NotifyInlineSTFindNext(IFindReplaceInfo info, ObjInlineText obj);
    }
}
