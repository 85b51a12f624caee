/*
 * Declares the read-only contract through which checker code gets option-dependent rules: which
 * base types are allowed in each declaration context, which variable qualifiers are allowed in
 * each scope, what retain supports, tag count limits, string length range and text length caps.
 * Every member is a get-only property except one membership test, so all values come from whatever
 * class implements the option. The lists are ObservableCollection instances, so a holder of a
 * returned list can subscribe to its change notifications.
 */
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using OptionVariableDbTypeMap = System.Collections.Generic.Dictionary<int, System.Collections.ObjectModel.ObservableCollection<PelreLin.DranoVel.Tag.Type.BaseType>>;

namespace PelreLin.DranoVel.Programming.Checker.Option
{
    #region Interface IVariableOption
    public interface IVariableOption
    {
        /// <summary>
        /// Each of the following base type lists is a separate property per context (general, Eip,
        /// Opcua, C, Sfc, function, variable, input/output, in-out), so a check for one context
        /// reads only its own list.
        /// </summary>
        ObservableCollection<BaseType> GetBaseTypeList
        {
            get;
        }
        ObservableCollection<BaseType> GetEipBaseTypeList
        {
            get;
        }
        ObservableCollection<BaseType> GetOpcuaBaseTypeList
        {
            get;
        }
        ObservableCollection<BaseType> GetCBaseTypeList
        {
            get;
        }
        ObservableCollection<BaseType> GetSfcBaseTypeList
        {
            get;
        }
        ObservableCollection<BaseType> GetFuncBaseTypeList
        {
            get;
        }
        ObservableCollection<BaseType> GetVarBaseTypeList
        {
            get;
        }
        ObservableCollection<BaseType> GetVarInputOutputBaseTypeList
        {
            get;
        }
        ObservableCollection<BaseType> GetVarInOutBaseTypeList
        {
            get;
        }
        /// <summary>
        /// Allowed array element types, kept as one list per scope (program, function block,
        /// function, global) and per Eip, Opcua and C.
        /// </summary>
        ObservableCollection<BaseType> GetProgArrayBaseTypeList
        {
            get;
        }
        ObservableCollection<BaseType> GetFbArrayBaseTypeList
        {
            get;
        }
        ObservableCollection<BaseType> GetFuncArrayBaseTypeList
        {
            get;
        }
        ObservableCollection<BaseType> GetGlobalArrayBaseTypeList
        {
            get;
        }
        ObservableCollection<BaseType> GetEipArrayBaseTypeList
        {
            get;
        }
        ObservableCollection<BaseType> GetOpcuaArrayBaseTypeList
        {
            get;
        }
        ObservableCollection<BaseType> GetCArrayBaseTypeList
        {
            get;
        }
        /// <summary>
        /// Allowed base types for DUT members, separate from the variable lists above.
        /// </summary>
        ObservableCollection<BaseType> GetDutBaseTypeList
        {
            get;
        }
        /// <summary>
        /// Allowed VarQualifier values, one list each for program, function block and global scope.
        /// </summary>
        ObservableCollection<VarQualifier> GetProgVarQualifierList
        {
            get;
        }
        ObservableCollection<VarQualifier> GetFbVarQualifierList
        {
            get;
        }
        ObservableCollection<VarQualifier> GetGlobalVarQualifierList
        {
            get;
        }
        /// <summary>
        /// Retain support is split in two: base types as BaseType items and registers as plain name
        /// strings.
        /// </summary>
        ObservableCollection<BaseType> GetRatainTypeSupportList
        {
            get;
        }
        ObservableCollection<string> GetRetainRegisterSupportList
        {
            get;
        }
        /// <summary>
        /// Eip 的 Tag 數量限制
        /// </summary>
        int EipTagCountLimit
        {
            get;
        }
        /// <summary>
        /// Opcua 的 Tag 數量限制
        /// </summary>
        int OpcuaTagCountLimit
        {
            get;
        }
        /// <summary>
        /// Allowed length range for string types; the interface itself places no bounds on it.
        /// </summary>
        Range GetStringTypeLengthRange
        {
            get;
        }

        /// <summary>
        /// 确认变量入参/出参支持的数据类型列表是否包含传入的类型
        /// </summary>
        /// <param name="type">变量类型</param>
        /// <returns>通过入参类型检测则返回true，否则返回false</returns>
        bool IsVarInOutBaseTypeExist(ElementaryDataType type);
        /// <summary>
        /// Maximum comment and tooltip lengths as plain ints; nothing here constrains their sign or
        /// size.
        /// </summary>
        int CommentMaxLength { get;}
        int ToolTipMaxLength { get;}
        /// <summary>
        /// 判断选项是否支持变量下级注释
        /// </summary>
        bool CanSupportVarSubCmt { get; }

        /// <summary>
        /// 是否需要检查变量名前面有没有多余的0
        /// </summary>
        bool NeedCheckDupZerosAsName{get;}
    }
    #endregion
}
