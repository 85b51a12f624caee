/*
 * Data type text of a PDO entry, with an optional scale string and swap setting.
 */
namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    /// <summary>
    /// /EtherCATInfo/Descriptions/Devices/Device[##]/Profile/Dictionary/DataTypes/DataType/SubItem[##]/SubItem[##]/Datatype
    /// </summary>
    public interface IEntryTypeDataType
    {
        /// <summary>
        /// 關於型態該值的顯示文字
        /// </summary>
        string Value { get; }

        string Dscale { get; }

        /// <summary>
        /// Nullable, so the swap setting may be absent.
        /// </summary>
        PdoSwapData? SwapData { get; }
    }
}
