/*
 * Keeps the canvas's list of networks in step with the editor: moving the active editor between
 * networks, opening the label, title and comment editors, and selecting, unselecting, enabling,
 * folding and range-mapping networks. Nearly every method walks or indexes the shared `networks`
 * list and casts each entry to NetworkCanvasData, so that list must hold only that type. The
 * shared state is `currNetworkIndex`, `LastSelectedNetworkID`, the find/replace indexes and the
 * comment-visibility flags. The select methods write `currNetworkIndex` and clear find/replace
 * state, and the MoveTo… methods read it back. Background editors are wired to
 * `ObjHitNetworkBgEditor` by BindingBackgroundElements and must be detached again by
 * UnBindingBackgroundElements.
 */
using DevExpress.Xpf.Editors;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;
using PelreLin.DranoVel.Programming.Utility.Option;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using System.Linq;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Programming.Address.Usage;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Core;

namespace PelreLin.DranoVel.Programming.Model
{
    public partial class GraphicProgCanvasData : GraphicProgBase, IFindReplace, IAddressUsageFunction, IGraphicLangAddressUsages,INetworkEventObject, IDisposable
    {
        /// <summary>
        ///網路在LD編輯區的移動
        /// </summary>
        public bool MoveToNextNetworkFirstBlockEditor(NetworkCanvasData network, ref bool isFocusOnNetwork)
        {
            // Moves editing to the network after the current index. If FindNextNetworkByUUID
            // returns the current network itself, there is nowhere to go, so false comes back and
            // isFocusOnNetwork is left unchanged.
            bool isMove = false;
            INetwork currNetwork = FindNetworkByIndex(this.CurrentNetworkIndex);
            INetwork nextNwInfo = FindNextNetworkByUUID(currNetwork.ID);

            // A match on ID means the lookup gave back the starting network, so nothing is
            // selected and no editor event is raised.
            if (currNetwork.ID == nextNwInfo.ID)
            {
                return isMove;
            }

            NetworkCanvasData nextNetwork = nextNwInfo as NetworkCanvasData;

            // A network with no blocks has no part to edit, so its first background object is
            // selected and the caller is told focus is now on the network itself rather than on an
            // editor.
            if (nextNetwork.BlockObjs().Count == 0)
            {
                eventObject.NetworkOperations(nextNetwork.BackgroundObjs(false)[0], true, false);
                isFocusOnNetwork = true;

                isMove = true;
            }
            else
            {
                // The target is looked up again with FindNextEditableNetworkByUUID, which can
                // return a different network than nextNwInfo. The first editable part of that
                // network's first block is cast to ObjectTextBase and becomes the editor target.
                nextNetwork = FindNextEditableNetworkByUUID(currNetwork.ID) as NetworkCanvasData;
                ObjectTextBase objText = (nextNetwork.FindFirstBlock() as BlockCanvasData).FindFirstEditableBlockPart() as ObjectTextBase;

                // Selecting the network's first background object before raising the editor update
                // keeps the selection and the open editor on the same network.
                eventObject.NetworkOperations(nextNetwork.BackgroundObjs(false)[0], true, false);

                // Text, reference name, bounds, alignment and accepted variable types are all
                // copied so the editor opens exactly over the block part and offers the right
                // types.
                NetworkCanvasData.ActiveEditorParameter activeEditorParameter = new NetworkCanvasData.ActiveEditorParameter()
                {
                    ObjID = objText.ID,
                    ObjType = objText.ObjectType,
                    Text = objText.Text,
                    ReferenceName = objText.ReferenceName,
                    EdtArea = new Rect(objText.X, objText.Y, objText.Width, objText.Height),
                    TextVAlignment = objText.VerticalAlignment,
                    TextHAlignment = objText.HorizontalAlignment,
                    AcceptVarTypeList = objText.AcceptVarTypeList
                };
                // The editor update is raised with the ID of the network that was moved to.
                eventObject.OnUpdateActiveEditorHandler(nextNetwork.ID, activeEditorParameter);
                // In this branch isFocusOnNetwork is not written, so it keeps whatever the caller
                // passed in.
                isMove = true;
            }
            return isMove;
        }


        #region for next/prev network

        /// <summary>
        /// Plain wrapper over `currNetworkIndex` with no range check. Several methods below write
        /// the field directly, so this property and those methods always agree.
        /// </summary>
        public int CurrentNetworkIndex
        {
            set
            {
                currNetworkIndex = value;
            }
            get
            {
                return currNetworkIndex;
            }
        }

        public long CurrentNetworkID
        {
            get
            {
                // Stays 0 when the current index does not resolve to a NetworkCanvasData.
                // ToggleSingleNetwork treats 0 the same way, as "no network".
                long networkID = 0;
                NetworkCanvasData network = FindNetworkByIndex(CurrentNetworkIndex) as NetworkCanvasData;

                if (null != network)
                {
                    networkID = network.ID;
                }

                return networkID;
            }
        }

        #endregion
    

        #region Graphic

        public void SyncNetworksBodyWidth(double width)
        {
            foreach(INetwork network in networks)
            {
                // Each network is expected to own a NETWORK_BODY background object; the result of
                // the cast is used without a null check.
                ObjNetworkBody networkBody = ((network as NetworkCanvasData).FindBackgroundObject(OBJECT_TYPE.NETWORK_BODY) as ObjNetworkBody);
                // The body fills what is left of the total width after the head. For example, a
                // total width of 800 and a head width of 60 gives a body width of 740.
                networkBody.Width = width - NetworkSize.HEAD_SIZE.Width;
            }
        }

        public bool UpdateContentSymbolAddressMode(SYMBOL_MODE symbolMode)
        {
            // Returns false without redrawing when the mode is unchanged, so repeated calls with
            // the same mode cost nothing. True means the mode changed and the canvas was redrawn.
            if (this.symbolMode == symbolMode)
                return false;
            this.symbolMode = symbolMode;

            // The project-level event object, when present, is told the new mode before the canvas
            // redraw.
            if (this.ProjectEventObject != null)
                this.ProjectEventObject.SetSymbolMode(symbolMode);

            UpdateCanvas(true, false);

            return true;
        }

