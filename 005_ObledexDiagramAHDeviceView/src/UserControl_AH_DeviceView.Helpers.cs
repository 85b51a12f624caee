using System;
using DevExpress.Diagram.Core;
using DevExpress.Diagram.Core.Native;
using DevExpress.Utils;
using DevExpress.XtraDiagram;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;

namespace Obledex.Diagram.AH.DeviceView
{
    public sealed partial class UserControl_AH_DeviceView
    {
        /// <summary>The direction the mouse moved in while a module is dragged over the racks.</summary>
        private enum Direction
        {
            None,
            Left,
            Up,
            Right,
            Down
        }

        /// <summary>The item itself or the nearest of its parent containers that is a T; null when none is.</summary>
        private static T GetContainer<T>(DiagramItem item) where T : DiagramItem
        {
            while (item != null && !(item is T))
            {
                item = item.ParentItem;
            }

            return item as T;
        }

        /// <summary>Redraws the diagram from the node operator, so it shows the model again after a refused or finished change.</summary>
        private void SyncDiagramAndNodeOperator()
        {
            Redraw(false);
        }

        private static double GetDistance(System.Windows.Point source, System.Windows.Point target)
        {
            return (target - source).Length;
        }

        /// <summary>The centre of an item in diagram coordinates, where the guide line of a drag ends.</summary>
        private static System.Windows.Point GetTargetPoint(DiagramItem item)
        {
            var position = item.DiagramPosition();
            return new System.Windows.Point(position.X + item.Width / 2, position.Y + item.Height / 2);
        }

        /// <summary>
        /// Makes the dotted guide line from the mouse to the item a dragged module would go to; the
        /// caller puts the nearest one on the diagram.
        /// </summary>
        private static void SetDottedLine(out DiagramConnector connector, DiagramItem item, System.Windows.Point source, System.Windows.Point target)
        {
            connector = new DiagramConnector(new PointFloat((float)source.X, (float)source.Y), new PointFloat((float)target.X, (float)target.Y))
            {
                EndItem = item,
                CanSelect = false
            };
            connector.Appearance.BorderDashPattern = new DiagramDoubleCollection(new[] { 2.0, 2.0 });
        }

        /// <summary>Pastes the copied module into the focused rack and slot.</summary>
        private MyResult PasteModule(bool forReal, bool isControlV)
        {
            return PasteModule(CurrentFocus.RackId, CurrentFocus.SlotIndex, forReal, isControlV);
        }

        /// <summary>Pastes the copied rack at the focused rack.</summary>
        private MyResult PasteRack(bool forReal)
        {
            return PasteRack(CurrentFocus.RackId, forReal);
        }

        /// <summary>Deletes the module in a slot of a rack of the node; a refused delete is logged.</summary>
        private bool DeleteModule(Guid nodeId, Guid rackId, int slotIndex)
        {
            MyResult result = _nodeOperator.DeleteDevice(rackId, slotIndex);
            if (!result.Result)
            {
                Log.Write(Level.Error, result.ErrorMessage);
            }

            return result.Result;
        }

        /// <summary>Selects the item a keyboard step reached; nothing happens when there is none.</summary>
        private void CheckForKeyBoardFocusDiagramItem(DiagramItem item)
        {
            if (item == null)
            {
                return;
            }

            diagramControl.SelectItem(item, ModifySelectionMode.ReplaceSelection);
        }
    }
}
