// Stand-in for WPF's UI automation (PresentationCore), at run time under Mono only: an element keeps the automation id
// given to it, and its automation peer (none is built: no automation client runs under Mono).
using System.Runtime.CompilerServices;

namespace System.Windows.Automation
{
    public static class AutomationProperties
    {
        private static readonly ConditionalWeakTable<object, string> ids = new ConditionalWeakTable<object, string>();

        public static void SetAutomationId(DependencyObject element, string value)
        {
            ids.Remove(element);
            ids.Add(element, value);
        }

        public static string GetAutomationId(DependencyObject element) => ids.TryGetValue(element, out string id) ? id : string.Empty;
    }
}

namespace System.Windows.Automation.Peers
{
    public abstract class AutomationPeer
    {
    }
}
