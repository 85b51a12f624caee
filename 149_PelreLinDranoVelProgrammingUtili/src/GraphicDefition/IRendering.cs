using System.Windows;
using System.Windows.Media;

namespace PelreLin.DranoVel.Programming.Utility.GraphicDefition
{
    /// <summary>
    /// Pairs a WPF Visibility with RenderCanvas, which paints into a DrawingContext; its
    /// realtime-synchronization flag is true when callers omit it.
    /// </summary>
    public interface IRendering
    {
        #region Properties Section

        Visibility Visibility { get; set; }

        #endregion

        #region Function Section

        void RenderCanvas(DrawingContext drawingContext, bool isRealtimeSynchronization = true);

        #endregion
    }
}
