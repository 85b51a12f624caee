/*
 * Adds only a node name to LdNodeBase; construction is delegated wholly to the base.
 */
using PelreLin.DranoVel.Product.Interface;
using PelreLin.DranoVel.SmartSensor.Ld.Language;

namespace PelreLin.DranoVel.SmartSensor.Ld.Function
{
    /// <summary>
    /// Product
    ///     Function 
    ///         Error message
    /// </summary>
    #region [LdErrorMessage]
    public class LdErrorMessage : LdNodeBase
    {
        #region member veriable

        /// <summary>
        /// The text differs from the class name, so match on this constant rather than on the type
        /// name.
        /// </summary>
        public const string NODE_NAME = "ErrorInformation";
        #endregion

        #region constructor

        public LdErrorMessage(IModbusDevice device, ILdResource deviceInfor)
            : base(device, deviceInfor)
        {

        }
        #endregion

    }
    #endregion
}
