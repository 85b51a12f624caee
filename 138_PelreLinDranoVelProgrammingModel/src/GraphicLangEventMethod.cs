/*
 * Declares the delegate types through which the programming model calls out to its host. They
 * cover lookups of variables, addresses, POUs, function block pins, manual keys and display
 * strings. They also cover notices that redraw, resize or scroll networks and their blocks, and
 * the forwarding of keyboard, mouse and drag events from the WPF editor. Lookups that return bool
 * and also take out or ref parameters use the return value for success and pass data back through
 * those parameters. The delegates hold no state; each one only fixes the signature that a handler
 * must have.
 */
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
    /// 執行動作事件時,不可進行更動
    /// </summary>
    public delegate void IgnoreUIChangedNotificationHandler();

    /// <summary>
    /// 更新 Remaining network可能會造成ScrollViewer捲動, 因此需設定position
    /// </summary>
    public delegate void ScrollToNetworkHandler(int networkIndex, double horizentalPos, double verticalPos, double width, double height);

    /// <summary>
    /// The handler receives an OBJECT_TYPE, so it decides by kind of object and not by instance.
    /// </summary>
    public delegate bool IsOutLinkBlockHandler(OBJECT_TYPE objType);

    /// <summary>
    /// These four take no arguments and return nothing; they only ask the host to move the
    /// IntelliSense selection by a page or by one item.
    /// </summary>
    public delegate void PageUpIntelliSenseItemHandler();
    public delegate void PageDownIntelliSenseItemHandler();
    public delegate void MoveToPreviousIntelliSenseItemHandler();
    public delegate void MoveToNextIntelliSenseItemHandler();
    public delegate bool IsPouMemberHandler();

    public delegate bool TryGetAxisVariableByNameHandler(string varName);




    /// <summary>
    /// 更新UI
    /// </summary>
    public delegate void UpdateContentHandler();






    /// <summary>
    /// The matched name comes back through the out parameter, kept separate from the raw input; the
    /// function lookup below has the same shape.
    /// </summary>
    public delegate bool TryGetFbPouNameHandler(string input, out string name);

    /// <summary>
    /// The bool result and isDeltaLib are two separate outputs: one is the return value and the
    /// other is written through the out parameter.
    /// </summary>
    public delegate bool TryGetFbPouAttrByNameHandler(string fbName, out bool isDeltaLib);


    public delegate bool TryGetFunctionPouNameHandler(string input, out string name);


    public delegate string TryGetSyvoNiaManualKeyByNameHandler(string name);

    public delegate string TryGetApiManualKeyByNameHandler(string name);

    /// <summary>
    /// IL 獨立指令驗證
    /// </summary>
    public delegate bool TryGetCompareCommandByNameHandler(string name);




    /// <summary>
    /// Called when the parameter is FB variable. Then the data type of the pin is UDT
    /// </summary>
    public delegate Variable TryGetFbPouPinByNameHandler(string name, string pinName);

    /// <summary>
    /// This is the function counterpart of TryGetFbPouPinByNameHandler. It takes a POU name and a
    /// pin name and returns a Variable, not a bool.
    /// </summary>
    public delegate Variable TryGetFunctionPouPinByNameHandler(string name, string pinName);

    /// <summary>
    /// 當編輯器文字變動, 則要provide變數
    /// </summary>
    public delegate Variable TryGetVarInLocalHandler(string varName);



    /// <summary>
    /// 自動完成，會去抓取RegisterFormat的子變數的資料
    /// </summary>
    public delegate bool TryGetVarSubCmtInLocalAndGlobalHandler(string varName, out string subCmt, bool isAllSubCmt = false);

    /// <summary>
    /// Global-scope lookup; TryGetVarInLocalHandler covers the local scope and
    /// TryGetVarInLocalAndGlobalHandler covers both, and all three return a Variable.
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


    public delegate Variable TryGetVarInLocalAndGlobalHandler(string varName);

    /// <summary>
    /// Receives the raw KeyEventArgs, and its bool result lets the host report whether it acted on
    /// the key.
    /// </summary>
    public delegate bool TryHotkeyTriggerHandler(KeyEventArgs e);


    /// <summary>
    /// 客戶端檢查PLC是否為運轉中
    /// </summary>
    public delegate bool TryGetPlcStatesHandler(out bool plcIsRun);

    /// <summary>
    /// 客戶端顯示各變數格式
    /// </summary>
    public delegate bool TryGetDisplayString(string value, BaseType dataType, ref DisplayFormat defaultDispFormat, ref DisplayBit defaultDispSize,
                                                                                 DisplayFormat dispFormat, DisplayBit dispSize, int floatCount, ref string displayString);


    public delegate bool TryGetApiByNameHandler(string name);


    public delegate void TraceIntoFBHandler(string FBname);

    public delegate void TraceIntoFnHandler(string FNname);

    /// <summary>
    /// Called when subscript exist, get the address by it.
    /// </summary>
    public delegate bool TryGetVarAddressAndTypeWithSourceAndVarNameHandler(string sourceAndVarName, out string address, out BaseType type);



    /// <summary>
    /// The id is typed object, so the host can pass whatever key type it uses without conversion.
    /// </summary>
    public delegate bool IsPouExistHandler(object globalId);


    /// <summary>
    /// 當再Editor編輯時, 提供Source Sync Symbol的事件
    /// </summary>
    public delegate void SyncSymbolAndAddressHandler(ref string symbolName);

    /// <summary>
    /// FB instancebyPath
    /// </summary>
    public delegate void TraceIntoFBInstancebyPathHandler(string FBInstancePrefixPath, string FBname, string FBinstanceName);

    public delegate void OnHitNetworkBgEditorHandler(long networkID, object sender, MouseButtonEventArgs e);

    public delegate void StartVerticalLineHandler(object sender, MouseButtonEventArgs e);



    #region Block Update Handler 區域
    /// <summary>
    /// Block updates find a block by network ID plus block ID; the FB/FN variant below adds the POU
    /// name, a BlockInfo and two optional flags.
    /// </summary>
    public delegate void UpdateNetworkBlockHandler(long networkID, long blockID, string apiName);
    /// <summary>
    /// Both flags default to true, so invoking with only the first four arguments passes true for
    /// each; pass false to turn one off.
    /// </summary>
    public delegate void UpdateNetworkFbFnBlockHandler(long networkID, long blockID, string pouName, BlockInfo blkInfo, bool IsSetValue = true, bool IsCalcuateCanvas = true);
    #endregion

    public delegate void UpdateNetworkHeightHandler(long networkID, double Yoffset);

    public delegate void UpdateNetworkObjsYoffsetHandler(long networkID, double Yoffset);

    /// <summary>
    /// Unlike the height and object variants above, this one also carries whether the network
    /// folding arrow shifts with the offset.
    /// </summary>
    public delegate void UpdateNetworkCommentsYOffsetHandler(long networkID, double Yoffset, bool isShiftNetworkFoldingArrow);

    /// <summary>
    /// Unlike the other update delegates, this one returns a value, a WPF Size, to whoever invokes
    /// it.
    /// </summary>
    public delegate Size UpdateRemainingNetworksHandler(long networkID);


    public delegate bool IsAllowHitOnArrowHandler(DragEventArgs e);

    public delegate bool IsEnumDefinedHandler(string typeName, string enumType);


    public delegate bool IsValidFBInstructionsForASHandler(string instruction);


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
    /// Carries the HIT_TYPE along with the network and block IDs; KeyinInstructionHandler below
    /// pairs the same HIT_TYPE with a key event.
    /// </summary>
    public delegate void PasteBlockHandler(long nwID, long blockID, HIT_TYPE hitType);





    /// <summary>
    /// 是否有註解
    /// </summary>
    public delegate bool IsShowRegisterCommentHandler();




    public delegate void KeyinInstructionHandler(long objID, HIT_TYPE hitType, KeyEventArgs e);

    public delegate bool IsShowActiveShapeBlockHandler();


    public delegate bool IsSFCPouCheckByNameHandler(string name);
}
