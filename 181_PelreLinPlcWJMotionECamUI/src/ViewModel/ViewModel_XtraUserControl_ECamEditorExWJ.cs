using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.UI.ViewModel;
using PelreLin.Plc.WJ.Motion.ECam.Model;

namespace PelreLin.Plc.WJ.Motion.ECam.UI.ViewModel
{
    /// <summary>
    /// Editor view model for the GALTEVIO variant. Export, import and options open the GALTEVIO
    /// dialogs with the controller's cam data cast to ECamDataWJ; any other data type reaches them
    /// as null.
    /// </summary>
    public class ViewModel_XtraUserControl_ECamEditorExWJ : ViewModel_XtraUserControl_ECamEditorCommon
    {

        /// <summary>
        /// Pass ECamDataWJ here so that the dialog commands receive the data instead of null.
        /// </summary>
        public ViewModel_XtraUserControl_ECamEditorExWJ(ECamData ecamData) : base(ecamData)
        {
        }

        #region 執行 Server 端命令
        /// <summary>
        /// 匯出檔案
        /// </summary>
        protected override void ExportFile()
        {
            // 匯出檔案
            ECamAppFunctionalHandlerWJ.OpenECamExportDialog(_Controller.ECamData as ECamDataWJ);
        }

        /// <summary>
        /// 匯入檔案
        /// </summary>
        protected override void ImportFile()
        {
            // 匯入檔案
            ECamAppFunctionalHandlerWJ.OpenECamImportDialog(_Controller.ECamData as ECamDataWJ);
        }

        /// <summary>
        /// 選項
        /// </summary>
        protected override void ShowOptionForm()
        {
            // 選項
            ECamAppFunctionalHandlerWJ.OpenECamPropertyDialog(_Controller.ECamData as ECamDataWJ);
        }
        #endregion

        #region 工具列狀態更新
        /// <summary>
        /// 處理線上更新事件
        /// </summary>
        /// <param name="isOnline"></param>
        protected override void DoOnlineEventUpdate(bool isOnline)
        {
            // Only forwards to the shared logic; this variant adds no toolbar handling of its own.
            base.DoOnlineEventUpdate(isOnline);
        }
        #endregion
    }
}
