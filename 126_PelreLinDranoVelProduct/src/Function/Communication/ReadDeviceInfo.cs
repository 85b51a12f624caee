/*
 * Reads identity data from a device over the Modbus connection of a given setup: the product
 * serial number and a port location record. Each query first asks with the extra-information code
 * and, if that fails, repeats with the normal-information code. The port location text is then
 * split into three numbers by DecodeReadPortID. Results come back through out parameters, with a
 * bool reporting success.
 */
using System.Collections.Generic;
using PelreLin.DranoVel.Communication.Protocol;
using PelreLin.DranoVel.Product.Function.Communication.Data;
using static PelreLin.DranoVel.Communication.Protocol.QipLib;
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.Product.DDF;
namespace PelreLin.DranoVel.Product.Function.Communication
{
    public class ReadDeviceInfo
    {
        private IModbusSetup Setup;

        public ReadDeviceInfo(IModbusSetup setup)
        {
            Setup = setup;
        }

        public bool GetSerialNumber(out string serialNumber)
        {
            serialNumber = string.Empty;
            // ModbusComm is read fresh on every call, so the current connection is used; with no
            // connection the method fails without contacting the device.
            var modbusComm = Setup.ModbusComm;
            if (modbusComm == null)
            {
                return false;
            }

            Dictionary<string, string> list;
            byte ecCode;
            if (modbusComm.TryDeviceIdentify(DeviceIdCode.ReadExtraInformation, ObjectIdCode.ProductSerialNumber, out list, out ecCode))
            {
                // The reply is keyed by the object id's integer value written as a decimal string.
                serialNumber = list[((int)ObjectIdCode.ProductSerialNumber).ToString()];
                return true;
            }
            else if (modbusComm.TryDeviceIdentify(DeviceIdCode.ReadNormalInformation, ObjectIdCode.ProductSerialNumber, out list, out ecCode))
            {
                serialNumber = list[((int)ObjectIdCode.ProductSerialNumber).ToString()];
                return true;
            }

            return false;
        }

        public bool GetPortID(out PorInformation porInformation)
        {
            porInformation = null;
            var modbusComm = Setup.ModbusComm;
            if (modbusComm == null)
            {
                return false;
            }

            Dictionary<string, string> list;
            byte ecCode;
            if (modbusComm.TryDeviceIdentify(DeviceIdCode.ReadExtraInformation, ObjectIdCode.PortLocationInformation, out list, out ecCode))
            {
                return DecodeReadPortID(list[((int)ObjectIdCode.PortLocationInformation).ToString()], out porInformation);
            }
            else if (modbusComm.TryDeviceIdentify(DeviceIdCode.ReadNormalInformation, ObjectIdCode.PortLocationInformation, out list, out ecCode))
            {
                return DecodeReadPortID(list[((int)ObjectIdCode.PortLocationInformation).ToString()], out porInformation);
            }

            return false;
        }


        private bool DecodeReadPortID(string entirePortInfo,out PorInformation porInformation)
        {
            porInformation = null;
            // Expects at least six characters holding three two-digit decimal fields: port, base
            // address and real address. Any characters after the sixth are ignored. For "010203"
            // this yields 1, 2 and 3; a field such as "0A" fails to parse, so the decode returns
            // false with porInformation left null.
            if (entirePortInfo.Length<6)
            {
                return false;
            }
            uint port = 0;
            uint baseAddress = 0;
            uint realAddress = 0;
            if (!uint.TryParse(entirePortInfo.Substring(0, 2), out port) ||
                !uint.TryParse(entirePortInfo.Substring(2, 2), out baseAddress) ||
                !uint.TryParse(entirePortInfo.Substring(4, 2), out realAddress)) 
            {
                return false;
            }
            porInformation = new PorInformation(
                port, baseAddress, realAddress
                );
            return true;
        }
    }
}
