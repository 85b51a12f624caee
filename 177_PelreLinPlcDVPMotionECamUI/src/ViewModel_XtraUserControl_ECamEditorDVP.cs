/*
 * Adapts the common cam editor view model to DVP cams by sending its settings, import and export
 * actions to the static handlers of ECamAppFunctionalHandlerDVP. Each override passes the
 * controller's cam cast to ECamDataDVP, and the online update adds nothing to the base behaviour.
 */
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.UI;
using PelreLin.Component.Motion.ECam.UI.ViewModel;
using PelreLin.Plc.DVP.Motion.ECam.Model;
using System.Windows.Forms;

namespace PelreLin.Plc.DVP.Motion.ECam.UI
{
    public class ViewModel_XtraUserControl_ECamEditorDVP : ViewModel_XtraUserControl_ECamEditorCommon
    {
        public ViewModel_XtraUserControl_ECamEditorDVP(ECamData ecamData) : base(ecamData) { }
        protected override void ShowOptionForm()
        {
            ECamAppFunctionalHandlerDVP.OpenECamPropertyDialog(_Controller.ECamData as ECamDataDVP);
        }
        protected override void ImportFile()
        {
            ECamAppFunctionalHandlerDVP.OpenECamImportDialog(_Controller.ECamData as ECamDataDVP);
        }
        protected override void ExportFile()
        {
            ECamAppFunctionalHandlerDVP.OpenECamExportDialog(_Controller.ECamData as ECamDataDVP);
        }

        protected override void DoOnlineEventUpdate(bool isOnline)
        {
            base.DoOnlineEventUpdate(isOnline);
        }
    }
}
