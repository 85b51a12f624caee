using System.Windows.Controls;
using PelreLin.DranoVel.Motion.Project.BaseProject.AxesVar;

namespace PelreLin.DranoVel.Motion.Axes
{
    // The tab pages of an axis' settings (AxisFunctionViewModel). Their layouts are not in the
    // tree: each page is an empty UserControl under the name the view model uses.

    /// <summary>The basic settings page; its DataContext is the AxesBasicSettingViewModel of the sheet.</summary>
    public class AxesBasicSettingView : UserControl
    {
        public AxesBasicSettingView(AxesVarWorkSheet axesVarWorkSheet)
        {
            this.DataContext = new AxesBasicSettingViewModel(axesVarWorkSheet);
        }
    }

    public class AxisUnitSettingView : UserControl
    {
    }

    public class AxisPositionLimitsSettingView : UserControl
    {
    }

    public class AxisHomingSettingView : UserControl
    {
    }

    public class AxisPositionConterSettingView : UserControl
    {
    }

    public class AxesWarningSettingView : UserControl
    {
    }

    public class AxisMonitorSettingView : UserControl
    {
    }
}
