/*
 * Base class for user controls bound to a ViewModelBase. SetModel stores the model, subscribes to
 * its refresh and online-state events and then calls BindingControls, so derived binding code can
 * rely on the model being set. Subclasses override the empty virtual hooks. On dispose, the model
 * is disposed too when it implements IDisposable.
 */
using DevExpress.XtraEditors;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PelreLin.Component.Common.UI
{
    public class XtraUserControlBase : XtraUserControl, IUserControl
    {
        protected ViewModelBase _VModelPtr;
        private IContainer components;

        public XtraUserControlBase()
        {
            InitializeComponent();
            // Double buffering cuts flicker when the control repaints.
            DoubleBuffered = true;
        }

        #region interface IUserControl
        public virtual IViewModel GetViewModel()
        {
            return _VModelPtr;
        }

        /// <summary>
        /// 不可為null
        /// </summary>
        /// <param name="modelBase"></param>
        public void SetModel(ViewModelBase modelBase)
        {
            _VModelPtr = modelBase;
            // Subscribed before BindingControls runs, so refreshes raised during binding already
            // reach RefreshControls and OnlineEventUpdate.
            _VModelPtr.RefreshControlsEventHandler += RefreshControls;
            _VModelPtr.OnlineStateEventHandler += OnlineEventUpdate;
            BindingControls();
        }

        #region virtual void CauseUiControlValidation()
        /// <summary>
        /// should be de-cohesion with the "Commands".
        /// </summary>
        public virtual void CauseUiControlValidation()
        {
        }
        #endregion


        public void ApplyLanguage()
        {
            // Does nothing when no model is set or the model does not implement
            // IMultiLanguageControl.
            IMultiLanguageControl multiLanguageViewModels = _VModelPtr as IMultiLanguageControl;
            if (multiLanguageViewModels != null)
            {
                multiLanguageViewModels.MultiLangeUpdate();
            }
        }

        public void SetOnlineMode(bool isOnline)
        {
            // Goes through the same hook as the model's online-state event, so both paths update
            // the controls in the same way.
            OnlineEventUpdate(isOnline);
        }
        #endregion

        protected virtual void BindingControls()
        {

        }

        protected virtual void RefreshControls(int id, object obj)
        {

        }

        protected virtual void OnlineEventUpdate(bool isOnline)
        {

        }

        /// <summary>
        ///  Never scroll to any controls!!
        /// </summary>
        /// <param name="activeControl"></param>
        /// <returns></returns>
        protected override Point ScrollToControl(Control activeControl)
        {
            // Returning the current display location keeps the scroll position unchanged when a
            // child control gets focus.
            return DisplayRectangle.Location;
        }

        protected virtual void ReleaseEvent()
        {
            if (_VModelPtr == null)
            {
                return;
            }
            (_VModelPtr as IDisposable)?.Dispose();
        }

        private void XtraUserControlBase_Load(object sender, EventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Runs on both the disposing and the finalizer path, so the model is disposed either
            // way.
            ReleaseEvent();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            AutoScaleDimensions = new SizeF(7F, 14F);
            AutoScaleMode = AutoScaleMode.Font;
            ImeMode = ImeMode.Off;
            Name = "XtraUserControlBase";
            Load += XtraUserControlBase_Load;
            ResumeLayout(false);
        }
    }
}
