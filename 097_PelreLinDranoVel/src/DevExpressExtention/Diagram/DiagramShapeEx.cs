/*
 * Diagram shape subclass with the serialized Description and ShapeID properties. Its static
 * constructor registers it with DiagramControl.ItemTypeRegistrator, and its peer is built by
 * DiagramAutomationPeersCreator.Default.
 */
using DevExpress.Utils.Serializing;
using DevExpress.Xpf.Diagram;
using PelreLin.DranoVel.DevExpressExtention.Diagram.Automation;
using System;
using System.Windows.Automation.Peers;

namespace PelreLin.DranoVel.DevExpressExtention.Diagram
{
    public class DiagramShapeEx : DiagramShape
    {
        [XtraSerializableProperty]
        public string Description { get; set; }

        [XtraSerializableProperty]
        public int ShapeID { get; set; }

        static DiagramShapeEx()
        {
            DiagramControl.ItemTypeRegistrator.Register(new Type[] { typeof(DiagramShapeEx) });
        }

        public DiagramShapeEx()
        {
            // Hooked to Initialized, so the shape's Bindings reach RegisterAutomationProperties
            // after initialization ends.
            this.Initialized += (s, e) => DiagramAutomationHelper.RegisterAutomationProperties(this, base.Bindings);
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return DiagramAutomationPeersCreator.Default.Create(this);
        }
    }
}
