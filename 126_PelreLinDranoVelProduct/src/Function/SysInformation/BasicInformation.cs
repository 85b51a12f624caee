/*
 * Declares the control modes and the device kinds the product handles. Neither enum sets explicit
 * values, so their members number from zero in declaration order.
 */
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Product.Function.Oscilloscope;

namespace PelreLin.DranoVel.Product.Function.SysInformation
{
    /// <summary>
    /// 本機型控制模式
    /// </summary>
    public enum ControlMode {
        Postition,
        Velocity,
        Torque,
        Mix 
    };


    /// <summary>
    /// 設備類型
    /// </summary>
    public enum DeviceType { PLC, SOLRADEX, VFD, VFD_PLC, HMI};
}