        public int UpdateFunctionBlocksInfo()
        {
            // Adds up each network's own count of updated function blocks. For example, networks
            // reporting 2, 0 and 3 give 5.
            int iDirtyCount = 0;
            foreach (NetworkCanvasData network in networks)
            {
                iDirtyCount += network.UpdateFunctionBlocksInfo();
            }
            return iDirtyCount;
        }

        public bool CheckFunctionBlocksInfo(List<string> DirtyPouList)
        {
            bool result = false;
            foreach (INetwork network in networks)
            {
                // The non-short-circuit `|=` means every network is asked, even after an earlier
                // one has already made the result true.
                result |= (network as NetworkCanvasData).IsFunctionBlockDirty(DirtyPouList);
            }
            return result;
        }

        public int UpdateFunctionBlocksInfo(long networkID)
        {
            int iDirtyCount = 0;
            NetworkCanvasData network = FindNetworkByUUID(networkID) as NetworkCanvasData;
            // `iDirtyCount` is always 0 here, so the result is just the network's own count. The
            // ID must match a network, because the lookup result is dereferenced directly.
            return iDirtyCount + network.UpdateFunctionBlocksInfo(); ;
        }

        public int UpdateLogicCommandBlocksInfo()
        {
            // Same summing pattern as the function-block update, applied to logic-command blocks
            // across all networks.
            int iDirtyCount = 0;
            foreach (NetworkCanvasData network in networks)
            {
                iDirtyCount += network.UpdateLogicCommandBlocksInfo();
            }
            return iDirtyCount;
        }

        public int UpdateLogicCommandBlocksInfo(long networkID)
        {
            int iDirtyCount = 0;
            NetworkCanvasData network = FindNetworkByUUID(networkID) as NetworkCanvasData;
            // As with the function-block overload, the result is the single network's count, and
            // the ID must resolve.
            return iDirtyCount + network.UpdateLogicCommandBlocksInfo();
        }

        public void UpdateBlocksID(long networkID)
        {
            // Unlike the update overloads above, an unknown ID is silently ignored here.
            NetworkCanvasData network = FindNetworkByUUID(networkID) as NetworkCanvasData;
            if (network != null)
                network.UpdateBlocksID();
        }

        public int UpdateNetworkLabelInfo()
        {
            int iUpdatedCount = 0;
            foreach (NetworkCanvasData network in networks)
            {
                // Only networks whose label info actually changed are re-shown and counted, so the
                // result is the number of labels that changed.
                if (network.UpdateNetworkLabelInfo())
                {
                    network.ShowNetworkLabel();
                    iUpdatedCount++;
                }
            }
            return iUpdatedCount;
        }

        /// <summary>
        /// For every network, refreshes compile info from in/out links and then walks the top-level
        /// blocks. A top-level branch whose part tree yields true from CheckBranchCloseFlag gets
        /// IsExistCloseBranch cleared.
        /// </summary>
        public void UpdateBranchMpsFlag(bool isCheckContinuousBlocks = true)
        {
            foreach (NetworkCanvasData network in networks)
            {
                // The link-based compile info is refreshed before any block is inspected.
                network.UpdateCompilerInfoWithInOutLink();
                foreach (ObjectBase block in network.BlockObjs())
                {
                    if (block is BlockBranchData)
                    {
                        if (CheckBranchCloseFlag(((BlockBranchData)block).BlockParts, isCheckContinuousBlocks))
                        {
                            ((BlockBranchData)block).IsExistCloseBranch = false;
                        }
                    }
                    else if (block is BlockContinuousData)
                    {
                        // The return value is dropped: a continuous block's own result changes no
                        // flag here, and the call is made only for the flags it clears on nested
                        // branches.
                        CheckBranchCloseFlag(((BlockContinuousData)block).BlockParts, isCheckContinuousBlocks);
                    }
                }
            }
        }

        public void UpdateBranchMpsFlag(NetworkCanvasData network, bool isCheckContinuousBlocks = true)
        {
            // Single-network form of the pass above, with the same order: link info first, then
            // the block walk.
            network.UpdateCompilerInfoWithInOutLink();
            foreach (ObjectBase block in network.BlockObjs())
            {
                if (block is BlockBranchData)
                {
                    if (CheckBranchCloseFlag(((BlockBranchData)block).BlockParts, isCheckContinuousBlocks))
                    {
                        ((BlockBranchData)block).IsExistCloseBranch = false;
                    }
                }
                else if (block is BlockContinuousData)
                {
                    CheckBranchCloseFlag(((BlockContinuousData)block).BlockParts, isCheckContinuousBlocks);
                }
            }
        }

        /// <summary>
        /// Returns true when any part in the list is an MPS object, looking inside nested branches
        /// and, when isCheckContinuousBlocks is set, inside continuous blocks. An empty list
        /// returns false. As a side effect, each nested branch other than the first part with a
        /// true result gets IsExistCloseBranch cleared. For example, parts [Branch A (has MPS),
        /// Branch B (has MPS)] return true, clear B, and leave A's flag untouched.
        /// </summary>
        private bool CheckBranchCloseFlag(List<ObjectBase> BlockParts, bool isCheckContinuousBlocks = true)
        {
            bool result = false;
            bool bFirst = true;
            foreach (ObjectBase block in BlockParts)
            {
                if (block is BlockBranchData)
                {
                    // The first part sets the result by plain assignment. Because result starts
                    // false, this gives the same value as OR-ing.
                    if (bFirst)
                    {
                        result = CheckBranchCloseFlag(((BlockBranchData)block).BlockParts, isCheckContinuousBlocks);
                        // bFirst drops after the first part of any kind, so only the list's very
                        // first part takes the assignment path.
                        bFirst = false;
                    }
                    else
                    {
                        bool rst = CheckBranchCloseFlag(((BlockBranchData)block).BlockParts, isCheckContinuousBlocks);
                        if (rst)
                            ((BlockBranchData)block).IsExistCloseBranch = false;
                        result |= rst;
                    }
                }
                else if (block is BlockContinuousData)
                {
                    if (bFirst)
                    {                        
                        // With isCheckContinuousBlocks false, a leading continuous block adds
                        // nothing to the result but still ends the first-part case.
                        if (isCheckContinuousBlocks)
                        {
                            result = CheckBranchCloseFlag(((BlockContinuousData)block).BlockParts, isCheckContinuousBlocks);
                        }
                        bFirst = false;
                    }
                    else
                    {
                        if(isCheckContinuousBlocks)
                            result |= CheckBranchCloseFlag(((BlockContinuousData)block).BlockParts, isCheckContinuousBlocks);
                    }
                }
                else
                {
                    if (bFirst)
                    {
                        // Parts that are neither branch nor continuous block are cast to
                        // BlockCanvasData, and their IsMpsObj value feeds the result.
                        result = ((BlockCanvasData)block).IsMpsObj;
                        bFirst = false;
                    }
                    else
                    {
                        result = result || ((BlockCanvasData)block).IsMpsObj;
                    }
                }
            }
            return result;
        }

