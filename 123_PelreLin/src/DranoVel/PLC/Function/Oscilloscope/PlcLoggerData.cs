using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using Project_LoggerData = PelreLin.DranoVel.ProjectFile.Latest.Project_LoggerData;

namespace PelreLin.DranoVel.Plc.Function.Oscilloscope
{
    /// <summary>
    /// The capture settings of a data logger channel group: how and how often it samples, how many
    /// points, and the trigger address, each kept within the limits of the controller
    /// (PlcOscilloscopeInformation). Copied by an XML round trip (AppendXml / ParseXml).
    /// </summary>
    public class PlcLoggerData : INotifyPropertyChanged
    {
        private LoggerSamplingType samplingType;
        private LoggerSampledMode sampledMode;
        private int samplingPeriod;
        private int samplingNumber;
        private int perChannelMaxSamplingNumber;
        private string samplingNumberRangeText;
        private int triggerAddress;

        public PlcLoggerData(PlcOscilloscopeInformation information)
        {
            MaxSamplingNumber = information.LoggerMaxSamplingNumber;
            MinSamplingNumber = information.LoggerMinSamplingNumber;
            MaxSamplingPeriod = information.LoggerMaxSamplingPeriod;
            MinSamplingPeriod = information.LoggerMinSamplingPeriod;
            MaxTriggerAddress = information.LoggerMaxTriggerAddress;
            MinTriggerAddress = information.LoggerMinTriggerAddress;
            samplingPeriod = MinSamplingPeriod;
            samplingNumber = MaxSamplingNumber;
            perChannelMaxSamplingNumber = MaxSamplingNumber;
            triggerAddress = MinTriggerAddress;
        }

