/*
 * Declares a two-member enum, Local and Global, with explicit numbers 0 and 1.
 */
namespace PelreLin.DranoVel.IspProgramming.Project
{
  public enum RenameVarRange
  {
    /// <summary>
    /// Explicit values keep each number fixed even if members are reordered.
    /// </summary>
    Local = 0,
    Global = 1,
  }
}