        #endregion

        #region ISelectable

        public IBoundary Boundary()
        {
            // The canvas itself has no boundary of its own, so this always returns null.
            return null;
        }

        #endregion

        public bool IsInsertFirstNetwork()
        {
            // True only when exactly one network exists; zero networks or more than one give
            // false.
            if (networks.Count == 1)
                return true;
            else
                return false;
        }

        public INetwork PrevIndexNetwork(long networkID)
        {
            // Returns the network just before the one with the given ID. It returns null when that
            // network is first in the list or the ID is not found.
            INetwork result = null;
            int i = 0;
            foreach (INetwork network in networks)
            {
                if (network.ID == networkID && i > 0)
                {
                    result = networks.ElementAt<INetwork>(i - 1);
                    break;
                }
                i++;
            }
            return result;
        }
       
        /*********************************************Begin for createNetwork*************************************************/


        /// <summary>
        /// 生成新網路頁程式
        /// </summary>
        /// <param name="prevNWData">顯示模式時若原先為空則傳入null,非顯示模式則直接取Prev mNetwork</param>
        public void CreateNetworkCanvasData(NetworkCanvasData newNW, NetworkCanvasData prevNWData, int sequenceNumber)
        {
            // Building is delegated to the new network, which also receives the canvas's `Colors`.
            newNW.CreateNetworkCanvasData(newNW, prevNWData, sequenceNumber, Colors);
        }

        public void ObjHitNetworkBgEditor(long networkID, object sender, MouseButtonEventArgs e)
        {
            // Any visible editor is written back to its text object first, so its pending edit is
            // kept before the editor is moved to the new object.
            UIElement activeEditor = eventObject.OnGetActiveEditorHandler();
            if (activeEditor != null && activeEditor.Visibility == Visibility.Visible)
            {
                SyncActiveEditorValueToText(activeEditor, null, false, false);
            }

            ITextProperty textprop = sender as ITextProperty;
            IObject theObject = sender as IObject;
            // The hit object is selected whatever its type. Only the three editor types in the
            // switch below also open an editor.
            eventObject.NetworkOperations(theObject, true, false);

            OBJECT_TYPE objType = theObject.ObjectType;
            string text = (sender as ITextProperty).Text;
            if (objType == OBJECT_TYPE.NETWORK_LABEL_EDITOR)
            {
                // An empty label is replaced by the default name from `tempLabelNameController`,
                // so the label editor opens pre-filled. This applies only to the label editor, not
                // the title or comment editors.
                if (text == string.Empty)
                {
                    text = tempLabelNameController.GetDefaultLabelName();
                }
            }

            switch (objType)
            {
                case OBJECT_TYPE.NETWORK_LABEL_EDITOR:
                case OBJECT_TYPE.NETWORK_TITLE_EDITOR:
                case OBJECT_TYPE.NETWORK_COMMENT_EDITOR:
                    {
                        // The sender must also implement IBoundary; its rectangle becomes the
                        // editor area.
                        IBoundary theBoundary = sender as IBoundary;
                        NetworkCanvasData.ActiveEditorParameter activeEditorParameter = new NetworkCanvasData.ActiveEditorParameter()
                        {
                            ObjID = theObject.ID,
                            ObjType = objType,
                            Text = text,
                            ReferenceName = textprop.ReferenceName,
                            EdtArea = new Rect(theBoundary.X, theBoundary.Y, theBoundary.Width, theBoundary.Height),
                            TextVAlignment = textprop.VerticalAlignment,
                            TextHAlignment = textprop.HorizontalAlignment
                        };

                        // The editor event is raised with the networkID passed in, not one read
                        // from the sender.
                        eventObject.OnUpdateActiveEditorHandler(networkID, activeEditorParameter);

                        break;
                    }
                // Other object types are only selected; no editor is opened for them.
                default:
                    {
                        // DO Nothing
                        break;
                    }
            }
        }

        private void BindingBackgroundElements(NetworkCanvasData nw)
        {
            // Nothing is wired for a network whose background list is null or empty, even if
            // editor objects could be found.
            List<ObjectBase> backgroundObjs = nw.BackgroundObjs(false);
            if (null != backgroundObjs
                && backgroundObjs.Count > 0)
            {
                ObjNetworkLabelEditor objNetworkLabelEditor = nw.FindBackgroundObject(OBJECT_TYPE.NETWORK_LABEL_EDITOR) as ObjNetworkLabelEditor;
                if (null != objNetworkLabelEditor)
                {
                    objNetworkLabelEditor.OnHitNetworkBgEditorEvent += new OnHitNetworkBgEditorHandler(ObjHitNetworkBgEditor);
                    // Only the label editor also sends its empty-label event to the owning
                    // network.
                    objNetworkLabelEditor.OnEmptyLabelEvent += new EventHandler(nw.OnEmptyLabel);
                }

                ObjNetworkTitleEditor objNetworkTitleEditor = nw.FindBackgroundObject(OBJECT_TYPE.NETWORK_TITLE_EDITOR) as ObjNetworkTitleEditor;
                if (null != objNetworkTitleEditor)
                {
                    objNetworkTitleEditor.OnHitNetworkBgEditorEvent += new OnHitNetworkBgEditorHandler(ObjHitNetworkBgEditor);
                }

                ObjNetworkCommentEditor objNetworkCommentEditor = nw.FindBackgroundObject(OBJECT_TYPE.NETWORK_COMMENT_EDITOR) as ObjNetworkCommentEditor;
                if (null != objNetworkCommentEditor)
                {
                    objNetworkCommentEditor.OnHitNetworkBgEditorEvent += new OnHitNetworkBgEditorHandler(ObjHitNetworkBgEditor);
                }
            }
        }

