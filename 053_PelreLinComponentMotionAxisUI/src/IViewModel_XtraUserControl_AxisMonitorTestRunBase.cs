/*
 * Contract for an axis monitor test-run view model. Each motion mode (jog, home, velocity,
 * relative and absolute position) has string parameters for binding plus commands to start or stop
 * it. There are also commands for fetch, servo toggle and clearing every axis's error log.
 */
namespace PelreLin.Component.Motion.Axis.UI
{
    public interface IViewModel_XtraUserControl_AxisMonitorTestRunBase
    {
        string Jog_Vel { get; set; }
        string Jog_Acc { get; set; }
        string Jog_Dec { get; set; }

        /// <summary>
        /// Read-only because the homing state is reported to the view, not set by it.
        /// </summary>
        string Home_State { get; }
        string Home_Mode { get; set; }

        string Velocity_Vel { get; set; }
        string Velocity_Acc { get; set; }
        string Velocity_Dec { get; set; }

        string RelPos_Pos { get; set; }
        string RelPos_Vel { get; set; }
        string RelPos_Acc { get; set; }
        string RelPos_Dec { get; set; }

        string AbsPos_Pos { get; set; }
        string AbsPos_Vel { get; set; }
        string AbsPos_Acc { get; set; }
        string AbsPos_Dec { get; set; }

        void Jog_Backward();
        void Jog_Forward();
        void Home_Execute();
        void Home_Stop();
        void Velocity_Backward();
        void Velocity_Forward();
        void Velocity_Stop();
        void RelPos_Enabled();
        void RelPos_Stop();
        void AbsPos_Enabled();
        void AbsPos_Stop();
        void ClickFetch();
        void ClickServoOnOff();
        void ClickClearAllAxisErrorLog();
    }
}
