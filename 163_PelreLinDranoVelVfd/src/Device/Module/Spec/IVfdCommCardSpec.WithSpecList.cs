using PelreLin.DranoVel.Communication.Setup.ModbusEthernet;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Vfd.Device.Module.Spec
{
  /// <summary>
  /// EthernetSpecByPortName returns whether a spec for that port exists; spec is passed in, not
  /// returned.
  /// </summary>
  public interface IVfdCommCardSpec
  {
    bool HasEthernetPort { get; }
    IModbusEthernetSpec DefaultEthernetSpec { get; }
    List<IModbusEthernetSpec> EthernetSpecs { get; }
    bool EthernetSpecByPortName(string portName, IModbusEthernetSpec spec);
  }
}
