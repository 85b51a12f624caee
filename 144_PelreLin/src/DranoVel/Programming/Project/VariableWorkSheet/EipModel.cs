/*
 * Enumerates two models, Produced and Consumed; Produced, at 0, is the default.
 */
namespace PelreLin.DranoVel.Programming.Project.VariableWorkSheet
{
    public enum EipModel
    {
        Produced,
        Consumed
    }
}
