/*
 * Handles find-and-replace stepping for one network, folding of the network body and of its
 * comment, the visibility of comment objects inside blocks, comment height sizing and block
 * copying. Find and Replace run the pattern from StringMatch.GetRegEx over an object's display
 * text and act only on the first match. On that match they unfold the network if it is folded,
 * then raise eventObject calls to move to it, scroll to it and focus the editor. The folding state
 * lives in IsShowNetwork for the body and bCmnt for the comment. TriggerFoldingIn saves
 * FoldingOutHeight, and FoldingOut later passes that value back to TriggerFoldingOut. The
 * visibility and height code starts from BackgroundItems or Blocks and recurses by BlockType
 * through branch, continuous and normal blocks.
 */
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.Option;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;

using Option = PelreLin.DranoVel.Programming.Utility.Option;

namespace PelreLin.DranoVel.Programming.Model
{
    public partial class NetworkCanvasData : IGraphicLangAddressUsages, INetwork, IBoundary, IMonitorEventObject, INumberOfDecimalPlaceEventObject
    {
        #region Search & Replace

        /// <summary>
        /// Returns true when a match was brought into view and handed to the editor, and false when
        /// no pattern is built or displayText has no match. Every path inside the loop ends in
        /// break, so the body runs at most once and only the first match is used. isFirstFound is
        /// only ever set to true here, never cleared, so the caller's flag stays true once the
        /// search has moved to an object other than startObjectID.
        /// </summary>
        private bool Find(IObject obj, IFindReplaceInfo info, int index, long startObjectID, ref bool isFirstFound, string displayText)
        {
            var isRetVal = false;
            // A null pattern means there is nothing to search for, so the method returns false
            // without touching the view.
            Regex regEx = StringMatch.GetRegEx(info, true, "");
            if (regEx == null)
                return isRetVal;

            foreach (Match match in regEx.Matches(displayText))
            {
                if (obj.ID != startObjectID)
                    isFirstFound = true;

                //遇到摺疊的網路，則強制展開
                if (IsFoldingIn())
                {
                    // The network is unfolded before scrolling and focusing, so that the matched
                    // object is visible. FoldingOutHeight is the height that TriggerFoldingIn
                    // saved when the network was folded.
                    TriggerFoldingOut(FoldingOutHeight);
                    eventObject.UpdateCanvas(ID);
                    OnContentChanged();
                }

                //移動至有找到的網路
                eventObject.OnMoveToFoundNetworkHandler(this.BackgroundItems[0]);

                // This runs on every match, whether or not the unfold above happened. The move
                // call just before it reads BackgroundItems[0], so the network must have at least
                // one background item.
                OnContentChanged();

                //scroll view to object
                eventObject.OnScrollToNetworkHandler(index, (obj as ObjectTextBase).X, (obj as ObjectTextBase).Y, (obj as ObjectTextBase).Width, (obj as ObjectTextBase).Height);

                //取得block object
                var block = FindBlockByUUID(obj.ID) as BlockCanvasData;
                // When FindBlockByUUID does not yield a BlockCanvasData, block focus is skipped,
                // but the scroll and editor focus still happen.
                if (block != null)
                    OnFocusOnBlock(block, true);

                // Inline text objects are passed to NotifyInlineSTFindNext instead of the editor
                // focus path. If it returns false, Find returns false at once. If it returns true,
                // the search direction is reset to Down before Find returns true.
                if (obj is ObjInlineText)
                {
                    isRetVal = eventObject.NotifyInlineSTFindNext(info, obj as ObjInlineText);
                    if (isRetVal == false) break;

                    info.SetSearchDirection(SearchDirection.Down);
                    OnContentChanged();
                    break;
                }

                //focus to the result of text editor
                SyncTextValueToActiveEditor(obj as ObjectTextBase, false, false, false, false);

                // For all other objects, match.Index and match.Length are passed so the editor can
                // select the hit. The handler's result is then overwritten, so this path always
                // returns true.
                isRetVal = eventObject.OnFocusActiveEditorHandler(info, this.ID, obj.ID, obj.ObjectType, match.Index, match.Length);
                isRetVal = true;
                break;
            }
            return isRetVal;
        }

