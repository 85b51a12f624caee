/*
 * Builds hover tooltips for the shapes drawn on a network canvas, and attaches or detaches mouse
 * and drag-drop handlers on the hit rectangles of branch blocks. OnPopupCommentTooltip dispatches
 * on the sender's object type, finds the owning block by the sender's ID, and fills an
 * ObjCommentsTooltip from EventObject with symbol name, sub comment, address, address comment and
 * pin data type, using GetPinDataType and GetAddressComment for the last two. Most other methods
 * forward their query to eventObject, adding at most a null check or a default value. Both popup
 * handlers share the isShowTooltip flag, so a call that arrives while one is running returns at
 * once. BindingBranchBlockHandler and UnBindingBranchBlockHandler add and remove the same handler
 * set, chosen by hit type, and have to be changed together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Programming.Utility.Option;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Input;
using Point = System.Windows.Point;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// Network Canvas Data class
    /// </summary>
    public partial class NetworkCanvasData : IGraphicLangAddressUsages, INetwork, IBoundary, IMonitorEventObject, INumberOfDecimalPlaceEventObject
    {
        /// <summary>
        /// 顯示樹示泡泡說明
        /// </summary>
        public void OnPopupCommentTooltip(object sender, MouseEventArgs e)
        {
            // Entry guard on the flag shared with OnPopupPinsTooltip: while either handler is
            // running, a further call returns without touching any tooltip. The flag is cleared
            // again at the end of the method.
            if (isShowTooltip)
                return;
            isShowTooltip = true; ;
            // The sender must be an IObject, and a Shape for the show duration. The duration is
            // set here, before the switch picks the text.
            IObject objSender = sender as IObject;
            ToolTipService.SetShowDuration((objSender as Shape).To<DependencyObject>(), TooltipOptions.BlockShowDuration);
            // Each case below chooses the tooltip text from the sender's object type. Types not
            // listed reach default and keep whatever tooltip they already had.
            switch (objSender.ObjectType)
            {
                case OBJECT_TYPE.LABEL_TEXT_BOX:
                {
                    var grph = sender as ShapeTextBase;//Output用
                    // If the sender is a ShapeTextBase, its RenderingObj supplies the text.
                    // Otherwise the sender itself is read as an ObjectTextBase.
                    var objText = grph == null ? sender as ObjectTextBase : grph.RenderingObj as ObjectTextBase;//Output用
                    grph.ToolTip = objText?.Text;
                    ToolTipService.SetShowDuration(grph.To<DependencyObject>(), TooltipOptions.BlockShowDuration);
                    break;
                }
                case OBJECT_TYPE.CALL_FB_BLOCK:
                case OBJECT_TYPE.CALL_FC_BLOCK:
                case OBJECT_TYPE.BLOCK_INPUT_VAR:
                case OBJECT_TYPE.BLOCK_INPUT_ADDR:
                case OBJECT_TYPE.BLOCK_INPUT_VAR_EDITOR:
                case OBJECT_TYPE.BLOCK_INPUT_ADDR_EDITOR:
                case OBJECT_TYPE.BLOCK_OUTPUT_ADDR:
                case OBJECT_TYPE.BLOCK_INPUT_VAR_OR_ADDR_EDITOR:
                    // Every block or pin shape in this group is resolved to its owning block
                    // through the sender's ID. One of four branches then builds the text:
                    // transition output, symbol/address comment, address info, or
                    // contact/coil/trigger.
                    var block = FindBlockByUUID(objSender.ID) as BlockCanvasData;
                    ObjSymbolAddressComment objAddrCmt = null;

                    // The transition check comes first. So while transition handling is active, an
                    // output of a transition gets the transition text even if it is a
                    // ShapeSymbolAddressComment. If TryGetToolTipForTransitionOutput fails, the
                    // tooltip is left unchanged.
                    if (OnIsTransitionHandler() && IsTransitionOutput(block))
                    {
                        if (sender is FrameworkElement fwObj && TryGetToolTipForTransitionOutput(block, out string outCmt))
                            fwObj.ToolTip = outCmt;
                    }
                    else if (sender is ShapeSymbolAddressComment)
                    {
                        if (block != null)
                        {
                            var grph1 = sender as ShapeSymbolAddressComment;
                            objAddrCmt = grph1 == null ? sender as ObjSymbolAddressComment : grph1.RenderingObj as ObjSymbolAddressComment;
                            // The PinTypeID of the hovered comment object is used as a key, or 0
                            // when it cannot be resolved. The block's BLOCK_INPUT_VAR part found
                            // with that key, not the hovered object, then supplies the symbol
                            // name, address and address comment.
                            var uuid = objAddrCmt != null ? objAddrCmt.PinTypeID : 0;
                            objAddrCmt = block.FindBlockPart(OBJECT_TYPE.BLOCK_INPUT_VAR, uuid) as ObjSymbolAddressComment;
                            if (objAddrCmt != null)
                            {
                                var control = sender as FrameworkElement;
                                // The tooltip object is fetched from EventObject on every hover.
                                // If it is not an ObjCommentsTooltip, tooltip is null and the
                                // control's ToolTip is set to null.
                                var tooltip = EventObject.OnGetCommentTooltipHandler() as ObjCommentsTooltip;
                                var pinDataType = GetPinDataType(block, objAddrCmt.SymbolName, uuid);
                                string globalSubCmt = string.Empty;
                                // globalSubCmt stays empty when EventObject is null, because the
                                // call is then skipped. The lookup's bool result is not used.
                                EventObject?.OnTryGetVarSubCmtInLocalAndGlobalHandler(objAddrCmt.SymbolName, out globalSubCmt, true);
                                tooltip?.SetToolTip(objAddrCmt.SymbolName, globalSubCmt, objAddrCmt.Address, objAddrCmt.AddressComment, pinDataType);
                                if (control != null)
                                    control.ToolTip = tooltip?.GetToolTip();
                            }
                        }
                    }
                    else if (sender is ShapeAddressInfo)
                    {
                        var grph1 = sender as ShapeAddressInfo;
                        var objAddress = grph1 == null ? sender as ObjAddressInfo : grph1.RenderingObj as ObjAddressInfo;
                        // Only parts marked IsVarOrAddr get the composed tooltip. Any other
                        // address info shows its plain text in the else branch.
                        if (objAddress != null && objAddress.IsVarOrAddr)
                        {
                            var symbolName = objAddress.SymbolName;
                            // Among the block's BLOCK_INPUT_ADDR parts, the first whose SymbolName
                            // equals the hovered symbol name is taken as the matching pin.
                            var addrParts = block.FindBlockParts(OBJECT_TYPE.BLOCK_INPUT_ADDR, HIT_TYPE.NA).OfType<ObjAddressInfo>();
                            var apParts = addrParts.FirstOrDefault(x => x.SymbolName.Equals(symbolName));
                            var symMode = OnGetSymbolModeHandler();
                            //非符號模式時,search by address
                            if (symMode == SYMBOL_MODE.NO_SYMBOL || symMode == SYMBOL_MODE.SM_SYMBOL_ADDRESS)
                            {
                                var address = objAddress.Address;
                                apParts = addrParts.FirstOrDefault(x => x.Address.Equals(address));
                            }

                            var pinDataType = GetPinDataType(block, symbolName, apParts.PinTypeID);
                            // An empty symbol name falls back to the matched part's address. The
                            // tooltip headline and the sub comment lookup then both use that
                            // address.
                            var symName = symbolName == string.Empty ? apParts.Address : symbolName;//修正monitor模式無法顯示mapping值問題
                            var control = sender as FrameworkElement;
                            var tooltip = EventObject.OnGetCommentTooltipHandler() as ObjCommentsTooltip;

                            // The address text starts as the matched part's Text and is only
                            // replaced in the "@E" cases below.
                            var addrText = apParts.Text;
                            // For a name accepted as a user-typed address that contains "@E", the
                            // address text is cut at the first "@". For example, "abc@E2" gives
                            // "abc".
                            if (eventObject.OnIsValidUserKeyinVarAddressHandler(symName))
                            {
                                if (symName.Contains("@E"))
                                {
                                    addrText = symName.Substring(0, symName.IndexOf("@"));
                                }
                            }
                            else
                            {
                                // Otherwise, a name containing "@E" has its part before the first
                                // "@" looked up as a variable in local and global scope. The
                                // address text is replaced only when that lookup succeeds; if not,
                                // the part's Text is kept.
                                if (symbolName.Contains("@E"))
                                {
                                    string addr = null;
                                    string s = symbolName.Substring(0, symbolName.IndexOf("@"));
                                    if (OnTryGetVarAddressInLocalAndGlobalScopeHandler(s, ref addr))
                                    {
                                        addrText = addr;
                                    }
                                }
                            }
                            string globalSubCmt = string.Empty;
                            EventObject?.OnTryGetVarSubCmtInLocalAndGlobalHandler(symName, out globalSubCmt, true);

                            // The address comment is looked up with the final addrText, so the
                            // comment always belongs to the address that is shown.
                            tooltip?.SetToolTip(symName, globalSubCmt, addrText, GetAddressComment(addrText), pinDataType);
                            if (control != null)
                                control.ToolTip = tooltip?.GetToolTip();
                        }
                        else
                        {
                            grph1.ToolTip = objAddress?.Text;
                        }

                    }
                    else
                    {
                        if (sender is FrameworkElement fwObj && TryGetTooltipForContactCoilTrigger(sender, block, out ObjCommentsTooltip tooltip))
                            fwObj.ToolTip = tooltip.GetToolTip();
                    }
                    break;
                case OBJECT_TYPE.BLOCK_COMMENT:
                    {
                        // Block comments show their raw text and use the same block show duration
                        // as labels and network headers.
                        var grph = sender as ShapeTextBase;
                        var obj = grph == null ? sender as ObjectTextBase : grph.RenderingObj as ObjectTextBase;
                        grph.ToolTip = obj?.Text;
                        ToolTipService.SetShowDuration(grph.To<DependencyObject>(), TooltipOptions.BlockShowDuration);
                        break;
                    }
                case OBJECT_TYPE.BLOCK_INPUT_VAR_PART_FIELD:
                case OBJECT_TYPE.BLOCK_INPUT_VAR_EDITOR_PART:
                    // For variable-editor parts, the hovered symbol does not carry the values
                    // itself. Its compiler reference guid leads to the BLOCK_OUTPUT online-value
                    // part of the same block, and that part supplies the names.
                    var blockOut = FindBlockByUUID(objSender.ID) as BlockCanvasData;//Output用
                    var grph2 = sender as ShapeSymbolBase;//Output用
                    var objSym = grph2 == null ? sender as ObjectSymbolBase : grph2.RenderingObj as ObjectSymbolBase;//Output用
                    if (objSym.IsVarOrAddr)
                    {
                        // BLOCK_INPUT_VAR_PART_FIELD reads the guid from an ObjBlockInVarEditor.
                        // BLOCK_INPUT_VAR_EDITOR_PART reads it from an ObjBlockOutVarEditor.
                        var varEditorCompilerGuid = objSender.ObjectType == OBJECT_TYPE.BLOCK_INPUT_VAR_PART_FIELD
                            ? (objSym as ObjBlockInVarEditor).CompilerRefGuid : (objSym as ObjBlockOutVarEditor).CompilerRefGuid;
                        var objValue = blockOut.FindBlockPart(OBJECT_TYPE.BLOCK_OUTPUT, varEditorCompilerGuid) as ObjOnlineValue;
                        if (objValue != null)
                        {
                            // A symbol name equal to the address counts as having no symbol. With
                            // symName empty, GetPinDataType takes its default-type path using
                            // PinTypeID.
                            var symName = objValue.SymbolName == objValue.Address ? string.Empty : objValue.SymbolName;
                            var addrText = objValue.Address;
                            // The raw SymbolName is checked here, not symName. A valid user-typed
                            // address is shown whole, or cut at the first "@" when it contains
                            // "@E".
                            if (eventObject.OnIsValidUserKeyinVarAddressHandler(objValue.SymbolName))
                            {
                                if (objValue.SymbolName.Contains("@E"))
                                {
                                    addrText = objValue.SymbolName.Substring(0, objValue.SymbolName.IndexOf("@"));
                                }
                                else
                                {
                                    addrText = objValue.SymbolName;
                                }
                            }
                            else
                            {
                                // If it is not a user-typed address, a "@E" name's prefix is
                                // resolved through the variable tables. On failure the online
                                // value's Address stays as the address text.
                                if (objValue.SymbolName.Contains("@E"))
                                {
                                    string addr = null;
                                    string s = objValue.SymbolName.Substring(0, objValue.SymbolName.IndexOf("@"));
                                    if (OnTryGetVarAddressInLocalAndGlobalScopeHandler(s, ref addr))
                                    {
                                        addrText = addr;
                                    }
                                }
                            }
                            var control = grph2;
                            var tooltip = EventObject.OnGetCommentTooltipHandler() as ObjCommentsTooltip;
                            var pinDataType = GetPinDataType(blockOut, symName, objValue.PinTypeID);
                            string globalSubCmt = string.Empty;
                            EventObject?.OnTryGetVarSubCmtInLocalAndGlobalHandler(symName, out globalSubCmt, true);
                            tooltip?.SetToolTip(symName, globalSubCmt, addrText, GetAddressComment(addrText), pinDataType);
                            if (control != null)
                                control.ToolTip = tooltip?.GetToolTip();
                        }
                    }
                    else
                        grph2.ToolTip = objSym?.Text;
                    break;
                case OBJECT_TYPE.BLOCK_OUTPUT://Online
                    // Online values get a tooltip only while online and only when the sender is a
                    // ShapeOnlineObjBase. The ► and ▼ marks are removed from the text before it is
                    // passed to BreakLongString.
                    if (eventObject.OnIsOnlineHandler() && sender is ShapeOnlineObjBase)
                    {
                        var grph3 = sender as ShapeOnlineObjBase;//Output用
                        var objCmt = grph3 == null ? sender as ObjOnlineValue : grph3.RenderingObj as ObjOnlineValue;//Output用
                        if (objCmt != null)
                        {
                            var control = grph3;
                            if (control != null)
                                control.ToolTip = StringUtility.BreakLongString(objCmt.Text.Replace("►", string.Empty).Replace("▼", string.Empty), 99);
                        }
                    }
                    break;
                case OBJECT_TYPE.NETWORK_SUB_CMT:
                    var gsubCmt1 = sender as ShapeTextBase;//Output用
                    // The sub comment tooltip is built from the shape's ReferenceName alone. No
                    // address or data type is added.
                    var svSubCmt = EventObject.OnGetCommentTooltipHandler() as ObjCommentsTooltip;
                    svSubCmt?.SetToolTip(gsubCmt1.ReferenceName);
                    if (gsubCmt1 != null)
                        gsubCmt1.ToolTip = svSubCmt?.GetToolTip();
                    break;
                case OBJECT_TYPE.NETWORK_HEADER:
                    var grph4 = sender as ShapeTextBase;//Output用
                    var objText1 = grph4 == null ? sender as ObjectTextBase : grph4.RenderingObj as ObjectTextBase;//Output用
                    grph4.ToolTip = objText1?.Text;
                    ToolTipService.SetShowDuration(grph4.To<DependencyObject>(), TooltipOptions.BlockShowDuration);
                    break;
                case OBJECT_TYPE.NW_VERTICAL_LINE:
                case OBJECT_TYPE.NW_VERTICAL_WIRE:
                    // Vertical lines and wires have their tooltip cleared, so hovering them shows
                    // nothing.
                    var grph5 = sender as FrameworkElement;
                    if (grph5 != null)
                        grph5.ToolTip = null;
                    break;
                case OBJECT_TYPE.BLOCK_INPUT_ENO_RECT:
                case OBJECT_TYPE.BLOCK_INPUT_EN_RECT:
                case OBJECT_TYPE.BLOCK_OUTPUT_ENO_RECT:
                case OBJECT_TYPE.BLOCK_OUTPUT_RECT:
                    // For block pin rectangles, the mouse position relative to the sender picks
                    // the pin name. The default text is the name plus its accepted types. A POU
                    // pin definition for the block's name replaces that text, and the FB lookup
                    // wins over the function lookup.
                    if (sender is ShapeBase)
                    {
                        var grph6 = sender as ShapeBase;
                        var objText4 = grph6 == null ? sender as ObjBlock : grph6.RenderingObj as ObjBlock;
                        if (objText4 != null)
                        {
                            var block5 = FindBlockByUUID(objText4.ID) as BlockCanvasData;//Output用
                            // Without mouse arguments no pin can be located, so only the block
                            // name popup is raised, at (0,0).
                            if (e != null)
                            {
                                Point screenPoint = e.GetPosition(sender as IInputElement);
                                var pinTip = objText4.PinToolTip(screenPoint);
                                var pinTypeBaseName = block5.FindBlockPinAcceptTypesByName(pinTip);
                                var tipName = CombinePinTip(pinTip, pinTypeBaseName);
                                var pouFbPin = eventObject.OnTryGetFbPouPinByNameHandler(block5.BlockName(), pinTip);
                                var pouFcPin = eventObject.OnTryGetFunctionPouPinByNameHandler(block5.BlockName(), pinTip);
                                if (pouFbPin != null)
                                {
                                    tipName = GetPouPinDefinitionToolTip(pouFbPin);
                                }
                                else if (pouFcPin != null)
                                {
                                    tipName = GetPouPinDefinitionToolTip(pouFcPin);
                                }
                                // Non-empty text is set on the sender and then raises
                                // eventObject's pin popup. Empty text falls back to the block name
                                // popup at the mouse point.
                                if (!string.IsNullOrWhiteSpace(tipName))
                                {
                                    var tooltip = EventObject.OnGetCommentTooltipHandler() as ObjCommentsTooltip;
                                    tooltip?.SetToolTip(tipName);
                                    if (objText4 != null)
                                        grph6.ToolTip = tooltip?.GetToolTip();
                                    eventObject?.OnPopupPinsTooltip(objText4);
                                }
                                else
                                {
                                    eventObject?.OnPopupBlockNameTooltip(objText4, screenPoint);
                                }
                            }
                            else
                            {
                                eventObject?.OnPopupBlockNameTooltip(objText4, new Point(0, 0));
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
            // Clears the shared flag so the next hover on either handler is processed.
            isShowTooltip = false;
        }

        /// <summary>
        /// Appends the accepted types in brackets, separated by " , ". For example, pin "IN1" with
        /// two types printing as A and B gives "IN1 [ A , B ]". A null or empty list returns the
        /// name alone, a null name becomes empty, and a null type adds empty text.
        /// </summary>
        string CombinePinTip(string pinName, List<BaseType> acceptDataTypes)
        {
            var tipName = pinName == null ? string.Empty : pinName;
            if (acceptDataTypes != null && acceptDataTypes.Count > 0)
            {
                tipName += " [ ";
                for (int i = 0; i < acceptDataTypes.Count; i++)
                {
                    if (i < acceptDataTypes.Count - 1)
                        tipName += acceptDataTypes[i]?.ToString() + " , ";
                    else
                        tipName += acceptDataTypes[i]?.ToString();
                }
                tipName += " ]";
            }
            return tipName;
        }

        /// <summary>
        /// Finds the data type text for a pin by one of two paths. An empty name, or the default FC
        /// or FB placeholder name, takes the pin's default type from the block by pinTypeID. Any
        /// other name is looked up as a local or global variable. The result is empty when the
        /// block, type or variable is missing, or when the variable has no DataType.
        /// </summary>
        string GetPinDataType(BlockCanvasData block, string pinSymbolName, long pinTypeID)
        {
            string pinDataType = string.Empty;
            if (pinSymbolName == string.Empty || pinSymbolName == GraphicProgCommon.FC_DEFAULT_STR || pinSymbolName == GraphicProgCommon.FB_DEFAULT_STR)
            {
                if (block != null)
                {
                    var tagType = block.FindBlockPinDefaultTypeByUUID(pinTypeID);
                    if (tagType != null)
                        pinDataType = tagType == null ? string.Empty : tagType.ToString();
                }
            }
            else
            {
                var global_local_VarTag = eventObject.OnTryGetVarInLocalAndGlobalHandler(pinSymbolName);
                if (global_local_VarTag != null && global_local_VarTag.DataType != null)
                {
                    var dataType = global_local_VarTag.DataType as DerivedType;
                    // A dotted name on a derived type is resolved member by member. For "m.a.b",
                    // the DUT named after the variable's type is walked with ["a","b"], and the
                    // last member's type is returned.
                    if (dataType != null && pinSymbolName.Contains("."))
                    {
                        DataType mxType = null;
                        if (TryGetDutHandler(dataType.ToString(), out mxType))
                        {
                            Variable dutMember = null;
                            var dutElements = pinSymbolName.Split('.').Skip(1).ToArray<string>();
                            if ((dutMember = TryGetDutLastElementHandler(mxType, dutElements)) != null)
                            {
                                pinDataType = dutMember.DataType.ToString();
                            }
                            else
                            {
                                // When the DUT type or a member cannot be found, the variable's
                                // own declared type is used instead.
                                pinDataType = global_local_VarTag.DataType.ToString();
                            }
                        }
                        else
                        {
                            pinDataType = global_local_VarTag.DataType.ToString();
                        }
                    }
                    else
                    {
                        pinDataType = global_local_VarTag.DataType.ToString();
                    }
                }
            }
            return pinDataType;
        }

        /// <summary>
        /// 顯示針腳泡泡說明
        /// </summary>
        public void OnPopupPinsTooltip(object sender, MouseEventArgs e)
        {
            // Shares the entry guard with OnPopupCommentTooltip. Only block pin rectangles whose
            // sender is an ObjBlock are handled here.
            if (isShowTooltip)
                return;
            isShowTooltip = true;
            OBJECT_TYPE objType = (sender as IObject).ObjectType;
            switch (objType)
            {
                case OBJECT_TYPE.BLOCK_INPUT_EN_RECT:
                case OBJECT_TYPE.BLOCK_INPUT_ENO_RECT:
                case OBJECT_TYPE.BLOCK_OUTPUT_ENO_RECT:
                case OBJECT_TYPE.BLOCK_OUTPUT_RECT:
                    {
                        if (sender is ObjBlock)
                        {
                            var objText4 = sender as ObjBlock;
                            var block = FindBlockByUUID(objText4.ID) as BlockCanvasData;//Output用
                            // Unlike OnPopupCommentTooltip, there is no branch for a null e: the
                            // position is always read from it.
                            Point screenPoint = e.GetPosition(sender as IInputElement);
                            var pinTip = objText4.PinToolTip(screenPoint);
                            var pinTypeBaseName = block.FindBlockPinAcceptTypesByName(pinTip);
                            var tipName = CombinePinTip(pinTip, pinTypeBaseName);
                            var pouFbPin = eventObject.OnTryGetFbPouPinByNameHandler(block.BlockName(), pinTip);
                            var pouFcPin = eventObject.OnTryGetFunctionPouPinByNameHandler(block.BlockName(), pinTip);
                            if (pouFbPin != null)
                            {
                                tipName = GetPouPinDefinitionToolTip(pouFbPin);
                            }
                            else if (pouFcPin != null)
                            {
                                tipName = GetPouPinDefinitionToolTip(pouFcPin);
                            }
                            // Here the tooltip text is only set on ObjCommentsTooltip and never
                            // assigned to the sender's ToolTip. Showing it is left to
                            // eventObject's pin popup, which receives the sender.
                            if (!string.IsNullOrWhiteSpace(tipName))
                            {
                                var tooltip = EventObject.OnGetCommentTooltipHandler() as ObjCommentsTooltip;
                                tooltip?.SetToolTip(tipName);
                                eventObject?.OnPopupPinsTooltip(sender as ObjectBase);
                            }
                            else
                            {
                                eventObject?.OnPopupBlockNameTooltip(sender as ObjectBase, screenPoint);
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
            isShowTooltip = false;
        }

        /// <summary>
        /// 取得備註
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        private string GetAddressComment(string address)
        {
            // The comment is fetched by address from eventObject.
            string cmt = string.Empty;
            //取得IOMOD 中的備註
            cmt = eventObject.OnTryGetCommentByAddressHandler(address);
            // An empty comment is replaced by the default comment text. A null result is returned
            // as null, because it is not equal to string.Empty.
            cmt = (cmt == string.Empty ? GraphicProgCommon.COMMENT_DEFAULT_STR : cmt);
            return cmt;
        }

        /// <summary>
        /// 是否顯示暫存器備註
        /// </summary>
        /// <returns></returns>
        public bool OnIsShowRegisterCommentHandler()
        {
            // Register comments show only when eventObject allows them and this network's
            // IsShowNetwork is true.
            return eventObject.OnIsShowRegisterCommentHandler() && IsShowNetwork;
        }

        /// <summary>
        /// 是否支援備註自動帶出
        /// </summary>
        /// <param name="address"></param>
        /// <param name="isCanEdit"></param>
        /// <returns></returns>
        public bool OnIsCommentAvailableHandler(string address, ref bool isCanEdit)
        {
            // Forwards unchanged. isCanEdit is passed by ref, so its value is whatever eventObject
            // leaves in it.
            return eventObject.OnIsCommentAvailableHandler(address, ref isCanEdit);
        }

        /// <summary>
        /// 地址取得備註
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public string OnTryGetCommentByAddressHandler(string address)
        {
            return eventObject.OnTryGetCommentByAddressHandler(address);
        }

        /// <summary>
        /// 地址取得全域變數表或是區域變數表
        /// </summary>
        /// <param name="varName"></param>
        /// <returns></returns>
        public Variable OnTryGetVarInLocalAndGlobalHandler(string varName)
        {
            // Returns null when eventObject is null. The sibling forwarders call eventObject
            // directly.
            return eventObject?.OnTryGetVarInLocalAndGlobalHandler(varName);
        }

        /// <summary>
        /// 地址取得全域變數表
        /// </summary>
        /// <param name="varName"></param>
        /// <returns></returns>
        public Variable OnTryGetVarInGlobalHandler(string varName)
        {
            return eventObject.OnTryGetVarInGlobalHandler(varName);
        }

        /// <summary>
        /// 取得DUT型別
        /// </summary>
        /// <param name="typeName"></param>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public bool TryGetDutHandler(string typeName, out DataType dataType)
        {
            // dataType is set before the call so that it is defined when eventObject is null. In
            // that case the method returns false.
            dataType = null;
            return eventObject?.TryGetDutHandler(typeName, out dataType) ?? false;
        }

        /// <summary>
        /// 取得DUT最後成員
        /// </summary>
        /// <param name="dutType"></param>
        /// <param name="nextElements"></param>
        /// <returns></returns>
        public Variable TryGetDutLastElementHandler(DataType dutType, string[] nextElements)
        {
            // Follows nextElements from dutType and returns the last member found. GetPinDataType
            // treats a null result as not found.
            return eventObject.TryGetDutLastElementHandler(dutType, nextElements);
        }

        /// <summary>
        /// 地址取得區域變數表
        /// </summary>
        /// <param name="varName"></param>
        /// <returns></returns>
        public Variable OnTryGetVarInLocalHandler(string varName)
        {
            return eventObject.OnTryGetVarInLocalHandler(varName);
        }

        /// <summary>
        /// 虛擬編輯器啟動
        /// </summary>
        /// <param name="block"></param>
        /// <param name="objType"></param>
        /// <returns></returns>
        public bool TriggerEditingEditor(BlockCanvasData block, OBJECT_TYPE objType)
        {
            // Opens the matching editor part of a block and returns true, or returns false when
            // the block is null, has no editor, or no editor part is found.
            bool result = false;
            var objmainType = Utilities.GetObjectEditorMainType(objType);

            // On an empty block, the output rectangle opens the network sub comment editor
            // instead.
            if (objType == OBJECT_TYPE.BLOCK_OUTPUT_RECT && block != null && block.IsEmptyBlock())
                objmainType = OBJECT_TYPE.NETWORK_SUB_CMT;

            if (block != null && block.IsExistedEditor())
            {
                IObject objEditor = null;
                // A main type of NA means objType has no separate editor type, so the part is
                // looked up by objType itself.
                if (objmainType == OBJECT_TYPE.NA)
                    objEditor = block.FindBlockPart(objType, HIT_TYPE.NA);
                else
                    objEditor = block.FindBlockPart(objmainType, HIT_TYPE.NA);

                if (objEditor == null)
                {
                    // If no part is found, the output editor type for objType is tried next.
                    objmainType = Utilities.GetObjectOutputEditorType(objType);
                    objEditor = block.FindBlockPart(objmainType, HIT_TYPE.NA);
                }
                else if (((ObjectTextBase)objEditor).ObjectType == OBJECT_TYPE.NETWORK_HEADER &&
                    ((ObjectTextBase)objEditor).Visibility == Visibility.Hidden)
                {
                    // A hidden network header part returns false without opening an editor.
                    return false;
                }

                if (objEditor != null)
                {
                    // The editor is opened with null mouse arguments, because the call does not
                    // come from a click.
                    OnObjHitEditorHandler(objEditor, null);
                    result = true;
                }

                // A visible ARROW editor part additionally raises the content-changed notification
                // after it is opened.
                if (objEditor != null && objEditor is ObjectTextBase &&
                    ((ObjectTextBase)objEditor).ObjectType == OBJECT_TYPE.ARROW &&
                    ((ObjectTextBase)objEditor).Visibility == Visibility.Visible)
                {
                    EventObject.OnContentChangedHandler();
                }
            }
            return result;
        }

        /// <summary>
        /// 物件綁定
        /// </summary>
        /// <param name="block"></param>
        public void BindingBranchBlockHandler(BlockBranchData block)
        {
            // Only OBJECT_HIT_RECT parts receive handlers. Right and bottom-right hit rects get
            // selection on left and right button press. Each call adds new subscriptions, so
            // binding twice without unbinding runs every handler twice.
            foreach (IObject obj in block.BranchParts)
            {
                if (obj.ObjectType == OBJECT_TYPE.OBJECT_HIT_RECT)
                {
                    ObjHitRect objHit = obj as ObjHitRect;
                    if (objHit.HitType == HIT_TYPE.HIT_RIGHT || objHit.HitType == HIT_TYPE.HIT_BOTTOM_RIGHT)
                    {
                        objHit.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(OnObjHitSelectHandler);
                        objHit.PreviewMouseRightButtonDown += new MouseButtonEventHandler(OnObjHitSelectHandler);
                    }
                    else if (objHit.HitType == HIT_TYPE.HIT_VERTICAL_LINE || objHit.HitType == HIT_TYPE.HIT_BRIDGE_LINE)
                    {
                        //Drag Drop for library element
                        objHit.OnObjHitSelectEvent += new MouseButtonEventHandler(OnObjHitVerticalLineHandler);
                        objHit.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(OnObjHitSelectHandler);
                        objHit.PreviewMouseRightButtonDown += new MouseButtonEventHandler(OnObjHitSelectHandler);

                        objHit.OnIsDragDropLibraryDataEvent += new IsDragDropLibraryDataHandler(OnIsDragDropLibraryDataHandler);
                        objHit.OnHitOnArrowEvent += new HitOnArrowHandler(OnHitOnArrowHandler);
                        objHit.OnIsAllowHitOnRectArrowEvent += new IsAllowHitOnArrowHandler(OnIsAllowHitOnRectArrowHandler);
                        objHit.PreviewDrop += new DragEventHandler(OnObjArrowHitDropHandler);
                    }
                }
            }
        }

        public void BindingBlockHandler(BlockBase block)
        {
            UnBindingBlockHandler(block);
        }

        /// <summary>
        /// 物件解綁定
        /// </summary>
        /// <param name="block"></param>
        public void UnBindingBranchBlockHandler(BlockBranchData block)
        {
            // Removes the same handlers that BindingBranchBlockHandler adds, chosen by the same
            // hit types. A new delegate instance removes the old subscription because delegates
            // compare by target and method. Removing a handler that was never added does nothing.
            foreach (IObject obj in block.BranchParts)
            {
                if (obj.ObjectType == OBJECT_TYPE.OBJECT_HIT_RECT)
                {
                    ObjHitRect objHit = obj as ObjHitRect;
                    if (objHit.HitType == HIT_TYPE.HIT_RIGHT || objHit.HitType == HIT_TYPE.HIT_BOTTOM_RIGHT)
                    {
                        objHit.PreviewMouseLeftButtonDown -= new MouseButtonEventHandler(OnObjHitSelectHandler);
                        objHit.PreviewMouseRightButtonDown -= new MouseButtonEventHandler(OnObjHitSelectHandler);
                    }
                    else if (objHit.HitType == HIT_TYPE.HIT_VERTICAL_LINE || objHit.HitType == HIT_TYPE.HIT_BRIDGE_LINE)
                    {

                        // This list must stay in step with the vertical and bridge line branch of
                        // BindingBranchBlockHandler, or some handlers stay attached.
                        objHit.OnObjHitSelectEvent -= new MouseButtonEventHandler(OnObjHitVerticalLineHandler);
                        objHit.PreviewMouseLeftButtonDown -= new MouseButtonEventHandler(OnObjHitSelectHandler);
                        objHit.PreviewMouseRightButtonDown -= new MouseButtonEventHandler(OnObjHitSelectHandler);
                        objHit.OnIsDragDropLibraryDataEvent -= new IsDragDropLibraryDataHandler(OnIsDragDropLibraryDataHandler);
                        objHit.OnHitOnArrowEvent -= new HitOnArrowHandler(OnHitOnArrowHandler);
                        objHit.OnIsAllowHitOnRectArrowEvent -= new IsAllowHitOnArrowHandler(OnIsAllowHitOnRectArrowHandler);
                        objHit.PreviewDrop -= new DragEventHandler(OnObjArrowHitDropHandler);
                    }
                }
            }
        }


    }
}
