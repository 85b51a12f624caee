/*
 * Describes the view model that sits between a canvas view and its XyOscilloscope. It exposes the
 * scope to draw and switches for mouse interactions such as wheel zoom, pan, axis drag, zoom box
 * and point markers. It also exposes a vertical slice and that slice's position.
 */
using PelreLin.DranoVel.SignalIO.Oscilloscope;
using System.ComponentModel;

namespace PelreLin.DranoVel.SignalIO
{
    /// <summary>
    /// 呈現圖形的組成：CanvasView-CanvasViewModel-Oscilloscope
    /// </summary>
    public interface ICanvasControlViewModel : INotifyPropertyChanged
    {
        XyOscilloscope Oscilloscope { get; }

        bool IsEnableWheelZoom
        {
            get; set;
        }

        bool IsEnableZoomFit
        {
            get; set;
        }

        bool IsEnablePointMarker
        {
            get; set;
        }

        bool IsEnablePan
        {
            get; set;
        }

        bool IsEnableXDrag
        {
            get; set;
        }

        bool IsEnableYDrag
        {
            get; set;
        }

        bool IsEnableZoomBox
        {
            get; set;
        }

        bool IsEnableVerticalSlice
        {
            get; set;
        }

        object VerticalSlicePos
        {
            get; set;
        }

    }
}
