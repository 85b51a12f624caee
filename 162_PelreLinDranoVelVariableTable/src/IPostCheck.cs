namespace PelreLin.DranoVel.VariableTable
{
  /// <summary>
  /// Hook run after compiling the variable table; returns whether the check passed.
  /// </summary>
  public interface IPostCheck
  {
    /// <summary>
    /// 后编译
    /// </summary>
    /// <returns></returns>
    bool PostCompileHandler();
  }
}
