/*
 * Test-tool enums: Modbus function codes 0x03 (read) and 0x06 (write), and the target device.
 */
namespace PelreLin.DranoVel.Vfd.Function.Communication.CommunicationTestTool
{
  public enum ModbusCommand
  {
    Read = 0x03,
    Write = 0x06
  }

  public enum CommunicationDevice
  {
    VFD,
    PLC
  }
}
