/*
 * Specializes the common ECam editor view model: the option, import and export actions open
 * AS-specific dialogs, each given the controller's data cast to ECamDataAS, and two extra menu
 * buttons open the download dialog. CreateMenuBarButtons must run before MultiLanguageImplement
 * and DoOnlineEventUpdate, because both of those dereference the button fields it assigns. Going
 * online disables both buttons.
 */
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.UI.ViewModel;
using PelreLin.Plc.AS.Motion.ECam.Model;
using DevExpress.XtraBars;
using System.Collections.Generic;
using System.Drawing;

namespace PelreLin.Plc.AS.Motion.ECam.UI.ViewModel
{
    public class ViewModel_XtraUserControl_ECamEditorExAS : ViewModel_XtraUserControl_ECamEditorCommon
    {
        /// <summary>
        /// Assigned only in CreateMenuBarButtons, so this is null until that method has run; the
        /// Download field follows the same rule.
        /// </summary>
        private BarButtonItem BarButtonItem_Upload;
        private BarButtonItem BarButtonItem_Download;

        public ViewModel_XtraUserControl_ECamEditorExAS(ECamData ecamData) : base(ecamData)
        {
        }

        protected override void ShowOptionForm()
        {
            // ECam 屬性 --- ECam属性
            ECamAppFunctionalHandlerAS.OpenECamPropertyDialog(_Controller.ECamData as ECamDataAS);
        }

        protected override void ImportFile()
        {
            // ECam Import Dialog --- ECam词条导入Dialog
            ECamAppFunctionalHandlerAS.OpenECamImportDialog(_Controller.ECamData as ECamDataAS);
        }

        protected override void ExportFile()
        {
            // ECam Export Dialog --- ECam词条导出Dialog
            ECamAppFunctionalHandlerAS.OpenECamExportDialog(_Controller.ECamData as ECamDataAS);
        }

        protected override List<LinkPersistInfo> CreateMenuBarButtons()
        {
            List<LinkPersistInfo> theLinkPersistInfos = new List<LinkPersistInfo>();
            BarButtonItem_Upload = _BarButtonCreater.CreateButton(ResourceECamUIAS.ECamUploadSlaveData);
            BarButtonItem_Upload.ImageOptions.Image = ResourceECamUIAS.ecamUpload;
            // Upload and Download open the same dialog, and only the second argument differs:
            // false for Upload and true for Download.
            BarButtonItem_Upload.ItemClick += (sender, e) =>
            {
                ECamAppFunctionalHandlerAS.OpenECamDownloadDialog(_Controller.ECamData as ECamDataAS, false);
            };
            BarButtonItem_Download = _BarButtonCreater.CreateButton(ResourceECamUIAS.ECamDownloadSlaveData);
            BarButtonItem_Download.ImageOptions.Image = ResourceECamUIAS.ecamDownload;
            BarButtonItem_Download.ItemClick += (sender, e) =>
            {
                ECamAppFunctionalHandlerAS.OpenECamDownloadDialog(_Controller.ECamData as ECamDataAS, true);
            };
            // The true argument begins a new group at the Upload link, so a separator is drawn
            // before the pair of buttons.
            theLinkPersistInfos.Add(new LinkPersistInfo(BarButtonItem_Upload, true));
            theLinkPersistInfos.Add(new LinkPersistInfo(BarButtonItem_Download));
            return theLinkPersistInfos;
        }

        protected override void MultiLanguageImplement()
        {
            BarButtonItem_Upload.Caption = ResourceECamUIAS.ECamUploadSlaveData;
            BarButtonItem_Download.Caption = ResourceECamUIAS.ECamDownloadSlaveData;
        }

        protected override void DoOnlineEventUpdate(bool isOnline)
        {
            // The base update runs first, and then this class sets the state of its own buttons.
            base.DoOnlineEventUpdate(isOnline);
            // Same as !isOnline, so the slave-data read/write buttons are enabled only while
            // offline.
            bool isRWEnable = isOnline ? false : true;
            BarButtonItem_Upload.Enabled = isRWEnable;
            BarButtonItem_Download.Enabled = isRWEnable;
        }
    }
}
