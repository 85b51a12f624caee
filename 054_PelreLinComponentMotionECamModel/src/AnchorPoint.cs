using System.Windows;

namespace PelreLin.Component.Motion.ECam.Model
{
    /// <summary>
    /// A handle drawn beside a control point on its tangent; dragging it sets the point's velocity.
    /// </summary>
    public class AnchorPoint
    {
        public Vector RPoint { get; set; }

        public NodeControlPoint NodeCp { get; set; }
    }
}