        /// <summary>
        /// Follows the same navigation steps as Find on the first match, with no start-object
        /// tracking. No replacement text is written into obj here: its Text is saved before the
        /// editor sync and restored after it, and the match is recorded in info.CurrentMatch.
        /// Returns false when no pattern is built or nothing matches.
        /// </summary>
        private bool Replace(IObject obj, IFindReplaceInfo info, int index, string displayText)
        {
            var isRetVal = false;
            // A null ReplaceEditorValue is treated as an empty replacement.
            var replace = info.ReplaceEditorValue == null ? string.Empty : info.ReplaceEditorValue;
            Regex regEx = StringMatch.GetRegEx(info, true, "");
            if (regEx == null)
                return isRetVal;

            foreach (Match match in regEx.Matches(displayText))
            {
                //遇到摺疊的網路，則強制展開
                if (IsFoldingIn())
                {
                    TriggerFoldingOut(FoldingOutHeight);
                    eventObject.UpdateCanvas(ID);
                    OnContentChanged();
                }
                //移動至有找到的網路
                eventObject.OnMoveToFoundNetworkHandler(this.BackgroundItems[0]);

                //取代字串以等待畫面更新
                displayText.Remove(match.Index, match.Length).Insert(match.Index, replace);

                //取代至物件屬性，並等待畫面更新
                ObjectTextBase replaceObj = obj as ObjectTextBase;
                // The text is captured before SyncTextValueToActiveEditor and the focus call, so
                // the value can be written back after them.
                string worker = replaceObj.Text;

                OnContentChanged();

                //scroll view to object
                eventObject.OnScrollToNetworkHandler(index, (obj as ObjectTextBase).X, (obj as ObjectTextBase).Y, (obj as ObjectTextBase).Width, (obj as ObjectTextBase).Height);

                //取得block object
                var block = FindBlockByUUID(obj.ID) as BlockCanvasData;
                if (block != null)
                    OnFocusOnBlock(block, true);

                // The sync and the focus run between the capture above and the restore below, so
                // replaceObj.Text leaves this method with the value it had before the sync.
                SyncTextValueToActiveEditor(obj as ObjectTextBase, false, false, false, false);
                eventObject.OnFocusActiveEditorHandler(info, this.ID, obj.ID, obj.ObjectType, match.Index, match.Length);

                //還原至屬性，以防止畫面興奇蹟自動同步
                replaceObj.Text = worker;
                // Redraws the object so it shows the restored text.
                replaceObj.InvalidateVisual();

                //紀錄最後找到的match以取得更多資訊
                info.CurrentMatch = match;

                // Only the first match is processed per call; the loop is left straight after
                // recording it.
                isRetVal = true;
                break;
            }

            return isRetVal;
        }

        //當搜尋有包含find keyword的StartObjectID時，將findBlockIndex改為該index
        private void UpdateFindBlockIndexByStartObjectID(long startObjectID)
        {
            // findObjs and findBlockIndex are fields shared with the search stepping. When the
            // current entry is not the start object, the list is scanned for the first entry with
            // that ID. For example, with IDs [5, 9, 12], findBlockIndex 0 and startObjectID 12,
            // the index becomes 2. If no entry matches, the index is left unchanged.
            // findBlockIndex must already be a valid index into findObjs, or the first read
            // throws.
            if (findObjs[findBlockIndex].ID != startObjectID)
            {
                for (int i = 0; i < findObjs.Count; i++)
                {
                    if (findObjs[i].ID == startObjectID)
                    {
                        findBlockIndex = i;
                        break;
                    }
                }
            }
        }

        #endregion Search & Replace

        /// <summary>
        /// Reflection lookup of a public instance property. It returns null when the runtime type
        /// of src has no such property, and throws NullReferenceException when src is null.
        /// </summary>
        public object GetPropValue(object src, string propName)
        {
            return src.GetType().GetProperty(propName)?.GetValue(src, null);
        }

        #region Network Calculation

        /// <summary>
        /// The getter reads bCmnt. The setter goes through FoldingOutComment or FoldingInComment,
        /// which do nothing when the comment is already in the requested state, so assigning the
        /// current value changes nothing.
        /// </summary>
        public bool IsShowNetworkComment
        {
            get
            {
                return bCmnt;
            }
            set
            {
                if (value)
                    FoldingOutComment();
                else
                    FoldingInComment();
            }
        }

        #endregion Network Calculation

        #region Fold/Unfold Network

        /// <summary>
        /// "Folded" is defined only as the opposite of IsShowNetwork; the comment state plays no
        /// part.
        /// </summary>
        public bool IsFoldingIn()
        {
            return !IsShowNetwork;
        }

        /// <summary>
        /// Returns the new folded state: true after folding in, false after folding out.
        /// </summary>
        public bool ToggleFolding()
        {
            if (IsShowNetwork)
                FoldingIn();
            else
                FoldingOut();
            return !IsShowNetwork;
        }

