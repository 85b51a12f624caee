/*
 * Handlers called by the graphic renderer move the canvas's focus shapes to the object the
 * renderer reports: the active block shape, the active line, the default line, the area-selection
 * rectangle and the comment and box editors. A typical handler gives keyboard focus to its shape
 * and collapses the competing shapes. It then copies the network and object IDs and the highlight
 * rectangle onto that shape, invalidates it, and raises OnCanvasEditingNotificationEvent. State
 * shared across calls includes these shape instances, m_bDontScroll (written by DontScrollHandler,
 * read when a block is activated) and isUserTrigger. Tooltip helpers look up block data in
 * GraphicCanvasData by the active shape's IDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.UI.Utility.Option;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using Localization = PelreLin.DranoVel.Localization;
using ColorPattern = PelreLin.DranoVel.Programming.Model.ColorPattern;


namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public partial class LadderCanvasVM : Canvas
    {
        #region IGraphicRenderer Wroker Thread interface
        /// <summary>
        /// Opens the comment editor over an object, normalising the text first so null becomes
        /// empty. Text containing a newline is always left-aligned, whatever alignment was
        /// requested. The editor width comes from the longest line, capped by GetMaxEditorWidth.
        /// </summary>
        public void OnUpdateActiveCmntEditorHandler(long networkID, long objID, OBJECT_TYPE objType, string text,
            string referenceName, Rect edtArea, VerticalAlignment textVAlignment, HorizontalAlignment textHAlignment,
            List<BaseType> acceptVarTypeList, List<string> acceptAddressList, string secondaryCmtAddress, bool isUserTrigger)
        {
            ObjCommonEditor srcActiveCmntEditor = this.ActiveCmntEditor;
            text = (text == null) ? string.Empty : text;
            HorizontalAlignment editorHAlignment = (text.Contains("\n")) ? HorizontalAlignment.Left : textHAlignment;
            double maxWidth = GetMaxEditorWidth(text);

            // The network lookup is expected to yield a NetworkCanvasData, whose MaxCommentHeight
            // is the band the comment is centred in.
            NetworkCanvasData netCData = GraphicCanvasData.FindNetworkByUUID(networkID) as NetworkCanvasData;
            double maxHeader = netCData.MaxCommentHeight;
            double height = TextPattern.GetFormattedTextHeight(text, TextPattern.TextHeight, System.Windows.TextTrimming.None);
            // Centres the text vertically in that band; e.g. MaxCommentHeight 60 and text height
            // 20 give an offset of 20. Text taller than the band gives a negative offset.
            double offset = (maxHeader - height) / 2;
            NetworkCanvasData.ActiveEditorParameter param = new NetworkCanvasData.ActiveEditorParameter()
            {
                ObjID = objID,
                ObjType = objType,
                Text = text,
                ReferenceName = referenceName,
                EdtArea = edtArea,
                TextVAlignment = textVAlignment,
                TextHAlignment = editorHAlignment,
                AcceptVarTypeList = acceptVarTypeList,
                AcceptAddressList = acceptAddressList,
                IsUserTrigger = isUserTrigger,
                SecondaryCmtAddress = secondaryCmtAddress
            };
            // The editor instance captured before the update is passed in, and ActiveInfo is then
            // refreshed with the object's network, ID and type.
            this.UpdateActiveEditorContent(srcActiveCmntEditor, networkID, param, maxWidth, offset);
            this.ActiveInfo.UpdateInfo(ActiveCmntEditor, networkID, objID, objType);
        }
        /// <summary>
        /// Reports only whether the active block shape is currently visible.
        /// </summary>
        public bool OnIsShowActiveShapeBlockHandler()
        {
            bool isShow = false;

            if (this.ActiveShape.Visibility == Visibility.Visible)
            {
                isShow = true;
            }

            return isShow;
        }

        /// <summary>
        /// The IDs are written out even when the shape is hidden, so callers must check the
        /// returned visibility before trusting them.
        /// </summary>
        public bool OnGetActiveShapeBlockIDHandler(ref long networkID, ref long blockID)
        {
            networkID = this.ActiveShape.NetworkID;
            blockID = this.ActiveShape.ID;

            return this.ActiveShape.Visibility == Visibility.Visible;
        }

        /// <summary>
        /// Shows or hides the rubber-band area selection; the single-object shapes are collapsed
        /// first so only one kind of focus is visible.
        /// </summary>
        public void OnUpdateActiveAreaShapeHandler(
            long networkID,
            Rect area)
        {
            Keyboard.Focus(this.ActiveAreaSelectionShape);
            ActiveLine.Visibility = Visibility.Collapsed;
            ActiveDefaultLine.Visibility = Visibility.Collapsed;
            ActiveShape.Visibility = Visibility.Collapsed;

            ObjActiveShape srcShape = this.ActiveAreaSelectionShape;

            srcShape.NetworkID = networkID;

            // Keep last one blockid
            List<ObjectBase> currentList = GetCurrentAreaSelection();
            // Records the ID of the last object in the current area selection. An empty or null
            // selection leaves the previous ID in place.
            if (currentList != null && currentList.Count > 0)
            {
                srcShape.ID = (currentList.Last() as BlockBase).ID;
            }


            // With an empty rect the stored geometry is left unchanged and only visibility
            // changes.
            if (area == Rect.Empty)
            {
                //不重新渲染,隐藏
                this.HideActiveAreaSelection();
            }
            else
            {
                srcShape.X = area.X;
                srcShape.Y = area.Y;
                srcShape.Width = area.Width;
                srcShape.Height = area.Height;
                this.ShowActiveAreaSelection();
            }
            srcShape.InvalidateVisual();

            OnCanvasEditingNotificationEvent?.Invoke();
        }

        /// <summary>
        /// Hit test used while dragging or extending a selection; it is always false when the
        /// selection rectangle is hidden.
        /// </summary>
        public bool OnBlockIntersectWithAreaSelectionHandler(Rect blockArea)
        {
            bool result = false;

            if (this.IsShowActiveAreaSelection())
            {
                Rect areaArea = new Rect(this.ActiveAreaSelectionShape.X,
                                    this.ActiveAreaSelectionShape.Y,
                                    this.ActiveAreaSelectionShape.Width,
                                    this.ActiveAreaSelectionShape.Height);
                // Rect.IntersectsWith also counts rectangles that merely touch at an edge as
                // intersecting.
                if (areaArea.IntersectsWith(blockArea))
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Activates a single block: stores its identity on ActiveShape, positions the highlight,
        /// scrolls to it and updates the inline-ST debug flag.
        /// </summary>
        public void OnUpdateActiveShapeHandler(
            long networkID,
            long objID,
            OBJECT_TYPE objType,
            Rect hightlightArea,
            string referenceName,
            bool isReadOnly = false,//read only get contact address
            int    condition =0)
        {
            // Focus moves to the canvas before the early returns, so a missing block or a
            // load-only canvas still leaves the canvas focused.
            Keyboard.Focus(this);
			if (!CheckBlockIsExist(networkID, objID)) { return; }
            if (IsLoadContentOnly) { return; }

			// Past the guards IsLoadContentOnly is false, so the area selection below is always
			// hidden with a true argument.
			Keyboard.Focus(this.ActiveShape);
			ActiveLine.Visibility = Visibility.Collapsed;
			ActiveDefaultLine.Visibility = Visibility.Collapsed;
			HideActiveAreaSelection(!IsLoadContentOnly);

            ObjActiveShape srcShape = this.ActiveShape;

            srcShape.NetworkID = networkID;
            srcShape.ID       = objID;
            srcShape.ObjectType = objType;
            srcShape.ReferenceName = referenceName;
            srcShape.IsReadOnly = isReadOnly;
            srcShape.Condition = condition;
            // The hit type is derived from the object type with a downward insert direction, not
            // passed in by the caller.
            srcShape.HitType = Model.Utilities.GetHitType(objType, INSERT_DIRECTION.DOWN_DIRECT);

            this.SetActiveFocusArea(srcShape,
                                    srcShape.ObjectType,
                                    srcShape.HitType,
                                    hightlightArea.X,
                                    hightlightArea.Y,
                                    hightlightArea.Width,
                                    hightlightArea.Height);

			//Show Header Comment if any
			UpdateActiveShapeToolTip(objID, srcShape);        

            srcShape.Visibility = Visibility.Visible;
            srcShape.InvalidateVisual();
            // The network index is needed because scrolling is addressed by index rather than by
            // network ID.
            int netIndex = GraphicCanvasData.FindNetworkIndexByID(networkID);

            // DontScrollHandler can suppress this so that programmatic activation does not move
            // the viewport.
            if (!this.m_bDontScroll)
            {
                this.OnScrollToNetworkHandler(netIndex,
                    this.ActiveShape.X,
                    this.ActiveShape.Y,
                    this.ActiveShape.Width,
                    this.ActiveShape.Height);
            }

            OnCanvasEditingNotificationEvent?.Invoke();

            // The flag is true only while the activated block is inline structured text, and is
            // reset for every other block type. This lookup casts without a null check, so the
            // block is assumed to exist, which the earlier CheckBlockIsExist guard establishes.
            if (((GraphicCanvasData.FindBlockByUUID(networkID, objID) as BlockCanvasData)).ObjectType == OBJECT_TYPE.OBJ_INLINE_STRUCTRUE_TEXT)
            {
                DeviceInfoObject.BreakPointCollection.IsDebugInlineST = true;
            }
            else
            {
                DeviceInfoObject.BreakPointCollection.IsDebugInlineST = false;
            }
		}

        /// <summary>
        /// Activates a connecting line: clears pending context-menu operations, collapses the block
        /// and default-line shapes and reports an ON_LINE hit.
        /// </summary>
        public void OnUpdateActiveLineHandler(
			long networkID,
			long objID,
			OBJECT_TYPE objType,
			HIT_TYPE hitType,
			Rect hightlightArea)
		{
			Keyboard.Focus(this.ActiveLine);

			operationsContextMenu.Clear();
			
			ActiveShape.Visibility = Visibility.Collapsed;
            ActiveDefaultLine.Visibility = Visibility.Collapsed;
			this.HideActiveAreaSelection(!IsLoadContentOnly);

            // The hit is always reported as ON_LINE, while the caller's hitType is still the one
            // stored on the shape below.
            OnHitObjectActionHandler(networkID, objID, HIT_TYPE.ON_LINE, objType, 0, "");

            ObjActiveShape srcShape = this.ActiveLine;
            srcShape.NetworkID = networkID;
            srcShape.ID = objID;
            srcShape.ObjectType = objType;
            srcShape.HitType = hitType;

            this.SetActiveFocusArea(srcShape,
                                srcShape.ObjectType,
                                srcShape.HitType,
                                hightlightArea.X,
                                hightlightArea.Y,
                                hightlightArea.Width,
                                hightlightArea.Height);
            
            srcShape.Visibility = Visibility.Visible;
            // The active line is always drawn with the black ladder colour.
            srcShape.Stroke = ColorPattern.ToMediaColorBrush(PelreLin.DranoVel.Programming.Model.ColorPattern.ENUM_LD_COLOR.LD_CLR_BLACK);
            srcShape.InvalidateVisual();

            OnCanvasEditingNotificationEvent?.Invoke();
        }


        /// <summary>
        /// Same sequence as OnUpdateActiveLineHandler but for the default line.
        /// </summary>
        public void OnUpdateActiveDefaultLineHandler(
            long networkID,
            long objID,
            OBJECT_TYPE objType,
            HIT_TYPE hitType,
            Rect hightlightArea, bool isVisible = true)
        {
            Keyboard.Focus(this.ActiveDefaultLine);

            operationsContextMenu.Clear();

            ActiveShape.Visibility = Visibility.Collapsed;
            ActiveLine.Visibility = Visibility.Collapsed;
            this.HideActiveAreaSelection(!IsLoadContentOnly);

            OnHitObjectActionHandler(networkID, objID, HIT_TYPE.ON_LINE, objType, 0, "");

            ObjActiveShape srcShape = this.ActiveDefaultLine;
            srcShape.NetworkID = networkID;
            srcShape.ID = objID;
            srcShape.ObjectType = objType;
            srcShape.HitType = hitType;

            this.SetActiveFocusArea(srcShape,
                                srcShape.ObjectType,
                                srcShape.HitType,
                                hightlightArea.X,
                                hightlightArea.Y,
                                hightlightArea.Width,
                                hightlightArea.Height);

            // With isVisible false the shape still receives its IDs and geometry but is left
            // collapsed, so it can be shown later without being repositioned.
            if (isVisible)
            {
                srcShape.Visibility = Visibility.Visible;
                srcShape.Stroke = ColorPattern.ToMediaColorBrush(PelreLin.DranoVel.Programming.Model.ColorPattern.ENUM_LD_COLOR.LD_CLR_BLACK);
            }
            else
            {
                srcShape.Visibility = Visibility.Collapsed;
            }
            srcShape.InvalidateVisual();

            OnCanvasEditingNotificationEvent?.Invoke();
        }
		/// <summary>
		/// Only the active line is collapsed; the default line and the block shape keep their
		/// visibility.
		/// </summary>
		public void OnLostActiveLineFocusHandler()
		{
			if (ActiveLine.Visibility == Visibility.Visible)
			{
				ActiveLine.Visibility = Visibility.Collapsed;
			}
		}

        /// <summary>
        /// Forwards the current bookmark info from the canvas data to subscribers so they can
        /// re-sort.
        /// </summary>
        public void OnBookmarksUpdateSortIndexHandler()
        {
            var bookmarksInfo = GraphicCanvasData.GetBookmarksInfo();
            OnBookmarksUpdateSortIndexEvent?.Invoke(bookmarksInfo);
        }

        #endregion IGraphicRenderer Wroker Thread interface

        /// <summary>
        /// Stores the flag read by OnUpdateActiveShapeHandler before it scrolls.
        /// </summary>
        public void DontScrollHandler(bool bDontScroll) { this.m_bDontScroll = bDontScroll; }

        /// <summary>
        /// A null block yields a null ID, which never equals the active shape's ID, so nothing
        /// changes.
        /// </summary>
        public void OnPopupPinsTooltip(ObjectBase block)
        {
            if (block?.ID == ActiveShape.ID)
            {
                this.ActiveShape.ToolTip = OnGetCommentTooltipHandler();
            }
        }

        /// <summary>
        /// Builds a name tooltip for the active block only, and only if that block has a basic
        /// variable-type part.
        /// </summary>
        public void OnPopupBlockNameTooltip(ObjectBase block, Point cursorLocation)
        {
			if (block?.ID == ActiveShape.ID)
            {              
                var tmpBlock = (GraphicCanvasData
                                    .FindNetworkByUUID(activeShape.NetworkID) as NetworkCanvasData)?
                                        .FindBlockByUUID(activeShape.ID) as BlockCanvasData;
               
                IEnumerable<ObjectBase> tmpBlockParts = tmpBlock?.BlockParts?.OfType<ObjectBase>();
                if (tmpBlockParts != null)
                {
                    ObjBlockNameEditor varTextEditor = tmpBlockParts.FirstOrDefault(x => x.ObjectType == OBJECT_TYPE.OBJ_BLOCK_VAR_TYPE_BASIC) as ObjBlockNameEditor;
                    if (varTextEditor != null)
                    {
                        Rect screenRect = new Rect(varTextEditor.X, varTextEditor.Y, varTextEditor.Width, varTextEditor.Height);           // ToolTip Area

                        ToolTip toolTip = new ToolTip();

                        // For compare blocks a derived (custom) type name of the referenced
                        // variable wins. Otherwise the name of the first operation, compare or
                        // instruction part is used.
                        if (activeShape.ObjectType == OBJECT_TYPE.OBJ_CMP_BASIC || activeShape.ObjectType == OBJECT_TYPE.OBJ_CMP_BASIC_NO)
                        {
                            string variableName = activeShape.ReferenceName;
                            BaseType variableType = OnTryGetVarInLocalAndGlobalEvent?.Invoke(variableName)?.DataType;
                            string customTypeName = (variableType as DerivedType)?.Name;
                            if (customTypeName != null)
                            {
                                toolTip.Content = customTypeName ?? string.Empty;
                            }
                            else
                            {
                                var basicBlock = tmpBlockParts.FirstOrDefault(x =>
                                {
                                    return x.ObjectType == OBJECT_TYPE.OBJ_OP_BASIC || x.ObjectType == OBJECT_TYPE.OBJ_CMP_BASIC || x.ObjectType == OBJECT_TYPE.OBJ_CMP_BASIC_NO || x.ObjectType == OBJECT_TYPE.OBJ_INSTRUCT_BLOCK;
                                }) as ObjBlock;
                                // If no such part is found, the tooltip is still assigned but has
                                // no content.
                                if (basicBlock != null)
                                {
                                    toolTip.Content = basicBlock.BlockName ?? string.Empty;
                                }
                            }
                        }
                        else
                        {
                            // Every other block type shows its reference name.
                            toolTip.Content = activeShape.ReferenceName ?? string.Empty;
                        }

                        this.ActiveShape.ToolTip = toolTip;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the single tooltip instance owned by the canvas data rather than a new one.
        /// </summary>
        public ToolTip OnGetCommentTooltipHandler()
        {
            return GraphicCanvasData.CommentToolTip;
        }

        private void OnUpdateCommentTooltipHandler(double x, double y, string varName, string varComment, string address, string addressComment)
        {

        }

        /// <summary>
        /// Opens the in-place box editor over an object. Editing is allowed in online-edit mode, or
        /// in online-monitor mode when the canvas is not read-only. In any other mode only the
        /// selection is hidden and the notification raised.
        /// </summary>
        private void UpdateActiveBoxEditorContent(
        ObjBoxEditor activeBoxEditor,
        long networkID,
        long objID,
        OBJECT_TYPE objType,
        string text,
        string referenceName,
        Rect edtArea,
        VerticalAlignment textVAlignment,
        HorizontalAlignment textHAlignment,
        bool isUserTrigger = false)
        {
            Keyboard.Focus(this);

            this.HideActiveAreaSelection();
            if (this.OnlineMode == Model.ProgrammingDef.ONLINE_MODE.ONLINEEDIT ||
                (this.OnlineMode == Model.ProgrammingDef.ONLINE_MODE.ONLINE_MONITOR && !this.IsReadOnlyMode()))
            {
                activeBoxEditor.NetworkID = networkID;
                activeBoxEditor.ID = objID;
                activeBoxEditor.ObjectType = objType;
                activeBoxEditor.Text = text;
                // OriginalText keeps the starting text so later edits can be compared against it.
                activeBoxEditor.OriginalText = text;
                activeBoxEditor.Width = edtArea.Width;
                activeBoxEditor.X = edtArea.X;
                Thickness borderThickness =activeBoxEditor.BorderThickness;
                Thickness padding = activeBoxEditor.Padding;
                // Height is the measured text height plus the top and bottom border and padding;
                // e.g. text 16, borders 1+1 and padding 2+2 give 22.
                activeBoxEditor.Height = TextPattern.GetFormattedTextHeight(text, TextPattern.TextHeight, System.Windows.TextTrimming.None) + borderThickness.Top + borderThickness.Bottom + padding.Top + padding.Bottom;
                activeBoxEditor.Y = edtArea.Y;
                activeBoxEditor.IsSynToObj = false;
                activeBoxEditor.VerticalContentAlignment = VerticalAlignment.Top;
                activeBoxEditor.HorizontalContentAlignment = textHAlignment;


                activeBoxEditor.Visibility = Visibility.Visible;

                // Focus is queued on the dispatcher so it runs after the editor has become
                // visible.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    FocusOnActiveEditor(activeBoxEditor);
                }));
                this.isUserTrigger = isUserTrigger;
            }

            OnCanvasEditingNotificationEvent?.Invoke();
        }

        /// <summary>
        /// Picks the line with the most characters, not the widest when measured, so proportional
        /// fonts can make another line wider. On ties the first such line wins.
        /// </summary>
        private double GetMaxEditorWidth(string text)
        {
            string[] textRow = text.Split('\n');
            string res = string.Empty;
            foreach (var str in textRow)
            {
                if (str.Length > res.Length)
                    res = str;
            }
            double maxWidth = TextPattern.GetFormattedTextWidth(res, TextPattern.TextHeight, System.Windows.TextTrimming.None);
            // Caps the width at twice the active editor's width; e.g. an editor width of 100
            // limits the result to 200.
            if (maxWidth > (BlockSize.Instance().ACTIVE_EDITOR_SIZE.Width * 2))
                maxWidth = (BlockSize.Instance().ACTIVE_EDITOR_SIZE.Width * 2);

            return maxWidth;
        }

    }
}
