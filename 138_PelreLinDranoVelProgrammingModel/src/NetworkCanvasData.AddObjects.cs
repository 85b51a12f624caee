/*
 * Adds blocks (inline, API, function-block, command, series switch, coil, transition output,
 * trigger, jump) to a network canvas and exposes the network's block and background lists. The
 * overloads that take a BlockInfo and optional hit id and hit type are the low-level path. They
 * default the target to the last entry of Blocks and describe the insertion in a
 * CreateBlockParameter. That parameter goes to eventObject.AddBlockUseUndoRedoHandler, with
 * InsertBlock or InsertInlineBlock as the fallback. The overloads taking ref parentBlock act
 * relative to currBlock. They either force-insert through the low-level path, or create a detached
 * block and insert it once IsValidBlockInsertion accepts it. Several of them then mark the block
 * invalid when a tool or definition lookup fails.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Drawing;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Core;
using dev = DevExpress.Xpf.Core;
using PelreLin.DranoVel.UIFramework;
using System.Windows.Media.Effects;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Tag;
using System.Windows.Documents;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.Pattern;

namespace PelreLin.DranoVel.Programming.Model
{
    public partial class NetworkCanvasData : IGraphicLangAddressUsages, INetwork, IBoundary, IMonitorEventObject, INumberOfDecimalPlaceEventObject
    {
        #region Add Objects
        /// <summary>
        /// Creates an ST inline block. A currHitBlockid of 0 means "hit the last block": if Blocks
        /// holds IDs 5 then 9, hitBlockId becomes 9. With Blocks empty, hitBlockId stays 0 and a
        /// null currBlock goes to GetHitType.
        /// </summary>
        public BlockBase AddInlineBlock(BlockInfo api, System.Guid blockID = new Guid(), Int64 currHitBlockid = 0, HIT_TYPE currhitType = HIT_TYPE.HT_NULL)
        {
            // The `as` cast gives null when the last element is not a BlockBase, and the hit id
            // then falls back to 0.
            BlockBase currBlock = (Blocks.Count > 0) ? Blocks[Blocks.Count - 1] as BlockBase : null;

            Int64 hitBlockId = currHitBlockid;
            if (hitBlockId == 0)
                hitBlockId = currBlock == null ? 0 : currBlock.ID;

            // HT_NULL means the caller gave no hit type, so one is derived from the target block
            // for an ID_ADD insertion.
            var ht = currhitType;
            if (ht == HIT_TYPE.HT_NULL)
                ht = GetHitType(currBlock, INSERT_DIRECTION.ID_ADD);
            // Describes the whole insertion so the undo/redo handler can perform it without
            // calling back into this method.
            var insertBlockParameter = new CreateBlockParameter
            {
                AddObjType = OBJECT_TYPE.OT_INLINE_BLOCK,
                networkID = ID,
                Api = api,
                CurrHitObjID = hitBlockId,
                CurrHitType = ht,
                InstructionType = INSTRUCTION_TYPE.INSTR_INLINE_BLOCK,
                InlineBlockType = INLINE_BLOCK_TYPE.ST,
                BlockGUID = blockID
            };

            BlockBase NewBlock = null;
            // Direct insertion happens only with no event object, or when the handler returns null
            // and sets IsUndoRedoNotRun. A null result without that flag is returned to the caller
            // unchanged.
            if (eventObject != null)
            {
                NewBlock = eventObject.AddBlockUseUndoRedoHandler(insertBlockParameter);

                // ht is passed by ref, so InsertInlineBlock may adjust the local hit type; the
                // caller's value is not affected.
                if (NewBlock == null && insertBlockParameter.IsUndoRedoNotRun)
                    NewBlock = InsertInlineBlock(api, hitBlockId, ref ht, INLINE_BLOCK_TYPE.ST, blockID: blockID);
            }
            else
            {
                NewBlock = InsertInlineBlock(api, hitBlockId, ref ht, INLINE_BLOCK_TYPE.ST, blockID: blockID);
            }
            return NewBlock;
        }

        /// <summary>
        /// Add API Block to this network object.
        /// Add to the last block that has not be inserted. If this network has no block, add BlockBase to root.
        /// </summary>
        /// <param name="api"></param>
        /// <returns></returns>
        public BlockBase AddAPIBlock(BlockInfo api/*not fb_block*/, System.Guid blockID = new Guid(), Int64 currHitBlockid = 0, HIT_TYPE currhitType = HIT_TYPE.HT_NULL)
        {
            // Same targeting rule as the inline overload: an id of 0 picks the last block in
            // Blocks, or 0 when the list is empty.
            BlockBase currBlock = (Blocks.Count > 0) ? Blocks[Blocks.Count - 1] as BlockBase : null;

            Int64 hitBlockId = currHitBlockid;
            if (hitBlockId == 0)
                hitBlockId = currBlock == null ? 0 : currBlock.ID;

            var ht = currhitType;
            if (ht == HIT_TYPE.HT_NULL)
                ht = GetHitType(currBlock, INSERT_DIRECTION.ID_ADD);
            // IsCalcuateCanvas is set to false here, while the inline overload leaves it at its
            // default.
            var insertBlockParameter = new CreateBlockParameter
            {
                AddObjType = OBJECT_TYPE.OT_API_BLOCK,
                networkID = ID,
                Api = api,
                CurrHitObjID = hitBlockId,
                CurrHitType = ht,
                InstructionType = INSTRUCTION_TYPE.INSTR_API_BLOCK,
                IsCalcuateCanvas = false,
                BlockGUID = blockID
            };

            BlockBase NewBlock = null;
            // Prefers the undo/redo handler and falls back to direct InsertBlock with
            // INSTR_API_BLOCK under the same null-plus-flag condition as the inline overload.
            if (eventObject != null)
            {
                NewBlock = eventObject.AddBlockUseUndoRedoHandler(insertBlockParameter);

                if (NewBlock == null && insertBlockParameter.IsUndoRedoNotRun)
                    NewBlock = InsertBlock(api, hitBlockId, ref ht, INSTRUCTION_TYPE.INSTR_API_BLOCK, blockID: blockID);
            }
            else
            {
                NewBlock = InsertBlock(api, hitBlockId, ref ht, INSTRUCTION_TYPE.INSTR_API_BLOCK, blockID: blockID);
            }
            return NewBlock;
        }

        /// <summary>
        /// Add FB Block to this network object.
        /// </summary>
        /// <param name="api"></param>
        /// <returns></returns>
        public BlockBase AddFBBlock(BlockInfo api, System.Guid blockID = new Guid(), Int64 currHitBlockid = 0, HIT_TYPE currhitType = HIT_TYPE.HT_NULL, List<BlockParameter> inputs = null, List<BlockParameter> outputs = null)
        {
            // Classifies the api as a function block, function, method or plain command, and
            // builds the insertion from that. Parameter lists supplied by the caller are kept
            // unless a library lookup replaces them.
            BlockBase currBlock = (Blocks.Count > 0) ? Blocks[Blocks.Count - 1] as BlockBase : null;
            Int64 hitBlockId = currHitBlockid;

            if (hitBlockId == 0)
                hitBlockId = currBlock == null ? 0 : currBlock.ID;

            var ht = currhitType;
            if (ht == HIT_TYPE.HT_NULL)
                ht = GetHitType(currBlock, INSERT_DIRECTION.ID_ADD);

            // A name known as an FB POU, or any non-empty VarName, counts as an existing function
            // block. This line uses eventObject before the null check further down.
            bool isFbExist = eventObject.OnTryGetFbPouByNameHandler(api.Name) || !string.IsNullOrEmpty(api.VarName);
            bool isFunctionExisted = false;
            bool isMethodExisted = false;

            if (!isFbExist)
            {
                // The function lookup and the method lookup run only when the api is not already
                // classed as a function block. The method lookup needs a non-null OwnerName.
                isFunctionExisted = eventObject.OnTryGetFunctionPouByNameHandler(api.Name);
                if (!isFunctionExisted && api.OwnerName != null)
                {
                    // Check if Method.
                    var apiName = api.Name;
                    var apiOwnerName = api.OwnerName;

                    // Unqualified method names are prefixed with the owner: Name "Reset" with
                    // OwnerName "Motor1" is looked up as "Motor1.Reset". That case also clears
                    // IsInstanceDecalreExist.
                    if (!apiName.Contains("."))
                    {
                        apiName = apiOwnerName + "." + apiName;
                        api.IsInstanceDecalreExist = false;
                    }
                    bool isOutterMethod = false;
                    // inputs and outputs are passed by ref, so a successful method lookup can
                    // replace the caller-supplied parameter lists.
                    isMethodExisted = eventObject.OnTryGetFbMethodParametersByNameHandler(apiName, ref inputs, ref outputs, out isOutterMethod);
                }
            }

            string libraryInfo;
            // For a function block inside a library item, the FB's parameters are fetched with
            // that libraryInfo. The api's current values are copied into them by SyncBlockInfo,
            // and the fetched lists then replace inputs and outputs.
            if (isFbExist && ProjectEventObject != null && ProjectEventObject.IsLibraryItem(out libraryInfo, false))
            {
                bool isFromLibrary;
                List<BlockParameter> functionBlockInputList = new List<BlockParameter>();
                List<BlockParameter> functionBlockOutputList = new List<BlockParameter>();
                eventObject.OnTryGetFbPouParametersByNameHandler(api.Name, ref functionBlockInputList, ref functionBlockOutputList, out isFromLibrary, libraryInfo);
                SyncBlockInfo(api, ref functionBlockInputList, ref functionBlockOutputList);

                //設定fb,function block library name。
                api.LibraryInfo = libraryInfo;
                // From here on, the library's lists are used both for the insertion parameter and
                // for the direct-insert fallback.
                inputs = functionBlockInputList;
                outputs = functionBlockOutputList;
            }
            var insertBlockParameter = new CreateBlockParameter
            {
                AddObjType = OBJECT_TYPE.OT_FB_BLOCK,
                networkID = ID,
                Api = api,
                CurrHitObjID = hitBlockId,
                CurrHitType = ht,
                InstructionType = INSTRUCTION_TYPE.INSTR_FUNCTION_BLOCK,
                IsCalcuateCanvas = false,
                BlockGUID = blockID,
                Inputs = inputs,
                Outputs = outputs,
                IsFBExist = isFbExist
            };

            // When no lists were supplied or found, the insertion falls back to the api's own
            // variable lists.
            if (insertBlockParameter.Inputs == null)
                insertBlockParameter.Inputs = api.InputVariableList;

            if (insertBlockParameter.Outputs == null)
                insertBlockParameter.Outputs = api.OutputVariableList;


            // Overrides the initial FB type by classification. A function becomes
            // OT_FUNCTION_BLOCK with INSTR_FUNCTION. A method gets the same only when VarName is
            // set and is not UNKNOWN_STR; otherwise it keeps the FB values. Anything not found
            // becomes a command block.
            if (isFbExist)
            {
                insertBlockParameter.AddObjType = OBJECT_TYPE.OT_FB_BLOCK;
                insertBlockParameter.InstructionType = INSTRUCTION_TYPE.INSTR_FUNCTION_BLOCK;
            }
            else if (isFunctionExisted)
            {
                insertBlockParameter.AddObjType = OBJECT_TYPE.OT_FUNCTION_BLOCK;
                insertBlockParameter.InstructionType = INSTRUCTION_TYPE.INSTR_FUNCTION;
            }
            else if (isMethodExisted)
            {
                if (!string.IsNullOrEmpty(api.VarName) && api.VarName != GraphicProgCommon.UNKNOWN_STR)
                {
                    insertBlockParameter.AddObjType = OBJECT_TYPE.OT_FUNCTION_BLOCK;
                    insertBlockParameter.InstructionType = INSTRUCTION_TYPE.INSTR_FUNCTION;
                }
            }
            else
            {
                insertBlockParameter.AddObjType = OBJECT_TYPE.OT_COMMAND_BLOCK;
                insertBlockParameter.InstructionType = INSTRUCTION_TYPE.INSTR_COMMAND_BLOCK;
            }

            BlockBase NewBlock = null;
            // The direct-insert fallback repeats the classification with INSTR_FUNCTION_BLOCK,
            // INSTR_FUNCTION or INSTR_COMMAND_BLOCK. Any found method maps to INSTR_FUNCTION here
            // whatever its VarName.
            if (eventObject != null)
            {
                NewBlock = eventObject.AddBlockUseUndoRedoHandler(insertBlockParameter);

                // This if has no braces; the whole if/else-if/else chain below is its body.
                if (NewBlock == null && insertBlockParameter.IsUndoRedoNotRun)
                    if (isFbExist)
                    {
                        NewBlock = InsertBlock(api, hitBlockId, ref ht, INSTRUCTION_TYPE.INSTR_FUNCTION_BLOCK, blockID: blockID, inputs: inputs, outputs: outputs);
                    }
                    else if (isFunctionExisted || isMethodExisted)
                    {
                        NewBlock = InsertBlock(api, hitBlockId, ref ht, INSTRUCTION_TYPE.INSTR_FUNCTION, blockID: blockID, inputs: inputs, outputs: outputs);
                    }
                    else
                    {
                        NewBlock = InsertBlock(api, hitBlockId, ref ht, INSTRUCTION_TYPE.INSTR_COMMAND_BLOCK, blockID: blockID, inputs: inputs, outputs: outputs);
                    }
            }
            else
            {
                if (isFbExist)
                {
                    NewBlock = InsertBlock(api, hitBlockId, ref ht, INSTRUCTION_TYPE.INSTR_FUNCTION_BLOCK, blockID: blockID, inputs: inputs, outputs: outputs);
                }
                else if (isFunctionExisted || isMethodExisted)
                {
                    NewBlock = InsertBlock(api, hitBlockId, ref ht, INSTRUCTION_TYPE.INSTR_FUNCTION, blockID: blockID, inputs: inputs, outputs: outputs);

                }
                else
                {
                    NewBlock = InsertBlock(api, hitBlockId, ref ht, INSTRUCTION_TYPE.INSTR_COMMAND_BLOCK, blockID: blockID, inputs: inputs, outputs: outputs);
                }
            }
            return NewBlock;
        }

        public BlockBase AddLogicCommandBlock(BlockInfo api, System.Guid blockID = new Guid(), Int64 currHitBlockid = 0, HIT_TYPE currhitType = HIT_TYPE.HT_NULL)
        {
            // Same last-block targeting and hit-type defaulting as the other low-level add
            // methods. The block is always typed as a command block.
            BlockBase currBlock = (Blocks.Count > 0) ? Blocks[Blocks.Count - 1] as BlockBase : null;

            Int64 hitBlockId = currHitBlockid;
            if (hitBlockId == 0)
                hitBlockId = currBlock == null ? 0 : currBlock.ID;

            var ht = currhitType;
            if (ht == HIT_TYPE.HT_NULL)
                ht = GetHitType(currBlock, INSERT_DIRECTION.ID_ADD);

            var insertBlockParameter = new CreateBlockParameter
            {
                AddObjType = OBJECT_TYPE.OT_COMMAND_BLOCK,
                networkID = ID,
                Api = api,
                CurrHitObjID = hitBlockId,
                CurrHitType = ht,
                InstructionType = INSTRUCTION_TYPE.INSTR_COMMAND_BLOCK,
                IsCalcuateCanvas = false,
                BlockGUID = blockID
            };

            BlockBase NewBlock = null;
            // Uses the undo/redo handler when an event object exists, with the direct InsertBlock
            // fallback under the usual null-plus-IsUndoRedoNotRun condition.
            if (eventObject != null)
            {
                NewBlock = eventObject.AddBlockUseUndoRedoHandler(insertBlockParameter);

                if (NewBlock == null && insertBlockParameter.IsUndoRedoNotRun)
                    NewBlock = InsertBlock(api, hitBlockId, ref ht, INSTRUCTION_TYPE.INSTR_COMMAND_BLOCK, blockID: blockID);
            }
            else
            {
                NewBlock = InsertBlock(api, hitBlockId, ref ht, INSTRUCTION_TYPE.INSTR_COMMAND_BLOCK, blockID: blockID);
            }
            return NewBlock;
        }

        #endregion


        public void ShowComment(string value = "???") { }
        public void EnableNetwork() { }
        public void DisableNetwork() { }

        public void AddLabel(string value) { }
        /// <summary>
        /// A null currBlock appends through the low-level overload. isForceInsert also goes through
        /// that path, but targets currBlock and its hit type. Otherwise a detached switch is
        /// created and inserted only if IsValidBlockInsertion allows it. currBlock must be a
        /// BlockCanvasData, because its ObjectType is read through an as-cast.
        /// </summary>
        public BlockBase AddSeriesSwitch(ref BlockBase parentBlock, BlockBase currBlock,
            INSERT_DIRECTION direction, CONTACT_TYPE switchType,
            string value = "???", Guid blockID = new Guid(), bool isForceInsert = false)
        {
            BlockBase newBlock = null;
            if (currBlock == null)
            {
                newBlock = AddSeriesSwitch(switchType, value, blockID);
            }
            else
            {
                // The hit type comes from currBlock's object type and the requested direction. It
                // is the same value that is later passed to the validity check.
                var type = Utilities.GetHitType((currBlock as BlockCanvasData).ObjectType, direction);

                if (isForceInsert)
                {
                    newBlock = AddSeriesSwitch(switchType, value, blockID, currBlock.ID, type);
                    // After a forced insert, the caller's parentBlock becomes the new block's
                    // parent, or null when nothing was created.
                    parentBlock = newBlock != null ? newBlock.Parent : null;
                }
                else
                {
                    // When the validity check fails, the created switch is still returned but is
                    // not in the network, and parentBlock is left unchanged.
                    newBlock = CreateSeriesSwitch(switchType, value, blockID);

                    if (eventObject.IsValidBlockInsertion(this, currBlock, Utilities.GetHitType((currBlock as BlockCanvasData).ObjectType, direction),
                                                           (newBlock as BlockCanvasData).ObjectType, false))
                        parentBlock = InsertBlock(parentBlock, currBlock, direction, newBlock);
                }
            }
            return newBlock;
        }

        /// <summary>
        /// Add coil that connects to this network object.
        /// </summary>
        /// <param name="parentBlock"></param>
        /// <param name="currBlock"></param>
        /// <param name="direction"></param>
        /// <param name="coilType"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public BlockBase AddCoil(ref BlockBase parentBlock, BlockBase currBlock,
            INSERT_DIRECTION direction, COIL_TYPE coilType,
            string value = "???", Guid blockID = new Guid(), bool isForceInsert = false)
        {
            BlockBase newBlock = null;
            if (currBlock == null)
            {
                newBlock = AddCoil(coilType, value, blockID);
            }
            else
            {
                if (isForceInsert)
                {
                    var type = Utilities.GetHitType((currBlock as BlockCanvasData).ObjectType, direction);

                    newBlock = AddCoil(coilType, value, blockID, currBlock.ID, type);
                    parentBlock = newBlock != null ? newBlock.Parent : null;
                }
                else
                {
                    // Only CT_OUT_TRANSITION coils are created with the third argument set to
                    // true. Every other coil type passes false.
                    if (coilType == COIL_TYPE.CT_OUT_TRANSITION)
                        newBlock = CreateCoil(coilType, value, true, blockID);
                    else
                        newBlock = CreateCoil(coilType, value, false, blockID);

                    // InsertBlock returns the parent that now holds the new coil, and that value
                    // replaces the caller's parentBlock.
                    parentBlock = InsertBlock(parentBlock, currBlock, direction, newBlock);
                }
            }
            return newBlock;
        }

        /// <summary>
        /// Add transition output that connects to this network object.
        /// </summary>
        /// <param name="parentBlock"></param>
        /// <param name="currBlock"></param>
        /// <param name="direction"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public BlockBase AddTransitionOutput(ref BlockBase parentBlock, BlockBase currBlock,
         INSERT_DIRECTION direction,
         string value = "???", Guid blockID = new Guid(), bool isForceInsert = false)
        {
            BlockBase newBlock = null;
            if (currBlock == null)
            {
                newBlock = AddTransitionOutput(value, blockID);
            }
            else
            {
                if (isForceInsert)
                {
                    var type = Utilities.GetHitType((currBlock as BlockCanvasData).ObjectType, direction);

                    newBlock = AddTransitionOutput(value, blockID, currBlock.ID, type);
                    parentBlock = newBlock != null ? newBlock.Parent : null;
                }
                else
                {
                    newBlock = CreateCoil(COIL_TYPE.CT_OUT_TRANSITION, value, true, blockID);

                    // Check if current action legal
                    if (eventObject.IsValidBlockInsertion(this, currBlock, Utilities.GetHitType((currBlock as BlockCanvasData).ObjectType, direction), (newBlock as BlockCanvasData).ObjectType, false))
                        parentBlock = InsertBlock(parentBlock, currBlock, direction, newBlock);
                }
            }
            return newBlock;
        }

        /// <summary>
        /// Add trigger block corresponding to its event type.
        /// </summary>
        /// <param name="parentBlock"></param>
        /// <param name="currBlock"></param>
        /// <param name="direction"></param>
        /// <param name="triggerType"></param>
        /// <returns></returns>
        public BlockBase AddTrigger(ref BlockBase parentBlock, BlockBase currBlock,
            INSERT_DIRECTION direction, TRIGGER_TYPE triggerType, Guid blockID = new Guid(), bool isForceInsert = false)
        {
            BlockBase newBlock = null;

            if (currBlock == null)
            {
                newBlock = AddTrigger(triggerType, blockID);
            }
            else
            {
                if (isForceInsert)
                {
                    var type = Utilities.GetHitType((currBlock as BlockCanvasData).ObjectType, direction);
                    newBlock = AddTrigger(triggerType, blockID, currBlock.ID, type);
                    parentBlock = newBlock != null ? newBlock.Parent : null;
                }
                else
                {
                    newBlock = CreateTrigger(triggerType, blockID);

                    // Check if current action legal
                    if (eventObject.IsValidBlockInsertion(this, currBlock, Utilities.GetHitType((currBlock as BlockCanvasData).ObjectType, direction), (newBlock as BlockCanvasData).ObjectType, false))
                        parentBlock = InsertBlock(parentBlock, currBlock, direction, newBlock);
                }
            }


            // A trigger with a non-zero TriggerType is marked invalid when LD_TOOL_R_C_D_R_S is
            // unavailable. This also applies to a block that failed the insertion check and was
            // not inserted.
            if (newBlock != null && eventObject.OnIsToolExisted(LDToolPattern.LD_TOOL_R_C_D_R_S)== false && (newBlock as BlockCanvasData).TriggerType(newBlock) != 0)
            {
                BlockCanvasData.SetBlockValidState(newBlock as BlockCanvasData, false);
            }

            return newBlock;
        }

        /// <summary>
        /// Add trigger function block that connects to the other network object.
        /// </summary>
        /// <param name="parentBlock"></param>
        /// <param name="currBlock"></param>
        /// <param name="direction"></param>
        /// <param name="triggerType"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public BlockBase AddTriggerFb(ref BlockBase parentBlock, BlockBase currBlock,
           INSERT_DIRECTION direction, TRIGGER_TYPE triggerType, string value = "???", Guid blockID = new Guid(), bool isForceInsert = false)
        {
            BlockBase newBlock = null;

            if (currBlock == null)
            {
                newBlock = AddTriggerFb(triggerType, value, blockID);
            }
            else
            {
                if (isForceInsert)
                {
                    var type = Utilities.GetHitType((currBlock as BlockCanvasData).ObjectType, direction);
                    newBlock = AddTriggerFb(triggerType, value, blockID, currBlock.ID, type);
                    parentBlock = newBlock != null ? newBlock.Parent : null;
                }
                else
                {
                    newBlock = CreateTriggerFb(triggerType, value, blockID);

                    // Check if current action legal
                    if (eventObject.IsValidBlockInsertion(this, currBlock, Utilities.GetHitType((currBlock as BlockCanvasData).ObjectType, direction), (newBlock as BlockCanvasData).ObjectType, false))
                        parentBlock = InsertBlock(parentBlock, currBlock, direction, newBlock);
                }
            }



            if (newBlock != null && eventObject.OnIsToolExisted(LDToolPattern.LD_TOOL_R_C_D_R_S)== false && (newBlock as BlockCanvasData).TriggerType(newBlock) != 0)
            {
                BlockCanvasData.SetBlockValidState(newBlock as BlockCanvasData, false);
            }

            return newBlock;
        }

        /// <summary>
        /// Add jump block that connects to this network object.
        /// </summary>
        /// <param name="parentBlock"></param>
        /// <param name="currBlock"></param>
        /// <param name="direction"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public BlockBase AddJump(ref BlockBase parentBlock, BlockBase currBlock,
            INSERT_DIRECTION direction,
            string value = "???", System.Guid blockID = new Guid(), bool isForceInsert = false)
        {
            BlockBase newBlock = null;

            if (currBlock == null)
            {
                newBlock = AddJump(value, blockID);
            }
            else
            {
                if (isForceInsert)
                {
                    var type = Utilities.GetHitType((currBlock as BlockCanvasData).ObjectType, direction);
                    newBlock = AddJump(value, blockID, currBlock.ID, type);
                    parentBlock = newBlock.Parent;
                }
                else
                {
                    newBlock = CreateJump(value, blockID);
                    parentBlock = InsertBlock(parentBlock, currBlock, direction, newBlock);
                }
            }

            // Jumps are marked invalid whenever LD_TOOL_JUMP is not available, whichever path
            // created them.
            if (eventObject.OnIsToolExisted(LDToolPattern.LD_TOOL_JUMP) == false)
            {
                BlockCanvasData.SetBlockValidState(newBlock as BlockCanvasData, false);
            }

            return newBlock;
        }

        /// <summary>
        /// Add inline block. (Support those API Block inline).
        /// </summary>
        /// <param name="parentBlock"></param>
        /// <param name="currBlock"></param>
        /// <param name="direction"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public BlockBase AddInlineBlock(ref BlockBase parentBlock, BlockBase currBlock, INSERT_DIRECTION direction, string value = "???", Guid blockID = new Guid(), bool isForceInsert = false)
        {
            BlockBase newBlock = null;
            BlockInfo apiInfo = new BlockInfo(true);
            apiInfo.Value = value;

            if (currBlock == null)
            {
                newBlock = AddInlineBlock(apiInfo, blockID);
            }
            else
            {
                // The hit type is computed before branching, so the forced call targets
                // currBlock.ID with it.
                var type = Utilities.GetHitType((currBlock as BlockCanvasData).ObjectType, direction);

                if (isForceInsert)
                {
                    newBlock = AddInlineBlock(apiInfo, blockID, currBlock.ID, type);
                    parentBlock = newBlock != null ? newBlock.Parent : null;
                }
                else
                {
                    // The non-forced path creates the block and binds its handlers through
                    // BindingBlockHandler before inserting it; it does no validity check. The
                    // low-level overload handles binding inside its own insertion path.
                    newBlock = CreateInlineBlock(apiInfo, INLINE_BLOCK_TYPE.ST, blockID);

                    BindingBlockHandler(newBlock);

                    parentBlock = InsertBlock(parentBlock, currBlock, direction, newBlock);
                }
            }
            return newBlock;
        }

        /// <summary>
        /// Add API block that connects to the other network object.
        /// </summary>
        /// <param name="parentBlock"></param>
        /// <param name="currBlock"></param>
        /// <param name="direction"></param>
        /// <param name="api"></param>
        /// <returns></returns>
        public BlockBase AddAPIBlock(ref BlockBase parentBlock, BlockBase currBlock, INSERT_DIRECTION direction,
            BlockInfo api, Guid blockID = new Guid(), bool isForceInsert = false)
        {
            BlockBase newBlock = null;
            bool isNotCompile = false;
            if (currBlock == null)
            {
                // api is passed by ref, so the lookup can replace the BlockInfo that every
                // following call uses. Its boolean result is kept to decide validity at the end.
                isNotCompile = eventObject.OnTryGetApiInfoByNameHandler(api.Name, ref api);
                newBlock = AddAPIBlock(api, blockID);

            }
            else
            {
                isNotCompile = eventObject.OnTryGetApiInfoByNameHandler(api.Name, ref api);
                var type = Utilities.GetHitType((currBlock as BlockCanvasData).ObjectType, direction);

                if (isForceInsert)
                {
                    newBlock = AddAPIBlock(api, blockID, currBlock.ID, type);
                    parentBlock = newBlock != null ? newBlock.Parent : null;
                }
                else
                {
                    // The non-forced path creates an INSTR_API_BLOCK and inserts it without an
                    // IsValidBlockInsertion check.
                    newBlock = CreateBlock(api, INSTRUCTION_TYPE.INSTR_API_BLOCK, blockID);
                    parentBlock = InsertBlock(parentBlock, currBlock, direction, newBlock);
                }
            }

            // Only a false lookup result changes validity. A true result leaves the block's state
            // as it was created.
            if (!isNotCompile)
            {
                BlockCanvasData.SetBlockValidState(newBlock as BlockCanvasData, false);
            }

            return newBlock;
        }

        /// <summary>
        /// Synchronize block properties (tool).
        /// </summary>
        /// <param name="api"></param>
        /// <param name="inputs"></param>
        /// <param name="outputs"></param>
        public void SyncBlockInfo(BlockInfo api, ref List<BlockParameter> inputs, ref List<BlockParameter> outputs)
        {
            for (int i = 0; i < api.InputVariableList.Count; i++)
            {
                if (inputs.Count > i)
                {
                    inputs[i].Value = api.InputVariableList[i].Value;
                    // A null value copied from the api becomes string.Empty, so the target list
                    // never takes a null value from this copy.
                    inputs[i].Value = inputs[i].Value == null ? string.Empty : inputs[i].Value;
                }
            }

            for (int i = 0; i < api.OutputVariableList.Count; i++)
            {
                if (outputs.Count > i)
                {
                    outputs[i].Value = api.OutputVariableList[i].Value;
                    outputs[i].Value = outputs[i].Value == null ? string.Empty : outputs[i].Value;
                }
            }

            // The api's lists are cleared and refilled with the same BlockParameter objects held
            // in inputs and outputs.
            api.InputVariableList.Clear();
            api.InputVariableList.AddRange(inputs);
            api.OutputVariableList.Clear();
            api.OutputVariableList.AddRange(outputs);
        }

        /// <summary>
        /// Add function block that could connect to the other network object.
        /// </summary>
        /// <param name="parentBlock"></param>
        /// <param name="currBlock"></param>
        /// <param name="direction"></param>
        /// <param name="api"></param>
        /// <returns></returns>
        public BlockBase AddFBBlock(ref BlockBase parentBlock, BlockBase currBlock, INSERT_DIRECTION direction, BlockInfo api, Guid blockID = new Guid(), bool isForceInsert = false)
        {
            BlockBase newBlock = null;
            var inputs = new List<BlockParameter>();
            var outputs = new List<BlockParameter>();
            var isExistInhints = false;
            var isFB = false;
            var isFunction = false;
            var isMethod = false;


            {
                string libraryInfo;
                // Library info is recorded on the api first, so the FB lookup below receives it.
                if (ProjectEventObject != null && ProjectEventObject.IsLibraryItem(out libraryInfo, false)) { api.LibraryInfo = libraryInfo; }
            }

            //Try check fb
            isFB = eventObject.OnTryGetFbPouParametersByNameHandler(api.Name, ref inputs, ref outputs, out isExistInhints, api.LibraryInfo);

            // ForTry check function
            if (!isFB)
            {
                // Runs only when no function block matched. A found function never has an instance
                // declaration, so IsInstanceDecalreExist is cleared.
                isFunction = eventObject.OnTryGetFunctionPouParametersByNameHandler(api.Name, ref inputs, ref outputs, out isExistInhints);

                if (isFunction)
                    api.IsInstanceDecalreExist = false;
                else
                {
                    // Check if Method.
                    var apiName = api.Name;
                    var apiOwnerName = api.OwnerName;

                    // As in the low-level AddFBBlock, a name without a dot is qualified with
                    // OwnerName before the method lookup.
                    if (!apiName.Contains("."))
                    {
                        apiName = apiOwnerName + "." + apiName;
                        api.IsInstanceDecalreExist = false;
                    }
                    isMethod = eventObject.OnTryGetFbMethodParametersByNameHandler(apiName, ref inputs, ref outputs, out isExistInhints);

                    // IsMethod registering comparison
                    api.IsMethod = isMethod;
                }
            }

            // The EN/ENO state is normalized before any value synchronization. Only forced inserts
            // of a known function block synchronize values through SynchronizeBlockValues.
            api.NormalizeEnEnoState();
            if (isForceInsert && isFB)
            {
                api.SynchronizeBlockValues(INSTRUCTION_TYPE.INSTR_FUNCTION_BLOCK, api, inputs, outputs);
            }

            if (currBlock == null)
            {
                newBlock = AddFBBlock(api, blockID);
            }
            else
            {
                // For a normal interactive insert of a name found in hints, the api's values are
                // carried into the fetched definitions. This is skipped while content is only
                // being loaded or a network paste is running.
                if (!isForceInsert && isExistInhints && !eventObject.OnIsLoadContentOnlyHandler() && !eventObject.OnIsPasteNetworkIsRunHandler())
                {
                    SyncBlockInfo(api, ref inputs, ref outputs);
                }

                var type = Utilities.GetHitType((currBlock as BlockCanvasData).ObjectType, direction);

                if (isForceInsert)
                {
                    // The forced path passes the looked-up lists only for function blocks and
                    // functions. Methods and unknown names use the overload that does its own
                    // lookups.
                    if (isFB || isFunction)
                        newBlock = AddFBBlock(api, blockID, currBlock.ID, type, inputs, outputs);
                    else
                        newBlock = AddFBBlock(api, blockID, currBlock.ID, type);

                    parentBlock = newBlock != null ? newBlock.Parent : null;
                }
                else
                {

                    // Only a function becomes INSTR_FUNCTION here. Function blocks, methods and
                    // unknown names are all created as INSTR_FUNCTION_BLOCK.
                    if (isFunction)
                        newBlock = CreateBlock(api, INSTRUCTION_TYPE.INSTR_FUNCTION, blockID);
                    else
                        newBlock = CreateBlock(api, INSTRUCTION_TYPE.INSTR_FUNCTION_BLOCK, blockID);


                    // Check if current action legal
                    if (eventObject.IsValidBlockInsertion(this, currBlock, Utilities.GetHitType((currBlock as BlockCanvasData).ObjectType, direction), (newBlock as BlockCanvasData).ObjectType, false))
                    {
                        // The looked-up parameter lists are applied to the block only after the
                        // insertion check passes, and only for function blocks and functions.
                        if (isFB || isFunction)
                        {
                            (newBlock as BlockCanvasData).UpdateFunctionBlocksInfo(inputs, outputs);
                        }

                        parentBlock = InsertBlock(parentBlock, currBlock, direction, newBlock);
                    }
                }
            }

            // A name that matches no function block, function or method leaves the block marked
            // invalid, whichever path created it.
            if (!isFB && !isFunction && !isMethod)
            {
                BlockCanvasData.SetBlockValidState(newBlock as BlockCanvasData, false);
            }

            return newBlock;
        }

        /// <summary>
        /// Compares only the two counts: it returns false when they differ and true otherwise,
        /// without looking at any values.
        /// </summary>
        bool CompareInVarValue(List<BlockParameter> Source, List<BlockParameter> Instance)
        {
            bool hasEqual = true;

            if (Source.Count != Instance.Count) hasEqual = false;

            return hasEqual;
        }

        /// <summary>
        /// Add function command block that could connect to the other network object.
        /// </summary>
        /// <param name="parentBlock"></param>
        /// <param name="currBlock"></param>
        /// <param name="direction"></param>
        /// <param name="api"></param>
        /// <returns></returns>
        public BlockBase AddLogicCommandBlock(ref BlockBase parentBlock, BlockBase currBlock, INSERT_DIRECTION direction, BlockInfo api, Guid blockID = new Guid(), bool isForceInsert = false)
        {
            BlockBase newBlock = null;
            int paramCount = 0;
            var acceptTypes = new List<List<BaseType>>();
            bool isScaleEnable = false;

            var isExitInFile = eventObject.OnTryGetLogicCommandInfoByNameHandler(api.Name, ref paramCount, ref acceptTypes, ref isScaleEnable);

            if (currBlock == null)
            {
                // The append path goes through the low-level AddFBBlock, not AddLogicCommandBlock,
                // so the block is classified by the FB, function and method lookups. Accept types
                // are not applied on this path.
                newBlock = AddFBBlock(api, blockID);

            }
            else
            {
                if (isExitInFile)
                {
                    int index = 0;
                    // Accept types are assigned by position, so acceptTypes needs at least one
                    // entry per input parameter; a shorter list throws when indexed.
                    foreach (BlockParameter hint_bp in api.InputVariableList)
                    {
                        hint_bp.AcceptVarTypeList = acceptTypes[index];
                        index++;
                    }
                }

                if (isForceInsert)
                {
                    var type = Utilities.GetHitType((currBlock as BlockCanvasData).ObjectType, direction);
                    // A forced insert also goes through AddFBBlock, after the accept types have
                    // already been written into the api's inputs.
                    newBlock = AddFBBlock(api, blockID, currBlock.ID, type);
                    parentBlock = newBlock != null ? newBlock.Parent : null;
                }
                else
                {

                    newBlock = CreateBlock(api, INSTRUCTION_TYPE.INSTR_COMMAND_BLOCK, blockID);

                    // Check if current action legal
                    if (eventObject.IsValidBlockInsertion(this, currBlock, Utilities.GetHitType((currBlock as BlockCanvasData).ObjectType, direction), (newBlock as BlockCanvasData).ObjectType, false))

                        parentBlock = InsertBlock(parentBlock, currBlock, direction, newBlock);
                }
            }

            // Unlike the other add methods, this sets the valid state in both cases, so a found
            // command is marked valid even if it was flagged earlier.
            if (!isExitInFile)
            {
                BlockCanvasData.SetBlockValidState(newBlock as BlockCanvasData, false);
            }
            else
            {
                BlockCanvasData.SetBlockValidState(newBlock as BlockCanvasData, true);
            }
            return newBlock;
        }
        #region Paint
        /// <summary>
        /// Paint NetworkCanvasData 
        /// </summary>
        public void GetNetworkBackgroundElements(Dictionary<int, System.Drawing.Color> Colors)
        {
            GetNetworkBackgroundElements(this, 0, nStartY, Width, nEndY - nStartY, Colors);

        }
        #endregion
        /// <summary>
        /// Read-only access to the event object that every add method above relies on for lookups,
        /// validation and undo/redo insertion.
        /// </summary>
        public PelreLin.DranoVel.Programming.GraphicLangModel.INetworkEventObject EventObject
        {
            get
            {
                return eventObject;
            }
        }

        public PelreLin.DranoVel.Programming.GraphicLangModel.IProjectEventObject ProjectEventObject
        {
            get;set;
        }

        /// <summary>
        /// Without filtering this returns the BackgroundItems list itself, not a copy. With
        /// visibleOnlyItems it builds a new list of items whose Visibility is Visible, leaving out
        /// Hidden and Collapsed ones.
        /// </summary>
        public List<ObjectBase> BackgroundObjs(bool visibleOnlyItems = false)
        {
            List<ObjectBase> backgroundItems = BackgroundItems;
            if (visibleOnlyItems)
            {
                backgroundItems = new List<ObjectBase>();
                foreach (ObjectBase item in BackgroundItems)
                {
                    if (item.Visibility == Visibility.Visible)
                    {
                        backgroundItems.Add(item);
                    }
                }
            }
            return backgroundItems;
        }

        public List<UIElement> ForegroundObjs()
        {
            return ForegroundItems;
        }

        public Guid CompilerRefGuid
        {
            get;
            set;
        }

        public List<ObjectBase> BlockObjs()
        {
            return Blocks;
        }

        /// <summary>
        /// Hands the current block list to the caller and assigns a new empty list to the blocks
        /// field. The caller then owns the returned list.
        /// </summary>
        public List<ObjectBase> TakeBlockObjs()
        {
            List<ObjectBase> networkBlocks = Blocks;
            blocks = new List<ObjectBase>();
            return networkBlocks;
        }

        /// <summary>
        /// Counts leaf blocks: each BLOCK_NORMAL adds 1, series and parallel blocks add their own
        /// recursive BlockCount, and other block types add nothing. Example: a series holding two
        /// normal blocks, next to one normal block, gives 3. The foreach cast throws if Blocks
        /// holds a non-BlockBase entry.
        /// </summary>
        public int BlockCount()
        {
            var count = 0;
            foreach (BlockBase blk in Blocks)
            {
                switch (blk.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        count = count + 1;
                        break;
                    case BLOCK_TYPE.BLOCK_SERIES:
                    case BLOCK_TYPE.BLOCK_PARALLEL:
                        count = count + blk.BlockCount();
                        break;
                }
            }
            return count;
        }

    }
}
