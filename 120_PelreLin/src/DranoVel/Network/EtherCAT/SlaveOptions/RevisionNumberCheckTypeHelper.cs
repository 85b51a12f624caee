/*
 * Extension method that maps each RevisionNumberCheckType value to a fixed upper-case text name,
 * and returns "UNDEF" for any other value.
 */
using System;

namespace PelreLin.DranoVel.Network.EtherCAT.SlaveOptions
{
    public static class RevisionNumberCheckTypeHelper
    {
        public static String GetName(this RevisionNumberCheckType input)
        {
            switch (input)
            {
                case RevisionNumberCheckType.ENone:
                    return "NONE";

                case RevisionNumberCheckType.EEq:
                    return "EQ";

                case RevisionNumberCheckType.ELwEq:
                    return "LW_EQ";

                case RevisionNumberCheckType.EHwEq:
                    return "HW_EQ";

                case RevisionNumberCheckType.EEqOrG:
                    return "EQ_OR_G";

                case RevisionNumberCheckType.ELwEqHwEqOrG:
                    return "LW_EQ_HW_EQ_OR_G";

                case RevisionNumberCheckType.EHwEqLwEqOrG:
                    return "HW_EQ_LW_EQ_OR_G";

                // Reached for any value outside the seven named cases, such as an integer cast to
                // the enum, so no exception is thrown.
                default:
                    return "UNDEF";
            }
        }
    }
}
