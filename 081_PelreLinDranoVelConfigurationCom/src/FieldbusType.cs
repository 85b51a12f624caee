/*
 * Lists fieldbus kinds, each with a Description attribute that gives its display text.
 */
using System.ComponentModel;


namespace PelreLin.DranoVel.Configuration.CommonModel
{
    public enum FieldbusType
    {
        /// <summary>
        /// Members take values from zero in declaration order, so inserting one shifts the number
        /// of every member after it.
        /// </summary>
        [Description("CANopen")]
        CANopen,
        [Description("DeviceNet")]
        DeviceNet,
        [Description("DMCNET")]
        DmcNet,
        [Description("EtherCAT")]
        EtherCAT,
        [Description("EtherNet/IP")]
        EtherNetIP,
        [Description("MODBUS")]
        Modbus,
        [Description("MODBUS TCP")]
        ModbusTcp,
        [Description("ProfiBus")]
        ProfiBus,
        [Description("Profinet")]
        Profinet,
        [Description("Sensor Network")]
        SensorNetwork,
        [Description("")]
        UnKnown
    }

}
