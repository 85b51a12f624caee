/*
 * Hosts the user control that the package factory builds for one axis setting. When the setting is
 * an AxisSetting, its reload event is wired to ReloadControl in the constructor and unwired in
 * ReleaseEvent.
 */
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.UI.UserControl;
using PelreLin.Component.Motion.Axis.Model;

using System.Windows.Forms;

namespace PelreLin.Designer.Application.Package.Axis
{
    public  class XtraUserControlDockingContainerAxis : XtraUserControlDockingContainter
    {
        private IAxisSetting axisPtr;
        private System.ComponentModel.IContainer components;

        internal XtraUserControlDockingContainerAxis(IAxisSetting axis)
        {

            InitializeComponent();

            this.axisPtr = axis;

            // Only AxisSetting exposes ReloadControlEvent, so other IAxisSetting implementations
            // get no reload subscription.
            if (axis is AxisSetting userControl)
            {
                userControl.ReloadControlEvent += ReloadControl;
            }
        }

        protected override XtraUserControlBase GetControl()
        {
            // Yields null when no axis was given, or when the factory result is not an
            // XtraUserControlBase.
            return this.axisPtr != null ? PackageFactory.CreateUserControl(this.axisPtr) as XtraUserControlBase : null;
        }

        protected override void ReleaseEvent()
        {
            if (this.axisPtr is AxisSetting userControl)
            {
                // Mirrors the constructor's subscription so the setting stops holding a reference
                // to this container.
                userControl.ReloadControlEvent -= ReloadControl;
            }
            base.ReleaseEvent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }

    }
}
