// Stand-in for DevExpress XtraTreeList: the event data of the check-box events (before a node is checked, drawing
// a node's check box) that the EtherNet/IP network view handles.
using System;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.Utils.Drawing
{
    public enum ObjectState { Normal = 0, Hot = 1, Pressed = 2, Disabled = 4, Selected = 8 }

    /// <summary>The state of one element being drawn.</summary>
    public class ObjectInfoArgs
    {
        public ObjectState State { get; set; }
    }
}

namespace DevExpress.XtraTreeList
{
    public class CheckNodeEventArgs : NodeEventArgs
    {
        public CheckNodeEventArgs(TreeListNode node) : base(node) { }

        public bool CanCheck { get; set; } = true;
    }

    public delegate void CheckNodeEventHandler(object sender, CheckNodeEventArgs e);

    public class CustomDrawNodeCheckBoxEventArgs : NodeEventArgs
    {
        public CustomDrawNodeCheckBoxEventArgs(TreeListNode node) : base(node) { }

        public DevExpress.Utils.Drawing.ObjectInfoArgs ObjectArgs { get; } = new DevExpress.Utils.Drawing.ObjectInfoArgs();
        public bool Handled { get; set; }
    }

    public delegate void CustomDrawNodeCheckBoxEventHandler(object sender, CustomDrawNodeCheckBoxEventArgs e);
}
