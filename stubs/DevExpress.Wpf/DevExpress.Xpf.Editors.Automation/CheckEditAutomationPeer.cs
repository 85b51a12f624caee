// Stand-in for DevExpress Xpf.Editors.Automation: the UI Automation peer of a check box editor (toggle pattern).
using System.Windows.Automation.Peers;

namespace DevExpress.Xpf.Editors.Automation
{
    public class CheckEditAutomationPeer : ToggleButtonAutomationPeer
    {
        public CheckEditAutomationPeer(CheckEdit owner) : base(owner) { }
    }
}
