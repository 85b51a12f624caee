// Adapted from 009 (./UiComponent/AlignmentExtensions.cs): bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
using DevExpress.Utils;
using System;
using System.Drawing;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent
{
    /// <summary>
    /// Converts DevExpress alignments to GDI+ StringAlignment for text drawing.
    /// </summary>
    public static class AlignmentExtensions
    {
        public static StringAlignment GetAlignment(this HorzAlignment alignment)
        {
            switch (alignment)
            {
                // Default is drawn as centred.
                case HorzAlignment.Default:
                case HorzAlignment.Center:
                    return StringAlignment.Center;
                case HorzAlignment.Near:
                    return StringAlignment.Near;
                case HorzAlignment.Far:
                    return StringAlignment.Far;
                default:
                    // Any value outside the listed members throws rather than guessing an
                    // alignment.
                    throw new ArgumentException("appearance");
            }
        }
        public static StringAlignment GetLineAlignment(this VertAlignment alignment)
        {
            switch (alignment)
            {
                case VertAlignment.Default:
                case VertAlignment.Center:
                    return StringAlignment.Center;
                // For line alignment, Near is the top edge and Far is the bottom edge.
                case VertAlignment.Top:
                    return StringAlignment.Near;
                case VertAlignment.Bottom:
                    return StringAlignment.Far;
                default:
                    throw new ArgumentException("appearance");
            }
        }
    }
}
