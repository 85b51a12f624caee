/*
 * Position and size of a diagram UI component. Absolute coordinates and the parent object are
 * read-only, while relative coordinates, height and width can be set.
 */
using DevExpress.Diagram.Core;
using DevExpress.XtraEditors.Filtering;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent.Struct
{
    /// <summary>
    /// 檢視 UiComponent, 可以改變 繪圖物件
    /// </summary>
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
