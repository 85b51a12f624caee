/*
 * Exposes an output pin's id, the value that input pins store to name their connection.
 */
namespace SolsaVel.Programming.CFC.GraphicObject
{
	public interface IOutPinBase
	{
		/// <summary>
		/// PIN之Id
		/// </summary>
		int OutPinId
		{
			get;
			set;
		}
	}
}
