using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Product.Function.SystemErrorInfo
{
    /// <summary>
    /// 報警表格
    /// </summary>
    public class ErrorInformationTable : UIViewModelBase
    {
        /// <summary>
        /// 原因
        /// </summary>
        public string AlarmReason { get { return GetProperty(() => AlarmReason); } set { SetProperty(() => AlarmReason, value); } }

        /// <summary>
        /// 處理方法
        /// </summary>
        public string AlarmHandle { get { return GetProperty(() => AlarmHandle); } set { SetProperty(() => AlarmHandle, value); } }
    }
}
