// Stand-in for DevExpress XtraBars.Docking: the event a dock panel raises when it is shown or hidden.
using System;

namespace DevExpress.XtraBars.Docking
{
    public class VisibilityChangedEventArgs : EventArgs
    {
        public VisibilityChangedEventArgs(DockPanel panel) { Panel = panel; }
        public DockPanel Panel { get; }
        public DockVisibility Visibility => Panel.Visibility;
    }

    public delegate void VisibilityChangedEventHandler(object sender, VisibilityChangedEventArgs e);

    public partial class DockPanel
    {
        public event VisibilityChangedEventHandler VisibilityChanged;

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            VisibilityChanged?.Invoke(this, new VisibilityChangedEventArgs(this));
        }
    }
}
