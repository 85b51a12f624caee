/*
 * Read-only contract for an axis monitor view: colors for the enable, standstill, forward and
 * backward states, plus servo alarm and axis-state text.
 */
using System.Drawing;

namespace PelreLin.Plc.WJ.Motion.Axis.UI.ViewModel
{
    public interface IViewModel_XtraUserControl_AxisMonitor_WJ
    {
        Color EnableState { get; }

        Color AxisStandstill { get; }

        Color ForwardState { get; }

        Color BackwardState { get; }

        string ServoAlarmMsg { get; }

        string AxisStateMsg { get; }
    }
}
