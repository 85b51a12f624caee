namespace PelreLin.DranoVel.VariableTable
{
  /// <summary>
  /// 连胜插入变量执行状态
  /// </summary>
  public enum RevVarInsEnum
  {
    /// <summary>
    /// 撤销移除执行还未成功
    /// </summary>
    DelVarUnExecuted,
    /// <summary>
    /// 恢复粘贴变量已执行
    /// </summary>
    PasteVarExecuted,
    /// <summary>
    /// 未执行
    /// </summary>
    None
  }
}
