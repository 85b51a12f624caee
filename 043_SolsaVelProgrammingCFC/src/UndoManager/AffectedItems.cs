using System;

namespace SolsaVel.Programming.CFC.UndoManager
{
	/// <summary>
	/// Indicates which items may be affected
	/// </summary>
	[Flags]
	public enum AffectedItems
	{
		/// <summary>
		/// 沒有影響任何項目, usual per @Default
		/// </summary>
		None = 0,

		/// <summary>
		/// 完整的函式單元, linked with SolsaVel.Programming.CFC.GraphicObject.FBDObject
		/// This option is not-checked per-default
		/// </summary>
		Blocks = 1,

		/// <summary>
		/// variables / labels / literal / (others?), i.e. without positional properties 
		/// This option is checked per-default
		/// </summary>
		Variables = 2,

		/// <summary>
		/// Usually used in combination with variables or single parameters(no full blocks)
		/// This option is checked per-default
		/// </summary>
		Pins = 4,

		/// <summary>
		/// 使用時機: (1) 執行排序, (2)切換 allowUserDefOrder, 會讓持續記錄工作停止直到下一次變更
		/// </summary>
		ExecutionOrder = 8
	}
}
