/*
 * Extension methods that turn port names and port physics values into display text, one-letter ids
 * and slot indices, and turn slot indices back into port names. Out-of-range input is reported
 * through the assertion helper, but its result is ignored, so each method still returns a fallback
 * value.
 */
using DraneZa;

namespace EcEniEngine.EniGenerator
{
    internal static class EcEniPortHelper
    {
        public static string GetShortName(this EcEniPort input)
        {
            // Any value not matched below, EPortA included, gives "A"; the backplane port is shown
            // as "MDP".
            DraneZa.Logger.InternalError.AssertArgument(
                (input >= EcEniPort.EPortA) && (input <= EcEniPort.EPortBackplane),
                "GetShortName: Unknown port name!");
            switch (input)
            {
                case EcEniPort.EPortB:
                    return "B";
                case EcEniPort.EPortC:
                    return "C";
                case EcEniPort.EPortD:
                    return "D";
                case EcEniPort.EPortBackplane:
                    return "MDP";
            }
            return "A";
        }

        public static string GetName(this EcEniPort input)
        {
            // For example EPortC gives "PORT C".
            return "PORT " + input.GetShortName();
        }

        public static string GetName(this EcEniPortPhysics input)
        {
            // EUnused and any unmatched value both give "Unused".
            DraneZa.Logger.InternalError.AssertArgument((input >= EcEniPortPhysics.EUnused) && (input <= EcEniPortPhysics.EHotConnect),
                                                            "GetName: Unknown port physics!");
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
                default:
                    return "Unused";
            }
        }

        public static char GetId(this EcEniPortPhysics input)
        {
            // Backplane, unused and unmatched physics give a space, which BuildPhysicsString trims
            // from the end.
            DraneZa.Logger.InternalError.AssertArgument((input >= EcEniPortPhysics.EUnused) && (input <= EcEniPortPhysics.EHotConnect),
                "GetId: Unknown port physics!");
            switch (input)
            {
                case EcEniPortPhysics.EEbus:
                    return 'K';
                case EcEniPortPhysics.EEthernet:
                    return 'Y';
                case EcEniPortPhysics.EHotConnect:
                    return 'H';
            }
            return ' ';
        }

        public static EcEniPortIdx ToIdx(this EcEniPort name)
        {
            DraneZa.Logger.InternalError.AssertArgument(((name >= EcEniPort.EPortB) && (name <= EcEniPort.EPortD)),
                "ToIdx: Unknown port index!");

            // Every value other than B and C, including ones that failed the assertion, maps to
            // the port-D index.
            switch (name)
            {
                case EcEniPort.EPortB:
                    return EcEniPortIdx.EPortBIdx;
                case EcEniPort.EPortC:
                    return EcEniPortIdx.EPortCIdx;
            }
            return EcEniPortIdx.EPortDIdx;
        }

        public static EcEniPort ToName(this EcEniPortIdx idx)
        {
            // Reverses ToIdx for the three slot indices; any other value, such as -1, gives
            // EPortUndef.
            switch (idx)
            {
                case EcEniPortIdx.EPortBIdx:
                    return EcEniPort.EPortB;
                case EcEniPortIdx.EPortCIdx:
                    return EcEniPort.EPortC;
                case EcEniPortIdx.EPortDIdx:
                    return EcEniPort.EPortD;
            }
            return EcEniPort.EPortUndef;
        }
    }
}