        private void UnBindingBackgroundElements(NetworkCanvasData nw)
        {
            // Mirrors BindingBackgroundElements. Removing with a new delegate works because
            // delegates compare equal by target and method, so every `+=` there needs a matching
            // `-=` here.
            List<ObjectBase> backgroundObjs = nw.BackgroundObjs(false);
            if (null != backgroundObjs
                && backgroundObjs.Count > 0)
            {
                ObjNetworkLabelEditor objNetworkLabelEditor = nw.FindBackgroundObject(OBJECT_TYPE.NETWORK_LABEL_EDITOR) as ObjNetworkLabelEditor;
                if (null != objNetworkLabelEditor)
                {
                    objNetworkLabelEditor.OnHitNetworkBgEditorEvent -= new OnHitNetworkBgEditorHandler(ObjHitNetworkBgEditor);
                    objNetworkLabelEditor.OnEmptyLabelEvent -= new EventHandler(nw.OnEmptyLabel);
                }

                ObjNetworkTitleEditor objNetworkTitleEditor = nw.FindBackgroundObject(OBJECT_TYPE.NETWORK_TITLE_EDITOR) as ObjNetworkTitleEditor;
                if (null != objNetworkTitleEditor)
                {
                    objNetworkTitleEditor.OnHitNetworkBgEditorEvent -= new OnHitNetworkBgEditorHandler(ObjHitNetworkBgEditor);
                }

                ObjNetworkCommentEditor objNetworkCommentEditor = nw.FindBackgroundObject(OBJECT_TYPE.NETWORK_COMMENT_EDITOR) as ObjNetworkCommentEditor;
                if (null != objNetworkCommentEditor)
                {
                    objNetworkCommentEditor.OnHitNetworkBgEditorEvent -= new OnHitNetworkBgEditorHandler(ObjHitNetworkBgEditor);
                }
            }
        }

        public void ShowNetworkLabel(long networkID)
        {
            // An unknown ID is ignored.
            NetworkCanvasData nwData = FindNetworkByUUID(networkID) as NetworkCanvasData;
            if (nwData == null)
                return;
            nwData.ShowNetworkLabel();

            ObjNetworkLabelEditor nwLabelEditor = nwData.FindBackgroundObject(OBJECT_TYPE.NETWORK_LABEL_EDITOR) as ObjNetworkLabelEditor;
            // After the label is shown, the label editor is opened as if it had been clicked; e is
            // passed as null.
            this.ObjHitNetworkBgEditor(nwData.ID, nwLabelEditor, null);
        }

        public void MoveToCurrentNetworkTitle()
        {
            NetworkCanvasData nwCanvasData = FindNetworkByIndex(CurrentNetworkIndex) as NetworkCanvasData;
            // The comment area is expanded before the title editor is opened on the network at the
            // current index, which must resolve.
            nwCanvasData.FoldingOutComment();
            ObjectTextBase nwTitleEditor = nwCanvasData.FindBackgroundObject(OBJECT_TYPE.NETWORK_TITLE_EDITOR) as ObjectTextBase;
            this.ObjHitNetworkBgEditor(nwCanvasData.ID, nwTitleEditor, null);
        }

        public void MoveToCurrentNetworkComment()
        {
            NetworkCanvasData nwCanvasData = FindNetworkByIndex(CurrentNetworkIndex) as NetworkCanvasData;
            // Same steps as for the title, but the comment editor object is opened.
            nwCanvasData.FoldingOutComment();
            ObjectTextBase nwCommentEditor = nwCanvasData.FindBackgroundObject(OBJECT_TYPE.NETWORK_COMMENT_EDITOR) as ObjectTextBase;
            this.ObjHitNetworkBgEditor(nwCanvasData.ID, nwCommentEditor, null);
        }

        /// <summary>
        /// TRUE: network is at folding-in status
        /// </summary>
        public bool ToggleNetworkFolding(long networkID)
        {
            NetworkCanvasData nwCanvasData = FindNetworkByUUID(networkID) as NetworkCanvasData;
            // The returned value reports the new state, true meaning folded in, and is handed back
            // to the caller after the network has been selected.
            bool isFoldingIn = nwCanvasData.ToggleFolding();
            nwCanvasData.ObjHitSelect(networkID, HIT_TYPE.CLICK);

            // Only in program-monitor, monitor and debug modes is the visible device list
            // refreshed.
            ProgrammingDef.ONLINE_MODE mode = OnGetOnlineModeHandler();
            switch (mode)
            {
                case ProgrammingDef.ONLINE_MODE.MODE_MONITOR_PROGRAM:
                case ProgrammingDef.ONLINE_MODE.MODE_MONITOR:
                case ProgrammingDef.ONLINE_MODE.MODE_DEBUG:
                    // Queued at DispatcherPriority.Loaded, so the refresh runs after WPF has
                    // finished the layout pass that the new folding state triggers.
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, new Action(() =>
                    {
                        RefreshVisibleDeviceList();
                    }));
                    break;
                default:
                    break;
            }

            return isFoldingIn;
        }

        /// <summary>
        /// 目前選取的NETWORK顯示/隱藏COMMENT
        /// </summary>
        public void ToggleCurrentNetworkCommentFolding()
        {
            NetworkCanvasData nwCanvasData = FindNetworkByIndex(CurrentNetworkIndex) as NetworkCanvasData;
            // Toggles the comment of the network at the current index, then reselects that network
            // by its own ID.
            nwCanvasData.ToggleCommentFolding();
            nwCanvasData.ObjHitSelect(nwCanvasData.ID, HIT_TYPE.CLICK);
        }

