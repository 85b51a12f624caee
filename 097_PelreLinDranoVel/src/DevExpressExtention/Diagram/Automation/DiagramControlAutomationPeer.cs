/*
 * Exposes a DiagramControlEx to UI Automation as a scrollable element by implementing
 * IScrollProvider over the control's ScrollViewer. Register adds a factory to
 * DiagramAutomationPeersCreator.Default so that a peer is built for each DiagramControlEx owner.
 * GetPattern then hands out this same peer for the Scroll pattern. The read-only properties turn
 * the ScrollViewer's extent, viewport and offset into percentages. Scroll and SetScrollPercent
 * consult those same properties before moving the viewer, and throw instead of scrolling when a
 * requested axis cannot move.
 */
using PelreLin.DranoVel.DevExpressExtention.Diagram.Automation;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;

namespace PelreLin.DranoVel.DevExpressExtention.Diagram.Automation
{
    class DiagramControlAutomationPeer : BaseDiagramAutomationPeer, IScrollProvider
    {
        public DiagramControlAutomationPeer(FrameworkElement element) : base(element)
        {
        }

        /// <summary>
        /// 组件AutomationPeer注册函数
        /// </summary>
        public static void Register()
        {
            // Maps DiagramControlEx to this peer type. The lambda's cast throws
            // InvalidCastException if the creator passes an owner of another type.
            DiagramAutomationPeersCreator.Default.RegisterObject(
                typeof(DiagramControlEx),
                typeof(DiagramControlAutomationPeer),
                owner =>
                {
                    return new DiagramControlAutomationPeer((DiagramControlEx)owner);
                });
        }

