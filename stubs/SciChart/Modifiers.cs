// Stand-in for SciChart WPF: chart modifiers (the mouse behaviours attached to a surface) and their mouse arguments.
// They hold their settings and are called by the code; the stand-in surface never sends them mouse input itself.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.Axes;
using SciChart.Core.Utility.Mouse;

namespace SciChart.Core.Utility.Mouse
{
    public class ModifierMouseArgs : EventArgs
    {
        public ModifierMouseArgs(Point mousePoint)
        {
            MousePoint = mousePoint;
        }

        public Point MousePoint { get; }
    }
}

namespace SciChart.Charting.ChartModifiers
{
    public enum SourceMode
    {
        AllSeries,
        AllVisibleSeries,
        SelectedSeries,
    }

    public enum ShowTooltipOptions
    {
        Always,
        MouseOver,
        MouseHover,
        MouseLeftButtonDown,
        MouseRightButtonDown,
    }

    public interface IChartModifier
    {
        bool IsEnabled { get; set; }

        void Attach(ISciChartSurface surface);

        void Detach();

        void OnParentSurfaceRendered(SciChartRenderedMessage e);

        void OnModifierMouseMove(ModifierMouseArgs e);
    }

    public abstract class ChartModifierBase : FrameworkElement, IChartModifier, INotifyPropertyChanged
    {
        public new bool IsEnabled { get; set; } = true;

        public ISciChartSurface ParentSurface { get; private set; }

        public SciChartSurface SciChartSurface => ParentSurface as SciChartSurface;

        public Canvas ModifierSurface => ParentSurface?.ModifierSurface;

        public AxisBase XAxis => ParentSurface?.XAxis;

        public AxisBase YAxis => ParentSurface?.YAxis;

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void Attach(ISciChartSurface surface)
        {
            ParentSurface = surface;
        }

        public virtual void Detach()
        {
            ParentSurface = null;
        }

        public virtual void OnParentSurfaceRendered(SciChartRenderedMessage e)
        {
        }

        public virtual void OnModifierMouseMove(ModifierMouseArgs e)
        {
        }

        public virtual void OnMasterMouseLeave(ModifierMouseArgs e)
        {
        }

        /// <summary>The stand-in's modifier surface lies on the chart, so a point keeps its coordinates.</summary>
        public Point GetPointRelativeTo(Point point, UIElement relativeTo)
        {
            return point;
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>Several modifiers acting as one; calls go to each child.</summary>
    public class ModifierGroup : ChartModifierBase
    {
        public ModifierGroup(params IChartModifier[] childModifiers)
        {
            ChildModifiers = new ObservableCollection<IChartModifier>(childModifiers);
            ChildModifiers.CollectionChanged += (s, e) =>
            {
                if (ParentSurface == null) return;
                foreach (IChartModifier added in e.NewItems ?? new IChartModifier[0]) added.Attach(ParentSurface);
                foreach (IChartModifier removed in e.OldItems ?? new IChartModifier[0]) removed.Detach();
            };
        }

        public ObservableCollection<IChartModifier> ChildModifiers { get; }

        public bool HasModifier(Type modifierType)
        {
            return ChildModifiers.Any(m => modifierType.IsInstanceOfType(m));
        }

        public override void Attach(ISciChartSurface surface)
        {
            base.Attach(surface);
            foreach (var child in ChildModifiers) child.Attach(surface);
        }

        public override void Detach()
        {
            foreach (var child in ChildModifiers) child.Detach();
            base.Detach();
        }

        public override void OnParentSurfaceRendered(SciChartRenderedMessage e)
        {
            foreach (var child in ChildModifiers.Where(c => c.IsEnabled)) child.OnParentSurfaceRendered(e);
        }

        public override void OnModifierMouseMove(ModifierMouseArgs e)
        {
            foreach (var child in ChildModifiers.Where(c => c.IsEnabled)) child.OnModifierMouseMove(e);
        }
    }

    public abstract class TooltipModifierBase : ChartModifierBase
    {
        public SourceMode SourceMode { get; set; }

        public ShowTooltipOptions ShowTooltipOn { get; set; }

        public bool ShowTooltip { get; set; }

        public bool ShowAxisLabels { get; set; } = true;

        public bool UseInterpolation { get; set; }

        public Style TooltipContainerStyle { get; set; }
    }

    public class CursorModifier : TooltipModifierBase
    {
        public Style LineOverlayStyle { get; set; }
    }

    public class RolloverModifier : TooltipModifierBase
    {
        public bool DrawVerticalLine { get; set; }
    }
}
