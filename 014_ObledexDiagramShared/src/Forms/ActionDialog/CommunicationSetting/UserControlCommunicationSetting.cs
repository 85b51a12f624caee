/*
 * Base for communication-setting panels in the action dialog. It exposes layout-group extraction,
 * a UI refresh from a view controller and binding cleanup as virtual members, and each of them
 * throws NotImplementedException unless a subclass overrides it.
 */
using System;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout;
using Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs;

namespace Obledex.Diagram.Shared.Forms.ActionDialog.CommunicationSetting
{
    internal class UserControlCommunicationSetting : XtraUserControl
    {

        protected readonly WeakReference<Form_ActionDialog.ViewController> WeakVc;

        #region Ctor

        public UserControlCommunicationSetting()
        {
            // The reference starts with no target, so TryGetTarget returns false until a
            // controller is set. Because the reference is weak, it does not keep the controller
            // alive.
            WeakVc = new WeakReference<Form_ActionDialog.ViewController>(null);
        }

        #endregion Ctor


        public virtual LayoutControlGroup ExtractLayoutControlGroup()
        {
            throw new NotImplementedException();
        }

        public virtual void RefreshUi(Form_ActionDialog.ViewController vc)
        {
            throw new NotImplementedException();
        }

        public virtual void ClearDataBindings()
        {
            throw new NotImplementedException();
        }

    }
}
