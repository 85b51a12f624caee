/*
 * Exposes one settable integer count, FloatCount.
 */
namespace PelreLin.DranoVel.Programming.Utility.GraphicDefition
{
    public interface IDecimalPlace
    {
        int FloatCount { get; set; }
    }
}
