// Stand-in for DevExpress Xpf.Grid.TreeList: the UI Automation peer of a tree list row.
using DevExpress.Xpf.Grid.Automation;

namespace DevExpress.Xpf.Grid.TreeList
{
    public class TreeListRowAutomationPeer : GridRowAutomationPeer
    {
        public TreeListRowAutomationPeer(int rowHandle, DataControlBase dataControl) : base(rowHandle, dataControl) { }
    }
}
