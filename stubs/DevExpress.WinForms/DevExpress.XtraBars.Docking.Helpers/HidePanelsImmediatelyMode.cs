// Stand-in for DevExpress XtraBars.Docking: when auto-hidden panels hide again.
namespace DevExpress.XtraBars.Docking.Helpers
{
    public enum HidePanelsImmediatelyMode { Default, Always, Never, ActiveSidebarOrControlChanged }
}
