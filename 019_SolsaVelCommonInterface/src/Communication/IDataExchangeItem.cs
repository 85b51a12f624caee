namespace SolsaVel.Common.Interface.Communication
{
	/// <summary>
	/// 所有資料交換設定項的介面
	/// <para>Interface for all DataExchangeItem</para>
	/// </summary>
	public interface IDataExchangeItem
	{
		/// <summary>
		/// 啟用/禁用資料項
		/// <para>Enable/Disable this item</para>
		/// </summary>
		bool IsEnabled { get; set; }
	}
}
