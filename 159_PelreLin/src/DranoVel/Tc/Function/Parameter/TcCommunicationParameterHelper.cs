/*
 * Turns small integer codes into serial-link settings (baud rate, parity, stop bits, data bits and
 * Modbus framing mode) and hands back a Modbus serial setup object. Each conversion method is a
 * self-contained switch that picks a fixed result for each known code and a fallback for any
 * other. None of the conversion methods reads the resource kept by the constructor, so they can be
 * called in any order.
 */
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.Communication.Setup.Modbus;
using PelreLin.DranoVel.ProjectFile.Latest;
using System.IO.Ports;

namespace PelreLin.DranoVel.Tc.Function.Parameter
{
    public class TcCommunicationParameterHelper
    {

        public const int COMM_ADDRESS_STATION_PARAM = 4209;
        public const int COMM_ADDRESS_FORMAT_PARAM = 4210;
        public const int COMM_ADDRESS_BAUDRATE_PARAM = 4211;
        public const int COMM_ADDRESS_DATABITS_PARAM = 4212;
        public const int COMM_ADDRESS_PARITY_PARAM = 4213;
        public const int COMM_ADDRESS_STOPBITS_PARAM = 4214;

        private ITcParameterSettingResource resource;

        /// <summary>
        /// Keeps the given resource reference as passed, with no null check.
        /// </summary>
        public TcCommunicationParameterHelper(ITcParameterSettingResource tcResource)
        {
            resource = tcResource;
        }

        /// <summary>
        /// 傳輸速度
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int Baudrate(short value)
        {
            // Starting at 0 means any code outside 0 to 4, such as 5 or -1, returns 0 rather than
            // a real rate.
            int Brate = 0;
            // Each code step doubles the rate: code 2 gives 9600 and code 3 gives 19200.
            switch(value)
            {
                case 0:
                    Brate = 2400;
                    break;
                case 1:
                    Brate = 4800;
                    break;
                case 2:
                    Brate = 9600;
                    break;
                case 3:
                    Brate = 19200;
                    break;
                case 4:
                    Brate = 38400;
                    break;
            }
            return Brate;
        }

        /// <summary>
        /// 同位元
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public Parity ParityBit(int value)
        {
            // Code 0 and every unknown code, such as 7, both give None, so the result alone can't
            // show whether the code was valid.
            Parity bit = Parity.None;
            switch (value)
            {
                case 0: { bit = Parity.None; break; }
                case 1: { bit = Parity.Even; break; }
                case 2: { bit = Parity.Odd; break; }
                default: { bit = Parity.None; break;}
            }
            return bit;
        }

        /// <summary>
        /// 停止位
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public StopBits StopBit(int value)
        {
            // Code 0 means two stop bits and code 1 means one, and any other code also falls back
            // to two.
            StopBits stopBit = StopBits.Two;
            switch (value)
            {
                case 0: { stopBit = StopBits.Two; break; }
                case 1: { stopBit = StopBits.One; break; }
                default: { stopBit = StopBits.Two; break; }
            }
            return stopBit;
        }

        /// <summary>
        /// 資料位元
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int DataBits(int value)
        {
            // Code 0 gives 8 bits, code 1 gives 7, and every other code gives 8.
            int databit = 8;
            switch (value)
            {
                case 0: { databit = 8; break; }
                case 1: { databit = 7; break; }
                default: { databit = 8; break; }
            }
            return databit;
        }

        /// <summary>
        /// Mode
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public ProtocolType ProtocolType(int value)
        {
            // The enum is named in full because, inside this class, the bare name ProtocolType
            // resolves to this method rather than to the enum.
            ProtocolType mode = PelreLin.DranoVel.ProjectFile.Latest.ProtocolType.Modbus_RTU;
            switch (value)
            {
                case 0: { mode = PelreLin.DranoVel.ProjectFile.Latest.ProtocolType.Modbus_RTU; break; }
                case 1: { mode = PelreLin.DranoVel.ProjectFile.Latest.ProtocolType.Modbus_ASCII; break; }
                default: { mode = PelreLin.DranoVel.ProjectFile.Latest.ProtocolType.Modbus_RTU; break; }
            }
            return mode;
        }

        /// <summary>
        /// A null input yields a new default setup; otherwise the result is whatever the given
        /// setup's Clone returns.
        /// </summary>
        public ModbusSerialPortSetupData SerialPortConfiguration(ModbusSerialPortSetupData currentSetupData)
        {
            if (currentSetupData == null)
            {
                return new ModbusSerialPortSetupData();
            }

            return currentSetupData.Clone();
        }
    }
}
