/*
 * Diagram connector subclass with two extra serialized properties, Description and ShapeID. Its
 * static constructor registers the type with DiagramControl.ItemTypeRegistrator, and its
 * automation peer comes from DiagramAutomationPeersCreator.Default.
 */
using DevExpress.Utils.Serializing;
using DevExpress.Xpf.Diagram;
using PelreLin.DranoVel.DevExpressExtention.Diagram.Automation;
using System;
using System.Windows.Automation.Peers;

namespace PelreLin.DranoVel.DevExpressExtention.Diagram
{

    public class DiagramConnectorEx : DiagramConnector
    {
        [XtraSerializableProperty]
        public string Description { get; set; }

        [XtraSerializableProperty]
        public int ShapeID { get; set; }

        static DiagramConnectorEx()
        {
            DiagramControl.ItemTypeRegistrator.Register(new Type[] { typeof(DiagramConnectorEx) });
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return DiagramAutomationPeersCreator.Default.Create(this);
        }
        public DiagramConnectorEx()
        {
            // Waits for Initialized, so the connector's Bindings reach
            // RegisterAutomationProperties only after initialization has finished.
            this.Initialized += (s, e) => DiagramAutomationHelper.RegisterAutomationProperties(this, base.Bindings);
        }
    }

}
