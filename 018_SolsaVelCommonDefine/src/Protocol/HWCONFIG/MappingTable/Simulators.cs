/*
 * Classifies 16-bit CPU codes for simulators. One method checks whether a code is itself a defined
 * Simulator value, and the other maps groups of CPU codes to a simulator family. The two methods
 * share no state.
 */
namespace SolsaVel.Define.Protocol.HWCONFIG.MappingTable {
  using SolsaVel.Define.Enum;
  using System;

  public static class Simulators {
    public static bool IsSimulator(UInt16 cpuCode) {
      // 0xFFFF is rejected before the enum test, whatever the Simulator enum defines.
      if (0xFFFF == cpuCode)
        return false;

      return Enum.IsDefined(typeof(Simulator), (Int32)cpuCode);
    }

    public static Simulator GetCorrespondingSimulator(UInt16 cpuCode) {
      // For example, 0x3012 gives AS200 and 0xE00A gives AH5x1. Any code outside the listed cases,
      // 0x3006 included, falls through to Simulator.Empty.
      switch (cpuCode) {
        case 0x3000:
        case 0x3001:
        case 0x3002:
        case 0x3003:
        case 0x3004:
        case 0x3005:
          return Simulator.AS300;

        case 0x3010:
        case 0x3011:
        case 0x3012:
        case 0x3013:
        case 0x3014:
        case 0x3015:
          return Simulator.AS200;

        case 0x3100:
        case 0x3101:
        case 0x3110:
        case 0x3111:
          return Simulator.AS500;

        case 0xE000:
        case 0xE001:
        case 0xE002:
        case 0xE003:
        case 0xE004:
        case 0xE005:
        case 0xE006:
        case 0xE007:
          return Simulator.AH5x0;

        case 0xE008:
        case 0xE009:
        case 0xE00A:
        case 0xE00B:
        case 0xE00C:
        case 0xE00D:
        case 0xE00E:
        case 0xE00F:
        case 0xE010:
        case 0xE011:
          return Simulator.AH5x1;

        default:
          return Simulator.Empty;
      }
    }
  }
}
