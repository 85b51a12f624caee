/*
 * Gives DevAddrConverterBase the address map for a controller family whose X and Y devices are
 * numbered in octal and exist only as bits. The bit table lists X and Y with the Octal index type.
 * GetTransformedDevWithDotFromOctBoolDev then supplies the address ranges the base class actually
 * checks for them. A name such as X17 has its digits read in base 8, and an address in those
 * ranges is printed back in base 8. D, W and U keep the plain-plus-dotted pairing, SR is
 * word-only, and T, C and HC answer in both lookup passes.
 */
using System;

namespace OscilloscopeBase.Utilities
{
    public class ES3DevAddrConverter : DevAddrConverterBase
    {
        private const UInt32 X_BEGIN = 0x8000;// X0: 0x8000-0x80ff
        /// <summary>
        /// Converted X addresses start here, because both directions take X's range from the
        /// transformed entry built with this value.
        /// </summary>
        private const UInt32 DotX_BEGIN = 0x6000;// X0 (octal): 0x6000-0x60ff
        private const UInt32 Y_BEGIN = 0xA000;// Y0: 0xA000-0xA0ff
        /// <summary>
        /// Y_BEGIN equals DotY_BEGIN, so the Y entry in the bit table and the transformed Y entry
        /// describe the same 256 addresses.
        /// </summary>
        private const UInt32 DotY_BEGIN = 0xA000;// Y0 (octal): 0xA000-0xA0ff
        private const UInt32 D_BEGIN = 0x0;// D0
        private const UInt32 DotD_BEGIN = 0x10000000;// D0.0
        private const UInt32 W_BEGIN = 0x60000000;// W0
        private const UInt32 DotW_BEGIN = 0x50000000;// W0.0
        private const UInt32 U_BEGIN = 0x80000000;// U0
        private const UInt32 DotU_BEGIN = 0x70000000;// U0.0
        private const UInt32 M_BEGIN = 0x0;// M0: 0x0-0x1FFF
        private const UInt32 SM_BEGIN = 0x4000;// SM0: 0x4000-0x47ff
        private const UInt32 SR_BEGIN = 0xC000;// S0: 0xC000-0xc7ff
        private const UInt32 T_BEGIN = 0xe000;// T0: 0xe000-0xe1ff
        private const UInt32 C_BEGIN = 0xf000;// C0: 0xf000-0xf1ff
        private const UInt32 HC_BEGIN = 0xFC00; //HC0: 0xfc00-0xfcff

