/*
 * Base view models for button-edit controls tied directly to one axis setting. The abstract base
 * keeps the axis setting and its pool manager. Through the manager's application function object
 * it also keeps a servo device information helper, which subclasses query for the servo device IO
 * mapping. The CANopen subclass only adds a settable current device property, and its button click
 * and event disposal do nothing.
 */
using System.Collections.Generic;
using System.ComponentModel;
using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Motion.Axis.UI.Dialog;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.UI.DialogViewModel;
using PelreLin.Component.Motion.Axis.UI.View;
using DevExpress.XtraEditors.Controls;
using PelreLin.Component.Common.UI.ControlEx;
using PelreLin.Component.Common.Utils.Interface;
using DevExpress.XtraEditors;
using PelreLin.Component.Motion.Axis.Model.Errors;
using System.Windows.Forms;
using PelreLin.Component.Motion.Axis.Model.AppFuncObjects;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Motion.Axis.Model.ExternalDevice;

namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    public abstract class VM_GraphicButtonEdit_DirectLink : VM_GraphicButtonEdit
    {
        #region 屬性宣告
        /// <summary>
        /// 伺服輪軸
        /// </summary>
        protected AxisSetting _AxisSetting;

        protected AxisPoolManager _AxisPoolManager;

        #endregion

        private PelreLin.Component.Motion.Axis.Model.AppFuncObjects.AppFuncServoDeviceInformationHelper servoInformationHelper;

        /// <summary>
        /// The helper is fetched only when the axis setting has a SuperManager; otherwise
        /// servoInformationHelper stays null and GetServoDeviceIoMapping has nothing to forward to.
        /// </summary>
        public VM_GraphicButtonEdit_DirectLink(AxisSetting axisSetting)
        {
            _AxisSetting = axisSetting;
            
            _AxisPoolManager = _AxisSetting.SuperManager;
            if (_AxisPoolManager != null)
            {
                var appAxisServoObject = _AxisPoolManager.AppImpFuncObj as AxisAppImpFuncObject;
                servoInformationHelper = appAxisServoObject.ServoDeviceInfoHelper;
            }
        }

        /// <summary>
        /// Virtual so subclasses can supply another mapping; the base simply forwards to the helper
        /// obtained in the constructor.
        /// </summary>
        protected virtual IEnumerable<Model.ExternalDevice.IServoDevice> GetServoDeviceIoMapping()
        {
            return servoInformationHelper.GetServoeDeviceIoMapping();
        }
    }

    /// <summary>
    /// Holds the CANopen servo device chosen for the axis; nothing in this class assigns it, and
    /// its button click is a no-op.
    /// </summary>
    public class VM_GraphicButtonEdit_DirectLinkCANpenDevice : VM_GraphicButtonEdit_DirectLink
    {
        #region 屬性宣告
        /// <summary>
        /// CANopen Device
        /// </summary>
        public virtual PelreLin.Component.Motion.Axis.Model.ExternalDevice.CANopenServoDevice CurrentServoDevice { get; set; }
        #endregion


        public VM_GraphicButtonEdit_DirectLinkCANpenDevice(AxisSetting axisSetting) :base(axisSetting)
        {          
        }

        public override void ButtonEdit_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
        }

        protected override void DisposeEvent()
        {
        }
    }
}
