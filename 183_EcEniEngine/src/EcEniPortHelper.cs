/*
 * Extension methods turn port enums into display text and single-character ids, and convert
 * between port names and out-port indices. EcEniPortInfo builds its physics string from GetId and
 * reads it back in Parse(string), so those characters must stay in step. ToIdx and ToName back its
 * ToOutIdx and ToOutName conversions.
 */
namespace EcEniEngine
{
  using System;
  using System.Linq;
  using DraneZa;

  internal static class EcEniPortHelper
  {
    public static string GetShortName(this EcEniPort input)
    {
      // The check's result is not used, so the switch below still runs for an out-of-range value.
      Logger.InternalError.AssertArgument(((int)input >= 10) && ((int)input <= 187), "GetShortName: Unknown port name!");

      switch (input)
      {
        case EcEniPort.EPortB:
          return "B";
        case EcEniPort.EPortC:
          return "C";
        case EcEniPort.EPortD:
          return "D";
        case EcEniPort.EPortBackplane:
          // The backplane port is shown as "MDP"; port A and any unmatched value fall through to
          // "A".
          return "MDP";

        case EcEniPort.EPortA:
        default:
          return "A";
      }
    } // GetShortName

    public static string GetName(this EcEniPort input)
    {
      // For example, EPortC gives "PORT C".
      return "PORT " + input.GetShortName();
    }

    public static string  GetName(this EcEniPortPhysics input)
    {
      // Validate
      Logger.InternalError.AssertArgument(((int)input >= 0) && ((int)input <= 4), "GetName: Unknown port physics!");

      switch (input)
      {
        case EcEniPortPhysics.EEbus:
          return "EBus";
        case EcEniPortPhysics.EEthernet:
          return "Ethernet";
        case EcEniPortPhysics.EBackplane:
          return "Backplane";
        case EcEniPortPhysics.EHotConnect:
          return "Fast Hot Connect";
        case EcEniPortPhysics.EInvalid:
        default:
          return "Unused";
      }
    }

    public static char GetId(this EcEniPortPhysics input)
    {
      // Validate
      Logger.InternalError.AssertArgument(((int)input >= 0) && ((int)input <= 4), "GetId: Unknown port physics!");

      switch (input)
      {
        // Parse(string) maps 'K', 'Y' and 'H' back to these values; the space used for backplane
        // and invalid leaves that entry at the enum's default value.
        case EcEniPortPhysics.EEbus:
          return 'K';
        case EcEniPortPhysics.EEthernet:
          return 'Y';
        case EcEniPortPhysics.EHotConnect:
          return 'H';
        case EcEniPortPhysics.EBackplane:
        case EcEniPortPhysics.EInvalid:
        default:
          return ' ';
      }
    }

    public static EcEniPortIdx ToIdx(this EcEniPort name)
    {
      // Validate
      Logger.InternalError.AssertArgument(((int)name >= 11) && ((int)name <= 13), "ToIdx: Unknown port index!");

      switch (name)
      {
        case EcEniPort.EPortB:
          return EcEniPortIdx.EPortBIdx; // Enhancement: Maybe better fit mapping from PortName -> ... with Array
        case EcEniPort.EPortC:
          return EcEniPortIdx.EPortCIdx;
        // Every name other than B or C, including port A, maps to the D index.
        default:
          return EcEniPortIdx.EPortDIdx;
      }
    }

    public static EcEniPort ToName(this EcEniPortIdx idx)
    {
      // Reverses ToIdx for the three out-port indices; any other index gives EPortUndef.
      switch (idx)
      {
        case EcEniPortIdx.EPortBIdx:
          return EcEniPort.EPortB; // Enhancement: Maybe better fit mapping from PortName -> ... with Array
        case EcEniPortIdx.EPortCIdx:
          return EcEniPort.EPortC;
        case EcEniPortIdx.EPortDIdx:
          return EcEniPort.EPortD;
        default:
        case EcEniPortIdx.EPortInvalidIdx: // [2017-02-20] <RQ.02.01.35>
          return EcEniPort.EPortUndef;
      }
    }
  } // EcEniPortHelper
} // EcEniEngine
