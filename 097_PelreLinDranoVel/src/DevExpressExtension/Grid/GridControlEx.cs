/*
 * Grid control whose parameterless constructor turns DXSerializer off; it supplies
 * GridControlExAutomationPeer as its peer and exposes the AutomationPeer property through GetPeer.
 */
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.Native;
using System.Windows;
using System.Windows.Automation.Peers;

namespace PelreLin.DranoVel.DevExpressExtension.Grid
{
    public class GridControlEx : GridControl
    {
        /// <summary>
        /// Unlike the parameterless constructor, this one leaves DXSerializer enabled.
        /// </summary>
        public GridControlEx(IDataControlOriginationElement dataControlOriginationElement) : base(dataControlOriginationElement)
        {
        }
        public GridControlEx()
        {
            DXSerializer.SetEnabled(this, false);
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new GridControlExAutomationPeer(this);
        }

        public AutomationPeer GetPeer()
        {
            return AutomationPeer;
        }
    }
}
