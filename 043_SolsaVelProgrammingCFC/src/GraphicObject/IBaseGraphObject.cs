using PelreLin.DranoVel.Programming.Utility.Xml;
using System;

namespace SolsaVel.Programming.CFC.GraphicObject
{
	/// <summary>
	/// 所有圖形物件的基礎介面，記錄圖形物件位置與大小資訊
	/// </summary>
	public interface IBaseGraphObject : IXMLObject
	{
		/// <summary>
		/// 物件在 CFC 上的 Id ，用來記錄該物件在 CFC 上的關聯資訊
		/// </summary>
		int LocalId { get; set; }

		/// <summary>
		/// 物件的唯一GlobalId ，可綁定於Project
		/// </summary>
		Guid GlobalId { get; set; }

		#region UI Layout

		/// <summary>
		/// 物件在圖面上的高度
		/// </summary>
		int Height { get; set; }

		/// <summary>
		/// 物件在圖面上的寬度
		/// </summary>
		int Width { get; set; }

		/// <summary>
		/// 物件在畫面上的位置
		/// </summary>
		Position GraphPosition { get; set; }

		#endregion UI Layout
	}
}
