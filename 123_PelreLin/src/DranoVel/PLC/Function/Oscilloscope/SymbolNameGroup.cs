/*
 * A view-model row that pairs a symbol name with its data type. Values are kept in the base
 * class's property store, so the setters raise change notifications. The SymbolDataType getter
 * computes its text on each read by converting SymbolDataTypeEnum, using the same converter that
 * SourceNameGroup uses.
 */
using PelreLin.DranoVel.Communication.ScopeIPC;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Plc.Function.Oscilloscope
{
    /// <summary>
    /// 符號名稱與其資料型態
    /// </summary>
    public class SymbolNameGroup : ViewModelBase
    {
        /// <summary>
        /// 符號名稱
        /// </summary>
        public string SymbolName
        {
            get
            {
                return this.GetProperty(() => this.SymbolName);
            }
            set
            {
                this.SetProperty(() => this.SymbolName, value);
            }
        }

        /// <summary>
        /// 資料型態的顯示文字, 由 SymbolDataTypeEnum 轉換而得
        /// </summary>
        public string SymbolDataType
        {
            get
            {
                return VarInfo.CoonvertToSpecificSourceType(this.GetProperty(() => this.SymbolDataTypeEnum));
            }
            set
            {
                // The getter ignores whatever is stored here and always converts
                // SymbolDataTypeEnum, so set SymbolDataTypeEnum to change what is displayed.
                this.SetProperty(() => this.SymbolDataType, value);
            }
        }

        /// <summary>
        /// 資料型態
        /// </summary>
        public VarSrc_Types SymbolDataTypeEnum
        {
            get
            {
                return this.GetProperty(() => this.SymbolDataTypeEnum);
            }
            set
            {
                this.SetProperty(() => this.SymbolDataTypeEnum, value);
            }
        }
    }
}
