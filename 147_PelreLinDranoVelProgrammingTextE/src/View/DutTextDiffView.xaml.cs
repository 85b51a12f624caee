/*
 * Hosts a text editor whose DataContext is a TextEditorVM. On load it notifies the view model,
 * hands it the enclosing Window (again each time the view model raises UpdateParentWindowEvent),
 * and attaches one background renderer to the editor's text view. It routes bookmark list clicks
 * and zoom text to the editor. It also handles two kinds of drag: record tree nodes, whose display
 * names are joined with commas and replace the current selection, and toolbar buttons, whose
 * command is run on drop. A nested link control starts the button drags and shares the dragged
 * button with this view through a static field.
 */
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.Programming.UI.Utility.Extension;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using DevExpress.Xpf.Core;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using DevExpress.Xpf.Bars;
using System.Text;

namespace PelreLin.DranoVel.Programming.TextEditor.View
{
    /// <summary>
    /// Interaction logic for DutTextDiffView.xaml
    /// </summary>
    public partial class DutTextDiffView : UserControl
    {
        private BackgroundRenderer _BackgroundRenderer;
        /// <summary>
        /// Custom data format name for dragged bar buttons; the drag source, DragOver and Drop all
        /// use this one key.
        /// </summary>
        private static string DATA_FORMATE = "BarButtonItem";
        /// <summary>
        /// Static, so it is shared by every instance; set on mouse down and cleared by DragOver and
        /// MouseMove.
        /// </summary>
        private static DevExpress.Xpf.Bars.BarButtonItem draggedBarButton = null;

        public TextEditorVM ViewModel { get { return DataContext as TextEditorVM; } }
        public DutTextViewModel DutVM { get { return DataContext as DutTextViewModel; } }
        /// <summary>
        /// Builds no visual tree; only the view-model overload calls InitializeComponent.
        /// </summary>
        public DutTextDiffView()
        {
        }

        public DutTextDiffView(TextEditorVM viewModel) :
             this()
        {
            InitializeComponent();
            DataContext = viewModel;
            Loaded += DutView_Loaded;
        }

        private void DutView_Loaded(object sender, RoutedEventArgs e)
        {
            this.ViewModel.View_Loaded();
            UpdateParentWindow();
            ViewModel.UpdateParentWindowEvent += UpdateParentWindow;

            // Loaded can fire again when the control is re-added to a tree; the null check keeps
            // it to a single renderer.
            if (_BackgroundRenderer == null)
            {
                _BackgroundRenderer = new BackgroundRenderer(ViewModel.TextEditorView.TextArea.TextView);
                ViewModel.TextEditorView.TextArea.TextView.BackgroundRenderers.Add(_BackgroundRenderer);
            }
        }

        /// <summary>
        /// The view model keeps the window that currently hosts this control, or whatever
        /// FindParent returns when there is none.
        /// </summary>
        private void UpdateParentWindow()
        {
            Window window = (this as DependencyObject).FindParent<Window>();
            if (ViewModel != null)
            {
                ViewModel.ParentWindow = window;
            }
        }

        private void OnBookmarkListSelect(object sender, MouseButtonEventArgs e)
        {
            object item = (sender as ListView).SelectedItem;
            if (item != null)
            {
                // Items that are not DocumentLine reach MoveCaretToLine as null.
                DocumentLine documentLine = item as DocumentLine;
                ViewModel.MoveCaretToLine(documentLine);
            }
        }

        private void ZoomValue_Changed(object sender, TextChangedEventArgs e)
        {
            int value;
            // Text that is not an integer leaves the font size alone: "14" sets 14, while "14.5"
            // or "" changes nothing.
            if (!int.TryParse((sender as TextBox).Text, out value))
            {
                return;
            }
            ViewModel.TextEditorView.FontSize = (value);
        }

