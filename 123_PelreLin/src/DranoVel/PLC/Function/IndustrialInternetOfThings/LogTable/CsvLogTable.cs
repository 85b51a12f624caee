/*
 * Holds one log row's settings as plain auto-properties, with register type and data type kept as
 * raw integers and no validation or change notification.
 */
namespace PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings.LogTable
{
    internal sealed class CsvLogTable
    {
        public int ID { get; set; }

        public string Name { get; set; }               // 名稱
        public int RegisterType { get; set; }          // 寄存器類型
        public ushort RegisterAddress { get; set; }    // 寄存器地址
        public int DataType { get; set; }              // 數據類型
        public ushort DecimalPlaces { get; set; }      // 小數位數
    }
}
