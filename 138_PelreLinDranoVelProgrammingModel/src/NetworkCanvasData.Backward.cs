/*
 * Runs find and replace over the text-bearing parts of one network canvas: network comments,
 * titles and labels, register (tag) comments, variable and block editors, inline ST text and
 * address-compare editors. The public ReplaceAll clears the shared results list, rewrites every
 * matching part's text and appends one find result per changed part, using the private ReplaceAll
 * overload to build block-based results. FindNext and Replace work on one object at a time: they
 * decide from the object type, the symbol content mode and the look-at mode whether the object
 * takes part, then hand off to Find/Replace overloads or, for network comments, navigate to the
 * match themselves. The isFirstFound and isFindSameEditor flags are passed by reference so the
 * caller can carry search progress from one object to the next. FindObjectIndex gives a one-based
 * position of an object in a list, or 0 when the object is absent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.Option;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;

namespace PelreLin.DranoVel.Programming.Model
{
    public partial class NetworkCanvasData : IGraphicLangAddressUsages, INetwork, IBoundary, IMonitorEventObject, INumberOfDecimalPlaceEventObject
    {
        #region Search And Replace

        /// <summary>
        /// 取代全部
        /// </summary>
        /// <param name="info">Find-Replace的SearchOption資訊</param>
        /// <param name="index">在整個主頁上是第幾個網路</param>
        /// <param name="contentMode">The content mode.</param>
        /// <returns>回傳這個物件取代後命中的結果</returns>
        public IEnumerable<IFindResultInfo> ReplaceAll(IFindReplaceInfo info, int index, SYMBOL_MODE contentMode)
        {
            // The results list is kept on the instance and reused, so it is created only once and
            // cleared on every call; the private ReplaceAll overload appends to this same list and
            // returns it.
            if (this.results == null)
            {
                this.results = new List<IFindResultInfo>();
            }

            this.results.Clear();

            // Batch mode is on only when info carries at least one batch register pair; a null
            // info or a null pair collection both give false, so the single-pattern regex is built
            // instead.
            bool isBatch = info?.BatchRegisterPairs?.Any() == true;
            var regEx = isBatch ? StringMatch.GetBatchRegEx(info, true, false) : StringMatch.GetRegEx(info, true, "");

            // Background objects are added before block items, so they are visited first; this
            // order matters because isBreak, set by a block-type part, makes every later
            // address-compare part in the loop skip.
            var objectListSave = this.BackgroundObjs(false);
            var backgroundList = new List<ObjectBase>(objectListSave);
            var orderPartsList = this.BlockItems(false);
            backgroundList.AddRange(orderPartsList);

            // A null replacement value is treated as empty, so every match is simply removed from
            // the text.
            string replaceStr = info.ReplaceEditorValue == null ? string.Empty : info.ReplaceEditorValue;

            bool isBreak = false;

            string replaceAllDisplayName = this.eventObject.GetReplaceAllDisplayName(info);
            string sourceName = this.eventObject.GetReplaceAllSourceName();
            string memberName = this.eventObject.GetReplaceAllMemberName();
            // The index is one-based and rank is zero-based: index 3 gives rank 2, which goes into
            // ProgramLocation, while the description prints rank + 1, so it shows 3 again.
            int rank = index - 1;
            Guid compilerRefGuid = Guid.Empty;
            // An empty member name marks a function view and any other name a ladder editor view;
            // every result built in this loop carries this view type.
            ProgrammingViewManagerType programType = memberName == string.Empty ? ProgrammingViewManagerType.Function : ProgrammingViewManagerType.PLCLadderEditorVM;

            // OfType limits the loop to ObjectTextBase parts, so the cast on the next line always
            // succeeds.
            foreach (ObjectBase part in backgroundList.OfType<ObjectTextBase>())
            {
                ObjectTextBase temp = part as ObjectTextBase;
                switch (part.ObjectType)
                {
                    // 註解文字及標題
                    case OBJECT_TYPE.GRAPHIC_PROG_COMMENT_TITLE_EDITOR:
                    case OBJECT_TYPE.GRAPHIC_PROG_COMMENT_EDITOR:
                    case OBJECT_TYPE.GRAPHIC_PROG_NETWORK_EDITOR:
                        // Network comments, titles and labels are changed only by a single-pattern
                        // replace with the look-at mode set to All; batch replaces leave them
                        // untouched.
                        if (!isBatch && regEx != null && info.ProgrammingLookAtMode == ProgrammingLookAtMode.All)
                        {
                            var oldText = temp.Text;
                            var newText = regEx.Replace(oldText, replaceStr);
                            // A part counts as a hit only when the replace changed its text;
                            // unchanged parts add no result.
                            if (newText != oldText)
                            {
                                temp.Text = newText;
                                temp.InvalidateVisual();
                                string commentTypeStr = "";
                                if (part.ObjectType == OBJECT_TYPE.GRAPHIC_PROG_NETWORK_EDITOR)
                                {
                                    commentTypeStr = UIFrameworkManager.LanguageManager.GetString("PRG_NetworkLabel");
                                }
                                else if (part.ObjectType == OBJECT_TYPE.GRAPHIC_PROG_COMMENT_TITLE_EDITOR)
                                {
                                    commentTypeStr = UIFrameworkManager.LanguageManager.GetString("PRG_NetworkTitle");
                                }
                                else if (part.ObjectType == OBJECT_TYPE.GRAPHIC_PROG_COMMENT_EDITOR)
                                {
                                    commentTypeStr = UIFrameworkManager.LanguageManager.GetString("PRG_NetworkComment");
                                }

                                // For index 3 and a title part, the description reads the display
                                // name, the localized network/element label, and then "(3, <title
                                // label>)".
                                string description = $"{replaceAllDisplayName} {UIFrameworkManager.LanguageManager.GetString("PRG_Network")}/{UIFrameworkManager.LanguageManager.GetString("PRG_DisplayForElement")} ({rank + 1}, {commentTypeStr})";

                                compilerRefGuid = (part as ObjectTextBase).CompilerRefGuid;
                                // The location uses the part's own CompilerRefGuid, and the new
                                // text is passed as both display values of the result.
                                ProgrammingFindResultInfo result = new ProgrammingFindResultInfo(new ProgramLocation(sourceName, memberName, rank, compilerRefGuid), description, newText, newText) { BlockName = commentTypeStr, ProgrammingViewManagerType = programType };
                                this.results.Add(result);
                            }
                        }

                        break;

                    // Register註解
                    case OBJECT_TYPE.TAG_COMMENT_EDITOR:
                        // Register comments are rewritten only by a single-pattern replace, and in
                        // any look-at mode.
                        if (!isBatch && regEx != null)
                        {
                            var oldText = temp.Text;
                            // The placeholder comment shown when no comment is set is never
                            // replaced, so matching it cannot create a real comment.
                            if (oldText?.Equals(GraphicProgCommon.COMMENT_DEFAULT_STR) == true)
                            {
                                break;
                            }

                            var newText = regEx.Replace(oldText, replaceStr);
                            if (newText != oldText)
                            {
                                temp.Text = newText;
                                temp.InvalidateVisual();
                                bool needFindCmt = false;
                                ObjSymbolAddressComment symbolAddressComment = part as ObjSymbolAddressComment;
                                // The content mode decides which comment store receives the new
                                // text: the address comment, the variable (symbol) comment, or
                                // both.
                                if (contentMode == SYMBOL_MODE.SM_ADDRESS)
                                {
                                    this.eventObject.OnTrySetCommentHandler(symbolAddressComment.Address, newText);
                                    // In address mode the change is reported only when the comment
                                    // part is visible; a hidden comment is still saved but gives
                                    // no result.
                                    if (temp.Visibility == Visibility.Visible)
                                    {
                                        needFindCmt = true;
                                    }
                                }
                                else if (contentMode == SYMBOL_MODE.SM_SYMBOL)
                                {
                                    this.eventObject.OnTrySetVariableCommentHandler(symbolAddressComment.SymbolName, newText);
                                    needFindCmt = true;
                                }
                                else if (contentMode == SYMBOL_MODE.SM_SYMBOL_ADDRESS)
                                {
                                    // In combined mode each store is written only if its current
                                    // comment equals the replaced text and its address or variable
                                    // is valid. For example, if the shown text came from the
                                    // symbol comment, the address comment is left as it was.
                                    if (symbolAddressComment.AddressComment == oldText && this.OnIsValidUserKeyinVarAddressHandler(symbolAddressComment.Address))
                                    {
                                        this.eventObject.OnTrySetCommentHandler(symbolAddressComment.Address, newText);
                                    }

                                    if (symbolAddressComment.SymbolComment == oldText && this.OnTryGetVarInLocalAndGlobalHandler(symbolAddressComment.SymbolName) != null)
                                    {
                                        this.eventObject.OnTrySetVariableCommentHandler(symbolAddressComment.SymbolName, newText);
                                    }

                                    needFindCmt = true;
                                }

                                // A result is added only when register comments are shown; the
                                // assignment gets back the same list instance, so nothing
                                // collected earlier is lost.
                                if (this.OnIsShowRegisterCommentHandler() && needFindCmt)
                                {
                                    this.results = this.ReplaceAll(info, index, part, temp.Text);
                                }
                            }
                        }

                        break;

                    // 夾帶Block、Block指令方塊、變數夾帶、變數編輯器、分網資訊、變數比較方塊
                    case OBJECT_TYPE.GRAPHIC_PROG_BLOCK_EDITOR:
                    case OBJECT_TYPE.GRAPHIC_PROG_ADDRESS_EDITOR:
                    case OBJECT_TYPE.GRAPHIC_PROG_ADDRESS_INFO_COMPARE_2_ADDRESS_INFO:
                    case OBJECT_TYPE.GRAPHIC_PROG_VAR_BOX_EDITOR:
                    case OBJECT_TYPE.GRAPHIC_PROG_EMPTY_COIL_EDITOR:
                    case OBJECT_TYPE.GRAPHIC_PROG_BLOCK_INFO_EDITOR:
                    case OBJECT_TYPE.GRAPHIC_PROG_COIL_EDITOR:
                    case OBJECT_TYPE.GRAPHIC_PROG_SUB_NETWORK_INFO_EDITOR:
                        // Unlike comments, these parts also take batch replaces and are processed
                        // in every look-at mode.
                        if (regEx != null)
                        {
                            var oldText = temp.Text;
                            var newText = "";

                            IEnumerable<IFindResultInfo> foundFoxInlineResults = null;
                            if (part is ObjInlineText)
                            {
                                compilerRefGuid = (part as ObjectTextBase).CompilerRefGuid;
                                // The inline block index falls back to 1 when the part does not
                                // belong to a BlockCanvasData or that block has no
                                // InlineBlockIndex.
                                int blockIndexStart = ((this.FindBlockByUUID(part.ID) as BlockCanvasData)?.InlineBlockIndex) ?? 1;

                                bool originIsQuestMark = false;
                                // Inline ST text is rewritten by BatchReplaceUtility, which also
                                // builds its own find results; oldText is passed by reference, so
                                // the change check below compares against the value the utility
                                // left in it.
                                foundFoxInlineResults = BatchReplaceUtility.InlineSTCoreReplaceAll(info, ref oldText, rank, compilerRefGuid, blockIndexStart, originIsQuestMark, out newText);
                            }
                            else if (isBatch)
                            {
                                newText = BatchReplaceUtility.GetBatchReplaceNewExpression(oldText, info);
                            }
                            else
                            {
                                newText = regEx.Replace(oldText, replaceStr);
                            }

                            if (newText != oldText)
                            {
                                if (part is ObjInlineText)
                                {
                                    // The inline results get this network's source name, member
                                    // name and view type, so they point to the same place as the
                                    // results built here.
                                    foreach (ProgrammingFindResultInfo foundResult in foundFoxInlineResults.OfType<ProgrammingFindResultInfo>())
                                    {
                                        foundResult.ProgramLocation.SourceName = sourceName;
                                        foundResult.ProgramLocation.MemberName = memberName;
                                        foundResult.ProgrammingViewManagerType = programType;
                                    }

                                    this.results.AddRange(foundFoxInlineResults);

                                    (part as ObjectTextBase).Text = newText;
                                    (part as ObjectTextBase).InvalidateVisual();

                                    // Continue skips the generic result below, so an inline part
                                    // is reported only through the utility's own results.
                                    continue;
                                }

                                (part as ObjectTextBase).Text = newText;
                                (part as ObjectTextBase).InvalidateVisual();

                                // In the symbol modes every changed part is reported and the loop
                                // goes on, so later address-compare parts are still processed.
                                if (contentMode == SYMBOL_MODE.SM_SYMBOL || contentMode == SYMBOL_MODE.SM_SYMBOL_ADDRESS)
                                {
                                    if (part is ObjAddressInfo)
                                    {
                                        var addressEditor = part as ObjAddressInfo;
                                        // When an address editor's text is empty, null or the
                                        // address placeholder, its symbol name is shown instead;
                                        // for example, text equal to ADDRESS_DEFAULT_STR makes the
                                        // result display SymbolName.
                                        var newReplaceText = addressEditor.Text != string.Empty && addressEditor.Text != null
                                            && addressEditor.Text != GraphicProgCommon.ADDRESS_DEFAULT_STR ? addressEditor.Text : addressEditor.SymbolName;
                                        this.results = this.ReplaceAll(info, index, part, newReplaceText);
                                    }
                                    else
                                    {
                                        var aheadText = part as ObjectTextBase;
                                        this.results = this.ReplaceAll(info, index, part, aheadText.Text);
                                    }
                                }
                                else
                                {
                                    // In any other content mode the part is reported and isBreak
                                    // is set, which stops every address-compare part visited after
                                    // it in this loop from being replaced.
                                    var tb = part as ObjectTextBase;
                                    this.results = this.ReplaceAll(info, index, part, tb.Text);
                                    isBreak = true;
                                }
                            }
                        }

                        break;
                    case OBJECT_TYPE.GRAPHIC_PROG_ADDRESS_INFO_COMPARE_ADDRESS_EDITOR:
                        // Address-compare editors are replaced only in address mode and only while
                        // no earlier block-type part has set isBreak.
                        if (contentMode == SYMBOL_MODE.SM_ADDRESS && !isBreak && regEx != null)
                        {
                            var oldText = temp.Text;
                            string newText = "";
                            if (isBatch)
                            {
                                newText = BatchReplaceUtility.GetBatchReplaceNewExpression(oldText, info);
                            }
                            else
                            {
                                newText = regEx.Replace(oldText, replaceStr);
                            }

                            if (newText != oldText)
                            {
                                temp.Text = newText;
                                (part as ObjAddressInfo).Address = newText;
                                temp.InvalidateVisual();
                                this.results = this.ReplaceAll(info, index, part, temp.Text);
                            }
                        }

                        break;
                }
            }

            // The returned list is the shared instance that the next ReplaceAll call clears.
            return this.results;
        }

        /// <summary>
        /// Replaces all.
        /// </summary>
        /// <param name="info">The information.</param>
        /// <param name="index">The index.</param>
        /// <param name="part">The part.</param>
        /// <param name="displayText">The display text.</param>
        /// <returns></returns>
        private List<IFindResultInfo> ReplaceAll(IFindReplaceInfo info, int index, IObject part, string displayText)
        {
            string replaceAllDisplayName = this.eventObject.GetReplaceAllDisplayName(info);
            string sourceName = this.eventObject.GetReplaceAllSourceName();
            string memberName = this.eventObject.GetReplaceAllMemberName();
            int rank = index - 1;
            Guid compilerRefGuid = Guid.Empty;
            ProgrammingViewManagerType programType = memberName == string.Empty ? ProgrammingViewManagerType.Function : ProgrammingViewManagerType.PLCLadderEditorVM;

            // The part must belong to a block that FindBlockByUUID can find and that is a
            // BlockCanvasData, because the block's properties are read directly.
            BlockCanvasData blockCanvasData = this.FindBlockByUUID(part.ID) as BlockCanvasData;
            var objectType = blockCanvasData.ObjectType;
            Guid blockUUID = blockCanvasData.CompilerRefGuid;
            // The part's CompilerRefGuid is read by reflection and used instead of the block's
            // when it exists and is not Guid.Empty; otherwise the result points at the block.
            object objUUID = GetPropValue(part, "CompilerRefGuid");
            if (objUUID != null)
            {
                if (!objUUID.Equals(default(Guid)))
                {
                    blockUUID = (Guid)objUUID;
                }
            }

            string blockName = GetBlockName(blockCanvasData);
            // The description has the same shape as the comment results, with the block's name in
            // place of the comment label; for index 2 it shows "(2, <block name>)".
            string description = $"{replaceAllDisplayName} {UIFrameworkManager.LanguageManager.GetString("PRG_Network")}/{UIFrameworkManager.LanguageManager.GetString("PRG_DisplayForElement")} ({rank + 1}, {blockName})";
            compilerRefGuid = blockUUID;

            ProgrammingFindResultInfo result = new ProgrammingFindResultInfo(
                new ProgramLocation(sourceName, memberName, rank, compilerRefGuid), description, displayText, displayText) { BlockName = blockName, ProgrammingViewManagerType = programType };
            // The result is appended to the shared list, and that same list is returned, which is
            // why callers assign it back to results.
            this.results.Add(result);
            return this.results;
        }

        /// <summary>
        /// Finds the next.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="info">The information.</param>
        /// <param name="index">The index.</param>
        /// <param name="selectedPartID">The selected part identifier.</param>
        /// <param name="isFirstFound">if set to <c>true</c> [is first found].</param>
        /// <param name="contentMode">The content mode.</param>
        /// <returns></returns>
        private bool FindNext(IObject obj, IFindReplaceInfo info, int index, long selectedPartID, ref bool isFirstFound, SYMBOL_MODE contentMode)
        {
            bool hasMatch = false;
            // Returns true only when this object held the next match and the view has moved to it;
            // otherwise the caller goes on to the next object.
            switch (obj.ObjectType)
            {
                // 網路註解
                case OBJECT_TYPE.GRAPHIC_PROG_COMMENT_EDITOR:
                case OBJECT_TYPE.GRAPHIC_PROG_COMMENT_TITLE_EDITOR:
                    // Network comments and titles are matched here rather than through Find, so
                    // the editor can be focused on the exact span of the match.
                    Regex regEx = StringMatch.GetRegEx(info, true, "");
                    if (regEx != null)
                    {
                        var matches = regEx.Matches((obj as ObjectTextBase).Text);
                        foreach (Match m in matches)
                        {
                            // isFirstFound records that the search has moved past the selected
                            // part. A match in any other object sets it and is taken; a match in
                            // the selected part, while the flag is still false, is skipped, so the
                            // search moves on from where the user already is.
                            if (obj.ID != selectedPartID)
                            {
                                isFirstFound = true;
                            }

                            if (isFirstFound)
                            {
                                // A folded network is unfolded and the canvas is redrawn before
                                // navigating, so the comment editor has a place on screen to
                                // scroll to.
                                if (IsFoldingIn())
                                {
                                    TriggerFoldingOut(FoldingOutHeight);
                                    this.eventObject.UpdateCanvas(ID);
                                    this.OnContentChanged();
                                }

                                this.eventObject.OnMoveToFoundNetworkHandler(this.BackgroundItems[0]);

                                // Comments are unfolded when they are collapsed, so the matched
                                // comment editor can be seen.
                                if (bCmnt == false)
                                {
                                    ToggleCommentFolding();
                                }

                                this.OnContentChanged();

                                //讓網路與網路內的物件可見 
                                this.eventObject.OnScrollToNetworkHandler(index, (obj as ObjectTextBase).X, (obj as ObjectTextBase).Y, (obj as ObjectTextBase).Width, (obj as ObjectTextBase).Height);
                                // The comment's text is pushed into the active editor before
                                // focusing, so the match index and length refer to the text the
                                // editor shows.
                                SyncTextValueToActiveEditor(obj as ObjectTextBase, false, false, false, false);

                                //讓正確的可編輯物件自動取得focus
                                this.eventObject.OnFocusActiveEditorHandler(info, this.ID, obj.ID, obj.ObjectType, m.Index, m.Length);

                                hasMatch = true;
                                // Only the first match in the object is used; the next FindNext
                                // call goes on to the following object.
                                break;
                            }

                            isFirstFound = true;
                            // The selected part's own match is passed over here, and the flag is
                            // set so the next object's match is accepted.
                            break;
                        }
                    }

                    break;
                case OBJECT_TYPE.TAG_COMMENT_EDITOR:
                    var comment = (obj as ObjectTextBase)?.Text;
                    // Register comments are searched only while they are shown, and never when
                    // empty or equal to the placeholder comment.
                    if (this.OnIsShowRegisterCommentHandler())
                    {
                        if (!string.IsNullOrEmpty(comment))
                        {
                            if (comment?.Equals(GraphicProgCommon.COMMENT_DEFAULT_STR) != true)
                            {
                                hasMatch = this.Find(obj, info, index, selectedPartID, ref isFirstFound, comment);
                            }
                        }
                    }

                    break;

                // 變數編輯器、夾帶Block、Block指令方塊、變數夾帶、變數比較方塊、Carry&Borrow(類似線圈)
                case OBJECT_TYPE.GRAPHIC_PROG_NETWORK_EDITOR:
                case OBJECT_TYPE.GRAPHIC_PROG_VAR_BOX_EDITOR:
                case OBJECT_TYPE.GRAPHIC_PROG_BLOCK_EDITOR:
                case OBJECT_TYPE.GRAPHIC_PROG_COIL_EDITOR:
                case OBJECT_TYPE.GRAPHIC_PROG_ADDRESS_EDITOR:
                case OBJECT_TYPE.GRAPHIC_PROG_ADDRESS_INFO_COMPARE_2_ADDRESS_INFO:
                case OBJECT_TYPE.GRAPHIC_PROG_EMPTY_COIL_EDITOR:
                    // These editors are searched in the symbol modes; an empty coil editor is
                    // searched in every content mode.
                    if (contentMode == SYMBOL_MODE.SM_SYMBOL || contentMode == SYMBOL_MODE.SM_SYMBOL_ADDRESS || (obj as ObjectTextBase).ObjectType == OBJECT_TYPE.GRAPHIC_PROG_EMPTY_COIL_EDITOR)
                    {
                        // Transition coils are not searched.
                        if (!((obj as ObjCoilEditor)?.IsTransition == true))
                        {
                            if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.VariableName || info.ProgrammingLookAtMode == ProgrammingLookAtMode.All)
                            {
                                var belongedObj = this.FindBlockByUUID(obj.ID);
                                // In variable-name mode, operands of a JMP or CJ block are left
                                // out, and false is returned at once so the caller moves on.
                                if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.VariableName && belongedObj != null && belongedObj is BlockCanvasData && (belongedObj as BlockCanvasData).BlockParts.First().ObjectType == OBJECT_TYPE.GRAPHIC_PROG_BLOCK_NAME_EDITOR)
                                {
                                    if (((belongedObj as BlockCanvasData).BlockParts.First() as ObjBlock).BlockName == "JMP" || ((belongedObj as BlockCanvasData).BlockParts.First() as ObjBlock).BlockName == "CJ")
                                        return false;
                                }

                                hasMatch = this.Find(obj, info, index, selectedPartID, ref isFirstFound, (obj as ObjectTextBase).Text);
                            }
                        }
                    }

                    break;

                // 分網資訊
                case OBJECT_TYPE.GRAPHIC_PROG_BLOCK_INFO_EDITOR:
                    // The part is skipped only when it is an ObjBlockInstEditor whose instance
                    // declaration is missing; any other object type goes on to the look-at check.
                    if (!((obj as ObjBlockInstEditor)?.IsInstanceDecalreExist == false))
                    {
                        if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.All)
                        {
                            hasMatch = this.Find(obj, info, index, selectedPartID, ref isFirstFound, (obj as ObjectTextBase).Text);
                        }
                    }

                    break;
                case OBJECT_TYPE.GRAPHIC_PROG_SUB_NETWORK_INFO_EDITOR:
                    if (!((obj as ObjBlockInstEditor)?.IsInstanceDecalreExist == false))
                    {
                        // Sub-network info is searched in both All and variable-name modes, while
                        // block info above is searched only in All mode.
                        if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.All || info.ProgrammingLookAtMode == ProgrammingLookAtMode.VariableName)
                        {
                            hasMatch = this.Find(obj, info, index, selectedPartID, ref isFirstFound, (obj as ObjectTextBase).Text);
                        }
                    }

                    break;

                // 夾帶線
                case OBJECT_TYPE.GRAPHIC_PROG_NETWORK_BLOCK_LINE_EDITOR:
                    if (info.ProgrammingLookAtMode != ProgrammingLookAtMode.VariableName || !(obj is ObjBlockNameEditor))
                    {
                        // Block lines are searched only in All or Instructions mode, so
                        // variable-name mode never reaches Find here.
                        if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.All || info.ProgrammingLookAtMode == ProgrammingLookAtMode.Instructions)
                        {
                            hasMatch = this.Find(obj, info, index, selectedPartID, ref isFirstFound, (obj as ObjectTextBase).Text);
                        }
                    }

                    break;

                // 變數夾帶線
                case OBJECT_TYPE.GRAPHIC_PROG_ADDRESS_INFO_COMPARE_ADDRESS_EDITOR:
                    if (contentMode == SYMBOL_MODE.SM_ADDRESS)
                    {
                        if (!((obj as ObjAddressInfo)?.IsTransition == true))
                        {
                            if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.VariableName || info.ProgrammingLookAtMode == ProgrammingLookAtMode.All)
                            {
                                var belongedObj = this.FindBlockByUUID(obj.ID);
                                if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.VariableName && belongedObj != null && belongedObj is BlockCanvasData && (belongedObj as BlockCanvasData).BlockParts.First().ObjectType == OBJECT_TYPE.GRAPHIC_PROG_BLOCK_NAME_EDITOR)
                                {
                                    if (((belongedObj as BlockCanvasData).BlockParts.First() as ObjBlock).BlockName == "JMP" || ((belongedObj as BlockCanvasData).BlockParts.First() as ObjBlock).BlockName == "CJ")
                                        return false;
                                }

                                // As in ReplaceAll, an empty, null or placeholder address text is
                                // replaced by the symbol name before matching.
                                var newReplaceText = (obj as ObjAddressInfo).Text != string.Empty && (obj as ObjAddressInfo).Text != null
                                    && (obj as ObjAddressInfo).Text != GraphicProgCommon.ADDRESS_DEFAULT_STR ? (obj as ObjAddressInfo).Text : (obj as ObjAddressInfo).SymbolName;
                                hasMatch = this.Find(obj, info, index, selectedPartID, ref isFirstFound, newReplaceText);
                            }
                        }
                    }

                    break;
            }

            return hasMatch;
        }

        /// <summary>
        /// Replaces the specified object.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="info">The information.</param>
        /// <param name="index">The index.</param>
        /// <param name="contentMode">The content mode.</param>
        /// <param name="isFindSameEditor">if set to <c>true</c> [is find same editor].</param>
        /// <returns></returns>
        private bool Replace(IObject obj, IFindReplaceInfo info, int index, SYMBOL_MODE contentMode, ref bool isFindSameEditor)
        {
            bool hasMatch = false;
            var replaceStr = info.ReplaceEditorValue == null ? string.Empty : info.ReplaceEditorValue;

            // For comment editors, Replace does not change the text: it moves to the first match
            // and stores it in info.CurrentMatch. The other types hand off to the Replace overload
            // that takes the text to match.
            switch (obj.ObjectType)
            {
                // 網路註解
                case OBJECT_TYPE.GRAPHIC_PROG_COMMENT_EDITOR:
                case OBJECT_TYPE.GRAPHIC_PROG_COMMENT_TITLE_EDITOR:
                    Regex regEx = StringMatch.GetRegEx(info, true, "");
                    if (regEx != null)
                    {
                        // Only the first match is handled; the loop breaks after it.
                        foreach (Match m in regEx.Matches((obj as ObjectTextBase).Text))
                        {
                            if (IsFoldingIn())
                            {
                                TriggerFoldingOut(FoldingOutHeight);
                                this.eventObject.UpdateCanvas(ID);
                                this.OnContentChanged();
                            }

                            this.eventObject.OnMoveToFoundNetworkHandler(this.BackgroundItems[0]);

                            ObjectTextBase objTextBase = obj as ObjectTextBase;
                            // The text is read before the comment-folding toggle and the editor
                            // sync, so it can be written back after them.
                            string oldText = objTextBase.Text;

                            // 如果有Collapse起來的情況.. 要Expand掉..
                            if (bCmnt == false)
                            {
                                ToggleCommentFolding();
                            }

                            this.OnContentChanged();

                            //讓網路與網路內的物件可見 
                            this.eventObject.OnScrollToNetworkHandler(index, (obj as ObjectTextBase).X, (obj as ObjectTextBase).Y, (obj as ObjectTextBase).Width, (obj as ObjectTextBase).Height);
                            SyncTextValueToActiveEditor(obj as ObjectTextBase, false, false, false, false);

                            //讓正確的可編輯物件自動取得focus
                            this.eventObject.OnFocusActiveEditorHandler(info, this.ID, obj.ID, obj.ObjectType, m.Index, m.Length);

                            // Writing back the earlier text makes the navigation steps leave the
                            // comment's content as it was.
                            objTextBase.Text = oldText;
                            objTextBase.InvalidateVisual();
                            // isFindSameEditor tells the caller the match is in this editor, and
                            // CurrentMatch keeps its position for the actual replace step.
                            isFindSameEditor = true;
                            info.CurrentMatch = m;
                            hasMatch = true;
                            break;
                        }
                    }

                    break;

                case OBJECT_TYPE.TAG_COMMENT_EDITOR:
                    var comment = (obj as ObjectTextBase)?.Text;
                    // Register comments are skipped while hidden, when empty, or when they hold
                    // the placeholder comment.
                    if (!this.OnIsShowRegisterCommentHandler() || string.IsNullOrEmpty(comment) || comment?.Equals(GraphicProgCommon.COMMENT_DEFAULT_STR) == true)
                    {
                        break;
                    }

                    hasMatch = this.Replace(obj, info, index, (obj as ObjectTextBase).Text);
                    break;

                // 變數編輯器、夾帶Block、Block指令方塊、分網資訊、變數夾帶、變數比較方塊、Carry&Borrow(類似線圈)
                case OBJECT_TYPE.GRAPHIC_PROG_NETWORK_EDITOR:
                case OBJECT_TYPE.GRAPHIC_PROG_VAR_BOX_EDITOR:
                case OBJECT_TYPE.GRAPHIC_PROG_BLOCK_EDITOR:
                case OBJECT_TYPE.GRAPHIC_PROG_COIL_EDITOR:
                case OBJECT_TYPE.GRAPHIC_PROG_BLOCK_INFO_EDITOR:
                case OBJECT_TYPE.GRAPHIC_PROG_ADDRESS_EDITOR:
                case OBJECT_TYPE.GRAPHIC_PROG_SUB_NETWORK_INFO_EDITOR:
                case OBJECT_TYPE.GRAPHIC_PROG_ADDRESS_INFO_COMPARE_2_ADDRESS_INFO:
                case OBJECT_TYPE.GRAPHIC_PROG_EMPTY_COIL_EDITOR:
                    // Here the editors are filtered only by content mode and empty-coil type; the
                    // transition, look-at and JMP/CJ checks that FindNext applies are not made.
                    if (contentMode == SYMBOL_MODE.SM_SYMBOL || contentMode == SYMBOL_MODE.SM_SYMBOL_ADDRESS || (obj as ObjectTextBase).ObjectType == OBJECT_TYPE.GRAPHIC_PROG_EMPTY_COIL_EDITOR)
                    {
                        hasMatch = this.Replace(obj, info, index, (obj as ObjectTextBase).Text);
                    }

                    break;

                // 變數夾帶線
                case OBJECT_TYPE.GRAPHIC_PROG_ADDRESS_INFO_COMPARE_ADDRESS_EDITOR:
                    if (contentMode == SYMBOL_MODE.SM_ADDRESS)
                    {
                        // An empty, null or placeholder address text falls back to the symbol
                        // name, as in FindNext.
                        var newReplaceText = (obj as ObjAddressInfo).Text != string.Empty && (obj as ObjAddressInfo).Text != null
                                   && (obj as ObjAddressInfo).Text != GraphicProgCommon.ADDRESS_DEFAULT_STR ? (obj as ObjAddressInfo).Text : (obj as ObjAddressInfo).SymbolName;
                        hasMatch = this.Replace(obj, info, index, newReplaceText);
                    }

                    break;
            }

            return hasMatch;
        }

        #endregion

        #region Misc Function

        /// <summary>
        /// Returns the one-based position of the object whose ID equals objID, or 0 when there is
        /// none; for IDs [5, 9, 12], objID 9 gives 2.
        /// </summary>
        private int FindObjectIndex(List<ObjectBase> objs, long objID)
        {
            int count = 0;
            foreach (var obj in objs)
            {
                count++;
                if (obj.ID == objID)
                {
                    return count;
                }
            }

            // If the loop ended without a match, count equals the list size and is reset to 0:
            // objID 7 on [5, 9, 12] leaves count at 3 and returns 0, and an empty list also
            // returns 0.
            if (count == objs.Count)
            {
                count = 0;
            }

            return count;
        }

        #endregion
    }
}
