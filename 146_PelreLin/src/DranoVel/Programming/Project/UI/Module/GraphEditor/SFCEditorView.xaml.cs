/*
 * Hosts the graphical sequence-chart editor and lets toolbar buttons be dragged onto its canvas as
 * commands. Create builds the view, gives it a fresh view model and fills in the canvas and render
 * views for one worksheet. The constructor swaps the toolbar's split-button and button link
 * controls for the two custom classes below. When loaded, each custom control finds the canvas
 * from its own data context or from an ancestor's, then hooks preview mouse events. A left-button
 * drag that reaches the canvas starts a copy drag-and-drop carrying the bar item. While a split
 * button's popup is open, a flag on the canvas's diagram control stops plain buttons from starting
 * drags.
 */
using PelreLin.DranoVel.Programming.SFCEditor;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using DevExpress.Xpf.Bars;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// SFCEditorView.xaml 的交互逻辑
    /// </summary>
    public partial class SFCEditorView : UserControl
    {
        /// <summary>
        /// The view model is created here, before the child views are assigned, so the XAML
        /// bindings see one shared instance that already holds the canvas for this worksheet.
        /// </summary>
        public static SFCEditorView Create(SFCWorkSheet worksheet, bool noInitalitem = false)
        {
            SFCEditorView view = new SFCEditorView();
            view.DataContext = new SFCEditorViewModel();

            SFCEditorViewModel vm = view.DataContext as SFCEditorViewModel;
            // noInitalitem is handed unchanged to the canvas factory, which builds the diagram for
            // this worksheet.
            vm.SFCCanvasView = SFCCanvasView.Create(worksheet, noInitalitem);
            vm.SFCRenderView = SFCRenderView.Create();
            return view;
        }

        public SFCEditorView()
        {
            InitializeComponent();
            // Registers factories so that split-button and button links in bars are built as the
            // custom controls below, which add drag-to-canvas behavior.
            BarItemLinkControlCreator.Default.RegisterObject(typeof(BarSplitButtonItemLink), typeof(CustomBarSplitButtonItemLinkControl), link => new CustomBarSplitButtonItemLinkControl(link as BarSplitButtonItemLink));
            BarItemLinkControlCreator.Default.RegisterObject(typeof(BarButtonItemLink), typeof(CustomBarButtonItemLinkControl), link => new CustomBarButtonItemLinkControl(link as BarButtonItemLink));
        }
    }

    /// <summary>
    /// Toolbar split button that can be dragged onto the canvas, and that reports its popup's open
    /// state to the canvas.
    /// </summary>
    internal class CustomBarSplitButtonItemLinkControl : BarSplitButtonItemLinkControl
    {
        /// <summary>
        /// Canvas found when the control loads; pointer positions are measured against it, and it
        /// stays null if no canvas was found.
        /// </summary>
        private UIElement editorUI;
        /// <summary>
        /// Set once a drag has started or been skipped during one press, so later moves in that
        /// press do nothing; the next left-button press clears it.
        /// </summary>
        private bool IsDraggingAlready;
        public CustomBarSplitButtonItemLinkControl(BarSplitButtonItemLink link) : base(link)
        {
            Loaded += CustomBarButtonItemLinkControl_Loaded; ;
        }

        /// <summary>
        /// Mouse hooks are attached only when a canvas is found, so a control outside any editor
        /// never starts drags.
        /// </summary>
        private void CustomBarButtonItemLinkControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is CustomBarSplitButtonItemLinkControl)
            {
                if ((sender as CustomBarSplitButtonItemLinkControl).DataContext is SFCEditorViewModel)
                {
                    editorUI = ((sender as CustomBarSplitButtonItemLinkControl).DataContext as SFCEditorViewModel).SFCCanvasView as UIElement;
                    if (editorUI != null)
                    {
                        this.PreviewMouseLeftButtonDown += MouseDown_EventHandler;
                        this.PreviewMouseMove += MouseMove_EventHandler;
                    }
                }
                else if ((sender as CustomBarSplitButtonItemLinkControl).DataContext is PelreLin.DranoVel.UIFramework.Commands.CommandViewModel)
                {
                    // A command view model does not expose the canvas, so the visual tree is
                    // searched upward for an editor view model.
                    editorUI = GetSFCCanvasView(sender as CustomBarSplitButtonItemLinkControl);
                    if (editorUI != null)
                    {
                        this.PreviewMouseLeftButtonDown += MouseDown_EventHandler;
                        this.PreviewMouseMove += MouseMove_EventHandler;
                    }
                }
            }
        }

        /// <summary>
        /// Walks parents one level per call and returns the canvas of the nearest ancestor whose
        /// data context is an editor view model; returns null at the tree root.
        /// </summary>
        private UIElement GetSFCCanvasView(DependencyObject e)
        {
            if (e == null)
            {
                return null;
            }
            DependencyObject parent = System.Windows.Media.VisualTreeHelper.GetParent(e);
            if (parent != null)
            {
                if (parent is FrameworkElement && (parent as FrameworkElement).DataContext is SFCEditorViewModel)
                {
                    return ((parent as FrameworkElement).DataContext as SFCEditorViewModel).SFCCanvasView as UIElement;
                }
                else
                {
                    return GetSFCCanvasView(parent);
                }
            }

            return null;
        }

        /// <summary>
        /// Each new left-button press allows one fresh drag attempt.
        /// </summary>
        private void MouseDown_EventHandler(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            IsDraggingAlready = false;
        }

        private void MouseMove_EventHandler(object sender, MouseEventArgs e)
        {
            if (IsDraggingAlready) return;
            if (editorUI == null)
            {
                return;
            }
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                // Y is measured from the canvas's top edge, so a pointer 5 px above it gives -5
                // and no drag starts, while one 12 px below it gives 12 and the drag begins.
                if (e.GetPosition(editorUI).Y > 0)
                {
                    IsDraggingAlready = true;
                    BarButtonItem item = null;
                    var baritem = (sender as CustomBarSplitButtonItemLinkControl).ButtonItem as BarSplitButtonItem;

                    // While the popup is open, item stays null and no drag runs, yet the flag
                    // stays set until the next press, so nothing is retried during this press.
                    if (!(sender as CustomBarSplitButtonItemLinkControl).IsPopupOpen)
                    {
                        item = baritem;
                    }

                    if (item != null)
                    {
                        // A drop target that asks for the "ProgrammingCommand" format gets the bar
                        // item object itself, not a copy of its command.
                        DataObject dataObject = new DataObject("ProgrammingCommand", item);   //传递按钮命令
                        // This call blocks until the drop finishes or is cancelled; marking the
                        // event handled stops the button from also treating the move as a normal
                        // press.
                        DragDrop.DoDragDrop(item, dataObject, DragDropEffects.Copy);
                        e.Handled = true;
                    }
                }
                else
                {
                    // Leaving the flag clear lets a later move in the same press start the drag
                    // once the pointer reaches the canvas.
                    IsDraggingAlready = false;
                    e.Handled = false;
                }
            }
        }

        /// <summary>
        /// Publishes the popup state on the canvas's diagram control, which plain buttons read
        /// before they start a drag.
        /// </summary>
        protected override void OnPopupControlOpened(object sender, EventArgs e)
        {
            SFCCanvasView canvasView = editorUI as SFCCanvasView;
            if (canvasView != null)
            {
                canvasView.MainDiagramControl.ToolBarIsPopupOpen = true;
            }
            base.OnPopupControlOpened(sender, e);
        }

        /// <summary>
        /// Clears the flag set when the popup opened, so plain buttons can be dragged again.
        /// </summary>
        protected override void OnPopupControlClosed(object sender, EventArgs e)
        {
            SFCCanvasView canvasView = editorUI as SFCCanvasView;
            if (canvasView != null)
            {
                canvasView.MainDiagramControl.ToolBarIsPopupOpen = false;
            }
            base.OnPopupControlClosed(sender, e);
        }
    }

    /// <summary>
    /// Plain toolbar button that can be dragged onto the canvas when its item allows dragging.
    /// </summary>
    internal class CustomBarButtonItemLinkControl : BarButtonItemLinkControl
    {
        private UIElement editorUI;
        private bool IsDraggingAlready;
        public CustomBarButtonItemLinkControl(BarButtonItemLink link) : base(link)
        {
            Loaded += CustomBarButtonItemLinkControl_Loaded; ;
        }

        private void CustomBarButtonItemLinkControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once, as when the control is reparented, so removing the
            // handlers first stops them from being attached twice.
            this.PreviewMouseLeftButtonDown -= MouseDown_EventHandler;
            this.PreviewMouseMove -= MouseMove_EventHandler;
            if (sender is CustomBarButtonItemLinkControl)
            {
                if ((sender as CustomBarButtonItemLinkControl).DataContext is SFCEditorViewModel)
                {
                    editorUI = ((sender as CustomBarButtonItemLinkControl).DataContext as SFCEditorViewModel).SFCCanvasView as UIElement;
                    if (editorUI != null)
                    {
                        this.PreviewMouseLeftButtonDown += MouseDown_EventHandler;
                        this.PreviewMouseMove += MouseMove_EventHandler;
                    }
                }
                else if ((sender as CustomBarButtonItemLinkControl).DataContext is PelreLin.DranoVel.UIFramework.Commands.CommandViewModel)
                {
                    editorUI = GetSFCCanvasView(sender as CustomBarButtonItemLinkControl);
                    if (editorUI != null)
                    {
                        this.PreviewMouseLeftButtonDown += MouseDown_EventHandler;
                        this.PreviewMouseMove += MouseMove_EventHandler;
                    }
                }
            }
        }

        private UIElement GetSFCCanvasView(DependencyObject e)
        {
            if (e == null)
            {
                return null;
            }
            DependencyObject parent = System.Windows.Media.VisualTreeHelper.GetParent(e);
            if (parent != null)
            {
                if (parent is FrameworkElement && (parent as FrameworkElement).DataContext is SFCEditorViewModel)
                {
                    return ((parent as FrameworkElement).DataContext as SFCEditorViewModel).SFCCanvasView as UIElement;
                }
                else
                {
                    return GetSFCCanvasView(parent);
                }
            }

            return null;
        }

        private void MouseDown_EventHandler(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            IsDraggingAlready = false;
        }

        /// <summary>
        /// Same press-once rule as the split-button control, with two more gates: no split-button
        /// popup may be open and the item must allow dragging.
        /// </summary>
        private void MouseMove_EventHandler(object sender, MouseEventArgs e)
        {
            if (IsDraggingAlready) return;
            if (editorUI == null)
            {
                return;
            }
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                Point point = e.GetPosition(editorUI);
                // This flag is set by the split-button control, so a button inside an open
                // split-button popup never starts a drag.
                if (!(editorUI as SFCCanvasView).MainDiagramControl.ToolBarIsPopupOpen)
                {
                    if (point.Y > 0)
                    {
                        IsDraggingAlready = true;
                        BarButtonItem item = null;
                        var baritem = (sender as CustomBarButtonItemLinkControl).ButtonItem;

                        // Only SFCBarButtonItem instances with AllowDrag set are dragged; any
                        // other item leaves the flag set, so no further attempt is made until the
                        // next press.
                        if (baritem is SFCBarButtonItem && (baritem as SFCBarButtonItem).AllowDrag)
                        {
                            item = baritem;
                            DataObject dataObject = new DataObject("ProgrammingCommand", item);   //传递按钮命令
                            DragDrop.DoDragDrop(item, dataObject, DragDropEffects.Copy);
                            e.Handled = true;
                        }
                    }
                    else
                    {
                        // Above the canvas top edge the flag is cleared so the drag can begin once
                        // the pointer moves down onto the canvas.
                        IsDraggingAlready = false;
                        e.Handled = false;
                    }
                }
            }
        }
    }
}
