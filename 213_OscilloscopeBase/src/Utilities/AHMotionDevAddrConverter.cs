/*
 * Supplies one controller family's address tables to DevAddrConverterBase, which does all the
 * parsing, lookup and formatting. Each override builds a new array of BeginAddrDevPair entries on
 * every call, and the base class walks these arrays in order, taking the first entry that fits. X,
 * Y, D, W, U and AR each have a plain word entry and a dotted bit entry sixteen times as long. M
 * and SM are bit-only, SR is word-only, and T, C and HC answer both as bits and as words. Blocks
 * that share a start address are told apart by register type, because the base searches dotted and
 * plain entries in separate passes.
 */
using System;

namespace OscilloscopeBase.Utilities
{
    public class AHMotionDevAddrConverter : DevAddrConverterBase
    {
        private const UInt32 X_BEGIN = 0x8000;// X0 : 0x8000-0x81ff
        private const UInt32 DotX_BEGIN = 0x6000;// X0.0: 0x6000-0x7fff
        private const UInt32 Y_BEGIN = 0xA000;// Y0 : 0xa000-0xa1ff
        /// <summary>
        /// Y and dotted Y share 0xA000: Y0 converts to 0xA000 as a ValueRegister and Y0.0 to 0xA000
        /// as a BoolRegister, so only the returned type separates them.
        /// </summary>
        private const UInt32 DotY_BEGIN = 0xA000;// Y0.0: 0xa000-0xbfff
        private const UInt32 D_BEGIN = 0x0;// D0
        /// <summary>
        /// D32768 and above live in a separate block; its entry sets WordBeginIdx to 32768 so that
        /// 0x20008000 reads as D32768.
        /// </summary>
        private const UInt32 D_EXT_BEGIN = 0x20008000;// D32768
        private const UInt32 DotD_BEGIN = 0x10000000;// D0.0
        private const UInt32 W_BEGIN = 0x60000000;// W0
        private const UInt32 DotW_BEGIN = 0x50000000;// W0.0
        private const UInt32 U_BEGIN = 0x80000000;// U0
        private const UInt32 DotU_BEGIN = 0x70000000;// U0.0
        /// <summary>
        /// M and D both start at 0 without clashing, because M is searched only in the bit pass and
        /// plain D only in the word pass.
        /// </summary>
        private const UInt32 M_BEGIN = 0x0;// M0: 0x0-0x1fff
        private const UInt32 SM_BEGIN = 0x4000;// SM0: 0x4000-0x47ff
        private const UInt32 SR_BEGIN = 0xC000;// S0: 0xc000-0xc7ff
        private const UInt32 T_BEGIN = 0xe000;// T0: 0xe000-0xe7ff
        private const UInt32 C_BEGIN = 0xf000;// C0: 0xf000-0xf7ff
        private const UInt32 HC_BEGIN = 0xFC00; //HC0: 0xfc00-0xfc3f
        private const UInt32 AR_BEGIN = 0x91000000; // AR0
        /// <summary>
        /// AR and dotted AR share one start address, in the same way as Y, and are likewise
        /// separated by register type.
        /// </summary>
        private const UInt32 DotAR_BEGIN = 0x91000000;// AR0.0

        /// <summary>
        /// Example: address 0x4005 lies past M's end at 0x2000 and inside SM's block [0x4000,
        /// 0x4800), so it reads as SM5, and the name SM5 converts back to 0x4000 + 5.
        /// </summary>
        protected override BeginAddrDevPair[] GetBoolBeginAddrDevDef()
        {
            return new BeginAddrDevPair[] {
                new BeginAddrDevPair{
                    BeginAddr = M_BEGIN,
                    DeviceName = REGISTER_M,
                    Length = 8192, // M0 ~ M8191
                    RegisterType = BeginAddrDevPair.TypesOfRegister.BoolRegister
                },
                new BeginAddrDevPair{
                    BeginAddr = SM_BEGIN,
                    DeviceName = REGISTER_SM,
                    Length = 2048, // SM0 ~ SM2047
                    RegisterType = BeginAddrDevPair.TypesOfRegister.BoolRegister
                },
            };
        }

