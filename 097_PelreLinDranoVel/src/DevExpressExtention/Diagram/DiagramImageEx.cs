/*
 * Diagram image subclass with the serialized Description and ShapeID properties. The static
 * constructor registers it with DiagramControl.ItemTypeRegistrator, and automation peers come from
 * DiagramAutomationPeersCreator.Default.
 */
using DevExpress.Utils.Serializing;
using DevExpress.Xpf.Diagram;
using PelreLin.DranoVel.DevExpressExtention.Diagram.Automation;
using System;
using System.Windows.Automation.Peers;

namespace PelreLin.DranoVel.DevExpressExtention.Diagram
{
    public class DiagramImageEx : DiagramImage
    {
        [XtraSerializableProperty]
        public string Description { get; set; }

        [XtraSerializableProperty]
        public int ShapeID { get; set; }

        static DiagramImageEx()
        {
            DiagramControl.ItemTypeRegistrator.Register(new Type[] { typeof(DiagramImageEx) });
        }


        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return DiagramAutomationPeersCreator.Default.Create(this);
        }

        public DiagramImageEx()
        {
            // Deferred to Initialized, so the image's Bindings are registered for automation after
            // initialization completes.
            this.Initialized += (s, e) => DiagramAutomationHelper.RegisterAutomationProperties(this, base.Bindings);
        }
    }

       

}
