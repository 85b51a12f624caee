/*
 * Editor view-model for a C2000 cam that keeps the common editor behaviour and sends its option,
 * import and export commands to ECamAppFunctionalHandlerC2000. Each command casts the controller's
 * cam to ECamDataC2000, which gives null for any other cam type.
 */
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.UI.ViewModel;
using PelreLin.Plc.AS.Motion.ECam.Model;

namespace PelreLin.Plc.AS.Motion.ECam.UI.ViewModel
{
    public class ViewModel_XtraUserControl_ECamEditorExC2000 : ViewModel_XtraUserControl_ECamEditorCommon
    {
        public ViewModel_XtraUserControl_ECamEditorExC2000(ECamData ecamData)
            : base(ecamData)
        { }

        protected override void ShowOptionForm()
        {
            ECamAppFunctionalHandlerC2000.OpenECamPropertyDialog(this._Controller.ECamData as ECamDataC2000);
        }

        protected override void ImportFile()
        {
            ECamAppFunctionalHandlerC2000.OpenECamImportDialog(this._Controller.ECamData as ECamDataC2000);
        }

        protected override void ExportFile()
        {
            ECamAppFunctionalHandlerC2000.OpenECamExportDialog(this._Controller.ECamData as ECamDataC2000);
        }

        /// <summary>
        /// Adds nothing to the base handling of online state changes.
        /// </summary>
        protected override void DoOnlineEventUpdate(bool isOnline)
        {
            base.DoOnlineEventUpdate(isOnline);
        }
    }
}
