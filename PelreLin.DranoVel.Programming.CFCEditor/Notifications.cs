namespace PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas
{
    /// <summary>
    /// Modes a graphic passes to the canvas when it changed (bits as in CAVParameters:
    /// 1 repaint its area, 2 repaint its focus frame, 4 select it).
    /// </summary>
    public enum CAVNotificationType : ushort
    {
        PATH_CHANGED = 1,
        FRAME_CHANGED = 3
    }

    /// <summary>Directions the keyboard walks from a graphic to its neighbour (see SeekSimilarGraphic).</summary>
    public static class COAVGraphicInteractiveElement
    {
        public const ushort DIRECTION_GRAPHIC_UP = 0;
        public const ushort DIRECTION_GRAPHIC_DOWN = 1;
        public const ushort DIRECTION_GRAPHIC_LEFT = 2;
        public const ushort DIRECTION_GRAPHIC_RIGHT = 3;
    }
}

namespace PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.Observer
{
    /// <summary>Change modes a graphic reports to its canvas.</summary>
    public static class EventType
    {
        /// <summary>Repaint, repaint the focus frame and select.</summary>
        public const ushort CAVG_HASCHANGED = 7;
    }
}