        public void ToggleNetworkCommentFolding(long networkID)
        {
            NetworkCanvasData nwCanvasData = FindNetworkByUUID(networkID) as NetworkCanvasData;
            // Same as the current-network form, but the network is found by ID, which must exist.
            nwCanvasData.ToggleCommentFolding();
            nwCanvasData.ObjHitSelect(networkID, HIT_TYPE.CLICK);
        }

        // 所有NETWORK顯示/隱藏
        public void ToggleAllNetworksFolding()
        {
            // Each network flips its own comment state, so mixed states stay mixed: an open
            // comment closes and a closed one opens.
            foreach (INetwork nwObj in networks)
            {
                (nwObj as NetworkCanvasData).ToggleCommentFolding();
            }
        }

        // 全部NETWORK的COMMENT顯示 
        public void FoldingOutAllNetworksComment()
        {
            // The canvas flag makes repeated calls do nothing. Each network is also folded out so
            // its comment can be shown.
            if (!IsShowNetworkComment)
            {
                foreach (INetwork nwObj in networks)
                {
                    NetworkCanvasData nwCanvasData = nwObj as NetworkCanvasData;
                    nwCanvasData.FoldingOut();
                    nwCanvasData.FoldingOutComment();
                }
                IsShowNetworkComment = true;
            }
        }

        // 全部NETWORK的COMMENT隱藏
        public void FoldingInAllNetworksComment()
        {
            // Only networks that are shown have their comments folded in. The flag is cleared for
            // the whole canvas either way.
            if (IsShowNetworkComment)
            {
                foreach (INetwork nwObj in networks)
                {
                    if ((nwObj as NetworkCanvasData).IsShowNetwork)
                    {
                        (nwObj as NetworkCanvasData).FoldingInComment();
                    }
                }
                IsShowNetworkComment = false;
            }
        }


        // 全部NETWORK的COMMENT顯示 
        public void FoldingOutAllBlockRegistersComment()
        {
            // Passing true to FoldingOutBlocksComment selects register comments; the var-comment
            // methods below pass false. Each kind has its own guard flag.
            if (!IsShowRegisterComment)
            {
                foreach (INetwork nwObj in networks)
                {
                    (nwObj as NetworkCanvasData).FoldingOutBlocksComment(true);
                }
                IsShowRegisterComment = true;
            }
        }

        // 全部NETWORK的COMMENT顯示 
        public void FoldingOutAllBlockVarsComment()
        {
            // Var-comment counterpart guarded by IsShowVarComment, so it does not affect the
            // register-comment state.
            if (!IsShowVarComment)
            {
                foreach (INetwork nwObj in networks)
                {
                    (nwObj as NetworkCanvasData).FoldingOutBlocksComment(false);
                }
                IsShowVarComment = true;
            }
        }

        // 全部NETWORK的COMMENT隱藏
        public void FoldingInAllBlockRegistersComment()
        {
            // Register comments are hidden in every network, whether or not that network is shown.
            if (IsShowRegisterComment)
            {
                foreach (INetwork nwObj in networks)
                {
                    (nwObj as NetworkCanvasData).FoldingInBlocksComment(true);
                }
                IsShowRegisterComment = false;
            }
        }

        // 全部NETWORK的COMMENT隱藏
        public void FoldingInAllBlockVarsComment()
        {
            // Var-comment hide, guarded by its own flag in the same way.
            if (IsShowVarComment)
            {
                foreach (INetwork nwObj in networks)
                {
                    (nwObj as NetworkCanvasData).FoldingInBlocksComment(false);
                }
                IsShowVarComment = false;
            }
        }

 

        #region For NW_UnSelect

        public bool UnSelectNetworkByIndex(int networkIndex)
        {
            bool ret = false;

            // An invalid index or a network that is not selected gives false and changes nothing.
            if (this.IsValidNetworkIndex(networkIndex))
            {
                NetworkCanvasData NwCanvasData = this.networks.ElementAt<INetwork>(networkIndex) as NetworkCanvasData;

                if (NwCanvasData.IsSelected)
                {
                    NwCanvasData.UnSelect(false);

                    // A disabled network is given both UnSelect and UnSelectDisabled so both of
                    // its selection looks are cleared.
                    if (!NwCanvasData.Enabled)
                    {
                        NwCanvasData.UnSelectDisabled(false);
                    }

                    ret = true;
                }
            }

            return ret;
        }

        public bool FindHeadSelectedNetwokIdx_Above(long networkID, ref int headSelectedNetworkIdx_Above)
        {
            // Finds the index of the topmost network in a run of selected networks at or above the
            // given one. The ID must resolve, because its IsSelected value is read directly.
            NetworkCanvasData currNetwork = FindNetworkByUUID(networkID) as NetworkCanvasData;
            int headSelectedNwIdx = 0;
            int currNwIdx = FindNetworkIndexByID(networkID);

            if (currNetwork.IsSelected)
            {
                // The current network is selected: walk up to the first unselected network, and
                // the run starts one below it. If the run reaches the top, the result stays at its
                // default of 0.
                for (int i = (currNwIdx - 1); i >= 0; i--)
                {
                    if (((networks[i]) as NetworkCanvasData).IsSelected != true)
                    {
                        headSelectedNwIdx = i + 1;
                        break;
                    }
                }

                headSelectedNetworkIdx_Above = headSelectedNwIdx;
                return true;
            }

            // The current network is not selected: the first selected network above it is found,
            // then the top of that run. For example, with 2 and 3 selected and current index 5,
            // the outer loop stops at 3, the inner loop finds 1 unselected, and the result is 2.
            for (int outerIdx = (currNwIdx - 1); outerIdx >= 0; outerIdx--)
            {
                if (((networks[outerIdx]) as NetworkCanvasData).IsSelected != true)
                    continue;

                for (int innerIdx = (outerIdx - 1); innerIdx >= 0; innerIdx--)
                {
                    if (((networks[innerIdx]) as NetworkCanvasData).IsSelected != true)
                    {
                        headSelectedNwIdx = innerIdx + 1;
                        break;
                    }
                }

                headSelectedNetworkIdx_Above = headSelectedNwIdx;
                return true;
            }

            // No selected network above gives -1 and false.
            headSelectedNetworkIdx_Above = -1;
            return false;
        }

