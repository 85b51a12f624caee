namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    ///   260 種參數宣告的基本內容：PARAMETER Number,Link Path,DescriptorData Type,Data Size,Parameter Name,Units,Help String,Minimum Value,Maximum Value,Default Value,Scaling Multiplier,Scaling Divisor,Scaling Base,Scaling Offset,Multiplier Link,Divisor Link,Base Link,Offset Link,Decimal Precision
    /// </summary>
    public interface IParamNBase
    {
        /// <summary>
        /// The N of the keyword that declares the parameter; it identifies the parameter within its
        /// section.
        /// </summary>
        uint Number { get; }

        /// <summary>
        ///   根據 EDS File Specification 的規定，參數在被宣告時，其 Reserved 的資料項目必須填入 0，PARAM{N} = , 0，
        ///   但若不為 0 亦不接受解析該 Reserved 的數值進行保留之類的旗標設置
        /// </summary>
        byte Reserved { get; }

        /// <summary>
        /// Null when the file gives no link path size.
        /// </summary>
        byte? LinkPathSize { get; }

        string LinkPath { get; }

        /// <summary>
        /// 收錄 Rev 2.9 暨 EDS File Specification 2011/05 的 Table A-4.38(5) 表列。各 Flags 的名稱在這裡
        /// </summary>
        ushort Descriptor { get; }

        /// <summary>
        ///   EDS File Specification 2016/02 新增的 SHORT STRING、EPATH、EPATH_PORT、N_RATE_{dt} 則仍是維持未收錄的狀態
        ///   （收錄的依據在 cpp 檔案的 s_EtLibCipParamPrivate.cxx 檔案內的 CONST_PARAM_TYPE_IN_RANGE_MAP）
        /// </summary>
        DataType DataType { get; }

        /// <summary>
        /// 若是值為 0，視同不存在 Data Size 的成份
        /// </summary>
        byte DataSize { get; }

        string ParameterName { get; }

        string UnitsString { get; }

        string HelpString { get; }

        /// <summary>
        /// 參數 Value 的最小值
        /// </summary>
        object MinimumValue { get; }

        /// <summary>
        /// 參數 Value 的最大值
        /// </summary>
        object MaximumValue { get; }

        object DefaultValue { get; }

        /// <summary>
        /// 之所以會禁止在定義參數時使用 (215, 288...) 之類的數值或許是因為已經被其他 Flags 占用了
        /// </summary>
        ushort? ScalingMultiplier { get; }

        ushort? ScalingDivider { get; }

        ushort? ScalingBase { get; }

        int? ScalingOffset { get; }

        ushort? MultiplierLink { get; }

        ushort? DivisorLink { get; }

        ushort? BaseLink { get; }

        /// <summary>
        ///   https://www.odva.org/Technology-Standards/EDS-Files/EDS-File-and-Internationalization-FAQs
        ///   Q: Can an 'EDS supplied constraint' on a Variant be overridden by a constraint on a 'subsequently selected' Param row entry?
        ///   A: No.    Is this EDS valid?  Yes
        /// </summary>
        ushort? OffsetLink { get; set; }

        /// <summary>
        /// 可規定範圍是 0 ~ 5。這是 EDS File Specification Rev.2.9 的定義
        /// </summary>
        byte? DecimalPrecision { get; }

        string InternationalParameterName { get; }

        string InternationalEngineeringUnits { get; }

        string InternationalHelpString { get; }

        /// <summary>
        ///   Enum{n} 的使用方法
        /// </summary>
        IEnumN EnumN { get; }

        IFixedN FixedN { get; }
    }
}
