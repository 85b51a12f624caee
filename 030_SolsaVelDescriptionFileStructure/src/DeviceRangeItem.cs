using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Define.Enum;

namespace SolsaVel.DescriptionFile.Structure
{
    /// <summary>
    /// Description file 的 DeviceRangeItem 屬性。
    /// </summary>
    public class DeviceRangeItem : IDeviceRangeItem
    {
        #region Public Constructors

        /// <summary>
        /// DeviceRangeItem 的建構式。
        /// </summary>
        public DeviceRangeItem()
        {
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// DeviceRangeItem的類型，datatype不同，所要使用的link area也不同
        /// </summary>
        public DataType Type { get; set; }

        /// <summary>
        /// DeviceRangeItem的長度
        /// </summary>
        public long Size { get; set; }

        /// <summary>
        /// 實際gateway要與PLC交換的長度
        /// </summary>
        public long FillSize { get; set; }

        #endregion Public Properties
    }
}
