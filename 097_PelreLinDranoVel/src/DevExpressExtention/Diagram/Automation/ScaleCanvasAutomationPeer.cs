using System.Windows;

namespace PelreLin.DranoVel.DevExpressExtention.Diagram.Automation
{
    /// <summary>
    /// Exposes the diagram's scale canvas to UI Automation with the base diagram peer behaviour.
    /// </summary>
    class ScaleCanvasAutomationPeer : BaseDiagramAutomationPeer
    {
        public ScaleCanvasAutomationPeer(FrameworkElement element) : base(element) { }

        public static void Register()
        {
            DiagramAutomationPeersCreator.Default.RegisterObject(typeof(ScaleCanvasEx),
                typeof(ScaleCanvasAutomationPeer),
                owner => new ScaleCanvasAutomationPeer((DevExpress.Xpf.Diagram.ScaleCanvas)owner));
        }
    }
}
