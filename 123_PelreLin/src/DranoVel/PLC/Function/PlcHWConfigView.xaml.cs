/*
 * Hosts a DevExpress diagram for arranging hardware panels and creates its own view model with a
 * reference back to the view. The constructor places one starting container holding three panels,
 * and mouse handlers on outside controls start drag tools that drop either a new three-panel
 * container or an image. Each panel shows its label only while empty. When a move finishes, the
 * panels that gained or lost an item update their label visibility.
 */
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using DevExpress.Diagram.Core;
using DevExpress.Xpf.Diagram;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.PLC.Function
{
    /// <summary>
    /// Interaction logic for PlcHWConfigView.xaml
    /// </summary>
    public partial class PlcHWConfigView : UserControl
    {
        public PlcHWConfigView()
        {
            InitializeComponent();
            DataContext = new PlcHWConfigViewModel("HWConfig", this);
            var panelsContainer = new DiagramContainer();
            panelsContainer.CustomStyleId = "PanelsContainer";
            for (int i = 0; i < 3; i++)
            {
                var panelsContainerItems = panelsContainer.Items;
                var panel = new PanelContainer();
                panel.CustomStyleId = "Panel";
                // With i = 0, 1 and 2 the panels sit at x = 0, 100 and 200 inside the container,
                // in one row with no overlap at 100 units apart.
                panel.Position = new Point(i * 100, 0);
                panelsContainerItems.Add(panel);
            }
            panelsContainer.Position = new Point(100, 100);
            // Connection points are given as fractions of the item's size: (0.3, 1) lies on the
            // bottom edge 30% from the left, and (0.5, 0) is the top centre.
            panelsContainer.ConnectionPoints = new DiagramPointCollection(new[] { new Point(0.3, 1), new Point(0.5, 0) });
            diagramControl.Items.Add(panelsContainer);
        }
        void OnItemsMoving(object sender, DiagramItemsMovingEventArgs e)
        {
            // Only the finished stage is handled, so labels do not flicker while items are still
            // being dragged.
            if (e.Stage == DiagramActionStage.Finished) {
                foreach (MovingItem item in e.Items)
                {
                    UpdatePanelsLabelVisibility(item.NewParent as PanelContainer, item.OldParent as PanelContainer);
                }
            }
        }
        void UpdatePanelsLabelVisibility(PanelContainer newParent, PanelContainer oldParent)
        {
            // Equals also returns true when both are null, so moves within one panel or between
            // non-panel parents change nothing.
            if (object.Equals(newParent, oldParent))
            {
                return;
            }
            if (newParent != null)
            {
                newParent.PanelLabelVisibility = Visibility.Collapsed;
            }
            if (oldParent != null)
            {
                // The old panel keeps its label hidden while it still counts more than one item.
                oldParent.PanelLabelVisibility = oldParent.Items.Count > 1 ? Visibility.Collapsed : Visibility.Visible;
            }
        }
        void StargDragFromExternalControl(object sender, MouseButtonEventArgs e)
        {
            // The factory runs on drop and builds a fresh container with the same three-panel
            // layout as the constructor, with a default size of 300 by 200.
            diagramControl.Commands.StartDragTool.Execute(new FactoryItemTool("PanelsContainer", () => { return "PanelsContainer"; }, (diagram) => {
                var panelsContainer = new DiagramContainer();
                panelsContainer.CustomStyleId = "PanelsContainer";
                for (int i = 0; i < 3; i++)
                {
                    var panelsContainerItems = panelsContainer.Items;
                    var panel = new PanelContainer();
                    panel.CustomStyleId = "Panel";
                    panel.Position = new Point(i * 100, 0);
                    panelsContainerItems.Add(panel);
                }
                return panelsContainer;
            }, new Size(300, 200), true));
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            string imgpath;
            if ((sender as TreeViewItem).Header.ToString() == "Image")
            {
                imgpath = "pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Network/AS300.png";
            }
            else
            {
                imgpath = "pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Network/AS300.png";
            }

            // The bitmap is loaded only when the dropped item is created, and the image item
            // defaults to 100 by 200.
            diagramControl.Commands.StartDragTool.Execute(
                new FactoryItemTool("ItemImg", () => { return "Image"; }, (diagram) =>
                {
                    var imageNode = new DiagramImage()
                    {
                        Image = new BitmapImage(new Uri(imgpath))
                    };
                    return imageNode;
                }, new Size(100, 200), true));
        }
    }
    /// <summary>
    /// The PanelLabelVisibility property defaults to Visible, so a new panel shows its label until
    /// an item is moved into it.
    /// </summary>
    public class PanelContainer : DiagramContainer
    {
        public static readonly DependencyProperty PanelLabelVisibilityProperty =
            DependencyProperty.Register("PanelLabelVisibility", typeof(Visibility), typeof(PanelContainer),
            new PropertyMetadata(Visibility.Visible));
        public Visibility PanelLabelVisibility
        {
            get { return (Visibility)GetValue(PanelLabelVisibilityProperty); }
            set { SetValue(PanelLabelVisibilityProperty, value); }
        }
    }
}
