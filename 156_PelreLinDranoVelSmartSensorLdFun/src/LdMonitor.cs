/*
 * Gives LdNodeBase a node name only; both constructor arguments pass unchanged to the base.
 */
using PelreLin.DranoVel.Product.Interface;
using PelreLin.DranoVel.SmartSensor.Ld.Language;

namespace PelreLin.DranoVel.SmartSensor.Ld.Function
{
    /// <summary>
    /// Product
    ///     Function 
    ///         Monitor
    /// </summary>
    #region [LdMonitor]
    public class LdMonitor : LdNodeBase
    {
        #region member veriable

        /// <summary>
        /// Differs from the class name, so code keyed on the node name must use this string.
        /// </summary>
        public const string NODE_NAME = "ParameterMonitor";
        #endregion

        #region constructor

        public LdMonitor(IModbusDevice device, ILdResource deviceInfor)
            : base(device, deviceInfor)
        {

        }
        #endregion

    }
    #endregion
}
