/*
 * Carries one named received Modbus value as strings in decimal, hexadecimal, binary and ASCII
 * forms, with no conversion logic of its own.
 */
using PelreLin.DranoVel.Vfd.Function.Communication.CommunicationTestTool;

namespace PelreLin.DranoVel.Vfd.Function.Communication.CommunicationTestTool
{
    public class ModbusReciveData
    {
        public string Name { get; set; }
        public string DecValue { get; set; }
        public string HexValue { get; set; }
        public string BinValue { get; set; }
        public string ASCII { get; set; }
    }

}
