/*
 * Lets an object get or set the kind of rectangle it is drawn with.
 */
namespace SolsaVel.Programming.CFC.GraphicObject
{
	public interface IPinDrawRectangleType
	{
		/// <summary>
		/// 物件要畫某種類型的方框
		/// </summary>
		DrawRectangleType DrawRectType
		{
			get;
			set;
		}
	}
}
