/*
 * Edge modifier choices that a pin can carry; none is the zero default.
 */
namespace SolsaVel.Programming.CFC.GraphicObject
{
	public enum EdgeModifierType
	{
		none,
		falling,
		rising,
		non_falling,
		non_rising
	}
}