        /// <summary>
        /// Folding moves the title to the right of the header bar, LABEL_TITLE_HORIZENTAL_SPACE
        /// past it and level with it, then hides the body. The current Height is then saved as
        /// FoldingOutHeight, never below NETWORK_HEIGHT. For example, if NETWORK_HEIGHT were 80, a
        /// Height of 120 would store 120 and a Height of 50 would store 80.
        /// </summary>
        public void TriggerFoldingIn()
        {
            // Both the header and the title must exist; a null from either lookup throws when the
            // title position is set.
            IBoundary networkBarHeader = FindBackgroundObject(OBJECT_TYPE.OBJ_NETWORK_BAR_HEADER) as IBoundary;
            var networkTitle = FindBackgroundObject(OBJECT_TYPE.OBJ_NETWORK_TITLE) as IBoundary;
            networkTitle.X = networkBarHeader.X + networkBarHeader.Width + NetworkSize.LABEL_TITLE_HORIZENTAL_SPACE;
            networkTitle.Y = networkBarHeader.Y;
            FoldingInBody();

            IsShowNetwork = false;
            FoldingOutHeight = this.Height > NetworkSize.NETWORK_HEIGHT ? this.Height : NetworkSize.NETWORK_HEIGHT;
        }

        /// <summary>
        /// The title is placed after the network comment with a COMMENT_SPACE gap and level with
        /// the comment-folding toggle. Only the title is null-checked; the comment and the toggle
        /// are dereferenced whenever a title exists. After that the body is shown and the network
        /// is marked as shown.
        /// </summary>
        public void TriggerFoldingOut(double height)
        {
            IBoundary commentFolding = FindBackgroundObject(OBJECT_TYPE.OBJ_NETWORK_COMMENT_FOLDING) as IBoundary;
            var networkComment = FindBackgroundObject(OBJECT_TYPE.OBJ_NETWORK_COMMENT) as IBoundary;
            var networkTitle = FindBackgroundObject(OBJECT_TYPE.OBJ_NETWORK_TITLE) as IBoundary;
            if (networkTitle != null)
            {
                networkTitle.X = networkComment.X + networkComment.Width + NetworkSize.COMMENT_SPACE;
                networkTitle.Y = commentFolding.Y;
            }

            FoldingOutBody();
            IsShowNetwork = true;
        }

        /// <summary>
        /// The guard makes repeated calls harmless. Find calls TriggerFoldingOut directly after its
        /// own IsFoldingIn check.
        /// </summary>
        public void FoldingIn()
        {
            if (IsShowNetwork)
                TriggerFoldingIn();
        }

        /// <summary>
        /// Uses the height saved by the last TriggerFoldingIn.
        /// </summary>
        public void FoldingOut()
        {
            if (!IsShowNetwork)
                TriggerFoldingOut(FoldingOutHeight);
        }

        #endregion Fold/Unfold Network

        #region Fold/Unfold Network Comments

        public bool IsFoldingInComment()
        {
            return !bCmnt;
        }

        /// <summary>
        /// Flips the comment state through the guarded methods below, so bCmnt and the item
        /// visibility change together.
        /// </summary>
        public void ToggleCommentFolding()
        {
            if (bCmnt)
            {
                FoldingInComment();
            }
            else
            {
                FoldingOutComment();
            }
        }

        /// <summary>
        /// bCmnt is cleared before the comment items are hidden, so IsShowNetworkComment already
        /// reads false while they are being hidden.
        /// </summary>
        public void FoldingInComment()
        {
            if (bCmnt)
            {
                bCmnt = false;
                FoldingInComments();
            }
        }

        public void FoldingOutComment()
        {
            if (!bCmnt)
            {
                bCmnt = true;
                FoldingOutComments();
            }
        }

        /// <summary>
        /// Hides symbol/address comments in the top-level normal and branch blocks; other top-level
        /// block types fall through the switch. With addressCmt false, comments that are not for an
        /// address are hidden; with true, address comments are hidden.
        /// </summary>
        public void FoldingInBlocksComment(bool addressCmt = false)
        {
            foreach (BlockBase block in this.Blocks)
            {
                switch (block.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        FoldingInBlocksComment(block as BlockCanvasData, addressCmt);
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        FoldingInBlocksComment(block as BlockBranchData, addressCmt);
                        break;
                }
            }
        }

