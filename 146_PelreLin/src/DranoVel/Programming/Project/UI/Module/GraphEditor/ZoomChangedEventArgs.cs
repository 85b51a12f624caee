/*
 * Carries the new zoom factor for a zoom change; only derived classes may reset it.
 */
using System;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public class ZoomChangedEventArgs : EventArgs
    {
        public double Zoom { get; protected set; }

        public ZoomChangedEventArgs(double zoom)
        {
            Zoom = zoom;
        }
    }
}
