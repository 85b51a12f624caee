/*
 * Handles keyboard-driven editing on the graphic program canvas. It replaces a focused block with
 * an instruction looked up by name, writes an active editor's text back into the object it edits,
 * and moves the active editor between editable block parts across a network's blocks. Navigation
 * finds a block by ID and asks it for its next or previous editable part. When the block has none
 * left, it steps to the neighbouring block, passing over an FB whose instance editor is a
 * C-instance and stopping at transition outputs. A found target is shown by pushing a highlight
 * rectangle and an ActiveEditorParameter through eventObject handlers. Several methods rely on
 * CurrentNetworkIndex pointing to the network that holds the editor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Address.Usage;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Option;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Undo;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using GraphicDefition = PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// GratphicProgCanvasData
    /// </summary>
    public partial class GraphicProgCanvasData : GraphicProgBase, IFindReplace, IAddressUsageFunction, IGraphicLangAddressUsages, INetworkEventObject, IDisposable
    {
        /// <summary>
        /// Change Focused Block
        /// </summary>
        /// <param name="newBlockName"></param>
        /// <param name="destBlock"></param>
        private void OnChangeFocusedBlock(string newBlockName, BlockCanvasData destBlock)
        {
            // The long.MinValue sentinels stay as they are when no active shape ID is found. They
            // are then passed on as the network ID, the block to delete and the current hit
            // object.
            GraphicDefition.HIT_TYPE destHitType = GraphicDefition.HIT_TYPE.HT_NOHIT;
            long activeNetworkID = long.MinValue;
            long destHitObjID = long.MinValue;
            BlockInfo blockInfo = new BlockInfo(false);
            List<BlockParameter> inputs = new List<BlockParameter>();
            List<BlockParameter> outputs = new List<BlockParameter>();
            string fbPouName = String.Empty;
            string functionPouName = String.Empty;
            bool isFBPou = false;
            bool isFPou = false;

            //檢查是否有取得當前 Focus 的Block ID 
            bool isGetActiveShapeBlockID = OnGetActiveShapeBlockIDHandler(ref activeNetworkID, ref destHitObjID);

            // All three name lookups always run. Their results are then tested in a fixed
            // priority: API, then FB POU, then function POU, then command block. The FB and
            // function lookups also return a POU name, which replaces newBlockName in their
            // branches.
            bool isApiExisted = OnTryGetApiInfoByNameHandler(newBlockName, ref blockInfo);
            bool isFBPouExisted = OnTryGetFbPouNameHandler(newBlockName, out fbPouName);
            bool isFunctionPouExisted = OnTryGetFunctionPouNameHandler(newBlockName, out functionPouName);
            string libPath = string.Empty;
            // The bool result is ignored. Only libPath is used, and only by the FB parameter
            // lookup just below.
            ProjectEventObject.IsLibraryItem(out libPath);

            // The FB POU parameter lookup runs first. The function POU lookup fills inputs and
            // outputs only when the FB lookup fails, so the FB parameters win when both exist.
            if (!OnTryGetFbPouParametersByNameHandler(newBlockName, ref inputs, ref outputs, out isFBPou, libPath))
            {
                OnTryGetFunctionPouParametersByNameHandler(newBlockName, ref inputs, ref outputs, out isFPou);
            }

            // The command lookup yields an instruction ID and parameter type lists. Only
            // instructionId is used later, to seed the command block's inputs.
            int instructionId = -1;
            List<List<BaseType>> paramTypeList = new List<List<BaseType>>();
            bool isCommandBlockInstructionExisted = false;
            bool isCommandBlockExisted = OnTryGetLogicCommandInfoByNameHandler(newBlockName, ref instructionId, ref paramTypeList, ref isCommandBlockInstructionExisted);

            // These API defaults are also what remains when no lookup matched. In that case
            // nothing is recorded at the end, so the values are never used.
            GraphicDefition.OBJECT_TYPE addObjType = GraphicDefition.OBJECT_TYPE.OT_API;
            INSTRUCTION_TYPE instructionType = INSTRUCTION_TYPE.INSTR_API_BLOCK;
            // In the API branch, blockInfo keeps whatever OnTryGetApiInfoByNameHandler filled in.
            // Inputs and outputs are not copied into it.
            if (isApiExisted)
            {
                addObjType = GraphicDefition.OBJECT_TYPE.OT_API;
                instructionType = INSTRUCTION_TYPE.INSTR_API_BLOCK;
            }
            else if (isFBPouExisted)
            {
                newBlockName = fbPouName;
                addObjType = GraphicDefition.OBJECT_TYPE.OT_FB;
                instructionType = INSTRUCTION_TYPE.INSTR_FUNCTION_BLOCK;
                // The FB block info is rebuilt from the resolved POU name and the parameter lists
                // gathered above.
                blockInfo = new BlockInfo(true) { Name = fbPouName, InputVariableList = inputs, OutputVariableList = outputs };
            }
            else if (isFunctionPouExisted)
            {
                newBlockName = functionPouName;
                addObjType = GraphicDefition.OBJECT_TYPE.OT_FUNCTION;
                instructionType = INSTRUCTION_TYPE.INSTR_FUNCTION;
                // Unlike the FB branch, the function branch sets IsInstanceDecalreExist to false
                // explicitly.
                blockInfo = new BlockInfo(true) { Name = functionPouName, InputVariableList = inputs, OutputVariableList = outputs, IsInstanceDecalreExist = false };
            }
            else if (isCommandBlockExisted)
            {
                addObjType = GraphicDefition.OBJECT_TYPE.OT_COMMAND;
                instructionType = INSTRUCTION_TYPE.INSTR_COMMAND_BLOCK;
                blockInfo = new BlockInfo(true) { Name = newBlockName };
                // A command block gets only a name; its input variables are generated from
                // instructionId and the default input string.
                blockInfo.SetInputVariables(instructionId, GraphicProgCommon.FC_DEFAULT_IN_STR);
            }

            // 押完方向鍵(TriggerDestHitTypeChangedEvent)再Replace，那要用別的hittype
            destHitType = GraphicDefition.HIT_TYPE.HT_NOHIT;

            // The hit type depends on the type of the block being replaced, not of the new one.
            // Command, FB, function and C-instance blocks map to their own text hit types. API and
            // all other types derive the hit type from addObjType, but only when the active shape
            // ID was obtained; otherwise HT_NOHIT is kept.
            if (destBlock.ObjectType == GraphicDefition.OBJECT_TYPE.OT_COMMAND)
            {
                destHitType = GraphicDefition.HIT_TYPE.HT_CMD_TEXT;
            }
            else if (destBlock.ObjectType == GraphicDefition.OBJECT_TYPE.OT_API)
            {
                destHitType = isGetActiveShapeBlockID ? Utilities.GetHitType(addObjType, GraphicDefition.INSERT_DIRECTION.INSERT_FULL_INSTRUCTION) : GraphicDefition.HIT_TYPE.HT_NOHIT;
            }
            else if (destBlock.ObjectType == GraphicDefition.OBJECT_TYPE.OT_FB)
            {
                destHitType = GraphicDefition.HIT_TYPE.HT_FB_TEXT;
            }
            else if (destBlock.ObjectType == GraphicDefition.OBJECT_TYPE.OT_FUNCTION)
            {
                destHitType = GraphicDefition.HIT_TYPE.HT_FC_TEXT;
            }
            else if (destBlock.ObjectType == GraphicDefition.OBJECT_TYPE.OT_CINSTANCE)
            {
                destHitType = GraphicDefition.HIT_TYPE.HT_C_TEXT;
            }
            else
            {
                destHitType = isGetActiveShapeBlockID ? Utilities.GetHitType(addObjType, GraphicDefition.INSERT_DIRECTION.INSERT_FULL_INSTRUCTION) : GraphicDefition.HIT_TYPE.HT_NOHIT;
            }

            // The same destHitObjID is used both as the block to delete and as the current hit
            // object. The network XML is fetched for activeNetworkID at this point, before any
            // change is recorded.
            CreateBlockParameter addBlockParameter = new CreateBlockParameter()
            {
                networkID = activeNetworkID,
                DeleteBlockID = destHitObjID,
                NetworkXml = eventObject.OnGetNetworkXMLHandler(activeNetworkID),
                AddObjType = addObjType,
                InstructionType = instructionType,
                Api = blockInfo,
                CurrHitObjID = destHitObjID,
                CurrHitType = destHitType,
                IsFBExist = isFBPouExisted,
                IsFunctionExist = isFunctionPouExisted,
                Inputs = inputs,
                Outputs = outputs
            };
            // The replacement is applied only through a ChangeBlockUndoableAction handed to
            // UndoableActionManager. When the name matched no API, POU or command, nothing is
            // recorded and the focused block stays unchanged.
            if (isApiExisted | isFBPouExisted | isFunctionPouExisted | isCommandBlockExisted)
            {
                UndoableActionManager.RecordAction(new ChangeBlockUndoableAction(this, activeNetworkID, addBlockParameter));
            }
        }

        private void SyncSymbolChangedEvent(ObjSymbolEditor symbolEdt, ObjectSymbolBase symbolObj)
        {
            // Pushes the editor's VarInstance into the symbol object so it can raise its own
            // symbol-changed sync.
            symbolObj.SyncSymbolChangedEvent(symbolEdt.VarInstance);
        }


        private void UpdateRegisterUsageInfo(BlockCanvasData block, GraphicDefition.IObject obj, long networkIndex, long objectID, string value)
        {
            // All existing usage records of the block are cleared first, so the record afterwards
            // holds only what this call appends. For the device types and unlisted types, nothing
            // is appended, so their block ends with no records.
            block.ClearAllRegisterUsageInRecord();

			switch (obj.ObjectType)
			{
				case GraphicDefition.OBJECT_TYPE.OT_NORMALCONTACT:
					string contactAddress = string.Empty;
					// Contact, coil and FB trigger each resolve value to an address and append one
					// record keyed by obj.ID. If GetAddress fails, no record is added. The contact
					// and coil labels are passed as literal keys, while the trigger label goes
					// through the language manager.
					if (GetAddress(value, ref contactAddress))
					{
						block.AppendRegisterUsageInRecord(obj, networkIndex, obj.ID, "PRG_Contact", contactAddress);
					}
					break;

				case GraphicDefition.OBJECT_TYPE.OT_NORMALCOIL:
					string coilAddress = string.Empty;
					if (GetAddress(value, ref coilAddress))
					{
						block.AppendRegisterUsageInRecord(obj, networkIndex, obj.ID, "PRG_Coil", coilAddress);
					}
					break;

				case GraphicDefition.OBJECT_TYPE.OT_FBTRIGGERIN:
					string fbTriggerAddress = string.Empty;
					if (GetAddress(value, ref fbTriggerAddress))
					{
						block.AppendRegisterUsageInRecord(obj, networkIndex, obj.ID, UIFrameworkManager.LanguageManager.GetString("PRG_FBTrigger"), fbTriggerAddress);
					}
					break;

				// For block inputs and outputs, value is ignored. Every BLOCKIN and BLOCKOUT part
				// of the block is rescanned using its own Text. Each is recorded under GuidToLong
				// of its CompilerRefGuid and labelled with the block shape's BlockName, so one
				// edit refreshes all parameters of the block.
				case GraphicDefition.OBJECT_TYPE.OT_BLOCKIN:
				case GraphicDefition.OBJECT_TYPE.OT_BLOCKOUT:
					//取得 Block 的外形物件
					GraphicDefition.IObject blockShapePart = block.FindBlockShapePart();
					foreach (GraphicDefition.IObject blockPart in block.BlockParts)
					{
						if (blockPart.ObjectType == GraphicDefition.OBJECT_TYPE.OT_BLOCKIN ||
							blockPart.ObjectType == GraphicDefition.OBJECT_TYPE.OT_BLOCKOUT)
						{
							string address = string.Empty;
							if (GetAddress((blockPart as ObjectSymbolBase).Text, ref address))
							{
								if (blockPart.ObjectType == GraphicDefition.OBJECT_TYPE.OT_BLOCKIN)
								{
									block.AppendRegisterUsageInRecord(
										blockPart, networkIndex, Utilities.GuidToLong((blockPart as ObjBlockInVarEditor).CompilerRefGuid), (blockShapePart as ObjBlock).BlockName, address);
								}
								else //OT_BLOCKOUT
								{
									block.AppendRegisterUsageInRecord(
										blockPart, networkIndex, Utilities.GuidToLong((blockPart as ObjBlockOutVarEditor).CompilerRefGuid), (blockShapePart as ObjBlock).BlockName, address);
								}
							}
						}
					}
					break;
				case GraphicDefition.OBJECT_TYPE.OT_COMMENT_TEXT:
					// Comment text is recorded as inline usage under the configured inline block
					// alias and the block's InlineBlockIndex. It reads the text from obj itself
					// rather than from value.
					block.AppendInlineRegisterUsageInRecord(
						obj, networkIndex, obj.ID, ProgrammingSettingOption.Instance().InlineBlockAlias, block.InlineBlockIndex, (obj as ObjectTextBase).Text);
					break;
				case GraphicDefition.OBJECT_TYPE.OT_DEVICE:
					break;
				case GraphicDefition.OBJECT_TYPE.OT_DEVICE_RESERVED:
					break;
				default:
					break;
			}
        }

        private bool GetAddress(string strValue, ref string address)
        {
            // Text that is already a valid user-keyed address is taken as-is. Otherwise it is
            // looked up as a variable in local and global scope, which fills address. For example,
            // a resolvable variable name yields its address and true, while an unknown name
            // returns false with address left as it was.
            bool ret = false;
            if (eventObject.OnIsValidUserKeyinVarAddressHandler(strValue))
            {
                address = strValue;
                ret = true;
            }
            else if (eventObject.OnTryGetVarAddressInLocalAndGlobalScopeHandler(strValue, ref address))
            {
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Move to network's next background editor
        /// </summary>
        /// <param name="editor">Object editor</param>
        public void MoveToNetworkNextBgEditor(object editor)
        {
            // Each background editor hands focus to a fixed neighbour: the label goes to the title
            // and the comment goes to the comment. The error list goes to the network label when
            // that label has text, and to the title otherwise.
            NetworkCanvasData network = FindNetworkByIndex(CurrentNetworkIndex) as NetworkCanvasData;
            switch ((editor as GraphicDefition.IObject).ObjectType)
            {
                case GraphicDefition.OBJECT_TYPE.OT_BGLABEL:
                    MoveToCurrentNetworkTitle();
                    break;
                case GraphicDefition.OBJECT_TYPE.OT_COMMENT:
                    MoveToCurrentNetworkComment();
                    break;
                case GraphicDefition.OBJECT_TYPE.OT_ERROR_LIST:
                    if (!string.IsNullOrEmpty((network.FindBackgroundObject(GraphicDefition.OBJECT_TYPE.OT_BGLABEL) as ObjectTextBase).Text))
                    {
                        ShowNetworkLabel(network.ID);
                    }
                    else
                    {
                        MoveToCurrentNetworkTitle();
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Refresh editor content
        /// </summary>
        /// <param name="blockID"></param>
        /// <param name="objType"></param>
        public void RefreshEditorText(long blockID, GraphicDefition.OBJECT_TYPE objType)
        {
            // Only command text triggers a redraw. Other object types, or a block ID not found in
            // the current network, leave the canvas untouched.
            NetworkCanvasData network = FindNetworkByIndex(CurrentNetworkIndex) as NetworkCanvasData;
            if (network == null)
            {
                return;
            }

            if (objType == GraphicDefition.OBJECT_TYPE.OT_COMMAND_TEXT)
            {
                BlockCanvasData block = network.FindBlockByUUID(blockID) as BlockCanvasData;
                if (block != null)
                {
                    ((block.FindBlockPart(GraphicDefition.OBJECT_TYPE.OT_COMMAND_TEXT, GraphicDefition.HIT_TYPE.HT_NOHIT)) as ObjectTextBase).InvalidateVisual();
                }
            }
        }


        /// <summary>
        /// 同步當前Network上Active的Editor的值同步到Editor的Object上
        /// </summary>
        /// <param name="editor"> Active的編輯器 </param>
        /// <param name="network"></param>
        /// <param name="isSyncVariable">變數編輯器是否需要同步為全域變數</param>
        /// <param name="IsFBPou">區分FB的Pou</param>
        /// <returns></returns>
        public bool SyncActiveEditorValueToText(object editor, NetworkCanvasData network = null, bool isSyncVariable = false, bool IsFBPou = false)
        {
            bool bRet = false;

            // When no network is given, a valid CurrentNetworkIndex selects it. Otherwise the
            // editor's own ID is treated as a network ID, and CurrentNetworkIndex is moved to
            // match. For example, with CurrentNetworkIndex at -1, an editor whose ID is a
            // network's ID selects that network and sets the index to its position.
            if (network == null)
            {
                if (CurrentNetworkIndex >= 0 && CurrentNetworkIndex < NetworkCount)
                {
                    network = FindNetworkByIndex(CurrentNetworkIndex) as NetworkCanvasData;
                }
                else
                {
                    network = FindNetworkByUUID((editor as GraphicDefition.IObject).ID) as NetworkCanvasData;
                    CurrentNetworkIndex = FindNetworkIndexByID((editor as GraphicDefition.IObject).ID);
                }
            }

            if (network == null) { return false; }

            GraphicDefition.OBJECT_TYPE objType = (editor as GraphicDefition.IObject).ObjectType;
            switch (objType)
            {
                // Command text hides every active editor before writing back, and it never syncs
                // as a global variable or as an FB POU.
                case GraphicDefition.OBJECT_TYPE.OT_COMMAND_TEXT:
                    eventObject.HideActiveEditors();
                    BlockCanvasData block = network.FindBlockByUUID((editor as ObjCommonEditor).ID) as BlockCanvasData;
                    if (block != null)
                    {
                        bRet = UpdateEditorValue(CurrentNetworkIndex, editor as ObjCommonEditor, block, false, false);
                    }
                    break;
                // Symbol-style editors hide only the comment editor first. If their block is gone,
                // the active editor is hidden as well and false is returned.
                case GraphicDefition.OBJECT_TYPE.OT_NORMALCONTACT:
                case GraphicDefition.OBJECT_TYPE.OT_NORMALCOIL:
                case GraphicDefition.OBJECT_TYPE.OT_NEGATECONTACT:
                case GraphicDefition.OBJECT_TYPE.OT_FBTRIGGERIN:
                case GraphicDefition.OBJECT_TYPE.OT_BLOCKINST:
                case GraphicDefition.OBJECT_TYPE.OT_STEP_COMMNET:
                case GraphicDefition.OBJECT_TYPE.OT_BLOCKIN:
                case GraphicDefition.OBJECT_TYPE.OT_BLOCKOUT:
                    eventObject.HideActiveCmntEditor();
                    block = network.FindBlockByUUID((editor as ObjCommonEditor).ID) as BlockCanvasData;
                    if (block == null)
                    {
                        eventObject.HideActiveEditor();
                    }
                    else
                    {
                        bRet = UpdateEditorValue(CurrentNetworkIndex, editor as ObjCommonEditor, block, isSyncVariable, IsFBPou);
                    }
                    break;
                // Background editors write into the network's background object of the same type.
                // The active editor stays open while a find/replace is in progress, so the replace
                // can continue in place.
                case GraphicDefition.OBJECT_TYPE.OT_BGLABEL:
                case GraphicDefition.OBJECT_TYPE.OT_COMMENT:
                case GraphicDefition.OBJECT_TYPE.OT_ERROR_LIST:
                    GraphicDefition.IObject bgObj = network.FindBackgroundObject((editor as GraphicDefition.IObject).ObjectType);
                    bRet = UpdateEditorValue(editor, bgObj as ObjectTextBase);
                    eventObject.HideActiveCmntEditor();
                    if (!IsFindReplacingContent())
                    {
                        eventObject.HideActiveEditor();
                    }
                    break;
                // For a comment block, the editor ID is the block ID. The comment text part is
                // updated and its inline register usage is rebuilt. When the block or part is
                // missing, the method returns false without changes.
                case GraphicDefition.OBJECT_TYPE.OT_COMMENT_BEGIN:
                    BlockCanvasData cmtBlock = network.FindBlockByUUID((editor as GraphicDefition.IObject).ID) as BlockCanvasData;
                    GraphicDefition.IObject commentObj = cmtBlock?.FindBlockPart(GraphicDefition.OBJECT_TYPE.OT_COMMENT_TEXT, GraphicDefition.HIT_TYPE.HT_NOHIT);
                    if (commentObj != null)
                    {
                        bRet = UpdateEditorValue(editor, commentObj as ObjectTextBase);
                        UpdateRegisterUsageInfo(cmtBlock, commentObj, CurrentNetworkIndex, commentObj.ID, (editor as GraphicDefition.IActiveEditor)?.Text);
                    }
                    break;
                default:
                    break;
            }

            return bRet;
        }

        /// <summary>
        /// Sync online value setting to onlineValue object
        /// </summary>
        /// <param name="networkID">network ID</param>
        /// <param name="objID">object id</param>
        /// <param name="objRect">rectangle</param>
        /// <param name="lastEditValue">last edit value</param>
        /// <returns></returns>
        public bool SyncOnlineValueSettingToOnlineValueObj(long networkID, long objID, Rect objRect, string lastEditValue)
        {
            // Delegates to the network with the given ID, which does the actual write to its
            // online value object.
            return (FindNetworkByUUID(networkID) as NetworkCanvasData).SyncOnlineValueSettingToOnlineValueObj(objID, objRect, lastEditValue);
        }

        /// <summary>
        /// 傳入Block及reference Name，判斷該Block是否存在下一個可編輯的Block Part。
        /// 有則回傳true並帶出下一個Block Part的ID
        /// </summary>
        /// <param name="block"></param>
        /// <param name="referenceName"></param>
        /// <param name="nextObjID"></param>
        /// <returns></returns>
        public bool IsExistBlockdNextEditableBlockPart(BlockBase block, string referenceName, ref long nextObjID)
        {
            // True is also returned when the next editable part is a C-instance edit with no text
            // object; nextObjID is then 0. A block that is not a BlockCanvasData gives false.
            bool isCInstanceNextEdit = false;
            nextObjID = 0;

            var objTxt = (block as BlockCanvasData)?.FindNextEditableBlockPart(referenceName, ref isCInstanceNextEdit, NextEditorDirection.Next) as ObjectTextBase;

            if (objTxt != null || isCInstanceNextEdit)
            {
                nextObjID = objTxt?.ID ?? 0;
                return true;
            }

            return false;
        }

        /// <summary>
        /// 是否存在有文字區
        /// </summary>
        /// <param name="networkID"></param>
        /// <param name="blockID"></param>
        /// <param name="objType"></param>
        /// <param name="p"></param>
        /// <returns></returns>
        public bool TryTriggerTextArea(long networkID, long blockID, GraphicDefition.OBJECT_TYPE objType, Point p)
        {
            // Returns false when the network or block is not found; otherwise the block does the
            // hit test at p for the given object type.
            bool tryTrigger = false;

            BlockCanvasData block = (FindNetworkByUUID(networkID) as NetworkCanvasData)?.FindBlockByUUID(blockID) as BlockCanvasData;
            if (block == null)
            {
                return tryTrigger;
            }

            tryTrigger = block.TryTriggerTextArea(objType, p);

            return tryTrigger;
        }

        /// <summary>
        /// 是否開啟編輯器 : 自己選ObjectType
        /// </summary>
        /// <param name="networkID"></param>
        /// <param name="currBlockID"></param>
        /// <param name="objType"></param>
        /// <returns></returns>
        public bool MoveToBlockEditor(long networkID, long currBlockID, GraphicDefition.OBJECT_TYPE objType = GraphicDefition.OBJECT_TYPE.OT_UNKNOWN)
        {
            // OT_UNKNOWN, the default, means the block's own object type is used to choose which
            // editor to open.
            bool bMovingToNextBlockEditor = false;

            NetworkCanvasData network = FindNetworkByUUID(networkID) as NetworkCanvasData;

            BlockCanvasData currBlock = network.FindBlockByUUID(currBlockID) as BlockCanvasData;
            if (currBlock == null)
            {
                return bMovingToNextBlockEditor;
            }

            GraphicDefition.OBJECT_TYPE finalObjType = objType == GraphicDefition.OBJECT_TYPE.OT_UNKNOWN ? currBlock.ObjectType : objType;

            bMovingToNextBlockEditor = network.TriggerEditingEditor(currBlock, finalObjType);

            return bMovingToNextBlockEditor;
        }

        /// <summary>
        /// 是否在 Boolean 右邊
        /// </summary>
        /// <param name="networkID"></param>
        /// <param name="blockID"></param>
        /// <returns></returns>
        public bool IsOnTransitionOutput(long networkID, long blockID)
        {
            // False when either the network or the block cannot be found; otherwise the network
            // decides whether the block sits on a transition output.
            bool isOnBooleanOutput = false;
            NetworkCanvasData network = FindNetworkByUUID(networkID) as NetworkCanvasData;
            if (network != null)
            {
                BlockCanvasData currBlock = network.FindBlockByUUID(blockID) as BlockCanvasData;
                if (currBlock != null)
                {
                    isOnBooleanOutput = network.IsTransitionOutput(currBlock);
                }
            }

            return isOnBooleanOutput;
        }

        /// <summary>
        /// Move to Next Block Editor
        /// </summary>
        /// <param name="network"></param>
        /// <param name="currBlockID"></param>
        /// <param name="referenceName"></param>
        /// <param name="isMoveToNext"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public bool MoveToNextBlockEditor(NetworkCanvasData network, long currBlockID, string referenceName, bool isMoveToNext = true, NextEditorDirection direction = NextEditorDirection.Next)
        {
            // Works in two phases. The first phase chooses the block to search: for blocks with
            // parameter parts it looks inside the block and steps to a neighbour only when nothing
            // is left, and for other blocks it steps to the neighbour when isMoveToNext is set.
            // The second phase looks for the editable part after referenceName in that block and
            // opens the editor on it.
            bool bMovingToNextBlockEditor = false;

            BlockCanvasData block = network?.FindBlockByUUID(currBlockID) as BlockCanvasData;
            if (block == null)
            {
                return bMovingToNextBlockEditor;
            }

            ObjectTextBase nextEditorTxt = null;
            bool isCInstanceNextEdit = false;
            // Filled only when the target part is a block input or output with a parameter whose
            // name matches the part's ReferenceName; otherwise it stays null.
            List<string> acceptAddrList = null;
            // Api
            if (block.ObjectType == GraphicDefition.OBJECT_TYPE.OT_API ||
                block.ObjectType == GraphicDefition.OBJECT_TYPE.OT_FB ||
                block.ObjectType == GraphicDefition.OBJECT_TYPE.OT_FUNCTION ||
                block.ObjectType == GraphicDefition.OBJECT_TYPE.OT_COMMAND ||
                block.ObjectType == GraphicDefition.OBJECT_TYPE.OT_CINSTANCE)
            {
                // isCInstanceNextEdit is set by the block when the next edit position is a
                // C-instance one. That case counts as a found part even when no text object comes
                // back.
                nextEditorTxt = block.FindNextEditableBlockPart(referenceName, ref isCInstanceNextEdit, direction) as ObjectTextBase;
                if (nextEditorTxt == null && !isCInstanceNextEdit)
                {
                    BlockCanvasData nextBlock = null;
                    if (direction == NextEditorDirection.Next)
                    {
                        nextBlock = network.FindNextBlockByUUID(block.ID) as BlockCanvasData;
                        if (nextBlock == null)
                        {
                            return bMovingToNextBlockEditor;
                        }

                        // An FB whose instance editor is a C-instance is passed over once, and the
                        // block after it is taken. A second such FB in a row is not skipped again.
                        if (nextBlock.ObjectType == GraphicDefition.OBJECT_TYPE.OT_FB)
                        {
                            ObjBlockInstEditor instEditor = nextBlock.FindBlockPart(GraphicDefition.OBJECT_TYPE.OT_BLOCKINST, GraphicDefition.HIT_TYPE.HT_NOHIT) as ObjBlockInstEditor;
                            if (IsCInstanceEditor(instEditor))
                            {
                                nextBlock = network.FindNextBlockByUUID(nextBlock.ID) as BlockCanvasData;
                            }
                        }
                    }
                    else if (direction == NextEditorDirection.Previous)
                    {
                        // Mirrors the Next case, walking backwards and passing over one C-instance
                        // FB in the same way.
                        nextBlock = network.FindPreviousBlockByUUID(block.ID) as BlockCanvasData;
                        if (nextBlock == null)
                        {
                            return bMovingToNextBlockEditor;
                        }

                        if (nextBlock.ObjectType == GraphicDefition.OBJECT_TYPE.OT_FB)
                        {
                            ObjBlockInstEditor instEditor = nextBlock.FindBlockPart(GraphicDefition.OBJECT_TYPE.OT_BLOCKINST, GraphicDefition.HIT_TYPE.HT_NOHIT) as ObjBlockInstEditor;
                            if (IsCInstanceEditor(instEditor))
                            {
                                nextBlock = network.FindPreviousBlockByUUID(nextBlock.ID) as BlockCanvasData;
                            }
                        }
                    }

                    if (nextBlock == null)
                    {
                        return bMovingToNextBlockEditor;
                    }

                    // A transition output block ends navigation here, so the editor never enters
                    // it from a neighbour.
                    if (network.IsTransitionOutput(nextBlock))
                    {
                        return bMovingToNextBlockEditor;
                    }

                    // The private overload restarts the search on the neighbour with an empty
                    // referenceName. Its result is returned directly, so the second phase below
                    // does not run for this path.
                    bMovingToNextBlockEditor = MoveToNextBlockEditor(network, nextBlock, direction);
                    return bMovingToNextBlockEditor;
                }

                // Landing on a C-instance instance editor jumps straight to the adjacent block. If
                // that jump fails, control falls through to the second phase with the same block
                // and referenceName.
                if (IsCInstanceEditor(nextEditorTxt))
                {
                    bMovingToNextBlockEditor = MoveToNextBlockEditorFromCInstance(network, block, direction);
                    if (bMovingToNextBlockEditor)
                        return bMovingToNextBlockEditor;
                }
            }

            else if (isMoveToNext) //! Guard
            {
                // Blocks without parameter parts step to their neighbour right away, with the same
                // single skip over a C-instance FB as above.
                if (direction == NextEditorDirection.Next)
                {
                    block = network.FindNextBlockByUUID(currBlockID) as BlockCanvasData;
                    if (block == null)
                    {
                        return bMovingToNextBlockEditor;
                    }

                    if (block.ObjectType == GraphicDefition.OBJECT_TYPE.OT_FB)
                    {
                        ObjBlockInstEditor instEditor = block.FindBlockPart(GraphicDefition.OBJECT_TYPE.OT_BLOCKINST, GraphicDefition.HIT_TYPE.HT_NOHIT) as ObjBlockInstEditor;
                        if (IsCInstanceEditor(instEditor))
                        {
                            block = network.FindNextBlockByUUID(block.ID) as BlockCanvasData;
                        }
                    }
                }
                else if (direction == NextEditorDirection.Previous)
                {
                    block = network.FindPreviousBlockByUUID(currBlockID) as BlockCanvasData;
                    if (block == null)
                    {
                        return bMovingToNextBlockEditor;
                    }

                    if (block.ObjectType == GraphicDefition.OBJECT_TYPE.OT_FB)
                    {
                        ObjBlockInstEditor instEditor = block.FindBlockPart(GraphicDefition.OBJECT_TYPE.OT_BLOCKINST, GraphicDefition.HIT_TYPE.HT_NOHIT) as ObjBlockInstEditor;
                        if (IsCInstanceEditor(instEditor))
                        {
                            block = network.FindPreviousBlockByUUID(block.ID) as BlockCanvasData;
                        }
                    }
                }

                if (block == null)
                {
                    return bMovingToNextBlockEditor;
                }

                if (network.IsTransitionOutput(block))
                {
                    return bMovingToNextBlockEditor;
                }

                // For FB, function and C-instance neighbours, referenceName is reset to the
                // unknown marker. The second phase below then searches that block from this
                // marker.
                if (block.ObjectType == GraphicDefition.OBJECT_TYPE.OT_FB ||
                    block.ObjectType == GraphicDefition.OBJECT_TYPE.OT_FUNCTION ||
                    block.ObjectType == GraphicDefition.OBJECT_TYPE.OT_CINSTANCE)
                {
                    referenceName = GraphicProgCommon.UNKNOWN_STR;
                }

                // This recursive result is not returned. Control continues into the second phase
                // with block now being the neighbour, and that phase may overwrite the result.
                bMovingToNextBlockEditor = MoveToNextBlockEditor(network, block, direction);
            }

            if (block == null)
            {
                return bMovingToNextBlockEditor;
            }

            //! Is transition output
            if (network.IsTransitionOutput(block))
            {
                return bMovingToNextBlockEditor;
            }

            // The second phase: look up the part after referenceName in the chosen block, in the
            // given direction.
            nextEditorTxt = block.FindNextEditableBlockPart(referenceName, ref isCInstanceNextEdit, direction) as ObjectTextBase;
            if (IsCInstanceEditor(nextEditorTxt))
            {
                bMovingToNextBlockEditor = MoveToNextBlockEditorFromCInstance(network, block, direction);
            }
            else if (nextEditorTxt != null) //! Guard 
            {
                //! 搜尋 address list
                object compilerGuid = null;
                // Block inputs and outputs need the block shape to read their parameter
                // definitions. If it is missing, the method returns false before any editor is
                // shown.
                ObjBlock objBlock = block.FindBlockPart(block.ObjectType, GraphicDefition.HIT_TYPE.HT_NOHIT) as ObjBlock;
                List<BlockParameter> parameters = null;
                if (nextEditorTxt.ObjectType == GraphicDefition.OBJECT_TYPE.OT_BLOCKIN)
                {
                    if (objBlock == null)
                    {
                        return false;
                    }
                    compilerGuid = (nextEditorTxt as ObjBlockInVarEditor).CompilerRefGuid;
                    parameters = objBlock.GetInputBlockParameters();
                }
                else if (nextEditorTxt.ObjectType == GraphicDefition.OBJECT_TYPE.OT_BLOCKOUT)
                {
                    if (objBlock == null)
                    {
                        return false;
                    }
                    compilerGuid = (nextEditorTxt as ObjBlockOutVarEditor).CompilerRefGuid;
                    parameters = objBlock.GetOutputBlockParameters();
                }

                //! Get text with mode(symbol, symbol.symbol, devicecomment)
                string strText = block.GetBlockTextWithMode(nextEditorTxt.ObjectType, compilerGuid, OnGetSymbolModeHandler());

                // The first parameter whose Name equals the part's ReferenceName supplies the
                // accepted address list; later duplicates are ignored.
                if (parameters != null)
                {
                    foreach (BlockParameter parameter in parameters)
                    {
                        if (parameter.Name == nextEditorTxt.ReferenceName)
                        {
                            acceptAddrList = parameter.AcceptAddressList;
                            break;
                        }
                    }
                }

                //! Refresh canvas
                Rect activeShapeRect = (block.FindBlockShapePart() as GraphicDefition.IBoundary).HighlightArea;
                // The block shape's highlight area is pushed first, so the active shape moves to
                // the block before the editor opens on its part.
                eventObject.OnUpdateActiveShapeHandler(network.ID, block.ID, block.ObjectType, activeShapeRect, string.Empty);

                // The editor is placed over the part's own bounds, keeps its text alignment, and
                // starts with the block text rendered in the current symbol mode.
                NetworkCanvasData.ActiveEditorParameter editor = new NetworkCanvasData.ActiveEditorParameter()
                {
                    ObjID = nextEditorTxt.ID,
                    ObjType = nextEditorTxt.ObjectType,
                    Text = strText,
                    ReferenceName = nextEditorTxt.ReferenceName,
                    EdtArea = new Rect(nextEditorTxt.X, nextEditorTxt.Y, nextEditorTxt.Width, nextEditorTxt.Height),
                    TextVAlignment = nextEditorTxt.VerticalAlignment,
                    TextHAlignment = nextEditorTxt.HorizontalAlignment,
                    AcceptVarTypeList = nextEditorTxt.AcceptVarTypeList,
                    AcceptAddressList = acceptAddrList,
                    IsVarOrAddrInSymbolEditor = NetworkCanvasData.GetIsVarOrAddrInSymbolEditor(nextEditorTxt)
                };

                eventObject.OnUpdateActiveEditorHandler(network.ID, editor);
                bMovingToNextBlockEditor = true;
            }
            else if (block != null)
            {
                // When the block yields no editable part, the search is retried on the same block
                // with an empty referenceName and isMoveToNext set, so the neighbour step of the
                // first phase runs for blocks without parameter parts.
                bMovingToNextBlockEditor = MoveToNextBlockEditor(network, block.ID, string.Empty, true, direction);
            }

            return bMovingToNextBlockEditor;
        }

        private bool IsCInstanceEditor(ObjectTextBase txt)
        {
            // Only an ObjBlockInstEditor whose IsInstanceDecalreExist is false counts; null and
            // every other text type give false.
            bool isCInstance = false;
            if (txt != null && txt is ObjBlockInstEditor && !(txt as ObjBlockInstEditor).IsInstanceDecalreExist)
            {
                isCInstance = true;
            }

            return isCInstance;
        }

        /// <summary>
        /// 在 Network 往下一個 Block 移動
        /// </summary>
        /// <param name="network"> 網路 </param>
        /// <param name="block"> 前一個Block </param>
        /// <param name="direction"> 移動方向 </param>
        /// <returns> 是否成功移動到下一個 Block </returns>
        private bool MoveToNextBlockEditor(NetworkCanvasData network, BlockCanvasData block, NextEditorDirection direction)
        {
            bool isSuccessfulMove = false;

            if (block != null)
            {
                // Blocks with parameter parts continue in the requested direction with
                // isMoveToNext set. Any other block is searched only within itself, always in the
                // Next direction, because isMoveToNext is false.
                if (block.ObjectType == GraphicDefition.OBJECT_TYPE.OT_API ||
                    block.ObjectType == GraphicDefition.OBJECT_TYPE.OT_FB ||
                    block.ObjectType == GraphicDefition.OBJECT_TYPE.OT_FUNCTION ||
                    block.ObjectType == GraphicDefition.OBJECT_TYPE.OT_COMMAND ||
                    block.ObjectType == GraphicDefition.OBJECT_TYPE.OT_CINSTANCE)
                {
                    isSuccessfulMove = MoveToNextBlockEditor(network, block.ID, string.Empty, true, direction);
                }
                else
                {
                    isSuccessfulMove = MoveToNextBlockEditor(network, block.ID, string.Empty, false, NextEditorDirection.Next);
                }
            }

            return isSuccessfulMove;
        }

        /// <summary>
        /// 在 Network 往 C_Instance 之後的下一個 Block 移動
        /// </summary>
        /// <param name="network"></param>
        /// <param name="block"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        private bool MoveToNextBlockEditorFromCInstance(NetworkCanvasData network, BlockCanvasData block, NextEditorDirection direction)
        {
            // Any direction other than Next is treated as Previous. A null neighbour makes the
            // overload return false.
            if (direction == NextEditorDirection.Next)
            {
                block = network.FindNextBlockByUUID(block.ID) as BlockCanvasData;
            }
            else
            {
                block = network.FindPreviousBlockByUUID(block.ID) as BlockCanvasData;
            }

            return MoveToNextBlockEditor(network, block, direction);
        }

        /// <summary>
        /// Move to current network's first block
        /// </summary>
        /// <returns></returns>
        public bool MoveToCurrentNetworkFirstBlockEditor(ref bool isFocusOnNetwork)
        {
            bool bMovingToFirstBlockEditor = false;
            INetwork network = FindNetworkByIndex(CurrentNetworkIndex);
            if (network != null)
            {
                NetworkCanvasData networkobj = network as NetworkCanvasData;
                // An empty or folded network cannot take a block editor, so focus is handed to the
                // network itself and false is returned. On success, isFocusOnNetwork is left as
                // the caller passed it.
                if (networkobj.BlockObjs().Count == 0 || networkobj.IsFoldingIn())
                {
                    isFocusOnNetwork = true;
                    bMovingToFirstBlockEditor = false;
                }
                else
                {
                    // The first block's editor is opened using the block's own object type.
                    BlockCanvasData block = networkobj.FindFirstBlock() as BlockCanvasData;
                    networkobj.TriggerEditingEditor(block, block.ObjectType);
                    bMovingToFirstBlockEditor = true;
                }
            }
            return bMovingToFirstBlockEditor;
        }

        /// <summary>
        ///  Move to Next Network's first Block
        /// </summary>
        /// <param name="network"></param>
        /// <param name="isFocusOnNetwork"></param>
        /// <returns></returns>
        public bool MoveToNextNetworkFirstBlock(NetworkCanvasData network, ref bool isFocusOnNetwork)
        {
            bool bMovingToFirstBlockEditor = false;
            // When there is no next network, false is returned and isFocusOnNetwork is left
            // untouched.
            INetwork nextNetwork = FindNextNetworkByUUID(network.ID);
            if (nextNetwork != null)
            {
                NetworkCanvasData networkobj = nextNetwork as NetworkCanvasData;
                // An empty next network is operated on through its first background object and
                // focus goes to the network. Otherwise its first block gets focus through
                // OnFocusOnBlock rather than by opening an editor directly.
                if (networkobj.BlockObjs().Count == 0)
                {
                    eventObject.NetworkOperations(networkobj.BackgroundObjs(false)[0], true, false);
                    isFocusOnNetwork = true;
                    bMovingToFirstBlockEditor = false;
                }
                else
                {
                    BlockCanvasData block = networkobj.FindFirstBlock() as BlockCanvasData;
                    networkobj.OnFocusOnBlock(block, false);
                    bMovingToFirstBlockEditor = true;
                }
            }
            return bMovingToFirstBlockEditor;
        }
    }
}
