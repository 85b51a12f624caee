/*
 * Shared layout constants for the network view containers.
 */
namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent
{
  internal static class DiagramParameters
  {
    /// <summary>
    /// DiagramContainer_Scope uses this value as its padding on every side.
    /// </summary>
    public static readonly int PADDING_SIZE = 1;

    public static readonly int BORDER_SIZE = 2;

    public static readonly int NETWORKNAME_OFFSET = 100;

    public static readonly int CONTAINER_GROUP_MIN_WIDTH = 800;

    public static readonly int CONTAINER_NODE_CONNECTOR_DISTANCE = 20;

    public static readonly int CONTAINER_SUB_GROUP_SHIFT_DISTANCE = 50;

    /// <summary>
    /// Gap that AddArea leaves below the lowest area.
    /// </summary>
    public static readonly int CONTAINER_GROUP_DISTANCE = 20;

    public static readonly int CONTAINER_MESSAGE_DISTANCE = 10;

    /// <summary>
    /// Gap between consecutive areas when DiagramContainer_Scope restacks them.
    /// </summary>
    public static readonly int CONTAINER_AREA_DISTANCE = 5;

    public static readonly int DIAGRAM_LEFT_TOP_RESERVE_SPACE = 30;

    public static readonly int DIAGRAM_TOP_RESERVE_SPACE = 0;
  }
}
