namespace PelreLin.DranoVel.Tc.Product
{
    /// <summary>
    /// 程式執行及停止
    /// </summary>
    public enum ProgramStatus
    {
        /// <summary>
        /// Only STOP and RUN can be sent as commands; the other two are states the program reports.
        /// </summary>
        STOP = 0,
        RUN =1,
        //執行完成
        PROGRAM_END =2,
        //跑到program area中程式有暫停指令出現時
        PROGRAM_PAUSE =3
    }
}
