/*
 * Serves as one row of a device tree, exposing display strings taken from a servo device and from
 * the axis bound to it. ID and ParentID are plain settable keys with no logic. Without a servo
 * device, the name properties fall back to a stored name and the device-specific columns return
 * empty strings.
 */
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.Model.ExternalDevice;
using SolsaVel.Common.Utility;

namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    public class ViewModel_TreeNode_Device
    {
        #region ForBinding
        public int ID { get; set; }
        public int ParentID { get; set; }

        IServoDevice _ServoDevice;
        IAxisSetting _AxisSetting;
        private string devName;

        public string GuidCodeStr
        {
            get
            {
                // A null device gives an empty string, not null.
                if (_ServoDevice != null)
                    return _ServoDevice.GuidCode.ToString();
                else
                    return string.Empty;
            }
        }
		public string NodeID
        {
            get
            {
                // Only EtherCATServoDevice nodes show a node ID; every other device type and a
                // missing device give an empty string.
                if(_ServoDevice!=null 
					&& _ServoDevice is EtherCATServoDevice)
                    return (_ServoDevice as EtherCATServoDevice).NodeID.ToString();
                else
                    return string.Empty;
            }
        }
        public string IdentifierName
        {
            get
            {
                if (_ServoDevice != null)
                {
                    // An EtherCAT device gets its node ID appended: identifier "Drive" with NodeID
                    // 3 gives "Drive [3]".
                    if (_ServoDevice is EtherCATServoDevice cat)
                    {
                        return _ServoDevice.IdentifierName + " [" + cat.NodeID.ToString() + "]";
                    }
                    else
                    {
                        return _ServoDevice?.IdentifierName;
                    }
                }
                else
                    return devName;
            }
            // Shares devName with DeviceName, so setting either one changes what both return when
            // there is no servo device. While a device is set, the stored name is not shown.
            set { devName = value; }
        }
        public string DeviceName
        {
            get
            {
                if (_ServoDevice != null)
                    return _ServoDevice?.DevName;
                else
                    return devName;
            }
            set { devName = value; }
        }
        public string BindingAxisName
        {
            get
            {
                // Reads the axis's identifier through its RString; the result is empty when no
                // axis is bound.
                if (_AxisSetting != null)
                    return _AxisSetting.IdentifierName.RString;
                else
                    return string.Empty;
            }
        }
        
        public IServoDevice ServoDevice
        {
            get
            {
                return _ServoDevice;
            }
        }
        #endregion
        /// <summary>
        /// Either argument may be null, since each property checks its own field.
        /// </summary>
        public ViewModel_TreeNode_Device(IServoDevice servoDevice, IAxisSetting axisSetting)
        {
            _ServoDevice = servoDevice;
            _AxisSetting = axisSetting;
        }
        /// <summary>
        /// Leaves both device and axis null, so only names set through IdentifierName or DeviceName
        /// appear.
        /// </summary>
        public ViewModel_TreeNode_Device() { }
    }
}
