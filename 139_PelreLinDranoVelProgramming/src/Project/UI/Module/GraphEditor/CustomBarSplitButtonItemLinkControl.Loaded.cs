using System.Windows;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    partial class CustomBarSplitButtonItemLinkControl
    {
        /// <summary>
        /// On the ladder editor's tool bar the split buttons can be dragged onto the canvas: the drag handlers are attached
        /// (OnUnloaded detaches them).
        /// </summary>
        private void CustomBarButtonItemLinkControl_Loaded(object sender, RoutedEventArgs e)
        {
            if ((sender as FrameworkElement)?.DataContext is LadderEditorVM)
            {
                this.PreviewMouseLeftButtonDown += this.MouseDown_EventHandler;
                this.PreviewMouseLeftButtonUp += this.MouseUp_EventHandler;
                this.PreviewMouseMove += this.MouseMove_EventHandler;
            }
        }
    }
}
