/*
 * Adapts the common ECam editor view model to corner data by sending its option, import and export
 * actions to the corner handler's dialog methods, while online updates keep the base behaviour.
 */
using PelreLin.Component.Motion.ECam.UI.ViewModel;
using PelreLin.Plc.Corner.Motion.ECam.Model;
using PelreLin.Component.Common.UI.ViewModel;
using System.Windows.Forms;
using ECamModel = PelreLin.Component.Motion.ECam.Model;
using Utils = PelreLin.Component.Common.Utils;
using ECamUI = PelreLin.Component.Motion.ECam.UI;

namespace PelreLin.Plc.Corner.Motion.ECam.UI.ViewModel
{
    public class ViewModel_XtraUserControl_ECamEditorCorner : ECamUI.ViewModel.ViewModel_XtraUserControl_ECamEditorCommon
    {
        public ViewModel_XtraUserControl_ECamEditorCorner(ECamModel.ECamData ecamData) : base(ecamData)
        {

        }

		#region override and virtual methods
		protected override void ShowOptionForm()
        {
             // The controller's data is cast with as, so data that is not ECamDataCorner reaches
             // the handler as null; the import and export overrides do the same.
             ECamAppFunctionalHandlerCorner.OpenECamPropertyDialog(this._Controller.ECamData as ECamDataCorner);
        }

        protected override void ImportFile()
        {
             ECamAppFunctionalHandlerCorner.OpenECamImportDialog(this._Controller.ECamData as ECamDataCorner);
        }

        protected override void ExportFile()
        {
            ECamAppFunctionalHandlerCorner.OpenECamExportDialog(this._Controller.ECamData as ECamDataCorner);
        }

        protected override void DoOnlineEventUpdate(bool isOnline)
        {
            base.DoOnlineEventUpdate(isOnline);
        }
        #endregion
    }
}
