namespace PelreLin.DranoVel.Solradex.Product
{
    /// <summary>
    /// SOLRADEX SERVO DRIVE DEVICE ID (USED d_deviceId Used Method)
    /// </summary>
    public enum SolradexInternalDeviceIdCode
    {
        //
        // SOLRADEX-A
        // 和各規格MotorID有關，包含: 
        // EGX18_100
        // EGX18_201
        // ECG40_201
        // ECG78_201
        // ECG150_201
        //
        A = 0x010000,

        //
        // SOLRADEX-AP
        // 用於通訊功能區分亂數產生器饋入值的不同
        //
        AP = 0x010001,

        //
        // SOLRADEX-W_I
        // 用於通訊功能區分亂數產生器饋入值的不同
        //
        WID = 0x010002,

        //
        // SOLRADEX-A-CCD
        // 用於通訊功能區分亂數產生器饋入值的不同
        //
        CCD = 0x010003,

        //
        // EncoderID = 9001, SOLRADEX-AB
        // 用於通訊功能區分亂數產生器饋入值的不同
        //
        AB = 0x010004,

        //
        // SOLRADEX-AGE
        // 用於通訊功能區分亂數產生器饋入值的不同
        //
        GE = 0x010005,

        //
        // SOLRADEX-A_LEX-C
        // 用於通訊功能區分亂數產生器饋入值的不同
        //
        LEX_C = 0x010006,

        //
        // SOLRADEX-A_LEX-M
        // 用於通訊功能區分亂數產生器饋入值的不同
        //
        LEX_M = 0x010007,

        //
        // EncoderID = 10001, SOLRADEX-B
        // 用於通訊功能區分亂數產生器饋入值的不同
        //
        B = 0x020000,

        //
        // SOLRADEX-A2 series 50W~ 400W
        // 和各規格MotorID有關，包含: 
        // ECMA-C20401
        // ECMA-C20602
        // ECMA-C30604
        // ECMA-C31102
        //
        A2M = 0x040000,

        /// <summary>
        /// Low byte values match SolradexDeviceIdCode for the same A2 models.
        /// </summary>
        A2L = 0x040003,

        A2E = 0x040006,

        A2F = 0x040007,

        A2N = 0x040009,

        /// <summary>
        /// A2MN has no counterpart in SolradexDeviceIdCode.
        /// </summary>
        A2MN = 0x040012,

        //
        // SOLRADEX-A2-R
        // 和各規格MotorID有關，包含: 
        // ECM-A820
        // ECM-C206
        //
        A2R = 0x080000,

        A2RF = 0x080007,

        /// <summary>
        /// 0x080003 here, whereas SolradexDeviceIdCode.A2RL is 0x08000D; the two enums differ for this
        /// model.
        /// </summary>
        A2RL = 0x080003,

        A2RLN = 0X080013,

        //
        // SOLRADEX-B2 series
        // 和各規格MotorID有關，包含: 
        // ECMA-CS0604
        // ECMA-CS0807
        // ECMA-CS1010
        // ECMA-S21010
        //
        B2M = 0x050000,

        /// <summary>
        /// 0x050001, unlike SolradexDeviceIdCode.B2L 0x050003.
        /// </summary>
        B2L = 0x050001,

        B2F = 0x050007,

        //
        // SOLRADEX-M series
        //
        M = 0x060000,

        MR = 0x060005,

        //
        // SOLRADEX-A3 series
        // 尚未定義存取碼
        //
        A3M = 0x070000,

        A3L = 0x070003,

        A3E = 0x070006,

        //
        // SOLRADEX-S series
        //
        S = 0x090000,

        SF = 0x090007,

        SN = 0x090009,

        //
        // SOLRADEX-M/S series
        //
        MS = 0x0A0000,

        B3M = 0x0B0000,

        B3L = 0x0B0003,

        B3E = 0x0B0006,

        /// <summary>
        /// Keypad codes, equal to DEVICE_KPY_A and DEVICE_KPY_B.
        /// </summary>
        KPY_A = 0x08000000,
        KPY_B = 0x08010000,

        /// <summary>
        /// No known internal device ID.
        /// </summary>
        Null = -1,
    }
}
