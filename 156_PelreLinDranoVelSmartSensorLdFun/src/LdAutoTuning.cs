/*
 * Adds only a fixed node name to LdNodeBase, handing the Modbus device and resource to the base
 * constructor unchanged.
 */
using PelreLin.DranoVel.Product.Interface;
using PelreLin.DranoVel.SmartSensor.Ld.Language;

namespace PelreLin.DranoVel.SmartSensor.Ld.Function
{
    /// <summary>
    /// Product
    ///     Function 
    ///         Auto tuning
    /// </summary>
    #region [LdAutoTuning]
    public class LdAutoTuning : LdNodeBase
    {
        #region member veriable

        /// <summary>
        /// A const, so callers get this text compiled in when they are built.
        /// </summary>
        public const string NODE_NAME = "AutoTuning";
        #endregion

        #region constructor

        public LdAutoTuning(IModbusDevice device, ILdResource deviceInfor)
            : base(device, deviceInfor)
        {

        }
        #endregion

    }
    #endregion
}
