// Adapted from 009 (./UserControl_ECAT_NetworkView.event.cs): bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
using System.Linq;
using System.Windows.Forms;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent;
using PelreLin.DranoVel.Network.EtherCAT;
using DevExpress.Diagram.Core;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraDiagram;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraGrid.Columns;
using System.Drawing.Drawing2D;
using SolsaVel.ProjectFile.V0008;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView
{
    public sealed partial class UserControl_ECAT_NetworkView
    {
        private void DiagramControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                if (diagramControl.PrimarySelection != null)
                {
                    var item = diagramControl.PrimarySelection;
                    if (item is DiagramShape_RE shapeRE)
                    {
                        //在拖曳線出去的地方，刪除Port的時候，刪掉對應的NodeInfo
                        if (shapeRE.IsUseToConnectedPort)
                        {
                            // Follows this slave's port to whatever it links to, so that node and
                            // every device wired after it can be dropped from the network.
                            var coReNodeInfo = Network.Slaves.FirstOrDefault(x => x.Id == shapeRE.NodeId).Ports.FirstOrDefault(y => y.Port == shapeRE.PortType).ConnectTo;
                            if (coReNodeInfo != null)
                            {
                                Network.RemoveAllAfterSlaves(coReNodeInfo.Node.Id);
                            }
                            // Returning here skips Delete(true), so for a port used to start a
                            // link only the devices after it are removed.
                            return;
                        }
                    }
                }

                Delete(true);

                // The selection is read again after Delete(true); if it is a connector, devices
                // after its start port are removed too.
                if (diagramControl.PrimarySelection != null)
                {
                    var connector = diagramControl.PrimarySelection as DiagramConnector_NetworkConnector;
                    if (connector != null)
                    {
                        var x = connector.StartPort.ConnectTo;
                        if (x != null)
                        {
                            //作用完了，要刪掉連到那個地方以後的連線
                            Network.RemoveAllAfterSlaves(x.Id);
                        }
                    }
                }
            }

            if (e.Control && e.KeyCode == Keys.X)
            {
                // Cut(true) runs only when Cut(false) returns true.
                if (Cut(false))
                    Cut(true);
            }

            if (e.Control && e.KeyCode == Keys.C)
            {
                if (Copy(false))
                    Copy(true);
            }

            if (e.Control && e.KeyCode == Keys.V)
            {
                // Pasting onto an RJ45 port does nothing.
                if(diagramControl.PrimarySelection is DiagramShape_Port port)
                {
                    if(port.Port == Port.RJ45)
                    {
                        return;
                    }
                }
                Paste(true);
            }
        }

        private void CustomOnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Home)
            {
                diagramControl.SelectItem(GetScopeContainer().Items.OfType<DiagramContainer_Node_Master>().FirstOrDefault());
                return;
            }

            if (e.KeyCode == Keys.End)
            {
                var containers = GetScopeContainer().Items.OfType<DiagramContainer_Node>().ToList();
                // Aggregate throws on an empty sequence, so an empty scope ends here.
                if (!containers.Any()) return;
                // Picks the lowest block on screen (largest Y), then the rightmost. For (X10,Y50)
                // and (X30,Y50) it picks X30; on a full tie the later item wins.
                var displayedItems = containers.Aggregate((x1, x2) =>
                {
                    if (x1.Y > x2.Y) return x1;
                    if (x1.Y != x2.Y) return x2;
                    return x1.X > x2.X ? x1 : x2;
                });
                diagramControl.SelectItem(displayedItems);
            }

            if (e.KeyCode == Keys.Left ||
                e.KeyCode == Keys.Right ||
                e.KeyCode == Keys.Down ||
                e.KeyCode == Keys.Up || e.KeyCode == Keys.Enter)
            {
                if (diagramControl.PrimarySelection != null)
                {
                    // Stays false until key up, which re-enables selection handling.
                    _canSelectionChanged = false;

                    KeyBoardFocusNextBlock(diagramControl.PrimarySelection, e.KeyCode);
                }
            }
        }

        private void CustomOnKeyUp(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Home || e.KeyCode == Keys.End)
            {
                UpdateFocusByDiagramItem(diagramControl.PrimarySelection);
            }

            if (e.KeyCode == Keys.Left ||
                e.KeyCode == Keys.Right ||
                e.KeyCode == Keys.Down ||
                e.KeyCode == Keys.Up || e.KeyCode == Keys.Enter)
            {
                if (diagramControl.PrimarySelection != null)
                {
                    _canSelectionChanged = true;
                    UpdateFocusByDiagramItem(diagramControl.PrimarySelection);

                    // Tested again because UpdateFocusByDiagramItem runs between setting the flag
                    // and this check.
                    if (_canSelectionChanged)
                        DiagramControl_SelectionChanged(null, null);
                }
            }
        }
    }
}
