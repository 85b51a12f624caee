/*
 * Describes one step of a calibration sequence for display: its order, the total count, the weight
 * parameter it uses, an info text, a note image and a lamp image. The constructor picks the text
 * and the note image from the order alone. SetStableMeasurementLamp later swaps the lamp image and
 * raises StableMeasurementLampChanged. ViewNextBtnOnClick holds the owner's handler for moving on
 * from this step, and Dispose drops the parameter and both callbacks.
 */
using PelreLin.DranoVel.LCWizard.Interface;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using System;
using System.Text;

namespace PelreLin.DranoVel.LCWizard.Function
{
    public class CalibrationProcessItem : LayoutViewModel, ICalibrationProcessItem
    {
        public int CalibrationOrder
        {
            get { return this.GetProperty(() => CalibrationOrder); }
            private set { this.SetProperty(() => CalibrationOrder, value); }
        }

        public int TotalCalibrationTimes
        {
            get { return this.GetProperty(() => TotalCalibrationTimes); }
            private set { this.SetProperty(() => TotalCalibrationTimes, value); }
        }

        /// <summary>
        /// May be null; CalibrationChannel passes null for its final step.
        /// </summary>
        public ILCParameterItem WeightParameter
        {
            get { return this.GetProperty(() => WeightParameter); }
            private set { this.SetProperty(() => WeightParameter, value); }
        }

        public string StableMeasurementImagePath
        {
            get { return this.GetProperty(() => StableMeasurementImagePath); }
            private set { this.SetProperty(() => StableMeasurementImagePath, value); }
        }

        public string MeasurementInfoString
        {
            get { return this.GetProperty(() => MeasurementInfoString); }
            private set { this.SetProperty(() => MeasurementInfoString, value); }
        }

        public string CalibrationNoteImagePath
        {
            get { return this.GetProperty(() => CalibrationNoteImagePath); }
            private set { this.SetProperty(() => CalibrationNoteImagePath, value); }
        }

        public Action StableMeasurementLampChanged { get; set; }

        /// <summary>
        /// Receives this step itself, so one handler can serve every step and read its
        /// CalibrationOrder.
        /// </summary>
        public Func<ICalibrationProcessItem, bool> ViewNextBtnOnClick { get; set; }

        private readonly string NoLoadImagePath = @"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/LoadCell/CMS_LC-unload.jpg";
        private readonly string WithLoadImagePath = @"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/LoadCell/CMS_LC-load.jpg";
        private static readonly string Image_Path_Lamp_Stop = @"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Stop_16x16.png";

        public CalibrationProcessItem(ILCParameterItem param, int order, int totalTimes)
        {
            this.WeightParameter = param;
            this.CalibrationOrder = order;
            this.TotalCalibrationTimes = totalTimes;

            // Every step starts with the stop lamp and WithLoadImagePath, and only order 0
            // replaces that note image.
            this.StableMeasurementImagePath = Image_Path_Lamp_Stop;
            this.CalibrationNoteImagePath = WithLoadImagePath;
            // Order 0 is tested first, so with a total of 0 the single step shows the no-load
            // text. With a total of 3, order 0 is no-load, orders 1 and 2 are with-load and order
            // 3 is final.
            if (this.CalibrationOrder == 0)
            {
                this.MeasurementInfoString = UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_LC_WIZARD_STR_CALIBRATION_INFO_NO_LOAD");
                this.CalibrationNoteImagePath = NoLoadImagePath;
            }
            else
            if (this.CalibrationOrder >= TotalCalibrationTimes)
            {
                this.MeasurementInfoString = UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_LC_WIZARD_STR_CALIBRATION_INFO_FINAL");
            }
            else
            {
                this.MeasurementInfoString = UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_LC_WIZARD_STR_CALIBRATION_INFO_WITH_LOAD");
            }
        }

        /// <summary>
        /// The path is stored before the callback fires, so a listener reading
        /// StableMeasurementImagePath sees the new value.
        /// </summary>
        public void SetStableMeasurementLamp(string imgPath)
        {
            this.StableMeasurementImagePath = imgPath;
            this.StableMeasurementLampChanged?.Invoke();
        }

        #region IDisposable Support

        private bool disposedValue = false;

        /// <summary>
        /// The body runs once and does not read the disposing flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                this.WeightParameter = null;
                this.StableMeasurementLampChanged = null;
                this.ViewNextBtnOnClick = null;
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion IDisposable Support
    }
}
