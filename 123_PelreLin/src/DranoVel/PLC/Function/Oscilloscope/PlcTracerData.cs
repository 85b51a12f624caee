using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using Latest = PelreLin.DranoVel.ProjectFile.Latest;

namespace PelreLin.DranoVel.Plc.Function.Oscilloscope
{
    /// <summary>
    /// The capture settings of a data tracer channel group: sampling, the trigger position, and the
    /// trigger condition (a variable compared, as a bit or as a value of its type, with one or two
    /// values), each kept within the limits of the controller (PlcOscilloscopeInformation).
    /// Copied by an XML round trip (AppendXml / ParseXml).
    /// </summary>
    public class PlcTracerData : INotifyPropertyChanged
    {
        private OscilloscopeSamplingType samplingType;
        private double samplingPeriod;
        private int triggerPosition;
        private OscilloscopeCompareType compareType;
        private OscilloscopeCompareValueType compareValueType;
        private Latest.CompareOperatorType compareOperatorType;
        private Latest.BoolStatus compareBool;
        private double compareValue;
        private double sourceValue;
        private VariableItem triggerVariableItem;

        public PlcTracerData(PlcOscilloscopeInformation information)
        {
            MaxSamplingPeriod = information.TracerMaxSamplingPeriod;
            MinSamplingPeriod = information.TracerMinSamplingPeriod;
            MaxTriggerPosition = information.TracerMaxTriggerPosition;
            MinTriggerPosition = information.TracerMinTriggerPosition;
            samplingPeriod = MinSamplingPeriod;
            triggerPosition = MinTriggerPosition;
        }

