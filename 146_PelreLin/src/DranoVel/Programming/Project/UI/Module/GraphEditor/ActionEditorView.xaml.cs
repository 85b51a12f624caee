/*
 * Code-behind for a WPF user control holding an action editor grid. The constructor sets the given
 * view model as data context and hands it a delegate that selects every row in gridView.
 * Visibility and rendering are exposed through IRendering.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using DevExpress.Xpf.Diagram;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// ActionEditorView.xaml 的交互逻辑
    /// </summary>
    public partial class ActionEditorView : UserControl, IRendering
    {
        public ActionEditorView(ActionEditorViewModel vm)
        {
            InitializeComponent();
            this.DataContext = vm;
            // The view model keeps this delegate, so calling vm.SelectAll from the view model runs
            // gridView.SelectAll on this view.
            vm.SelectAll =new System.Action(SelectAll);
        }

        private void SelectAll()
        {
            this.gridView.SelectAll();
        }

        public void RenderCanvas(DrawingContext drawingContext, bool isRealtimeSynchronization = true)
        {
            base.OnRender(drawingContext);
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
