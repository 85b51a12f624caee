/*
 * Code-behind for a DevExpress diagram control that shows the network topology. The constructor
 * sets up the diagram's view model from shared network data, disables the file and clipboard
 * commands, and makes the diagram its own data context. When the binding behavior generates items
 * and no connector exists yet, it draws five dashed default network lines. It then asks the view
 * model to create ports, fill connections and attach RIO ports, and queues zoom and scroll
 * adjustments. New items and finished moves go to the view model while the diagram's own action is
 * cancelled; text editing is blocked and zoom stays between 0.5 and 4.
 */
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using DevExpress.Diagram.Core;
using DevExpress.Xpf.Diagram;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Base
{
    /// <summary>
    /// Interaction logic for NetworkTopologyView.xaml
    /// </summary>
    public partial class NetworkTopologyView : UserControl
    {
        /// <summary>
        /// Holds the same object as dcNWView, because the diagram control itself serves as the view
        /// model.
        /// </summary>
        public NetworkTopologyViewModel networkTopologyViewModel { get; set; }

        public NetworkTopologyView(CommonNetworkData commonNetworkData)
        {
            InitializeComponent();
            // Must follow InitializeComponent, since dcNWView is a named XAML element that exists
            // only after the markup has loaded.
            dcNWView.InitViewModel(commonNetworkData);
            HandleDefaultCommands();
            networkTopologyViewModel = dcNWView;
            DataContext = networkTopologyViewModel;
        }

        private void HandleDefaultCommands()
        {
            //For Disabling : New File
            dcNWView.Commands.RegisterHandlers(x =>
            {
                // Each registration pairs an empty execute handler with a can-execute that returns
                // false, so the command shows as disabled and does nothing if invoked.
                x.RegisterHandlerCore(DiagramCommandsBase.NewFileCommand, (param, diagram, getArgs, baseHandler) => { }, (param, diagram, baseCanExecute) => false);
            });

            //For Disabling : Open File
            dcNWView.Commands.RegisterHandlers(x =>
            {
                x.RegisterHandlerCore(DiagramCommandsBase.OpenFileCommand, (param, diagram, getArgs, baseHandler) => { }, (param, diagram, baseCanExecute) => false);
            });

            //For Disabling : Save File
            dcNWView.Commands.RegisterHandlers(x =>
            {
                x.RegisterHandlerCore(DiagramCommandsBase.SaveFileCommand, (param, diagram, getArgs, baseHandler) => { }, (param, diagram, baseCanExecute) => false);
            });

            //For Disabling : Save File As
            dcNWView.Commands.RegisterHandlers(x =>
            {
                x.RegisterHandlerCore(DiagramCommandsBase.SaveFileAsCommand, (param, diagram, getArgs, baseHandler) => { }, (param, diagram, baseCanExecute) => false);
            });

            //For Disabling : Cut
            dcNWView.Commands.RegisterHandlers(x =>
            {
                x.RegisterHandlerCore(DiagramCommandsBase.CutCommand, (param, diagram, getArgs, baseHandler) => { }, (param, diagram, baseCanExecute) => false);
            });

            //For Disabling : Copy
            dcNWView.Commands.RegisterHandlers(x =>
            {
                x.RegisterHandlerCore(DiagramCommandsBase.CopyCommand, (param, diagram, getArgs, baseHandler) => { }, (param, diagram, baseCanExecute) => false);
            });

            //For Disabling : Paste
            dcNWView.Commands.RegisterHandlers(x =>
            {
                x.RegisterHandlerCore(DiagramCommandsBase.PasteCommand, (param, diagram, getArgs, baseHandler) => { }, (param, diagram, baseCanExecute) => false);
            });
        }

        private void DiagramDataBindingBehavior_ItemsGenerated(object sender, DiagramItemsGeneratedEventArgs e)
        {
            // Default lines are connectors, so once this block has run the check fails and the
            // lines and ports are not generated a second time.
            if (!networkTopologyViewModel.Items.Any(item => item.GetType() == typeof(DiagramConnector)))
            {
                GenerateDefaultNetworkLines();        
                networkTopologyViewModel.GeneratePortsAndUpdatePositions();
                networkTopologyViewModel.FillConnections();
                networkTopologyViewModel.ConnectRIOPortsToDevices();

                // BeginInvoke defers these calls until after the current handler returns and the
                // generated items are in place; they run in queue order, so the zoom is set before
                // the scroll.
                this.Dispatcher.BeginInvoke(new Action(() => AdjustZoomFactor(1)));
                this.Dispatcher.BeginInvoke(new Action(() => AdjustScrollPosition()));
            }
        }

        private void GenerateDefaultNetworkLines()
        {
            // For i = 1..5 the Y coordinate 330 + i * 25 gives 355, 380, 405, 430 and 455, with
            // lines named NetworkLine_1 to NetworkLine_5, each running from X = 120 to
            // DefaultLineXMax.
            for (int i = 1; i <= 5; i++)
            {
                string lineUid = string.Format("NetworkLine_{0}", i.ToString());
                var items = networkTopologyViewModel.Items;
                var line = new DiagramConnector() { Uid = lineUid, CanMove = false, CanEdit=false, CanSelect=false,
                    BeginPoint = new Point(120, 330 + i * 25),
                    EndPoint = new Point(networkTopologyViewModel.DefaultLineXMax, 330 + i * 25),
                    EndArrow = null, BeginArrowSize = new Size(5, 5), EndArrowSize = new Size(5, 5),
                    Stroke= NetworkDataAPI.GetDefaultNetworkLineColor(),
                    StrokeDashArray = new DoubleCollection() { 10, 10 }
                };
                items.Add(line);
                // Registered under its Y coordinate, so the view model can find a default line by
                // its vertical position.
                networkTopologyViewModel.defaultLines.Add(330 + i * 25, lineUid);
                networkTopologyViewModel.NetworkLines.Add(new NetworkLineInfo() { NetworkLineID = lineUid, FieldbusColor = PelreLin.DranoVel.Configuration.NetworkTopology.Model.NetworkDataAPI.GetDefaultNetworkLineColor() });
            }
        }

        private void Maindiagram_AddingNewItem(object sender, DiagramAddingNewItemEventArgs e)
        {
            networkTopologyViewModel.HandleNewConnections(e);
            // Cancelled so the diagram does not insert the item itself; HandleNewConnections alone
            // decides what is added.
            e.Cancel = true;
        }

        private void Maindiagram_ItemsMoving(object sender, DiagramItemsMovingEventArgs e)
        {
            // Earlier stages pass through, so the drag preview shows normally; only at the finish
            // is the move handed to the view model and the diagram's own move cancelled.
            if (e.Stage == DevExpress.Diagram.Core.DiagramActionStage.Finished)
            {
                networkTopologyViewModel.HandleItemMove(e);
                e.Cancel = true;
            }
        }

        private void DiagramDataBindingBehavior_CustomLayoutItems(object sender, DiagramCustomLayoutItemsEventArgs e)
        {
            // Marking the event handled suppresses the behavior's automatic layout, so items keep
            // the positions given in code.
            e.Handled = true;
        }

        public void AdjustZoomFactor(double zoomFactor)
        {
            networkTopologyViewModel.ZoomFactor = zoomFactor;
        }

        public void AdjustScrollPosition()
        {
            networkTopologyViewModel.AlignPage(HorizontalAlignment.Stretch, VerticalAlignment.Top);
            // The page is pinned to the top, then centred on this fixed diagram point.
            var pos = new Point(435, 305);
            networkTopologyViewModel.ScrollToPoint(pos, HorizontalAlignment.Center, VerticalAlignment.Center);
        }

        private void DiagramControl_ShowingEditor(object sender, DiagramShowingEditorEventArgs e)
        {
            // Cancelled for every item, so no in-place text editor ever opens.
            e.Cancel = true;
        }

        public void FillConnections(List<ConnectionEventArgs> connections)
        {
            // Stores the caller's list reference itself, so later changes to that list are seen by
            // the view model.
            networkTopologyViewModel.connections = connections;
        }

        private void dcNWView_ZoomFactorChanged(object sender, DiagramZoomFactorChangedEventArgs e)
        {
            // Clamps the zoom: 0.3 becomes 0.5 and 5 becomes 4, while values from 0.5 to 4 are
            // left unchanged.
            if (e.NewValue < 0.5)
            {
                networkTopologyViewModel.ZoomFactor = 0.5;
            }
            else if (e.NewValue > 4)
            {
                networkTopologyViewModel.ZoomFactor = 4;
            }
        }
    }
}
