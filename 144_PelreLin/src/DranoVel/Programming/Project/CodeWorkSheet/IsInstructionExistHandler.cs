/*
 * Delegate that answers whether an instruction with the given name exists.
 */
namespace PelreLin.DranoVel.Programming.Project.CodeWorkSheet
{
    public delegate bool IsInstructionExistHandler(string instructionName);
}
