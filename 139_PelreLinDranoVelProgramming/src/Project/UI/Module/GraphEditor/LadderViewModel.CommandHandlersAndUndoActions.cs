/*
 * Binds editor commands to ladder-editor operations and supplies the undo actions used when
 * networks are pasted or rebuilt from XML. Each command handler sets IsEnabled in Update and
 * forwards the call to an interface in Run. The bookmark handlers fix their enabled flag when they
 * are built. The instruction-wizard, undo, redo, cut and copy handlers ask their target each time.
 * The LadderViewModel helpers reach the canvas view model by going from the editor view's
 * DataContext to its canvas view's DataContext. Both undoable actions keep XML snapshots of
 * networks: the first Execute parses the data and records the result, a later Execute (redo)
 * reloads that record, and UnExecute reloads the earlier snapshot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Xml.Linq;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.Library.ToolboxManager;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.IspProject;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using PelreLin.DranoVel.Undo.UndoableAction;
using PelreLin.DranoVel.VariableTable;
using DeviceOption = PelreLin.DIAStudio.Programming.UI.Utility.Device.DeviceOption;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public partial class LadderViewModel : DeviceDocumentPanelViewModel, IToolBoxFunction, IShowToolBox, ILibraryFunction, IDisposable, IPouEditor, IVarEditor, IPreCheck, ICommandRerouter, IBookmarkBase,
       IFindReplace, IBatchReplaceRegister, IFindAllReference, IObserver, ISetRegisterable, IDebugable, IGraphicLangAddressUsages,
       IApiToolBoxFunction
    {
        /// <summary>
        /// Runs ToggleBookmark on the given bookmark operations. The enabled state is copied in at
        /// construction and written to the command on every Update, so changing whether the command
        /// is available needs a new handler. The other bookmark handlers below follow the same
        /// pattern, each forwarding to a different IBookmarkBase method.
        /// </summary>
        public class BookmarkToggleCommandHandler : ICommandHandler
        {
            private bool isEnable;
            private IBookmarkBase operations;

            public BookmarkToggleCommandHandler(bool isEnable, IBookmarkBase operations)
            {
                this.isEnable = isEnable;
                this.operations = operations;
            }

            public void Run(CommandViewModel command)
            {
                operations.ToggleBookmark();
            }

            public void Update(CommandViewModel command)
            {
                command.IsEnabled = isEnable;
            }
        }
        public class BookmarkDisableCommandHandler : ICommandHandler
        {
            private bool isEnable;
            private IBookmarkBase operations;

            public BookmarkDisableCommandHandler(bool isEnable, IBookmarkBase operations)
            {
                this.isEnable = isEnable;
                this.operations = operations;
            }

            public void Run(CommandViewModel command)
            {
                operations.DisableBookmark();
            }

            public void Update(CommandViewModel command)
            {
                command.IsEnabled = isEnable;
            }
        }
        public class BookmarkShowHideCommandHandler : ICommandHandler
        {
            private bool isEnable;
            private IBookmarkBase operations;

            public BookmarkShowHideCommandHandler(bool isEnable, IBookmarkBase operations)
            {
                this.isEnable = isEnable;
                this.operations = operations;
            }

            public void Run(CommandViewModel command)
            {
                operations.ShowHideBookmarks();
            }

            public void Update(CommandViewModel command)
            {
                command.IsEnabled = isEnable;
            }
        }
        /// <summary>
        /// Enabled state is fixed at construction, as in the other bookmark handlers; Run steps
        /// back to the previous bookmark through the bookmark operations.
        /// </summary>
        public class BookmarkPreviousCommandHandler : ICommandHandler
        {
            private bool isEnable;
            private int index;
            private IBookmarkBase operations;


            public BookmarkPreviousCommandHandler(int index, bool isEnable, IBookmarkBase operations)
            {
                this.index = index;
                this.isEnable = isEnable;
                this.operations = operations;
            }

            public void Run(CommandViewModel command)
            {
                operations.PreviousBookmark();
            }

            public void Update(CommandViewModel command)
            {
                command.IsEnabled = isEnable;
            }
        }
        public class BookmarkNextCommandHandler : ICommandHandler
        {
            private bool isEnable;
            private int index;
            private IBookmarkBase operations;


            public BookmarkNextCommandHandler(int index, bool isEnable, IBookmarkBase operations)
            {
                this.index = index;
                this.isEnable = isEnable;
                this.operations = operations;
            }

            public void Run(CommandViewModel command)
            {
                operations.NextBookmark();
            }

            public void Update(CommandViewModel command)
            {
                command.IsEnabled = isEnable;
            }
        }

        /// <summary>
        /// Removes every bookmark through the shared bookmark operations, in contrast to the
        /// in-document clear handler further down.
        /// </summary>
        public class BookmarksClearAllCommandHandler : ICommandHandler
        {
            private bool isEnable;
            private int index;
            private IBookmarkBase operations;


            public BookmarksClearAllCommandHandler(int index, bool isEnable, IBookmarkBase operations)
            {
                this.index = index;
                this.isEnable = isEnable;
                this.operations = operations;
            }

            public void Run(CommandViewModel command)
            {
                operations.RemoveAllBookmarks();
            }

            public void Update(CommandViewModel command)
            {
                command.IsEnabled = isEnable;
            }
        }
        public class BookmarkPreviousInDocCommandHandler : ICommandHandler
        {
            private bool isEnable;
            private int index;
            private IBookmarkBase operations;


            public BookmarkPreviousInDocCommandHandler(int index, bool isEnable, IBookmarkBase operations)
            {
                this.index = index;
                this.isEnable = isEnable;
                this.operations = operations;
            }

            public void Run(CommandViewModel command)
            {
                operations.PreviousInDocBookmark();
            }

            public void Update(CommandViewModel command)
            {
                command.IsEnabled = isEnable;
            }
        }
        public class BookmarkNextInDocCommandHandler : ICommandHandler
        {
            private bool isEnable;
            private int index;
            private IBookmarkBase operations;


            public BookmarkNextInDocCommandHandler(int index, bool isEnable, IBookmarkBase operations)
            {
                this.index = index;
                this.isEnable = isEnable;
                this.operations = operations;
            }

            public void Run(CommandViewModel command)
            {
                operations.NextInDocBookmark();
            }

            public void Update(CommandViewModel command)
            {
                command.IsEnabled = isEnable;
            }
        }

        /// <summary>
        /// Unlike the bookmark handlers, the enabled state is not fixed: each Update reads
        /// CanInstructionWizardExecute from the view model, so availability follows the editor's
        /// current state.
        /// </summary>
        public class InstructionWizardCommandHandler : ICommandHandler
        {
            private LadderViewModel vm;


            public InstructionWizardCommandHandler(LadderViewModel vm)
            {
                this.vm = vm;
            }

            public void Run(CommandViewModel command)
            {
                vm.InstructionWizardExecute();
            }

            public void Update(CommandViewModel command)
            {
                command.IsEnabled = vm.CanInstructionWizardExecute;
            }
        }
        public class BookmarksClearInDocCommandHandler : ICommandHandler
        {
            private bool isEnable;
            private int index;
            private IBookmarkBase operations;


            public BookmarksClearInDocCommandHandler(int index, bool isEnable, IBookmarkBase operations)
            {
                this.index = index;
                this.isEnable = isEnable;
                this.operations = operations;
            }

            public void Run(CommandViewModel command)
            {
                operations.ClearInDocBookmarks();
            }

            public void Update(CommandViewModel command)
            {
                command.IsEnabled = isEnable;
            }
        }

        /// <summary>
        /// Returns false and shows no help when the active shape is the inline ST menu and the
        /// inline ST view is visible, so that case is left to the inline editor; otherwise it asks
        /// the canvas view model for help and returns true. It needs the editor view and its canvas
        /// view to have their view models set as DataContext.
        /// </summary>
        public bool PopupHelp()
        {
            LadderEditorVM ldEditVM = (LadderEditorView as FrameworkElement).DataContext as LadderEditorVM;
            LadderCanvasVM ldCanvasVM = (ldEditVM.LadderCanvasView as LadderCanvasView).DataContext as LadderCanvasVM;

            if (ldCanvasVM.ActiveShape.ObjectType == OBJECT_TYPE.OT_INLINE_ST_MENU && ldCanvasVM.InlineSTView != null && ldCanvasVM.InlineSTView.Visibility == Visibility.Visible)
            {
                return false;
            }

            ldCanvasVM.PopupHelp();
            return true;
        }

        /// <summary>
        /// The result reports only whether the canvas view model hit the quick menu. The context
        /// menu is opened at the relative point in both cases, including when no canvas view model
        /// was found.
        /// </summary>
        public bool PopupQuickMenu()
        {
            bool res = false;
            LadderEditorVM ldEditVM = (LadderEditorView as FrameworkElement).DataContext as LadderEditorVM;
            LadderCanvasVM ldCanvasVM = (ldEditVM?.LadderCanvasView as LadderCanvasView)?.DataContext as LadderCanvasVM;
            if (ldCanvasVM != null)
            {
                res = ldCanvasVM.HitQuickMenu();
            }
            var contextMenuView = ldEditVM?.LadderCanvasView as LadderCanvasView;
            contextMenuView.PopupContextMenu(PlacementMode.RelativePoint);
            return res;
        }

        /// <summary>
        /// Asks the event handler to map the instruction text to a compare command name. Only the
        /// name returned in cmd is used here; the count, argument and type lists and the flag are
        /// filled but ignored. With no handler attached, cmd keeps its initial value and that is
        /// what gets looked up.
        /// </summary>
        private bool IsLogicCommandExistByInstruction(string Instruction)
        {
            string cmd = string.Empty;
            int paramCnt = 0;
            List<string> argList = new List<string>();
            List<List<BaseType>> argTypList = new List<List<BaseType>>();
            bool bIsContainFlag = false;
            if (OnGraphicLangTryGetCompareCommandByInstructionEvent != null)
                OnGraphicLangTryGetCompareCommandByInstructionEvent(Instruction, ref cmd, ref paramCnt, ref argList, ref argTypList, ref bIsContainFlag);

            return IsLogicCommandExistByInstructionName(cmd);
        }

        /// <summary>
        /// Builds the contact-type logic toolbox item through the event, passing the key-down and
        /// double-click handlers, then lets the editor view decide whether the named command exists
        /// in it. The tool is null when no handler is attached, and that null is passed on
        /// unchanged.
        /// </summary>
        private bool IsLogicCommandExistByInstructionName(string instructionName)
        {
            bool bResult = false;
            ProgrammingToolboxItem tool = OnGraphicLangGenerateContactTypeLogicOperationListEvent?.Invoke(KeyDownLogicCommandEvent, DoubleClickLogicCommandEvent);
            
            if ((LadderEditorView as LadderEditorView).IsLogicCommandExist(instructionName, tool))
            {
                bResult = true;
            }

            return bResult;
        }

        /// <summary>
        /// Each step uses null-conditional access, so nothing runs when the editor view, its view
        /// model or the canvas view model is not available.
        /// </summary>
        private void PreCompile()
        {
            LadderEditorVM ldEditVM = (LadderEditorView as UserControl)?.DataContext as LadderEditorVM;
            LadderCanvasVM ldCanvasVM = (ldEditVM?.LadderCanvasView as LadderCanvasView)?.DataContext as LadderCanvasVM;
            ldCanvasVM?.PreCompileHandler();
        }

        #region New BreakPoint
        /// <summary>
        /// Called with each new debug stop location and compares it with prevDebugLocation to
        /// decide whether to repeat the last Run or Step-over automatically. The comparison applies
        /// only when a previous location exists and the source name equals FBInstancePrefix. At the
        /// end the location is recorded, but only when the last operation was Run or Step-over.
        /// </summary>
        private void RecordProgrammingLocationDebug(ProgramLocation location)
        {
            LadderEditorVM ldEditVM = (LadderEditorView as FrameworkElement)?.DataContext as LadderEditorVM;
            LadderCanvasVM ldCanvasVM = (ldEditVM?.LadderCanvasView as LadderCanvasView)?.DataContext as LadderCanvasVM;
            if (prevDebugLocation != null && FBInstancePrefix == location.SourceName)
            {
                // Sub-locations are compared as longs produced by Utilities.GuidToLong rather than
                // as Guids. An equal result means the stop is in the same sub-location as before.
                if (Utilities.GuidToLong(location.SubLocation) == Utilities.GuidToLong(prevDebugLocation.SubLocation))
                {

                    if (ldCanvasVM.LastDebugOperation == PelreLin.DranoVel.Communication.MonitorAdaptor.DebugAdaptor.DEBUG_OPERATION.DEBUG_RUN)
                    {
                        // The canvas is checked for breakpoints in more than one network before
                        // anything happens. A Run that stopped where no breakpoint is hit is then
                        // continued to the next breakpoint.
                        if (ldCanvasVM.IsExistMultipleNetworksBreakPoints())
                        {
                            //执行Run后停在下一个断点位置
                            if (!CheckBreakPointisHit(location, ldEditVM.LdDebugFunction, ldCanvasVM))
                            {
                                ldEditVM.LdDebugFunction.OnDebugNextBreakpoint();
                            }
                        }
                    }
                    else if (ldCanvasVM.LastDebugOperation == PelreLin.DranoVel.Communication.MonitorAdaptor.DebugAdaptor.DEBUG_OPERATION.DEBUG_STEP_OVER)
                    {
                        // After Step-over in the same sub-location, the step is repeated only when
                        // the canvas has blocks in more than one network.
                        if (ldCanvasVM.IsExistMultipleNetworksBlocks())
                        {
                            ldEditVM.LdDebugFunction.OnDebugStepOver();
                        }
                    }
                }
                else
                {
                    // This case needs a non-empty previous sub-location and an empty new one. The
                    // same Run and Step-over rules as above then decide whether to continue.
                    if (prevDebugLocation != null && prevDebugLocation.SubLocation != Guid.Empty && location.SubLocation == Guid.Empty)
                    {
                        //从Fb中的network跳到主interface中的network
                        if (ldCanvasVM.LastDebugOperation == PelreLin.DranoVel.Communication.MonitorAdaptor.DebugAdaptor.DEBUG_OPERATION.DEBUG_RUN)
                        {
                            if (ldCanvasVM.IsExistMultipleNetworksBreakPoints())
                            {
                                ldEditVM.LdDebugFunction.OnDebugNextBreakpoint();
                            }
                        }
                        else if (ldCanvasVM.LastDebugOperation == PelreLin.DranoVel.Communication.MonitorAdaptor.DebugAdaptor.DEBUG_OPERATION.DEBUG_STEP_OVER)
                        {
                            if (ldCanvasVM.IsExistMultipleNetworksBlocks())
                            {
                                ldEditVM.LdDebugFunction.OnDebugStepOver();
                            }
                        }
                    }
                    else
                    {
                        // The conditions are checked left to right, so CheckBreakPointisHit runs
                        // only when the source names differ. The DebugAdaptor's current action
                        // must also be Run; that is checked last, and here the canvas's
                        // LastDebugOperation is not consulted.
                        if (prevDebugLocation != null && prevDebugLocation.SourceName != location.SourceName &&
                            !CheckBreakPointisHit(location, ldEditVM.LdDebugFunction, ldCanvasVM) &&
                            ldCanvasVM.DebugAdaptor.CurrentAction == PelreLin.DranoVel.Communication.MonitorAdaptor.DebugAdaptor.DEBUG_OPERATION.DEBUG_RUN)
                        {
                            //从Fb1中的network跳到Fb2中的network，需要执行Run，这里检测下，执行Run操作
                            ldEditVM.LdDebugFunction.OnDebugNextBreakpoint();
                        }
                    }
                }
            }

            // Recording happens after the continue or step requests above have been issued. Any
            // other last operation leaves this call out.
            if (ldCanvasVM.LastDebugOperation == PelreLin.DranoVel.Communication.MonitorAdaptor.DebugAdaptor.DEBUG_OPERATION.DEBUG_RUN ||
               ldCanvasVM.LastDebugOperation == PelreLin.DranoVel.Communication.MonitorAdaptor.DebugAdaptor.DEBUG_OPERATION.DEBUG_STEP_OVER)
            {
                RecordProgrammingLocation(location.SourceName, location.MainLocation, location.SubLocation);
            }
        }
        #endregion
    }

    /// <summary>
    /// Inserts several networks as one undo step. networkCanvasList, networks, BeforNWXML_List and
    /// AfterNWXML_List are read by the same position. networks must therefore hold at least as many
    /// elements as networkCanvasList, in the same order.
    /// </summary>
    public class AddMultiNetworkUndoableAction : AbstractUndoableAction
    {
        private LadderCanvasVM ldCavnvasVM;
        private GraphicProgCanvasData mainGraphicProgCanvas;
        private List<NetworkCanvasData> networkCanvasList;
        private LDWorkSheet ldWorkSheet;
        /// <summary>
        /// Filled during the first Execute with each network's XML after parsing and block updates.
        /// A redo reloads the entry at the same position.
        /// </summary>
        private List<XElement> AfterNWXML_List;
        /// <summary>
        /// Holds each network's XML taken right after insertion and before parsing. UnExecute
        /// reloads an entry only when it is not null.
        /// </summary>
        private List<XElement> BeforNWXML_List;
        /// <summary>
        /// Stays false until the first ExecuteCore finishes, so only that first run parses the XML
        /// data.
        /// </summary>
        private bool isDoingRedo;
        private int currentNetworkIndex;
        private IEnumerable<XElement> networks;
        public AddMultiNetworkUndoableAction(LadderCanvasVM ldCanvasVM, GraphicProgCanvasData graphicCanvas, IEnumerable<XElement> networks, List<NetworkCanvasData> networkCanvasList,int currNetworkIndex, LDWorkSheet ldWorkSheet)
        {
            this.ldCavnvasVM = ldCanvasVM;
            this.mainGraphicProgCanvas = graphicCanvas;
            this.ldWorkSheet = ldWorkSheet;
            this.networkCanvasList = networkCanvasList;
            this.currentNetworkIndex = currNetworkIndex;
            this.isDoingRedo = false;
            this.networks = networks;
            this.networkCanvasList = networkCanvasList;
            AfterNWXML_List = new List<XElement>();
            BeforNWXML_List = new List<XElement>();
        }

        protected override void ExecuteCore()
        {
            
            int index = 0;
             // The flag stays set for the whole insert loop and is cleared after it, before the
             // canvas is redrawn.
             mainGraphicProgCanvas.PasteNetworkIsRun = true;
            mainGraphicProgCanvas.UnSelectAllNetworks(true);
            LadderCodeReader ladderCodeReader = new LadderCodeReader();
            // The first network goes above the starting index (IDIR_UP). Each later one goes below
            // whatever index the canvas reports as current after the previous insert. So the
            // pasted networks keep their list order.
            int tmpCurrentNetworkIndex = currentNetworkIndex;
            foreach (NetworkCanvasData nw in networkCanvasList)
            {
                var mode = index == 0 ? INSERT_DIRECTION.IDIR_UP : INSERT_DIRECTION.IDIR_DOWN;
                    mainGraphicProgCanvas.InsertNetwork(nw, mode, tmpCurrentNetworkIndex, true, false, false, true);//paste nw need to reConnect
                index++;
                BeforNWXML_List.Add(mainGraphicProgCanvas.GetNetworkXml(nw.ID));
                // index has already been incremented, so index - 1 selects the matching XML. For
                // the second network, index is 2 here and networks[1] is parsed. The list is
                // rebuilt from networks on every pass.
                List<IspProject.IspConvertData> ispConvertDatas = ladderCodeReader.GetParserXmlData(networks.ToList()[index - 1].ToString());
                // A redo reloads the XML recorded during the first run instead of parsing again,
                // but only for networks with a non-zero ID.
                if (isDoingRedo && networkCanvasList[index-1].ID != 0)
                {
                    mainGraphicProgCanvas.ReloadNetWork(nw.ID, AfterNWXML_List[index - 1], false, true);
                }
                else
                {
                    // First run: the converted data is parsed into the inserted network.
                    // Function-block info, logic-command info and block IDs are then refreshed
                    // before the result is snapshotted into AfterNWXML_List.
                    ldWorkSheet.ProgrammingDataLoader.PaserXmlData(false, ldWorkSheet.GraphicCanvasData, ispConvertDatas, nw.ID, default(INSERT_DIRECTION), null, null, null, true);
                    mainGraphicProgCanvas.UpdateFunctionBlocksInfo(nw.ID);
                    mainGraphicProgCanvas.UpdateLogicCommandBlocksInfo(nw.ID);
                    mainGraphicProgCanvas.UpdateBlocksID(nw.ID);
                    AfterNWXML_List.Add(ldWorkSheet.GraphicCanvasData.GetNetworkXml(nw.ID));//需要Undo時，記錄執行Execute(第一次Redo)後的XML
                }
                
                mainGraphicProgCanvas.UpdateBranchMpsFlag(true);
                // The canvas's current index after this insert becomes the anchor for the next
                // network.
                tmpCurrentNetworkIndex = mainGraphicProgCanvas.CurrentNetworkIndex;
            }

            // From now on, Execute calls are treated as redo and take the reload branch.
            isDoingRedo = true;
            mainGraphicProgCanvas.PasteNetworkIsRun = false;
            mainGraphicProgCanvas.UpdateCanvas(true, false);
            //2017-11-8 專案第一版本不支持 Runtime Normal ST Network Lable
            if (DeviceOption.GetFwPlatform(ldCavnvasVM.DeviceInfoObject.ProductType, ldCavnvasVM.DeviceInfoObject.ProductSeries) == DeviceOption.E_FW_PLATFORM.Runtime)//Runtime
            {
                foreach (var id in mainGraphicProgCanvas.networks)
                {
                    var netLabel = ((NetworkCanvasData)id).FindBackgroundObject(OBJECT_TYPE.OT_NETWORK_LABEL_EDITOR) as ObjNetworkLabelEditor;
                    if (netLabel != null)
                    {
                        netLabel.Text = string.Empty;
                    }
                }
            }
          
            mainGraphicProgCanvas.UpdateNetworkLabelInfo();
            mainGraphicProgCanvas.OnUpdateWhenContentChangedEvent();
            mainGraphicProgCanvas.OnContentModifiedByOperation();

            (mainGraphicProgCanvas.FindNetworkByIndex(mainGraphicProgCanvas.CurrentNetworkIndex) as NetworkCanvasData)?.UpdateOnHitObjectNotificationEvent(true);
            mainGraphicProgCanvas.EventObject.OnBookmarksUpdateSortIndexHandler();
            mainGraphicProgCanvas.UpdateBranchMpsFlag(false);
            ldCavnvasVM.HideActiveEditors();
            ldCavnvasVM.ActiveShape.Visibility = Visibility.Hidden;
            ldCavnvasVM.HideActiveFocusLines();
            ldCavnvasVM.HideActiveAreaSelection();
            ldCavnvasVM.RefreshActiveAreaSelection();

            // Scrolls to the last inserted network. Last() throws on an empty list, so at least
            // one network is required. The scroll is skipped when the network is not found as an
            // IBoundary.
            int curNetworkIndex = mainGraphicProgCanvas.FindNetworkIndexByID(networkCanvasList.Last().ID);
            IBoundary nwInfo = mainGraphicProgCanvas.FindNetworkByUUID(networkCanvasList.Last().ID) as IBoundary;
            if (nwInfo != null)
                ldCavnvasVM.OnScrollToNetworkHandler(curNetworkIndex, nwInfo.X, nwInfo.Y, nwInfo.Width, nwInfo.Height);
        }
        /// <summary>
        /// Walks the networks in reverse of insertion. Each one is first restored from its
        /// pre-parse snapshot when one exists, then deleted. The canvas is redrawn and marked
        /// modified once at the end.
        /// </summary>
        protected override void UnExecuteCore()
        {
            for (int i = networkCanvasList.Count - 1; i >= 0; i--)
            {
                if (BeforNWXML_List[i] != null)//代表Nw原先存在 ，需Undo
                {
                    mainGraphicProgCanvas.ReloadNetWork(networkCanvasList[i].ID, BeforNWXML_List[i], false, true);
                    mainGraphicProgCanvas.UpdateBranchMpsFlag(true);
                }
                mainGraphicProgCanvas.DeleteNetwork(networkCanvasList[i], true);
            }
            mainGraphicProgCanvas.UpdateCanvas(true, false);
            mainGraphicProgCanvas.OnUpdateWhenContentChangedEvent();
            mainGraphicProgCanvas.OnContentModifiedByOperation();
        }
    }

    /// <summary>
    /// Undo step for a single network built from converted data. The first Execute parses
    /// ConvertDataList into the network and snapshots the result as AfterNWXML. Later Execute calls
    /// reload that snapshot, and UnExecute reloads the BeforNWXML supplied by the caller. A
    /// networkID of 0 turns off both reload paths.
    /// </summary>
    public class RecordNetworkXmlUndoableAction : AbstractUndoableAction
    {
        private GraphicProgCanvasData mainGraphicCanvas;
        private long networkID;

        private LDWorkSheet ldWorkSheet;
        /// <summary>
        /// Null until the first ExecuteCore finishes parsing, which is how a redo is told apart
        /// from the first run.
        /// </summary>
        private XElement AfterNWXML;
        private XElement BeforNWXML;
        private List<IspConvertData> ConvertDataList;
        private bool isFromPaste;//copy && Undo時 不執行

        public RecordNetworkXmlUndoableAction(GraphicProgCanvasData graphicCanvas, long networkID, LDWorkSheet ldWorkSheet, List<IspConvertData> convertDataList, XElement beforNWXML, bool isFromPaste)
        {
            this.mainGraphicCanvas = graphicCanvas;
            this.networkID = networkID;
            this.ldWorkSheet = ldWorkSheet;
            this.BeforNWXML = beforNWXML;
            ConvertDataList = convertDataList;
            this.isFromPaste = isFromPaste;
        }

        protected override void ExecuteCore()
        {
            //Act 重做、取消重做Action
            //Redo
            if (AfterNWXML != null & networkID !=0)
            {
                mainGraphicCanvas.ReloadNetWork(networkID, AfterNWXML, false, isFromPaste);
                mainGraphicCanvas.UpdateBranchMpsFlag(true);
                if (!isFromPaste)//should change ViewModel
                {
                    mainGraphicCanvas.UpdateCanvas(networkID);
                }
                mainGraphicCanvas.OnUpdateWhenContentChangedEvent();
                mainGraphicCanvas.OnContentModifiedByOperation(); // Set modified flag
                return;
            }

            //first => redo paste

            mainGraphicCanvas.PasteNetworkIsRun = true;
            // First run: the paste flag is held only around parsing and block updates. It is
            // cleared before the snapshot is taken.
            ldWorkSheet.ProgrammingDataLoader.PaserXmlData(false, ldWorkSheet.GraphicCanvasData, ConvertDataList, networkID, default(INSERT_DIRECTION), null, null, null, isFromPaste);
            if (!isFromPaste)//copy時根本還沒create  nw label所以下面這行會出錯,但undo時已經有nw label xml
            {
                mainGraphicCanvas.UpdateNetworkLabelInfo();
            }
            mainGraphicCanvas.UpdateFunctionBlocksInfo(networkID);
            mainGraphicCanvas.UpdateLogicCommandBlocksInfo(networkID);//UpdateNetworkBlkInfo
            mainGraphicCanvas.UpdateBlocksID(networkID);                 
            mainGraphicCanvas.PasteNetworkIsRun = false;
            // Snapshot used by every later redo, taken after the block info and IDs were updated.
            AfterNWXML = ldWorkSheet.GraphicCanvasData.GetNetworkXml(networkID);

        }

        protected override void UnExecuteCore()
        {
            // Nothing happens without a before snapshot or with network ID 0. Unlike redo, the
            // content-changed event is raised here only when isFromPaste is false, though the
            // modified flag is set in both cases.
            if (BeforNWXML != null & networkID != 0)
            {
                mainGraphicCanvas.ReloadNetWork(networkID, BeforNWXML, false, isFromPaste);
                mainGraphicCanvas.UpdateBranchMpsFlag(true);
                if(!isFromPaste)//should change ViewModel
                {
                    mainGraphicCanvas.UpdateCanvas(networkID);
                    mainGraphicCanvas.OnUpdateWhenContentChangedEvent();
                }
                mainGraphicCanvas.OnContentModifiedByOperation(); // Set modified flag
            }
        }
    }

    /// <summary>
    /// Holds the active editor with the network ID, object ID and object type it was opened for.
    /// Only Editor can be read from outside; the other values are private and set only through
    /// UpdateInfo. The finalizer resets every property to its default.
    /// </summary>
    public class ActiveInfo
    {
        public IActiveEditor Editor { get; set; }
        private long NetworkID { get; set; }
        private long ObjID { get; set; }
        private OBJECT_TYPE ObjType { get; set; } = OBJECT_TYPE.OT_NONE;

        public void UpdateInfo(IActiveEditor editor, long networkID, long objID, OBJECT_TYPE objType)
        {
            this.Editor = editor;
            this.NetworkID = networkID;
            this.ObjID = objID;
            this.ObjType = objType;
        }

        ~ActiveInfo()
        {
            Editor = null;
            NetworkID = 0;
            ObjID = 0;
            ObjType = OBJECT_TYPE.OT_NONE;
        }
    }


    /// <summary>
    /// The field named command is the edit target. The Run and Update parameter, also named
    /// command, is the UI command, so this.command is needed to reach the target. Enabled state is
    /// asked of the target on each Update, as in the undo, cut and copy handlers below.
    /// </summary>
    public class RedoCommandHandler : ICommandHandler
    {
        private ICommonEdit command;

        public RedoCommandHandler(ICommonEdit command)
        {
            this.command = command;
        }

        public void Run(CommandViewModel command)
        {
            this.command.Redo();
        }

        /// <summary>
        /// IsRedoEnable is asked each time, so the button follows the edit target's redo state
        /// without being rebuilt.
        /// </summary>
        public void Update(CommandViewModel command)
        {
            command.IsEnabled = this.command.IsRedoEnable();
        }
    }

    public class UndoCommandHandler : ICommandHandler
    {
        private ICommonEdit command;

        public UndoCommandHandler(ICommonEdit command)
        {
            this.command = command;
        }

        public void Run(CommandViewModel command)
        {
            this.command.Undo();
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = this.command.IsUndoEnable();
        }
    }

    public class CutCommandHandler : ICommandHandler
    {
        private ICommonEdit command;

        public CutCommandHandler(ICommonEdit command)
        {
            this.command = command;
        }

        public void Run(CommandViewModel command)
        {
            this.command.Cut();
        }

        /// <summary>
        /// Cut is available only while the edit target reports that it can cut; Run then forwards
        /// to its Cut method.
        /// </summary>
        public void Update(CommandViewModel command)
        {
            command.IsEnabled = this.command.CanCut();
        }
    }

    public class CopyCommandHandler : ICommandHandler
    {
        private ICommonEdit command;

        public CopyCommandHandler(ICommonEdit command)
        {
            this.command = command;
        }

        public void Run(CommandViewModel command)
        {
            this.command.Copy();
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = this.command.CanCopy();
        }
    }
    public class PasteCommandHandler : ICommandHandler
    {
        private ICommonEdit command;

        public PasteCommandHandler(ICommonEdit command)
        {
            this.command = command;
        }

        public void Run(CommandViewModel command)
        {
            this.command.Paste();
        }

        /// <summary>
        /// Paste is always enabled here. Whether a paste changes anything is left entirely to the
        /// edit target's Paste method.
        /// </summary>
        public void Update(CommandViewModel command)
        {
            command.IsEnabled = true;
        }
    }
}
