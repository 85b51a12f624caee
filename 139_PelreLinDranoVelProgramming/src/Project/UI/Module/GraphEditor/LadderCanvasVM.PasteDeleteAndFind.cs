/*
 * Pastes ladder content from the clipboard into the current network, deletes networks and blocks,
 * reloads and serializes network XML, runs the continuous-paste dialogs and handles find and
 * replace for the canvas. PasteGroupBlock reads clipboard XML, validates it, and loads it into a
 * scratch destination network. It then hands the resulting blocks to one of the graphic model's
 * undoable paste calls, chosen by the current selection, inside one undo transaction. Find and
 * replace first try the visible inline editor and fall back to the canvas data. Replace stores the
 * matched text in CurrentMatch, and ReplacePartialContent only replaces a selection equal to it.
 */
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.GraphicLangModel.Inetrface;
using PelreLin.DranoVel.Programming.GraphicLangModel.Modules.NetworkContinuousPaste;
using PelreLin.DranoVel.Programming.LadderEditor;
using PelreLin.DranoVel.Programming.LadderEditor.Interface;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.IspProject;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.Pattern;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.Undo.UndoableAction;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public partial class LadderCanvasVM : Canvas, IGraphicLangAddressUsages, IDisposable, IGraphicEventObject, ICommandRerouter, ICommonEdit, IFindReplace
    {
        /// <summary>
        /// Returns networkID, which only the undoable paste overloads taking it by ref can change.
        /// It stays 0 when the clipboard has no ladder content, validation fails or an exception
        /// occurs. isSuccess is only written once a paste target was tried, so on early exits it
        /// keeps the caller's value. The target block is, in order: destBlockID, the active area
        /// selection, the focused shape or line, or the last hit object.
        /// </summary>
        private long PasteGroupBlock(ref bool isSuccess, long destNetworkID = 0, long destBlockID = 0, INSERT_DIRECTION direction = INSERT_DIRECTION.INSERT_INSERTBELOWLEFT, HIT_TYPE hitType = HIT_TYPE.HIT_CENTER, long srcNetworkID = 0)
        {

            long networkID = 0;
            // A null result means nothing is pasted and 0 is returned.
            IDataObject clipboardVMObject = TryGetClipboardDataObject();

            if (clipboardVMObject != null)
            {
                try
                {
                    // Only data stored under the DwsLadderContent format is handled; any other
                    // clipboard content falls through to the final return of 0.
                    if (clipboardVMObject.GetDataPresent(ClipboardType.DwsLadderContent.ToString()))
                    {
                        // The data must come back as a Stream, which XElement.Load reads as a
                        // single root element.
                        if (clipboardVMObject != null && clipboardVMObject.GetData(ClipboardType.DwsLadderContent.ToString()) is Stream memoryStream)
                        {
                            var element = XElement.Load(memoryStream);

                            // Filled by the validity check with the display names of rejected
                            // elements, so the error message can list them.
                            List<string> invalidElementDisplayNames = new List<string>();

                            // Whether content is valid depends on the editor's context, read
                            // through the function-block and transition events.
                            if (!LadderEditorLanguageValidity.CheckPasteContentValidity(new List<XElement> { element }
                            , invalidElementDisplayNames
                            , OnIsFunctionBlockEvent?.Invoke() ?? false
                            , OnIsTransitionEvent()))
                            {
                                ShowInvalidErrorMessge(invalidElementDisplayNames, OnIsTransitionEvent?.Invoke() ?? false);
                                return networkID;
                            }


                            LadderCodeReader reader = new LadderCodeReader();

                            // Keeps the XML text of the pasted element in a class field.
                            clipboardTempData = element.ToString();

                            // The same XML text is parsed into the loader's data form; the loader
                            // call below consumes it.
                            var dd = reader.GetParserSingleXmlData(element.ToString());
                            // network is the current network and receives the undoable paste.
                            // destNetwork is a separate network that only stages the parsed
                            // blocks.
                            NetworkCanvasData network = GraphicCanvasModel().FindNetworkByUUID(GraphicCanvasData.CurrentNetworkID) as NetworkCanvasData;
                            NetworkCanvasData destNetwork = GetDestAreaSelectionNetwork();
                            SyncNetworkProperties(network, destNetwork);
                            // The staging network is emptied so that after loading it holds only
                            // the clipboard content.
                            destNetwork.BlockObjs().Clear();



                            if (destNetwork != null)
                            {
                                // Groups every undoable action recorded by the paste calls below.
                                // It is committed after the branch, where an empty, failed paste
                                // is dropped again.
                                UndoableActionManager.CreateTransaction();
                                // With no explicit block, the last entry of HitObjsID is used; for
                                // HitObjsID [12, 40, 57] the anchor is block 57.
                                var id = destBlockID == 0 ? destNetwork.HitObjsID[destNetwork.HitObjsID.Count - 1] : destBlockID;
                                var block = destNetwork.FindBlockByUUID(id) as BlockBase;
                                // Both block and destParent are null when the ID is not found in
                                // the staging network; they are handed to the loader as they are.
                                BlockBase destParent = block?.Parent;


                                // IsLoadContentOnly is held true only for the duration of the load
                                // into the staging network.
                                IsLoadContentOnly = true;
                                // Loads the parsed content into the staging network with
                                // INSERT_OVERWRITE and network ID 0, so nothing is written into
                                // the current network yet.
                                ldWorkSheet.ProgrammingDataLoader.PaserXmlData(false, GraphicCanvasData, dd, 0, INSERT_DIRECTION.INSERT_OVERWRITE, destNetwork, destParent, block, false);
                                IsLoadContentOnly = false;
                                GraphicCanvasData.UpdateBranchMpsFlag(destNetwork);
                                var blocks = destNetwork.BlockObjs();
                                // IDs are renewed before the blocks are taken out, so the list
                                // handed to the paste calls is the one read after UpdateBlocksID.
                                destNetwork.UpdateBlocksID();
                                blocks = destNetwork.TakeBlockObjs();
                                // An XML snapshot of the current network taken before any change;
                                // every undoable paste call below receives it.
                                var networkXML = OnGetNetworkXMLHandler(network.ID);
                                bool isDestParentExisted = false;
                                bool isNeedRecordAction = false;
                                // An explicit destination block takes priority over any selection
                                // or focus state.
                                if (destBlockID != 0)
                                {
                                    isNeedRecordAction = true;
                                    isDestParentExisted = GraphicCanvasModel().PasteBlocksUseUndoRedo(network, destBlockID, direction, hitType, blocks, ref networkID, networkXML, srcNetworkID);
                                }
                                else
                                {
                                    // Three area-selection cases: an empty network pastes at block
                                    // 0, a single selection pastes at or around that block, and
                                    // several selections paste over the range from the first to
                                    // the last.
                                    if (IsShowActiveAreaSelection())
                                    {
                                        var areaSelections = GetCurrentAreaSelection();


                                        if (network.IsEmptyContent())
                                        {
                                            isNeedRecordAction = true;
                                            isDestParentExisted = GraphicCanvasModel().PasteBlocksUseUndoRedo(network, 0, direction, hitType, blocks, ref networkID, networkXML);
                                        }
                                        else if (areaSelections.Count == 1)
                                        {
                                            isNeedRecordAction = true;
                                            // When the single selection has an out-link block in
                                            // the below-left direction, the paste spans its last
                                            // part. For an OR block that is its first to last
                                            // child, and for a BLOCK_PART the part itself is both
                                            // ends. Any other type leaves isDestParentExisted
                                            // false.
                                            if (network.IsOutlinkBlockExisted(areaSelections, INSERT_DIRECTION.INSERT_INSERTBELOWLEFT))
                                            {
                                                var baseSelect = areaSelections[0] as BlockBase;
                                                BlockBase lastBlock = baseSelect.BlockParts[baseSelect.BlockParts.Count - 1] as BlockBase;
                                                
                                                if (lastBlock.BlockType == BLOCK_TYPE.BLOCK_OR)
                                                {
                                                    var children = (baseSelect.BlockParts[baseSelect.BlockParts.Count - 1] as BlockBase).BlockParts;
                                                    isDestParentExisted = GraphicCanvasModel().PasteBlocksUseUndoRedo(network, (children[0] as BlockBase).ID, (children[children.Count - 1] as BlockBase).ID, direction, blocks, networkXML);
                                                }
                                                else if (lastBlock.BlockType == BLOCK_TYPE.BLOCK_PART)
                                                {
                                                    isDestParentExisted = GraphicCanvasModel().PasteBlocksUseUndoRedo(network, lastBlock.ID, lastBlock.ID, direction, blocks, networkXML);
                                                }
                                            }
                                            else
                                            {
                                                isDestParentExisted = GraphicCanvasModel().PasteBlocksUseUndoRedo(network, (areaSelections[0] as BlockBase).ID, direction, hitType, blocks, ref networkID, networkXML);
                                            }
                                        }
                                        else
                                        {
                                            if (areaSelections.Count > 1)
                                            {
                                                // A single BLOCK_PART on the clipboard with several
                                                // selected blocks is placed by PasteBlockToRight
                                                // when CanPasteRight allows it, otherwise by
                                                // PasteBlockToBottom when CanPasteDown allows it.
                                                if (blocks.Count == 1 && (blocks[0] as BlockBase).BlockType == BLOCK_TYPE.BLOCK_PART)
                                                {
                                                    isNeedRecordAction = true;
                                                    if (CanPasteRight())
                                                    {
                                                        isDestParentExisted = true;
                                                        PasteBlockToRight();
                                                    }
                                                    else if (CanPasteDown())
                                                    {
                                                        isDestParentExisted = true;
                                                        PasteBlockToBottom();
                                                    }


                                                    // This path returns the ID of the single pasted
                                                    // block instead of networkID.
                                                    return ((blocks[0] as BlockBase).ID);
                                                }

                                                isNeedRecordAction = true;
                                                isDestParentExisted = GraphicCanvasModel().PasteBlocksUseUndoRedo(network, (areaSelections[0] as BlockBase).ID, (areaSelections[areaSelections.Count - 1] as BlockBase).ID, direction, blocks, networkXML);
                                            }
                                        }


                                    }
                                    else
                                    {
                                        // Without an area selection the anchor is the focused
                                        // shape's ID. Failing that, it is the block under the
                                        // focused line for its hit type, and otherwise the ID
                                        // chosen at the start.
                                        if (IsShowActiveFocusShape())
                                        {
                                            id = ActiveShape.ID;
                                        }
                                        else if (IsShowActiveFocusLine())
                                        {
                                            id = GetCurrentBlockByHitType(ActiveLine.ID, ActiveLine.HitType);
                                        }

                                        isNeedRecordAction = true;
                                        isDestParentExisted = GraphicCanvasModel().PasteBlocksUseUndoRedo(network, id, direction, hitType, blocks, ref networkID, networkXML);

                                    }
                                }

                                // Success means the destination parent was found by the paste
                                // call.
                                isSuccess = isDestParentExisted;
                                // When a paste was attempted but no destination parent existed and
                                // the commit reports an empty transaction, the last undo action is
                                // removed so no empty step stays in the history.
                                bool isTransactionEmpty = UndoableActionManager.CommitTransaction();
                                if (isNeedRecordAction && !isDestParentExisted && isTransactionEmpty)
                                {
                                    UndoableActionManager.RemoveLastAction();
                                }

                                // The staging network is cleared again so pasted blocks do not
                                // remain in it, then focus, branch flags for all networks, canvas
                                // and device list are refreshed.
                                destNetwork.BlockObjs().Clear();
                                HideActiveFocusShape();
                                GraphicCanvasData.UpdateBranchMpsFlag();
                                UpdateCanvas();
                                OnUpdateVisibleDeviceListHandler();


                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Any failure while reading, parsing or pasting clears the clipboard and
                    // returns networkID as it stood.
                    Clipboard.Clear();
                }
            }

            return networkID;
        }

        /// <summary>
        /// Sends Paste to the first visible inline editor in this order: symbol editor, box editor,
        /// comment editor, online value editor. The inline editor case does nothing.
        /// </summary>
        private void PasteSelectedEditor()
        {
            if (IsShowActiveEditor())
            {
                if (ActiveEditor.Visibility == Visibility.Visible)
                {
                    ActiveEditor.Paste();
                }
                else if (ActiveBoxEditor.Visibility == Visibility.Visible)
                {
                    ActiveBoxEditor.Paste();
                }
            }
            else if (IsShowActiveCmntEditor())
            {
                ActiveCmntEditor.Paste();
            }
            else if (IsShowActiveOnlineValueEditor())
            {
                ActiveValueEditor.EditingValue.Paste();
            }
            else if (IsShowActiveInlineEditor())
            {
            }
        }

        /// <summary>
        /// Network indexes and the next network to focus are both taken before deletion, while the
        /// deleted networks can still be found.
        /// </summary>
        private void DeleteSelectedNetworks()
        {
            var delIDs = GraphicCanvasModel().FindSelectedNetworksID();

            if (delIDs.Count == 0)
                return;

 
            var delsIndex = GraphicCanvasData.FindNetworkIndexByID(delIDs);

            IObject nextSelectNetwork = null;
            nextSelectNetwork = GraphicCanvasModel().FindNextFocusNetworkByDeleteNetworks(delIDs);

            GraphicCanvasModel().DeleteNetworksUseUndoRedo(delIDs, nextSelectNetwork);

            if (OnDisableBookmarkEvent != null)
            {
                // Pairs IDs and indexes by position, so delIDs [7, 9] with indexes [2, 5] raise
                // (7, 2) then (9, 5). This relies on both lists having the same order and count.
                int i = 0;
                foreach(var index in delsIndex)
                {
                    OnDisableBookmarkEvent?.Invoke(delIDs[i], index);
                    i++;
                }

                // Bookmark info is read after deletion so the sort index update sees the remaining
                // networks.
                var bookmarks = GraphicCanvasData.GetBookmarksInfo();
                OnBookmarksUpdateSortIndexEvent?.Invoke(bookmarks);
            }
        }


        /// <summary>
        /// Wraps the single ID in a list and forwards it. It returns true whether or not anyone
        /// handles the event.
        /// </summary>
        public bool OnDeleteNetworkHandler(long ID)
        {
            var idList = new List<long>() { ID };
            OnDeleteNetworksEvent?.Invoke(idList);

            return true;
        }


        public bool OnDeleteNetworksHandler(List<long> IDs)
        {
            OnDeleteNetworksEvent?.Invoke(IDs);
            return true;
        }

        /// <summary>
        /// Only the most recently selected block is deleted. The deletion goes through the graphic
        /// model as an undoable action with an XML snapshot taken beforehand.
        /// </summary>
        public void DeleteSelectedBlock()
        {
            if (selectedBlocks.Count == 0)
            {
                return;
            }

            var block = selectedBlocks[selectedBlocks.Count - 1];
            NetworkCanvasData network = GraphicCanvasModel().FindNetworkByUUID(block.networkID) as NetworkCanvasData;

            // In transition mode a block whose coil part is read-only is left undeleted.
            if (OnIsTransitionHandler())
            {
                var ts = network.FindBlockByUUID(block.blockID) as BlockCanvasData;

                if (ts != null)
                {
                    var coilObj = ts.FindBlockPart(OBJECT_TYPE.OBJECT_COIL) as ObjCoil;
                    if (coilObj?.IsReadOnly ?? false)
                    {
                        return;
                    }
                }
            }

            var _network = OnGetNetworkXMLHandler(network.ID);
            GraphicCanvasModel().DeleteBlockUseUndoRedo(network, block.blockID, _network);
            // Once the network has no blocks left, the focus shape has nothing to point at and is
            // hidden.
            if (network.BlockObjs().Count == 0)
            {
                HideActiveFocusShape();
            }
        }

        /// <summary>
        /// Only the first ldNetwork element found in the XML is loaded, overwriting network
        /// networkID. Without one nothing happens. Label info is refreshed after the load.
        /// </summary>
        public void OnReloadNetWorkByXMLHandler(long networkID, XElement xml, bool isForceInsert, bool isFromPaste)
        {
            var network = xml.Descendants("ldNetwork")
                .FirstOrDefault();
            LadderCodeReader reader = new LadderCodeReader();

            if (network != null)
            {
                ldWorkSheet.ProgrammingDataLoader.PaserXmlData(isForceInsert, ldWorkSheet.GraphicCanvasData, reader.GetParserXmlData(network.ToString()), networkID, INSERT_DIRECTION.INSERT_OVERWRITE, null, null, null, isFromPaste);
        
                ldWorkSheet.GraphicCanvasData.UpdateNetworkLabelInfo();
            }


        }

        /// <summary>
        /// Serializes one network to ladder XML. The paste and delete paths use it as the
        /// before-change snapshot for their undo actions.
        /// </summary>
        public XElement OnGetNetworkXMLHandler(long networkID)
        {
            var targetNetwork = GraphicCanvasModel().FindNetworkByUUID(networkID);

            return LDWorkSheet.GetLadderDataXml(new List<INetwork>() { targetNetwork }, false);
        }


        /// <summary>
        /// Returns false when no Option object is set.
        /// </summary>
        public bool OnIsToolExisted(LDToolPattern operation)
        {
            bool retValue = false;

            if (Option != null)
            {
                retValue = Option.OnIsToolExisted(operation);
            }

            return retValue;
        }

        /// <summary>
        /// The answer comes from the first ObjBlock among the block's parts. The function and
        /// parameter messages it fills are discarded.
        /// </summary>
        public bool IsAllowBlockEnEnoToggled(BlockCanvasData block)
        {
            var retValue = false;
            var children = block.BlockParts.Where(obj => obj is ObjBlock);

            if (children != null)
            {
                string funcMsg = string.Empty;
                string paramMsg = string.Empty;

                retValue = (children.FirstOrDefault() as ObjBlock).IsAllowEnEnoToggled(ref funcMsg, ref paramMsg);
            }

            return retValue;
        }

        /// <summary>
        /// Bookmark info is read after the paste so the sort index update sees the newly inserted
        /// networks.
        /// </summary>
        private void PasteSelectedNetworksWithBookmark(bool enableOffset = false)
        {
            PasteSelectedNetworks(enableOffset);
            var bookmarks = GraphicCanvasData.GetBookmarksInfo();
            OnBookmarksUpdateSortIndexEvent?.Invoke(bookmarks);
        }

        /// <summary>
        /// Creates one new empty network per XML element, each with a fresh UUID, the canvas width
        /// and IsLoad set. All of them are recorded as one undoable action at the current network
        /// index, so a single undo removes the whole batch.
        /// </summary>
        private void AddNetworksByUndoableAction(IEnumerable<XElement> networkElements)
        {
            UndoableActionManager.CreateTransaction();
            var networks = new List<NetworkCanvasData>();

            foreach (var element in networkElements)
            {
                var network = new PelreLin.DranoVel.Programming.Model.NetworkCanvasData(Utilities.GetUUID(), GraphicCanvasData.GraphicalSize.Width, GraphicCanvasData)
                {
                    IsLoad = true
                };
                 
                networks.Add(network);
            }
            UndoableActionManager.RecordAction(new AddMultiNetworkUndoableAction(this, GraphicCanvasData, networkElements, networks, GraphicCanvasData.CurrentNetworkIndex, ldWorkSheet));
            UndoableActionManager.CommitTransaction();
        }

        /// <summary>
        /// Builds a paste manager for the copied network element and syncs its parameter offsets.
        /// It wraps the manager in a view model and shows it in a modal popup. Cancel closes the
        /// popup and disposes both view model and manager, execute adds the networks, and the
        /// offset action opens a nested dialog on the same manager. ShowDialog blocks until the
        /// popup closes.
        /// </summary>
        private void PasteSelectedNetworksWithOffset(XElement element)
        {
            INetworkContinuousPasteManager manager = new NetworkContinuousPasteManager(element, ProjectEventObject.AddressManager);
            manager.SyncNetworkParamOffsets();
            NetworkContinuousPasteVM vm = new NetworkContinuousPasteVM(manager);

            NetworkContinuousPasteView netCntPasteView = new NetworkContinuousPasteView(vm);
            PopupWindowView popupView = GetNetworkContinuousPastePopupView(netCntPasteView);

            Action cancelAction = () =>
            {
                popupView.Close();
                vm.Dispose();
                manager.Dispose();
            };

            Action executeAction = GetNetworkContinousPasteExecuteAction(manager, popupView);
            Action setOffsetAction = GetNetworkContinousPasteSetOffsetAction(manager, popupView);

            vm.ExecutionEvent += executeAction;
            vm.CancelEvent += cancelAction;
            vm.SetBatchOffsetEvent += setOffsetAction;
            popupView.ShowDialog();
        }

        /// <summary>
        /// Fixed 600-pixel width, height sized to the content, no resizing, centred on the
        /// application's main window.
        /// </summary>
        private PopupWindowView GetNetworkContinuousPastePopupView(NetworkContinuousPasteView view)
        {
            PopupWindowView popupView = new PopupWindowView();
            popupView.Title = DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_NetworkContinuousPaste_Title");
            popupView.WindowStyle = WindowStyle.ToolWindow;
            popupView.Owner = Application.Current.MainWindow;
            popupView.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            popupView.SizeToContent = SizeToContent.Height;
            popupView.Width = 600;
            popupView.ResizeMode = ResizeMode.NoResize;

            popupView.ShowIcon = false;
            popupView.CustomContent = view;
            return popupView;
        }

        /// <summary>
        /// The nested offset dialog is owned by the continuous paste popup and works on the same
        /// manager, so offsets set there are what the execute action reads. Execute and cancel both
        /// close it and dispose its view model.
        /// </summary>
        private Action GetNetworkContinousPasteSetOffsetAction(INetworkContinuousPasteManager manager, PopupWindowView popupView)
        {
            return () =>
            {
                NetworkContinuousPasteOffsetVM offsetVM = new NetworkContinuousPasteOffsetVM(manager);
                NetworkContinuousPasteOffsetView offsetView = new NetworkContinuousPasteOffsetView(offsetVM);
                PopupWindowView popupOffsetView = new PopupWindowView();
                popupOffsetView.Title = DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_NetworkContinuousPaste_Offset_Title");
                popupOffsetView.WindowStyle = WindowStyle.ToolWindow;
                popupOffsetView.Owner = popupView;
                popupOffsetView.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                popupOffsetView.SizeToContent = SizeToContent.Height;
                popupOffsetView.Width = 300;
                popupOffsetView.ResizeMode = ResizeMode.NoResize;

                popupOffsetView.ShowIcon = false;
                popupOffsetView.CustomContent = offsetView;
                Action closeOffsetAction = () =>
                {
                    popupOffsetView.Close();
                    offsetVM.Dispose();
                };

                offsetVM.ExecutionEvent += closeOffsetAction;
                offsetVM.CancelEvent += closeOffsetAction;

                popupOffsetView.ShowDialog();
            };
        }

        private Action GetNetworkContinousPasteExecuteAction(INetworkContinuousPasteManager manager, PopupWindowView popupView)
        {
            return () =>
            {
                // The pasted copies are added as networks in one undoable action, in the order the
                // manager produces them; an offset that leads to no address stops the paste.
                if (manager.TryGetValidPasteNetworkElements(out List<XElement> networks, out NetworkParamOffset invalidItem) != CheckPastedNetworkElementState.Valid)
                {
                    ShowInvalidErrorMessge(UIFrameworkManager.LanguageManager.GetString("PRG_NetworkContinuousPaste_Error"));
                    return;
                }
                // The popup closes only after the networks were added. When the check fails, the
                // error is shown and the popup stays open.
                AddNetworksByUndoableAction(networks);
                popupView.Close();
            };
        }

        /// <summary>
        /// True only while FindNext runs; it is reset before FindNext returns.
        /// </summary>
        public bool IsRunFindNext { get; set; }

        /// <summary>
        /// Set by a successful Replace from the find info. ReplacePartialContent compares the
        /// editor selection with it and clears it after a replacement.
        /// </summary>
        public Match CurrentMatch { get; set; } = null;

        public IEnumerable<IFindResultInfo> FindAll(IFindReplaceInfo info)
        {
            return GraphicCanvasData.FindAll(info);
        }

        /// <summary>
        /// Searches inside the active inline editor first when it holds the current content. When
        /// that fails, the search moves on to the canvas data. If both fail, all networks are
        /// unselected and focus returns to the network.
        /// </summary>
        public bool FindNext(IFindReplaceInfo info)
        {
            IsRunFindNext = true;

            UIElement willShowEditor = null;
            FIND_CONTENT isFinded = FIND_CONTENT.Failed;

            if (IsFindReplacingContent(info, out willShowEditor))
            {
                willShowEditor.Visibility = Visibility.Visible;
                isFinded = FindEditorContent(info);
            }

            bool success = false;

            if (isFinded == FIND_CONTENT.Success)
            {
                success = true;
            }
            else
            {
                success = GraphicCanvasData.FindNext(info);
            }

            if (!success)
            {
                GraphicCanvasData.UnSelectAllNetworks();
                OnFocusOnNetwork();
            }

            IsRunFindNext = false;

            return success;
        }

        /// <summary>
        /// Follows the same editor-first, canvas-second order as FindNext. On success it keeps the
        /// info's current match for the next partial replacement.
        /// </summary>
        public bool Replace(IFindReplaceInfo info)
        {
            UIElement willShowEditor = null;
            REPLACE_CONTENT isReplaced = REPLACE_CONTENT.Failed;

            if (IsFindReplacingContent(info, out willShowEditor))
            {
                willShowEditor.Visibility = Visibility.Visible;
                isReplaced = ReplaceEditorContent(info);
            }

            bool success = false;

            if (isReplaced == REPLACE_CONTENT.Success)
            {
                success = true;
            }
            else
            {
                success = GraphicCanvasData.Replace(info);
            }
            if (!success)
            {
                GraphicCanvasData.UnSelectAllNetworks(true);
                OnFocusOnNetwork();
            }
            else
            {
                CurrentMatch = info.CurrentMatch;
            }

            return success;
        }

        /// <summary>
        /// The active editor qualifies only when the canvas data reports that find or replace is
        /// working inside content, an editor is active, and its content matches the search info.
        /// </summary>
        private bool IsFindReplacingContent(IFindReplaceInfo info, out UIElement elem)
        {
            bool retValue = false;
            elem = null;

            if (GraphicCanvasData.IsFindReplacingContent() && ActiveInfo.Editor != null)
            {
                if (MatchCurrentContent(ActiveInfo.Editor, info))
                {
                    elem = ActiveInfo.Editor as UIElement;
                    retValue = true;
                }
            }

            return retValue;
        }

        /// <summary>
        /// Editors are tried in a fixed order: the symbol editor when visible, then the box editor,
        /// then the comment editor.
        /// </summary>
        private REPLACE_CONTENT ReplaceEditorContent(IFindReplaceInfo info)
        {
            REPLACE_CONTENT retValue = REPLACE_CONTENT.Failed;

            if (ActiveEditor.Visibility == Visibility.Visible)
            {
                if (ReplacePartialContent(ActiveEditor, info))
                {
                    retValue = REPLACE_CONTENT.Success;
                }
            }
            else if (IsShowActiveBoxEditor())
            {
                if (ReplacePartialContent(ActiveBoxEditor, info))
                {
                    retValue = REPLACE_CONTENT.Success;
                }
            }
            else if (IsShowActiveCmntEditor())
            {
                if (ReplacePartialContent(ActiveCmntEditor, info))
                {
                    retValue = REPLACE_CONTENT.Success;
                }
            }

            return retValue;
        }

        /// <summary>
        /// Uses the same editor order as ReplaceEditorContent, so find and replace act on the same
        /// editor.
        /// </summary>
        private FIND_CONTENT FindEditorContent(IFindReplaceInfo info)
        {
            FIND_CONTENT retValue = FIND_CONTENT.Failed;

            if (ActiveEditor.Visibility == Visibility.Visible)
            {
                if (FindPartialContent(ActiveEditor, info))
                {
                    retValue = FIND_CONTENT.Success;
                }
            }
            else if (IsShowActiveBoxEditor())
            {
                if (FindPartialContent(ActiveBoxEditor, info))
                {
                    retValue = FIND_CONTENT.Success;
                }
            }
            else if (IsShowActiveCmntEditor())
            {
                if (FindPartialContent(ActiveCmntEditor, info))
                {
                    retValue = FIND_CONTENT.Success;
                }
            }

            return retValue;
        }

        /// <summary>
        /// Only comment and box editors are handled. The selection is replaced when it is non-empty
        /// and equal to CurrentMatch. For text "X0 AND X1" with selection start 7 and length 2,
        /// "X1" equal to CurrentMatch and replacement "Y5", the text becomes "X0 AND Y5".
        /// </summary>
        private bool ReplacePartialContent(IActiveEditor editor, IFindReplaceInfo info)
        {
            bool retValue = false;
            bool isCmntEditor = editor is ObjCommonEditor;
            bool isBoxEditor = editor is ObjBoxEditor;

            if (isCmntEditor || isBoxEditor)
            {
                int selectionStart = editor.SelectionStart;
                int selectionLength = editor.SelectionLength;
                var selectedValue = editor.Text.Substring(selectionStart,
                                                     selectionLength);

                if (CurrentMatch?.Value == selectedValue &&
                    selectionLength > 0)
                {
                    // Removing first and inserting at the same start keeps the replacement at the
                    // position of the old selection.
                    editor.Text = editor.RemoveText(selectionStart,
                                                    selectionLength);

                    editor.Text = editor.InsertText(selectionStart,
                                                    info.ReplaceEditorValue);
                    // EditValue is kept equal to the new text so later confirmation uses the
                    // replaced content.
                    editor.EditValue = editor.Text;
                    // Cleared so a second call cannot replace again until Replace stores a new
                    // match.
                    CurrentMatch = null;
                    retValue = true;
                }

                // When no further match exists in the editor, its text is confirmed: comment
                // editors through the comment path, all others through the symbol path. The editor
                // is then hidden.
                if (!MatchNextContent(editor, info))
                {
                    SyncActiveEditorValueToText(editor);

                    if ((editor as IObject).ObjectType == OBJECT_TYPE.OBJECT_COMMENT)
                    {
                        ConfirmCommentEditorContent(editor as ObjCommonEditor);
                    }
                    else
                    {
                        ConfirmSymbolEditorContent(editor);
                    }

                    HideActiveEditor();
                }
            }

            return retValue;
        }
    }
}
