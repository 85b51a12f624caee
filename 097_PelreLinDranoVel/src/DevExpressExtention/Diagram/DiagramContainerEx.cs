/*
 * Diagram container subclass adding the serialized Description and ShapeID properties. The static
 * constructor registers the type with DiagramControl.ItemTypeRegistrator, and peers are created by
 * DiagramAutomationPeersCreator.Default.
 */
using DevExpress.Utils.Serializing;
using DevExpress.Xpf.Diagram;
using PelreLin.DranoVel.DevExpressExtention.Diagram.Automation;
using System;
using System.Windows.Automation.Peers;

namespace PelreLin.DranoVel.DevExpressExtention.Diagram
{
    public class DiagramContainerEx : DiagramContainer
    {
        [XtraSerializableProperty]
        public string Description { get; set; }

        [XtraSerializableProperty]
        public int ShapeID { get; set; }

        static DiagramContainerEx()
        {
            DiagramControl.ItemTypeRegistrator.Register(new Type[] { typeof(DiagramContainerEx) });
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return DiagramAutomationPeersCreator.Default.Create(this);
        }

        public DiagramContainerEx()
        {
            // Registration waits for Initialized, so the container's Bindings are passed to the
            // helper after initialization completes.
            this.Initialized += (s, e) => DiagramAutomationHelper.RegisterAutomationProperties(this, base.Bindings);
        }
    }
}