        /// <summary>A copy of the limits of the template, with its values.</summary>
        private PlcTracerData(PlcTracerData template)
        {
            MaxSamplingPeriod = template.MaxSamplingPeriod;
            MinSamplingPeriod = template.MinSamplingPeriod;
            MaxTriggerPosition = template.MaxTriggerPosition;
            MinTriggerPosition = template.MinTriggerPosition;
            SamplingType = template.SamplingType;
            SamplingPeriod = template.SamplingPeriod;
            TriggerPosition = template.TriggerPosition;
            CompareType = template.CompareType;
            CompareValueType = template.CompareValueType;
            CompareOperatorType = template.CompareOperatorType;
            CompareBool = template.CompareBool;
            CompareValue = template.CompareValue;
            SourceValue = template.SourceValue;
            TriggerVariableItem = template.TriggerVariableItem;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public int MaxSamplingPeriod { get; }
        public int MinSamplingPeriod { get; }
        public int MaxTriggerPosition { get; }
        public int MinTriggerPosition { get; }

        public OscilloscopeSamplingType SamplingType { get => samplingType; set => Set(ref samplingType, value); }
        public double SamplingPeriod { get => samplingPeriod; set => Set(ref samplingPeriod, value); }
        public int TriggerPosition { get => triggerPosition; set => Set(ref triggerPosition, value); }
        public OscilloscopeCompareType CompareType { get => compareType; set => Set(ref compareType, value); }
        public OscilloscopeCompareValueType CompareValueType { get => compareValueType; set => Set(ref compareValueType, value); }
        public Latest.CompareOperatorType CompareOperatorType { get => compareOperatorType; set => Set(ref compareOperatorType, value); }
        public Latest.BoolStatus CompareBool { get => compareBool; set => Set(ref compareBool, value); }

        /// <summary>The value compared with; in an interval the lower end.</summary>
        public double CompareValue { get => compareValue; set => Set(ref compareValue, value); }

        /// <summary>The upper end of an interval.</summary>
        public double SourceValue { get => sourceValue; set => Set(ref sourceValue, value); }

        /// <summary>The variable whose value triggers the capture; one of the sampled variables.</summary>
        public VariableItem TriggerVariableItem { get => triggerVariableItem; set { triggerVariableItem = value; OnPropertyChanged(); } }

        /// <summary>A BOOL trigger variable is compared as a bit, any other as a value of its data type.</summary>
        public void SetCompareValueType()
        {
            string type = TriggerVariableItem?.DataTypeText?.ToUpperInvariant() ?? string.Empty;
            CompareType = type == "BOOL" ? OscilloscopeCompareType.Bool : OscilloscopeCompareType.Value;
            switch (type)
            {
                case "DWORD": CompareValueType = OscilloscopeCompareValueType.DWord; break;
                case "REAL": CompareValueType = OscilloscopeCompareValueType.Real; break;
                case "LWORD": CompareValueType = OscilloscopeCompareValueType.LWord; break;
                case "LREAL": CompareValueType = OscilloscopeCompareValueType.LReal; break;
                default:
                    CompareValueType = Enum.TryParse(type, out OscilloscopeCompareValueType valueType) ? valueType : OscilloscopeCompareValueType.Word;
                    break;
            }
        }

        public void AppendXml(XElement source)
        {
            source.Add(new XAttribute(nameof(SamplingType), SamplingType),
                new XAttribute(nameof(SamplingPeriod), SamplingPeriod),
                new XAttribute(nameof(TriggerPosition), TriggerPosition),
                new XAttribute(nameof(CompareType), CompareType),
                new XAttribute(nameof(CompareValueType), CompareValueType),
                new XAttribute(nameof(CompareOperatorType), CompareOperatorType),
                new XAttribute(nameof(CompareBool), CompareBool),
                new XAttribute(nameof(CompareValue), CompareValue),
                new XAttribute(nameof(SourceValue), SourceValue));
            if (TriggerVariableItem != null)
            {
                var trigger = new XElement(nameof(TriggerVariableItem));
                TriggerVariableItem.AppendXml(trigger);
                source.Add(trigger);
            }
        }

        /// <summary>Settings read from XML written by AppendXml, with the template's limits; missing values keep the
        /// template's. A trigger variable whose address checkAddress refuses is dropped.</summary>
        public static PlcTracerData ParseXml(XElement source, PlcTracerData template, Func<string, bool> checkAddress)
        {
            var result = new PlcTracerData(template);
            if (source == null)
            {
                return result;
            }

            if (Enum.TryParse((string)source.Attribute(nameof(SamplingType)), out OscilloscopeSamplingType samplingType)) result.SamplingType = samplingType;
            if (double.TryParse((string)source.Attribute(nameof(SamplingPeriod)), NumberStyles.Float, CultureInfo.InvariantCulture, out double period)) result.SamplingPeriod = period;
            if (int.TryParse((string)source.Attribute(nameof(TriggerPosition)), out int position)) result.TriggerPosition = position;
            if (Enum.TryParse((string)source.Attribute(nameof(CompareType)), out OscilloscopeCompareType compareType)) result.CompareType = compareType;
            if (Enum.TryParse((string)source.Attribute(nameof(CompareValueType)), out OscilloscopeCompareValueType valueType)) result.CompareValueType = valueType;
            if (Enum.TryParse((string)source.Attribute(nameof(CompareOperatorType)), out Latest.CompareOperatorType operatorType)) result.CompareOperatorType = operatorType;
            if (Enum.TryParse((string)source.Attribute(nameof(CompareBool)), out Latest.BoolStatus compareBool)) result.CompareBool = compareBool;
            if (double.TryParse((string)source.Attribute(nameof(CompareValue)), NumberStyles.Float, CultureInfo.InvariantCulture, out double compareValue)) result.CompareValue = compareValue;
            if (double.TryParse((string)source.Attribute(nameof(SourceValue)), NumberStyles.Float, CultureInfo.InvariantCulture, out double sourceValue)) result.SourceValue = sourceValue;

            XElement trigger = source.Element(nameof(TriggerVariableItem));
            if (trigger != null)
            {
                XElement variable = trigger.Element("variable");
                VariableItem item = variable == null
                    ? new VariableItem("", null, PelreLin.DranoVel.Tag.VarScope.VAR, false, Latest.MainWorkSheetType.Plc)
                    : new VariableItem(CreateVariableReader().ReadVariable(variable), false, Latest.MainWorkSheetType.Plc);
                item.ParseXml(trigger);
                result.TriggerVariableItem = checkAddress == null || checkAddress(item.Address) ? item : null;
            }

            return result;
        }

        public Latest.Project_TracerData GetLatestProjectStructure(PlcTracerData data)
        {
            var result = new Latest.Project_TracerData
            {
                SamplingType = (Latest.OscilloscopeSamplingType)data.SamplingType,
                SamplingPeriod = data.SamplingPeriod,
                TriggerPosition = data.TriggerPosition,
                CompareType = (Latest.OscilloscopeCompareType)data.CompareType,
                CompareValueType = (Latest.OscilloscopeCompareValueType)data.CompareValueType,
                CompareOperatorType = data.CompareOperatorType,
                CompareBool = data.CompareBool,
                CompareValue = data.CompareValue,
                SourceValue = data.SourceValue,
            };
            data.TriggerVariableItem?.GetLatestProjectStructure(result);
            return result;
        }

        public static PlcTracerData LoadProjectStructure(Latest.Project_TracerData source, PlcTracerData template, Func<string, bool> checkAddress)
        {
            var result = new PlcTracerData(template);
            if (source == null)
            {
                return result;
            }

            result.SamplingType = (OscilloscopeSamplingType)source.SamplingType;
            result.SamplingPeriod = source.SamplingPeriod;
            result.TriggerPosition = source.TriggerPosition;
            result.CompareType = (OscilloscopeCompareType)source.CompareType;
            result.CompareValueType = (OscilloscopeCompareValueType)source.CompareValueType;
            result.CompareOperatorType = source.CompareOperatorType;
            result.CompareBool = source.CompareBool;
            result.CompareValue = source.CompareValue;
            result.SourceValue = source.SourceValue;
            if (source.ProjectVariable?.Variable != null)
            {
                var item = new VariableItem(CreateVariableReader().ReadVariable(source.ProjectVariable.Variable), false, Latest.MainWorkSheetType.Plc);
                item.LoadFromProjectStructure(source);
                result.TriggerVariableItem = checkAddress == null || checkAddress(item.Address) ? item : null;
            }

            return result;
        }

        private static PelreLin.DranoVel.Tag.Parser.VariableReader CreateVariableReader()
        {
            return new PelreLin.DranoVel.Tag.Parser.VariableReader(new PelreLin.DranoVel.Tag.Parser.InitialValueReader())
            {
                VarTypeReader = new PelreLin.DranoVel.Tag.Parser.VarTypeReader()
            };
        }

        private void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            if (!Equals(field, value))
            {
                field = value;
                OnPropertyChanged(name);
            }
        }

        private void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
