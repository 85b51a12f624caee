using PelreLin.DranoVel.Product.Function.Parameter;

namespace PelreLin.DranoVel.Product.Function.SystemErrorInfo
{
	/// <summary>
	/// Supplies the error table, the error parameter that is currently selected, and the language
	/// module used to look up error text.
	/// </summary>
	public interface ISystemInfo
	{
		/// <summary>
		/// 錯誤訊息來源
		/// </summary>
		System.Data.DataTable ErrorInfoSource { get; }

		/// <summary>
		/// 錯誤訊息選取物件
		/// </summary>
		IParameterItem SelectedErrorParameter { get; set; }

		/// <summary>
		/// 錯誤訊息的 LanguageMapping Module
		/// </summary>
		string ErrorInfoResource { get; }
	}
}
