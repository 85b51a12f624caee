using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PelreLin.DranoVel.SignalIO.Oscilloscope;
using PelreLin.DranoVel.SignalIO.Oscilloscope.Axis;

namespace PelreLin.DranoVel.SignalIO
{
    /// <summary>
    /// The chart view of an oscilloscope, as the device views drive it: its axes, zoom history,
    /// measure lines and mouse tools.
    /// </summary>
    public interface ICanvasControl : IDisposable
    {
        event EventHandler VisibleRangeChanged;

        event Action<IComparable> XDiminishChanged;

        event Action<List<IComparable>> YDiminishChanged;

        XyOscilloscope Oscilloscope { get; set; }

        IAxisControl XAxisControl { get; }

        ObservableCollection<IAxisControl> YAxesControl { get; set; }

        AxisType XAxisType { get; set; }

        AxisType YAxisType { get; set; }

        int YAxisNumber { get; set; }

        bool IsMultiYAxis { get; set; }

        bool IsXDiminish { get; set; }

        bool IsYDiminish { get; set; }

        bool IsInitPositionPlanTable { get; set; }

        string DistanceData { get; set; }

        CanvasOPState OperatingStatus { get; set; }

        CenterAxesPanelMode CenterAxesPanel { get; set; }

        bool IsAutoTracking { get; set; }

        bool IsEnableRolloverLine { get; set; }

        bool IsEnableContextMenu { get; set; }

        bool IsEnableZoomBox { get; set; }

        bool IsEnableCursorLine { get; set; }

        bool CanUndo { get; }

        bool CanRedo { get; }

        void ZoomExtents();

        void ZoomExtentsY();

        void CenterMeasureLine();

        void Undo();

        void Redo();

        void ExportPicture(ImageType imageType, string filePath);
    }
}
