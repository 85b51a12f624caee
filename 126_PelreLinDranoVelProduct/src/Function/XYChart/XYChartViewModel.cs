/*
 * View model for an XY chart document panel. It exposes the oscilloscope being drawn, a set of
 * on/off switches for chart interactions such as zooming, panning, dragging and slicing, and a
 * vertical slice position. All values are stored through the base class's GetProperty/SetProperty,
 * keyed by the property the lambda names. The constructor fixes the oscilloscope and sets the
 * starting state of the switches.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using PelreLin.DranoVel.Product.Modules.Layouts;
using PelreLin.DranoVel.SignalIO;
using PelreLin.DranoVel.SignalIO.Oscilloscope;

namespace PelreLin.DranoVel.Product.Function.XYChart
{
    public class XYChartViewModel :
        DeviceDocumentPanel,
        ICanvasControlViewModel,
        INotifyPropertyChanged
    {
        # region chart
        public XyOscilloscope Oscilloscope
        {
            get => GetProperty(() => Oscilloscope);
            // The setter is private, so the oscilloscope is fixed at construction and bindings can
            // only read it.
            private set => SetProperty(() => Oscilloscope, value);
        }
        public bool IsEnableWheelZoom
        {
            get => GetProperty(() => IsEnableWheelZoom);
            set
            {
                // Each switch compares before calling SetProperty, so assigning the current value
                // skips SetProperty entirely.
                if (IsEnableWheelZoom != value)
                {
                    SetProperty(() => IsEnableWheelZoom, value);
                }
            }
        }
        public bool IsEnableZoomFit
        {
            get => GetProperty(() => IsEnableZoomFit);
            set
            {
                if (IsEnableZoomFit != value)
                {
                    SetProperty(() => IsEnableZoomFit, value);
                }
            }
        }
        public bool IsEnablePan
        {
            get => GetProperty(() => IsEnablePan);
            set
            {
                if (IsEnablePan != value)
                {
                    SetProperty(() => IsEnablePan, value);
                }
            }
        }
        public bool IsEnableXDrag
        {
            get => GetProperty(() => IsEnableXDrag);
            set
            {
                if (IsEnableXDrag != value)
                {
                    SetProperty(() => IsEnableXDrag, value);
                }
            }
        }
        public bool IsEnableYDrag
        {
            get => GetProperty(() => IsEnableYDrag);
            set
            {
                if (IsEnableYDrag != value)
                {
                    SetProperty(() => IsEnableYDrag, value);
                }
            }
        }
        public bool IsEnableZoomBox
        {
            get => GetProperty(() => IsEnableZoomBox);
            set
            {
                if (IsEnableZoomBox != value)
                {
                    SetProperty(() => IsEnableZoomBox, value);
                }
            }
        }
        public bool IsEnableVerticalSlice
        {
            get => GetProperty(() => IsEnableVerticalSlice);
            set
            {
                if (IsEnableVerticalSlice != value)
                {
                    SetProperty(() => IsEnableVerticalSlice, value);
                }
            }
        }
        public bool IsEnablePointMarker
        {
            get => GetProperty(() => IsEnablePointMarker);
            set
            {
                if (IsEnablePointMarker != value)
                {
                    SetProperty(() => IsEnablePointMarker, value);
                }
            }
        }
        public object VerticalSlicePos
        {
            get => GetProperty(() => VerticalSlicePos);
            set
            {
                // VerticalSlicePos is typed object, so != compares references. Two separately
                // boxed 5.0 values count as different and still reach SetProperty, while the same
                // reference is skipped.
                if (VerticalSlicePos != value)
                {
                    SetProperty(() => VerticalSlicePos, value);
                }
            }
        }

        public XYChartViewModel(XyOscilloscope xyOscilloscope)
        {
            // Assigned before any switch is set, so the oscilloscope is already available when the
            // switch values change.
            Oscilloscope = xyOscilloscope;
            IsEnableWheelZoom = true;
            IsEnableZoomFit = true;
            IsEnablePan = true;
            IsEnableXDrag = true;
            IsEnableYDrag = true;
            IsEnableZoomBox = true;
            // Vertical slice starts off while the other switches start on. IsEnablePointMarker and
            // VerticalSlicePos are not assigned here, so they keep whatever GetProperty returns
            // for an unset value.
            IsEnableVerticalSlice = false;
        }
        #endregion chart
    }
}
