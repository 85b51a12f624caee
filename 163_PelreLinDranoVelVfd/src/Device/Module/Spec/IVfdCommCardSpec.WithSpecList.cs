using PelreLin.DranoVel.Communication.Setup.ModbusEthernet;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Vfd.Device.Module.Spec
{
  /// <summary>
  /// EthernetSpecByPortName returns whether a spec for that port exists and gives it back through
  /// its out parameter.
  /// </summary>
  public interface IVfdCommCardSpec
  {
    bool HasEthernetPort { get; }
    IModbusEthernetSpec DefaultEthernetSpec { get; }
    List<IModbusEthernetSpec> EthernetSpecs { get; }
    bool EthernetSpecByPortName(string portName, out IModbusEthernetSpec spec);
  }
}
