/*
 * UI Automation peer for DiagramImageEx items, registered with the shared
 * DiagramAutomationPeersCreator in the same way as the other diagram peers. Its only override
 * supplies the item status text.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace PelreLin.DranoVel.DevExpressExtention.Diagram.Automation
{
    class DiagramImageAutomationPeer : BaseDiagramAutomationPeer
    {
        public const string LAMP_STATUS_FORMAT = "Onlinestatus={0}";

        public DiagramImageAutomationPeer(FrameworkElement element) : base(element)
        {
        }

        /// <summary>
        /// 组件AutomationPeer注册函数
        /// </summary>
        public static void Register()
        {
            DiagramAutomationPeersCreator.Default.RegisterObject(
                typeof(DiagramImageEx),
                typeof(DiagramImageAutomationPeer),
                owner =>
                {
                    // The factory casts to DevExpress.Xpf.Diagram.DiagramImage, so any owner
                    // deriving from it passes the cast.
                    return new DiagramImageAutomationPeer((DevExpress.Xpf.Diagram.DiagramImage)owner);
                });
        }

        protected override string GetItemStatusCore()
        {
            // Returns an empty status when the owner is not a DiagramImageEx. Otherwise the text
            // is built from the type name alone, not from the image's state.
            if (!(Owner is DiagramImageEx m_Item))
            {
                return string.Empty;
            }


            return $"DataContext{typeof(DiagramImageEx)}";
        }
    }
}
