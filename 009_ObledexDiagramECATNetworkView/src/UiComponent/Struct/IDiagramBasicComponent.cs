/*
 * Describes a diagram component's placement: read-only absolute coordinates, settable relative
 * coordinates and size, and a parent typed only as object.
 */
namespace Obledex.Diagram.ECAT.NetworkView.UiComponent.Struct
{
    internal interface IDiagramBasicComponent
    {
        float AbsoluteX { get; }
        float AbsoluteY { get; }

        float RelativeX { get; set; }
        float RelativeY { get; set; }
        float Height { get; set; }
        float Width { get; set; }

        object ParentItem { get; }
    }
}
