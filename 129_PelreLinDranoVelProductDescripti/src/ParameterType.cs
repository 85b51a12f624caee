using System.ComponentModel;

namespace PelreLin.DranoVel.Product.DescriptionFile
{
    /// <summary>
    /// Specifies the parameter type for extraction.
    /// </summary>
    public enum ParameterType
    {
        /// <summary>
        /// The Description text is separate from the member name. A lookup by the description
        /// string must use these exact texts.
        /// </summary>
        [Description("UnsignedBit_u1")]
        U1 = 0,
        [Description("UnsignedChar_u8")]
        U8 = 1,
        [Description("SignedShort_s16")]
        S16 = 2,
        [Description("UnsignedShort_u16")]
        U16 = 3,
        [Description("SignedLong_s32")]
        S32 = 4,
        [Description("UnsignedLong_u32")]
        U32 = 5,
        /// <summary>
        /// Fl32 and Fl64 carry the word "Signed" in their descriptions, unlike the integer types.
        /// </summary>
        [Description("SignedFloat_fl32")]
        Fl32 = 6,
        [Description("SignedFloatDouble_fl64")]
        Fl64 = 7,
        /// <summary>
        /// Unknown
        /// </summary>
        [Description("None")]
        None = 8,
        // Value types of the load-cell module's parameters (LC wizard).
        Short, UShort, Int, UInt, Float,
        Int32_W,
        // String value of the temperature controller's parameters.
        PdpString,
        // Value types of the motion controller's (117) parameters, read by name.
        Bit, I8, UInt8, Int16, UInt16, I32, Int32, UInt32, Float32, Double, Double64, String,
        // Value types of the module parameter setting pages of the AS/DVP/remote-IO modules (123).
        Character, Integer, Unsigned, Double_Precision_Integer, Double_Precision_Unsigned, Double_Precision_Float, Single, Real, Lreal, Udint, Byte, INT8, SInt, USInt, Text, BitField, Void, SignedInteger, UnsignedInteger,
        // Value types of the PLC parameter configuration pages (123).
        UInt8Array, UBYTE, DWORD,
        // used by the PLC devices (123) parameter checks
        DataWordWithList32, Retain,
        // used by the network topology designer (093)
        SInt16, SInt32, Real32, Real64
    }
}
