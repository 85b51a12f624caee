/*
 * Holds one step of a temperature program as a bindable row and keeps its goal temperature text
 * and execution time in step with two parameter items. User edits through the GoalTemperture and
 * ExecutionTimeIndex setters are written into the parameters' buffers. Buffer changes on the
 * parameters flow back through PropertyChanged handlers into the private fields, which then raise
 * notifications by hand. Temperatures in both directions pass through
 * TransferTempertureValueEvent, whose returned value and IsRound flag decide the stored text and
 * the tooltip. Steps are saved to and loaded from Step XML elements, and OnDispose detaches the
 * parameter handlers.
 */
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Tc.Function.Parameter;
using PelreLin.DranoVel.Tc.Function.Tool.TemperatureProgramPlanning.Enum;
using PelreLin.DranoVel.Tc.Function.Tool.TemperatureProgramPlanning.Interface;
using PelreLin.DranoVel.UIFramework;
using System;
using System.ComponentModel;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Tc.Function.Tool.TemperatureProgramPlanning.Models
{
    public class TcProgramPlanData : UIViewModelBase, IXMLInfo
    {
        private const string Step = "Step";
        /// <summary>
        /// The flag is false when the GoalTemperture setter calls the handler and true when a
        /// parameter buffer change calls it. A null result means no adjustment is applied. With
        /// several handlers attached, only the last one's return value is seen.
        /// </summary>
        public event Func<decimal, bool, TempertureValueEventArgs> TransferTempertureValueEvent;
        #region Property
        /// <summary>
        /// Set by the constructor or by ParserXml; UpdateEditable compares against it.
        /// </summary>
        public int Index { get; private set; }
        
        IParameterItem TempertureParameter;
        private string goalTemperture = "0";
        public string GoalTemperture
        {
            get { return goalTemperture; }
            set
            {
                if (goalTemperture != value)
                {
                    // A lone "-0" is stored as "0", so the "0" check in CellToolTip still treats
                    // it as zero.
                    if (value == "-0")
                        SetProperty(ref goalTemperture, "0");
                    else
                        SetProperty(ref goalTemperture, value);

                    if (TransferTempertureValueEvent != null)
                    {
                        decimal convValue = 0;
                        // Text that does not parse leaves convValue at 0, and that 0 is what the
                        // handler receives.
                        decimal.TryParse(goalTemperture, out convValue);
                        var args = TransferTempertureValueEvent(convValue, false);
                        if (args != null)
                        {
                            (TempertureParameter as TcParameter).BufferValue = (double)args.Value;
                            // Clearing isRounding after a direct edit hides the rounding tooltip
                            // until a parameter-driven update sets it again.
                            isRounding = false;
                        }
                    }
                    // Upadte sets isImport so that copying a whole step does not raise DataChanged
                    // once per field.
                    if (isImport==false)
                    {
                        RaisePropertyChanged("DataChanged");
                    }
                }
            }
        }

        IParameterItem TimeParameter;
        /// <summary>
        /// Holds TcProgramPlanStringToTimeFormat.NegativeNumber when the time parameter's text is
        /// "-".
        /// </summary>
        private decimal executionTimeIndex;

        public decimal ExecutionTimeIndex
        {
            get { return executionTimeIndex; }
            set
            {
                if (executionTimeIndex != value)
                {
                    executionTimeIndex = value;
                    // The sentinel is written to the parameter as the text "-" rather than as a
                    // number.
                    if (executionTimeIndex == TcProgramPlanStringToTimeFormat.NegativeNumber)
                        (TimeParameter as TcParameter).BufferValueText = "-";
                    else
                        (TimeParameter as TcParameter).BufferValue = (double)executionTimeIndex;
                    if (isImport == false)
                    {
                        RaisePropertyChanged("DataChanged");
                    }
                }
            }
        }
        public TimeFormat Format { get; set; }

        public bool IsEditable { get => GetProperty(() => IsEditable); set => SetProperty(() => IsEditable, value); }
        #endregion
        #region construct

        private TcProgramPlanData(int index, TimeFormat timeFormat)
        {
            Index = index;
            Format = timeFormat;
        }
        /// <summary>
        /// Leaves both parameters unset, so setting GoalTemperture with a handler attached or setting
        /// ExecutionTimeIndex would dereference null.
        /// </summary>
        public TcProgramPlanData(XElement source, out bool state)
        {
            state = ParserXml(source);
        }
        /// <summary>
        /// Subscribes to both parameters, so the instance must be disposed to detach those
        /// handlers.
        /// </summary>
        public TcProgramPlanData(int index, TimeFormat timeFormat, IParameterItem tempertureItem = null, IParameterItem timeItem = null) : this(index, timeFormat)
        {
            if (tempertureItem != null)
            {
                //init PV Values
                TempertureParameter = tempertureItem;
                tempertureItem.PropertyChanged += TempItem_PropertyChanged;
                var tvalue = tempertureItem.DefaultValueText;
                // The result equals BufferValueText in both branches. It is assigned to the field,
                // bypassing the setter, so no handler call and no DataChanged happen during
                // construction.
                if (tvalue != tempertureItem.BufferValueText)
                    tvalue = tempertureItem.BufferValueText;

                goalTemperture = tvalue;
            }
            if (timeItem != null)
            {
                //init PV Values
                TimeParameter = timeItem;
                timeItem.PropertyChanged += TimeItem_PropertyChanged;
                // Reads the initial time from the parameter, which also raises ExecutionTimeIndex
                // and DataChanged.
                UpdateExectionTime(timeItem);
            }
        }

        protected override void OnLanguageChanged()
        {
            // The tooltip text comes from the language manager, so bindings must re-read it when
            // the language changes.
            RaisePropertyChanged("CellToolTip");
            base.OnLanguageChanged();
        }
        #endregion

        #region Public methods


        /// <summary>
        /// Rows whose Index is at or below idx become editable. For example, idx 3 unlocks steps 0
        /// through 3 and locks step 4 onward.
        /// </summary>
        public void UpdateEditable(int idx)
        {
            if (Index <= idx)
            {
                IsEditable = true;
            }
            else
            {
                IsEditable = false;
            }
        }

        #region XML Hanlde 
        /*
         * XML Structure
         * 
         * TemperatureTable
         * |_Step
         * |   |_Index
         * |   |_GoalTemperture
         * |   |_ExecutionTimeIndex
         * |   
         * |_Step
         * 
        */
        public void AppendXml(XElement source)
        {
            // The sentinel time is written as its plain number, and ParserXml reads it back
            // unchanged.
            var element = new XElement(Step);

            //add Index Attr
            element.Add(new XAttribute("Index", Index.ToString()));

            //add GoalTemperture Attr
            element.Add(new XAttribute("GoalTemperture", GoalTemperture.ToString()));

            //add ExecutionTimeIdx Attr
            element.Add(new XAttribute("ExecutionTimeIndex", ExecutionTimeIndex.ToString()));

            //add Format Attr
            element.Add(new XAttribute("Format", Format.ToString()));

            //add element to Source
            source.Add(element);
        }
        /// <summary>
        /// xml to data
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public bool ParserXml(XElement source)
        {
            // Returns true unless an exception escapes. A missing or unparsable Index or Format
            // keeps the previous value, but an unparsable ExecutionTimeIndex becomes 0.
            bool isSuccess = false;
            try
            {
                string fetchIndex = source.Attribute("Index")?.Value;
                if (!string.IsNullOrEmpty(fetchIndex))
                {
                    int temp = 0;
                    if (int.TryParse(fetchIndex, out temp))
                        Index = temp;
                }

                string fetchGoalTemperture = source.Attribute("GoalTemperture")?.Value;
                if (!string.IsNullOrEmpty(fetchGoalTemperture))
                    goalTemperture = fetchGoalTemperture;

                string fetchFormat = source.Attribute("Format")?.Value;
                if (!string.IsNullOrEmpty(fetchFormat) && System.Enum.TryParse(fetchFormat, out TimeFormat timeFormat))
                    Format = timeFormat;

                string fetchTime = source.Attribute("ExecutionTimeIndex")?.Value;
                if (!string.IsNullOrEmpty(fetchTime))
                {
                    decimal time = 0;
                    decimal.TryParse(fetchTime, out time);
                    executionTimeIndex = time;
                }

                isSuccess = true;
            }
            catch (Exception) { }
            return isSuccess;
        }
        #endregion

        /// <summary>
        /// Copies through the setters so that the bound parameters receive the values, while
        /// isImport keeps DataChanged silent until both fields are set.
        /// </summary>
        public void Upadte(TcProgramPlanData data)
        {
            //upadte value
            isImport = true;
            GoalTemperture = data.GoalTemperture;
            ExecutionTimeIndex = data.ExecutionTimeIndex;
            isImport = false;
        }
        public void UpdateFormPointChange()
        {
            // Re-runs the handler on the current buffer text without raising DataChanged.
            UpdateTemperture(TempertureParameter.BufferValueText, false);
        }
        #endregion

        #region Private methods
        void TimeItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "BufferValueText")
            {
                UpdateExectionTime(TimeParameter);
            }
        }

        void UpdateExectionTime(IParameterItem item)
        {
            if (item is TcParameter)
            {
                var tcParameter = item as TcParameter;
                // If the buffer still equals the default, the default text is parsed. Otherwise
                // "-", or any text that parses to zero but contains "-", maps to the sentinel;
                // "-0" is one example. Any other text is parsed, and unparsable text gives 0.
                if (tcParameter.DefaultValueText != tcParameter.BufferValueText)
                {
                    if (tcParameter.BufferValueText.Equals("-"))
                    {
                        executionTimeIndex = TcProgramPlanStringToTimeFormat.NegativeNumber;
                    }
                    else
                    {
                        decimal tempDicimalVal = 0;
                        decimal.TryParse(tcParameter.BufferValueText, out tempDicimalVal);
                        if (tempDicimalVal == 0 && tcParameter.BufferValueText.Contains("-"))
                        {
                            executionTimeIndex = TcProgramPlanStringToTimeFormat.NegativeNumber;
                        }
                        else
                        {
                            executionTimeIndex = tempDicimalVal;
                        }
                    }
                }
                else
                {
                    decimal bufferValueDicimal = 0;
                    decimal.TryParse(tcParameter.DefaultValueText, out bufferValueDicimal);
                    executionTimeIndex = bufferValueDicimal;
                }
                // The field was set directly so the ExecutionTimeIndex setter does not run,
                // because that setter would write the value back into the same parameter. The
                // notifications are therefore raised here by hand.
                RaisePropertyChanged("ExecutionTimeIndex");
                RaisePropertyChanged("DataChanged");
            }
        }

        void TempItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "BufferValueText")
            {
                UpdateTemperture(TempertureParameter.BufferValueText);
            }
        }

        void UpdateTemperture(string valueText, bool raiseUI = true)
        {
            decimal convValue = 0.1m; //預設取最小值
            // Empty or unparsable text leaves goalTemperture unchanged.
            if (!string.IsNullOrEmpty(valueText) && decimal.TryParse(valueText, out convValue))
            {
                if (TransferTempertureValueEvent != null)
                {
                    var args = TransferTempertureValueEvent(convValue, true);
                    if (args == null)
                        return;
                    // The handler's value replaces the text, and its IsRound flag drives whether
                    // CellToolTip shows.
                    goalTemperture = args.Value.ToString();
                    isRounding = args.IsRound;
                    RaisePropertyChanged("GoalTemperture");
                    RaisePropertyChanged("CellToolTip");
                    if (raiseUI)
                    {
                        RaisePropertyChanged("DataChanged");
                    }
                }
                else
                {
                    // With no handler attached, the parsed text is kept as-is and no notification
                    // is raised.
                    goalTemperture = convValue.ToString();
                }
            }

        }

        /// <summary>
        /// Detaching stops the parameters from calling back into a disposed row.
        /// </summary>
        protected override void OnDispose()
        {
            //解除 PV連結
            if (TempertureParameter != null)
                TempertureParameter.PropertyChanged -= TempItem_PropertyChanged;
            if (TimeParameter != null)
                TimeParameter.PropertyChanged -= TimeItem_PropertyChanged;
            TempertureParameter = null;
            TimeParameter = null;
            base.OnDispose();
        }
        #endregion


        bool isImport = false;
        /// <summary>
        /// Set from IsRound on parameter-driven updates and cleared by the GoalTemperture setter.
        /// </summary>
        bool isRounding = false;
        public string CellToolTip
        {
            get
            {
                // The tooltip shows only for a nonzero temperature that the handler reported as
                // rounded.
                if (goalTemperture != "0" && isRounding)
                {
                    return UIFrameworkManager.LanguageManager.GetString("CMS_TEMPERATURE_MONITOR_SEPARATOR_TOOLTIP");
                }
                else
                    return null;
            }
        }
    }

    /// <summary>
    /// Returned by TransferTempertureValueEvent handlers; Value is the temperature to use, and
    /// IsRound feeds the tooltip.
    /// </summary>
    public class TempertureValueEventArgs
    {
        public TempertureValueEventArgs()
        {
        }

        public bool IsRound { get; set; }
        public decimal Value { get; set; }
    }
}
