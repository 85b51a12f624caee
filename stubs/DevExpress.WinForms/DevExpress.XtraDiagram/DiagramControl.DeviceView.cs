// Stand-in for DevExpress XtraDiagram: the diagram control's hit test that the program may decide on.
using System;

namespace DevExpress.XtraDiagram
{
    public partial class DiagramControl
    {
        public event EventHandler<DevExpress.Diagram.Core.CustomHitTestEventArgs> CustomHitTest;

        /// <summary>Whether a click asks CustomHitTest if the item under the mouse may be hit.</summary>
        protected virtual bool UseCustomHitTest => true;

        bool AcceptsHit(DiagramItem item)
        {
            if (!UseCustomHitTest || CustomHitTest == null) return true;
            var e = new DevExpress.Diagram.Core.CustomHitTestEventArgs(item);
            CustomHitTest(this, e);
            return e.Result;
        }
    }
}
