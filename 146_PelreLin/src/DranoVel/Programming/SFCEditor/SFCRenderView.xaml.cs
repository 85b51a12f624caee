/*
 * Hosts the SFC print canvas in a user control and serves as its render event object. Create makes
 * the canvas the DataContext and registers this control with it, so the canvas's print preview can
 * call UpdateDiagramsLayout here. Dispose breaks that link.
 */
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.SFCEditor
{
    /// <summary>
    /// SFCRenderView.xaml 的互動邏輯
    /// </summary>
    public partial class SFCRenderView : UserControl, IDisposable, IRenderEventObject
    {
        public static SFCRenderView Create()
        {
            // Only this factory binds the event object; a view built with the plain constructor
            // leaves the canvas's EventObject null.
            SFCRenderView diagram = new SFCRenderView();
            diagram.DataContext = diagram.sfcRender;
            SFCRenderView.BindingRenderViewEvent(diagram.DataContext as SFCRenderVM, diagram);
            return diagram;
        }
        public SFCRenderView()
        {
            InitializeComponent();
        }
        #region Implementation
        public void Dispose()
        {
            UnBindingRenderViewEvent();
        }
        /// <summary>
        /// Binding with render sfc view.
        /// </summary>
        /// <param name="vm">sfc view model.</param>
        /// <param name="sfcRenderView">sfc render view control.</param>
        public static void BindingRenderViewEvent(SFCRenderVM vm, SFCRenderView sfcRenderView)
        {
            vm.EventObject = sfcRenderView;
        }
        /// <summary>
        /// Unbinding sfc render view.
        /// </summary>
        private void UnBindingRenderViewEvent() { sfcRender.EventObject = null; }
        #endregion

        /// <summary>
        /// Update diagrams layout.
        /// </summary>
        public void UpdateDiagramsLayout()
        {
            UIElement render = (this.DataContext as SFCRenderVM).RenderObject;
            // Removing first keeps the render object as a single child and moves it to the end of
            // Children, so it draws above the rest; adding an element that is already a child
            // would throw.
            if (sfcRender.Children.Contains(render))
            {
                sfcRender.Children.Remove(render);
            }
            sfcRender.Children.Add(render);
            // Forces measure and arrange now instead of waiting for the next layout pass.
            sfcRender.UpdateLayout();
        }
        public void EndRendering()
        {
        }
    }
}
