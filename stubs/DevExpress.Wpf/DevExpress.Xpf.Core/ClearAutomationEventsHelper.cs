// Stand-in for DevExpress Xpf.Core: drops UI Automation event handlers left by clients that have gone.
using System.Windows.Automation;

namespace DevExpress.Xpf.Core
{
    public static class ClearAutomationEventsHelper
    {
        public static void ClearAutomationEvents()
        {
            Automation.RemoveAllEventHandlers();
        }
    }
}
