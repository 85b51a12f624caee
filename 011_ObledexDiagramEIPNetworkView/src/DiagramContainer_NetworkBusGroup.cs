/*
 * Stacks network bus containers vertically inside a fixed, non-movable, borderless group and
 * resizes the group to fit them. Redraw lets each bus redraw itself first, so their heights are
 * current, and then re-stacks them. New buses go below the lowest existing one. Removing a bus by
 * id can add a placeholder bus with an empty id in the NotConnected state. The selectability of
 * those placeholders can be switched on or off as a set.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using MoreLinq;

namespace Obledex.Diagram.EIP.NetworkView
{
    internal sealed class DiagramContainer_NetworkBusGroup : DevExpress.XtraDiagram.DiagramContainer
    {
        ///<Summary>
        /// Static Variables
        ///</Summary>
        private static readonly int HEIGHT = 50;

        ///<Summary>
        /// Constructor
        ///</Summary>
        public DiagramContainer_NetworkBusGroup()
        {
            Initial();
        }

        /// <summary>
        /// Children must redraw before Alignment, because stacking reads each bus's Height.
        /// </summary>
        public void Redraw()
        {
            foreach (var item in Items.OfType<DiagramContainer_NetworkBus>())
            {
                item.Redraw();
            }

            Alignment();
        }

        public void AddNetworkBusContainer(DiagramContainer_NetworkBus diagramContainer_NetworkLine)
        {
            if (Items.OfType<DiagramContainer_NetworkBus>().Any())
            {
                // MaxBy here yields a sequence, so First picks the bus with the greatest Y. For
                // example, with last.Y = 10, Height = 40 and padding 3, the new bus gets Y = 53.
                var last = Items.OfType<DiagramContainer_NetworkBus>().MaxBy(x => x.Position.Y).First();
                diagramContainer_NetworkLine.Y = last.Y + last.Height + DiagramParameters.PADDING_SIZE;
            }

            this.Items.Add(diagramContainer_NetworkLine);
        }

        public void RemoveAll()
        {
            // ToList takes a snapshot, so removing items does not change the collection being
            // enumerated.
            foreach (var item in Items.OfType<DiagramContainer_NetworkBus>().ToList())
            {
                Items.Remove(item);
            }
        }

        public void Remove(Guid networkBusId)
        {
            DiagramContainer_NetworkBus removed = Items.OfType<DiagramContainer_NetworkBus>().FirstOrDefault(x => x.Id == networkBusId);
            if (removed != null)
            {
                Items.Remove(removed);
            }

            // When no bus is Connected and fewer than two NotConnected buses remain, one more
            // NotConnected bus with an empty id is appended below the others.
            if (!Items.OfType<DiagramContainer_NetworkBus>().Any(x => x.State == DiagramShape_NetworkBus.BusState.Connected))
            {
                if (Items.OfType<DiagramContainer_NetworkBus>().Count(x => x.State == DiagramShape_NetworkBus.BusState.NotConnected) < 2)
                {
                    DiagramContainer_NetworkBus diagramContainer_NetworkBus = new DiagramContainer_NetworkBus(Guid.Empty, DiagramShape_NetworkBus.BusState.NotConnected);
                    AddNetworkBusContainer(diagramContainer_NetworkBus);
                }
            }
        }

        public void SetPreAddNetworkBusesSelectable(bool canSelect)
        {
            foreach (var item in Items.OfType<DiagramContainer_NetworkBus>().ToList())
            {
                // Only buses with an empty id, which are the placeholders, are affected.
                if (item.Id == Guid.Empty)
                {
                    item.SetNetworkBusShapeSelectable(canSelect);
                }
            }
        }

        public void Alignment()
        {
            if(Items.Any())
            {
                // Sorting by the current Y keeps the existing visual order; only the spacing is
                // rebuilt, starting at 0.
                var updated = Items.OfType<DiagramContainer_NetworkBus>().OrderBy(x => x.Y).ToList();
                float height = 0;
                for (int i = 0; i < updated.Count(); i++)
                {
                    if (i > 0)
                    {
                        updated[i].Y = updated[i - 1].Y + updated[i - 1].Height + DiagramParameters.PADDING_SIZE;
                    }
                    else
                    {
                        updated[i].Y = 0;
                    }

                    // Each bus adds its height plus padding. Two buses of height 20 give 46, so
                    // the group height is 50. Three give 69, so it is 69 + 6 = 75.
                    height += updated[i].Height + DiagramParameters.PADDING_SIZE;
                }

                // If no buses are present while other items exist, height stays 0 and the group
                // falls back to HEIGHT.
                if (height > HEIGHT)
                {
                    this.Height = height + 2 * DiagramParameters.PADDING_SIZE;
                }
                else
                {
                    this.Height = HEIGHT;
                }
            }
        }

        ///<Summary>
        /// 初始化此下方容器
        ///</Summary>
        private void Initial()
        {
            //Standard
            this.Padding = new Padding(DiagramParameters.PADDING_SIZE);
            this.Width = DiagramParameters.CONTAINER_GROUP_MIN_WIDTH + 2 * DiagramParameters.PADDING_SIZE;
            this.Height = HEIGHT + 2 * DiagramParameters.PADDING_SIZE;
            CanResize = false;
            CanMove = false;
            Appearance.BackColor = SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.TRANSPARENT;
            CanAddItems = true;
            CanEdit = false;
            CanSelect = false;
            ItemsCanSelect = true;

            //Border
            this.Appearance.BorderSize = 0;
            Appearance.BorderColor = SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.TRANSPARENT;
            this.CanAttachConnectorBeginPoint = false;
            this.CanAttachConnectorEndPoint = false;
            this.ConnectionPoints = null;
        }
    }
}
