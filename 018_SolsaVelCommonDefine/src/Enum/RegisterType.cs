/*
 * Register and address kinds for device data. Each member up to IEC_Memory_Word carries a Display
 * name as its shown text and a PrimaryKeyword string. Values run from 0 to 29 implicitly, then
 * fixed blocks start at 30 and 36. Inserting a member anywhere before IEC_Input_Bit shifts every
 * later implicit value and makes the member just before IEC_Input_Bit reach 30 as well. Members
 * from AS_Device on have explicit numbers and no attributes.
 */
using System;
using SolsaVel.Common.Utility.Extension;
using static SolsaVel.Common.Utility.Extension.EnumExtension;
using System.ComponentModel.DataAnnotations;

namespace SolsaVel.Define.Enum
{
    public enum RegisterType
    {
        /// <summary>
        /// Unknown is 0, the value a default RegisterType field holds.
        /// </summary>
        [Display(Name = "Unknown")]
        [PrimaryKeyword("Unknown")]
        Unknown = 0,
        [Display(Name = "X Coil")]
        [PrimaryKeyword("X Coil")]
        X_Coil,
        [Display(Name = "X Register")]
        [PrimaryKeyword("X Register")]
        X_Register,
        [Display(Name = "Y Coil")]
        [PrimaryKeyword("Y Coil")]
        Y_Coil,
        [Display(Name = "Y Register")]
        [PrimaryKeyword("Y Register")]
        Y_Register,
        [Display(Name = "M Coil")]
        [PrimaryKeyword("M Coil")]
        M_Coil,
        [Display(Name = "D Register")]
        [PrimaryKeyword("D Register")]
        D_Register,
        [Display(Name = "S Coil")]
        [PrimaryKeyword("S Coil")]
        S_Coil,
        [Display(Name = "T Coil")]
        [PrimaryKeyword("T Coil")]
        T_Coil,
        [Display(Name = "T Register")]
        [PrimaryKeyword("T Register")]
        T_Register,
        [Display(Name = "C Coil")]
        [PrimaryKeyword("C Coil")]
        C_Coil,
        [Display(Name = "C Register")]
        [PrimaryKeyword("C Register")]
        C_Register,
        [Display(Name = "SM Coil")]
        [PrimaryKeyword("SM Coil")]
        SM_Coil,
        [Display(Name = "SR Register")]
        [PrimaryKeyword("SR Register")]
        SR_Register,
        [Display(Name = "HC Coil")]
        [PrimaryKeyword("HC Coil")]
        HC_Coil,
        [Display(Name = "HC Register")]
        [PrimaryKeyword("HC Register")]
        HC_Register,
        [Display(Name = "E Register")]
        [PrimaryKeyword("E Register")]
        E_Register,
        /// <summary>
        /// X, Y, M and D (17 to 20) are separate from the coil and register members above that
        /// share the same letters.
        /// </summary>
        [Display(Name = "X")]
        [PrimaryKeyword("X")]
        X,
        [Display(Name = "Y")]
        [PrimaryKeyword("Y")]
        Y,
        [Display(Name = "M")]
        [PrimaryKeyword("M")]
        M,
        [Display(Name = "D")]
        [PrimaryKeyword("D")]
        D,
        /// <summary>
        /// In the Modbus function-code members the keyword ends with the code in hex, while the
        /// display name is descriptive. Coil_Hex is 21 here, not 1, so the enum value is not the
        /// function code.
        /// </summary>
        [Display(Name = "MODBUS Coil Hex")]
        [PrimaryKeyword("MODBUS_Fixed_FC_0x01")]
        Coil_Hex,          //FC:01(Coil Status)
        [Display(Name = "MODBUS Input Coil Hex")]
        [PrimaryKeyword("MODBUS_Fixed_FC_0x02")]
        Input_Coil_Hex,     //FC:02(Input Status)
        [Display(Name = "MODBUS Holding Register Hex")]
        [PrimaryKeyword("MODBUS_Fixed_FC_0x03")]
        Holding_Register_Hex,   //FC:03(Holding Register)
        [Display(Name = "MODBUS Input Register Hex")]
        [PrimaryKeyword("MODBUS_Fixed_FC_0x04")]
        Input_Register_Hex,   //FC:04(Input Register)
        /// <summary>
        /// Six_Digit sits among the function-code members but has no code; its keyword equals its
        /// display text.
        /// </summary>
        [Display(Name = "MODBUS 6 Digit")]
        [PrimaryKeyword("MODBUS 6 Digit")]
        Six_Digit,             //user define 6 digit
        [Display(Name = "MODBUS Single Coil Hex")]
        [PrimaryKeyword("MODBUS_Fixed_FC_0x05")]
        Single_Coil_Hex,   //FC:05(Force Single Coil)
        [Display(Name = "MODBUS Single Register Hex")]
        [PrimaryKeyword("MODBUS_Fixed_FC_0x06")]
        Single_Register_Hex,      //FC:06(Preset Single Register)
        /// <summary>
        /// 0x0F is function code 15 (write multiple coils) and 0x10 is 16 (write multiple
        /// registers).
        /// </summary>
        [Display(Name = "MODBUS Multiple Coil Hex")]
        [PrimaryKeyword("MODBUS_Fixed_FC_0x0F")]
        Multiple_Coil_Hex,  //FC:0F(Force Multiple Coil)
        [Display(Name = "MODBUS Multiple Register Hex")]
        [PrimaryKeyword("MODBUS_Fixed_FC_0x10")]
        Multiple_Register_Hex,   //FC:10(Preset Multiple Register)
        /// <summary>
        /// IEC members display the address prefix (%IX, %QW and so on), while the keyword is a
        /// descriptive phrase.
        /// </summary>
        [Display(Name = "%IX")]
        [PrimaryKeyword("IEC Input Bit")]
        IEC_Input_Bit = 30,
        [Display(Name = "%IW")]
        [PrimaryKeyword("Input Word")]
        IEC_Input_Word,
        [Display(Name = "%QX")]
        [PrimaryKeyword("Output Bit")]
        IEC_Output_Bit,
        [Display(Name = "%QW")]
        [PrimaryKeyword("Output Word")]
        IEC_Output_Word,
        [Display(Name = "%MX")]
        [PrimaryKeyword("Memory Bit")]
        IEC_Memory_Bit,
        [Display(Name = "%MW")]
        [PrimaryKeyword("Memory Word")]
        IEC_Memory_Word,
        // Members that the network device model names.
        AS_Device = 36,
        /// <summary>
        /// Explicit values continue without gaps up to 45.
        /// </summary>
        AnalogInput = 37,
        AnalogOuput = 38,
        Bit = 39,
        CoilInput = 40,
        CoilOutput = 41,
        HR = 42,
        Io = 43,
        MW = 44,
        _Y_0x38 = 45,
    }
}
