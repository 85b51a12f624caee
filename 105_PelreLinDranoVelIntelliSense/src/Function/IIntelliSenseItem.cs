using System.Windows.Controls;

namespace PelreLin.DranoVel.IntelliSense.Function
{
	/// <summary>
	/// 實作 IntelliSense 候選項目的介面。
	/// </summary>
	public interface IIntelliSenseItem
	{
		#region 屬性

		/// <summary>
		/// 取出或設定 <see cref="IIntelliSenseItem"/> 的顯示名稱。
		/// </summary>
		string DisplayName { get; set; }
		/// <summary>
		/// 取出或設定 <see cref="IIntelliSenseItem"/> 所用的影像物件。
		/// </summary>
		Image Glyph { get; set; }
		/// <summary>
		/// 取出或設定 <see cref="IIntelliSenseItem"/> 參考的物件。
		/// </summary>
		object ReferenceObject { get; set; }

		#endregion 屬性
	}
}