        /// <summary>
        /// Dotted entries map n.b to base + 16n + b. X12.3 is therefore 0x6000 + 195 = 0x60C3,
        /// while plain X12 is 0x8000 + 12 = 0x800C.
        /// </summary>
        protected override BeginAddrDevPair[] GetValueCanDotBeginAddrDevDef()
        {
            // D40000 fails the first D block (40000 is not below 32768) and fits the second: 40000
            // − 32768 = 7232, so it converts to 0x20008000 + 7232 = 0x20009C40. The single dotted
            // D block covers both ranges with no word offset, so D40000.1 converts to 0x10000000 +
            // 640001.
            return new BeginAddrDevPair[] {
                new BeginAddrDevPair{
                    // Order matters only among entries with the same name. For D10.3 the plain D
                    // blocks are skipped because a bit number is present, and the dotted D block
                    // supplies the address.
                    BeginAddr = X_BEGIN,
                    DeviceName = REGISTER_X,
                    Length = 512, // X0 ~ X511
                    RegisterType = BeginAddrDevPair.TypesOfRegister.ValueRegister
                },
                new BeginAddrDevPair{
                    BeginAddr = DotX_BEGIN,
                    DeviceName = REGISTER_X,
                    IsWithDot = true,
                    Length = 8192, // X0.0 ~ X511.15
                    RegisterType = BeginAddrDevPair.TypesOfRegister.BoolRegister
                },
                new BeginAddrDevPair{
                    BeginAddr = Y_BEGIN,
                    DeviceName = REGISTER_Y,
                    Length = 512,// Y0 ~ Y511
                    RegisterType = BeginAddrDevPair.TypesOfRegister.ValueRegister
                },
                new BeginAddrDevPair{
                    BeginAddr = DotY_BEGIN,
                    DeviceName = REGISTER_Y,
                    IsWithDot = true,
                    Length = 8192, // Y0.0 ~ Y511.15
                    RegisterType = BeginAddrDevPair.TypesOfRegister.BoolRegister
                },
                new BeginAddrDevPair{
                    BeginAddr = D_BEGIN,
                    DeviceName = REGISTER_D,
                    Length = 32768, // D0 ~ D32767
                    RegisterType = BeginAddrDevPair.TypesOfRegister.ValueRegister
                },
                 new BeginAddrDevPair{
                    BeginAddr = D_EXT_BEGIN,
                    DeviceName = REGISTER_D,
                    Length = 32768, // D32768 ~ D65535
                    RegisterType = BeginAddrDevPair.TypesOfRegister.ValueRegister,
                    WordBeginIdx = 32768
                },
                new BeginAddrDevPair{
                    BeginAddr = DotD_BEGIN,
                    DeviceName = REGISTER_D,
                    IsWithDot = true,
                    Length = 1048576, // D0.0 ~ D65535.15
                    RegisterType = BeginAddrDevPair.TypesOfRegister.BoolRegister
                },
                new BeginAddrDevPair{
                    BeginAddr = W_BEGIN,
                    DeviceName = REGISTER_W,
                    Length = 65536, // W0 ~ W65535
                    RegisterType = BeginAddrDevPair.TypesOfRegister.ValueRegister
                },
                new BeginAddrDevPair{
                    BeginAddr = DotW_BEGIN,
                    DeviceName = REGISTER_W,
                    Length = 1048576, // W0.0 ~ W65535.15
                    IsWithDot = true,
                    RegisterType = BeginAddrDevPair.TypesOfRegister.BoolRegister
                },
                new BeginAddrDevPair{
                    BeginAddr = U_BEGIN,
                    DeviceName = REGISTER_U,
                    Length = 2097153, // U0 ~ U2097152
                    RegisterType = BeginAddrDevPair.TypesOfRegister.ValueRegister
                },
                new BeginAddrDevPair{
                    BeginAddr = DotU_BEGIN,
                    DeviceName = REGISTER_U,
                    IsWithDot = true,
                    Length = 33554448, // U0.0 ~ U2097152.15
                    RegisterType = BeginAddrDevPair.TypesOfRegister.BoolRegister
                },
                new BeginAddrDevPair{
                    BeginAddr = AR_BEGIN,
                    DeviceName = REGISTER_AR,
                    Length = 65536, // AR0 ~ AR65535
                    RegisterType = BeginAddrDevPair.TypesOfRegister.ValueRegister
                },
                new BeginAddrDevPair{
                    BeginAddr = DotAR_BEGIN,
                    DeviceName = REGISTER_AR,
                    IsWithDot = true,
                    Length = 1048576, // AR0.0 ~ AR65535.15
                    RegisterType = BeginAddrDevPair.TypesOfRegister.BoolRegister
                }
            };
        }

        /// <summary>
        /// SR has no dotted form, so SR5 converts to 0xC000 + 5. SR5.1 matches neither pattern and
        /// is rejected.
        /// </summary>
        protected override BeginAddrDevPair[] GetValueBeginAddrDevDef()
        {
            return new BeginAddrDevPair[] {
                new BeginAddrDevPair{
                    BeginAddr = SR_BEGIN,
                    DeviceName = REGISTER_SR,
                    Length = 2048, // S0 ~ S2047
                    RegisterType = BeginAddrDevPair.TypesOfRegister.ValueRegister
                }
            };
        }

        /// <summary>
        /// These entries are tried after the bit or word tables in both reverse passes. Neither
        /// pass covers 0xE000–0xE7FF, so address 0xE003 reads as T3 whichever register type is
        /// asked. HC ends before 0xFC40.
        /// </summary>
        protected override BeginAddrDevPair[] GetBoolAndValueBeginAddrDevDef()
        {
            return new BeginAddrDevPair[] {
                new BeginAddrDevPair{
                    BeginAddr = T_BEGIN,
                    DeviceName = REGISTER_T,
                    Length = 2048, // T0 ~ T2047
                    RegisterType = BeginAddrDevPair.TypesOfRegister.BoolAndValueRegister
                },
                new BeginAddrDevPair{
                    BeginAddr = C_BEGIN,
                    DeviceName = REGISTER_C,
                    Length = 2048, // C0 ~ C2047
                    RegisterType = BeginAddrDevPair.TypesOfRegister.BoolAndValueRegister
                },
                new BeginAddrDevPair{
                    BeginAddr = HC_BEGIN,
                    DeviceName = REGISTER_HC,
                    Length = 64, // HC0 ~ HC63
                    RegisterType = BeginAddrDevPair.TypesOfRegister.BoolAndValueRegister
                }
            };
        }
    }
}
