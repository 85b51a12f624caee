/*
 * A row of the CANopen device mapping table. Address and ParameterName hold raw values but add a
 * suffix or prefix when read: `_L`/`_H` from ByteType for the address, `TxPDo-`/`RxPDo-` from
 * RWAttribute for the name. GetElementaryDataType turns BitLength into the element type for the
 * PDO tag.
 */
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.CANopen
{
    /// <summary>
    /// 功能描述: CANopen Device 映射表的行对象
    /// </summary>
    public class DeviceMappingTable : ViewModelBase
    {
        string parameterName;
        /// <summary>
        /// Holds the address exactly as set. The `_L`/`_H` suffix exists only in the getter's
        /// result, so writing a value read from Address back into Address stores the suffix as part
        /// of the raw address.
        /// </summary>
        string address = null;

        /// <summary>
        /// ByteType属性 CANOpen规范的PDO属性(高低位区分)
        /// </summary>
        public ByteType ByteType { get; set; }

        /// <summary>
        /// 读写属性 CANOpen规范的PDO属性(读写)
        /// </summary>
        public RWAttribute RWAttribute { get; set; }

        /// <summary>
        /// RowNumber属性 行号 兼容PDOEditor中的CanMapDataTable
        /// </summary>
        public int RowNumber { get; set; }

        /// <summary>
        /// 标志是否显示高位 低位
        /// </summary>
        public bool IsDisplayHighLowByte { get;  set; }

        /// <summary>
        /// Address属性 CAN地址 防止出现名称重复现象 添加L H后缀
        /// </summary>
        public string Address
        {
            get
            {
                string extra = null;
                // The suffix is added only when the high/low flag is on and an address exists. For
                // example, "100" with ByteType.LowByte reads as "100_L". Every ByteType other than
                // LowByte gives "_H".
                if (IsDisplayHighLowByte && !string.IsNullOrEmpty(address))
                {
                    extra = this.ByteType == ByteType.LowByte ? "_L" : "_H";
                    return address + extra;
                }

                return address;
            }
            set
            {
                this.SetProperty(ref address, value, () => this.Address);
            }
        }

        /// <summary>
        /// 参数名称属性
        /// </summary>
        public string ParameterName
        {
            get
            {
                #region 拼数据字典参数改进
                // RWAttribute.Read gives the "TxPDo-" prefix. Every other attribute value gives
                // "RxPDo-".
                string extra = (this.RWAttribute == RWAttribute.Read) ? "TxPDo-" : "RxPDo-";
                // A null or empty name comes back as it is, with no prefix, so an unset name still
                // reads as unset.
                if (string.IsNullOrEmpty(this.parameterName))
                {
                    return parameterName;
                }                
                return extra + parameterName;
                #endregion
            }
            set
            {
                this.SetProperty(ref parameterName, value, () => this.ParameterName);
            }
        }

        public string TagName
        {
            get
            {
                // TagName has no backing field. It is kept in the ViewModelBase property store and
                // raises change notification through it.
                return this.GetProperty(() => this.TagName);
            }
            set
            {
                this.SetProperty(() => this.TagName, value);
            }
        }

        /// <summary>
        /// 位长度
        /// </summary>
        public int BitLength { get; set; }

        /// <summary>
        /// COB ID
        /// </summary>
        public uint COBID { get; set; }

        /// <summary>
        /// 获取PDO QTag对应的元素位宽
        /// </summary>
        /// <returns></returns>
        public ElementaryDataType GetElementaryDataType()
        {
            ElementaryDataType edt = ElementaryDataType.WORD;
            // 8 and 16 bits both give WORD, 32 gives DWORD and 64 gives LWORD. Any other length
            // keeps the WORD default set above.
            switch (this.BitLength)
            {
                case 8:
                    edt = ElementaryDataType.WORD;
                    break;

                case 16:
                    edt = ElementaryDataType.WORD;
                    break;

                case 32:
                    edt = ElementaryDataType.DWORD;
                    break;

                case 64:
                    edt = ElementaryDataType.LWORD;
                    break;
            }
            return edt;
        }
    }
}
