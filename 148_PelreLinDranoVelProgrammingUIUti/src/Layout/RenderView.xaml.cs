/*
 * Hosts a WPF element inside a user control whose RenderViewModel tracks position and size. Create
 * pairs a new model at origin 0,0 with the view, and the update methods push new geometry into the
 * model, re-host an element on RenderCanvas, then force layout.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.UI.Utility.Layout
{
    /// <summary>
    /// Interaction logic for RenderView.xaml
    /// </summary>
    public partial class RenderView : UserControl
    {
        private RenderViewModel viewmodel;
        private UIElement uiElement;

        public virtual RenderType RenderType { get; set; }

        public static RenderView Create(RenderType renderType, string uiItemName, UIElement uiElement, Size size)
        {
            var vm = new RenderViewModel(uiItemName, 0, 0, size.Width, size.Height)
            {
                UIItemName = uiItemName
            };

            var view = new RenderView(vm)
            {
                RenderType = renderType,
                uiElement = uiElement
            };

            return view;
        }

        public RenderView()
        {
            InitializeComponent();
        }

        public RenderView(RenderViewModel vm)
            : this()
        {
            this.DataContext = vm;
            viewmodel = vm;
            // The back-reference lets the view model reach this control.
            viewmodel.Content = this;
        }

        public void UpdatePosition(Point position)
        {
            (this.DataContext as RenderViewModel).SetPosition(position, true);
            // Removing before adding means the element is never added twice, and it ends up last
            // among the canvas children.
            if (RenderCanvas.Children.Contains(uiElement))
            {
                RenderCanvas.Children.Remove(uiElement);
            }
            RenderCanvas.Children.Add(uiElement);

            this.UpdateLayout();
        }

        /// <summary>
        /// The parameter shadows the stored field, so this re-hosts the element passed here, not
        /// the one given to Create.
        /// </summary>
        public void UpdateLayout(UIElement uiElement, Point position, Size size)
        {
            var viewModel = this.DataContext as RenderViewModel;
            viewModel.SetPosition(position, true);
            viewModel.SetSize(size.Width, size.Height, true);
            if (RenderCanvas.Children.Contains(uiElement))
            {
                RenderCanvas.Children.Remove(uiElement);
            }
            RenderCanvas.Children.Add(uiElement);

            // Calls the parameterless UIElement.UpdateLayout, which forces a synchronous layout
            // pass.
            this.UpdateLayout();
        }
    }
}