        /// <summary>A copy of the limits of the template, with default values.</summary>
        private PlcLoggerData(PlcLoggerData template)
        {
            MaxSamplingNumber = template.MaxSamplingNumber;
            MinSamplingNumber = template.MinSamplingNumber;
            MaxSamplingPeriod = template.MaxSamplingPeriod;
            MinSamplingPeriod = template.MinSamplingPeriod;
            MaxTriggerAddress = template.MaxTriggerAddress;
            MinTriggerAddress = template.MinTriggerAddress;
            Load(template);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public int MaxSamplingNumber { get; }
        public int MinSamplingNumber { get; }
        public int MaxSamplingPeriod { get; }
        public int MinSamplingPeriod { get; }
        public int MaxTriggerAddress { get; }
        public int MinTriggerAddress { get; }

        /// <summary>The range the sampling number may take; a text set here (the logger clears it when
        /// no channel can record) stands until the per-channel maximum changes.</summary>
        public string SamplingNumberRangeText
        {
            get => samplingNumberRangeText ?? $"{MinSamplingNumber}~{PerChannelMaxSamplingNumber}";
            set => Set(ref samplingNumberRangeText, value);
        }
        public string SamplingPeriodRangeText => $"{MinSamplingPeriod}~{MaxSamplingPeriod}";
        public string TriggerAddressRangeText => $"{MinTriggerAddress}~{MaxTriggerAddress}";

        public LoggerSamplingType SamplingType { get => samplingType; set => Set(ref samplingType, value); }

        public LoggerSampledMode SampledMode { get => sampledMode; set => Set(ref sampledMode, value); }

        public int SamplingPeriod { get => samplingPeriod; set => Set(ref samplingPeriod, value); }

        /// <summary>Points recorded in all; each channel gets PerChannelMaxSamplingNumber of them.</summary>
        public int SamplingNumber { get => samplingNumber; set => Set(ref samplingNumber, value); }

        public int PerChannelMaxSamplingNumber
        {
            get => perChannelMaxSamplingNumber;
            set
            {
                if (Set(ref perChannelMaxSamplingNumber, value))
                {
                    samplingNumberRangeText = null;
                    OnPropertyChanged(nameof(SamplingNumberRangeText));
                }
            }
        }

        public int TriggerAddress { get => triggerAddress; set => Set(ref triggerAddress, value); }

        /// <summary>Takes the values (not the limits) of the other settings.</summary>
        public void Load(PlcLoggerData source)
        {
            if (source == null)
            {
                return;
            }

            SamplingType = source.SamplingType;
            SampledMode = source.SampledMode;
            SamplingPeriod = source.SamplingPeriod;
            SamplingNumber = source.SamplingNumber;
            PerChannelMaxSamplingNumber = source.PerChannelMaxSamplingNumber;
            TriggerAddress = source.TriggerAddress;
        }

        public void AppendXml(XElement source)
        {
            source.Add(new XAttribute(nameof(SamplingType), SamplingType),
                new XAttribute(nameof(SampledMode), SampledMode),
                new XAttribute(nameof(SamplingPeriod), SamplingPeriod),
                new XAttribute(nameof(SamplingNumber), SamplingNumber),
                new XAttribute(nameof(PerChannelMaxSamplingNumber), PerChannelMaxSamplingNumber),
                new XAttribute(nameof(TriggerAddress), TriggerAddress));
        }

        /// <summary>Settings read from XML written by AppendXml, with the template's limits; missing or
        /// unreadable values keep the template's.</summary>
        public static PlcLoggerData ParseXml(XElement source, PlcLoggerData template)
        {
            var result = new PlcLoggerData(template);
            if (source == null)
            {
                return result;
            }

            if (System.Enum.TryParse((string)source.Attribute(nameof(SamplingType)), out LoggerSamplingType type)) result.SamplingType = type;
            if (System.Enum.TryParse((string)source.Attribute(nameof(SampledMode)), out LoggerSampledMode mode)) result.SampledMode = mode;
            if (int.TryParse((string)source.Attribute(nameof(SamplingPeriod)), out int period)) result.SamplingPeriod = period;
            if (int.TryParse((string)source.Attribute(nameof(SamplingNumber)), out int number)) result.SamplingNumber = number;
            if (int.TryParse((string)source.Attribute(nameof(PerChannelMaxSamplingNumber)), out int perChannel)) result.PerChannelMaxSamplingNumber = perChannel;
            if (int.TryParse((string)source.Attribute(nameof(TriggerAddress)), out int address)) result.TriggerAddress = address;
            return result;
        }

        public Project_LoggerData GetLatestProjectStructure(PlcLoggerData data)
        {
            return new Project_LoggerData
            {
                SamplingType = (ProjectFile.Latest.LoggerSamplingType)data.SamplingType,
                SampledMode = (ProjectFile.Latest.LoggerSampledMode)data.SampledMode,
                SamplingPeriod = data.SamplingPeriod,
                SamplingPeriodRangeText = data.SamplingPeriodRangeText,
                SamplingNumber = data.SamplingNumber,
                SamplingNumberRangeText = data.SamplingNumberRangeText,
                PerChannelMaxSamplingNumber = data.PerChannelMaxSamplingNumber,
                TriggerAddress = data.TriggerAddress,
                TriggerAddressRangeText = data.TriggerAddressRangeText,
            };
        }

        public static PlcLoggerData LoadProjectStructure(Project_LoggerData source, PlcLoggerData template)
        {
            var result = new PlcLoggerData(template);
            if (source != null)
            {
                result.SamplingType = (LoggerSamplingType)source.SamplingType;
                result.SampledMode = (LoggerSampledMode)source.SampledMode;
                result.SamplingPeriod = source.SamplingPeriod;
                result.SamplingNumber = source.SamplingNumber;
                result.PerChannelMaxSamplingNumber = source.PerChannelMaxSamplingNumber;
                result.TriggerAddress = source.TriggerAddress;
            }

            return result;
        }

        private bool Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            if (Equals(field, value))
            {
                return false;
            }

            field = value;
            OnPropertyChanged(name);
            return true;
        }

        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
