using PelreLin.DranoVel.LCWizard.Interface;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.TabView;

namespace PelreLin.DranoVel.LCWizard.GUI
{
    /// <summary>
    /// Tab of one channel on the calibration page; its content is the channel's calibration wizard.
    /// </summary>
    public class ParamCalibrationViewModel : UIViewModelBase, ITabItemViewModel
    {
        public ParamCalibrationViewModel(string headerName, ICalibrationChannel calibrationChannel, ILCWizardResource lcResource)
        {
            DisplayName = headerName;
            CalibrationChannel = calibrationChannel;
            CalibrationWizardView = new CalibrationWizardView(calibrationChannel, lcResource);
        }

        public ICalibrationChannel CalibrationChannel { get; private set; }

        public CalibrationWizardView CalibrationWizardView { get; private set; }

        public object Content => CalibrationWizardView;

        public object ContentId => CalibrationChannel;

        protected override void OnDispose()
        {
            CalibrationWizardView?.Dispose();
            CalibrationWizardView = null;
            base.OnDispose();
        }
    }
}