        /// <summary>
        /// The same walk for showing comments. Normal blocks show them only while IsShowNetwork is
        /// true, so comments in a folded network stay hidden.
        /// </summary>
        public void FoldingOutBlocksComment(bool addressCmt = false)
        {
            foreach (BlockBase block in this.Blocks)
            {
                switch (block.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        FoldingOutBlocksComment(block as BlockCanvasData, addressCmt);
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        FoldingOutBlocksComment(block as BlockBranchData, addressCmt);
                        break;
                }
            }
        }

        /// <summary>
        /// Folding the body hides background decorations and block contents together.
        /// </summary>
        private void FoldingInBody()
        {
            SetBackgroundItemsVisiblity(Visibility.Hidden);
            SetBlockItemsVisiblity(Visibility.Hidden);
        }

        private void FoldingOutBody()
        {
            SetBackgroundItemsVisiblity(Visibility.Visible);
            SetBlockItemsVisiblity(Visibility.Visible);
        }

        /// <summary>
        /// Each background type has its own rule. The body-folding toggle only records the folded
        /// state. The title stays visible when folding in because it was moved beside the header.
        /// Comment-related items change only while the network comment is shown, so a folded
        /// comment stays hidden after the body unfolds. Types not listed keep their visibility.
        /// </summary>
        private void SetBackgroundItemsVisiblity(Visibility visibility)
        {
            foreach (IObject item in this.BackgroundItems)
            {
                switch (item.ObjectType)
                {
                    case OBJECT_TYPE.OBJ_NETWORK_BODY_FOLDING:
                        (item as ObjNetworkBodyFolding).IsFoldingIn = visibility == Visibility.Hidden ? true : false;
                        break;
                    case OBJECT_TYPE.OBJ_NETWORK_TITLE:
                        // When unfolding, the title follows the comment state and is visible only
                        // if the network comment is shown.
                        if (visibility == Visibility.Hidden)
                            (item as ObjectBase).Visibility = Visibility.Visible;
                        else
                        {
                            if (IsShowNetworkComment)
                                (item as ObjectBase).Visibility = Visibility.Visible;
                            else
                                (item as ObjectBase).Visibility = Visibility.Hidden;
                        }
                        (item as ObjectBase)?.InvalidateVisual();
                        break;
                    case OBJECT_TYPE.OBJ_NETWORK_COMMENT:
                    case OBJECT_TYPE.OBJ_NETWORK_COMMENT_SCROLL_LINE:
                    case OBJECT_TYPE.OBJ_NETWORK_COMMENT_VALUE_SCROLL:
                        if (IsShowNetworkComment)
                        {
                            (item as ObjectBase).Visibility = visibility;
                            (item as ObjectBase)?.InvalidateVisual();
                        }
                        break;
                    case OBJECT_TYPE.OBJ_NETWORK_COMMENT_FOLDING:
                        // The comment-folding toggle always takes the new visibility, but its
                        // IsFoldingIn is updated only while the comment is shown.
                        if (IsShowNetworkComment)
                            (item as ObjNetworkCommentFolding).IsFoldingIn = visibility == Visibility.Hidden ? true : false;
                        (item as ObjectBase).Visibility = visibility;
                        (item as ObjectBase)?.InvalidateVisual();
                        break;
                }
            }
        }

        /// <summary>
        /// The symbol mode is read once from the handler and passed down the whole recursive walk
        /// over Blocks.
        /// </summary>
        private void SetBlockItemsVisiblity(Visibility visibility)
        {
            bool isShowRegisterComment = OnIsShowRegisterCommentHandler();
            SYMBOL_MODE symbolMode = OnGetSymbolModeHandler();
            SetBlockItemsVisiblity(Blocks, visibility, isShowRegisterComment, symbolMode);
        }

        /// <summary>
        /// Branch fold markers are hidden on fold. On unfold they take their own
        /// FoldingOutVisibility rather than Visible, so each marker keeps its own state. The
        /// branch's BlockParts are then walked.
        /// </summary>
        private void SetBlockItemsVisiblity(BlockBranchData block, Visibility visibility, bool isShowRegisterComment, SYMBOL_MODE mode)
        {
            foreach (IObject item in block.BranchParts)
            {
                if (item.ObjectType == OBJECT_TYPE.OBJ_FOLDING)
                {
                    var folding = item as IFoldingProperty;
                    if (visibility == Visibility.Hidden)
                        (item as ObjectBase).Visibility = visibility;
                    else
                        (item as ObjectBase).Visibility = folding.FoldingOutVisibility;
                    (item as ObjectBase).InvalidateVisual();
                }
            }

            SetBlockItemsVisiblity(block.BlockParts, visibility, isShowRegisterComment, mode);
        }