        /// <summary>
        /// The base class checks the X and Y entries against the same-named transformed entries
        /// instead of their own ranges. X17 reads as octal 15 and converts to 0x6000 + 15 = 0x600F.
        /// X18 fails because 8 is not an octal digit. M and SM follow with decimal numbers.
        /// </summary>
        protected override BeginAddrDevPair[] GetBoolBeginAddrDevDef()
        {
            return new BeginAddrDevPair[] {
                new BeginAddrDevPair{
                    // In the reverse direction, address 0x600F falls in the transformed X range
                    // and reads as X17, with no bit suffix because this entry is not dotted.
                    BeginAddr = X_BEGIN,
                    DeviceName = REGISTER_X,
                    Length = 256, // X0 ~ X377 (octal)
                    RegisterIdxType = BeginAddrDevPair.TypesOfRegisterIdx.Octal,
                    RegisterType = BeginAddrDevPair.TypesOfRegister.BoolRegister
                },
                new BeginAddrDevPair{
                    BeginAddr = Y_BEGIN,
                    DeviceName = REGISTER_Y,
                    Length = 256,// Y0 ~ Y377 (octal)
                    RegisterIdxType = BeginAddrDevPair.TypesOfRegisterIdx.Octal,
                    RegisterType = BeginAddrDevPair.TypesOfRegister.BoolRegister
                },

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
        /// Only D, W and U take a bit suffix here. X1.2 matches neither the dotted pattern, which
        /// has no X, nor the plain pool pattern, so it is rejected.
        /// </summary>
        protected override BeginAddrDevPair[] GetValueCanDotBeginAddrDevDef()
        {
            return new BeginAddrDevPair[] {
                new BeginAddrDevPair{
                    BeginAddr = D_BEGIN,
                    DeviceName = REGISTER_D,
                    Length = 30000, // D0 ~ D29999
                    RegisterType = BeginAddrDevPair.TypesOfRegister.ValueRegister
                },
                new BeginAddrDevPair{
                    BeginAddr = DotD_BEGIN,
                    DeviceName = REGISTER_D,
                    IsWithDot = true,
                    Length = 480000, // D0.0 ~ D29999.15
                    RegisterType = BeginAddrDevPair.TypesOfRegister.BoolRegister
                },
                new BeginAddrDevPair{
                    BeginAddr = W_BEGIN, // W0
                    DeviceName = REGISTER_W,
                    Length = 32768, // W0 ~ W32767
                    RegisterType = BeginAddrDevPair.TypesOfRegister.ValueRegister
                },
                new BeginAddrDevPair{
                    BeginAddr = DotW_BEGIN,
                    DeviceName = REGISTER_W,
                    IsWithDot = true,
                    Length = 524288, // W0.0 ~ W32767.15
                    RegisterType = BeginAddrDevPair.TypesOfRegister.BoolRegister
                },
                new BeginAddrDevPair{
                    BeginAddr = U_BEGIN,
                    DeviceName = REGISTER_U,
                    Length = 32768, // U0 ~ U32767
                    RegisterType = BeginAddrDevPair.TypesOfRegister.ValueRegister
                },
                new BeginAddrDevPair{
                    BeginAddr = DotU_BEGIN,
                    DeviceName = REGISTER_U,
                    IsWithDot = true,
                    Length = 524288, // U0.0 ~ U32767.15
                    RegisterType = BeginAddrDevPair.TypesOfRegister.BoolRegister
                }
            };
        }

        /// <summary>
        /// SR2047 converts to 0xC7FF, and SR2048 fails the range test.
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
        /// Address 0xE1FF reads as T511 in either pass. Address 0xE200 lies past T's 512 entries
        /// and before C at 0xF000, so it matches nothing and yields no name.
        /// </summary>
        protected override BeginAddrDevPair[] GetBoolAndValueBeginAddrDevDef()
        {
            return new BeginAddrDevPair[] {
                new BeginAddrDevPair{
                    BeginAddr = T_BEGIN,
                    DeviceName = REGISTER_T,
                    Length = 512, // T0 ~ T511
                    RegisterType = BeginAddrDevPair.TypesOfRegister.BoolAndValueRegister
                },
                new BeginAddrDevPair{
                    BeginAddr = C_BEGIN,
                    DeviceName = REGISTER_C,
                    Length = 512, // C0 ~ C511
                    RegisterType = BeginAddrDevPair.TypesOfRegister.BoolAndValueRegister
                },
                new BeginAddrDevPair{
                    BeginAddr = HC_BEGIN,
                    DeviceName = REGISTER_HC,
                    Length = 256, // HC0 ~ HC255
                    RegisterType = BeginAddrDevPair.TypesOfRegister.BoolAndValueRegister
                }
            };
        }

        /// <summary>
        /// The base class's conversions read each entry's name, start address, length and register
        /// type. A length of 256 allows octal numbers 0 to 377.
        /// </summary>
        protected override BeginAddrDevPair[] GetTransformedDevWithDotFromOctBoolDev()
        {
            return new BeginAddrDevPair[] {
                new BeginAddrDevPair{
                    BeginAddr = DotX_BEGIN,
                    DeviceName = REGISTER_X,
                    IsWithDot = true,
                    Length = 256, // X0 ~ X377 (octal)
                    RegisterType = BeginAddrDevPair.TypesOfRegister.BoolRegister
                },
                new BeginAddrDevPair{
                    BeginAddr = Y_BEGIN,
                    DeviceName = REGISTER_Y,
                    IsWithDot = true,
                    Length = 256, // Y0 ~ Y377 (octal)
                    RegisterType = BeginAddrDevPair.TypesOfRegister.BoolRegister
                },
            };
        }
    }
}
