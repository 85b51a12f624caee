using SolsaVel.ProjectFile.V0008;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;

namespace SolsaVel.Common.Interface.Communication
{
    /// <summary>
    /// 資料交換表的介面
    /// <para>Interface for all DataExchangeTables</para>
    /// </summary>
    public interface IDataExchangeTable
    {
        /// <summary>
        /// The ID used by the behavior methods to find this table.
        /// </summary>
        int Id { get; }
        /// <summary>
        /// 名稱
        /// </summary>
        string Name { get; }

		/// <summary>
		/// 本IDataExchangeTable所對應的通訊協議
		/// </summary>
		ProtocolType ProtocolType { get; }

		/// <summary>
		/// 確認DataExchangeTable自身是否符合定義
		/// <para>Validate whole DataExchange</para>
		/// </summary>
		MyResult IsSettingValid();

		/// <summary>
		/// 確認指定的<paramref name="newSetting"/>是否符合定義，需指定要確認的<paramref name="connectionId"/>
		/// <para>Validate DataExchange of the newSetting</para>
		/// </summary>
		MyResult IsNewSettingValid(int connectionId, IDataExchangeItem newSetting);

		/// <summary>
		/// Clones let an edit be checked without changing the stored table.
		/// </summary>
		IDataExchangeTable Clone();
    }
}