        private void SetBlockItemsVisiblity(BlockContinuousData block, Visibility visibility, bool isShowRegisterComment, SYMBOL_MODE mode)
        {
            SetBlockItemsVisiblity(block.BlockParts, visibility, isShowRegisterComment, mode);
        }

        /// <summary>
        /// Dispatches by BlockType. foreach casts every entry to BlockBase, so a part that is not a
        /// BlockBase throws InvalidCastException.
        /// </summary>
        private void SetBlockItemsVisiblity(List<ObjectBase> blockParts, Visibility visibility, bool isShowRegisterComment, SYMBOL_MODE mode)
        {
            foreach (BlockBase block in blockParts)
            {
                switch (block.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        SetBlockItemsVisiblity(block as BlockBranchData, visibility, isShowRegisterComment, mode);
                        break;
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        SetBlockItemsVisiblity(block as BlockCanvasData, visibility, isShowRegisterComment, mode);
                        break;
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        SetBlockItemsVisiblity(block as BlockContinuousData, visibility, isShowRegisterComment, mode);
                        break;
                }
            }
        }

        /// <summary>
        /// Sets visibility on the objects of a normal block according to the symbol mode. Object
        /// types not listed keep their current visibility.
        /// </summary>
        private void SetBlockItemsVisiblity(BlockCanvasData block, Visibility visibility, bool isShowRegisterComment, SYMBOL_MODE mode)
        {
            foreach (IObject item in block.BlockParts)
            {
                switch (item.ObjectType)
                {
                    case OBJECT_TYPE.OBJ_SYMBOL_ADDRESS_COMMENT:
                        (item as ObjectBase).Visibility = visibility;
                        (item as ObjectBase)?.InvalidateVisual();
                        break;
                    case OBJECT_TYPE.OBJ_ADDRESS_REGISTER_COMMENT:
                        // Address register comments are only ever shown here, never hidden, and
                        // only in the address modes. Folding leaves them untouched.
                        if (mode == SYMBOL_MODE.SM_ADDRESS || mode == SYMBOL_MODE.SM_SYMBOL_ADDRESS)
                        {
                            if (visibility == Visibility.Visible)
                            {
                                (item as ObjectBase).Visibility = visibility;
                                (item as ObjectBase)?.InvalidateVisual();
                            }
                        }

                        break;
                    case OBJECT_TYPE.OBJ_INSTRUCTION_SYMBOL:
                    case OBJECT_TYPE.OBJ_INSTRUCTION_OPERAND_SYMBOL:
                    case OBJECT_TYPE.OBJ_INSTRUCTION_INPUT_COMMENT:
                    case OBJECT_TYPE.OBJ_INSTRUCTION_OUTPUT_COMMENT:
                    case OBJECT_TYPE.OBJ_INSTRUCTION_INPUT_COMMENT_OPERAND:
                    case OBJECT_TYPE.OBJ_INSTRUCTION_OUTPUT_COMMENT_OPERAND:
                        // Symbol names and the instruction input/output comments change only in
                        // SM_SYMBOL or SM_SYMBOL_ADDRESS; in other modes they keep their current
                        // visibility.
                        if (mode == SYMBOL_MODE.SM_SYMBOL || mode == SYMBOL_MODE.SM_SYMBOL_ADDRESS)
                        {
                            (item as ObjectBase).Visibility = visibility;
                            (item as ObjectBase)?.InvalidateVisual();
                        }

                        break;
                    case OBJECT_TYPE.OBJ_INSTRUCTION:
                    case OBJECT_TYPE.OBJ_INSTRUCTION_SYMBOL_COMMENT:
                    case OBJECT_TYPE.OBJ_COMMENT:
                    case OBJECT_TYPE.OBJ_CASE_NO:
                    case OBJECT_TYPE.OBJ_CASE_COMMENT:
                    case OBJECT_TYPE.OBJ_CHAR:
                    case OBJECT_TYPE.OBJ_FB_INPUT_COMMENT:
                    case OBJECT_TYPE.OBJ_FB_OUTPUT_COMMENT:
                    case OBJECT_TYPE.OBJ_FB_INPUT_RETURN_COMMENT:
                    case OBJECT_TYPE.OBJ_FB_OUTPUT_RETURN_COMMENT:
                        (item as ObjectBase).Visibility = visibility;
                        (item as ObjectBase)?.InvalidateVisual();
                        break;
                    case OBJECT_TYPE.OBJ_ADDRESS:
                    case OBJECT_TYPE.OBJ_ADDRESS_COMMENT:
                    case OBJECT_TYPE.OBJ_SYMBOL_SYSREGISTER_DESCRIPTION:
                    case OBJECT_TYPE.OBJ_INSTRUCTION_PARAMETER:
                    case OBJECT_TYPE.OBJ_LABEL:
                    case OBJECT_TYPE.OBJ_CASE_VALUE:
                    case OBJECT_TYPE.OBJ_CASE_SYMBOL:
                    case OBJECT_TYPE.OBJ_JUMP_LABEL:
                    case OBJECT_TYPE.OBJ_FB_INPUT_NAME:
                    case OBJECT_TYPE.OBJ_FB_OUTPUT_NAME:
                    case OBJECT_TYPE.OBJ_INSTRUCTION_INPUT_NAME:
                    case OBJECT_TYPE.OBJ_INSTRUCTION_OUTPUT_NAME:
                        (item as ObjectBase).Visibility = visibility;
                        (item as ObjectBase)?.InvalidateVisual();
                        break;
                }
            }
        }

