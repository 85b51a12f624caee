namespace MNTR_Library
{
    /// <summary>
    /// 內部指令或外部指令枚舉
    /// </summary>
    internal enum CmdSource
    {
        Outer = 0,  //內部指令
        Mntr = 1,   //serial port傳入的指令
        /// <summary>
        /// None means no command was sent on that tick.
        /// </summary>
        None = 2
    }
}
