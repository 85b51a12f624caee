/*
 * Keeps a bookmark tree in step with the function block graphics of a CFC sheet, passes debugger
 * commands on as events, and runs find and batch replace for the edited POU. A bookmark's Line is
 * the block's index in the list of all block graphics sorted by Y and then X, so bookmarks are
 * added, looked up, reloaded and clicked by that index. UpdateBookmarks rebuilds the tree from the
 * bookmarked graphics and keeps each comment by the block's global id. Breakpoint locations pair
 * an execution-order index with a block GlobalId, and GetBlockByLocation accepts a location only
 * when both match.
 */
using Caliburn.Micro;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using PelreLin.DranoVel.Programming.UI.Utility.Function;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.BookMark;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using PelreLin.DranoVel.VariableTable;
using Obledex.GraphicEngine.CFC.UiComponent;
using SolsaVel.Programming.CFC.EditorParameter;
using SolsaVel.Programming.CFC.GraphicObject;
using SolsaVel.Programming.CFC.UndoManager;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor
{
    public partial class CFCEditViewModel : DeviceDocumentPanelViewModel, IDebugFunction, IDebugable, IToolBoxFunction,
                                    ILibraryFunction, IShowToolBox, ICommandRerouter, IApiToolBoxFunction, IOnlineEditFunction,
                                    ISetRegisterable, IFindReplace, IBatchReplaceRegister, IObserver, IPouEditor, IVarEditor, IDisposable, IFindAllReference
    {
        #region private function
        /// <summary>
        /// Adds one bookmark child for a block, keyed by its index in the sorted layout; the
        /// optional map supplies a comment to carry over when the tree is rebuilt.
        /// </summary>
        private void AddBookmarkTreeNode(
            CAVFBGraphic fbGraphic,
            Action<BookMarkEventArgs> action,
            Dictionary<Guid, string> bookMarkCommentMap = null
            )
        {
            var topologyBookmarkFbGraphics = GetTopologyFbGraphics();
            // IndexOf returns -1 when the graphic is not in the current document. Example: blocks
            // at (10,0), (5,20) and (30,20) sort to indices 0, 1 and 2.
            var topologyId = topologyBookmarkFbGraphics.IndexOf(fbGraphic);
            // Line holds a boxed int, so Equals compares by value; a second bookmark for the same
            // index is not added.
            if (BookMarkParent?.ChildItems is { } children &&
                children.Any(x => x.Line.Equals(topologyId)))
            {
                return;
            }

            var blockInfo = fbGraphic.Block;

            // The doubled braces give literal braces, so a block of type Add at (5,20) yields
            // "Block {Add}(5, 20)".
            var lineInfo = $"Block {{{blockInfo.TypeName}}}(" +
            $"{blockInfo.GraphPosition.X}, " +
            $"{blockInfo.GraphPosition.Y})";


            // This reads the bookmarkParent field directly. With no parent node there is
            // nothing to add to, so the block is skipped.
            if (bookmarkParent == null)
            {
                return;
            }
            // ContentId is set to the graphic's global id so UpdateBookmarks can later cast it
            // back to a Guid and key comments by it.
            var newBookmarkItem = new BookMarkItem((object)bookmarkParent.ContentId, lineInfo, topologyId, action)
            {
                ContentId = fbGraphic.OrderObjectGlobalId
            };

            // The comment is restored only if the block had one before the rebuild.
            if (bookMarkCommentMap != null && bookMarkCommentMap.TryGetValue(fbGraphic.OrderObjectGlobalId, out var comment))
            {
                newBookmarkItem.Comment = comment;
            }

            bookmarkParent?.AddChildItem(newBookmarkItem);
        }

        /// <summary>
        /// Finds the child by the block's current sorted index, so it matches only while the layout
        /// is the same as when the bookmark was added.
        /// </summary>
        private void RemoveBookmarkTreeNode(CAVFBGraphic fbGraphic)
        {
            if (BookMarkParent?.ChildItems is { } children)
            {
                if (children.Any())
                {
                    var fbGraphics = GetTopologyFbGraphics();
                    var topologyId = fbGraphics.IndexOf(fbGraphic);
                    // FirstOrDefault gives null when no child has this index, and that null is
                    // what is passed to RemoveChilditem.
                    var item = children.FirstOrDefault(x => x.Line.Equals(topologyId));
                    bookmarkParent?.RemoveChilditem(item);
                }
            }
        }

        /// <summary>
        /// Matches the bookmark event signature; both arguments are ignored and the controller
        /// clears every bookmark.
        /// </summary>
        private void ClearAllDocBookmarks(object sender, BookMarkEventArgs e)
        {
            Controller?.ClearBookmark();
        }

        /// <summary>
        /// Marks graphics as bookmarked from the stored children; with refreshBookmarkList set it
        /// first fetches the parent node again from the bookmark manager by DisplayName and
        /// ContentId.
        /// </summary>
        private void ReloadBookmarks(bool refreshBookmarkList = false)
        {
            if (refreshBookmarkList)
            {
                var manager = IoC.Get<IBookMarkManager>();
                bookmarkParent = manager.GetItem(DisplayName, ContentId);
            }
            var children = bookmarkParent?.ChildItems;
            if (children != null)
            {
                if (children.Any())
                {
                    var bookmarkList = GetTopologyFbGraphics();

                    foreach (var item in children)
                    {
                        // Each stored Line must still be a valid index into the current sorted
                        // list, or the List indexer throws.
                        if (item.Line is int index)
                        {
                            var bookmarkItem = bookmarkList[index];
                            bookmarkItem.IsBookmark = true;
                            // Re-links the child to the block's global id and hooks the click
                            // handler, since both are set per session and not by the index.
                            item.ContentId = bookmarkItem.OrderObjectGlobalId;
                            item.OnDoubleClick = OnBookMarkClick;
                        }
                    }
                }
            }
            // An empty or missing tree also clears the bookmark state on the controller, so the
            // canvas does not keep flags the tree no longer shows.
            if (children == null || !children.Any())
            {
                Controller?.ClearBookmark();
            }
        }

        /// <summary>
        /// Turns a clicked bookmark's index back into a block through the current sorted layout and
        /// scrolls the canvas to that block's GlobalId.
        /// </summary>
        private void OnBookMarkClick(BookMarkEventArgs item)
        {
            if (item is { } bookmarkItem)
            {
                if (bookmarkItem.Item.Line is int index)
                {
                    var bookmarkList = GetTopologyFbGraphics();

                    Controller?.JumpToPosition(bookmarkList[index].Block.GlobalId);
                }
            }
        }

        /// <summary>
        /// Rebuilds all children so their indices match the current layout: it saves comments by
        /// ContentId, clears the children, then adds one node per bookmarked graphic in sorted
        /// order.
        /// </summary>
        void UpdateBookmarks()
        {
            var updateItemView = new Dictionary<Guid, string>();
            if (BookMarkParent?.ChildItems is { } children)
            {
                if (children.Any())
                {
                    // The cast needs each ContentId to be a boxed Guid, as AddBookmarkTreeNode and
                    // ReloadBookmarks set it.
                    updateItemView = children.ToDictionary(x => (Guid)x.ContentId, x =>
                    {
                        return x.Comment;
                    });
                }
            }


            var bookmarkList = GetTopologyBookmarkFbGraphics();

            (bookmarkParent as BookMarkItem)?.ChildItemClear();

            // Indices are recomputed inside AddBookmarkTreeNode against all graphics, not this
            // filtered list, so a bookmarked block keeps its place among every block.
            foreach (var item in bookmarkList)
            {
                AddBookmarkTreeNode(item, OnBookMarkClick, updateItemView);
            }
        }

        /// <summary>
        /// Uses the same Y-then-X order as GetTopologyFbGraphics, limited to graphics whose
        /// IsBookmark flag is set.
        /// </summary>
        private List<CAVFBGraphic> GetTopologyBookmarkFbGraphics()
        {
            var GraphicElementList = CfcContainer.GraphicControl.Designer.Document.Elements
                                           .Where(el => el is CAVFBGraphic)
                                           .OfType<CAVFBGraphic>()
                                           .Where(fb => fb.IsBookmark);

            // Sorting by Y and then X reads the sheet row by row from the top. OrderBy is stable,
            // so blocks at the same position keep their document order.
            var fbGraphics = GraphicElementList
                                              .OrderBy(b0 => b0.Block.GraphPosition.Y)
                                              .ThenBy(b1 => b1.Block.GraphPosition.X)
                                              .ToList();

            return fbGraphics;
        }

        private List<CAVFBGraphic> GetTopologyFbGraphics()
        {
            var GraphicElementList = CfcContainer.GraphicControl.Designer.Document.Elements
                                           .Where(el => el is CAVFBGraphic)
                                           .OfType<CAVFBGraphic>();
            var fbGraphics = GraphicElementList
                                              .OrderBy(b0 => b0.Block.GraphPosition.Y)
                                              .ThenBy(b1 => b1.Block.GraphPosition.X)
                                              .ToList();
            return fbGraphics;
        }

        #region Debug Point
        /// <summary>
        /// Returns null when no device info object is attached.
        /// </summary>
        public BreakPointCollection BreakPointCollection
        {
            get { return deviceInfoObject?.BreakPointCollection; }
        }

        public bool CanStartDebugMode { get; set; }

        public bool IsDebugMode { get; set; }
        /// <summary>
        /// The button state is refreshed only when the value actually changes, and Controller must
        /// be set by then.
        /// </summary>
        public bool IsContinueRun
        {
            get { return isContinueRun; }
            set
            {
                if (isContinueRun != value)
                {
                    isContinueRun = value;
                    Controller.UpdateButtonStatus();
                }
            }
        }

        /// <summary>
        /// 启动调试模式
        /// </summary>
        public event Action StartDebugEvent;

        /// <summary>
        /// 停止调试模式
        /// </summary>
        public event Action StopDebugEvent;

        /// <summary>
        /// 开始连续运行
        /// </summary>
        public event Action StartContinueRunEvent;

        /// <summary>
        /// 停止连续运行
        /// </summary>
        public event Action StopContinueRunEvent;

        /// <summary>
        /// 清除全部断点
        /// </summary>
        public event Action ClearAllBreakPointEvent;

        /// <summary>
        /// 执行到下一断点
        /// </summary>
        public event Action NextBreakPointEvent;

        /// <summary>
        /// 增加断点
        /// </summary>
        public event Action<ProgramLocation> AddBreakPointEvent;

        /// <summary>
        /// 删除断点
        /// </summary>
        public event Action<ProgramLocation> DeleteBreakPointEvent;

        /// <summary>
        /// 单步执行
        /// </summary>
        public event Action StepIntoBreakPointEvent;

        /// <summary>
        /// 跨越执行
        /// </summary>
        public event Action StepOverBreakPointEvent;

        /// <summary>
        /// 跳出执行
        /// </summary>
        public event Action StepOutBreakPointEvent;

        /// <summary>
        /// 执行到当前步骤
        /// </summary>
        public event Action GoToCurrentStepEvent;

        /// <summary>
        /// 重载调试模式
        /// </summary>
        public event Action ReloadBreakPointEvent;

        /// <summary>
        /// Works as a toggle. When debug mode is already on, continuous run is stopped before debug
        /// mode so listeners end the run first; afterwards the device info status is synchronized.
        /// </summary>
        public void OnDebugStart()
        {
            if (deviceInfoObject.IsDebugMode)
            {
                StopContinueRunEvent?.Invoke();
                StopDebugEvent?.Invoke();
            }
            else
            {
                StartDebugEvent?.Invoke();
            }
            SynchronizeDeviceInfoObjectStatus();
        }

        public void OnDebugClearBreakpoint()
        {
            ClearAllBreakPointEvent?.Invoke();
        }

        public void OnDebugNextBreakpoint()
        {
            NextBreakPointEvent?.Invoke();
        }

        public void OnDebugStepOver()
        {
            StepOverBreakPointEvent?.Invoke();
        }

        public void OnDebugStepOut()
        {
            StepOutBreakPointEvent?.Invoke();
        }

        public void OnDebugGoToCurrentStep()
        {
            GoToCurrentStepEvent?.Invoke();
        }

        public void OnDebugTraceInto()
        {
            StepIntoBreakPointEvent?.Invoke();
        }

        public void OnDebugContinueRun()
        {
            StartContinueRunEvent?.Invoke();
        }

        public void OnDebugStopContinueRun()
        {
            StopContinueRunEvent?.Invoke();
        }

        public bool DebugStartIsEnabled()
        {
            return CanStartDebugMode;
        }

        /// <summary>
        /// Debug step commands need both debug mode and an online device; with no device info they
        /// stay disabled.
        /// </summary>
        public bool DebugIsEnabled()
        {
            if (deviceInfoObject == null)
            {
                return false;
            }

            return deviceInfoObject.IsDebugMode && deviceInfoObject.IsOnline;
        }

        /// <summary>
        /// Starting continuous run is offered only when debugging is possible and a run is not
        /// already in progress.
        /// </summary>
        public bool DebugStartContinueRunIsEnabled(bool IsStepInCommand = false)
        {
            if (DebugStopContinueRunIsEnabled())
            {
                return false;
            }

            return DebugIsEnabled();
        }

        public bool DebugStopContinueRunIsEnabled()
        {
            if (deviceInfoObject == null)
            {
                return false;
            }

            return deviceInfoObject.IsOnline && deviceInfoObject.IsDebugMode && deviceInfoObject.IsRun;
        }

        /// <summary>
        /// Applies a breakpoint or execution report from the debugger to this sheet, but only when
        /// the location's source name equals this POU's qualified name.
        /// </summary>
        public void JumpToBreakPoint(ProgramLocation location, BreakPointStatus status)
        {
            void RunToBreakPoint(ProgramLocation loc, BreakPointStatus sta)
            {
                // MainLocation values of 99999 or more are ignored here and in the outer check.
                if (loc.MainLocation >= 99999)
                    return;

                // Add and Delete only set or clear the block's DebugPoint flag; StepOver, Paused
                // and StepIn move the view to the block that was reached.
                switch (sta)
                {
                    case BreakPointStatus.Add:
                        var addBlock = GetBlockByLocation(loc);
                        if (addBlock != null) addBlock.DebugPoint = true;
                        break;

                    case BreakPointStatus.Delete:
                        var removeBlock = GetBlockByLocation(loc);
                        if (removeBlock != null) removeBlock.DebugPoint = false;
                        break;

                    case BreakPointStatus.StepOver:
                    case BreakPointStatus.Paused:
                        var executionBlock = GetBlockByLocation(loc);
                        if (executionBlock is not null)
                        {
                            JumpToPosition(executionBlock.GlobalId, false);
                        }
                        break;

                    case BreakPointStatus.StepIn:
                        var block = GetBlockByLocation(loc);
                        if (block is not null)
                        {
                            JumpToPosition(block.GlobalId, false);
                        }
                        break;

                    default:
                        break;
                }
            }

            // curPou must be non-null. With NameSpace "Lib" and Name "Main" the name is
            // "Lib.Main"; a blank namespace gives just "Main".
            var property = curPou;
            var sourceName = string.IsNullOrWhiteSpace(property.NameSpace)
                ? property.Name
                : property.NameSpace + "." + property.Name;
            if (sourceName.Equals(location.SourceName))
                RunToBreakPoint(location, status);
            else
            {
                if ((location.MainLocation >= 99999))
                    return;
                // A report for another POU clears this sheet's selection, so no block stays
                // highlighted as the current step.
                Controller.ClearSelection();
            }
        }

        /// <summary>
        /// Toggles a breakpoint on the selected block by raising Add or Delete based on its current
        /// DebugPoint flag; this method does not change the flag itself.
        /// </summary>
        public void OnAddBreakPoint()
        {
            if (CfcContainer.GraphicControl.Designer.SelectedElement is CAVFBGraphic graphic)
            {
                if (graphic.Block == null)
                {
                    return;
                }
                else
                {
                    var property = curPou;

                    var sourceName = string.IsNullOrWhiteSpace(property.NameSpace)
                        ? property.Name
                        : property.NameSpace + "." + property.Name;

                    // ExecutionOrderId is reduced by one to get the index that GetBlockByLocation
                    // uses in CfcBlockList: ExecutionOrderId 3 gives MainLocation 2.
                    var executionPosition = graphic.Block.ExecutionOrderId - 1;
                    var newLocation = new ProgramLocation(
                        sourceName,
                        string.Empty,
                        executionPosition,
                        graphic.Block.GlobalId);

                    if (graphic.Block.DebugPoint == true)
                    {
                        DeleteBreakPointEvent?.Invoke(newLocation);
                    }
                    else
                    {
                        AddBreakPointEvent?.Invoke(newLocation);
                    }
                }
            }
        }

        /// <summary>
        /// Clears the flag on every block only in this view; no event is raised to the debugger.
        /// </summary>
        public void ClearAllBreakPoint()
        {
            foreach (Block block in Controller.WorkSheet.CfcBlockList)
            {
                block.DebugPoint = false;
            }
        }

        /// <summary>
        /// Returns the type name and instance name of the located block, or null when the location
        /// does not match a block.
        /// </summary>
        public string[] GetPosDescriptionByProgramLocation(ProgramLocation progLocaton)
        {
            var descriptionList = new List<string>();

            var block = GetBlockByLocation(progLocaton);
            if (block is not null)
            {
                descriptionList.Add(block.TypeName);
                descriptionList.Add(block.InstanceName);
                return descriptionList.ToArray();
            }

            return null;
        }

        /// <summary>
        /// Asks listeners to reload breakpoints, only while in debug mode.
        /// </summary>
        protected void ReloadBreakPoint()
        {
            if (IsDebugMode)
            {
                ReloadBreakPointEvent?.Invoke();
            }
        }

        /// <summary>
        /// Accepts a location only if MainLocation is within CfcBlockList and SubLocation equals
        /// that block's GlobalId, so a location from an earlier block order gives null.
        /// </summary>
        private Block GetBlockByLocation(ProgramLocation location)
        {
            if (location is not null)
            {
                var index = location.MainLocation;
                if (index >= 0 && index < Controller.WorkSheet.CfcBlockList.Count)
                {
                    var lexId = location.SubLocation;
                    var block = Controller.WorkSheet.CfcBlockList[index];
                    if (lexId.Equals(block.GlobalId))
                    {
                        return block;
                    }
                }
            }

            return null;
        }
        #endregion Debug Point
        #endregion

        #region IFindReplace 成员

        /// <summary>
        /// Replaces in the variable table first and then in the sheet, returning both result sets
        /// in that order; a null or empty batch returns an empty list without touching anything.
        /// </summary>
        public IEnumerable<IFindResultInfo> BatchReplaceAll(IFindReplaceInfo info, IEnumerable<IBatchInfo> batchList)
        {
            List<IFindResultInfo> resultInfolist = new List<IFindResultInfo>();

            if (batchList == null || batchList.ToList().Count == 0)
                return resultInfolist;

            var varIEnumerable = ((((this.VariableTableView as UserControl)?.DataContext) as VariableTableViewModel).BatchReplaceAll(info, batchList));
            if (varIEnumerable != null && varIEnumerable.Any())
            {
                resultInfolist.AddRange(varIEnumerable);
            }

            var registerStrategy = new BatchReplaceRegisterStrategy(this.AddressManager);
            registerStrategy.GetRegisterPairs(batchList);

            CUndoList undoList = this.Controller.WorkSheet.UndoList;

            try
            {
                // In automatic data-flow order mode the sheet is reordered before the undo group
                // opens, so the reorder is not part of the grouped replace.
                if (this.Controller.WorkSheet.EditorParameters.OrderMode == OrderMode.AutoDataFlow)
                    this.Controller.WorkSheet.AutoOrder();

                // All sheet replacements form one undo group, so a single undo reverses the whole
                // batch.
                undoList.StartUndoGroup();
                var codeWorkSheet = new CfcWorkSheetExFindReplace(this.curPou, this.Controller.WorkSheet);
                var result = codeWorkSheet.ReplaceAll(info, null, true);
                resultInfolist.AddRange(result);
            }
            finally
            {
                // The finally block closes the undo group and redraws the canvas even when
                // ReplaceAll throws.
                undoList.StopUndoGroup(false);
                Controller.CallInvokeRedrawCanvas();
            }
            return resultInfolist;
        }

        /// <summary>
        /// Searches the current POU while the loading indicator is shown; with no POU the result is
        /// empty.
        /// </summary>
        public IEnumerable<IFindResultInfo> FindAll(IFindReplaceInfo info)
        {
            UIFrameworkManager.LoadingDecoratorManager.Start((object)null, new LoadStateEventArgs(LoadState.LoadBegin, "BOP_Loading"));

            List<IFindResultInfo> resultInfolist = new List<IFindResultInfo>();
            if (curPou != null)
            {
                // Local variable info is refreshed before the search so the POU's FindAll sees
                // current variables.
                programmingProject?.UpdateLocalVarInfos(info, curPou);
                resultInfolist.AddRange(curPou.FindAll(info));
            }
            UIFrameworkManager.LoadingDecoratorManager.Stop((object)null);
            return resultInfolist;
        }
        #endregion
    }
}
