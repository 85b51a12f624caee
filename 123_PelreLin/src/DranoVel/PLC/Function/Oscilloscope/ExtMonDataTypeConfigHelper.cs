/*
 * Builds the per-type byte-length table that the extended-monitor scope protocol uses for a
 * device. It picks one of two fixed profiles by asking the PLC communication object which family
 * the device type belongs to. AH devices get one profile, DVP and AS500 devices share the other,
 * and a type in neither throws.
 */
using PelreLin.DranoVel.Communication.ScopeProtocol.ExtendedMonitor;
using PelreLin.DranoVel.Plc.Function.Communication;
using System;

namespace PelreLin.DranoVel.Plc.Function.Oscilloscope
{
    /// <summary>
    /// 產生 Device 的資料型態長度參數
    /// </summary>
    public static class ExtMonDataTypeConfigHelper
    {
        /// <summary>
        /// 以裝置類型產生 DIAScope 資料型態長度設定
        /// </summary>
        /// <param name="plcCommunication">PLC 通訊物件</param>
        /// <param name="deviceType">裝置類型</param>
        /// <returns>資料型態長度設定</returns>
        public static ExtMonDataTypeConfig Create(IPlcCommunication plcCommunication, EmbuDeviceIdType deviceType)
        {
            //以 Device 判別資料型態
            var config = new ExtMonDataTypeConfig();
            // All three family checks run before any branch. If more than one of them is true, the
            // AH profile wins because it is tested first.
            var isAhDevice = plcCommunication.IsAhDevice(deviceType);
            var isDvpDevice = plcCommunication.IsDvpDevice(deviceType);
            var isAS500Device = plcCommunication.IsAs500Device(deviceType);
            //如果是 AH, 則以 AH 參數設定
            if (isAhDevice)
            {
                // In the AH profile BOOL takes 2 bytes. SINT, USINT, BYTE and the time and date
                // types are set to length 0 for this family.
                config.BOOL_Length = 2;

                config.SINT_Length = 0;
                config.INT_Length = 2;
                config.DINT_Length = 4;
                config.LINT_Length = 8;

                config.USINT_Length = 0;
                config.UINT_Length = 2;
                config.UDINT_Length = 4;
                config.ULINT_Length = 8;

                config.REAL_Length = 4;
                config.LREAL_Length = 8;

                config.BYTE_Length = 0;
                config.WORD_Length = 2;
                config.DWORD_Length = 4;
                config.LWORD_Length = 8;

                config.TIME_Length = 0;
                config.TOD_Length = 0;
                config.DATE_Length = 0;
                config.DT_Length = 0;
            }
            else if (isDvpDevice || isAS500Device)
            {
                // In the shared DVP and AS500 profile, BOOL and the 8-bit types take 1 byte each.
                // The time and date types get real lengths: TIME and DT take 8 bytes, TOD and DATE
                // take 4.
                config.BOOL_Length = 1;

                config.SINT_Length = 1;
                config.INT_Length = 2;
                config.DINT_Length = 4;
                config.LINT_Length = 8;

                config.USINT_Length = 1;
                config.UINT_Length = 2;
                config.UDINT_Length = 4;
                config.ULINT_Length = 8;

                config.REAL_Length = 4;
                config.LREAL_Length = 8;

                config.BYTE_Length = 1;
                config.WORD_Length = 2;
                config.DWORD_Length = 4;
                config.LWORD_Length = 8;

                config.TIME_Length = 8;
                config.TOD_Length = 4;
                config.DATE_Length = 4;
                config.DT_Length = 8;
            }
            else
            {
                // Reached for any device type that none of the three family checks accepts, so
                // callers must pass a type from a supported family.
                throw new NotImplementedException();
            }

            return config;
        }
    }

}
