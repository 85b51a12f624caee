/*
 * Says which side a pin sits on: left input pins are 0, the default, and right output pins are 1.
 */
namespace SolsaVel.Programming.CFC.GraphicObject
{
	public enum PinDirection
	{
		Left_InPin = 0,
		Right_OutPin = 1
	}
}