        #region Automation IScrollProider 
        /// <summary>
        /// With a null control or ScrollViewer, the lifted comparison of nullable doubles is false,
        /// so the axis reads as not scrollable rather than throwing.
        /// </summary>
        public bool HorizontallyScrollable => (DiagramControl?.ScrollViewer?.ExtentWidth > DiagramControl?.ScrollViewer?.ViewportWidth);
        public double HorizontalScrollPercent
        {
            get
            {
                if (!this.HorizontallyScrollable)
                {
                    // -1 is the UI Automation value for no scrolling on this axis.
                    return -1;
                }

                // Gives the offset as a share of the scrollable range, e.g. extent 1000, viewport
                // 400 and offset 300 give 300*100/600 = 50. The guard above keeps the divisor
                // positive.
                return (DiagramControl.ScrollViewer.HorizontalOffset * 100) / (DiagramControl.ScrollViewer.ExtentWidth - DiagramControl.ScrollViewer.ViewportWidth);
            }
        }
        public double HorizontalViewSize
        {
            get
            {
                // A near-zero extent also falls back to 100, which keeps the division below away
                // from a zero divisor.
                if (!this.HorizontallyScrollable || (Math.Abs(DiagramControl.ScrollViewer.ExtentWidth) < 2.220446049250313e-15))
                {
                    return 100.0;
                }

                // Gives the visible part of the content in percent, e.g. viewport 400 of extent
                // 1000 gives 40. The result is capped at 100.
                return Math.Min(100.0, (DiagramControl.ScrollViewer.ViewportWidth * 100) / DiagramControl.ScrollViewer.ExtentWidth);
            }
        }
        /// <summary>
        /// Same null handling as HorizontallyScrollable, using heights instead of widths.
        /// </summary>
        public bool VerticallyScrollable => (DiagramControl?.ScrollViewer?.ExtentHeight > DiagramControl?.ScrollViewer?.ViewportHeight);
        public double VerticalScrollPercent
        {
            get
            {
                if (!this.VerticallyScrollable)
                {
                    return -1;
                }

                return (DiagramControl.ScrollViewer.VerticalOffset * 100) / (DiagramControl.ScrollViewer.ExtentHeight - DiagramControl.ScrollViewer.ViewportHeight);
            }
        }
        public double VerticalViewSize
        {
            get
            {
                if (!this.VerticallyScrollable || (Math.Abs(DiagramControl.ScrollViewer.ExtentHeight) < 2.220446049250313e-15))
                {
                    return 100.0;
                }

                return Math.Min(100.0, (DiagramControl.ScrollViewer.ViewportHeight * 100) / DiagramControl.ScrollViewer.ExtentHeight);
            }
        }
        /// <summary>
        /// Both axes are validated before either one moves, so a request to scroll an axis that
        /// cannot scroll leaves the view unchanged.
        /// </summary>
        public void Scroll(ScrollAmount horizontalAmount, ScrollAmount verticalAmount)
        {
            // Checks the ScrollViewer's own IsEnabled, whereas SetScrollPercent checks the peer's
            // IsEnabled().
            if (!DiagramControl.ScrollViewer.IsEnabled)
            {
                throw new ElementNotEnabledException();
            }

            bool horizontalScroll = horizontalAmount != ScrollAmount.NoAmount;
            bool verticalScroll = verticalAmount != ScrollAmount.NoAmount;

            // Check if we should actually be able to scroll before we do the actual scrolling.

            if ((horizontalScroll && !this.HorizontallyScrollable) || (verticalScroll && !this.VerticallyScrollable))
            {
                throw new InvalidOperationException("UIA_OperationCannotBePerformed");
            }

            // now actually do the scrolling.

            switch (horizontalAmount)
            {
                // Decrement maps to left or up and increment to right or down. Large moves a page
                // and Small moves a line.
                case ScrollAmount.LargeDecrement:
                    DiagramControl.ScrollViewer.PageLeft();
                    break;

                case ScrollAmount.SmallDecrement:
                    DiagramControl.ScrollViewer.LineLeft();
                    break;

                case ScrollAmount.NoAmount:
                    // nothing to do
                    break;

                case ScrollAmount.LargeIncrement:
                    DiagramControl.ScrollViewer.PageRight();
                    break;

                case ScrollAmount.SmallIncrement:
                    DiagramControl.ScrollViewer.LineRight();
                    break;

                default:
                    throw new InvalidOperationException("UIA_OperationCannotBePerformed");
            }

            switch (verticalAmount)
            {
                case ScrollAmount.LargeDecrement:
                    DiagramControl.ScrollViewer.PageUp();
                    break;

                case ScrollAmount.SmallDecrement:
                    DiagramControl.ScrollViewer.LineUp();
                    break;

                case ScrollAmount.NoAmount:
                    // nothing to do
                    break;

                case ScrollAmount.LargeIncrement:
                    DiagramControl.ScrollViewer.PageDown();
                    break;

                case ScrollAmount.SmallIncrement:
                    DiagramControl.ScrollViewer.LineDown();
                    break;

                // An unknown vertical value throws only after the horizontal move above has
                // already happened.
                default:
                    throw new InvalidOperationException("UIA_OperationCannotBePerformed");
            }
        }
        /// <summary>
        /// A value of -1 for an axis leaves that axis where it is. Other values are taken as
        /// percentages of the scrollable range.
        /// </summary>
        public void SetScrollPercent(double horizontalPercent, double verticalPercent)
        {
            if (!this.IsEnabled())
            {
                throw new ElementNotEnabledException();
            }

            bool setHorizontalPercent = horizontalPercent != -1;
            bool setVerticalPercent = verticalPercent != -1;

            // Check if we should actually be able to scroll before we do the actual scrolling.
            if ((setHorizontalPercent && !this.HorizontallyScrollable) || (setVerticalPercent && !this.VerticallyScrollable))
            {
                throw new InvalidOperationException("UIA_OperationCannotBePerformed");
            }

            if (setHorizontalPercent && horizontalPercent < 0 || horizontalPercent > 100)
            {
                throw new ArgumentOutOfRangeException("horizontalPercent", "ScrollViewer_OutOfRange");
            }

            if (setVerticalPercent && verticalPercent < 0 || verticalPercent > 100)
            {
                throw new ArgumentOutOfRangeException("verticalPercent", "ScrollViewer_OutOfRange");
            }

            if (setHorizontalPercent)
            {
                // This is the inverse of HorizontalScrollPercent, e.g. extent 1000, viewport 400
                // and 25 percent give an offset of 600*25*0.01 = 150.
                DiagramControl.ScrollViewer.ScrollToHorizontalOffset(
                    (DiagramControl.ScrollViewer.ExtentWidth - DiagramControl.ScrollViewer.ViewportWidth) * horizontalPercent * 0.01);
            }
            if (setVerticalPercent)
            {
                DiagramControl.ScrollViewer.ScrollToVerticalOffset(
                    (DiagramControl.ScrollViewer.ExtentHeight - DiagramControl.ScrollViewer.ViewportHeight) * verticalPercent * 0.01);
            }
        }
        #endregion

        /// <summary>
        /// Null when the owner is not a DiagramControlEx.
        /// </summary>
        protected DiagramControlEx DiagramControl => Owner as DiagramControlEx;

        /// <summary>
        /// Answering Scroll with this peer is what lets UI Automation clients reach the
        /// IScrollProvider members above. All other patterns go to the base peer.
        /// </summary>
        public override object GetPattern(PatternInterface patternInterface)
        {
            if (patternInterface == PatternInterface.Scroll)
            {
                return this;
            }
            return base.GetPattern(patternInterface);
        }
    }
}
