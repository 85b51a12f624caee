/*
 * Supplies fieldbus defaults: maximum remote rack counts, series names with lower EtherNet/IP
 * limits, and a lookup of the default remote I/O part number for a fieldbus.
 */
using System.Windows;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using ProductLatest = PelreLin.DranoVel.ProjectFile.Latest;

namespace PelreLin.DranoVel.Configuration.CommonModel.EnumData
{
    public class FieldbusInfo
    {
        /// <summary>
        /// All three constants hold the same part number, so CANopen, EtherNetIP and EtherCAT each
        /// return AS00SCM-A.
        /// </summary>
        private const string _CANopen_NIO_PART_NUM = "AS00SCM-A";
        private const string _EtherNetIP_NIO_PART_NUM = "AS00SCM-A";
        private const string _EtherCAT_NIO_PART_NUM = "AS00SCM-A";

        // Reserve for adjustable
        public const int DEFAULT_MAX_REMOTE_RACK_AMOUNT = 15;
        public const int DEFAULT_MAX_REMOTE_RACK_AMOUNT_EIP = 15;
        public const int DEFAULT_MAX_REMOTE_RACK_AMOUNT_CAN = 15;

        /// <summary>
        /// The AS200 and AS100 EtherNet/IP limits are 8, below the default of 15.
        /// </summary>
        public const int DEFAULT_AS200_EIP_MAX_REMOTE_RACK_AMOUNT = 8;
        public const string DDF_PLC_AS200_ProductSeries = "AS200";
        public const int DEFAULT_AS100_EIP_MAX_REMOTE_RACK_AMOUNT = 8;
        public const string DDF_PLC_AS100_ProductSeries = "AS100";

        /// <summary>
        /// Get default RTU module name
        /// </summary>
        /// <param name="fieldbus"></param>
        /// <returns></returns>
        public static string GetDefaultRTUModuleNameByFieldbus(ProductLatest.FieldbusType fieldbus)
        {
            // Any other fieldbus is logged and returns this empty string, so callers must handle
            // an empty part number.
            string nioPartNum = "";

            switch (fieldbus)
            {
                case ProductLatest.FieldbusType.CANopen:
                    nioPartNum = _CANopen_NIO_PART_NUM;
                    break;
                case ProductLatest.FieldbusType.EtherNetIP:
                    nioPartNum = _EtherNetIP_NIO_PART_NUM;
                    break;
                case ProductLatest.FieldbusType.EtherCAT:
                    nioPartNum = _EtherCAT_NIO_PART_NUM;
                    break;
                default:
                    HWMsg.WriteToLog("THe fieldbus don't have default RTU module :" + fieldbus.ToString(), null);
                    break;
            }
            return nioPartNum;
        }
    }
}