        public bool FindHeadSelectedNetwokIdx_Below(long networkID, ref int headSelectedNetworkIdx_Below)
        {
            // Mirror of the upward search. The default is the last index, used when a selected run
            // reaches the bottom of the list.
            NetworkCanvasData currNetwork = FindNetworkByUUID(networkID) as NetworkCanvasData;
            int headSelectedNwIdx = networks.Count - 1;
            int currNwIdx = FindNetworkIndexByID(networkID);

            if (currNetwork.IsSelected)
            {
                for (int i = (currNwIdx + 1); i < networks.Count; i++)
                {
                    if (((networks[i]) as NetworkCanvasData).IsSelected != true)
                    {
                        headSelectedNwIdx = i - 1;
                        break;
                    }
                }

                headSelectedNetworkIdx_Below = headSelectedNwIdx;
                return true;
            }

            // For example, with 8 networks, 4 and 5 selected and current index 1, the outer loop
            // stops at 4, the inner loop finds 6 unselected, and the result is 5.
            for (int outerIdx = (currNwIdx + 1); outerIdx < networks.Count; outerIdx++)
            {
                if (((networks[outerIdx]) as NetworkCanvasData).IsSelected != true)
                    continue;

                for (int innerIdx = (outerIdx + 1); innerIdx < networks.Count; innerIdx++)
                {
                    if (((networks[innerIdx]) as NetworkCanvasData).IsSelected != true)
                    {
                        headSelectedNwIdx = innerIdx - 1;
                        break;
                    }
                }

                headSelectedNetworkIdx_Below = headSelectedNwIdx;
                return true;
            }

            // No selected network below gives -1 and false.
            headSelectedNetworkIdx_Below = -1;
            return false;
        }

        public bool UnSelectNetworkByUUID(long networkID)
        {
            bool isUnSelect = false;

            INetwork network = FindNetworkByUUID(networkID);
            // Returns false only when the ID is not found. A found network that was already
            // unselected still gives true.
            if (null != network)
            {
                UnSelectNetwork((network as NetworkCanvasData));
                isUnSelect = true;
            }

            return isUnSelect;
        }

        public bool CheckAndUnSelectNetwork(long networkID)
        {
            if (currNetworkIndex >= 0)
            {
                INetwork network = this.FindNetworkByIndex(currNetworkIndex);
                if (network != null)
                {
                    // Unselects only when the given ID is the current network; any other ID leaves
                    // the selection alone and gives false.
                    if (network.ID.Equals(networkID))
                    {
                        UnSelectNetwork((network as NetworkCanvasData));
                        return true;
                    }
                }
            }

            return false;
        }

        public void UnSelectNetwork(NetworkCanvasData NwCanvasData)
        {
            // Disabled networks need both calls, the same pattern used by every unselect path in
            // this file.
            NwCanvasData.UnSelect(false);

            if (!NwCanvasData.Enabled)
            {
                NwCanvasData.UnSelectDisabled(false);
            }
        }

        /// <summary>
        /// Defaults isForColorSettingApply to true, whereas SelectAllNetworks defaults the same
        /// flag to false.
        /// </summary>
        public void UnSelectAllNetworks(bool isForColorSettingApply = true)
        {
            foreach (INetwork network in this.networks)
            {
                NetworkCanvasData nw = network as NetworkCanvasData;

                nw.UnSelect(isForColorSettingApply);
                if (!nw.Enabled)
                {
                    nw.UnSelectDisabled(isForColorSettingApply);
                }
            }
        }

        #endregion

        #region For NW_Select

        public bool SelectNetworkContinuouslyByUUID(long networkID)
        {
            // Everything is unselected first, so the result is exactly the range between the
            // clicked network and the anchor, inclusive.
            UnSelectAllNetworks();

            int nwIdx = FindNetworkIndexByID(networkID);
            // The anchor is the last network selected singly; it is not updated here, so repeated
            // range clicks keep the same anchor.
            int lastSelectedNwIdx = FindNetworkIndexByID(LastSelectedNetworkID);

            // The indexes are swapped so the loop always runs upward. For example, an anchor at 6
            // and a click on 2 select 2 through 6.
            if (nwIdx > lastSelectedNwIdx)
            {
                int temp = lastSelectedNwIdx;
                lastSelectedNwIdx = nwIdx;
                nwIdx = temp;
            }

            for (int idx = nwIdx; idx <= lastSelectedNwIdx; idx++)
            {
                NetworkCanvasData ncd = networks[idx] as NetworkCanvasData;
                // Find/replace state is cleared for each network in the range. `currNetworkIndex`
                // is not changed by a range selection.
                ClearFindReplaceInfo(idx);
                ncd.Select(false);
                if (!ncd.Enabled)
                {
                    ncd.SelectDisabled(false);
                }
            }

            return true;
        }

        private void ClearFindReplaceInfo(int networkIndex)
        {
            // Both canvas-level find indexes are reset to -1 along with the network's own
            // find/replace info.
            this.findNetworkIndex = -1;
            this.endFindNetworkIndex = -1;
            (networks[networkIndex] as NetworkCanvasData).ClearFindReplaceInfo();
        }

        public bool SelectFirstNetwork()
        {
            bool isSelectedFirst = false;

            // The first network is added to the selection without clearing any others, and becomes
            // the current network.
            if (networks.Count > 0)
            {
                NetworkCanvasData nwCanvasData = networks[0] as NetworkCanvasData;
                nwCanvasData.Select(false);
                if (!nwCanvasData.Enabled)
                {
                    nwCanvasData.SelectDisabled(false);
                }

                isSelectedFirst = true;

                currNetworkIndex = 0;
                ClearFindReplaceInfo(0);
            }

            return isSelectedFirst;
        }

