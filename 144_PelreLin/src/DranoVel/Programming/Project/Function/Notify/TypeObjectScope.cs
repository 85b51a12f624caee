/*
 * Kind of type object that a notification concerns: Dut, function or function block.
 */
namespace PelreLin.DranoVel.Programming.Project.Function.Notify
{
    public enum TypeObjectScope
    {
        Dut,
        Function,
        FunctionBlock
    }
}
