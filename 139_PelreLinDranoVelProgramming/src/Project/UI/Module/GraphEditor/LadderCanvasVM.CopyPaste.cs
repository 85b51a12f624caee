/*
 * Copies and pastes ladder content on the canvas. Whole networks or a single block go to the
 * clipboard and to the shared operation data, and text is copied from whichever inline editor is
 * open. Clipboard ladder XML is pasted back as networks, as blocks at a hit position, or into a
 * group or area selection. Each paste path reads the Ldnetwork stream from the clipboard and loads
 * it as an XElement. The network and single-block paths then check it with
 * LadderEditorLanguageValidity before giving it to undo/redo-aware model methods or to the
 * worksheet's ProgrammingDataLoader. The key handlers at the end choose a target from whichever
 * focus shape is visible, and they do nothing while an undoable action is executing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Shapes;
using System.Xml.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.IO;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.UI.Utility.Option;
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Diagram;
using DevExpress.Xpf.Core;

using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.Programming.LadderEditor;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.IspProject;
using PelreLin.DranoVel.Undo;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.IntelliSense;
using PelreLin.DranoVel.ErrorCodeDefinition;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Programming.Checker;
using PelreLin.DranoVel.Programming.Utility.Xml;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public partial class LadderCanvasVM : Canvas, IGraphicLangAddressUsages, IDisposable, IGraphicEventObject, ICommandRerouter, ICommonEdit, IFindReplace
    {
        #region Selection
        /// <summary>
        /// With nothing selected, the method returns and earlier copy data stays. Otherwise it
        /// empties both the copied and the cut lists, so only this copy is held and networks from
        /// an earlier cut are dropped. It stores the networks in LdOperationData, puts them on the
        /// system clipboard, and then clears the block-level cut and selection lists.
        /// </summary>
        private void CopySelectedNetworks()
        {
            var selectedNetworks = GraphicCanvasModel().FindSelectedNetworks();
            if (selectedNetworks.Count == 0) return;
            //+Restore data
            LdOperationData.Instance().CopiedNetworks.Clear();
            LdOperationData.Instance().CutNetworks.Clear();

            // The list stored here is the one returned by GraphicCanvasData.CopyNetworks, not the
            // selection list itself.
            LdOperationData.Instance().CopiedNetworks = GraphicCanvasData.CopyNetworks(selectedNetworks);
            SetClipboardData(selectedNetworks);
            // Block lists are emptied after a network copy, so block-level state from before does
            // not stay next to the copied networks.
            cutBlocks.Clear();
            selectedBlocks.Clear();
        }

        /// <summary>
        /// Returns the ID of the network that holds the copied block, or 0 when nothing could be
        /// copied. If no block is selected but the focus shape is visible,
        /// OnEditNetworkBlockHandler is called with the focused block, and the code relies on that
        /// call having put an entry in selectedBlocks.
        /// </summary>
        public long CopySelectedBlock()
        {
            if (selectedBlocks.Count == 0)
            {
                if (ActiveShape.Visibility == Visibility.Visible)
                {
                    //+V1.0 Support To Copy Block from grey or white focus
                    OnEditNetworkBlockHandler(ActiveShape.NetworkID, ActiveShape.ID);
                }
                else
                    return 0;
            }

            // Only the last entry is copied. With selections A, B and C in that order, C goes to
            // the clipboard.
            GraphicProgEditInfo editInfo = selectedBlocks[selectedBlocks.Count - 1];
            NetworkCanvasData networkCanvasData = GraphicCanvasModel().FindNetworkByUUID(editInfo.networkID) as NetworkCanvasData;
            BlockBase blockBase = networkCanvasData.FindBlockByUUID(editInfo.blockID) as BlockBase;

            SetClipboardData(blockBase);
            // The value returned is the network's ID, not the block's ID.
            return networkCanvasData.ID;
        }

        /// <summary>
        /// Editors are checked in a fixed order: the inline ladder editor (its text editor, then
        /// its box editor), then the comment editor, then the online value editor. Only the first
        /// visible one copies. The last branch only calls IsShowActiveInlineEditor and copies
        /// nothing.
        /// </summary>
        private void CopySelectedEditorText()
        {
            if (IsShowActiveEditor())
            {
                if (ActiveEditor.Visibility == Visibility.Visible)
                {
                    ActiveEditor.Copy();
                }
                else if (ActiveBoxEditor.Visibility == Visibility.Visible)
                {
                    ActiveBoxEditor.Copy();
                }
            }
            else if (IsShowActiveCmntEditor())
            {
                ActiveCmntEditor.Copy();
            }
            else if (IsShowActiveOnlineValueEditor())
            {
                ActiveValueEditor.EditingValue.Copy();
            }
            else
            {
                IsShowActiveInlineEditor();
            }//else
        }
        #endregion

        #region Expand to Operation
        private void ShowInvalidErrorMessge(List<string> validItem, bool IsTransition)
        {
            // A null or empty list shows no message.
            if (validItem != null && validItem.Count > 0)
            {
                var invalidContent = string.Join(", ", validItem.ToArray());
                // In a transition context the text comes from key 4000 with
                // NOT_ALLOW_ENTER_TRANSITION_IN_CONTENT_BODY. Otherwise it comes from key 1400
                // with CANNOT_PASTE_TO_LADDER_EDITOR.
                var errorMessage = IsTransition ? MessageCenterManager.GetMessage(MessageCenterManager.CenterKey4000, (int)ERROR_CODE_DEF_BLOCK.NOT_ALLOW_ENTER_TRANSITION_IN_CONTENT_BODY) : MessageCenterManager.GetMessage(MessageCenterManager.CenterKey1400, (int)ERROR_CODE_DEF_BLOCK.CANNOT_PASTE_TO_LADDER_EDITOR);
                ShowInvalidErrorMessge(errorMessage);
            }
        }
        /// <summary>
        /// Returns true only when the element or one of its descendants is an LD tag and the root
        /// element itself has a non-empty ApplicationSecurityID attribute. A missing attribute, or
        /// one with an empty value, gives false.
        /// </summary>
        private bool IsPasteInSameApplication(XElement element)
        {
            bool result = false;
            // DescendantsAndSelf includes the root, so a root that is itself the LD element
            // counts.
            if (element.DescendantsAndSelf(PLCopenXMLTag.LD).Any())
            {
                string value = element.Attribute(PLCopenXMLTag.ApplicationSecurityID)?.Value;
                if (null != value && value != string.Empty)
                {
                    result = true;
                }
            }//if
            return result;
        }
        /// <summary>
        /// Pastes whole networks from the clipboard. When the content fails validation, the method
        /// shows the error and returns from inside the try, so OnContentChangedEvent is not raised
        /// on that path. On success, enableOffset sends the XML to PasteSelectedNetworksWithOffset.
        /// Otherwise every ldNetwork element is added through one undoable action, and the visible
        /// device list is refreshed afterwards.
        /// </summary>
        private void PasteSelectedNetworks(bool enableOffset = false)
        {
            IDataObject iData = TryGetClipboardDataObject();

            if (iData != null)
            {
                try
                {
                    if (iData.GetDataPresent(ClipboardType.Ldnetwork.ToString()))
                    {
                        Stream stm = iData.GetData(ClipboardType.Ldnetwork.ToString()) as Stream;
                        if (stm != null)
                        {
                            XElement pasteWholeElem = XElement.Load(stm);
                            List<string> validItem = new List<string>();
                            // The function-block flag defaults to false when no handler is
                            // attached. The transition flag decides which error text is shown.
                            if (!LadderEditorLanguageValidity.CheckPasteContentValidity(new List<XElement> { pasteWholeElem }, validItem, OnIsFunctionBlockEvent?.Invoke() ?? false, OnIsTransitionEvent()))
                            {
                                this.ShowInvalidErrorMessge(validItem, OnIsTransitionEvent?.Invoke() ?? false);
                                return;
                            }
                            else
                            {
                                if (enableOffset)
                                {
                                    PasteSelectedNetworksWithOffset(pasteWholeElem);
                                }
                                else
                                {
                                    // Descendants finds ldNetwork elements at any depth below the
                                    // root, but never the root itself.
                                    var elements = pasteWholeElem.Descendants("ldNetwork");
                                    AddNetworksByUndoableAction(elements);
                                }
                                OnUpdateVisibleDeviceListHandler();
                            }//else
                        }//if (stm != null)
                    }//if
                }
                catch (Exception)  //"ESC" error
                {
                    // Any exception while reading, parsing or pasting ends here and empties the
                    // clipboard, so the same bad data is not read again.
                    Clipboard.Clear(); //Cannot read clipboard data from remote session.
                }//catch
            }
            //Content changed
            OnContentChangedEvent?.Invoke();
        }
        //+V3.1.0.2
        private void InsertCopiedNetwork(INetwork newNW, long insertRefNwID, INSERT_DIRECTION insertRefDirection, bool isUnRedoOperation = false)
        {
            // The new network is inserted through the model's undo/redo path, relative to the
            // given direction.
            GraphicCanvasModel().InsertNetworkUseUndoRedo(newNW, insertRefDirection, true, false, false);
        }
        //-V3.1.0.2

        //+v3.1.0.0 For Paste Action after sysn network flag is to clear some bug which NetworkCanvasData.IsSelected is setted false
        private void SyncNetworkProperties(NetworkCanvasData srcNetwork, NetworkCanvasData destNetwork)
        {
            // Both networks must be non-null. The selected, enabled and editable flags are copied
            // from the current network to the paste target, so the target matches the current
            // network's state before blocks are loaded into it.
            if (srcNetwork != null && destNetwork != null)
            {
                destNetwork.IsSelected = srcNetwork.IsSelected;
                destNetwork.Enabled = srcNetwork.Enabled;
                destNetwork.Editable = srcNetwork.Editable;
            }
        }

        /// <summary>
        /// Acts only while an area selection is shown. The clipboard XML is parsed, and the
        /// destination network is emptied and used to load the pasted blocks. These are renumbered
        /// and then inserted into the current network by InsertBlocksOnGroupBlock. The result is
        /// true only if that insert succeeds. Unlike the other paste paths, this one runs no
        /// content validity check.
        /// </summary>
        public bool PasteSelectedBlockOnGroupBlock(INSERT_DIRECTION direction = INSERT_DIRECTION.IDIR_RIGHT)
        {
            bool isSuccess = false;
            IDataObject iData = TryGetClipboardDataObject();

            if (iData != null)
            {
                try
                {
                    if 
                    (iData.GetDataPresent(ClipboardType.Ldnetwork.ToString()))
                    {
                        Stream stm = iData.GetData(ClipboardType.Ldnetwork.ToString()) as Stream;
                        if (stm != null)
                        {
                            XElement pasteWholeElem = XElement.Load(stm);
                            // The clipboard is parsed before the area-selection check, so parsing
                            // happens even when nothing is pasted.
                            List<IspConvertData> parserData = new LadderCodeReader().GetParserSingleXmlData(pasteWholeElem.ToString());
                            if (IsShowActiveAreaSelection())
                            {
                                //Focus Line to Area Selection For copy network
                                var currNetworkCanvasData = GraphicCanvasModel().FindNetworkByUUID(GraphicCanvasData.CurrentNetworkID) as NetworkCanvasData;
                                var destNetworkCanvasData = GetDestAreaSelectionNetwork();
                                //+v3.1.0.0 For Paste Action after sysn network flag is to clear some bug which NetworkCanvasData.IsSelected is setted false
                                SyncNetworkProperties(currNetworkCanvasData, destNetworkCanvasData);

                                // The destination's block list is emptied so that, after the load,
                                // BlockObjs holds only the blocks that came from the clipboard.
                                destNetworkCanvasData.BlockObjs().Clear();
                                if (destNetworkCanvasData != null)
                                {
                                    // The last recorded hit ID anchors the load, so HitObjsID must
                                    // not be empty. For example, hits [12, 40] give 40.
                                    long hitBlockID = destNetworkCanvasData.HitObjsID[destNetworkCanvasData.HitObjsID.Count - 1];
                                    var hitBlock = destNetworkCanvasData.FindBlockByUUID(hitBlockID) as BlockBase;
                                    var hitParentBlock = hitBlock?.Parent;
                                    // IsLoadContentOnly is true only during this load, and
                                    // OnIsLoadContentOnlyHandler reports it to whoever asks while
                                    // the loader runs.
                                    this.IsLoadContentOnly = true;
                                    this.ldWorkSheet.ProgrammingDataLoader.PaserXmlData(false 
                                        , this.GraphicCanvasData
                                        , parserData
                                        , 0
                                        , INSERT_DIRECTION.INSERT_NONE
                                        , destNetworkCanvasData
                                        , hitParentBlock
                                        , hitBlock
                                        , false);
                                    this.IsLoadContentOnly = false;
                                    var pasteBlocks = destNetworkCanvasData.BlockObjs();
                                    // IDs are renumbered after loading, before the blocks are
                                    // inserted into the current network.
                                    destNetworkCanvasData.UpdateBlocksID();
                                    if (InsertBlocksOnGroupBlock(currNetworkCanvasData, pasteBlocks, direction))
                                    {
                                        isSuccess = true;
                                    }//if
                                    // The area selection is hidden after the insert attempt,
                                    // whether it succeeded or not.
                                    HideActiveAreaSelection();
                                }//if
                            }//if
                            OnUpdateVisibleDeviceListHandler();
                        }//if
                    }//if
                }
                catch (Exception)  //"ESC" error
                {
                    Clipboard.Clear(); //Cannot read clipboard data from remote session.
                }//catch
            }//if
            OnContentChangedEvent?.Invoke();
            return isSuccess;
        }
        /// <summary>
        /// Captures the current network's XML before the change and passes it to the undo-aware
        /// paste. One selected block gives a paste relative to that block with HT_UNKNOWN. Several
        /// give a paste across the range from the first to the last selected block. With none,
        /// isSuccess stays false and the failure branch runs. destBlockID is always 0 here.
        /// </summary>
        private bool InsertBlocksOnGroupBlock(NetworkCanvasData currNetworkCanvasData, List<ObjectBase> pasteBlocks, INSERT_DIRECTION direction = INSERT_DIRECTION.LAST_IN)
        {
            long blockID = 0;
            bool isSuccess = false;
            // AddPasteBlockAndRestore
            long destBlockID = 0;
            XElement oldNetworkXML = OnGetNetworkXMLHandler(currNetworkCanvasData.ID);
            List<ObjectBase> selecteds = GetCurrentAreaSelection();
            if (selecteds.Count == 1)  //single block (no NC contacts and Coils)
            {
                isSuccess = GraphicCanvasModel().PasteBlocksUseUndoRedo(currNetworkCanvasData, (selecteds[0] as BlockBase).ID
                    , direction, HIT_TYPE.HT_UNKNOWN, pasteBlocks, ref blockID, oldNetworkXML, (long)destBlockID);
            }
            else if (selecteds.Count > 1)
            {
                isSuccess = GraphicCanvasModel().PasteBlocksUseUndoRedo(currNetworkCanvasData, (selecteds[0] as BlockBase).ID
                    , (selecteds[selecteds.Count -1] as BlockBase).ID
                    , direction, pasteBlocks, oldNetworkXML, (long)destBlockID);
            }
            //Show Current keyboard focus
            if (isSuccess)
            {
                // On success, keyboard focus moves to the first pasted block, so pasteBlocks must
                // not be empty.
                OnFocusOnNetworkBlock((pasteBlocks[0] as BlockBase).ID, true);
            }//if
            else
            {
                // On failure, the most recent entry in the undo manager is removed.
                UndoableActionManager.RemoveLastAction();
            }//else
            return isSuccess;
        }

        /// <summary>
        /// Returns the new block's ID, or 0. isSuccess is only ever set to true, so callers should
        /// pass it in as false. The destination network is the current network when destNetworkID
        /// is 0; otherwise it is looked up by UUID. The anchor block is the network's last hit ID
        /// when destBlockID is 0. A visible area selection replaces that anchor with its own branch
        /// block, or with a plain block if no branch block matches.
        /// </summary>
        public long PasteSelectedBlock(ref bool isSuccess, long srcNetworkID = 0, long destNetworkID = 0, long destBlockID = 0, HIT_TYPE hitType = HIT_TYPE.HT_UNKNOWN)
        {
            long newBlockID = 0;
            IDataObject iData = TryGetClipboardDataObject();
            if (iData != null)
            {
                try
                {
                    if (iData.GetDataPresent(ClipboardType.Ldnetwork.ToString()))
                    {
                        Stream stm = iData.GetData(ClipboardType.Ldnetwork.ToString()) as Stream;
                        if (stm != null)
                        {
                            XElement pasteWholeElem = XElement.Load(stm);
                            List<IspConvertData> parserData = new LadderCodeReader().GetParserSingleXmlData(pasteWholeElem.ToString());
                            NetworkCanvasData networkCanvasData = null;
                            if (destNetworkID == 0)
                            {
                                networkCanvasData = GraphicCanvasData.FindNetworkByIndex(GraphicCanvasData.CurrentNetworkIndex) as NetworkCanvasData;
                            }
                            else
                            {
                                networkCanvasData = GraphicCanvasModel().FindNetworkByUUID(destNetworkID) as NetworkCanvasData;
                            }//else
                            // Example: destBlockID 0 with HitObjsID [12, 40] anchors at block 40.
                            // A destBlockID of 7 anchors at 7.
                            long blockID = destBlockID == 0 ? networkCanvasData.HitObjsID[networkCanvasData.HitObjsID.Count - 1] : destBlockID;
                            var hitBlock = networkCanvasData.FindBlockByUUID(blockID) as BlockBase;
                            if (IsShowActiveAreaSelection())
                            {
                                //branch line=>new branch=>area selection
                                hitBlock = networkCanvasData.FindBranchBlockByUUID(ActiveAreaSelectionShape.ID) as BlockBase;

                                if (null == hitBlock)
                                {
                                    hitBlock = networkCanvasData.FindBlockByUUID(ActiveAreaSelectionShape.ID) as BlockBase;
                                }//if
                            }
                            else if (null == hitBlock)
                            {
                                // Without an area selection, an ID that matches no ordinary block
                                // is tried again as a branch block.
                                hitBlock = networkCanvasData.FindBranchBlockByUUID(blockID) as BlockBase;
                            }//else if
                            ///////////////////// ►① Expand For Content Validity ②◄/////////////////////
                            List<string> validItem = new List<string>();
                            if (!LadderEditorLanguageValidity.CheckPasteContentValidity(new List<XElement> { pasteWholeElem }, validItem, OnIsFunctionBlockEvent?.Invoke() ?? false, OnIsTransitionEvent()))
                            {
                                this.ShowInvalidErrorMessge(validItem, OnIsTransitionEvent?.Invoke() ?? false);
                                // Validation failure returns 0 before anything is inserted, and
                                // OnContentChangedEvent is not raised.
                                return newBlockID;
                            }
                            /////////////////////-END-/////////////////////
                            //V1.0
                            if (hitBlock != null &&
                                hitBlock.BlockType == BLOCK_TYPE.GROUP)
                            {
                                // A group anchor with an unknown hit type is treated as a hit on
                                // the block head, and that also decides the direction passed to
                                // PasteGroupBlock.
                                if (hitType == HIT_TYPE.HT_UNKNOWN)
                                {
                                    //+V2.1 Support Block Head
                                    hitType = HIT_TYPE.BLOCK_HEAD;
                                }//if
                                newBlockID = PasteGroupBlock(ref isSuccess, destNetworkID, destBlockID
                                    , Utilities.GetDirection(hitType, true), hitType, srcNetworkID);
                            }
                            else
                            {
                                var parentBlock = hitBlock?.Parent;
                                // With HIT_TYPE.HT_UNKNOWN, the network's own last hit type decides
                                // the insert direction.
                                INSERT_DIRECTION direction = Utilities.GetDirection(hitType == HIT_TYPE.HT_UNKNOWN ? networkCanvasData.HitObjType : hitType, true);
                                ldWorkSheet.ProgrammingDataLoader.PaserXmlData(false
                                    , ldWorkSheet.GraphicCanvasData
                                    , parserData
                                    , 0
                                    , direction
                                    , networkCanvasData
                                    , parentBlock
                                    , hitBlock
                                    , false);

                                // Success is judged by the loader reporting a current block. That
                                // block gets focus, and its ID is returned.
                                if (ldWorkSheet.ProgrammingDataLoader.GetCurrentBlock() != null)
                                {
                                    OnFocusOnNetworkBlock(ldWorkSheet.ProgrammingDataLoader.GetCurrentBlock().ID, true);
                                    newBlockID = ldWorkSheet.ProgrammingDataLoader.GetCurrentBlock().ID;
                                    isSuccess = true;
                                }//if
                            }//else
                            // The device list is refreshed after the group branch and after the
                            // ordinary branch alike.
                            OnUpdateVisibleDeviceListHandler();
                        }//if (stm != null)
                    }//else
                }
                catch (Exception)  //"ESC" error
                {
                    Clipboard.Clear(); //Cannot read clipboard data from remote session.
                }//catch
            }//if
            OnContentChangedEvent?.Invoke();
            return newBlockID;
        }

        public void OnFocusOnBlock(long destNetworkID, long blockID, bool isUpdateFocusOnly = false)
        {
            // An unknown network ID is ignored without an error.
            NetworkCanvasData destHitNetwork = GraphicCanvasData.FindNetworkByUUID(destNetworkID) as NetworkCanvasData;
            if (destHitNetwork != null)
            {
                OnFocusOnNetworkBlock(destHitNetwork, blockID, isUpdateFocusOnly);
            }
        }

        private long GetCurrentBlockByHitType(long currBlockID, HIT_TYPE hitType)
        {
            // Delegates to the canvas data, which maps a line or block ID and a hit type to the
            // block to use as the anchor.
            return GraphicCanvasData.GetCurrentBlockByHitType(currBlockID, hitType);
        }
        #endregion

        #region Event Handler
        //V3.3
        //Add AreaSection for Group Blocks
        private void PasteGroupSelectionToHorizontalDirection(INSERT_DIRECTION direction)
        {
            // Only left and right are handled here. Vertical pastes use
            // PasteGroupSelectionToVerticalDirection.
            if (direction != INSERT_DIRECTION.IDIR_LEFT && direction != INSERT_DIRECTION.IDIR_RIGHT) return;
            if (UndoableActionManager.ActionIsExecuting) return;
            // The loading indicator starts after both guards, so the early returns never leave it
            // running. It stops at the end.
            UIFrameworkManager.LoadingDecoratorManager.Start(null, new LoadStateEventArgs(LoadState.Loading, "BOP_Loading"));
            bool isSuccess = false;
            // Targets are tried in order: area selection (block ID 0), focus shape, default focus
            // line, then an empty current network. If none applies, nothing is pasted.
            if (ActiveAreaSelectionShape.Visibility == Visibility.Visible)
            {
                PasteGroupBlock(ref isSuccess, ActiveAreaSelectionShape.NetworkID, 0, direction, HIT_TYPE.HT_UNKNOWN, 0);
            }
            else if (ActiveShape.Visibility == Visibility.Visible)
            {
                PasteGroupBlock(ref isSuccess, ActiveShape.NetworkID, ActiveShape.ID, direction, HIT_TYPE.HT_UNKNOWN, 0);
            }
            else if (IsShowActiveDefaultFocusLine())
            {
                // For the default focus line, the network ID is passed as both the network ID and
                // the block ID.
                PasteGroupBlock(ref isSuccess, ActiveDefaultLine.NetworkID, ActiveDefaultLine.NetworkID, direction, HIT_TYPE.HT_UNKNOWN, 0);
            }
            else if (IsEmptyContentOnCurrentNetwork())
            {
                PasteGroupBlock(ref isSuccess, GraphicCanvasData.CurrentNetworkID
                    , 0, direction, HIT_TYPE.HT_UNKNOWN, 0);
            }
            UIFrameworkManager.LoadingDecoratorManager.Stop(null);
        }
        private void PasteBlockToRight()
        {
            // Right-paste acts only while an area selection is visible and while no undoable
            // action is running.
            if (UndoableActionManager.ActionIsExecuting) return;
            if (ActiveAreaSelectionShape.Visibility == Visibility.Visible)
            {
                PasteSelectedBlockOnGroupBlock(INSERT_DIRECTION.IDIR_RIGHT);
            }
        }
        //V3.3
        //Add AreaSection for Group Blocks
        private void PasteGroupSelectionToVerticalDirection(INSERT_DIRECTION direction)
        {
            // Only TOP and BOTTOM paste. Any other direction falls through the switch and does
            // nothing. Targets are tried as area selection, focus shape, focus line, then default
            // focus line. Unlike the horizontal path, no loading indicator is shown.
            switch (direction)
            {
                case INSERT_DIRECTION.TOP:
                case INSERT_DIRECTION.BOTTOM:
                    {
                        if (UndoableActionManager.ActionIsExecuting) return;
                        bool isSuccess = false;
                        if (this.IsShowActiveAreaSelection())
                        {
                            PasteGroupBlock(ref isSuccess, ActiveAreaSelectionShape.NetworkID, 0, direction, HIT_TYPE.HT_UNKNOWN, 0);
                        }
                        else if (IsShowActiveFocusShape())
                        {
                            PasteGroupBlock(ref isSuccess, ActiveShape.NetworkID, ActiveShape.ID, direction, HIT_TYPE.HT_UNKNOWN, 0);
                        }
                        else if (IsShowActiveFocusLine())
                        {
                            // For a focus line, the anchor block comes from the line's ID and hit
                            // type, while the network ID is taken from ActiveShape.
                            var blockID = GetCurrentBlockByHitType(ActiveLine.ID, ActiveLine.HitType);
                            PasteGroupBlock(ref isSuccess, ActiveShape.NetworkID, blockID, direction, HIT_TYPE.HT_UNKNOWN, 0);
                        }
                        else if (IsShowActiveDefaultFocusLine())
                        {
                            PasteGroupBlock(ref isSuccess, ActiveDefaultLine.NetworkID, ActiveDefaultLine.NetworkID, direction, HIT_TYPE.HT_UNKNOWN, 0);
                        }
                    }
                    return;
            }
        }
        private void PasteBlockToBottom()
        {
            // Bottom-paste follows the same rules as PasteBlockToRight, but inserts below the area
            // selection.
            if (UndoableActionManager.ActionIsExecuting) return;
            if (ActiveAreaSelectionShape.Visibility == Visibility.Visible)
            {
                PasteSelectedBlockOnGroupBlock(INSERT_DIRECTION.BOTTOM);
            }
        }
        public bool OnIsLoadContentOnlyHandler()
        {
            // True only while PasteSelectedBlockOnGroupBlock is loading clipboard blocks into its
            // destination network.
            return IsLoadContentOnly;
        }
        #endregion  ==>>EventHandler
    }
}
