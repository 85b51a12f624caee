/*
 * Declares a public class in the compare namespace that has no members.
 */
namespace PelreLin.DranoVel.UIFramework.Modules.Compare
{
    public class CompareAlgorithm
    {
    }
}
