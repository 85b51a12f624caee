/*
 * Undoable edit of a variable's main comment and sub-comment as one step. Both old values are
 * captured in the constructor. Each direction focuses the view and clears the optional sub-comment
 * cache before writing, so no stale cached entry outlives the change. The two comments are then
 * set together.
 */
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Undo.UndoableAction;
using System;

namespace PelreLin.DranoVel.VariableTable.Undo
{
  /// <summary>
  ///  展开成员时（修改注释、新增删除子有效注释），需要更新缓存
  /// </summary>
  public class SetExpandMemberUndoableAction: AbstractUndoableAction
  {
    private Func<bool> focusView;
    private Tag.Variable variable;
    private string majComment;
    private string oldMajComment;
    private string subComment;
    private string oldSubComment;

    /// <summary>
    /// Optional, set after construction. When it is null, the cache clearing is skipped.
    /// </summary>
    public VarSubCmtManager VarSubCmtManager { get; set; }

    public SetExpandMemberUndoableAction(Func<bool> focusView, Tag.Variable variable, string majComment,string subComment)
    {
      this.focusView = focusView;
      this.variable = variable;
      this.majComment = majComment;
      this.subComment = subComment;
      this.oldMajComment = variable.Comment;
      this.oldSubComment = variable.SubComment;
    }
    protected override void ExecuteCore()
    {
      this.focusView();
      this.VarSubCmtManager?.CleanVarSubCmtCache();
      variable.Comment = majComment;
      variable.SubComment = subComment;
    }

    protected override void UnExecuteCore()
    {
      this.focusView();
      this.VarSubCmtManager?.CleanVarSubCmtCache();
      variable.Comment = oldMajComment;
      variable.SubComment = oldSubComment;
    }
  }
}
