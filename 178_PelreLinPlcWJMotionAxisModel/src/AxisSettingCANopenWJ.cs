/*
 * Finds the CANopen servo device whose identification matches the vendor, device type, product
 * code and revision parameters bound to this axis.
 */
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.Model.ExternalDevice;
using System;

namespace PelreLin.Plc.WJ.Motion.Axis.Model
{
    /// <summary>
    /// 機型 : WJ
    /// comm : CANopen
    /// </summary>
    public class AxisSettingCANopenWJ : AxisSettingWJ
    {
        #region Constructor / Destructor

        public AxisSettingCANopenWJ( AxisPoolManagerWJ manager)
            : base( manager)
        {

        }

        #endregion

        public CANopenServoDevice GetBindingServoDeviceByProductInform()
        {
           // Adding the prefix and uppercasing makes the match case-insensitive: a stored "1a"
           // becomes "0X1A", which equals a device code of "0x1a" after its own ToUpper.
           string _vendorId = ("0x" + this.groupItemParaBinding.Para_VendorID.GetValue()).ToUpper();
            string _deviceType = ("0x" + this.groupItemParaBinding.Para_DeviceType.GetValue()).ToUpper();
            string _productCode = ("0x" + this.groupItemParaBinding.Para_ProductCode.GetValue()).ToUpper();
            string _revisionNumber = ("0x" + this.groupItemParaBinding.Para_RevNumber.GetValue()).ToUpper();

            var _ioMapping = (base.SuperManager.AppImpFuncObj as AxisAppImpFuncObject).ServoDeviceInfoHelper.GetServoeDeviceIoMapping();
            if (_ioMapping != null)
            {
                foreach (var axis in _ioMapping)
                {
                    var _info = axis.GetDeviceInformationObject();
                    // Returns the first device that matches all four fields, and null if none
                    // matches or the mapping is null.
                    if (_info.VenderCode.ToUpper() == _vendorId &&
                        _info.DeviceType.ToUpper() == _deviceType &&
                        _info.ProductCode.ToUpper() == _productCode &&
                        _info.ProductVersion.ToUpper() == _revisionNumber)
                    {
                        // A matching entry is cast directly, so it must be a CANopenServoDevice.
                        return (CANopenServoDevice)axis;
                    }
                }
            }

            return null;
        }
    }
}
