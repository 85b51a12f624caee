/*
 * Hosts a DevExpress diagram canvas for an SFC worksheet and routes its events into a view model
 * and a model controller. The constructor builds the view model and gives it a controller bound to
 * the diagram and its data binding. It also registers a right-angle routing strategy for the
 * custom connector type and swaps in a custom context-menu controller. InitWorkSheet runs once,
 * after the first Loaded event, at background priority, so Create must set the worksheet before
 * the view loads. Mouse, cursor and new-item handlers consult the view model and return early once
 * CloseView has set it to null.
 */
using DevExpress.Diagram.Core;
using DevExpress.Utils;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Diagram;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// SFCCanvasView.xaml 的互動邏輯
    /// </summary>
    public partial class SFCCanvasView : UserControl
    {
        /// <summary>
        /// Shared connector type that generated connectors are given and that the constructor
        /// registers with SFCRightAngleRoutingStrategy, so routing for these connectors is looked
        /// up by this one instance.
        /// </summary>
        public static ConnectorType SFCDevConnectorType = ConnectorType.Create("SFCDevConnector", () => "SFCDevConnector");

        private SFCCanvasViewModel viewModel;
        private SFCCanvasModelController controller;

        /// <summary>
        /// The constructor already sets DataContext to a new SFCCanvasViewModel, so the cast yields
        /// that view model. The worksheet and the skip-initial-step flag are set here, before
        /// Loaded triggers InitWorkSheet.
        /// </summary>
        public static SFCCanvasView Create(SFCWorkSheet sfcWorkSheet, bool noInitalitem = false)
        {
            SFCCanvasView ret = new SFCCanvasView();
            SFCCanvasViewModel vm = ret.DataContext as SFCCanvasViewModel;
            vm.SFCWorkSheet = sfcWorkSheet;
            vm.NoNeedInitalStep = noInitalitem;
            return ret;
        }

        /// <summary>
        /// Buffer reused by GetCanvasData, which clears and refills it on each call, so a caller
        /// still holding the previous result sees it emptied.
        /// </summary>
        private List<UIElementInfo> graphElements = new List<UIElementInfo>();
        public SFCCanvasView()
        {
            InitializeComponent();

            DataContext = viewModel = new SFCCanvasViewModel();
            // Built after InitializeComponent so MainDiagramControl and dataBind already exist;
            // the view model keeps its own reference to the same controller.
            viewModel.Controller = controller = new SFCCanvasModelController(viewModel, MainDiagramControl, this.dataBind);

            //設定連接線規則
            MainDiagramControl.Controller.RegisterRoutingStrategy(SFCDevConnectorType, new SFCRightAngleRoutingStrategy());
            //Customization 右鍵選單
            typeof(DiagramControl).GetField("menuController", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(MainDiagramControl, new SFCDiagramMenuController(MainDiagramControl));

            // Preview handler on the whole view, so a left press anywhere in it reaches
            // CheckHitObject before the diagram's own preview handler below.
            this.PreviewMouseLeftButtonDown += SFCCanvasView_PreviewMouseLeftButtonDown;

            Loaded += SFCCanvasView_Loaded;
        }

        public SFCDiagramControl SFCDiagramControl
        {
            get { return MainDiagramControl; }
        }

        /// <summary>
        /// Loaded can fire again when the control is re-attached to the visual tree; this flag
        /// limits the worksheet setup to the first time.
        /// </summary>
        bool IsLoaded = false; 
        private void SFCCanvasView_Loaded(object sender, RoutedEventArgs e)
        {
            if (!IsLoaded)
            {
                IsLoaded = true;
                // Posted at Background priority so InitWorkSheet runs after the pending layout and
                // render work for the newly loaded view.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    viewModel.InitWorkSheet();
                }));
            }
        }

        private void SFCCanvasView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (viewModel == null)//正在關閉此畫面，不往下執行
                return;
            viewModel.CheckHitObject(e);
        }

        /// <summary>
        /// no need ,because transition generate in old code
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataBind_GenerateConnector(object sender, DiagramGenerateConnectorEventArgs e)
        {
            // Builds the connector from the XAML template, then switches its Type so the
            // registered right-angle routing applies to it.
            e.Connector = e.CreateConnectorFromTemplate("ConnectorTemplateName");
            e.Connector.Type = SFCDevConnectorType;//設定連接線類別為自訂規則類別
        }

        private void dataBind_GenerateItem(object sender, DiagramGenerateItemEventArgs e)
        {
        }

        private void dataBind_CustomLayoutItems(object sender, DiagramCustomLayoutItemsEventArgs e)
        {
            // Marking the event handled stops the data binding from applying its own automatic
            // layout to generated items.
            e.Handled = true;
        }

        /// <summary>
        /// 連線時判定游標型態，連線或禁止連線符號
        /// </summary>
        private void MainDiagramControl_CustomCursor(object sender, DiagramCustomCursorEventArgs e)
        {
            if (viewModel == null)//正在關閉此畫面，不往下執行
                return;
            //CheckConnectorItem 使用衍生類別方法
            if (!viewModel.CheckConnectorItem() || viewModel.CursorShowNo)
            {
                // Shows the no-entry cursor when the view model rejects the current connection or
                // has set CursorShowNo; otherwise the diagram keeps its own cursor.
                e.Cursor = Cursors.No;
            }
        }

        /// <summary>
        /// 自動連線的方向設定
        /// </summary>
        private void MainDiagramControl_AddingNewItem(object sender, DiagramAddingNewItemEventArgs e)
        {
            if (viewModel == null)//正在關閉此畫面，不往下執行
                return;
            // A connector drawn by the user is handed to AddConnectLine, which builds the link in
            // the view model.
            if (e.Item is DiagramConnector)
            {
                DiagramConnector conn = e.Item as DiagramConnector;
                viewModel.AddConnectLine(conn);
            }
            // Cancelled for every item, connector or not, so the diagram itself adds nothing; what
            // appears on the canvas comes from the view model through data binding.
            e.Cancel = true;
        }

        private void MainDiagramControl_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (viewModel == null)//正在關閉此畫面，不往下執行
                return;
            // IsDrawing stays true until the button-up handler below resets it.
            if (viewModel.ActiveTool is ConnectorTool)
            {
                viewModel.IsDrawing = true;
            }

            // On double-click over an action adapter, nothing happens in online monitor mode
            // unless IsReadOnlyWithNoMonitorable is set. Otherwise a read-only adapter selects its
            // parent step and opens OnAddNewAction.
            if (e.ClickCount == 2)
            {
                if (viewModel.FoundItem != null && viewModel.FoundItem is ActionAdapterItem)
                {
                    if (viewModel.IsOnlineMode && viewModel.IsMonitorMode && !viewModel.IsReadOnlyWithNoMonitorable)
                        return;

                    // The null-coalescing false means a missing adapter counts as not read-only.
                    if (((viewModel.FoundItem as ActionAdapterItem)?.IsReadOnly ?? false) == true)
                    {
                        viewModel.SelectItemVM = (viewModel.FoundItem as ActionAdapterItem)?.ParentObject as SFCItemViewModelBase;
                        viewModel.OnAddNewAction();
                    }
                }
            }
        }

        private void MainDiagramControl_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (viewModel == null)//正在關閉此畫面，不往下執行
                return;
            viewModel.IsDrawing = false;
        }

        /// <summary>
        /// Gathers every incoming and outgoing connector of each diagram item whose DataContext
        /// equals one of the given view models, then reroutes them all in a single call. Nothing is
        /// rerouted when none match.
        /// </summary>
        public void UpdateConnectorLayout(IEnumerable<SFCItemViewModelBase> items)
        {
            List<DiagramConnector> conns = new List<DiagramConnector>();
            foreach (var item in items)
            {
                var dItems = MainDiagramControl.Items.Where(i => i.DataContext.Equals(item));
                if (dItems.Any())
                {
                    foreach (var dItem in dItems)
                    {
                        conns.AddRange(dItem.OutgoingConnectors.Concat(dItem.IncomingConnectors).Cast<DiagramConnector>());
                    }
                }
            }
            if (conns.Count > 0)
            {
                MainDiagramControl.UpdateConnectorsRoute(conns);
            }
        }

        public void FocusDiagramControl()
        {
            this.MainDiagramControl.Focus();
        }

        /// <summary>
        /// Disposes the controller and then the view model, and clears both fields. Event handlers
        /// that check viewModel for null then ignore events that arrive after this call.
        /// </summary>
        public void CloseView()
        {
            controller.Dispose();
            controller = null;
            viewModel.Dispose();
            viewModel = null;
        }

        /// <summary>
        /// Returns visible connectors and SFC diagram items together with their positions. Before
        /// the list is emptied, each earlier entry's ControlElem is cleared, releasing its
        /// reference to a diagram control.
        /// </summary>
        public List<UIElementInfo> GetCanvasData()
        {
            //清空图数据list
            foreach (var graphElem in graphElements)
            {
                graphElem.ControlElem = null;
            }
            graphElements.Clear();

            var items = this.MainDiagramControl.Items;
            //先获取图中所有图元素信息
            foreach (var item in items)
            {
                // Other diagram item kinds and hidden items are left out of the snapshot.
                if (item is DiagramConnector || item is SFCDiagramItem)
                {
                    if (item.Visibility == Visibility.Visible)
                    {
                        UIElementInfo elem = new UIElementInfo(item, item.Position);

                        graphElements.Add(elem);
                    }
                }
            }
            return graphElements;
        }

        /// <summary>
        /// Called after the data binding generates items. The controller records them first. Then
        /// each SFC item whose view model has a ContextMenuViewModel gets a new PopupMenu bound to
        /// that command list.
        /// </summary>
        private void dataBind_ItemsGenerated(object sender, DiagramItemsGeneratedEventArgs e)
        {
            controller.RecordAndShowOnNewItems(e);
            //把各種ContextMenu重指向自己
            if (e.GeneratedItems.Any())
            {
                foreach (var item in e.GeneratedItems)
                {
                    if (item is SFCDiagramItem && ((FrameworkElement)item).DataContext is SFCItemViewModelBase)
                    {
                        SFCItemViewModelBase vm = ((FrameworkElement)item).DataContext as SFCItemViewModelBase;
                        if (vm.ContextMenuViewModel != null)
                        {
                            PopupMenu pm = new PopupMenu();
                            // FindResource searches this view's resources and then up the element
                            // tree; it throws if BarItemTemplateSelector is not found.
                            pm.ItemTemplateSelector = (DataTemplateSelector)this.FindResource("BarItemTemplateSelector");
                            pm.ItemLinksSource = vm.ContextMenuViewModel.ContextMenuCommands;
                            (item as SFCDiagramItem).CustomerMenu = pm;
                        }
                    }
                }
            }
            Console.WriteLine("dataBind_ItemsGenerated finish");
        }

        private void MainDiagramControl_SelectionChanged(object sender, DiagramSelectionChangedEventArgs e)
        {
        }
    }
}
