/*
 * Diagram control subclass that adds the serialized Description and ShapeID properties and
 * registers its type with the item type registrator. It takes its peer from
 * DiagramAutomationPeersCreator.Default and exposes the template's ScrollViewer. Unlike the item
 * subclasses, it hooks no Initialized handler.
 */
using DevExpress.Utils.Serializing;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Diagram;
using PelreLin.DranoVel.DevExpressExtention.Diagram.Automation;
using System;
using System.Collections.Generic;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace PelreLin.DranoVel.DevExpressExtention.Diagram
{
    public class DiagramControlEx : DiagramControl
    {
        [XtraSerializableProperty]
        public string Description { get; set; }

        [XtraSerializableProperty]
        public int ShapeID { get; set; }

        static DiagramControlEx()
        {
            DiagramControl.ItemTypeRegistrator.Register(new Type[] { typeof(DiagramControlEx) });
        }


        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return DiagramAutomationPeersCreator.Default.Create(this);
        }

        /// <summary>
        /// Returns null in place of the base context menu actions.
        /// </summary>
        protected override IEnumerable<IBarManagerControllerAction> CreateContextMenu()
        {
            return null;
        }

        /// <summary>
        /// Returns null in place of the base context toolbar actions as well.
        /// </summary>
        protected override IEnumerable<IBarManagerControllerAction> CreateContextToolBar()
        {
            return null;
        }

        /// <summary>
        /// Null before the template is applied, or when the part named ScrollViewer is missing or
        /// of another type.
        /// </summary>
        public ScrollViewer ScrollViewer => this.GetTemplateChild("ScrollViewer") as ScrollViewer;

    }
}
