namespace PelreLin.DranoVel.Configuration.CommonModel.EnumData
{
    /// <summary>
    /// 記錄 X Y D BIT等暫存器的類別.
    /// Enum不建議用UNSIGNED INT，因為回傳的值會有負數
    /// </summary>
    public enum RegisterType
    {
        /// <summary>
        /// Unknown comes last so that the register kinds keep their order from zero.
        /// </summary>
        X,

        Y,

        M,

        D,

        SR,

        Unknown,

        P,

        PR,

        W,

        Z,

        D_Remote,

        D_AS,

        InModule,

        OutModule,

        DinModule,
        // used by the PLC device (123)
        Register,
        DiscreteInput,
        Coil,
        None,
        Union
    }

   

   
}
