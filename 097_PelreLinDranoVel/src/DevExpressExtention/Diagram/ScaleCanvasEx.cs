/*
 * Scale canvas subclass adding the serialized Description and ShapeID properties. Its static
 * constructor registers it with DiagramControl.ItemTypeRegistrator, and its peer comes from
 * DiagramAutomationPeersCreator.Default. Unlike the diagram item subclasses, it registers no
 * automation properties on Initialized.
 */
using DevExpress.Utils.Serializing;
using DevExpress.Xpf.Diagram;
using PelreLin.DranoVel.DevExpressExtention.Diagram.Automation;
using System;
using System.Windows.Automation.Peers;

namespace PelreLin.DranoVel.DevExpressExtention.Diagram
{
    public class ScaleCanvasEx : ScaleCanvas 
    {
        [XtraSerializableProperty]
        public string Description { get; set; }

        [XtraSerializableProperty]
        public int ShapeID { get; set; }

        static ScaleCanvasEx()
        {
            DiagramControl.ItemTypeRegistrator.Register(new Type[] { typeof(ScaleCanvasEx) });
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return DiagramAutomationPeersCreator.Default.Create(this);
        }
    }
}
