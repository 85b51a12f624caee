using System;
using System.Drawing;

namespace PelreLin.Component.Motion.ECam.UI.ViewModel
{
    /// <summary>
    /// 曲線圖的 ViewModel 與 chart 控制項之間的事件: 控制項訂閱 ...Handler, ViewModel 經由同名的 Action 呼叫
    /// </summary>
    public class ChartEventHandler
    {
        public event Action RefreshChartControlHandler;
        public event Action RefreshOnFocusHandler;
        public event Action<string, Color> UpdateSeriesColorHandler;
        public event Action<string, bool> UpdateTappetSeriesVisibleHandler;
        internal event Action<VM_ChartTappetGroup> AddTappetSeriesHandler;
        internal event Action<VM_ChartTappetGroup> RemoveTappetSeriesHandler;
        public event Action<double, double, double, double> UpdateChartAxisXYRangeHandler;
        public event Action UpdateWarningLimitSettingsHandler;

        public Action RefreshChartControl => RefreshChartControlHandler;
        public Action RefreshOnFocus => RefreshOnFocusHandler ?? (() => { });
        public Action<string, Color> UpdateSeriesColor => UpdateSeriesColorHandler;
        public Action<string, bool> UpdateTappetSeriesVisible => UpdateTappetSeriesVisibleHandler;
        internal Action<VM_ChartTappetGroup> AddTappetSeries => AddTappetSeriesHandler;
        internal Action<VM_ChartTappetGroup> RemoveTappetSeries => RemoveTappetSeriesHandler;
        public Action<double, double, double, double> UpdateChartAxisXYRange => UpdateChartAxisXYRangeHandler;
        public Action UpdateWarningLimitSettings => UpdateWarningLimitSettingsHandler;
    }
}
