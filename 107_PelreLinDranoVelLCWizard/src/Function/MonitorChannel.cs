/*
 * Holds the five lamp image paths for one weighing channel, each exposed through
 * GetProperty/SetProperty so bound views see changes. Instances are created by MonitorItem, one
 * per channel, which resets every path to the stop lamp and then switches individual paths to red
 * or green from monitor bits. The class only stores paths and never decides a lamp state itself.
 */
using PelreLin.DranoVel.LCWizard.Interface;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.LCWizard.Function
{
    public class MonitorChannel : UIFramework.Mvvm.ViewModelBase, IMonitorChannel
    {
        /// <summary>
        /// Stop Image
        /// </summary>
        private static readonly string Image_Path_Lamp_Stop = @"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Stop_16x16.png";

        /// <summary>
        /// Lamp path for Measurment stability
        /// </summary>
        public string MeasureStabilityImagePath
        {
            get => GetProperty(() => MeasureStabilityImagePath);
            set => SetProperty(() => MeasureStabilityImagePath, value);
        }

        /// <summary>
        /// Lamp path for No Load
        /// </summary>
        public string NoLoadImagePath
        {
            get => GetProperty(() => NoLoadImagePath);
            set => SetProperty(() => NoLoadImagePath, value);
        }

        /// <summary>
        /// Lamp path for measured voltage out of measuring range
        /// </summary>
        public string OutMeasurmentRangeVoltErrorImagePath
        {
            get => GetProperty(() => OutMeasurmentRangeVoltErrorImagePath);
            set => SetProperty(() => OutMeasurmentRangeVoltErrorImagePath, value);
        }

        /// <summary>
        /// Lamp path for Exceed Load
        /// </summary>
        public string ExceedMaxWeightImagePath
        {
            get => GetProperty(() => ExceedMaxWeightImagePath);
            set => SetProperty(() => ExceedMaxWeightImagePath, value);
        }

        /// <summary>
        /// Lamp path Tuning Error
        /// </summary>
        public string TuningErrorImagePath
        {
            get => GetProperty(() => TuningErrorImagePath);
            set => SetProperty(() => TuningErrorImagePath, value);
        }

        private bool disposedValue;

        /// <summary>
        /// All five lamps start on the stop image, so a channel shows neutral lamps until the first
        /// monitor data arrives.
        /// </summary>
        public MonitorChannel()
        {
            MeasureStabilityImagePath = Image_Path_Lamp_Stop;
            NoLoadImagePath = Image_Path_Lamp_Stop;
            OutMeasurmentRangeVoltErrorImagePath = Image_Path_Lamp_Stop;
            ExceedMaxWeightImagePath = Image_Path_Lamp_Stop;
            TuningErrorImagePath = Image_Path_Lamp_Stop;
        }

        protected virtual void Dispose(bool disposing)
        {
            // Dispose releases nothing and only records that it ran, so extra calls do nothing.
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // 不要更改此代码。请将清理代码放入“Dispose(bool disposing)”方法中
            Dispose(disposing: true);
        }
    }
}
