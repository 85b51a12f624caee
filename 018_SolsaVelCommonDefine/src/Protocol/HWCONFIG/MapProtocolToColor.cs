/*
 * Colours are read from ColorDefine.GetFromSkin once, when the static constructor fills the
 * dictionary, and lookups only read that table afterwards. A protocol missing from the table
 * surfaces as an exception, which is caught and turned into Color.Empty.
 */
namespace SolsaVel.Define.Protocol.HWCONFIG {
  using SolsaVel.Define.Appearance;
  using SolsaVel.Define.Enum;
  using System;
  using System.Collections.Generic;
  using System.Drawing;

  /// <summary>
  /// Maps each fieldbus protocol to its display colour, with Color.Empty for Unknown or any protocol
  /// not listed.
  /// </summary>
  public static class MapProtocolToColor {
    /// <summary>
    /// Filled only by the static constructor and never changed afterwards.
    /// </summary>
    private static Dictionary<ProtocolType, Color> _mapProtocolToDefaultColor;

    static MapProtocolToColor() {
      _mapProtocolToDefaultColor
        = new Dictionary<ProtocolType, Color>() {
          [ProtocolType.Modbus] = ColorDefine.GetFromSkin.PROTOCOL_MODBUS,
          [ProtocolType.ModbusTCP] = ColorDefine.GetFromSkin.PROTOCOL_MODBUS_TCP,
          [ProtocolType.EtherNetIp] = ColorDefine.GetFromSkin.PROTOCOL_ETHERNETIP,
          [ProtocolType.DeviceNet] = ColorDefine.GetFromSkin.PROTOCOL_DEVICENET,
          [ProtocolType.EtherCAT] = ColorDefine.GetFromSkin.PROTOCOL_ETHERCAT,
          [ProtocolType.CANopen] = ColorDefine.GetFromSkin.PROTOCOL_CANOPEN,
          [ProtocolType.IO_Link] = ColorDefine.GetFromSkin.PROTOCOL_IOLINK,
        };
    }

    public static Color GetDefaultColorByProtocolType(ProtocolType protocolType) {
      if (protocolType == ProtocolType.Unknown)
        return Color.Empty;

      try {
        // The indexer throws KeyNotFoundException for a protocol missing from the table, and the
        // catch below maps that to Color.Empty.
        return _mapProtocolToDefaultColor[protocolType];
      }
      catch (Exception) {
        return Color.Empty;
      }
    }
  }
}
