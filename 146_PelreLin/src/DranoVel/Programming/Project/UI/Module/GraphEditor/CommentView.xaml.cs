/*
 * Code-behind for a WPF control that edits an SFC comment and stays in step with its
 * CommentViewModel through events. The constructor sets the view model as data context and stores
 * this view as the view model's Content. It also subscribes to two view model events: one moves
 * keyboard focus to Panel, and the other focuses the CommentName text box and selects part or all
 * of its text. CloseView removes those handlers and clears the data context and stored model. Call
 * it before the view is dropped, because the view model's events hold references to this view.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using DevExpress.Xpf.Diagram;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// CommentView.xaml 的交互逻辑
    /// </summary>
    public partial class CommentView : UserControl, ISFCGraphView, IRendering
    {
        CommentViewModel viewModel = null;

        public CommentView(CommentViewModel viewmodel)
        {
            InitializeComponent();
            this.DataContext = viewmodel;
            viewModel = viewmodel;
            viewModel.Content = this;
            this.viewModel.EnterLeaveEvent += Viewmodel_EnterLeaveEvent;

            viewModel.ModelSetFocusItemEvent += ViewModel_ModelSetFocusItemEvent;

            this.GotFocus += SelectEventHandler;
        }

        /// <summary>
        /// Acts only when the event names this view's own model. If the text is "abc" and arg2 is
        /// "b", IndexOf gives 1, so one character starting at index 1 is selected. If the text does
        /// not contain arg2, nothing is focused or selected. An empty arg2 selects the whole text.
        /// arg3 and arg4 are not read here.
        /// </summary>
        private void ViewModel_ModelSetFocusItemEvent(ISFCCommon arg1, string arg2, bool arg3,bool arg4 = false)
        {
            if (arg1.Equals(viewModel))
            {
                if (!string.IsNullOrEmpty(arg2))
                {
                    var start = this.CommentName.Text?.IndexOf(arg2);
                    int length = arg2.Length;

                    if (start != null && start != -1)
                    {
                        this.CommentName.Focus();

                        this.CommentName.Select((int)start, length);
                    }
                }
                else
                {
                    this.CommentName.Focus();
                    this.CommentName.SelectAll();
                }
            }
        }
        public void SelectEventHandler(object sender, RoutedEventArgs e)
        {
            (sender as CommentView).UpdateLayout();
        }
        private void Viewmodel_EnterLeaveEvent()
        {
            System.Windows.Input.Keyboard.Focus(this.Panel);
        }

        public void CloseView()
        {
            viewModel.ModelSetFocusItemEvent -= ViewModel_ModelSetFocusItemEvent;
            this.viewModel.EnterLeaveEvent -= Viewmodel_EnterLeaveEvent;
            this.GotFocus -= SelectEventHandler;

            this.DataContext = null;
            viewModel = null;
        }
        public void RenderCanvas(DrawingContext drawingContext, bool isRealtimeSynchronization = true)
        {
            base.OnRender(drawingContext);
        }

        public void SelectAll()
        {
        }

        System.Windows.Visibility IRendering.Visibility
        {
            get
            {
                return this.Visibility;
            }

            set
            {
                this.Visibility = value;
            }
        }

       
    }
}