        public override IObject FindNextFocusNetworkByDeleteNetworks(List<long> deleteNetworksID)
        {
            IObject rtn = null;
            // Returns null when the number of IDs to delete equals the number of networks, meaning
            // nothing would remain to focus.
            if (deleteNetworksID.Count == networks.Count)
            {
                return null;
            }
            List<long> networksID = new List<long>();
            foreach (INetwork network in this.networks)
            {
                networksID.Add(network.ID);
            }
            bool isFind = false;
            long prevNetworkID = 0;
            // Only the last entry of the list is used as the anchor, so the order of
            // deleteNetworksID affects the result.
            long lastDeleteNetworkID = deleteNetworksID.Last<long>();
            foreach (long networkID in networksID)
            {
                // The network right after the anchor in list order supplies its body object. For
                // example, with A B C D and [B, C] deleted, D's body is returned.
                if (isFind)
                {
                    rtn = (this.FindNetworkByUUID(networkID) as NetworkCanvasData).FindBackgroundObject(OBJECT_TYPE.NETWORK_BODY);
                    break;
                }
                if (networkID == lastDeleteNetworkID)
                {
                    isFind = true;
                }
                // Tracks the last network not being deleted, seen up to the point where the
                // network after the anchor is taken.
                if (!deleteNetworksID.Contains(networkID))
                {
                    prevNetworkID = networkID;
                }
            }
            if (rtn == null)
            {
                // Fallback when the anchor is last in the list. For example, deleting [C, D] from
                // A B C D gives B's body. `?.` yields null when the lookup finds no network.
                rtn = (this.FindNetworkByUUID(prevNetworkID) as NetworkCanvasData)?.FindBackgroundObject(OBJECT_TYPE.NETWORK_BODY);
            }
            return rtn;
        }

        public bool SelectNetworkByIndex(int idx)
        {
            // An index at or beyond the count gives false without any lookup.
            return (this.networks.Count > idx) ? this.SelectNetworkByUUID(this.networks[idx].ID) : false;
        }
        public bool SelectNetworkByUUID(long networkID, bool isEditable = true)
        {
            bool isFind = false;
            int networkIndex = 0;
            bool isSelect = false;
            foreach (INetwork network in this.networks)
            {
                if (network.ID == networkID)
                {
                    // With isEditable false, the network is not selected and LastSelectedNetworkID
                    // is not moved. It still becomes current and true is returned.
                    if (isEditable)
                    {
                        SelectNetwork((network as NetworkCanvasData), networkIndex);

                        LastSelectedNetworkID = networkID;
                    }

                    isFind = true;
                    isSelect = true;
                    break;
                }

                networkIndex++;
            }

            // An unknown ID leaves `currNetworkIndex` unchanged and gives false.
            if (isFind)
            {
                currNetworkIndex = networkIndex;
            }

            return isSelect;
        }

        // 搜尋/取代使用
        private void SelectNetwork(NetworkCanvasData NwCanvasData, int networkIndex)
        {
            // Adds this network to the selection without clearing others, makes it current, and
            // clears its find/replace state.
            NwCanvasData.Select(false);

            if (!NwCanvasData.Enabled)
            {
                NwCanvasData.SelectDisabled(false);
            }

            currNetworkIndex = networkIndex;
            ClearFindReplaceInfo(networkIndex);
        }

        // 搜尋/取代使用
        public void MoveToFoundNetworkByUUID(long networkID)
        {
            // Selects the matching network and makes it current, but unlike SelectNetwork it does
            // not call ClearFindReplaceInfo, so find/replace state is left as it is.
            int networkIndex = 0;
            foreach (INetwork network in networks)
            {
                if (network.ID == networkID)
                {
                    NetworkCanvasData NwCanvasData = network as NetworkCanvasData;

                    NwCanvasData.Select(false);

                    if (!NwCanvasData.Enabled)
                        NwCanvasData.SelectDisabled(false);

                    currNetworkIndex = networkIndex;

                    break;
                }
                networkIndex++;
            }
        }

        public bool IsToggleBookmark(long networkID, double hitHorizOffset)
        {
            // The ID must resolve; the hit offset test is done by the network.
            return (this.FindNetworkByUUID(networkID) as NetworkCanvasData).IsToggleBookmark(hitHorizOffset);
        }

        public bool IsToggleBreakpoint(long networkID, double hitHorizOffset)
        {
            // Gives false for every network and offset.
            return false;
        }
        #endregion

        // 選取多個networks與否
        public bool IsMultiSelectNetworks()
        {
            // Stops counting at the second selected network, so the loop ends as early as
            // possible.
            bool isMultiSelect = false;

            int selectedCount = 0;

            foreach (INetwork network in networks)
            {
                if ((network as NetworkCanvasData).IsSelected)
                {
                    selectedCount++;
                }
                if (selectedCount > 1)
                {
                    isMultiSelect = true;
                    break;
                }
            }

            return isMultiSelect;
        }

        public bool IsNetworkSelected(long networkID)
        {
            bool isSelected = false;

            NetworkCanvasData nw = FindNetworkByUUID(networkID) as NetworkCanvasData;
            if (nw != null && nw.IsSelected)
            {
                isSelected = true;
            }

            return isSelected;
        }

        public bool IsMultiSelectNetworksContainsNetwork(long networkID)
        {
            // Two passes: the first checks that at least two networks are selected, the second
            // that the given one is among them. Both must hold for true.
            bool isMultiSelect = false;
            int selectedCount = 0;

            foreach (INetwork network in networks)
            {
                if ((network as NetworkCanvasData).IsSelected)
                {
                    selectedCount++;
                }
                if (selectedCount > 1)
                {
                    isMultiSelect = true;
                    break;
                }
            }

            bool isNetworkSelected = false;
            foreach (NetworkCanvasData nw in networks)
            {
                if (nw.ID == networkID)
                {
                    if (nw.IsSelected)
                        isNetworkSelected = true;
                    break;
                }
            }

            return (isMultiSelect && isNetworkSelected);
        }

