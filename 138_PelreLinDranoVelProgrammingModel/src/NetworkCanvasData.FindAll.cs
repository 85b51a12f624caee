/*
 * Runs find, find-next and replace over the network canvas's objects, joining background objects
 * and block items into one ordered list. FindAll scans every object in one pass and filters by
 * object type, search mode and symbol mode. It sends each object's text to a private overload,
 * which for most object kinds adds at most one result to the shared results list. FindNext and
 * Replace instead walk the list one object per call. They keep a cursor in findBlockIndex,
 * endFindBlockIndex and findObjs between calls and recurse until an object reports a hit or the
 * list runs out. A change of search direction, or ClearFindReplaceInfo, sets findBlockIndex to -1,
 * so the next call rebuilds the list from the start object.
 */
using PelreLin.DranoVel.UIFramework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using System.Windows.Controls;
using System.Windows;
using System.Collections;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using System.Xml.Schema;
using PelreLin.DranoVel.UIFramework.Commands;
using System.Runtime.ExceptionServices;
using PelreLin.DranoVel.Programming.Utility.Option;
using PelreLin.DranoVel.Programming.Utility.Debug;
using System.Text.RegularExpressions;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Programming.Utility;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// 顯示画布上的数据结构
    /// </summary>
    public partial class NetworkCanvasData : IGraphicLangAddressUsages, INetwork, IBoundary, IMonitorEventObject, INumberOfDecimalPlaceEventObject
    {
        #region 尋找功能

        /// <summary>
        /// 找出所有Branch Block 
        /// </summary>
        /// <returns></returns>
        private List<ObjectBase> FindRootBranchBlocks()
        {
            // Keeps only blocks whose BlockType is BLOCK_BRANCH, reading each entry of Blocks as
            // BlockBase; ToList returns a new list, so changing it does not change Blocks.
            return Blocks.Where(block => ((block as BlockBase).BlockType == BLOCK_TYPE.BLOCK_BRANCH)).ToList();
        }

        /// <summary>
        /// Resets the step-search cursor used by FindNext and Replace: -1 in findBlockIndex makes
        /// the next call rebuild findObjs from its start object, and findObjs is emptied now.
        /// </summary>
        public void ClearFindReplaceInfo()
        {
            findBlockIndex = -1;
            endFindBlockIndex = -1;
            findObjs.Clear();
        }
        public IEnumerable<IFindResultInfo> FindAll(IFindReplaceInfo info, int index, SYMBOL_MODE contentMode)
        {
            // results is a field shared with the private FindAll overload, which appends to it and
            // returns the same list. It is cleared here so each call starts empty, and the list
            // returned is that same object, so a later call changes what an earlier caller holds.
            if (results == null)
                results = new List<IFindResultInfo>();

            results.Clear();

            // Background objects come first and block items after them, and this order is the
            // order of the results.
            var virtualBlocks = BackgroundObjs(false);
            var virtualBlockConverts = BlockItems(false);

            List<ObjectBase> virtualBlockList = new List<ObjectBase>();
            virtualBlockList.AddRange(virtualBlocks);
            virtualBlockList.AddRange(virtualBlockConverts);
            foreach (PelreLin.DranoVel.Programming.Utility.GraphicDefition.IObject item in virtualBlockList)
            {
                switch (item.ObjectType)
                {
                    // Network title, comment and label text is searched only in ProgrammingEditor
                    // mode, and only when StringMatch gives a regex for the search info.
                    case OBJECT_TYPE.OT_NETWORK_CMT_EDITOR:
                    case OBJECT_TYPE.OT_NETWORK_LABEL_EDITOR:
                    case OBJECT_TYPE.OT_NETWORK_STCMT_EDITOR:
                        Regex pattern2 = StringMatch.GetRegEx(info);
                        if (pattern2 != null)
                        {
                            if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.ProgrammingEditor)
                            {
                                var matches = pattern2.Matches((item as ObjectTextBase).Text);
                                // The localized caption names the kind of text in the result: the
                                // ST comment editor maps to the network title string, the comment
                                // editor to the network comment and the label editor to the
                                // network label.
                                string blockName = "";

                                if (item.ObjectType == OBJECT_TYPE.OT_NETWORK_STCMT_EDITOR)
                                    blockName = UIFrameworkManager.LanguageManager.GetString("PRG_NetworkTitle");
                                else if (item.ObjectType == OBJECT_TYPE.OT_NETWORK_CMT_EDITOR)
                                    blockName = UIFrameworkManager.LanguageManager.GetString("PRG_NetworkComment");
                                else if (item.ObjectType == OBJECT_TYPE.OT_NETWORK_LABEL_EDITOR)
                                    blockName = UIFrameworkManager.LanguageManager.GetString("PRG_NetworkLabel");

                                // Any match adds one result holding the whole text rather than the
                                // match position, and the loop breaks at once, so three hits in
                                // one comment still give one result. MainLocation stores index -
                                // 1, so a passed index of 4 is stored as 3, and SubLocation is the
                                // text object's own CompilerRefGuid.
                                foreach (Match item2 in matches)
                                {
                                    results.Add(new ProgrammingFindResultInfo(string.Empty, (item as ObjectTextBase).Text, null, null) { ProgramLocation = new Utility.Debug.ProgramLocation() { SubLocation = (item as ObjectTextBase).CompilerRefGuid, MainLocation = index - 1 }, BlockName = blockName});
                                    break;
                                }
                            }
                        }
                        break;

                    case OBJECT_TYPE.OT_NETWORK_CONTACT_EDITOR:
                    case OBJECT_TYPE.OT_NETWORK_COIL_EDITOR:
                    case OBJECT_TYPE.OT_FB_POU:
                    case OBJECT_TYPE.OT_CALL_BLOCK:
                    case OBJECT_TYPE.OT_INLINETEXTEDITOR:
                    case OBJECT_TYPE.OT_NETWORK_BLOCK_JUMP_EDITOR:
                        // Instruction-text editors are searched only when contentMode is Lowercase
                        // or Uppercase, except jump editors, which pass this test in every mode.
                        if (contentMode == SYMBOL_MODE.Lowercase || contentMode == SYMBOL_MODE.Uppercase || item.ObjectType == OBJECT_TYPE.OT_NETWORK_BLOCK_JUMP_EDITOR)
                        {
                            ObjectTextBase editorObj = item as ObjectTextBase;
                            // The block owning this editor is looked up by the editor's ID so the
                            // block-level skips below can read its first part.
                            var block = FindBlockByUUID(item.ID);

                            // A first-cycle trigger block whose first part is an ObjFbTrigger with
                            // TRIGGER_NONE is skipped; continue inside the switch moves the
                            // foreach on to the next object.
                            if ((block as BlockCanvasData).ObjectType == OBJECT_TYPE.OBJ_FIRST_CYCLE_TRIGGER && ((block as BlockCanvasData).BlockParts.First() is ObjFbTrigger) && ((block as BlockCanvasData).BlockParts.First() as ObjFbTrigger).TriggerType == TRIGGER_TYPE.TRIGGER_NONE) // 未展開結構只搜尋執行條件
                                continue;

                            if (item is ObjCoilEditor && (item as ObjCoilEditor).IsTransition) // Transitions 物件只process ObjAddress/ExtendCoilObj
                                continue;

                            if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.ProgrammingEditor
                                || info.ProgrammingLookAtMode == ProgrammingLookAtMode.IODeclaration)
                            {
                                if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.IODeclaration)
                                {
                                    // In IODeclaration mode, editors inside a block whose first
                                    // part is an ObjBlock named exactly JMP or CJ are left out;
                                    // the == test is case-sensitive, so "jmp" would not be
                                    // skipped.
                                    if (block != null && block is BlockCanvasData && (block as BlockCanvasData).BlockParts.First().ObjectType == OBJECT_TYPE.OBJ_BLOCK)
                                    {
                                        if (((block as BlockCanvasData).BlockParts.First() as ObjBlock).BlockName == "JMP")
                                            continue;
                                        if (((block as BlockCanvasData).BlockParts.First() as ObjBlock).BlockName == "CJ")
                                            continue;
                                    }
                                }
                                // The private overload appends to results and returns the same
                                // list, so this assignment keeps everything found so far rather
                                // than replacing it.
                                results = this.FindAll(info, index, item, editorObj.Text);
                            }
                        }
                        break;

                    case OBJECT_TYPE.OT_NETWORK_BLOCK_INSTANCE_NAME_EDITOR:
                        {
                            ObjectTextBase editorObj = item as ObjectTextBase;
                            // Instance editors whose instance declaration does not exist are not
                            // searched, and the instance name is matched only in ProgrammingEditor
                            // mode.
                            if ((item is ObjBlockInstEditor) && !(item as ObjBlockInstEditor).IsInstanceDecalreExist)
                                continue;
                            if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.ProgrammingEditor)
                            {
                                results = this.FindAll(info, index, item, editorObj.Text);
                            }
                        }
                        break;

                    case OBJECT_TYPE.OT_NETWORK_BLOCK_TYPE_EDITOR:
                        {
                            ObjectTextBase editorObj = item as ObjectTextBase;
                            // Uses the same instance-declaration skip as above, but the block type
                            // is matched in both ProgrammingEditor and IODeclaration modes.
                            if ((item is ObjBlockInstEditor) && !(item as ObjBlockInstEditor).IsInstanceDecalreExist)
                                continue;
                            if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.ProgrammingEditor ||
                                info.ProgrammingLookAtMode == ProgrammingLookAtMode.IODeclaration)
                            {
                                results = this.FindAll(info, index, item, editorObj.Text);
                            }
                        }
                        break;

                    case OBJECT_TYPE.OT_NETWORK_BLOCK_NAME_EDITOR:
                        {
                            ObjectTextBase editorObj = item as ObjectTextBase;
                            // Block name editors are searched in ProgrammingEditor and
                            // VariableName modes; in IODeclaration mode an ObjBlockNameEditor is
                            // dropped before the mode test.
                            if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.IODeclaration &&
                                item is ObjBlockNameEditor)
                                continue;
                            if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.ProgrammingEditor ||
                                info.ProgrammingLookAtMode == ProgrammingLookAtMode.VariableName)
                            {
                                results = this.FindAll(info, index, item, editorObj.Text);
                            }
                        }
                        break;

                    case OBJECT_TYPE.OT_NETWORK_COMMON_ADDRESS:
                        // Address objects are searched only in Global symbol mode. Apart from jump
                        // editors, a given symbol mode therefore searches either instruction text
                        // or addresses.
                        if (contentMode == SYMBOL_MODE.Global)
                        {
                            ObjAddressInfo addressInfo = item as ObjAddressInfo;
                            // Addresses whose parent is a coil marked as a transition are left
                            // out.
                            if (addressInfo.ParentObjType == OBJECT_TYPE.OBJ_COIL && addressInfo.IsTransition)
                                continue;
                            if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.IODeclaration ||
                                info.ProgrammingLookAtMode == ProgrammingLookAtMode.ProgrammingEditor)
                            {
                                var block = FindBlockByUUID(item.ID);
                                // The JMP/CJ skip applies only in IODeclaration mode; when that
                                // whole test fails, the first-cycle trigger skip is checked
                                // instead.
                                if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.IODeclaration && block != null && block is BlockCanvasData && (block as BlockCanvasData).BlockParts.First().ObjectType == OBJECT_TYPE.OBJ_BLOCK)
                                {
                                    if (((block as BlockCanvasData).BlockParts.First() as ObjBlock).BlockName == "JMP")
                                        continue;
                                    if (((block as BlockCanvasData).BlockParts.First() as ObjBlock).BlockName == "CJ")
                                        continue;
                                }
                                else if ((block as BlockCanvasData).ObjectType == OBJECT_TYPE.OBJ_FIRST_CYCLE_TRIGGER
                                    && ((block as BlockCanvasData).BlockParts.First() is ObjFbTrigger)
                                    && ((block as BlockCanvasData).BlockParts.First() as ObjFbTrigger).TriggerType == TRIGGER_TYPE.TRIGGER_NONE) // 未展開結構略過搜尋
                                    continue;

                                // The address text is searched when it is set and differs from
                                // GraphicProgCommon.ADDRESS_DEFAULT_STR; otherwise the symbol name
                                // is searched, so an address still showing the default string is
                                // found by its symbol name.
                                string dText = addressInfo.Text != string.Empty && addressInfo.Text != null && addressInfo.Text != GraphicProgCommon.ADDRESS_DEFAULT_STR ? addressInfo.Text : addressInfo.SymbolName;
                                results = this.FindAll(info, index, item, dText);
                            }
                        }
                        break;
                }
            }
            return results;
        }

        /// <summary>
        /// 搜尋物件，目前只搜尋 物件Instance, Instance Name, Tag
        /// </summary>
        /// <param name="info">搜尋的資訊</param>
        /// <param name="index"></param>
        /// <param name="part">物件本身</param>
        /// <param name="displayText">物件的字串</param>
        /// <returns></returns>
        private List<IFindResultInfo> FindAll(IFindReplaceInfo info, int index, Utility.GraphicDefition.IObject part, string displayText)
        {
            // Creates the shared list if it does not exist yet; results found here are only
            // appended to it, never cleared.
            if (results == null)
                results = new List<IFindResultInfo>();

            // With no regex from StringMatch there is no search, and the list comes back
            // unchanged.
            Regex pattern = StringMatch.GetRegEx(info);
            if (pattern == null)
                return results;

            // The result's location guid comes from the part's CompilerRefGuid value from
            // GetPropValue when that is present and not Guid.Empty; otherwise Utilities.LongToGuid
            // turns the part's numeric ID into a guid.
            var blockParent = FindBlockByUUID(part.ID) as BlockCanvasData;
            Guid compilerRefGuid = Guid.Empty;
            if (blockParent != null)
            {
                compilerRefGuid = blockParent.CompilerRefGuid;
                object refGui = GetPropValue(part, "CompilerRefGuid");
                if (refGui != null)
                {
                    // refGui is a boxed Guid, so Equals against default(Guid) compares values; an
                    // empty guid falls back to the ID-based guid.
                    if (!refGui.Equals(default(Guid)))
                    {
                        compilerRefGuid = (Guid)refGui;
                    }
                    else
                        compilerRefGuid = Utilities.LongToGuid(part.ID);
                }
                else
                    compilerRefGuid = Utilities.LongToGuid(part.ID);
            }
            else
            {
                object refGui = GetPropValue(part, "CompilerRefGuid");
                if (refGui != null)
                {
                    if (!refGui.Equals(default(Guid)))
                    {
                        compilerRefGuid = (Guid)refGui;
                    }
                    else
                        compilerRefGuid = Utilities.LongToGuid(part.ID);
                }
                else
                    compilerRefGuid = Utilities.LongToGuid(part.ID);
            }

            // Inline structured text is handed whole to BatchReplaceUtility.InlineSTCoreFindAll,
            // and every result it returns is added. The parent's InlineBlockIndex is passed, or 1
            // when the part has no parent block.
            if (part is ObjInlineText)
            {
                int inlineIndex = blockParent?.InlineBlockIndex ?? 1;
                results.AddRange(BatchReplaceUtility.InlineSTCoreFindAll(info, displayText, index - 1, compilerRefGuid, inlineIndex));
            }
            else
            {
                // For every other part, any match adds a single result for the whole display text
                // and then stops, so a tag matching twice is listed once. BlockName comes from the
                // parent block through GetBlockName.
                MatchCollection matches = pattern.Matches(displayText);
                foreach (Match item2 in matches)
                {
                    var findResult = new ProgrammingFindResultInfo(string.Empty, displayText, null, null)
                    {
                        ProgramLocation = new Utility.Debug.ProgramLocation() { SubLocation = compilerRefGuid, MainLocation = index - 1 },
                    };

                    findResult.BlockName = GetBlockName(blockParent);

                    results.Add(findResult);
                    break;
                }
            }
            return results;
        }

        /// <summary>
        /// Names a result after the Instruction of the block's first part of the expected kind; for
        /// example, a relay ladder block reports the Instruction of its first ObjContact. A null
        /// block, a block that is not BLOCK_NORMAL, an unlisted type or a block lacking such a part
        /// gives an empty string. Inline blocks always give "EXECUTE " with its trailing space.
        /// </summary>
        public string GetBlockName(BlockCanvasData block)
        {
            string blockName = "";
            if (block != null && block.BlockType == BLOCK_TYPE.BLOCK_NORMAL)
            {
                switch (block.ObjectType)
                {
                    case OBJECT_TYPE.OBJ_RELAY_LADDER:
                        ObjContact contact = block.BlockParts.OfType<ObjContact>()?.FirstOrDefault();
                        if (contact != null)
                            blockName = contact.Instruction;
                        break;
                    case OBJECT_TYPE.OBJ_COIL:
                        ObjCoil coil = block.BlockParts.OfType<ObjCoil>()?.FirstOrDefault();
                        if (coil != null)
                            blockName = coil.Instruction;
                        break;
                    case OBJECT_TYPE.OBJ_JUMP:
                        ObjJump objJump = block.BlockParts.OfType<ObjJump>()?.FirstOrDefault();
                        if (objJump != null)
                            blockName = objJump.Instruction;
                        break;
                    case OBJECT_TYPE.OBJ_TRIGGER:
                        ObjTrigger objTrigger = block.BlockParts.OfType<ObjTrigger>()?.FirstOrDefault();
                        if (objTrigger != null)
                            blockName = objTrigger.Instruction;
                        break;
                    case OBJECT_TYPE.OBJ_FIRST_CYCLE_TRIGGER:
                        ObjFbTrigger objFbTrigger = block.BlockParts.OfType<ObjFbTrigger>()?.FirstOrDefault();
                        if (objFbTrigger != null)
                            blockName = objFbTrigger.Instruction;
                        break;
                    // Four block types share the ObjBlock lookup, so a call block or cycle trigger
                    // is named by its first ObjBlock part.
                    case OBJECT_TYPE.OBJ_BLOCK:
                    case OBJECT_TYPE.OBJ_FB_BLOCK:
                    case OBJECT_TYPE.OBJ_CALL_BLOCK:
                    case OBJECT_TYPE.OBJ_CYCLE_TRIGGER:
                        ObjBlock objBlock = block.BlockParts.OfType<ObjBlock>()?.FirstOrDefault();
                        if (objBlock != null)
                            blockName = objBlock.Instruction;
                        break;
                    case OBJECT_TYPE.OBJ_INLINE_BLOCK:
                        blockName = "EXECUTE ";
                        break;
                }
            }
            return blockName;
        }

        /// <summary>
        /// Finds one hit per call by walking findObjs one object at a time, and the cursor survives
        /// between calls so the next call continues after the last hit. isFirstFound is passed by
        /// reference to the per-object FindNext overload.
        /// </summary>
        public bool FindNext(IFindReplaceInfo info, int index, long startObjectID, ref bool isFirstFound, SYMBOL_MODE contentMode)
        {
            bool findResult = false;
            // Switching direction drops the cursor, so the list is rebuilt around startObjectID
            // for the new direction.
            if (previousSearchDirection != info.SearchDirection)
            {
                findBlockIndex = -1;
            }
            previousSearchDirection = info.SearchDirection;

            if (info.SearchDirection == SearchDirection.Down)
            {
                if (findBlockIndex == -1)
                {
                    findObjs.Clear();

                    List<ObjectBase> virtualBlockList = new List<ObjectBase>();
                    virtualBlockList.AddRange(BackgroundObjs(false));
                    virtualBlockList.AddRange(BlockItems(false));
                    // Down search keeps the start object and everything after it. With 10 objects
                    // and the start at position 4, positions 4 to 9 stay and become findObjs 0 to
                    // 5. A result of 0 or less keeps the whole list.
                    int thisFindIndex = FindObjectIndex(virtualBlockList, startObjectID);

                    if (thisFindIndex > 0)
                        virtualBlockList.RemoveRange(0, thisFindIndex);

                    findObjs.AddRange(virtualBlockList);

                    // endFindBlockIndex computes to -1 and is then raised to Count, so the walk
                    // covers 0 to Count-1. An empty list gives 0 < 0, which is false, and the call
                    // ends at once.
                    findBlockIndex = 0;
                    endFindBlockIndex = findBlockIndex - 1;
                    if (endFindBlockIndex < 0)
                        endFindBlockIndex = findObjs.Count;
                }
                if (findBlockIndex < endFindBlockIndex)
                {
                    if (findBlockIndex >= findObjs.Count)
                        findBlockIndex = 0;

                    // The per-object overload decides whether this object holds the next hit, and
                    // the index moves on before any recursion so the recursive call looks at the
                    // following object.
                    findResult = FindNext(findObjs[findBlockIndex], info, index, startObjectID, ref isFirstFound, contentMode);

                    if (info.SearchDirection != SearchDirection.Current)
                        findBlockIndex += 1;

                    // Recursion goes on until a hit or the end of the list, taking one stack frame
                    // per object without a hit.
                    if (!findResult)
                        findResult = FindNext(info, index, startObjectID, ref isFirstFound, contentMode);
                }
                else
                {
                    // Past the end, the cursor resets to -1 and false is returned; the next call
                    // rebuilds the list and starts again from startObjectID.
                    findBlockIndex = -1;
                    findResult = false;
                }
            }
            else if (info.SearchDirection == SearchDirection.Up)
            {
                if (findBlockIndex == -1)
                {
                    findObjs.Clear();

                    List<ObjectBase> virtualBlockList = new List<ObjectBase>();
                    virtualBlockList.AddRange(BackgroundObjs(false));
                    virtualBlockList.AddRange(BlockItems(false));
                    int thisFindIndex = FindObjectIndex(virtualBlockList, startObjectID);

                    // When the start object is a block name editor, the cut point moves two
                    // entries further so the entries after it stay in the upward search. This
                    // is skipped when FindObjectIndex did not find the object.
                    if (thisFindIndex >= 0 && virtualBlockList[thisFindIndex] is ObjBlockNameEditor)
                    {
                        thisFindIndex += 2;
                    }

                    // For example, 5 objects with the start at position 3 keep positions 0 to 2,
                    // while a block name editor at 3 moves the cut to 5, which keeps all five. A
                    // start at position 0 also keeps the whole list.
                    if (thisFindIndex > 0)
                        virtualBlockList.RemoveRange(thisFindIndex, virtualBlockList.Count - thisFindIndex);

                    findObjs.AddRange(virtualBlockList);

                    // Up search walks backwards from the last kept object. endFindBlockIndex is
                    // Count, then set to 0, so index 0 is the last object visited.
                    findBlockIndex = findObjs.Count - 1;
                    endFindBlockIndex = findBlockIndex + 1;
                    if (endFindBlockIndex >= findObjs.Count)
                        endFindBlockIndex = 0;
                }

                if (findBlockIndex >= endFindBlockIndex)
                {
                    findResult = FindNext(findObjs[findBlockIndex], info, index, startObjectID, ref isFirstFound, contentMode);

                    // After index 0 the index becomes -2, so the next call fails the >= 0 test,
                    // resets the cursor to -1 and returns false.
                    if (info.SearchDirection != SearchDirection.Current)
                        findBlockIndex = findBlockIndex > 0 ? findBlockIndex - 1 : -2;

                    if (!findResult)
                        findResult = FindNext(info, index, startObjectID, ref isFirstFound, contentMode);
                }
                else
                {
                    findBlockIndex = -1;
                    findResult = false;
                }
            }

            return findResult;
        }

        /// <summary>
        /// Works like FindNext but calls the per-object Replace overload. When its shouldBreak
        /// output is true, the cursor stays on the same object so the next call processes it again.
        /// startObjectID is passed by reference because the Down walk moves it to each next
        /// object's ID.
        /// </summary>
        public bool Replace(IFindReplaceInfo info, int index, ref long startObjectID, SYMBOL_MODE contentMode)
        {
            bool findResult = false;
            if (previousSearchDirection != info.SearchDirection)
            {
                findBlockIndex = -1;
            }
            previousSearchDirection = info.SearchDirection;

            if (info.SearchDirection == SearchDirection.Down)
            {
                if (findBlockIndex == -1)
                {
                    findObjs.Clear();

                    List<ObjectBase> virtualBlockList = new List<ObjectBase>();
                    virtualBlockList.AddRange(BackgroundObjs(false));
                    virtualBlockList.AddRange(BlockItems(false));
                    int thisFindIndex = FindObjectIndex(virtualBlockList, startObjectID);

                    if (thisFindIndex > 0)
                        virtualBlockList.RemoveRange(0, thisFindIndex);

                    findObjs.AddRange(virtualBlockList);

                    findBlockIndex = 0;
                    endFindBlockIndex = findBlockIndex - 1;
                    if (endFindBlockIndex < 0)
                        endFindBlockIndex = findObjs.Count;
                }
                if (findBlockIndex < endFindBlockIndex)
                {
                    if (findBlockIndex >= findObjs.Count)
                        findBlockIndex = 0;

                    // UpdateFindBlockIndexByStartObjectID is given the current startObjectID
                    // before each replace; this method moves startObjectID to the next object
                    // after each step.
                    UpdateFindBlockIndexByStartObjectID(startObjectID);

                    bool shouldBreak = false;
                    findResult = Replace(findObjs[findBlockIndex], info, index, contentMode, ref shouldBreak);

                    if (!shouldBreak)
                    {
                        // Advancing also moves startObjectID to the new current object, except
                        // past the end of the list, where it keeps the ID of the object just
                        // processed.
                        findBlockIndex += 1;
                        if (findBlockIndex < findObjs.Count)
                        {
                            startObjectID = findObjs[findBlockIndex].ID;
                        }
                    }

                    // As in FindNext, recursion takes one frame per object until a replace
                    // succeeds or the list ends.
                    if (!findResult)
                        findResult = Replace(info, index, ref startObjectID, contentMode);
                }
                else
                {
                    findBlockIndex = -1;
                    findResult = false;
                }
            }
            else if (info.SearchDirection == SearchDirection.Up)
            {
                if (findBlockIndex == -1)
                {
                    findObjs.Clear();

                    List<ObjectBase> virtualBlockList = new List<ObjectBase>();
                    virtualBlockList.AddRange(BackgroundObjs(false));
                    virtualBlockList.AddRange(BlockItems(false));
                    int thisFindIndex = FindObjectIndex(virtualBlockList, startObjectID);

                    // Unlike FindNext, the Up replace cuts exactly at the start object with no
                    // block name editor shift, so a start object found past position 0 is not in
                    // findObjs; startObjectID is not moved on this path.
                    if (thisFindIndex > 0)
                        virtualBlockList.RemoveRange(thisFindIndex, virtualBlockList.Count - thisFindIndex);

                    findObjs.AddRange(virtualBlockList);

                    findBlockIndex = findObjs.Count - 1;
                    endFindBlockIndex = findBlockIndex + 1;
                    if (endFindBlockIndex >= findObjs.Count)
                        endFindBlockIndex = 0;
                }

                if (findBlockIndex >= endFindBlockIndex)
                {
                    bool shouldBreak = false;
                    findResult = Replace(findObjs[findBlockIndex], info, index, contentMode, ref shouldBreak);

                    // When shouldBreak is false the index steps down, and -2 after index 0 ends
                    // the walk on the next call, as in FindNext.
                    if (!shouldBreak)
                        findBlockIndex = findBlockIndex > 0 ? findBlockIndex - 1 : -2;

                    if (!findResult)
                        findResult = Replace(info, index, ref startObjectID, contentMode);
                }
                else
                {
                    findBlockIndex = -1;
                    findResult = false;
                }
            }

            return findResult;
        }
        #endregion

    }

}
