/*
 * Kinds of rectangle an object can be told to draw, with fixed numeric values.
 */
namespace SolsaVel.Programming.CFC.GraphicObject
{
	public enum DrawRectangleType
	{
		Default = 0,
		Bool = 1,
		Timer = 2
	}
}