        private void textEditor_DragOver(object sender, DragEventArgs e)
        {
            // The None default rejects the drop; only the two known formats override it, and only
            // while the view model is not online.
            e.Effects = DragDropEffects.None; //default cursor is not allowed
            e.Handled = true;
            if (!(this.DataContext as TextEditorVM).IsOnline)
            {
                // now checking if one a valid format is given
                if (e.Data.GetDataPresent(DATA_FORMATE))
                {
                    // Moving the caret under the mouse marks where Drop will replace the
                    // selection.
                    e.Effects = DragDropEffects.Move;
                    ((this.DataContext as TextEditorVM).TextEditorView.TextArea.DefaultInputHandler.MouseSelection as SelectionMouseHandler).SetCaretOffsetToMousePosition(e);
                }
                else if (e.Data.GetDataPresent(typeof(RecordDragDropData)))
                {
                    e.Effects = DragDropEffects.Copy;
                    ((this.DataContext as TextEditorVM).TextEditorView.TextArea.DefaultInputHandler.MouseSelection as SelectionMouseHandler).SetCaretOffsetToMousePosition(e);
                }
            }

            // Once a drag passes over the editor, the button's later MouseMove no longer runs its
            // command.
            draggedBarButton = null;
        }

        private void textEditor_Drop(object sender, DragEventArgs e)
        {
            try
            {
                e.Handled = true;
                if (e.Data.GetDataPresent(typeof(RecordDragDropData)))
                {
                    var dragedItems = (e.Data.GetData(typeof(RecordDragDropData)) as RecordDragDropData)?.Records;
                    if (dragedItems != null)
                    {
                        StringBuilder result = new StringBuilder();
                        // Records A, B, C give "A,B,C"; a record that is not an ITreeNodeItem adds
                        // empty text but keeps its comma.
                        for (int i = 0; i < dragedItems.Length; i++)
                        {
                            result.Append((dragedItems[i] as ITreeNodeItem)?.DisplayName);
                            if (i < dragedItems.Length - 1)
                            {
                                result.Append(",");
                            }
                        }
                        var taditor = (this.DataContext as TextEditorVM)?.TextEditorView;
                        // With no selection the length is 0, so the text is inserted at the caret.
                        taditor?.Document.Replace(taditor.SelectionStart, taditor.SelectionLength, result.ToString());
                    }
                }
                else if (e.Data.GetDataPresent(DATA_FORMATE))
                {
                    var dragegButton = e.Data.GetData(DATA_FORMATE) as BarButtonItem;
                    if (dragegButton != null)
                    {
                        dragegButton?.Command?.Execute(null);
                    }
                }
            }
            catch (Exception)
            {
                // Any exception thrown while dropping ends in this warning, keyed by resource
                // name.
                this.ViewModel.PopupWarningMsgBox("PRG_NotAllowDrop");
                e.Handled = true;
            }
        }

        private class CustomBarButtonItemLinkControl : DevExpress.Xpf.Bars.BarButtonItemLinkControl
        {
            private bool isDragHandlerAttached;
            public CustomBarButtonItemLinkControl(DevExpress.Xpf.Bars.BarButtonItemLink link) : base(link)
            {
                this.Loaded += new WeakEventHandler<RoutedEventArgs>(CustomBarButtonItemLinkControl_Loaded).Handler;
            }

            private void CustomBarButtonItemLinkControl_Loaded(object sender, RoutedEventArgs e)
            {
                // The flag stops the handlers from being attached twice when Loaded repeats.
                if (!isDragHandlerAttached && (sender as FrameworkElement)?.DataContext is TextEditorVM)
                {
                    isDragHandlerAttached = true;
                    this.PreviewMouseLeftButtonDown += new WeakEventHandler<MouseButtonEventArgs>(MouseDown_EventHandler).Handler;
                    this.MouseMove += new WeakEventHandler<MouseEventArgs>(MouseMove_EventHandler).Handler;
                }
            }

            private void MouseMove_EventHandler(object sender, MouseEventArgs e)
            {
                base.OnMouseMove(e);
                var dragedButton = (sender as CustomBarButtonItemLinkControl).ButtonItem;
                // The button is still recorded only if no editor DragOver cleared it, so the
                // command then runs as if the button was clicked.
                if (dragedButton == draggedBarButton)
                {
                    dragedButton?.Command?.Execute(null);
                }
                draggedBarButton = null;
            }

            private void MouseDown_EventHandler(object sender, MouseButtonEventArgs e)
            {
                draggedBarButton = (sender as CustomBarButtonItemLinkControl).ButtonItem;
                var data = new DataObject(DATA_FORMATE, draggedBarButton);
                // DoDragDrop blocks until the drop completes or is cancelled, so MouseMove runs
                // only afterwards.
                DragDrop.DoDragDrop(draggedBarButton, data, DragDropEffects.Move);
                e.Handled = true;
            }
        }
    }
}
