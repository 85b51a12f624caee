/*
 * Hosts one replaceable child control that fills the container, and passes view-model lookup and
 * validation through to it. ReloadControl disposes the current child, asks GetControl for a new
 * one, then parents and docks it, optionally inside a wait form. Subclasses supply the child by
 * overriding GetControl; the base returns null, which leaves the container empty.
 */
using DevExpress.XtraSplashScreen;
using System.ComponentModel;
using System.Windows.Forms;
using PelreLin.Component.Common.MultiLangMsg;

namespace PelreLin.Component.Common.UI.UserControl
{
    public class XtraUserControlDockingContainter : XtraUserControlBase
    {
        /// <summary>
        /// Stays null until the first reload, so GetViewModel returns null and validation does
        /// nothing before then.
        /// </summary>
        protected XtraUserControlBase userControl;
        private IContainer components;

        public XtraUserControlDockingContainter()
        {
            InitializeComponent();
        }

        public override IViewModel GetViewModel()
        {
            return userControl?.GetViewModel();
        }

        public void ReloadControl(bool showWaitForm = false)
        {
            if (showWaitForm)
                SplashScreenManager.ShowDefaultWaitForm(ResourceGeneral.Wait, ResourceGeneral.Loading);

            DoReloadControl();

            // Closes the wait form only when a default splash form is registered.
            if (showWaitForm && SplashScreenManager.Default != null)
                SplashScreenManager.CloseDefaultWaitForm();
        }

        public override void CauseUiControlValidation()
        {
            userControl?.CauseUiControlValidation();
        }

        protected virtual void DoReloadControl()
        {
            // Disposes the previous child first so two children never share the container.
            userControl?.Dispose();
            userControl = GetControl();

            if (userControl != null)
            {
                userControl.Parent = this;
                userControl.Dock = DockStyle.Fill;
            }
        }

        protected virtual XtraUserControlBase GetControl()
        {
            return null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            ReleaseEvent();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
