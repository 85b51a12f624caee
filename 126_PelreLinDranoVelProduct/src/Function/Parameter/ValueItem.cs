/*
 * Names which value of a parameter a reference reads or changes.
 */
namespace PelreLin.DranoVel.Product.Function.Parameter
{
    public enum ValueItem
    {
        Default,
        Max,
        Min,
        CurrentValue
    }
}
