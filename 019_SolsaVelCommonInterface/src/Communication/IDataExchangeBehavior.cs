using SolsaVel.Common.Communication.Protocol.DNP3;
using SolsaVel.Common.Utility;
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.Communication
{
    /// <summary>
    /// Holds the data exchange tables and checks them by table ID and connection ID.
    /// </summary>
    public interface IDataExchangeBehavior
	{
		/// <summary>
		/// 取得資料交換表格集合
		/// </summary>
		IReadOnlyList<IDataExchangeTable> DataExchangeList { get; }

		/// <summary>
		/// 依據<paramref name="tableId"/>取得所對應的資料交換Table的本地化Name
		/// </summary>
		string GetDataExchangeTableLocalizedName(int tableId);

		/// <summary>
		/// 確認指定的<paramref name="newSetting"/>是否符合定義，需指定要確認的<paramref name="tableId"/>與<paramref name="connectionId"/>
		/// <para>Validate DataExchange of the newSetting</para>
		/// </summary>
		MyResult IsNewSettingValid(int tableId, int connectionId, IDataExchangeItem newSetting);

		/// <summary>
		/// 確認DataExchangeTable的設定是否符合定義
		/// <para>Validate whole DataExchange</para>
		/// </summary>
		MyResult IsDataExchangeTableSettingValid(int tableId);
		/// <summary>
		/// Takes DNP3 tables that arrive in packed form.
		/// </summary>
		void SetDnp3DataExchangeTable(IEnumerable<Dnp3PackedDataExchange> dataExchangeTable);
	}
}
