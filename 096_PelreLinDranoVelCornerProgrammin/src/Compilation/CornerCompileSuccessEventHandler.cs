namespace PelreLin.DranoVel.CornerProgramming.Compilation
{
    /// <summary>
    /// Corner編譯成功事件
    /// </summary>
    public delegate void CornerCompileSuccessEventHandler(object sender, CornerCompileSuccessEvenArgs e);
}