        public void SelectAllNetworks(bool isForColorSettingApply = false)
        {
            foreach (INetwork network in this.networks)
            {
                NetworkCanvasData nw = network as NetworkCanvasData;

                // Each network gets exactly one call: Select if enabled, SelectDisabled if
                // disabled.
                if (nw.Enabled)
                {
                    nw.Select(isForColorSettingApply);
                }
                else
                {
                    nw.SelectDisabled(isForColorSettingApply);
                }
            }
        }

        public void ToggleSelectedNetworks()
        {
            foreach (INetwork network in this.networks)
            {
                NetworkCanvasData nw = network as NetworkCanvasData;

                // Only selected networks flip Enabled, and each is then given the selection look
                // that matches its new state.
                if (nw.IsSelected)
                {
                    if (nw.Enabled)
                    {
                        nw.Enabled = false;
                        nw.SelectDisabled(false);
                    }
                    else
                    {
                        nw.Enabled = true;
                        nw.Select(false);
                    }
                }
            }
        }

        public void ToggleSingleNetwork(long networkID)
        {
            // An ID of 0 means no network, the same value CurrentNetworkID returns when the
            // current index does not resolve.
            if (networkID == 0)
            {
                return;
            }

            if (IsNetworkEnabled(networkID))
            {
                DisableNetwork(networkID);
            }
            else
            {
                EnableNetwork(networkID);
            }
        }

        public void ToggleAllNetworks()
        {
            bool isAllEnabled = false;

            foreach (NetworkCanvasData network in this.networks)
            {
                // The first network seeds the value. Without the seed, starting from false and
                // AND-ing would always give false.
                if (network == this.networks.First<INetwork>())
                {
                    isAllEnabled = network.Enabled;
                }

                // After the loop, the value is true only if every network is enabled.
                isAllEnabled &= network.Enabled;
            }

            // If all networks are enabled, all become disabled; if any is disabled, all become
            // enabled. An empty list does nothing.
            foreach (INetwork network in this.networks)
            {
                (network as NetworkCanvasData).Enabled = !isAllEnabled;
            }
        }

        /// <summary>
        /// 展開所有的程式頁網路
        /// </summary>
        public void ExpandAllNetworks()
        {
            if (networks.Count > 0)
            {
                NetworkCanvasData nwCanvasData;
                // Walks from the last network to the first, folding each out; entries that are not
                // NetworkCanvasData are skipped.
                for (int idx = (this.networks.Count - 1); idx >= 0; idx--)
                {
                    nwCanvasData = this.networks.ElementAt(idx) as NetworkCanvasData;
                    if (null != nwCanvasData)
                    {
                        nwCanvasData.FoldingOut();
                    }
                }
            }
        }

        /// <summary>
        /// 折疊所有的程式頁網路
        /// </summary>
        public void CollapseAllNetworks()
        {
            if (networks.Count > 0)
            {
                NetworkCanvasData nwCanvasData;
                // Same reverse walk as ExpandAllNetworks, folding each network in.
                for (int idx = (this.networks.Count - 1); idx >= 0; idx--)
                {
                    nwCanvasData = this.networks.ElementAt(idx) as NetworkCanvasData;
                    if (null != nwCanvasData)
                    {
                        nwCanvasData.FoldingIn();
                    }
                }
            }
        }

        /// <summary>
        /// 折疊所有的程式頁網路
        /// </summary>
        public void CollapseAllDisableNetworks()
        {
            if (networks.Count > 0)
            {
                NetworkCanvasData nwCanvasData;
                for (int idx = (this.networks.Count - 1); idx >= 0; idx--)
                {
                    nwCanvasData = this.networks.ElementAt(idx) as NetworkCanvasData;
                    // Only disabled networks are folded in; enabled ones keep their current state.
                    if (null != nwCanvasData
                        && !nwCanvasData.Enabled)
                    {
                        nwCanvasData.FoldingIn();
                    }
                }
            }
        }

        public void ClearAllBreakPoints()
        {
            // Every network removes its own breakpoints.
            foreach (INetwork network in networks)
            {
                (network as NetworkCanvasData).RemoveAllBreakPoints();
            }
        }

        public bool GetCorrespondNetworkSections(double startYPos, double endYPos, ref int startNetworkIndex, ref int endNetworkIndex)
        {
            // Maps the vertical range startYPos to endYPos onto network indexes, using each
            // network's top Y. True is returned on every path.
            int count = 0;
            bool flag1 = true;
            bool flag2 = false;
            foreach (INetwork network in networks)
            {
                IBoundary boundary = (network as NetworkCanvasData).Boundary();
                if (flag1)
                {
                    // The first network whose top is at or below startYPos ends the search. The
                    // start index is the network before it, which covers startYPos, or 0 if that
                    // network is the first.
                    if (boundary.Y >= startYPos)
                    {
                        if (count == 0)
                        {
                            startNetworkIndex = count;
                        }
                        else
                        {
                            startNetworkIndex = count - 1;
                        }
                        flag1 = false;
                        flag2 = true;
                        // For example, with tops at 0, 100, 200 and 300, the range 150 to 250 hits
                        // index 2 (start becomes 1), and then index 3 has a top of at least 250,
                        // so end becomes 2.
                        if (boundary.Y >= endYPos)
                        {
                            endNetworkIndex = count - 1;
                            return true;
                        }
                    }
                }
                else if (flag2)
                {
                    if (boundary.Y >= endYPos)
                    {
                        endNetworkIndex = count - 1;
                        return true;
                    }
                }
                count++;
            }
            // No top at or below endYPos makes the end the last index. If no top reaches startYPos
            // either, startNetworkIndex keeps the caller's value.
            endNetworkIndex = count - 1;
            return true;
        }
        public List<INetwork> GetSelectNetworks()
        {
            // This local list hides the `networks` field. The selected networks are added in
            // canvas order.
            List<INetwork> networks = new List<INetwork>();
            foreach (NetworkCanvasData network in this.networks)
            {
                if (network.IsSelected)
                {

                    networks.Add(network as INetwork);

                }
            }
            return networks;
        }
    }
}
