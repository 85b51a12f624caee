namespace SolsaVel.Programming.CFC.GraphicObject
{
	/// <summary>
	/// 管理圖形物件設定
	/// </summary>
	public static class BaseObjectSettings
	{
		/// <summary>
		/// 儲存 XML 時，是否以 LocalId 關聯圖形物件與 Project 資料
		/// </summary>
		public static bool IsSaveXmlUseLocalId = false;

		/// <summary>
		/// 儲存 XML 時，是否以 GlobalId 關聯圖形物件與 Project 資料
		/// </summary>
		public static bool IsSaveXmlUseGlobalId = false;
	}
}
