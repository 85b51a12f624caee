/*
 * Storage modifiers that control how a pin's value is stored; none is the zero default.
 */
namespace SolsaVel.Programming.CFC.GraphicObject
{
	public enum StorageModifierType
	{
		none,
		set,
		reset,
		jump,
		placer,
		not
	}
}
