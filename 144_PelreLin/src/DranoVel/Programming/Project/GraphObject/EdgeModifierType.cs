/*
 * Edge modifier for a graph element: none, falling, rising, or the inverted falling and rising
 * forms.
 */
namespace PelreLin.DranoVel.Programming.Project.GraphObject
{
    public enum EdgeModifierType
    {
        none,
        falling,
        rising,
        inverse_falling,
        inverse_rising,
    }
}