        /// <summary>
        /// Sets the comment toggle to folded and hides the comment, its scroll items and the title.
        /// Items of other types are untouched.
        /// </summary>
        private void FoldingInComments()
        {
            foreach (IObject item in this.BackgroundItems)
            {
                var itemType = item.ObjectType;
                if (itemType == OBJECT_TYPE.OBJ_NETWORK_COMMENT_FOLDING)
                {
                    (item as ObjNetworkCommentFolding).IsFoldingIn = true;
                    (item as ObjNetworkCommentFolding).InvalidateVisual();
                }
                else if (itemType == OBJECT_TYPE.OBJ_NETWORK_COMMENT ||
                        itemType == OBJECT_TYPE.OBJ_NETWORK_TITLE ||
                        itemType == OBJECT_TYPE.OBJ_NETWORK_COMMENT_SCROLL_LINE ||
                        itemType == OBJECT_TYPE.OBJ_NETWORK_COMMENT_VALUE_SCROLL)
                {
                    (item as ObjectBase).Visibility = Visibility.Hidden;
                    (item as ObjectBase).InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// The reverse of FoldingInComments: the toggle is set to unfolded and the same four item
        /// types become Visible.
        /// </summary>
        private void FoldingOutComments()
        {
            foreach (IObject item in this.BackgroundItems)
            {
                var itemType = item.ObjectType;
                if (itemType == OBJECT_TYPE.OBJ_NETWORK_COMMENT_FOLDING)
                {
                    (item as ObjNetworkCommentFolding).IsFoldingIn = false;
                    (item as ObjNetworkCommentFolding)?.InvalidateVisual();
                }
                else if (itemType == OBJECT_TYPE.OBJ_NETWORK_COMMENT ||
                        itemType == OBJECT_TYPE.OBJ_NETWORK_TITLE ||
                        itemType == OBJECT_TYPE.OBJ_NETWORK_COMMENT_SCROLL_LINE ||
                        itemType == OBJECT_TYPE.OBJ_NETWORK_COMMENT_VALUE_SCROLL)
                {
                    (item as ObjectBase).Visibility = Visibility.Visible;
                    (item as ObjectBase)?.InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// Returns the distance from the title's top to the bottom of the comment value-scroll
        /// item. As a side effect it first recomputes that item's Height with
        /// GetNetworkCommentValueHeight. For example, a title at Y 10 and a value scroll at Y 30
        /// with height 50 give 80 - 10 = 70. The loop stops at the first value scroll, so a title
        /// that comes after it in BackgroundItems is not counted. With no value scroll, bottom
        /// stays 0.
        /// </summary>
        private double foldingHeight()
        {
            double height = 0d;
            double bottom = 0d;
            foreach (IObject item in this.BackgroundItems)
            {
                if (item.ObjectType == OBJECT_TYPE.OBJ_NETWORK_TITLE)
                {
                    height = (item as IBoundary).Y;
                }
                if (item.ObjectType == OBJECT_TYPE.OBJ_NETWORK_COMMENT_VALUE_SCROLL)
                {
                    var commentObj = item as ObjectTextBase;
                    commentObj.Height = GetNetworkCommentValueHeight(commentObj);

                    bottom = (item as IBoundary).Y + (item as IBoundary).Height;
                    break;
                }
            }
            return bottom - height;
        }

        /// <summary>
        /// The rule for which comments to hide works like this: addressCmt false hides comments
        /// whose IsForAddress is false, and addressCmt true hides those whose IsForAddress is true.
        /// Other comments keep their visibility.
        /// </summary>
        private void FoldingInBlocksComment(BlockCanvasData block, bool addressCmt = false)
        {
            foreach (IObject item in block.BlockParts)
            {
                if (item.ObjectType == OBJECT_TYPE.OBJ_SYMBOL_ADDRESS_COMMENT)
                {
                    var comment = item as ObjSymbolAddressComment;
                    if (!addressCmt && !comment.IsForAddress)
                        (item as ObjectTextBase).Visibility = Visibility.Hidden;
                    else if (addressCmt && comment.IsForAddress)
                        (item as ObjectTextBase).Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Inside a branch, normal and continuous parts are visited; the continuous overload in
        /// turn handles normal and branch parts, so the recursion alternates between the two.
        /// </summary>
        private void FoldingInBlocksComment(BlockBranchData block, bool addressCmt = false)
        {
            foreach (BlockBase blockPart in block.BlockParts)
            {
                switch (blockPart.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        FoldingInBlocksComment(blockPart as BlockCanvasData, addressCmt);
                        break;
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        FoldingInBlocksComment(blockPart as BlockContinuousData, addressCmt);
                        break;
                }
            }
        }

        private void FoldingInBlocksComment(BlockContinuousData block, bool addressCmt = false)
        {
            foreach (BlockBase blockPart in block.BlockParts)
            {
                switch (blockPart.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        FoldingInBlocksComment(blockPart as BlockCanvasData, addressCmt);
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        FoldingInBlocksComment(blockPart as BlockBranchData, addressCmt);
                        break;
                }
            }
        }

        /// <summary>
        /// Applies the same IsForAddress rule as FoldingInBlocksComment, but shows the comments,
        /// and only while the network body is shown.
        /// </summary>
        private void FoldingOutBlocksComment(BlockCanvasData block, bool addressCmt = false)
        {
            foreach (IObject item in block.BlockParts)
            {
                if (item.ObjectType == OBJECT_TYPE.OBJ_SYMBOL_ADDRESS_COMMENT)
                {
                    var comment = item as ObjSymbolAddressComment;
                    if (IsShowNetwork)
                    {
                        if (!addressCmt && !comment.IsForAddress)
                            (item as ObjectTextBase).Visibility = Visibility.Visible;
                        else if (addressCmt && comment.IsForAddress)
                            (item as ObjectTextBase).Visibility = Visibility.Visible;
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors the fold-in branch walk, visiting normal and continuous parts.
        /// </summary>
        private void FoldingOutBlocksComment(BlockBranchData block, bool addressCmt = false)
        {
            foreach (BlockBase blockPart in block.BlockParts)
            {
                switch (blockPart.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        FoldingOutBlocksComment(blockPart as BlockCanvasData, addressCmt);
                        break;
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        FoldingOutBlocksComment(blockPart as BlockContinuousData, addressCmt);
                        break;
                }
            }
        }

        private void FoldingOutBlocksComment(BlockContinuousData block, bool addressCmt = false)
        {
            foreach (BlockBase blockPart in block.BlockParts)
            {
                switch (blockPart.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        FoldingOutBlocksComment(blockPart as BlockCanvasData, addressCmt);
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        FoldingOutBlocksComment(blockPart as BlockBranchData, addressCmt);
                        break;
                }
            }
        }
        #endregion Fold/Unfold Network Comments

        #region Comment Scrolling

        /// <summary>
        /// Starts from REGISTER_COMMENT_SIZE height as the floor. A normal block counts only when
        /// its ObjectType is OBJ_INSTRUCTION, OBJ_INSTRUCTION_SYMBOL_COMMENT or OBJ_CASE_COMMENT,
        /// and such blocks must contain an ObjSymbolAddressComment, or the read throws. SM_SYMBOL
        /// measures SymbolComment; every other mode, including SM_SYMBOL_ADDRESS, measures
        /// AddressComment. Branches are searched recursively, and the largest value is also stored
        /// in MaxCommentHeight.
        /// </summary>
        public double GetMaxCommentsHeight(SYMBOL_MODE mode)
        {
            double maxCommentsHeight = blockSizeDef.REGISTER_COMMENT_SIZE.Height;
            foreach (BlockBase block in Blocks)
            {
                switch (block.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        var instance = ((BlockCanvasData)block).ObjectType;
                        if (instance != OBJECT_TYPE.OBJ_INSTRUCTION &&
                            instance != OBJECT_TYPE.OBJ_INSTRUCTION_SYMBOL_COMMENT &&
                            instance != OBJECT_TYPE.OBJ_CASE_COMMENT)
                            continue;

                        ObjSymbolAddressComment commentObj = ((BlockCanvasData)block).FindBlockPart(OBJECT_TYPE.OBJ_SYMBOL_ADDRESS_COMMENT, HIT_TYPE.Object) as ObjSymbolAddressComment;
                        string commentText = string.Empty;
                        if (mode == SYMBOL_MODE.SM_SYMBOL)
                            commentText = commentObj.SymbolComment;
                        else
                            commentText = commentObj.AddressComment;

                        double height = GetDefaultMaxCommentsHeight(commentText);
                        maxCommentsHeight = height > maxCommentsHeight ? height : maxCommentsHeight;
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        var branchMaxHeight = GetMaxCommentsHeight(mode, block);
                        maxCommentsHeight = branchMaxHeight > maxCommentsHeight ? branchMaxHeight : maxCommentsHeight;
                        break;
                }
            }
            MaxCommentHeight = maxCommentsHeight;
            return maxCommentsHeight;
        }

        /// <summary>
        /// Same per-block rule as the public overload, but nested branch and continuous parts both
        /// recurse. Each level starts from the REGISTER_COMMENT_SIZE floor, so the result is never
        /// lower than it.
        /// </summary>
        private double GetMaxCommentsHeight(SYMBOL_MODE mode, BlockBase block)
        {
            double maxCommentsHeight = blockSizeDef.REGISTER_COMMENT_SIZE.Height;
            foreach (BlockBase blockPart in block.BlockParts)
            {
                switch (blockPart.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        var instance = ((BlockCanvasData)blockPart).ObjectType;
                        if (instance != OBJECT_TYPE.OBJ_INSTRUCTION &&
                            instance != OBJECT_TYPE.OBJ_INSTRUCTION_SYMBOL_COMMENT &&
                            instance != OBJECT_TYPE.OBJ_CASE_COMMENT)
                            continue;

                        ObjSymbolAddressComment commentObj = ((BlockCanvasData)blockPart).FindBlockPart(OBJECT_TYPE.OBJ_SYMBOL_ADDRESS_COMMENT, HIT_TYPE.Object) as ObjSymbolAddressComment;
                        string commentText = string.Empty;
                        if (mode == SYMBOL_MODE.SM_SYMBOL)
                            commentText = commentObj.SymbolComment;
                        else
                            commentText = commentObj.AddressComment;

                        double height = GetDefaultMaxCommentsHeight(commentText);
                        maxCommentsHeight = height > maxCommentsHeight ? height : maxCommentsHeight;
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        var blockMaxHeight = GetMaxCommentsHeight(mode, blockPart);
                        maxCommentsHeight = blockMaxHeight > maxCommentsHeight ? blockMaxHeight : maxCommentsHeight;
                        break;
                }
            }
            return maxCommentsHeight;
        }

        /// <summary>
        /// Clamps the measured text height between the register-comment height and the maximum
        /// comment height. For example, with limits 18 and 54, a measured 5 becomes 18 and a
        /// measured 80 becomes 54.
        /// </summary>
        private double GetDefaultMaxCommentsHeight(string text)
        {
            //calculate the input text height
            double height = TextPattern.GetFormattedTextHeight(text, TextPattern.TextHeight, TextTrimming.None);
            //use the minimum height as the calculate initial base
            if (height < blockSizeDef.REGISTER_COMMENT_SIZE.Height)
            {
                height = blockSizeDef.REGISTER_COMMENT_SIZE.Height;
            }

            //use the maximum height as the height limitation
            if (height > blockSizeDef.MAX_COMMENT_SIZE.Height)
            {
                height = blockSizeDef.MAX_COMMENT_SIZE.Height;
            }
            return height;
        }

        #endregion Comment Scrolling

        #region CSV IO
        /// <summary>
        /// Copies normal and branch blocks with the matching CopyBlock overload and passes
        /// isCreateNewID through. Blocks of other types are left out, so the result can be shorter
        /// than the input.
        /// </summary>
        public List<ObjectBase> Copy(List<ObjectBase> blocks, bool isCreateNewID = true)
        {
            var newBlocks = new List<ObjectBase>();

            foreach (BlockBase block in blocks)
            {
                switch (block.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        var newBlock = this.CopyBlock(block as BlockCanvasData, isCreateNewID);
                        newBlocks.Add(newBlock);
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        var newBlockBranch = this.CopyBlock(block as BlockBranchData, isCreateNewID);
                        newBlocks.Add(newBlockBranch);
                        break;
                }
            }

            return newBlocks;
        }
        #endregion CSV IO
    }
}
