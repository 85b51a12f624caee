/*
 * A view-model row that pairs a sampling source name with its source type. Values are kept in the
 * base class's property store, so the setters raise change notifications. The type text is not
 * stored separately: the SourceType getter converts the current SourceTypeEnum each time it is
 * read.
 */
using PelreLin.DranoVel.Communication.ScopeIPC;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Plc.Function.Oscilloscope
{
    /// <summary>
    /// 取樣來源名稱與其來源類型
    /// </summary>
    public class SourceNameGroup : ViewModelBase
    {
        /// <summary>
        /// 來源名稱
        /// </summary>
        public string SourceName
        {
            get
            {
                return this.GetProperty(() => this.SourceName);
            }
            set
            {
                this.SetProperty(() => this.SourceName, value);
            }
        }

        /// <summary>
        /// 來源類型的顯示文字, 由 SourceTypeEnum 轉換而得
        /// </summary>
        public string SourceType
        {
            get
            {
                return VarInfo.CoonvertToSpecificSourceType(this.GetProperty(() => this.SourceTypeEnum));
            }
            set
            {
                // The getter ignores whatever is stored here and always converts SourceTypeEnum,
                // so set SourceTypeEnum to change the displayed text.
                this.SetProperty(() => this.SourceType, value);
            }
        }

        /// <summary>
        /// 來源類型
        /// </summary>
        public VarSrc_Types SourceTypeEnum
        {
            get
            {
                return this.GetProperty(() => this.SourceTypeEnum);
            }
            set
            {
                this.SetProperty(() => this.SourceTypeEnum, value);
            }
        }
    }
}
