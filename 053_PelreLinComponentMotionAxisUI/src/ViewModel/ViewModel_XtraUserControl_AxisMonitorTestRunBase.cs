/*
 * Declares what an axis monitor and test-run panel exposes for jog, homing, velocity, relative and
 * absolute moves and toolbar actions. Every parameter is held as a string so text editors can bind
 * to it. The base class stores each parameter in an auto-property and implements every command by
 * throwing NotImplementedException. A derived view model therefore overrides each command its view
 * can trigger. Home_State returns null unless it is overridden.
 */
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.Utils.Error;

namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    public interface IViewModel_XtraUserControl_AxisMonitorTestRunBase
    {
        #region Jog

        /// <summary>
        /// Values are strings so editors bind directly; any parsing into numbers is left to the
        /// implementation.
        /// </summary>
        string Jog_Vel { get; set; }

        string Jog_Acc { get; set; }

        string Jog_Dec { get; set; }

        /// <summary>
        /// The jog commands take no arguments, so the Jog_ properties are the only inputs this
        /// interface offers for them.
        /// </summary>
        void Jog_Backward();

        void Jog_Forward();

        #endregion Jog

        #region Homing

        string Home_Mode { get; set; }

        /// <summary>
        /// Home_State has no setter: it is status for display, not an input.
        /// </summary>
        string Home_State { get; }

        /// <summary>
        /// Homing takes only the mode string; this interface has no velocity or acceleration input
        /// for it.
        /// </summary>
        void Home_Execute();

        void Home_Stop();

        #endregion Homing

        #region Velocity

        string Velocity_Vel { get; set; }

        string Velocity_Acc { get; set; }

        string Velocity_Dec { get; set; }

        /// <summary>
        /// Unlike jog, velocity has an explicit stop command alongside its two directions.
        /// </summary>
        void Velocity_Backward();

        void Velocity_Forward();

        void Velocity_Stop();

        #endregion Velocity

        #region Relative Position

        /// <summary>
        /// Relative and absolute moves share the same four inputs; only the region prefix differs.
        /// </summary>
        string RelPos_Pos { get; set; }

        string RelPos_Vel { get; set; }

        string RelPos_Acc { get; set; }

        string RelPos_Dec { get; set; }

        /// <summary>
        /// Despite the Enabled suffix, this is a parameterless command, paired with RelPos_Stop.
        /// </summary>
        void RelPos_Enabled();

        void RelPos_Stop();

        #endregion Relative Position

        #region Absolute Position

        string AbsPos_Pos { get; set; }

        string AbsPos_Vel { get; set; }

        string AbsPos_Acc { get; set; }

        string AbsPos_Dec { get; set; }

        void AbsPos_Enabled();

        void AbsPos_Stop();

        #endregion Absolute Position

        #region Click ToolBar

        /// <summary>
        /// Toolbar commands are parameterless, so any target axis must come from the implementing
        /// view model's own state.
        /// </summary>
        void ClickFetch();

        void ClickServoOnOff();

        void ClickClearAllAxisErrorLog();

        #endregion Click ToolBar
    }

    public class ViewModel_XtraUserControl_AxisMonitorTestRunBase : ViewModelBase, IViewModel_XtraUserControl_AxisMonitorTestRunBase
    {
        /// <summary>
        /// Plain auto-properties raise no change notification. A derived class that overrides them
        /// must notify bound views itself if the view needs updates.
        /// </summary>
        public virtual string Jog_Vel { get; set; }

        public virtual string Jog_Acc { get; set; }

        public virtual string Jog_Dec { get; set; }

        /// <summary>
        /// default(string) is null, so views see no state until a derived class overrides this.
        /// </summary>
        public virtual string Home_State { get { return default(string); } }

        public virtual string Home_Mode { get; set; }

        public virtual string Velocity_Vel { get; set; }

        public virtual string Velocity_Acc { get; set; }

        public virtual string Velocity_Dec { get; set; }

        public virtual string RelPos_Pos { get; set; }

        public virtual string RelPos_Vel { get; set; }

        public virtual string RelPos_Acc { get; set; }

        public virtual string RelPos_Dec { get; set; }

        public virtual string AbsPos_Pos { get; set; }

        public virtual string AbsPos_Vel { get; set; }

        public virtual string AbsPos_Acc { get; set; }

        public virtual string AbsPos_Dec { get; set; }

        /// <summary>
        /// An override that chains to base.Jog_Backward() would throw as well, so overrides must
        /// not call the base command.
        /// </summary>
        public virtual void Jog_Backward()
        {
            throw new System.NotImplementedException();
        }

        public virtual void Jog_Forward()
        {
            throw new System.NotImplementedException();
        }

        public virtual void Home_Execute()
        {
            throw new System.NotImplementedException();
        }

        public virtual void Home_Stop()
        {
            throw new System.NotImplementedException();
        }

        public virtual void Velocity_Backward()
        {
            throw new System.NotImplementedException();
        }

        public virtual void Velocity_Forward()
        {
            throw new System.NotImplementedException();
        }

        public virtual void Velocity_Stop()
        {
            throw new System.NotImplementedException();
        }

        public virtual void RelPos_Enabled()
        {
            throw new System.NotImplementedException();
        }

        public virtual void RelPos_Stop()
        {
            throw new System.NotImplementedException();
        }

        public virtual void AbsPos_Enabled()
        {
            throw new System.NotImplementedException();
        }

        public virtual void AbsPos_Stop()
        {
            throw new System.NotImplementedException();
        }

        #region Click ToolBar

        public virtual void ClickFetch()
        {
            throw new System.NotImplementedException();
        }

        public virtual void ClickServoOnOff()
        {
            throw new System.NotImplementedException();
        }

        public virtual void ClickClearAllAxisErrorLog()
        {
            throw new System.NotImplementedException();
        }

        #endregion Click ToolBar

        /// <summary>
        /// These three overrides are empty, so language changes, disposal and error focus do
        /// nothing unless a derived class overrides them again.
        /// </summary>
        protected override void MultiLanguageImplement()
        {
        }

        protected override void DisposeEvent()
        {
        }

        protected override void FocusOnErrorImplement(IErrorItem error)
        {
        }
    }
}
