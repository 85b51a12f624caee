namespace PelreLin.Component.Motion.Axis.UI
{
    /// <summary>
    /// The values the motion curves are drawn from; each series reads them from its axis
    /// parameters.
    /// </summary>
    public abstract partial class ViewModel_XtraUserControl_MotionParameterCurves
    {
        public abstract double MPC_MaxVel { get; }
        public abstract double MPC_AccTime { get; }
        public abstract double MPC_DecTime { get; }
        public abstract byte MPC_AccRatio { get; }
        public abstract byte MPC_DecRatio { get; }
        public abstract double MPC_Acc { get; }
        public abstract double MPC_Dec { get; }
        public abstract double MPC_AccJerk { get; }
    }
}
