using System.Windows.Forms;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.UI;
using PelreLin.Component.Motion.ECam.UI.ViewModel;
using PelreLin.Plc.AH.Motion.ECam.Model;

namespace PelreLin.Plc.AH.Motion.ECam.UI.ViewModel
{
    /// <summary>
    /// Creates the AH series' cam editor page. The package factory opens no property, import or
    /// export dialog for AH, so the page's option, import and export commands do nothing.
    /// </summary>
    public static class ECamAppFunctionalHandlerAH
    {
        public static Control CreateECamUserControlPage(ECamDataAH ecamData)
        {
            if (ecamData == null)
                return null;
            var control = new XtraUserControl_ECamEditorCommon();
            control.SetModel(new ViewModel_XtraUserControl_ECamEditorExAH(ecamData));
            return control;
        }
    }

    public class ViewModel_XtraUserControl_ECamEditorExAH : ViewModel_XtraUserControl_ECamEditorCommon
    {
        public ViewModel_XtraUserControl_ECamEditorExAH(ECamData ecamData) : base(ecamData)
        {
        }

        protected override void ShowOptionForm()
        {
        }

        protected override void ImportFile()
        {
        }

        protected override void ExportFile()
        {
        }
    }
}
