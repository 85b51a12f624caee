namespace PelreLin.DranoVel.Communication.CommProcessMgr.Base
{
    /// <summary>
    /// Expansion module codes. Members are not in numeric order, so do not rely on declaration
    /// order. Codes not listed cast to unnamed values rather than to Unknown, so compare against
    /// Unknown only after Enum.IsDefined.
    /// </summary>
    public enum DVPModuleName : short
    {
        Unknown = 0x0000, //未定義
        RC10_E2 = 0x0026, // virtual handwheel
        DA02_E2 = 0x0041, // 2CH Digital output, 14b lower bit
        PU02_E2 = 0x0045, // Pulse output
        DA02_S  = 0x0049, // 2CH Digital output, 14b lower bit
        AD04_E2 = 0x0080, // 4CH ADC, 14bit
        DA04_E2 = 0x0081, // 4CH DAC, 14bit
        PT04_E2 = 0x0082, // 4CH RTD
        TC04_E2 = 0x0083, // 4CH Thermocouple
        AD04_S  = 0x0088, // 4CH ADC, 14bit
        DA04_S  = 0x0089, // 4CH DAC, 14bit
        PT04_S  = 0x008a, // 4CH RTD
        TC04_S  = 0x008b, // 4CH Thermocouple
        AD04_S2 = 0x0090, // 4CH ADC, 14bit
        DA04_S2 = 0x0091, // 4CH DAC, 14bit
        PT04_SH = 0x009A, // 4CH RTD
        PT06_E2 = 0x00c2, // 6CH RTD
        XA06_E2 = 0x00c4, // 6CH I/V Input, 12bit
        AD06_S  = 0x00c8, // 6CH ADC
        XA06_S  = 0x00cc, // 6CH I/V Input, 12bit
        XA06_S2 = 0x00d4, // 6CH I/V Input, 12bit
        AD04_SH = 0x00D8,   //AD04-SH
        XA06_SH = 0x00dc, // 6CH I/V Input, 12bit
        NTC08_S = 0x010d, // Temperature module
        PU01_S  = 0x0110, // Pulse output
        /// <summary>
        /// The PWM modules from here on share the low byte 0x4F and differ only in the high byte,
        /// for example 0x014F and 0x024F. Always compare the full 16-bit value.
        /// </summary>
        TUL02_S = 0x014f, // PWM output
        DT02_H2 = 0x0230, // 2CH Digital input, 2CH Transistor output
        CP02_H2 = 0x0240, // 2CH Digital input, 2CH Relay output
        PF02_H2 = 0x0250, // 2CH Digital input, 2CH Transistor output
        TUN02_S = 0x024f, // PWM output
        TUR02_S = 0x034f, // PWM output
        TKL02_S = 0x044f, // PWM output
        TKN02_S = 0x054f, // PWM output
        TKR02_S = 0x064f, // PWM output
        UHL02_S = 0x074f, // PWM output
        /// <summary>
        /// Codes from 0x4000 up occupy a high range apart from the 0x00xx and 0x02xx to 0x07xx
        /// groups above.
        /// </summary>
        SCM12_SL = 0x4041, //Serial Com, RS232/RS485
        SCM52_SL = 0x4042,  //Serial Com, RS485
        EN01_SL = 0x4050, //Ethernet
        LC01_SL = 0x4106, //Loadcell
        COPM_SL = 0x4130, // CANopen Master
        DNET_SL = 0x4131, // DeviceNet Master
        LC02_SL = 0x4206, //Loadcell
        AD04_SL = 0x4400, // Analog input, 4CH ADC
        DA04_SL = 0x4401, // Analog output, 4CH DAC
        LC201_SL = 0x5106, //Loadcell
        LC202_SL = 0x5206, //Loadcell
        LC211_SL = 0x5906, //Loadcell
        AD04_H2 = 0x6400, // Analog input, 4CH ADC
        DA04_H2 = 0x6401, // Analog output, 4CH DAC
        PT04_H2 = 0x6402, // 4CH RTD
        TC04_H2 = 0x6403, // 4CH Thermocouple
        AD04_H3 = 0x6407, // Analog input, 4CH ADC
        XA06_H3 = 0x6409, // Analog input, 6CH I/V
        PU01_H2 = 0x6110, // Pulse output
        HC01_H2 = 0x6120, // Counter
        XA06_H2 = 0x6604, // 6CH I/V Input, 12bit
        TC08_H2 = 0x6804, // 8CH Thermocouple
    }
}
