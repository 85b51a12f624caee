/*
 * A thin LdNodeBase subclass: it supplies a node-name constant and relies on the base for every
 * behaviour.
 */
using PelreLin.DranoVel.Product.Interface;
using PelreLin.DranoVel.SmartSensor.Ld.Language;

namespace PelreLin.DranoVel.SmartSensor.Ld.Function
{
    /// <summary>
    /// Product
    ///     Function 
    ///         Operation
    /// </summary>
    #region [LdOperation]
    public class LdOperation : LdNodeBase
    {
        #region member veriable

        /// <summary>
        /// Const: its value is fixed at compile time in every caller.
        /// </summary>
        public const string NODE_NAME = "Operation";
        #endregion

        #region constructor

        public LdOperation(IModbusDevice device, ILdResource deviceInfor)
            : base(device, deviceInfor)
        {

        }
        #endregion

    }
    #endregion
}
