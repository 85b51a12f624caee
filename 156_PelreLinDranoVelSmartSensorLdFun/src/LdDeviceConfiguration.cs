/*
 * Extends LdNodeBase with only a fixed node name; the constructor does no work of its own and
 * forwards both arguments to the base.
 */
using PelreLin.DranoVel.Product.Interface;
using PelreLin.DranoVel.SmartSensor.Ld.Language;

namespace PelreLin.DranoVel.SmartSensor.Ld.Function
{
    /// <summary>
    /// Product
    ///     Function 
    ///         Device configuration
    /// </summary>
    #region [LdDeviceConfiguration]
    public class LdDeviceConfiguration : LdNodeBase
    {
        #region member veriable

        /// <summary>
        /// Being const, referencing assemblies embed this value when built.
        /// </summary>
        public const string NODE_NAME = "DeviceConfiguration";
        #endregion

        #region constructor

        public LdDeviceConfiguration(IModbusDevice device, ILdResource deviceInfor)
            : base(device, deviceInfor)
        {

        }
        #endregion

    }
    #endregion
}
