/*
 * Defines a menu entry with a read-only caption and enabled and visible state, plus a settable
 * group-start flag and image.
 */
namespace Obledex.GraphicEngine.CFC.UIMenuItem
{
    using System.Drawing;

    /// <summary>
    /// Interface IMenuItem
    /// </summary>
    public interface IMenuItem
    {
        string Caption { get; }

        bool Enabled { get; }

        bool Visible { get; }

        bool BeginAGroup { get; set; }

        Image Image { get; set; }
    }
}
