/*
 * Lets an input pin record the id of the output pin it is connected to.
 */
namespace SolsaVel.Programming.CFC.GraphicObject
{
	public interface IInPinBase
	{
		/// <summary>
		/// 取得連接之輸出PIN的Id
		/// </summary>
		int ConnectedOutPinId
		{
			get;
			set;
		}
	}
}
