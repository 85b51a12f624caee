/*
 * Restricts which points of which SFC items a diagram connector's end may attach to. The static
 * constructor hooks the end-point-index property, so every proposed index first passes through
 * OnCoerceItemPointIndex. That method reads the item kinds at both ends, the begin point index
 * and, for jump-destination items, the LineViewModel in their DataContext. It then returns the
 * index to keep, picks one when the end was dropped on an item rather than a point, or refuses the
 * link by returning -1, often after setting EndItem to null. CheckItem refuses and detaches in the
 * same way.
 */
using PelreLin.DranoVel.Programming.GraphicLangModel.Definition;
using DevExpress.Diagram.Core;
using DevExpress.Diagram.Core.Native;
using DevExpress.Xpf.Diagram;
using System;
using System.Windows;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public class SFCDiagramConnector : DiagramConnector
    {
        static SFCDiagramConnector()
        {
            // The default of -1 means no chosen point. The change callback passes the old index to
            // the connector's controller for the end point. The coerce callback sends every
            // proposed index through OnCoerceItemPointIndex before it is stored.
            EndItemPointIndexProperty.OverrideMetadata(typeof(SFCDiagramConnector),
                  new FrameworkPropertyMetadata(-1, FrameworkPropertyMetadataOptions.None,
                  (d, e) => ((DiagramConnector)d).Controller().OnItemPointIndexChanged((int)e.OldValue, ConnectorPointType.EndPoint),
                  (d, v) => ((SFCDiagramConnector)d).OnCoerceItemPointIndex((SFCDiagramConnector)d, (int)v)));
            // Only EndItem gets a change hook here; it calls OnEndItemChanged with the old and new
            // items.
            EndItemProperty.OverrideMetadata(typeof(SFCDiagramConnector),
                     new FrameworkPropertyMetadata((s, e) => ((SFCDiagramConnector)s).OnEndItemChanged((IDiagramItem)e.OldValue, (IDiagramItem)e.NewValue)));
        }
        public SFCDiagramConnector()
        {
            // New connectors are drawn as straight lines.
            Type = ConnectorType.Straight;
        }

        /// <summary>
        /// Returns the end point index to store, or -1 when there is no end item or the link is
        /// refused. A negative newindex means the end landed on the item itself rather than on one
        /// of its points, so an index is chosen from the two item kinds. A non-negative index is
        /// kept only if the pair of kinds allows it. Both items are cast with 'as' and then used
        /// directly, so both ends must be SFCDiagramItem instances.
        /// </summary>
        protected virtual object OnCoerceItemPointIndex(SFCDiagramConnector connector, int newindex)
        {
            if (EndItem == null)
            {
                return -1;
            }

            if (BeginItem == EndItem)
            {
                // A connector from an item back to itself is refused by detaching its end.
                EndItem = null;
                return -1;
            }

            SFCDiagramItem startItem = BeginItem as SFCDiagramItem;
            SFCDiagramItem endItem = EndItem as SFCDiagramItem;
            if (newindex < 0)
            {
                if (startItem.ItemType == endItem.ItemType) // 开始和结束是同一种类型
                {
                    // Items of one kind link at matching points, so the end copies the begin
                    // index.
                    newindex = this.BeginItemPointIndex;
                }
                else
                {
                    // For step to transition or the reverse, the end takes the other of the two
                    // points. For example, begin 0 gives end 1, and begin 1 or any other index
                    // gives end 0.
                    if (startItem.ItemType == ItemType.StepObject && endItem.ItemType == ItemType.TransitionObject
                        || startItem.ItemType == ItemType.TransitionObject && endItem.ItemType == ItemType.StepObject)
                    {
                        //步和转移互相链接
                        if (BeginItemPointIndex == 0)
                        {
                            newindex = 1;
                        }
                        else
                        {
                            newindex = 0;
                        }
                    }
                    else if (startItem.ItemType == ItemType.JumpObject && endItem.ItemType != ItemType.JumpDestinationObject)
                    {
                        // From a jump, a transition end takes point 1 and a step end takes the
                        // begin index. Any other kind has its end detached while newindex stays
                        // negative.
                        if (endItem.ItemType == ItemType.TransitionObject)
                        {
                            newindex = 1;
                        }
                        else if (endItem.ItemType == ItemType.StepObject)
                        {
                            newindex = BeginItemPointIndex;
                        }
                        else
                        {
                            this.EndItem = null;
                        }
                    }
                    else if (endItem.ItemType == ItemType.JumpDestinationObject) //如果链接目标为跃点接点，则重新设置跳转指向设置
                    {
                        // The destination's LineViewModel says which kinds it accepts and whether
                        // its point is In or Out.
                        var line = endItem.DataContext as LineViewModel;

                        if (startItem.ItemType == ItemType.StepObject)
                        {
                            if (CheckItem(line.IsStepType, line.ConnectPointType))
                            {
                                // When CheckItem passes and the line has a non-empty
                                // InOrOutLineID, its InOrOutItemIndex becomes the end index.
                                // Otherwise the negative newindex falls through to the final
                                // return.
                                if (!line.InOrOutLineID.Equals(Guid.Empty))
                                {
                                    return line.InOrOutItemIndex;
                                }
                            }
                        }
                        else if (startItem.ItemType == ItemType.TransitionObject)
                        {
                            if (CheckItem(line.IsTransitionType, line.ConnectPointType))
                            {
                                if (!line.InOrOutLineID.Equals(Guid.Empty))
                                {
                                    return line.InOrOutItemIndex;
                                }
                            }
                        }
                        else if (startItem.ItemType == ItemType.JumpObject)
                        {
                            // A jump may not link to a destination whose point is In.
                            if (line.ConnectPointType == ConnectPointType.In)
                            {
                                this.EndItem = null;
                                return -1;
                            }
                        }
                    }
                    else if (endItem.ItemType == ItemType.JumpObject)
                    {
                        // A link into a jump is accepted only from step point 0 or transition
                        // point 1, and then always ends at the jump's point 0. A link from any
                        // other kind is refused.
                        if (startItem.ItemType == ItemType.StepObject)
                        {
                            if (this.BeginItemPointIndex != 0)
                            {
                                this.EndItem = null;
                                return -1;
                            }
                            newindex = 0;
                        }
                        else if (startItem.ItemType == ItemType.TransitionObject)
                        {
                            if (this.BeginItemPointIndex != 1)
                            {
                                this.EndItem = null;
                                return -1;
                            }
                            newindex = 0;
                        }
                        else
                        {
                            this.EndItem = null;
                            return -1;
                        }
                    }

                    else
                    {
                        // 不可连线
                        this.EndItem = null;
                        // Every remaining pair of kinds cannot be linked.
                        return -1;
                    }
                }
            }
            else //到连接点连接
            {
                // The end was dropped on a specific point. Items of one kind must use the same
                // index at both ends, for example begin 1 and end 1.
                if (startItem.ItemType == endItem.ItemType)
                {
                    if (newindex != BeginItemPointIndex)
                    {
                        EndItem = null;
                        return -1;
                    }
                }
                else
                {
                    if (endItem.ItemType == ItemType.JumpDestinationObject)
                    {
                        var line = endItem.DataContext as LineViewModel;

                        if (startItem.ItemType == ItemType.StepObject)
                        {
                            // CheckItem has already detached the end when it fails, so only -1
                            // needs returning here.
                            if (!CheckItem(line.IsStepType, line.ConnectPointType))
                            {
                                return -1;
                            }
                        }
                        else if (startItem.ItemType == ItemType.TransitionObject)
                        {
                            if (!CheckItem(line.IsTransitionType, line.ConnectPointType))
                            {
                                return -1;
                            }
                        }
                        else if (startItem.ItemType == ItemType.JumpObject)
                        {
                            // A jump is refused only on an In point that also accepts transitions.
                            // Otherwise the proposed index is returned unchanged.
                            if (line.ConnectPointType == ConnectPointType.In && line.IsTransitionType)
                            {
                                this.EndItem = null;
                                return -1;
                            }
                        }

                        return newindex;
                    }
                    else if (endItem.ItemType == ItemType.JumpObject)
                    {
                        // The begin rule for a jump end matches the one above, but here the
                        // proposed index is kept rather than forced to 0.
                        if (startItem.ItemType == ItemType.StepObject)
                        {
                            if (this.BeginItemPointIndex != 0)
                            {
                                this.EndItem = null;
                                return -1;
                            }
                        }
                        else if (startItem.ItemType == ItemType.TransitionObject)
                        {
                            if (this.BeginItemPointIndex != 1)
                            {
                                this.EndItem = null;
                                return -1;
                            }
                        }
                        else
                        {
                            this.EndItem = null;
                            return -1;
                        }
                    }

                    else if (startItem.ItemType == ItemType.JumpObject)
                    {
                        // From a jump, a step must be entered at point 0 and a transition at point
                        // 1; other kinds are refused.
                        if (endItem.ItemType == ItemType.StepObject)
                        {
                            if (newindex != 0)
                            {
                                this.EndItem = null;
                                return -1;
                            }
                        }
                        else if (endItem.ItemType == ItemType.TransitionObject)
                        {
                            if (newindex != 1)
                            {
                                this.EndItem = null;
                                return -1;
                            }
                        }
                        else
                        {
                            this.EndItem = null;
                            return -1;
                        }
                    }
                    else
                    {
                        // Remaining mixed pairs, such as step and transition, must end at a
                        // different index from the begin point.
                        if (newindex == BeginItemPointIndex)
                        {
                            EndItem = null;
                            return -1;
                        }
                    }
                }
            }

            return newindex;
        }

        private void OnBeginItemChanged(IDiagramItem oldItem, IDiagramItem newItem)
        {
        }

        private void OnEndItemChanged(IDiagramItem oldItem, IDiagramItem newItem)
        {
        }

        /// <summary>
        /// Checks the begin point index against a jump destination's point direction. isSameType
        /// says whether the destination accepts the begin item's kind. If it does, begin 0 may not
        /// meet Out and begin 1 may not meet In; if not, the two pairs swap. A refused pair
        /// detaches EndItem and returns false, and a begin index other than 0 or 1 always passes.
        /// </summary>
        private bool CheckItem(bool isSameType, ConnectPointType type)
        {
            if (isSameType)
            {
                if ((BeginItemPointIndex == 0 && type == ConnectPointType.Out) || (BeginItemPointIndex == 1 && type == ConnectPointType.In))
                {
                    EndItem = null;
                    return false;
                }
            }
            else
            {
                if ((BeginItemPointIndex == 0 && type == ConnectPointType.In) || (BeginItemPointIndex == 1 && type == ConnectPointType.Out))
                {
                    EndItem = null;
                    return false;
                }
            }

            return true;
        }
    }
}
