/*
 * Holds an object's conversion results as strings: status, last value and error code.
 */
namespace SolsaVel.Programming.CFC.GraphicObject
{
	/// <summary>
	/// 轉換資料介面
	/// </summary>
	public interface IConvertData
	{
		string ConvertedStatus { get; set; }

		string LastValue { get; set; }

		string ConvertedErrorCode { get; set; }
	}
}
