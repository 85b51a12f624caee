/*
 * Shared layout constants for the network view. Containers add PADDING_SIZE on both sides, so a
 * width gains 2 × 3 = 6.
 */
namespace Obledex.Diagram.EIP.NetworkView
{
    internal static class DiagramParameters
    {
        public static readonly int PADDING_SIZE = 3;
        public static readonly int BORDER_SIZE = 2;
        public static readonly int NETWORKNAME_OFFSET = 100;
        public static readonly int CONTAINER_GROUP_OFFSET = 0;
        public static readonly int CONTAINER_GROUP_MIN_WIDTH = 800;
        public static readonly int CONTAINER_GROUP_DISTANCE = 20;
        /// <summary>
        /// Width given to a node's pre-add shape in DiagramContainer_Node.Alignment.
        /// </summary>
        public static readonly int SHAPE_PRE_ADD_NODE_WIDTH = 60;
        public static readonly int DIAGRAM_LEFT_TOP_RESERVE_SPACE = 10;
        public static readonly int MODULE_LIGHT_DISTANCE = 10;
    }
}
