/*
 * Turns a slave device choice into a numeric remote device type code. GetRemoteDeviceTypeCode
 * picks a route. With a slave device, the device's RemoteDeviceTypeCode maps to a small index when
 * the data is ModbusTcpData_V2, and to a fixed 64-bit constant otherwise. Without one, the code is
 * built from the product class and product code. The two lookup tables list the same 19 enum
 * values in the same order, so each V2 index is that value's position in the 64-bit table, and
 * both throw NotImplementedException for any other value.
 */
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.ProjectFile.Latest;
using System;
using PelreLin.DranoVel.Configuration.DataExchangeTable;
using PelreLin.DranoVel.Configuration.DataExchangeTable.Modbus;

namespace PelreLin.DIAStudio.Configuration.DataExchangeTable.Modbus
{
    public static class RemoteDeviceTypeConverter
    {
        public static UInt64 GetRemoteDeviceTypeCode(CommonData commonData, ProductClassCode productClass, String productCode, ISlaveDevice slaveDevice)
        {
            UInt64 remoteDeviceTypeCode;
            // A null slaveDevice sends control to the product-based branch, where productCode must
            // not be null, since calling Replace on null throws NullReferenceException.
            if (slaveDevice != null)
            {
                // A null commonData fails the is test and gets the 64-bit code.
                if (commonData is ModbusTcpData_V2)
                {
                    remoteDeviceTypeCode = GetRemoteDeviceTypeCodeByType_V2(slaveDevice.RemoteDeviceTypeCode);
                }
                else
                {
                    remoteDeviceTypeCode = GetRemoteDeviceTypeCodeByType(slaveDevice.RemoteDeviceTypeCode);
                }
            }
            else
            {
                // Every "0x" occurrence is removed before the digits are appended.
                String productCodeForString = productCode.Replace("0x", "");
                // The class is printed as at least four decimal digits that are then read as hex.
                // Class 10 with product code "0x0001" gives "0x00100001", which parses to
                // 0x100001, or 1048577.
                String productClassForString = ((Int32)productClass).ToString("D4");
                // Convert.ToUInt64 with base 16 accepts the 0x prefix. A non-hex character throws
                // FormatException, and more than 16 digits throws OverflowException.
                remoteDeviceTypeCode = Convert.ToUInt64("0x" + productClassForString + productCodeForString, 16);
            }

            return remoteDeviceTypeCode;
        }

        /// <summary>
        /// Unlisted enum values throw NotImplementedException rather than falling back to
        /// UNKNOWN_DEVICE's code.
        /// </summary>
        public static UInt64 GetRemoteDeviceTypeCodeByType(RemoteDevTypeCode remoteDev)
        {
            switch (remoteDev)
            {
                case RemoteDevTypeCode.UNKNOWN_DEVICE:
                    return 0xFFFF88880000FF00;

                case RemoteDevTypeCode.DVP_ES2_EX2_SA2_SX2:
                    return 0x0A10000100000100;

                case RemoteDevTypeCode.DVPESAS2SASEXEXXSeries:
                    return 0x1510000100000100;

                case RemoteDevTypeCode.DVPMC100Series:
                    return (0x0E10000100000100);

                case RemoteDevTypeCode.AH_SERIES:
                    return 0xEEEE000000000100;

                case RemoteDevTypeCode.AS100:
                    return 0x0100000200000100;

                case RemoteDevTypeCode.DVPPM2000MH10:
                    return 0x3000000100000001;

                case RemoteDevTypeCode.ASDAM:
                    return (0x0130000200000100);

                case RemoteDevTypeCode.RMCSeries:
                    return 0x07E0000000000100;

                case RemoteDevTypeCode.DRV_HMI_9AJ:
                    return 0x05E0000000000100;

                case RemoteDevTypeCode.TP04S:
                    return 0x03E0000000000100;

                case RemoteDevTypeCode.C2000:
                    return 0x01E0000000000100;

                case RemoteDevTypeCode.DVPMC50:
                    return 0x0AE0000000000100;

                case RemoteDevTypeCode.FLUID:
                    return 0x0BE0000000000100;

                case RemoteDevTypeCode.MH3G15:
                    return 0x0CE0000000000100;

                case RemoteDevTypeCode.DVPMH2:
                    return 0x0DE0000000000100;

                case RemoteDevTypeCode.Others:
                    return 0x0EE0000000000100;

                case RemoteDevTypeCode.MS500:
                    return (0xC360000000000100);

                case RemoteDevTypeCode.DVPDRVSeries:
                    return (0x351876515334FF00);

                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Returns a UInt16 that widens to UInt64 at the caller; the indices run from 0 to 18
        /// without gaps.
        /// </summary>
        private static UInt16 GetRemoteDeviceTypeCodeByType_V2(RemoteDevTypeCode remoteDev)
        {
            switch (remoteDev)
            {
                case RemoteDevTypeCode.UNKNOWN_DEVICE:
                    return 0;

                case RemoteDevTypeCode.DVP_ES2_EX2_SA2_SX2:
                    return 1;

                case RemoteDevTypeCode.DVPESAS2SASEXEXXSeries:
                    return 2;

                case RemoteDevTypeCode.DVPMC100Series:
                    return 3;

                case RemoteDevTypeCode.AH_SERIES:
                    return 4;

                case RemoteDevTypeCode.AS100:
                    return 5;

                case RemoteDevTypeCode.DVPPM2000MH10:
                    return 6;

                case RemoteDevTypeCode.ASDAM:
                    return 7;

                case RemoteDevTypeCode.RMCSeries:
                    return 8;

                case RemoteDevTypeCode.DRV_HMI_9AJ:
                    return 9;

                case RemoteDevTypeCode.TP04S:
                    return 10;

                case RemoteDevTypeCode.C2000:
                    return 11;

                case RemoteDevTypeCode.DVPMC50:
                    return 12;

                case RemoteDevTypeCode.FLUID:
                    return 13;

                case RemoteDevTypeCode.MH3G15:
                    return 14;

                case RemoteDevTypeCode.DVPMH2:
                    return 15;

                case RemoteDevTypeCode.Others:
                    return 16;

                case RemoteDevTypeCode.MS500:
                    return 17;

                case RemoteDevTypeCode.DVPDRVSeries:
                    return 18;

                default:
                    throw new NotImplementedException();
            }
        }
    }
}
