using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// 當深拷貝網路的時候呼叫, 避免if test 抓錯的Bit Address,於複製的時候發生
    /// </summary>
    public delegate void InsertCopiedNetworkHandler(INetwork newNetwork, long refNetworkID, INSERT_DIRECTION refDirection);

    /// <summary>
    /// 提供EAE可以設定IntelliSense的內容是否可用
    /// </summary>
    /// <returns></returns>
    public delegate bool IsIntelliSenseContentExistHandler();

    /// <summary>
    /// Called when the current editing address is monitorable for IntelliSense content.
    /// IntelliSense 在此對物件監控設定
    /// </summary>
    public delegate bool IsMonitorableAddressHandler(string addressString);

    /// <summary>
    /// Called when the current editing address is monitorable for object type.
    /// IntelliSense 在此對物件type 判斷監控設定
    /// </summary>
    public delegate bool IsMonitorableTypeHandler(BaseType type);

    /// <summary>
    /// 上層是否可以編輯
    /// </summary>
    public delegate bool IsOnlineHandler();

    /// <summary>
    /// 啟用Pin在Online的姿態
    /// </summary>
    public delegate void OnlineFoldingOutBooleanHandler(Rect area, long networkID, long objID, OBJECT_TYPE type, string tagName, string address, bool state);

    /// <summary>
    /// The return value says whether the address can hold a comment; the ref flag separately
    /// reports whether that comment may be edited.
    /// </summary>
    public delegate bool IsCommentAvailableHandler(string address, ref bool isCanEdit);

    /// <summary>
    /// 啟用Pin在Online的姿態
    /// </summary>
    public delegate void OnlineFoldingOutValueHandler(Rect area, long networkID, long objID, OBJECT_TYPE type, string tagName, string address, string value, DisplayFormat defaultDispFormat,
                                                                            DisplayBit defaultDispSize, DisplayFormat dispFormat, DisplayBit dispSize, BaseType dataType, string lastEditValue);

    /// <summary>
    /// 執行動作事件時,不可進行更動
    /// </summary>
    public delegate void IgnoreUIChangedNotificationHandler();

    /// <summary>
    /// 更新 Remaining network可能會造成ScrollViewer捲動, 因此需設定position
    /// </summary>
    public delegate void ScrollToNetworkHandler(int networkIndex, double horizentalPos, double verticalPos, double width, double height);

    /// <summary>
    /// Reports whether the given object type is a block that links outward, so callers can branch
    /// on the type alone.
    /// </summary>
    public delegate bool IsOutLinkBlockHandler(OBJECT_TYPE objType);

    /// <summary>
    /// IntelliSense navigation callbacks carry no arguments, so the host keeps track of the list
    /// and the current selection.
    /// </summary>
    public delegate void PageUpIntelliSenseItemHandler();
    public delegate void PageDownIntelliSenseItemHandler();
    public delegate void MoveToPreviousIntelliSenseItemHandler();
    public delegate void MoveToNextIntelliSenseItemHandler();
    /// <summary>
    /// Context queries with no arguments; the host answers them from its current editing state.
    /// </summary>
    public delegate bool IsPouMemberHandler();
    public delegate bool IsDeviceDisplayOctHandler();

    /// <summary>
    /// True when a variable with this name exists as an axis variable.
    /// </summary>
    public delegate bool TryGetAxisVariableByNameHandler(string varName);

    /// <summary>
    /// 在Online Mode時更新Label panel 座標用
    /// </summary>
    public delegate void LostActiveLineFocusHandler();

    /// <summary>
    /// 選取Network後, 帶動上層選取與左方網路清單
    /// </summary>
    public delegate void SelectNetworkHandler(Utility.GraphicDefition.IObject obj);

    /// <summary>
    /// 複製或剪下物件
    /// </summary>
    /// <param name="objID">物件ID</param>
    public delegate void SelectNetworkObjectHandler(long objID);

    /// <summary>
    /// 更新UI
    /// </summary>
    public delegate void UpdateContentHandler();

    /// <summary>
    /// 取得指定指令群是否為OR-BLOCK;若TRUE則表示為OR-BLOCK；反之則否
    /// </summary>
    public delegate bool TryGetLogicCommandInfoByNameHandler(string instructionName, ref int inputAmount, ref List<string> pinsName, ref List<List<BaseType>> inputTypes, ref bool isOrBlock);

    /// <summary>
    /// Fills the ref list with the block's parameters and returns false when the name is not a
    /// known logic command.
    /// </summary>
    public delegate bool TryGetLogicCommandParametersByNameHandler(string name, ref List<BlockParameter> parameter);

    /// <summary>
    /// Follows the TryGet pattern: dataType is only meaningful when the call returns true.
    /// </summary>
    public delegate bool TryGetDutHandler(string typeName, out DataType dataType);

    /// <summary>
    /// Walks the element path in nextElements inside the structured type and returns the variable
    /// at its end.
    /// </summary>
    public delegate Variable TryGetDutLastElementHandler(DataType dutType, string[] nextElements);

    public delegate bool TryGetFbPouByNameHandler(string name);

    /// <summary>
    /// Resolves input into the canonical POU name; name is only valid when the call returns true.
    /// </summary>
    public delegate bool TryGetFbPouNameHandler(string input, out string name);

    /// <summary>
    /// isDeltaLib reports whether the function block comes from that library, and the return value
    /// says whether the name was found.
    /// </summary>
    public delegate bool TryGetFbPouAttrByNameHandler(string fbName, out bool isDeltaLib);

    public delegate bool TryGetFunctionPouByNameHandler(string name);

    public delegate bool TryGetFunctionPouNameHandler(string input, out string name);

    /// <summary>
    /// 提供Display Selector定義顯示格式
    /// </summary>
    public delegate bool TryGetDefaultDisplayFormatHandler(ElementaryType elementaryType, ref DisplayBit displayBit, ref DisplayFormat displayFormat);

    /// <summary>
    /// Returns a manual key for the named item, so help can be opened for it.
    /// </summary>
    public delegate string TryGetSyvoNiaManualKeyByNameHandler(string name);

    public delegate string TryGetApiManualKeyByNameHandler(string name);

    /// <summary>
    /// IL 獨立指令驗證
    /// </summary>
    public delegate bool TryGetCompareCommandByNameHandler(string name);

    /// <summary>
    /// Unlike the function and method variants, this one takes extra library information to tell
    /// function blocks with the same name apart.
    /// </summary>
    public delegate bool TryGetFbPouParametersByNameHandler(string name, ref List<BlockParameter> inputs, ref List<BlockParameter> outputs, out bool IsReplace,string LibraryInfo);

    public delegate bool TryGetFunctionPouParametersByNameHandler(string name, ref List<BlockParameter> inputs, ref List<BlockParameter> outputs, out bool IsReplace);

    public delegate bool TryGetFbMethodParametersByNameHandler(string name, ref List<BlockParameter> inputs, ref List<BlockParameter> outputs, out bool IsReplace);

    /// <summary>
    /// Called when the parameter is FB variable. Then the data type of the pin is UDT
    /// </summary>
    public delegate Variable TryGetFbPouPinByNameHandler(string name, string pinName);

    /// <summary>
    /// Returns the variable that describes the named pin on the named function POU.
    /// </summary>
    public delegate Variable TryGetFunctionPouPinByNameHandler(string name, string pinName);

    /// <summary>
    /// 當編輯器文字變動, 則要provide變數
    /// </summary>
    public delegate Variable TryGetVarInLocalHandler(string varName);

    /// <summary>
    /// The address is written back only on success; the same signature as the member of
    /// IMonitorEventObject lets one host method serve both.
    /// </summary>
    public delegate bool TryGetVarAddressInLocalAndGlobalScopeHandler(string varName, ref string address);

    /// <summary>
    /// Extends the address lookup by also returning the variable's data type through ref.
    /// </summary>
    public delegate bool TryGetVarAddressTypeInLocalAndGlobalScopeHandler(string varName, ref string address, ref BaseType dataType);

    /// <summary>
    /// 自動完成，會去抓取RegisterFormat的子變數的資料
    /// </summary>
    public delegate bool TryGetVarSubCmtInLocalAndGlobalHandler(string varName, out string subCmt, bool isAllSubCmt = false);

    /// <summary>
    /// Looks only in the global scope, unlike the LocalAndGlobal variants.
    /// </summary>
    public delegate Variable TryGetVarInGlobalHandler(string varName);

    /// <summary>
    /// 設定FB Instance 輸入參數變更提示
    /// </summary>
    public delegate bool IsFunctionBlockInstanceExistHandler(string name, ref bool isFBinstanceExist);

    /// <summary>
    /// 可程式裝置的判斷,需要提供
    /// </summary>
    public delegate bool IsValidDataTypeAddressHandler(BaseType dataType, string address);

    /// <summary>
    /// 再各區域與全域provide變數
    /// </summary>
    public delegate bool TryGetVarInLocalAndGlobalByAddressHandler(string address, ref string varName);

    /// <summary>
    /// Looks up by name in both scopes, where the ByAddress variants look up by address.
    /// </summary>
    public delegate Variable TryGetVarInLocalAndGlobalHandler(string varName);

    /// <summary>
    /// Returns true when the key press was handled as a hotkey, so the caller can stop further
    /// handling.
    /// </summary>
    public delegate bool TryHotkeyTriggerHandler(KeyEventArgs e);

    /// <summary>
    /// 客戶端再進行Degub時, 傳內部變數或之間變數物件
    /// </summary>
    public delegate bool TryGetVarInstanceInLocalAndGlobalByAddressHandler(string address, ref Variable variable);

    /// <summary>
    /// 客戶端檢查PLC是否為運轉中
    /// </summary>
    public delegate bool TryGetPlcStatesHandler(out bool plcIsRun);

    /// <summary>
    /// 客戶端顯示各變數格式
    /// </summary>
    public delegate bool TryGetDisplayString(string value, BaseType dataType, ref DisplayFormat defaultDispFormat, ref DisplayBit defaultDispSize,
                                                                                 DisplayFormat dispFormat, DisplayBit dispSize, int floatCount, ref string displayString);

    /// <summary>
    /// Maps an API name to its number; apiNumber is only valid when the call returns true.
    /// </summary>
    public delegate bool TryGetApiNumberByNameHandler(string apiName, out int apiNumber);

    public delegate bool TryGetApiByNameHandler(string name);

    /// <summary>
    /// Fills info by ref for the named API and returns false when the name is unknown.
    /// </summary>
    public delegate bool TryGetApiInfoByNameHandler(string apiName, ref BlockInfo info);

    /// <summary>
    /// Asks the host to open the named function block for tracing.
    /// </summary>
    public delegate void TraceIntoFBHandler(string FBname);

    public delegate void TraceIntoFnHandler(string FNname);

    /// <summary>
    /// Called when subscript exist, get the address by it.
    /// </summary>
    public delegate bool TryGetVarAddressAndTypeWithSourceAndVarNameHandler(string sourceAndVarName, out string address, out BaseType type);

    /// <summary>
    /// Called when subscript exist, get the comment from Var db.
    /// </summary>
    public delegate string TryGetCommentByAddressHandler(string address);

    /// <summary>
    /// Called when editor text change and the type is subscript.
    /// should set the comment back to TagDB
    /// </summary>
    public delegate void TrySetCommentHandler(string address, string comment);

    /// <summary>
    /// The id is passed as object, so the host decides how to interpret it.
    /// </summary>
    public delegate bool IsPouExistHandler(object globalId);

    /// <summary>
    /// Lets the host react to rejected user input without receiving any details.
    /// </summary>
    public delegate void SendInvalidInputNotificationHandler();

    /// <summary>
    /// 當再Editor編輯時, 提供Source Sync Symbol的事件
    /// </summary>
    public delegate void SyncSymbolAndAddressHandler(ref string symbolName);

    /// <summary>
    /// FB instancebyPath
    /// </summary>
    public delegate void TraceIntoFBInstancebyPathHandler(string FBInstancePrefixPath, string FBname, string FBinstanceName);

    /// <summary>
    /// The network id comes first so the host knows which network background was hit before it
    /// looks at the mouse arguments.
    /// </summary>
    public delegate void OnHitNetworkBgEditorHandler(long networkID, object sender, MouseButtonEventArgs e);

    /// <summary>
    /// Passes the mouse press that starts drawing a vertical line.
    /// </summary>
    public delegate void StartVerticalLineHandler(object sender, MouseButtonEventArgs e);

    /// <summary>
    /// True when the dragged data comes from the library, so a drop can be accepted.
    /// </summary>
    public delegate bool IsDragDropLibraryDataHandler(DragEventArgs e);

    /// <summary>
    /// Tells whether the POU being edited is a function block.
    /// </summary>
    public delegate bool IsFunctionBlockHandler();

    #region Block Update Handler 區域
    /// <summary>
    /// Rebuilds the identified block from the named API; both network and block ids are needed
    /// because block ids are looked up within a network.
    /// </summary>
    public delegate void UpdateNetworkBlockHandler(long networkID, long blockID, string apiName);
    /// <summary>
    /// The optional flags let callers skip setting values or recalculating the canvas.
    /// </summary>
    public delegate void UpdateNetworkFbFnBlockHandler(long networkID, long blockID, string pouName, BlockInfo blkInfo, bool IsSetValue = true, bool IsCalcuateCanvas = true);
    #endregion

    /// <summary>
    /// Yoffset is the height change to apply to the identified network.
    /// </summary>
    public delegate void UpdateNetworkHeightHandler(long networkID, double Yoffset);

    /// <summary>
    /// Shifts the objects inside the network vertically by Yoffset.
    /// </summary>
    public delegate void UpdateNetworkObjsYoffsetHandler(long networkID, double Yoffset);

    /// <summary>
    /// The flag controls whether the network's folding arrow moves together with the comments.
    /// </summary>
    public delegate void UpdateNetworkCommentsYOffsetHandler(long networkID, double Yoffset, bool isShiftNetworkFoldingArrow);

    /// <summary>
    /// Returns the size that results after the networks following the given id are relaid out.
    /// </summary>
    public delegate Size UpdateRemainingNetworksHandler(long networkID);

    /// <summary>
    /// Decides whether a block of instObjType may be inserted at the current hit; isInBranch
    /// relaxes or tightens that check for a branch.
    /// </summary>
    public delegate bool IsValidBlockInsertionHandler(NetworkCanvasData network, BlockBase currBlock, HIT_TYPE currObjHitType, OBJECT_TYPE instObjType, bool isInBranch = false);

    /// <summary>
    /// True when a drag may land on an insertion arrow.
    /// </summary>
    public delegate bool IsAllowHitOnArrowHandler(DragEventArgs e);

    /// <summary>
    /// True when enumType is defined for the given type name.
    /// </summary>
    public delegate bool IsEnumDefinedHandler(string typeName, string enumType);

    /// <summary>
    /// Shows the arrows where an object of the source type may be dropped.
    /// </summary>
    public delegate void ShowAllowedDraggingArrowHandler(long currObjID, OBJECT_TYPE srcObjType);

    /// <summary>
    /// Checks whether the instruction is allowed as a function block instruction.
    /// </summary>
    public delegate bool IsValidFBInstructionsForASHandler(string instruction);

    /// <summary>
    /// Carries everything the editor overlay needs, including the accepted types for validation;
    /// isUserTrigger tells user actions apart from programmatic updates.
    /// </summary>
    public delegate void UpdateActiveEditorHandler(long objID, OBJECT_TYPE objType, string text, string referenceName, Rect edtArea,
        VerticalAlignment textVAlignment, HorizontalAlignment textAlignment, List<BaseType> acceptVarTypeList, bool isUserTrigger = false);

    /// <summary>
    /// Asks the host to refresh its visible device list.
    /// </summary>
    public delegate void UpdateVisibleDeviceListHandler();

    /// <summary>
    /// 網路變更為無效(無指令 PIN － 含和 branch p or n 接合)
    /// </summary>
    public delegate void UpdateNetworkHeadStateHandler(long ID, long deletedObjID);

    /// <summary>
    /// Update Comment ToolTip
    /// </summary>
    /// <param name="x">x 值位置(絕對座標)</param>
    /// <param name="y">y 值位置(絕對座標)</param>
    public delegate void UpdateCommentTooltipHandler(double x, double y, string varName, string varComment, string address, string addressComment);

    /// <summary>
    /// Pastes relative to the target block in the network, at the position given by hitType.
    /// </summary>
    public delegate void PasteBlockHandler(long nwID, long blockID, HIT_TYPE hitType);

    /// <summary>
    /// 出現 ActiveLine 和有 operator focus時, 要update其區域（context menu) 
    /// </summary>
    public delegate void UpdateActiveLineHandler(long networkID, long objID, OBJECT_TYPE objType, HIT_TYPE hitType, System.Windows.Rect hightlightArea);

    /// <summary>
    /// isVisible defaults to true, so callers must pass false to hide the line.
    /// </summary>
    public delegate void UpdateActiveDefaultLineHandler(long networkID, long objID, OBJECT_TYPE objType, HIT_TYPE hitType, Rect hightlightArea, bool isVisible = true);

    /// <summary>
    /// Area is the region to highlight in the network.
    /// </summary>
    public delegate void UpdateActiveAreaShapeHandler(long networkID, Rect area);

    /// <summary>
    /// 需要addpin/del pin的命令
    /// </summary>
    public delegate void UpdateActiveShapeHandler(long networkID, long objID, OBJECT_TYPE objType, Rect hightlightArea, string referenceName, bool isReadOnly = false);

    /// <summary>
    /// 是否有註解
    /// </summary>
    public delegate bool IsShowRegisterCommentHandler();

    /// <summary>
    /// Checks whether an object may be appended after the tail object of the network.
    /// </summary>
    public delegate bool IsValidNetworkTailInsertionHandler(HIT_TYPE tailObjHitType, OBJECT_TYPE instObjType);

    /// <summary>
    /// True when the value is accepted as an object name.
    /// </summary>
    public delegate bool IsValidObjectNameHandler(string value);

    /// <summary>
    /// 輸入的位址是否合法
    /// </summary>
    public delegate bool IsValidUserKeyinVarAddressHandler(string addressString);

    /// <summary>
    /// Lets typing on an object with its hit area start instruction input.
    /// </summary>
    public delegate void KeyinInstructionHandler(long objID, HIT_TYPE hitType, KeyEventArgs e);

    /// <summary>
    /// Tells whether the active shape block should be shown.
    /// </summary>
    public delegate bool IsShowActiveShapeBlockHandler();

    /// <summary>
    /// True when the POU being edited is a transition.
    /// </summary>
    public delegate bool IsTransitionHandler();

    /// <summary>
    /// True when the named POU is an SFC POU.
    /// </summary>
    public delegate bool IsSFCPouCheckByNameHandler(string name);
}
