namespace PelreLin.DranoVel.Solradex.Product
{
    /// <summary>
    /// SOLRADEX SERVO DRIVE DEVICE ID
    /// </summary>
    /// <remarks>
    /// SOLRADEX8910 
    /// </remarks>
    public enum SolradexDeviceIdCode
    {
        //
        // SOLRADEX-A2 系列模型顯示值 
        // ASDA2M 
        // ASDA2L　　
        // ASDA2E　　
        // ASDA2F　　
        // ASDA2N　　
        //
        A2M = 0x040000,

        /// <summary>
        /// The upper part 0x04 is the A2 series; the low part picks the model, so A2L is 0x040003.
        /// </summary>
        A2L = 0x040003,

        A2E = 0x040006,

        A2F = 0x040007,

        A2N = 0x040009,

        //
        // SOLRADEX-A2-R系列模型顯示值 
        // ASDA2RF　　
        // ASDA2RL　　
        // ASDA2RLN　
        //
        A2RF = 0x080007,

        /// <summary>
        /// The upper part 0x08 is the A2-R series.
        /// </summary>
        A2RL = 0x08000D,

        A2RLN = 0X080013,

        //
        // SOLRADEX-B2 系列模型顯示值 
        // ASDB2B
        // ASDB2L　　
        // ASDB2F　　
        //
        B2B = 0x050000,

        B2L = 0x050003,

        B2F = 0x050007,

        //
        // SOLRADEX-A3 系列模型顯示值 
        // ASDA3M　　
        // ASDA3L　　
        // ASDA3E　　
        //
        A3M = 0x070000,

        A3L = 0x070003,

        A3E = 0x070006,

        //
        // SOLRADEX-B3 系列模型顯示值 
        // ASDB3M　　
        // ASDB3L　　
        // ASDB3E　　
        //
        B3M = 0x0B0000,

        B3L = 0x0B0003,

        B3E = 0x0B0006,

        /// <summary>
        /// No known device ID.
        /// </summary>
        Null = -1,
    }
}
