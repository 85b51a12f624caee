/*
 * Connects the rendered ladder network to the editor host held in eventObject. The partial class
 * passes online-state, display-format, address and enum queries straight to that host. In online
 * mode it turns clicks on monitored values into requests for a boolean or value editor. It walks
 * the Blocks tree to set the out-link, OR-block and jump-type flags used by the compiler. It also
 * finds blocks by GUID or numeric ID so the view can scroll to them and activate a text editor.
 * The Add methods send each new element through the host's undo/redo handler and fall back to
 * direct insertion when the handler does not run. UpdateCompilerJumpInfo must reset jump types
 * before it assigns specific ones.
 */
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.GraphicLangModel.Definition;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.Option;
using PelreLin.DranoVel.Tag.Type;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// 網路區塊物件
    /// </summary>
    public partial class NetworkCanvasData : IGraphicLangAddressUsages, INetwork, IBoundary
        , IMonitorEventObject, INumberOfDecimalPlaceEventObject
    {
        /// <summary>
        /// 檢查是否在線上 
        /// </summary>
        /// <returns></returns>
        public bool OnIsOnlineHandler()
        {
            // The online state is not stored on the network; the host answers it. A null
            // eventObject would throw here, unlike the Add methods, which check for null.
            return this.eventObject.OnIsOnlineHandler();
        }
        /// <summary>
        /// 檢查網路是否啟用
        /// </summary>
        /// <returns></returns>
        public bool OnIsEnabledHandler()
        {
            // Only the network's own Enabled flag is returned. OnOnlineFoldingOutValueHandler
            // needs this flag and the host's online state to both be true before it allows
            // editing.
            return Enabled;
        }
        /// <summary>
        /// 嘗試取得預設顯示格式
        /// </summary>
        /// <param name="elementaryType"></param>
        /// <param name="displayBit"></param>
        /// <param name="displayFormat"></param>
        /// <returns></returns>
        public bool OnTryGetDefaultDisplayFormatHandler(ElementaryType elementaryType, ref DisplayBit displayBit, ref DisplayFormat displayFormat)
        {
            // The two ref values act as fallbacks that the host may overwrite.
            // OnOnlineFoldingOutValueHandler seeds them with WORD and Binary and uses them only
            // when this call returns true.
            return this.eventObject.OnTryGetDefaultDisplayFormatHandler(elementaryType, ref displayBit, ref displayFormat);
        }
        /// <summary>
        /// 嘗試取得顯示字串
        /// </summary>
        /// <param name="value"></param>
        /// <param name="dataType"></param>
        /// <param name="defaultDispFormat"></param>
        /// <param name="defaultDispSize"></param>
        /// <param name="dispFormat"></param>
        /// <param name="dispSize"></param>
        /// <param name="floatCount"></param>
        /// <param name="displayString"></param>
        /// <returns></returns>
        public bool OnTryGetDisplayStringHandler(string value, BaseType dataType, ref DisplayFormat defaultDispFormat, ref DisplayBit defaultDispSize, DisplayFormat dispFormat, DisplayBit dispSize, int floatCount, ref string displayString)
        {
            // The interface method named OnTryGetDisplayStringHandler forwards to the host method
            // named OnGetDisplayStringHandler. The ref defaults may come back changed.
            return eventObject.OnGetDisplayStringHandler(value, dataType, ref defaultDispFormat, ref defaultDispSize, dispFormat, dispSize, floatCount, ref displayString);
        }
        /// <summary>
        /// 取得數字的小數點位數
        /// </summary>
        /// <returns></returns>
        public int OnGetNumberOfDecimalPlaceHandler()
        {
            // The decimal-place count comes entirely from the host; the network keeps no value of
            // its own.
            return eventObject.OnGetNumberOfDecimalHandler();
        }
        /// <summary>
        /// Online 狀態按下 觸發攔截事件 Hit 攔截 統一為HitOnlineActionHandler 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnHitOnlineActionHandler(object sender, MouseButtonEventArgs e)
        {
            // The sender may be either the shape wrapper or the rendering object itself. When it
            // is a shape, its RenderingObj is used.
            ShapeOnlineObjBase onlineShape = sender as ShapeOnlineObjBase;
            ObjOnlineValue onlineObj = (onlineShape == null) ? (sender as ObjOnlineValue) : (onlineShape.RenderingObj as ObjOnlineValue);
            // The fold-in notification goes to the host before the block lookup and before the hit
            // is forwarded.
            eventObject.OnOnlineFoldingInValueHandler();
            // The object is cast to IObject only to read its numeric ID. This method does not use
            // the result of FindBlockByUUID.
            var idObject = (PelreLin.DranoVel.Programming.Utility.GraphicDefition.IObject)onlineObj;
            FindBlockByUUID(idObject.ID);
            // The host receives the original sender and mouse arguments unchanged, after the
            // network-level steps above.
            this.eventObject.OnHitOnlineActionHandler(sender, e);
        }
        /// <summary>
        /// 是否是合法地址
        /// </summary>
        /// <param name="addressString"></param>
        /// <returns></returns>
        public bool OnIsValidUserKeyinVarAddressHandler(string addressString)
        {
            // Whether the typed address is valid is decided entirely by the host.
            return this.eventObject.OnIsValidUserKeyinVarAddressHandler(addressString);
        }
        /// <summary>
        /// 是否是監控地址
        /// </summary>
        /// <param name="addressString"></param>
        /// <returns></returns>
        public bool OnIsMonitorableAddressHandler(string addressString)
        {
            // Whether the address can be monitored is decided by the host; nothing is cached here.
            return this.eventObject.OnIsMonitorableAddressHandler(addressString);
        }

        /// <summary>
        /// 取得Comment監控地址模式
        /// </summary>
        /// <returns></returns>
        public MONITOR_TYPE_MODE OnGetMonitorTypeModeHandler()
        {
            // The monitor mode comes from the host each time it is requested.
            return this.eventObject.OnGetMonitorTypeModeHandler();
        }
        /// <summary>
        /// 是否是監控地址型態
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool OnIsMonitorableTypeHandler(BaseType type)
        {
            // Whether the type can be monitored is decided entirely by the host.
            return this.eventObject.OnIsMonitorableTypeHandler(type);
        }
        /// <summary>
        /// 在線上時滑鼠按下觸發此事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnOnlineFoldingOutValueHandler(object sender, MouseButtonEventArgs e)
        {
            // A click does nothing unless the host reports online and this network is enabled.
            // Both checks run on every click.
            if (eventObject.OnIsOnlineHandler() && Enabled)
            {
                ShapeOnlineObjBase onlineShape = sender as ShapeOnlineObjBase;
                // This uses the same unwrapping as the hit handler, but the object is typed as
                // ObjOnlineObjBase so that both boolean and value objects pass.
                ObjOnlineObjBase onlineObj = (onlineShape == null) ? (sender as ObjOnlineObjBase) : (onlineShape.RenderingObj as ObjOnlineObjBase);

                // Only ONLINE_BOOL and ONLINE_VALUE open an editor. Any other online object type
                // ends the method without a request.
                switch (onlineObj.OnlineObjectType)
                {
                    case PelreLin.DranoVel.Programming.Utility.GraphicDefition.OBJECT_TYPE.ONLINE_BOOL:
                        {
                            var objBool = onlineObj;
                            // Any MonitorValue other than the exact BOOL_STATE_TRUE pattern is
                            // treated as false, including an empty value.
                            bool value = (objBool.MonitorValue == TypePattern.BOOL_STATE_TRUE);
                            // A symbol that resolves to a read-only local or global variable
                            // blocks editing. A symbol that does not resolve (null) can still be
                            // edited.
                            var variable = OnTryGetVarInLocalAndGlobalHandler(objBool.SymbolName);
                            if (variable != null && variable.IsReadOnly)
                            {
                                break;
                            }

                            // The last argument repeats SymbolName as the reference name, while
                            // the value case passes ReferenceName.
                            eventObject.OnOnlineFoldingOutBooleanHandler(
                                new Rect(objBool.X, objBool.Y, objBool.Width, objBool.Height),
                                ID,
                                objBool.ID,
                                objBool.ObjectType,
                                objBool.SymbolName,
                                objBool.Address,
                                value,
                                objBool.SymbolName);
                        }
                        break;
                    case PelreLin.DranoVel.Programming.Utility.GraphicDefition.OBJECT_TYPE.ONLINE_VALUE:
                        {
                            var objValue = (onlineObj as ObjOnlineValue);
                            // Values shown as a forced enum return at once, so none of the format
                            // changes below happen.
                            if (objValue.IsShowForceEnumValue)
                            {
                                return;
                            }

                            #region disp Format

                            // These seeds are used only when the host's try-get below succeeds.
                            DisplayBit defaultDispSize = DisplayBit.WORD;
                            DisplayFormat defaultDispFormat = DisplayFormat.Binary;

                            // eleType is null when DataType is not an ElementaryType; in that case
                            // the host is asked with null.
                            ElementaryType eleType = objValue?.DataType as ElementaryType;
                            // The host is consulted only while DefaultDispFormat is still Binary.
                            // On success, the current and default size and format are both
                            // overwritten. For example, if the host returns DWORD, DispSize and
                            // DefaultDispSize both become DWORD, and later clicks skip this step
                            // unless the format is Binary again.
                            if (objValue.DefaultDispFormat == DisplayFormat.Binary && OnTryGetDefaultDisplayFormatHandler(eleType, ref defaultDispSize, ref defaultDispFormat))
                            {
                                objValue.DispSize = objValue.DefaultDispSize = defaultDispSize;
                                objValue.DispFormat = objValue.DefaultDispFormat = defaultDispFormat;
                            }

                            // For TIME and LTIME at an address that IsHCounter accepts, only
                            // DispSize is forced to DWORD; DefaultDispSize is left alone.
                            if (eleType != null && (eleType.DataType == ElementaryDataType.TIME || eleType.DataType == ElementaryDataType.LTIME))
                            {
                                if (PelreLin.DranoVel.Programming.Address.AddressUtility.IsHCounter(objValue?.Address))
                                {
                                    objValue.DispSize = DisplayBit.DWORD;
                                }
                            }

                            #endregion

                            bool isAllow = true;
                            IsVarTypeEval();
                            // This local function sets the captured isAllow. A null or empty
                            // AcceptVarTypeList leaves it true. Otherwise only the first accepted
                            // type counts: isAllow is true when DispSize is BOOL or that type's
                            // upper-cased name equals BOOL, and false otherwise.
                            void IsVarTypeEval()
                            {
                                if (objValue.AcceptVarTypeList != null && objValue.AcceptVarTypeList.Count > 0)
                                {
                                    PelreLin.DranoVel.Tag.Type.BaseType baseType = objValue.AcceptVarTypeList[0];
                                    if (objValue.DispSize == DisplayBit.BOOL || baseType.ToString().ToUpper() == ElementaryDataType.BOOL.ToString())
                                        isAllow = true;
                                    else
                                    {
                                        isAllow = false;
                                    }
                                }
                            }

                            // This read-only check runs after the display-format changes, so those
                            // changes stay on objValue even when editing is blocked.
                            var variable = OnTryGetVarInLocalAndGlobalHandler(objValue.SymbolName);
                            if (variable != null && variable.IsReadOnly)
                            {
                                break;
                            }

                            #region Bool
                            // The boolean editor is chosen only when isAllow is true and the
                            // monitored text matches the true or false pattern exactly. The break
                            // then skips the value editor.
                            if (isAllow && (objValue.MonitorValue == TypePattern.BOOL_STATE_TRUE ||
                                objValue.MonitorValue == TypePattern.BOOL_STATE_FALSE))
                            {
                                bool value = (objValue.MonitorValue == TypePattern.BOOL_STATE_TRUE);
                                eventObject.OnOnlineFoldingOutBooleanHandler(
                                    new Rect(objValue.X, objValue.Y, objValue.Width, objValue.Height),
                                    ID,
                                    objValue.ID,
                                    objValue.ObjectType,
                                    objValue.SymbolName,
                                    objValue.Address,
                                    value,
                                    objValue.ReferenceName);
                                break;
                            }
                            #endregion

                            #region Value
                            // This is reached for an allowed value whose monitored text is not a
                            // boolean pattern. Display size is forced to BOOL and a missing
                            // DataType becomes an elementary BOOL, then the value editor still
                            // opens. When isAllow is false, the formats worked out above are kept.
                            if (isAllow)
                            {
                                objValue.DefaultDispSize = objValue.DispSize = DisplayBit.BOOL;
                                if (objValue.DataType == null)
                                {
                                    objValue.DataType = new ElementaryType(ElementaryDataType.BOOL);
                                }
                            }
                            // The host receives both the default and the current format and size,
                            // along with LastEditValue and the text without prefix.
                            eventObject.OnOnlineFoldingOutValueHandler(
                                new Rect(objValue.X, objValue.Y, objValue.Width, objValue.Height),
                                ID,
                                objValue.ID,
                                objValue.ObjectType,
                                objValue.SymbolName,
                                objValue.Address,
                                objValue.NonPrefixText,
                                objValue.DefaultDispFormat,
                                objValue.DefaultDispSize,
                                objValue.DispFormat,
                                objValue.DispSize,
                                objValue.DataType,
                                objValue.LastEditValue,
                                objValue.ReferenceName);
                            #endregion
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// 取得enumType Wording
        /// </summary>
        /// <param name="typeName"></param>
        /// <param name="enumValue"></param>
        /// <param name="enumType"></param>
        /// <returns></returns>
        public bool OnGetEnumDefinedHandler(string typeName, int enumValue, ref string enumType)
        {
            // The host maps a numeric value of the named enum type to its text, written into
            // enumType.
            return eventObject.OnGetEnumDefinedHandler(typeName, enumValue, ref enumType);
        }
        /// <summary>
        /// 取得Enum Value
        /// </summary>
        /// <param name="typeName"></param>
        /// <param name="enumType"></param>
        /// <param name="enumValue"></param>
        /// <returns></returns>
        public bool OnGetEnumValueHandler(string typeName, string enumType, ref int enumValue)
        {
            // This is the reverse mapping: the host turns enum text into its numeric value,
            // written into enumValue.
            return eventObject.OnGetEnumValueHandler(typeName, enumType, ref enumValue);
        }
        /// <summary>
        /// 檢查Enum Type是否有定義
        /// </summary>
        /// <param name="typeName"></param>
        /// <param name="enumType"></param>
        /// <returns></returns>
        public bool OnIsEnumDefinedHandler(string typeName, string enumType)
        {
            // Only checks that the enum text is defined for the type; no value is returned.
            return eventObject.OnIsEnumDefinedHandler(typeName, enumType);
        }

        /// <summary>
        /// 記錄linkID
        /// </summary>
        public void UpdateCompilerInfoWithInOutLink()
        {
            // Top-level blocks are visited in list order, and isOutLink starts false for each one.
            // An out-link flag therefore does not carry from one top-level block to the next,
            // unlike inside the recursive overload.
            foreach (var item in Blocks)
            {
                bool isOutLink = false;
                switch ((item as BlockBase).BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        var objectType = (item as BlockCanvasData).ObjectType;
                        // A normal block is an out-link only when the host classifies its
                        // ObjectType as one. Otherwise its IsOutLink is cleared to false.
                        if (this.eventObject.IsOutLinkBlockHandler(objectType))
                        {
                            isOutLink = true;
                        }
                        (item as BlockBase).IsOutLink = isOutLink;
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        (item as BlockBase).IsOutLink = this.UpdateCompilerInfoWithInOutLink((item as BlockBase), isOutLink);
                        isOutLink = (item as BlockBase).IsOutLink;
                        (item as BlockBranchData).IsOrBlock = (item as BlockBranchData).IsExistCloseBranch;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 記錄BlockParts Link Guid. 要考慮多階層Child 所以需要傳遞 IsOutLink 資訊
        /// </summary>
        /// <param name="block"></param>
        /// <param name="isOutLink"></param>
        /// <returns></returns>
        public bool UpdateCompilerInfoWithInOutLink(BlockBase block, bool isOutLink)
        {
            var list = block.BlockParts;
            // Parts are walked from last to first. Once an out-link part is met, every part at a
            // lower index is also marked. For example, parts [A, B(out-link type), C] give C
            // false, B true and A true, and the method returns true.
            for (int i = list.Count - 1; i >= 0; i--)
            {
                switch ((list[i] as BlockBase).BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        var objectType = (list[i] as BlockCanvasData).ObjectType;
                        if (this.eventObject.IsOutLinkBlockHandler(objectType))
                        {
                            isOutLink = true;
                        }
                        (list[i] as BlockBase).IsOutLink = isOutLink;
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                    // Branch and parallel children recurse with the current flag. The child's
                    // result becomes the flag for the earlier parts in this list.
                    case BLOCK_TYPE.BLOCK_PARALLEL:
                        (list[i] as BlockBase).IsOutLink = this.UpdateCompilerInfoWithInOutLink((list[i] as BlockBase), isOutLink);
                        isOutLink = (list[i] as BlockBase).IsOutLink;
                        // Only branches get IsOrBlock updated; parallel blocks keep theirs.
                        if ((list[i] as BlockBase).BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                        {
                            (list[i] as BlockBranchData).IsOrBlock = (list[i] as BlockBranchData).IsExistCloseBranch;
                        }
                        break;
                    default:
                        break;
                }
            }
            // The result is true if the incoming flag was true or if any part at any depth is an
            // out-link type.
            return isOutLink;
        }

        /// <summary>
        /// Parallel Open 內容跳出類型
        /// </summary>
        void ResetJumpType()
        {
            // Every normal block at any depth is set to JT_CONDITIONAL first, so
            // UpdateCompilerJumpInfo can mark exceptions on a clean base.
            SerachTumpType(Blocks);
        }

        void SerachTumpType(List<ObjectBase> Blocks)
        {
            foreach (BlockBase item in Blocks)
            {
                switch (item.BlockType)
                {
                    // Normal blocks are reset directly. Branch and parallel blocks are descended
                    // into; they are not reset themselves.
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        item.UpdateCompilerInfo(JUMP_TYPE.JT_CONDITIONAL);
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                    case BLOCK_TYPE.BLOCK_PARALLEL:
                        SerachTumpType(item.BlockParts);
                        break;
                }
            }
        }

        /// <summary>
        /// 記錄跳出類型
        /// </summary>
        public void UpdateCompilerJumpInfo()
        {
            // An empty network returns before the reset, so no jump type changes.
            if (Blocks.Count <= 0)
            {
                return;
            }

            ResetJumpType();

            // When the first block is normal, only that block can change, and only if it is a
            // JUMP. For example, a network that starts with JUMP gets JT_UNCONDITIONAL on it, and
            // every other normal block stays JT_CONDITIONAL from the reset.
            if ((Blocks[0] as BlockBase).BlockType == BLOCK_TYPE.BLOCK_NORMAL)
            {
                var element = Blocks[0] as BlockCanvasData;
                if (element.ObjectType == OBJECT_TYPE.JUMP)
                {
                    element.UpdateCompilerInfo(JUMP_TYPE.JT_UNCONDITIONAL);
                }
            }
            else
            {
                // When the first block is not normal, top-level normal blocks are set to
                // conditional again and top-level branches apply their own conditional-jump
                // update. Top-level parallel blocks keep the reset values.
                foreach (BlockBase item in Blocks)
                {
                    switch (item.BlockType)
                    {
                        case BLOCK_TYPE.BLOCK_NORMAL:
                            item.UpdateCompilerInfo(JUMP_TYPE.JT_CONDITIONAL);
                            break;
                        case BLOCK_TYPE.BLOCK_BRANCH:
                            item.UpdateCompilerInfoWithConditionalJump();
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// 定位區塊 監控 回寫GUID 
        /// </summary>
        /// <param name="networkIndex"></param>
        /// <param name="blockID"></param>
        /// <param name="txtLine"></param>
        /// <param name="txtOffset"></param>
        /// <param name="txtLength"></param>
        /// <param name="isJumpToBreakPoint"></param>
        /// <param name="pinID"></param>
        public void GotoPosition(int networkIndex, Guid blockID, int txtLine, int txtOffset, int txtLength, bool isJumpToBreakPoint, Guid pinID)
        {
            double offsetX = 0;
            double offsetY = 0;
            System.Guid BlockGUID;
            // The search fills the object's offsets and the block GUID it resolved. obj stays null
            // when nothing matches.
            IObject obj = FindBlockObjectByGUID(blockID, pinID, ref offsetX, ref offsetY, out BlockGUID);

            // When an object matched, the view moves through the first background item and scrolls
            // to the object's offset and size.
            if (obj != null)
            {
                //移動物件, 使用此背景項目的方式來實現
                this.eventObject.OnMoveToFoundNetworkHandler(this.BackgroundItems[0]);
                //跳轉
                this.eventObject.OnScrollToNetworkHandler(networkIndex, offsetX, offsetY, (obj as ObjectBase).Width, (obj as ObjectBase).Height);
            }

            // The block is looked up by the numeric form of blockID. If that fails, the lookup is
            // retried with the GUID returned by the search, which may have come from the block's
            // first part ID.
            long uuid = Utilities.GuidToLong((blockID));
            BlockCanvasData block = FindBlockByUUID(uuid) as BlockCanvasData;

            if (block == null)
            {
                uuid = Utilities.GuidToLong((BlockGUID));
                block = FindBlockByUUID(uuid) as BlockCanvasData;
            }

            // For inline text with no matched object, the comment text editor part becomes the
            // target.
            if (obj == null && block != null)
            {
                if (block.ObjectType == OBJECT_TYPE.INLINE_TEXT)
                {
                    obj = block.FindBlockPart(OBJECT_TYPE.COMMENT_TEXT_EDITOR);
                }
            }

            if (block != null)
            {
                // The active shape is synced before the block is edited or any text is activated.
                var shapePart = block.FindBlockShapePart();
                //輸入盒非預設時型態會不同 Offline和online狀態的表面型態會不同, 所以需要Sync shape 
                SyncObjectToActiveShape(shapePart);

                //移動物件, 使用此背景項目的方式來實現
                this.eventObject.OnMoveToFoundNetworkHandler(this.BackgroundItems[0]);
                //跳轉
                OnEditNetworkBlockHandler(block);

                // A breakpoint jump, or a call that matched no object, edits the block but
                // activates no text editor.
                if (!isJumpToBreakPoint && (obj != null))
                {
                    // For inline text, the requested line, offset and length are written to the
                    // comment editor before it is synced.
                    if (shapePart.ObjectType == OBJECT_TYPE.INLINE_TEXT)
                    {
                        //找 MultipleText
                        obj = block.FindBlockPart(OBJECT_TYPE.COMMENT_TEXT_EDITOR); //可能為Comment
                        (obj as ObjInlineText).ActiveLineNumber = txtLine;
                        (obj as ObjInlineText).ActiveTextOffset = txtOffset;
                        (obj as ObjInlineText).ActiveTextLength = txtLength;

                        // In offline or edit mode the editor is always synced. Online, it is
                        // synced only when txtLine is 0.
                        if (this.eventObject.OnGetOnlineModeHandler() == ProgrammingDef.ONLINE_MODE.MODE_OFFLINE ||
                            this.eventObject.OnGetOnlineModeHandler() == ProgrammingDef.ONLINE_MODE.MODE_EDIT)
                        {
                            //Offline
                            SyncTextValueToActiveEditor(obj as ObjectTextBase);
                        }
                        else
                        {
                            //Online
                            if (txtLine == 0)
                            {
                                SyncTextValueToActiveEditor(obj as ObjectTextBase);
                            }
                        }
                    }
                    else
                    {
                        // A block-name editor is synced as it is, whatever the symbol mode.
                        if (obj is ObjBlockNameEditor)
                        {
                            SyncTextValueToActiveEditor(obj as ObjectTextBase);
                        }
                        else
                        {
                            // In address symbol mode, the part after obj is activated instead when
                            // it is an ObjAddressInfo text object, using the extra flags false and
                            // true. For example, obj at index 2 with ObjAddressInfo at index 3
                            // activates index 3.
                            if (this.eventObject.OnGetSymbolModeHandler() == SYMBOL_MODE.SM_ADDRESS)
                            {
                                var objIndex = block.BlockParts.IndexOf(obj as ObjectBase);
                                // The count check keeps objIndex + 1 in range. If obj is not in
                                // BlockParts, IndexOf gives -1 and index 0 is checked.
                                if ((block.BlockParts.Count > (objIndex + 1)) &&
                                    (block.BlockParts[objIndex + 1] as ObjectTextBase) != null &&
                                    (block.BlockParts[objIndex + 1] as ObjAddressInfo) != null)
                                {
                                    SyncTextValueToActiveEditor(block.BlockParts[objIndex + 1] as ObjectTextBase, false, true);
                                }
                                else
                                {
                                    SyncTextValueToActiveEditor(obj as ObjectTextBase);
                                }
                            }
                            else
                            {
                                SyncTextValueToActiveEditor(obj as ObjectTextBase);
                            }
                        }
                    }
                }
            }
            else
            {
                // When no block resolved, the whole network's bounds are scrolled to and the
                // network is focused. The first block is focused too when there is one.
                IObject firstBlock = FindFirstBlock();

                //移動物件, 使用此背景項目的方式來實現
                this.eventObject.OnMoveToFoundNetworkHandler(this.BackgroundItems[0]);
                //跳轉
                this.eventObject.OnScrollToNetworkHandler(networkIndex, this.X, this.Y, this.Width, this.Height);
                //取得焦點    
                this.eventObject.OnFocusOnNetworkHandler(this.ID, this.ID);
                if (firstBlock != null)
                {
                    this.eventObject.OnFocusOnBlockHandler(this.ID, firstBlock.ID);
                }
            }
        }
        /// <summary>
        /// long 轉 GUID
        /// </summary>
        /// <param name="objID"></param>
        /// <returns></returns>
        public Guid GetLong2Guid(Guid objID)
        {
            // The GUID is passed through its long form so that two GUIDs with the same long value
            // compare equal. FindBlockObjectByGUID matches blocks this way.
            long convert2Long = Utilities.GuidToLong(objID);
            return Utilities.LongToGuid(convert2Long);
        }
        /// <summary>
        /// This is a depth-first search over top-level Blocks, and the first match returns.
        /// BlockGuid is assigned on every return path.
        /// </summary>
        public PelreLin.DranoVel.Programming.Utility.GraphicDefition.IObject FindBlockObjectByGUID(Guid objID, Guid pinID, ref double objX, ref double objY, out Guid BlockGuid)
        {
            PelreLin.DranoVel.Programming.Utility.GraphicDefition.IObject obj = null;
            BlockCanvasData findBlock = null;


            foreach (var item in Blocks)
            {
                switch ((item as BlockBase).BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        PelreLin.DranoVel.Programming.Utility.GraphicDefition.IObject blockOjb = null;
                        // The non-short-circuit | makes TryCatchBlockPartGuid run even when the
                        // reference GUIDs already match, so blockOjb is always filled for the
                        // chosen block.
                        if (GetLong2Guid((item as BlockBase).CompilerRefGuid) == GetLong2Guid(objID) | (item as BlockBase).TryCatchBlockPartGuid(item as BlockBase, objID, out blockOjb))
                        {
                            findBlock = item as BlockCanvasData;
                            // Switch contacts and inline text resolve to a specific part through
                            // the object GUID. Other block types resolve to the block's default
                            // object.
                            if (findBlock.ObjectType == OBJECT_TYPE.SWITCH_NO ||
                                findBlock.ObjectType == OBJECT_TYPE.SWITCH_C ||
                                findBlock.ObjectType == OBJECT_TYPE.SWITCH_NC ||
                                findBlock.ObjectType == OBJECT_TYPE.SWITCH_PX ||
                                findBlock.ObjectType == OBJECT_TYPE.INLINE_TEXT)
                            {
                                if (pinID == default(Guid))
                                    obj = findBlock.FindBlockObject(ref objX, ref objY);
                                else
                                    obj = findBlock.FindBlockObject(pinID, ref objX, ref objY);

                                obj = findBlock.FindBlockObject(objID, ref objX, ref objY);
                            }
                            else
                            {
                                obj = findBlock.FindBlockObject(ref objX, ref objY);
                            }

                            // A block with no compiler GUID reports its first part's ID, converted
                            // with LongToGuid, as BlockGuid. Otherwise its CompilerRefGuid is
                            // reported.
                            if (obj != null && (item as BlockBase).CompilerRefGuid == Guid.Empty)
                            {
                                if ((item as BlockBase).BlockParts.First() is ObjBlock)
                                {
                                    BlockGuid = Utilities.LongToGuid(((item as BlockBase).BlockParts.First() as ObjBlock).ID);
                                }
                                else if ((item as BlockBase).BlockParts.First() != null)
                                {
                                    BlockGuid = Utilities.LongToGuid((item as BlockBase).BlockParts.First().ID);
                                }
                                else
                                {
                                    BlockGuid = (item as BlockBase).CompilerRefGuid;
                                }
                            }
                            else
                            {
                                BlockGuid = (item as BlockBase).CompilerRefGuid;
                            }

                            // A matched part can override the result. A symbol-address comment
                            // becomes the result, while an instance editor in a block with no
                            // instance declaration yields null, though BlockGuid is still set.
                            if (blockOjb != null)
                            {
                                if (blockOjb is ObjSymbolAddressComment)
                                {
                                    obj = blockOjb;
                                }
                                else if (blockOjb is ObjBlockInstEditor && (item as BlockBase).IsInstanceDecalreExist == false)
                                {
                                    obj = null;
                                }
                            }
                            return obj;
                        }
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        // A branch delegates the recursion. A GUID returned by the child is
                        // preferred; an empty one falls back to the branch's own CompilerRefGuid.
                        Guid guid = Guid.Empty;
                        obj = (item as BlockBase).FindBlockObjectByGUID(objID, pinID, ref objX, ref objY, out guid);
                        if (obj != null)
                        {
                            if (guid != Guid.Empty)
                            {
                                BlockGuid = guid;
                            }
                            else
                            {
                                BlockGuid = (item as BlockBase).CompilerRefGuid;
                            }
                            return obj;
                        }
                        break;
                    default:
                        break;
                }
            }
            // No match anywhere gives Guid.Empty and null.
            BlockGuid = Guid.Empty;
            return obj;
        }

        /// <summary>
        /// 監控舊模式
        /// </summary>
        /// <param name="objID"></param>
        /// <param name="objX"></param>
        /// <param name="objY"></param>
        /// <returns></returns>
        PelreLin.DranoVel.Programming.Utility.GraphicDefition.IObject FindBlockObjectByUUID(long objID, ref double objX, ref double objY)
        {
            // This lookup matches the numeric block ID and uses neither pin nor part GUIDs.
            // Branches search their own children.
            PelreLin.DranoVel.Programming.Utility.GraphicDefition.IObject obj = null;

            foreach (var item in Blocks)
            {
                switch ((item as BlockBase).BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        if ((item as BlockBase).ID == objID)
                        {
                            obj = (item as BlockCanvasData).FindBlockObject(ref objX, ref objY);
                            return obj;
                        }
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        obj = (item as BlockBase).FindBlockObjectByUUID(objID, ref objX, ref objY);
                        if (obj != null)
                        {
                            return obj;
                        }
                        break;
                    default:
                        break;
                }
            }

            return obj;
        }

        private bool loaded;
        /// <summary>
        /// A plain accessor over loaded; setting it triggers nothing else.
        /// </summary>
        public bool IsLoad
        {
            get { return this.loaded; }
            set
            {
                this.loaded = value;
            }
        }

        public void InitTransitionOutput()
        {
            // Only the last top-level block is checked. If it is a normal COIL, its coil shape
            // part becomes read-only.
            var lastBlock = Blocks[Blocks.Count - 1] as BlockBase;
            if (lastBlock == null) return;
            if (lastBlock.BlockType == BLOCK_TYPE.BLOCK_NORMAL &&
                (lastBlock as BlockCanvasData).ObjectType == OBJECT_TYPE.COIL)
            {
                ((lastBlock as BlockCanvasData).FindBlockShapePart() as ObjCoil).IsReadOnly = true;
            }
        }

        #region Add API

        /// <summary>
        /// 增加一個Switch
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public BlockBase AddSeriesSwitch(CONTACT_TYPE switchType, string value = "???", Guid blockID = default(Guid), long currHitBlockid = 0, HIT_TYPE currhitType = HIT_TYPE.HT_UNKNOWN)
        {

            // The last top-level block is the default anchor. A currHitBlockid of 0 means the last
            // block's ID, or 0 when the network is empty. HT_UNKNOWN means the hit type is worked
            // out for inserting to the right of that block.
            var lastBlock = Blocks.Count > 0 ? (Blocks[Blocks.Count - 1] as BlockBase) : null;

            long currHitObjID = currHitBlockid;
            if (currHitObjID == 0) currHitObjID = lastBlock == null ? 0 : lastBlock.ID;

            var currHit = currhitType;
            if (currHit == HIT_TYPE.HT_UNKNOWN) currHit = GetHitType(lastBlock, INSERT_DIRECTION.ID_RIGHT);

            var createPara = new CreateBlockParameter()
            {
                AddObjType = OBJECT_TYPE.SWITCH,
                networkID = this.ID,
                SwitchType = switchType,
                CurrHitObjID = currHitObjID,
                CurrHitType = currHit,
                Value = value,
                IsCalcuateCanvas = false,
                BlockGUID = blockID,
            };

            BlockBase block = null;
            if (eventObject != null)
            {
                // The block is created through the host so the action goes through its undo/redo
                // path. InsertSeriesSwitch runs only when the host returned null and also set
                // IsUndoRedoNotRun.
                block = eventObject.AddBlockUseUndoRedoHandler(createPara);
                //if Addblock fail don`t run insertSeriesSwitch again
                if (block == null && createPara.IsUndoRedoNotRun)
                    block = InsertSeriesSwitch(switchType, currHitObjID, currHit, value, false, blockID);
            }
            else
            {
                // With no host, the switch is inserted directly and the undo/redo handler is
                // bypassed.
                block = InsertSeriesSwitch(switchType, currHitObjID, currHit, value, false, blockID);
            }
            return block;
        }

        /// <summary>
        /// 增加一個Coil
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public BlockBase AddCoil(COIL_TYPE coilType, string value = "???", Guid blockID = default(Guid), long currHitBlockid = 0, HIT_TYPE currhitType = HIT_TYPE.HT_UNKNOWN)
        {
            // This uses the same anchor and hit-type defaults as AddSeriesSwitch.
            var lastBlock = Blocks.Count > 0 ? (Blocks[Blocks.Count - 1] as BlockBase) : null;

            long currHitObjID = currHitBlockid;
            if (currHitObjID == 0) currHitObjID = lastBlock == null ? 0 : lastBlock.ID;

            var currHit = currhitType;
            if (currHit == HIT_TYPE.HT_UNKNOWN) currHit = GetHitType(lastBlock, INSERT_DIRECTION.ID_RIGHT);

            // A normal coil is created editable, with IsReadOnly set to false.
            var createPara = new CreateBlockParameter()
            {
                AddObjType = OBJECT_TYPE.COIL,
                CoilType = coilType,
                CurrHitObjID = currHitObjID,
                CurrHitType = currHit,
                Value = value,
                IsReadOnly = false,
                IsCalcuateCanvas = false,
                BlockGUID = blockID,
                networkID = this.ID,

            };

            BlockBase block = null;
            if (this.eventObject != null)
            {
                // As with the switch, the direct insert fallback runs only when the host returned
                // null and flagged IsUndoRedoNotRun.
                block = this.eventObject.AddBlockUseUndoRedoHandler(createPara);

                if (block == null && createPara.IsUndoRedoNotRun)
                    block = InsertCoil(coilType, currHitObjID, currHit, value, false, false, blockID);
            }
            else
            {
                block = InsertCoil(coilType, currHitObjID, currHit, value, false, false, blockID);
            }

            return block;
        }

        /// <summary>
        /// 增加一個Transition Output
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public BlockBase AddTransitionOutput(string value = "???", Guid blockID = default(Guid), long currHitBlockid = 0, HIT_TYPE currhitType = HIT_TYPE.HT_UNKNOWN)
        {
            // This uses the same anchor and hit-type defaults as the other Add methods.
            var lastBlock = Blocks.Count > 0 ? (Blocks[Blocks.Count - 1] as BlockBase) : null;

            long currHitObjID = currHitBlockid;
            if (currHitObjID == 0) currHitObjID = lastBlock == null ? 0 : lastBlock.ID;

            var currHit = currhitType;
            if (currHit == HIT_TYPE.HT_UNKNOWN) currHit = GetHitType(lastBlock, INSERT_DIRECTION.ID_RIGHT);

            // A transition output is a coil of type CT_OUT_TRANSITION marked IsReadOnly. The first
            // boolean passed to InsertCoil is true here and false in AddCoil, matching that
            // difference.
            var createPara = new CreateBlockParameter()
            {
                AddObjType = OBJECT_TYPE.COIL,
                CoilType = COIL_TYPE.CT_OUT_TRANSITION,
                CurrHitObjID = currHitObjID,
                CurrHitType = currHit,
                Value = value,
                IsReadOnly = true,
                IsCalcuateCanvas = false,
                BlockGUID = blockID,
                networkID = this.ID
            };

            BlockBase block = null;

            if (this.eventObject != null)
            {
                block = this.eventObject.AddBlockUseUndoRedoHandler(createPara);

                if (block == null && createPara.IsUndoRedoNotRun)
                    block = InsertCoil(COIL_TYPE.CT_OUT_TRANSITION, currHitObjID, currHit, value, true, false, blockID);
            }
            else
            {
                block = InsertCoil(COIL_TYPE.CT_OUT_TRANSITION, currHitObjID, currHit, value, true, false, blockID);
            }


            return block;
        }


        /// <summary>
        /// 新增一個觸發區塊
        /// </summary>
        /// <returns></returns>
        public BlockBase AddTrigger(TRIGGER_TYPE triggerType, Guid blockID = default(Guid), long currHitBlockid = 0, HIT_TYPE currhitType = HIT_TYPE.HT_UNKNOWN)
        {
            // A trigger uses the same anchor and hit-type defaults, but it has no value text.
            var lastBlock = Blocks.Count > 0 ? (Blocks[Blocks.Count - 1] as BlockBase) : null;

            long currHitObjID = currHitBlockid;
            if (currHitObjID == 0) currHitObjID = lastBlock == null ? 0 : lastBlock.ID;

            var currHit = currhitType;
            if (currHit == HIT_TYPE.HT_UNKNOWN) currHit = GetHitType(lastBlock, INSERT_DIRECTION.ID_RIGHT);

            // No Value is set, so the created trigger carries no operand text.
            var createPara = new CreateBlockParameter()
            {
                AddObjType = OBJECT_TYPE.TRIGGER,
                networkID = this.ID,
                TriggerType = triggerType,
                CurrHitObjID = currHitObjID,
                CurrHitType = currHit,
                IsCalcuateCanvas = false,
                BlockGUID = blockID,
            };

            BlockBase block = null;

            if (this.eventObject != null)
            {
                block = this.eventObject.AddBlockUseUndoRedoHandler(createPara);

                if (block == null && createPara.IsUndoRedoNotRun)
                    block = InsertTrigger(triggerType, currHitObjID, currHit, false, blockID);
            }
            else
            {
                block = InsertTrigger(triggerType, currHitObjID, currHit, false, blockID);
            }

            return block;
        }

        /// <summary>
        /// 新增一個觸發區塊
        /// </summary>
        /// <returns></returns>
        public BlockBase AddTriggerFb(TRIGGER_TYPE triggerType, string value = "???", Guid blockID = default(Guid), long currHitBlockid = 0, HIT_TYPE currhitType = HIT_TYPE.HT_UNKNOWN)
        {
            // This uses the same anchor and hit-type defaults as the other Add methods.
            var lastBlock = Blocks.Count > 0 ? (Blocks[Blocks.Count - 1] as BlockBase) : null;

            long currHitObjID = currHitBlockid;
            if (currHitObjID == 0) currHitObjID = lastBlock == null ? 0 : lastBlock.ID;

            var currHit = currhitType;
            if (currHit == HIT_TYPE.HT_UNKNOWN) currHit = GetHitType(lastBlock, INSERT_DIRECTION.ID_RIGHT);

            // The object type TRIGGER_FB sets this apart from AddTrigger.
            var createPara = new CreateBlockParameter()
            {
                AddObjType = OBJECT_TYPE.TRIGGER_FB,
                networkID = this.ID,
                TriggerType = triggerType,
                CurrHitObjID = currHitObjID,
                CurrHitType = currHit,
                IsCalcuateCanvas = false,
                BlockGUID = blockID,
            };

            BlockBase block = null;

            if (this.eventObject != null)
            {
                block = this.eventObject.AddBlockUseUndoRedoHandler(createPara);

                if (block == null && createPara.IsUndoRedoNotRun)
                    block = InsertTriggerFb(triggerType, currHitObjID, currHit, value, false, blockID);
            }
            else
            {
                block = InsertTriggerFb(triggerType, currHitObjID, currHit, value, false, blockID);
            }

            return block;
        }
        /// <summary>
        /// 新增一個Jump
        /// </summary>
        /// <returns></returns>
        public BlockBase AddJump(string value = "???", Guid blockID = default(Guid), long currHitBlockid = 0, HIT_TYPE currhitType = HIT_TYPE.HT_UNKNOWN)
        {
            // A jump uses the same anchor and hit-type defaults. Its value is passed both to the
            // host and to the fallback.
            var lastBlock = Blocks.Count > 0 ? (Blocks[Blocks.Count - 1] as BlockBase) : null;

            long currHitObjID = currHitBlockid;
            if (currHitObjID == 0) currHitObjID = lastBlock == null ? 0 : lastBlock.ID;

            var currHit = currhitType;
            if (currHit == HIT_TYPE.HT_UNKNOWN) currHit = GetHitType(lastBlock, INSERT_DIRECTION.ID_RIGHT);

            var createPara = new CreateBlockParameter()
            {
                AddObjType = OBJECT_TYPE.JUMP,
                networkID = this.ID,
                CurrHitObjID = currHitObjID,
                CurrHitType = currHit,
                Value = value,
                IsCalcuateCanvas = false,
                BlockGUID = blockID,
            };

            BlockBase block = null;

            if (this.eventObject != null)
            {
                // Only host creation counts unless IsUndoRedoNotRun is set. A null from the host
                // without that flag returns null.
                block = this.eventObject.AddBlockUseUndoRedoHandler(createPara);

                if (block == null && createPara.IsUndoRedoNotRun)
                    block = InsertJump(currHitObjID, currHit, value, false, blockID);
            }
            else
            {
                block = InsertJump(currHitObjID, currHit, value, false, blockID);
            }

            return block;
        }

        #endregion
    }
}
