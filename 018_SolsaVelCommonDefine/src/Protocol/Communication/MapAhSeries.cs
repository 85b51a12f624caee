/*
 * Static lookups for AH-series hardware: which module ids allow the redundant mode, which rack ids
 * count as redundant racks, which CPU code ranges form each model family, and how many slots a
 * rack id has. Every test compares against fixed values, so a new model needs its code added here.
 */
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;

namespace SolsaVel.Define.Protocol.Communication
{
    public static class MapAhSeries
    {
        /// <summary>
        /// Matches the id exactly against the primary keywords of four ModuleMachineCode values;
        /// any other id, null included, gives false.
        /// </summary>
        public static bool IsModuleIdSupportRundantdantMode(string moduleId)
        {
            string ah10EN = ModuleMachineCode.AH10EN.GetPrimaryKeyword();
            string ah15EN = ModuleMachineCode.AH15EN.GetPrimaryKeyword();
            string ah10SCM = ModuleMachineCode.AH10SCM.GetPrimaryKeyword();
            string ah15SCM = ModuleMachineCode.AH15SCM.GetPrimaryKeyword();

            if (moduleId == ah10EN || moduleId == ah15EN || moduleId == ah10SCM || moduleId == ah15SCM)
                return true;

            return false;
        }

        /// <summary>
        /// Main racks 5, 6 and 7 count as redundant, expansion racks only 5 and 6.
        /// </summary>
        public static bool IsRundantRack(bool isMainRack, int rackId)
        {
            if (isMainRack)
            {
                if (rackId == 5 || rackId == 6 || rackId == 7)
                    return true;
                return false;
            }
            else
            {
                if ((rackId == 5 || rackId == 6))
                    return true;
                return false;
            }
        }

        public static bool IsAhEmc(ushort code)
        {
            if (code == 0x60C3 || code == 0x60C4 || code == 0x60C5)
                return true;
            return false;
        }

        /// <summary>
        /// An inclusive range of eight codes, so it covers both the odd EN codes and the even ones.
        /// </summary>
        public static bool IsAh5x0(ushort code)
        {
            if (code >= 0xE000 && code <= 0xE007)
                return true;
            return false;
        }

        /// <summary>
        /// AHCPU530/520/510/500-EN: the odd codes 0xE001 to 0xE007.
        /// </summary>
        public static bool IsAh5x0EN(ushort code)
        {
            return code == 0xE001 || code == 0xE003 || code == 0xE005 || code == 0xE007;
        }

        /// <summary>
        /// The AHCPU5x1 family, 0xE008 to 0xE011: 501/511/521/531 in RS2, EN and DNP3 models and
        /// AHCPU560-EN2, as the network model derives them all from the 5x1 CPU.
        /// </summary>
        public static bool IsAh5x1(ushort code)
        {
            return code >= 0xE008 && code <= 0xE011;
        }

        /// <summary>
        /// AHCPU501/511/521/531-EN: 0xE00A to 0xE00D.
        /// </summary>
        public static bool IsAh5x1EN(ushort code)
        {
            return code >= 0xE00A && code <= 0xE00D;
        }

        // Members that the AH device view (005) names. The 5x1 codes left by EN and 560 are this tree's own split:
        // 0xE011 is the AHCPU521 DNP3 model, the others the RS2 models.
        public static bool IsAh5x1RS2(ushort code)
        {
            // Worked: 0xE009 lies in 0xE008 to 0xE011, falls outside 0xE00A to 0xE00D, and is
            // neither 0xE00E nor 0xE011, so it counts as RS2. The codes that pass are 0xE008,
            // 0xE009, 0xE00F and 0xE010.
            return IsAh5x1(code) && !IsAh5x1EN(code) && !IsAh560(code) && !IAh521dnp(code);
        }

        public static bool IAh521dnp(ushort code)
        {
            return code == 0xE011;
        }

        public static bool IsAh560(ushort code)
        {
            return code == 0xE00E;
        }

        /// <summary>
        /// Returns the slot count for a rack id, or 0 for any id not in the tables. Non-EMC main
        /// racks take ids 0 to 3 and 5 to 7, and expansion racks only 1, 2, 5 and 6. For EMC the
        /// main-rack flag is ignored, and ids 3 to 6 give 0, 3, 5 and 7.
        /// </summary>
        public static int GetSlotNumber(bool isAhEmc, bool isMainRack, int rackId)
        {
            if (!isAhEmc)
            {
                if (isMainRack)
                {
                    switch (rackId)
                    {
                        case 0: return 12;
                        case 1: return 8;
                        case 2: return 6;
                        case 3: return 4;
                        case 5: return 8;
                        case 6: return 6;
                        case 7: return 4;
                        default: return 0;
                    }
                }
                else
                {
                    switch (rackId)
                    {
                        case 1: return 8;
                        case 2: return 6;
                        case 5: return 8;
                        case 6: return 6;
                        default: return 0;
                    }
                }
            }
            else
            {
                switch (rackId)
                {
                    case 3: return 0;
                    case 4: return 3;
                    case 5: return 5;
                    case 6: return 7;
                    default: return 0;
                }
            }
        }
    }
}
