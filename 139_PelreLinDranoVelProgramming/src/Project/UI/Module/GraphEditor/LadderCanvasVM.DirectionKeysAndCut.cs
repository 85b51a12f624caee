/*
 * Handles clipboard and keyboard editing on a ladder-diagram canvas. Paste, delete and cut choose
 * their path from the kind of focus that is active (area selection, vertical line, network, focus
 * line, editor or block) and from the clipboard content type. Paste, continuous paste and delete
 * do nothing while an undoable action is executing, while the online mode is edit, execute or
 * monitor, or while the view is read-only. Direction keys are dispatched by focus kind to network,
 * block or line handlers, which delegate movement to GraphicCanvasData and focus and scroll to a
 * network when that movement is not handled. Network and block cuts write the selection as XML to
 * the clipboard under the Network format name, then delete it through the undo/redo model.
 */
using System; 
using System.Collections.Generic; 
using System.IO; 
using System.Linq; 
using System.Windows; 
using System.Windows.Automation.Peers; 
using System.Windows.Controls; 
using System.Windows.Input;
using System.Xml.Linq;
using PelreLin.DranoVel.ErrorCodeDefinition;
using PelreLin.DranoVel.Localization; 
using PelreLin.DranoVel.Programming.Checker;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.Library;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;
using PelreLin.DranoVel.Programming.TextEditor;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Security;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using GraphicDefition = PelreLin.DranoVel.Programming.Utility.GraphicDefition;
namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor { 
 public partial class LadderCanvasVM : Canvas, IGraphicLangAddressUsages, IDisposable, IGraphicEventObject, ICommandRerouter, ICommonEdit, IFindReplace { 
  /// <summary>
  /// Picks a paste strategy from the clipboard type. The loading decorator starts only after the
  /// early-return guards, so those returns never leave it running. It is stopped after
  /// OnContentModifiedByOperationHandler has run.
  /// </summary>
  public void Paste() { 
   if (UndoableActionManager.ActionIsExecuting) { 
    return; 
   } 
   if (OnlineMode == ProgrammingDef.ONLINE_MODE.MODE_EDIT || OnlineMode == ProgrammingDef.ONLINE_MODE.EXECUTE || OnlineMode == ProgrammingDef.ONLINE_MODE.MODE_MONITOR || IsReadOnlyMode()) { 
    return; 
   } 
   if (IsNoFocusOnNetwork()) { 
    return; 
   } 
   ClipboardType clipType = GetClipboardType(); 
   UIFrameworkManager.LoadingDecoratorManager.Start(null, new LoadStateEventArgs(LoadState.LoadBegin, "BOP_Loading")); 
   if (clipType == ClipboardType.Network) { 
    PasteSelectedNetworksWithBookmark(); 
   } 
   else if (clipType == ClipboardType.Editor) { 
    PasteSelectedEditor(); 
   } 
   else if (clipType == ClipboardType.Block) { 
    // Block content is pasted into the network found by CurrentNetworkID. If no such network
    // exists, nothing is pasted, but the content-modified handler below still runs.
    var nw = GraphicCanvasData.FindNetworkByUUID(GraphicCanvasData.CurrentNetworkID) as NetworkCanvasData; 
    if (nw != null) { 
    // When the hit object is an out-link block, transitions get a horizontal out-link insertion
    // and everything else gets a vertical in-link insertion.
    if (IsOutLinkBlock(PelreLin.DranoVel.Programming.Model.Utilities.GetObjectType(nw.HitObjType))) { 
     if (GraphicCanvasData.OnIsTransitionHandler()) { 
      PasteGroupSelectionToHorizontalDirection(GraphicDefition.INSERT_DIRECTION.INSERT_OUTLINK); 
     } 
     else PasteGroupSelectionToVerticalDirection(GraphicDefition.INSERT_DIRECTION.Inlink); 
    } 
    else if (IsShowActiveDefaultFocusLine()) { 
     // With the default focus line showing, the clipboard stream is parsed so that direction can
     // depend on where out-link blocks are. If the copied group holds one, it goes vertical at the
     // in-link. If the target network already holds one, it goes horizontal as an out-link.
     // Otherwise it goes horizontal at the rail.
     IDataObject cilpboard = TryGetClipboardDataObject(); 
     if (cilpboard != null) { 
     try { 
      var outLink = cilpboard?.GetData(ClipboardType.Network.ToString()) as Stream; 
      if (outLink != null) { 
       var nwEle = XElement.Load(outLink); 
       if (IsOutlinkBlockExisted(nwEle)) { 
        PasteGroupSelectionToVerticalDirection(GraphicDefition.INSERT_DIRECTION.Inlink); 
       } 
       else if (GraphicCanvasData.IsOutlinkBlockExisted(nw.BlockObjs())) { 
        PasteGroupSelectionToHorizontalDirection(GraphicDefition.INSERT_DIRECTION.INSERT_OUTLINK); 
       } 
       else { 
        PasteGroupSelectionToHorizontalDirection(GraphicDefition.INSERT_DIRECTION.Rail); 
       } 
      } 
     } 
     catch (Exception ex) { 
      // A failure while reading or parsing clipboard data clears the system clipboard, so the next
      // paste does not meet the same data again.
      System.Windows.Clipboard.Clear(); 
     } 
     } 
    } 
    else if (CanPasteRight() || IsEmptyContentOnCurrentNetwork()) { 
     PasteGroupSelectionToHorizontalDirection(GraphicDefition.INSERT_DIRECTION.Rail); 
    } 
    else if (CanPasteDown()) { 
     PasteGroupSelectionToVerticalDirection(GraphicDefition.INSERT_DIRECTION.Inlink); 
    } 
    else ShowInvalidErrorMessge(""); 
    } 
   } 
   else if (clipType == ClipboardType.Object) { 
    bool isPaste = false; 
    // Object content goes to PasteSelectedBlock with zero coordinates and the HT_NONE hit type,
    // meaning no hit position is given.
    PasteSelectedBlock(ref isPaste, 0, 0, 0, GraphicDefition.HIT_TYPE.HT_NONE); 
   } 
   OnContentModifiedByOperationHandler(); 
   UIFrameworkManager.LoadingDecoratorManager.Stop(null); 
  } 
  /// <summary>
  /// Uses the same guards as Paste but acts only on Network clipboard content, passing true to the
  /// bookmark-aware network paste. The content-modified handler runs only in that case, and no
  /// loading decorator is shown.
  /// </summary>
  public void NetworkContinuousPaste() { 
   if (UndoableActionManager.ActionIsExecuting) { 
    return; 
   } 
   if (OnlineMode == ProgrammingDef.ONLINE_MODE.MODE_EDIT || OnlineMode == ProgrammingDef.ONLINE_MODE.EXECUTE || OnlineMode == ProgrammingDef.ONLINE_MODE.MODE_MONITOR || IsReadOnlyMode()) { 
    return; 
   } 
   if (IsNoFocusOnNetwork()) { 
    return; 
   } 
   var clipType = GetClipboardType(); 
   if (clipType == ClipboardType.Network) { 
    PasteSelectedNetworksWithBookmark(true); 
    OnContentModifiedByOperationHandler(); 
   } 
  } 
  public void Delete() { 
   if (UndoableActionManager.ActionIsExecuting) { 
    return; 
   } 
   // A canvas holding only the default network with empty content has nothing to delete.
   if (IsOnlyHasDefaultNetworkWithEmptyContent()) { 
    return; 
   } 
   if (OnlineMode == ProgrammingDef.ONLINE_MODE.MODE_EDIT || OnlineMode == ProgrammingDef.ONLINE_MODE.EXECUTE || OnlineMode == ProgrammingDef.ONLINE_MODE.MODE_MONITOR || IsReadOnlyMode()) { 
    return; 
   } 
   // Branches are checked in priority order: area selection, vertical line, network-only focus,
   // focus line, active editor, and finally the selected block as the fallback.
   if (IsShowActiveAreaSelection()) { 
    var selObjs = GetCurrentAreaSelection(); 
    if (selObjs != null && selObjs.Count > 0) { 
     var obj1 = selObjs[0]; 
     // Area-selected objects are reduced to block IDs before the group delete. The area selection
     // is hidden even when it held no objects.
     var blockIDs = GraphicCanvasData.GetBlocks(selObjs); 
     DeleteGroupBlock(blockIDs); 
    } 
    HideActiveAreaSelection(); 
   } 
   else if (IsOnActiveVerticalLineMode()) { 
    DeleteVerticalLine(); 
   } 
   else if (IsFocusOnNetworkOnly()) { 
    DeleteSelectedNetworks(); 
    HideActiveFocusShape(); 
    HideActiveFocusLines(); 
   } 
   else if (IsShowActiveFocusLine()) { 
    // With a plain focus line showing, this branch only clears the operations context menu.
    operationsContextMenu.Clear(); 
   } 
   else if (IsOnActiveEditorMode()) { 
    // In editor mode the editor deletes its own text, and IntelliSense is refreshed against the
    // changed editor content.
    ActiveEditor.Delete(); 
    UpdateIntelliSenseContentEvent(ActiveEditor); 
    operationsContextMenu.Clear(); 
   } 
   else { 
    DeleteSelectedBlock(); 
    operationsContextMenu.Clear(); 
   } 
   OnContentModifiedByOperationHandler(); 
  } 
 /// <summary>
 /// Matches the pressed key and current modifiers against the first gesture of each hot key in the
 /// command's MultiKeyGesture. For example, pressing Ctrl+V matches a hot key whose first gesture
 /// is V with Control. Later gestures of a multi-key sequence are not compared. The casts require
 /// KeyGesture to be a MultiKeyGesture and each entry to be a MultiHotKey.
 /// </summary>
 private bool IsCommand(KeyEventArgs e, CommandBases comp) { 
  bool isCommand = false; 
  var key = e.Key; 
  var mod = e.KeyboardDevice.Modifiers; 
  if ((comp.KeyGesture as MultiKeyGesture).KeyGestures.Count > 0) { 
   foreach (var kg in (comp.KeyGesture as MultiKeyGesture).KeyGestures) { 
    var hot = kg as MultiHotKey; 
    if (hot.KeyGestures.Count > 0 && hot.KeyGestures[0].Key == key && hot.KeyGestures[0].Modifiers == mod) { 
     isCommand = true; 
     break; 
    } 
   } 
  } 
  return isCommand; 
 } 
 /// <summary>
 /// Only classifies the key press; nothing is executed here. Paste, redo, undo, cut, copy, delete
 /// and F1 count as hotkeys. Space counts only when the active shape is a BLOCK_REF or
 /// BLOCK_USER_DEFINE block. New command instances are built on each call just to read their
 /// gestures.
 /// </summary>
 public bool OnTryHotkeyTriggerHandler(KeyEventArgs e) { 
  bool isTrigger = false; 
  var key = e.Key; 
  var mod = e.KeyboardDevice.Modifiers;
  if (IsCommand(e, new PasteCommand())) { 
   isTrigger = true; 
  } 
  else if (IsCommand(e, new RedoCommand()) || IsCommand(e, new UndoCommand()) || IsCommand(e, new CutCommand()) || IsCommand(e, new CopyCommand()) || IsCommand(e, new DeleteCommand())) { 
   isTrigger = true; 
  } 
  else if (e.Key == Key.F1) { 
   isTrigger = true; 
  } 
  else if (e.Key == Key.Space) { 
   if (OnIsShowActiveShapeBlockHandler()) { 
    if (ActiveShape.ObjectType == GraphicDefition.OBJECT_TYPE.BLOCK_REF || ActiveShape.ObjectType == GraphicDefition.OBJECT_TYPE.BLOCK_USER_DEFINE) { 
     isTrigger = true; 
    } 
   } 
  } 
  return isTrigger; 
 } 
#region Keyboard Direction Key 
 /// <summary>
 /// Returns false in every branch, so callers cannot use the result to tell whether a key was
 /// consumed.
 /// </summary>
 public bool OnExecuteLadderDirectionKey(KeyEventArgs e) { 
  bool isHandled = false; 
  if (IsFocusOnNetworkOnly()) { 
   var nw = GraphicCanvasData.FindNetworkByIndex(GraphicCanvasData.CurrentNetworkIndex) as NetworkCanvasData; 
   // A folded network has no inner positions to move to, so every key just moves network focus.
   if (nw != null && nw.IsFoldingIn()) { 
    OnFocusOnNetwork(e); 
    return isHandled; 
   } 
   // Left and Right on a focused network are routed to the line handler; other keys go to the
   // network handler.
   if (e.Key == Key.Left || e.Key == Key.Right) { 
    OnExecuteLadderDirectionKeyOnLine(e); 
    return isHandled; 
   } 
   OnExecuteLadderDirectionKeyOnNetwork(e); 
   return isHandled; 
  } 
  else if (IsShowActiveFocusShape()) { 
   OnExecuteLadderDirectionKeyOnBlock(e); 
   return isHandled; 
  } 
  else if (IsShowActiveFocusLine() || IsShowActiveDefaultFocusLine()) { 
   OnExecuteLadderDirectionKeyOnLine(e); 
   return isHandled; 
  } 
  return isHandled; 
 } 
 /// <summary>
 /// A missing current network is mapped to id 0 before it is converted to a Guid.
 /// </summary>
 public Guid GetCurrentNetworkUUID() { 
  var bn = GraphicCanvasData.FindNetworkByIndex(GraphicCanvasData.CurrentNetworkIndex) as NetworkCanvasData; 
  return PelreLin.DranoVel.Programming.Model.Utilities.LongToGuid((bn == null ? 0 : bn.ID)); 
 } 
 /// <summary>
 /// Returns 0 when there is no current network index. Otherwise it requires the lookup to return a
 /// network.
 /// </summary>
 public long GetCurrentNetworkID() { 
  long retID = 0; 
  if (GraphicCanvasData.CurrentNetworkIndex >= 0) { 
   retID = (GraphicCanvasData.FindNetworkByIndex(GraphicCanvasData.CurrentNetworkIndex) as NetworkCanvasData).ID; 
  } 
  return retID; 
 } 
 public int GetCurrentNetworkNum() { 
  // Converts the zero-based index to a one-based number; index 0 gives network 1, and index -1
  // gives 0.
  return GraphicCanvasData.CurrentNetworkIndex + 1; 
 } 
 /// <summary>
 /// Up and Down move focus between networks. Return and Tab enter the current network's first block
 /// editor. The editor is hidden if the call reports that the last block editor took focus, and
 /// shown otherwise.
 /// </summary>
 private void OnExecuteLadderDirectionKeyOnNetwork(KeyEventArgs e) { 
  if (e.Key == Key.Up || e.Key == Key.Down) { 
   OnFocusOnNetwork(e); 
  } 
  else if (e.Key == Key.Return || e.Key == Key.Tab) { 
   bool isFocusLastBlockEditor = false; 
   GraphicCanvasData.MoveToCurrentNetworkFirstBlockEditor(ref isFocusLastBlockEditor); 
   if (isFocusLastBlockEditor) { 
    HideActiveEditor(); 
   } 
   else { 
    ShowActiveEditor(); 
   } 
  } 
 } 
 /// <summary>
 /// Up on a network's top end block jumps to the previous network, and Down on its last end block
 /// jumps to the next one. Otherwise movement is delegated, and when it is not handled the network
 /// named in focusNetworkID is focused and scrolled into view. Left and Right ignore the result.
 /// </summary>
 private void OnExecuteLadderDirectionKeyOnBlock(KeyEventArgs e) { 
  long focusNetworkID = 0; 
  if (e.Key == Key.Up || e.Key == Key.Down) { 
   if (IsLastEndTopBlockInNetwork(ActiveShape.ID) && e.Key == Key.Up) { 
    OnFocusOnPreviousNetworkLastBottomRightBlock(); 
    return; 
   } 
   else if (IsLastEndBlockInNetwork(ActiveShape.ID) && e.Key == Key.Down) { 
    OnFocusOnNextNetworkLastTopRightBlock(); 
    return; 
   } 
   else if (OnMoveToNextPositionByDirectionKey(e, ref focusNetworkID) == false) { 
    var nw = GraphicCanvasData.FindNetworkByUUID(focusNetworkID) as NetworkCanvasData; 
    if (nw != null) { 
     OnFocusOnNetwork(nw); 
     var nwIndex = GraphicCanvasData.FindNetworkIndexByID(nw.ID); 
     OnScrollToNetworkHandler(nwIndex, nw.X, nw.Y, nw.Width, nw.Height); 
    } 
   } 
  } 
  else if (e.Key == Key.Left || e.Key == Key.Right) { 
   OnMoveToNextPositionByDirectionKey(e, ref focusNetworkID); 
  } 
  else if (e.Key == Key.Return) { 
   if (IsOnTransitionOutput() == false) { 
    // Return opens a block editor with the CONTACT_OPEN type, except on a transition output.
    GraphicCanvasData.MoveToBlockEditor(ActiveShape.NetworkID, ActiveShape.ID, GraphicDefition.OBJECT_TYPE.CONTACT_OPEN); 
   } 
  } 
  else if (e.Key == Key.Tab && (IsLastEndBlockInNetwork(ActiveShape.ID) == false || IsLastNetwork(ActiveShape.NetworkID) == false)) { 
   MoveToNextFocusPosition(ActiveShape.ID); 
  } 
 } 
 /// <summary>
 /// Mirrors the block handler for lines, but its end-of-network checks still use ActiveShape.ID.
 /// Up/Down and Left/Right are separate ifs, but at most one of them matches a given key.
 /// </summary>
 private void OnExecuteLadderDirectionKeyOnLine(KeyEventArgs e) { 
  if (e.Key == Key.Up || e.Key == Key.Down) { 
   if (IsLastEndTopBlockInNetwork(ActiveShape.ID) && e.Key == Key.Up) { 
    OnFocusOnPreviousNetworkLastBottomRightBlock(); 
   } 
   else if (IsLastEndBlockInNetwork(ActiveShape.ID) && e.Key == Key.Down) { 
    OnFocusOnNextNetworkLastTopRightBlock(); 
   } 
   else { 
    long focusNetworkID = 0; 
    if (OnMoveToNextPositionByDirectionKey(e, ref focusNetworkID) == false) { 
     var nw = GraphicCanvasData.FindNetworkByUUID(focusNetworkID) as NetworkCanvasData; 
     if (nw != null) { 
      OnFocusOnNetwork(nw); 
      var nwIndex = GraphicCanvasData.FindNetworkIndexByID(nw.ID); 
      OnScrollToNetworkHandler(nwIndex, nw.X, nw.Y, nw.Width, nw.Height); 
     } 
    } 
   } 
  } 
  if (e.Key == Key.Left || e.Key == Key.Right) { 
   long focusNetworkID = 0; 
   OnMoveToNextPositionByDirectionKey(e, ref focusNetworkID); 
  } 
 } 
 /// <summary>
 /// Both end-block checks look in the current network, not in the block's own network, and require
 /// that network to exist.
 /// </summary>
 private bool IsLastEndTopBlockInNetwork(long blockID) { 
  var nw = GraphicCanvasData.FindNetworkByIndex(GraphicCanvasData.CurrentNetworkIndex) as NetworkCanvasData; 
  return nw.IsLastEndTopBlock(blockID); 
 } 
 private bool IsLastEndBlockInNetwork(long blockID) { 
  var nw = GraphicCanvasData.FindNetworkByIndex(GraphicCanvasData.CurrentNetworkIndex) as NetworkCanvasData; 
  return nw.IsLastEndBlock(blockID); 
 } 
 /// <summary>
 /// A network counts as last when its ID equals the ID of the final entry in Networks().
 /// </summary>
 private bool IsLastNetwork(long networkID) { 
  var nw = GraphicCanvasData.FindNetworkByUUID(networkID) as NetworkCanvasData; 
  return nw.ID == GraphicCanvasData.Networks().Last().ID; 
 } 
 /// <summary>
 /// Builds the bounds of whichever focus element is active (shape, then line or vertical line, then
 /// default line) and passes them, with that element's network and ID, to GraphicCanvasData.
 /// Returns false when no focus element is active.
 /// </summary>
 private bool OnMoveToNextPositionByDirectionKey(KeyEventArgs e, ref long focusNetworkID) { 
  bool isHandled = false; 
  if (IsShowActiveFocusShape()) { 
   var rect = new Rect(ActiveShape.X, ActiveShape.Y, ActiveShape.Width, ActiveShape.Height); 
   isHandled = GraphicCanvasData.OnMoveToNextPositionByDirectionKey(e, ActiveShape.NetworkID, ActiveShape.ID, rect, ref focusNetworkID); 
  } 
  else if (IsShowActiveFocusLine() || IsOnActiveVerticalLineMode()) { 
   var rect = new Rect(ActiveLine.X, ActiveLine.Y, ActiveLine.Width, ActiveLine.Height); 
   isHandled = GraphicCanvasData.OnMoveToNextPositionByDirectionKey(e, ActiveLine.NetworkID, ActiveLine.ID, rect, ref focusNetworkID); 
  } 
  else if (IsShowActiveDefaultFocusLine()) { 
   var rect = new Rect(ActiveDefaultLine.X, ActiveDefaultLine.Y, ActiveDefaultLine.Width, ActiveDefaultLine.Height); 
   isHandled = GraphicCanvasData.OnMoveToNextPositionByDirectionKey(e, ActiveDefaultLine.NetworkID, ActiveDefaultLine.ID, rect, ref focusNetworkID); 
  } 
  return isHandled; 
 } 
#endregion 
 /// <summary>
 /// Refreshes compiler info with the PLC parser before the networks are serialized. The XML is
 /// tagged with the application security ID when the main window provides one. If setting the
 /// clipboard fails, it is cleared and the call retries; the default retry of 1 allows one second
 /// attempt, at 0.
 /// </summary>
 private void SetClipboardData(List<NetworkCanvasData> selectedNetworks, int retry = 1) { 
  GraphicCanvasData.UpdateCompilerInfo(GraphicProgBase.PARSER_ALGORITHM.PLC); 
  XElement nwEle = ldWorkSheet.GetLadderDataXml(selectedNetworks.Cast<INetwork>().ToList(), false); 
  
  var appSecurityID = (System.Windows.Application.Current.MainWindow as PelreLin.DIAStudio.Security.ISecurityInfo)?.ApplicationId.ToString(); 
  if (appSecurityID != null) 
   nwEle.Add(new XAttribute(PLCopenXMLTag.ApplicationSecurityID, appSecurityID)); 
  
  Stream s = new MemoryStream(); 
  nwEle.Save(s); 
  DataObject data = new DataObject(); 
  data.SetData(ClipboardType.Network.ToString(), s); 
  try { 
   System.Windows.Clipboard.SetDataObject(data); 
  } 
  catch (Exception ex) { 
   System.Windows.Clipboard.Clear(); 
   if (retry > 0) { 
    SetClipboardData(selectedNetworks, --retry); 
   } 
  } 
 } 
 private void CutSelectedNetworks() { 
  // Runs in this order: store copies in LdOperationData.CutNetworks, fill the clipboard, notify
  // delete listeners, pick the next focus network while the cut networks still exist, delete with
  // undo/redo, then disable each removed bookmark and re-sort the rest.
  var copiedNws = GraphicCanvasModel().FindSelectedNetworks(); 
  if (copiedNws.Count == 0) { 
   return; 
  } 
  var networkIDs = GraphicCanvasModel().FindSelectedNetworksID(); 
  // Indexes are captured before deletion because they shift afterwards. The bookmark loop pairs
  // them with networkIDs by position.
  var nwIndexs = GraphicCanvasData.FindNetworkIndexByID(networkIDs, true); 
  LdOperationData.Instance().CutNetworks.Clear(); 
  LdOperationData.Instance().CopiedNetworks.Clear(); 
  LdOperationData.Instance().CutNetworks = GraphicCanvasData.CopyNetworks(copiedNws); 
  SetClipboardData(copiedNws); 
  var forDeletedNwIDs = new List<long>(copiedNws.Select(nw => nw.ID)); 
  OnDeleteNetworksEvent?.Invoke(forDeletedNwIDs); 
  var focusNw = GraphicCanvasModel().FindNextFocusNetworkByDeleteNetworks(networkIDs); 
  GraphicCanvasModel().DeleteNetworksUseUndoRedo(forDeletedNwIDs, focusNw); 
  if (OnDisableBookmarkEvent != null) { 
   int index = 0; 
   foreach (var nwIndex in nwIndexs) { 
    OnDisableBookmarkEvent?.Invoke(networkIDs[index], nwIndex); 
    index++; 
   } 
   var newBookmarkPoses = GraphicCanvasData.GetBookmarksInfo(); 
   OnBookmarksUpdateSortIndexEvent?.Invoke(newBookmarkPoses); 
  } 
  copiedBlocks.Clear(); 
  selectedBlocks.Clear(); 
 } 
 private int ClearEditInfo(NetworkCanvasData nw, List<GraphicProgEditInfo> editingBlocksInfo) { 
  // Returns the entry count from before clearing; for example, 3 entries return 3 and leave the
  // list empty.
  int count = editingBlocksInfo.Count; 
  editingBlocksInfo.Clear(); 
  return count; 
 } 
 private void SetClipboardData(BlockBase block, int retry = 1) { 
  // Serializes a single block at position 0. It uses the same Network format name and the same
  // one-retry clipboard handling as the network version.
  XElement blockEle = ldWorkSheet.GetBlockXml(block, 0, false); 
  Stream s = new MemoryStream(); 
  blockEle.Save(s); 
  DataObject data = new DataObject(); 
  data.SetData(ClipboardType.Network.ToString(), s); 
  try { 
   System.Windows.Clipboard.SetDataObject(data); 
  } 
  catch (Exception ex) { 
   System.Windows.Clipboard.Clear(); 
   if (retry > 0) { 
    SetClipboardData(block, --retry); 
   } 
  } 
 } 
 private void SetClipboardData(List<ObjectBase> SelectedAreaBlocks, int retry = 1) { 
  // Serializes the area-selected objects as one group, with the same format name and retry
  // handling.
  XElement blockEle = ldWorkSheet.GetGroupBlockXml(SelectedAreaBlocks, 0, false); 
  Stream s = new MemoryStream(); 
  blockEle.Save(s); 
  DataObject data = new DataObject(); 
  data.SetData(ClipboardType.Network.ToString(), s); 
  try { 
   System.Windows.Clipboard.SetDataObject(data); 
  } 
  catch (Exception ex) { 
   System.Windows.Clipboard.Clear(); 
   if (retry > 0) { 
    SetClipboardData(SelectedAreaBlocks, --retry); 
   } 
  } 
 } 
 /// <summary>
 /// With no network ID given, copies from the first selected network. First() throws when no
 /// network is selected.
 /// </summary>
 private void CopySelectAreaBlock(long cutNetworkID = 0, long cutBlockID = 0, bool isMoveObject = false) { 
  NetworkCanvasData nw = null; 
  if (cutNetworkID == 0) { 
   nw = GraphicCanvasModel().FindSelectedNetworks().First(); 
  } 
  else { 
   nw = GraphicCanvasModel().FindNetworkByUUID(cutNetworkID) as NetworkCanvasData; 
  } 
  SetClipboardData(nw.SelectedAreaBlocks); 
 } 
 /// <summary>
 /// Cuts the most recently added selected block. Nonzero cutNetworkID or cutBlockID values override
 /// the selection entry. Nothing happens when the block cannot be found.
 /// </summary>
 public void CutSelectedBlock(long cutNetworkID = 0, long cutBlockID = 0, bool isRefreshFocus = true) { 
  if (selectedBlocks.Count == 0) { 
   return; 
  } 
  cutBlocks.Clear(); 
  GraphicProgEditInfo block = selectedBlocks[selectedBlocks.Count - 1]; 
  long nwID = cutNetworkID == 0 ? block.networkID : cutNetworkID; 
  NetworkCanvasData nw = GraphicCanvasModel().FindNetworkByUUID(nwID) as NetworkCanvasData; 
  long blockID = cutBlockID == 0 ? block.blockID : cutBlockID; 
  BlockBase blk = nw.FindBlockByUUID(blockID) as BlockBase; 
  if (blk == null) { 
   return; 
  } 
  SetClipboardData(blk); 
  selectedBlocks.Clear(); 
  // The network XML is taken before the delete and passed to the undo/redo delete along with the
  // block ID.
  var networkXML = OnGetNetworkXMLHandler(nw.ID); 
  GraphicCanvasModel().DeleteBlockUseUndoRedo(nw, blk.ID, networkXML, true); 
  GraphicCanvasModel().UpdateCanvas(nw.ID); 
  copiedBlocks.Clear(); 
  // The network is looked up again after the canvas update. If it now has no content, the focus
  // shape is hidden, since no block is left to hold it.
  var newNw = GraphicCanvasModel().FindNetworkByUUID(nw.ID) as NetworkCanvasData; 
  if (newNw != null && newNw.IsEmptyContent()) { 
   HideActiveFocusShape(); 
  } 
 } 
 /// <summary>
 /// Sends the cut to the visible editor in priority order: block editor or box editor, then comment
 /// editor, then online value editor.
 /// </summary>
 private void CutSelectedEditorText() { 
  if (IsShowActiveEditor()) { 
   if (ActiveEditor.Visibility == Visibility.Visible) { 
    ActiveEditor.Cut(); 
   } 
   else if (ActiveBoxEditor.Visibility == Visibility.Visible) { 
    ActiveBoxEditor.Cut(); 
   } 
  } 
  else if (IsShowActiveCmntEditor()) { 
   ActiveCmntEditor.Cut(); 
  } 
  else if (IsShowActiveOnlineValueEditor()) { 
   ActiveValueEditor.EditingValue.Cut(); 
  } 
  else if (IsShowActiveInlineEditor()) { 
  } 
 } 
} 
} 
