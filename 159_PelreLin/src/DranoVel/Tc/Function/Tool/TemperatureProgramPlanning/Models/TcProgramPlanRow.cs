/*
 * Holds one temperature-program row as a view model and keeps its three row-level values and eight
 * step items in two-way sync with a list of parameter items. The row can also be built from XML or
 * written to it. Parameter 0 backs EffectiveStep, 1 backs ExecutionLoop and 2 backs
 * ContinuePattern, while 3 to 10 and 11 to 18 feed the step data. Setters write into a parameter's
 * BufferValue, and handlers on each parameter's BufferValueText push changes back, with a flag per
 * value stopping the echo. Row-level edits raise DataChanged except while isImport is set in
 * UpdateDataFromRow.
 */
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Tc.Function.Parameter;
using PelreLin.DranoVel.Tc.Function.Tool.TemperatureProgramPlanning.Enum;
using PelreLin.DranoVel.Tc.Function.Tool.TemperatureProgramPlanning.Interface;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Tc.Function.Tool.TemperatureProgramPlanning.Models
{
    /// <summary>
    /// Dispose releases the handlers this row attaches to its step items and to parameters 0 to 2.
    /// </summary>
    public class TcProgramPlanRow : ViewModelBase, ITcProgramPlanRow, IXMLInfo
    {
        private Guid id;
        /// <summary>
        /// Element name that AppendXml writes for each row.
        /// </summary>
        private const string PROCEDURE = "Procedure";

        /// <summary>
        /// Step items in index order, built by InitStepData or refilled by ParserXml; GetStepDate
        /// returns a prefix of them.
        /// </summary>
        private List<TcProgramPlanData> stepItems;
        private List<EnumToMultiLanguage<Pattern>> patternSources;
        /// <summary>
        /// Allowed step indices 0 to 7; lookups against this list with FirstOrDefault turn any
        /// number outside it into 0.
        /// </summary>
        private List<int> effectiveSteps;
        private List<IParameterItem> parameterItems;
        private int effectiveStep;
        private int executionLoop;
        /// <summary>
        /// These three flags are set while a parameter's own change is applied, so the matching
        /// setter does not write the same value back into that parameter.
        /// </summary>
        private bool isStepPropertyChanged;
        private bool isExectionPropertyChanged;
        private bool isContiunPatternPropertyChanged;
        private EnumToMultiLanguage<Pattern> continuePattern;
        /// <summary>
        /// Set by GetStepDate and cleared by ResetFlag; exposed as IsGetData.
        /// </summary>
        private bool isGet;
        /// <summary>
        /// True only inside UpdateDataFromRow, where it suppresses the row-level DataChanged
        /// notifications.
        /// </summary>
        private bool isImport;
        private bool disposedValue;

        /// <summary>
        /// The setter discards its value, so id is only assigned by the first constructor's new
        /// Guid or by ParserXml.
        /// </summary>
        public Guid ID { get { return this.id; } set { } }

        public bool IsGetData { get { return this.isGet; } }

        public IEnumerable<int> EffectiveSteps => this.effectiveSteps;
        public int EffectiveStep
        {
            get { return this.effectiveStep; }
            // A new step refreshes which step items are editable, is mirrored into parameter 0
            // unless the change came from that parameter, and signals DataChanged outside an
            // import. UpdateDataEditable needs stepItems to exist, which is why construction
            // writes the field directly.
            set
            {
                if (this.effectiveStep != value)
                {
                    this.SetProperty(ref this.effectiveStep, value);
                    this.UpdateDataEditable();
                    if (!isStepPropertyChanged)
                        this.SetBufferValueToParameter(0, this.effectiveStep);
                    if (!isImport)
                        this.RaisePropertyChanged("DataChanged");
                }
            }
        }

        /// <summary>
        /// Same sync pattern as EffectiveStep, against parameter 1, without any editability
        /// refresh.
        /// </summary>
        public int ExecutionLoop
        {
            get { return this.executionLoop; }
            set
            {
                if (this.executionLoop != value)
                {
                    this.SetProperty(ref this.executionLoop, value);
                    if (!this.isExectionPropertyChanged)
                        this.SetBufferValueToParameter(1, this.executionLoop);
                    if (!isImport)
                        this.RaisePropertyChanged("DataChanged");
                }
            }
        }

        public EnumToMultiLanguage<Pattern> PatternID
        {
            get { return this.GetProperty(() => this.PatternID); }
            set { this.SetProperty(() => this.PatternID, value); }
        }

        /// <summary>
        /// Built once on first read from every Pattern value except PatternStop and then cached, so
        /// ContinuePattern lookups return the same instances each time.
        /// </summary>
        public IEnumerable<EnumToMultiLanguage<Pattern>> PatternSources
        {
            get
            {
                if (this.patternSources == null)
                {
                    this.patternSources = new List<EnumToMultiLanguage<Pattern>>();
                    foreach (Pattern type in System.Enum.GetValues(typeof(Pattern)).Cast<Pattern>())
                    {
                        if (type != Pattern.PatternStop)
                            this.patternSources.Add(new EnumToMultiLanguage<Pattern>(type));
                    }
                }

                return this.patternSources;
            }
        }

        public EnumToMultiLanguage<Pattern> ContinuePattern
        {
            get { return this.continuePattern; }
            set
            {
                // A null value, as produced when a lookup in SetContiunPattern finds no match, is
                // ignored and the current pattern stays.
                if (this.continuePattern != value && value != null)
                {
                    this.SetProperty(ref this.continuePattern, value);

                    if (!this.isContiunPatternPropertyChanged)
                    {
                        // The parameter stores the enum's integer value, except PatternEnd, which
                        // is stored as 8; SetContiunPattern reverses this by reading 8 as Pattern
                        // value 9.
                        int v = (int)this.continuePattern.Value;
                        if (this.continuePattern.Value == Pattern.PatternEnd)
                            v = 8;
                        this.SetBufferValueToParameter(2, v);
                    }
                    if (!isImport)
                        this.RaisePropertyChanged("DataChanged");
                }
            }
        }

        public EnumToMultiLanguage<TimeFormat> TimeFormat
        {
            get { return this.GetProperty(() => this.TimeFormat); }
            set
            {
                // Null is ignored; a new format is pushed into every existing step item's Format.
                if (value != null)
                {
                    this.SetProperty(() => this.TimeFormat, value);
                    this.UpdateTimeFormatForData();
                }
            }
        }

        public List<TcProgramPlanData> StepItems
        {
            get { return this.stepItems; }
            set { this.SetProperty(ref this.stepItems, value); }
        }

        public bool TimeReadOnly
        {
            get { return this.GetProperty(() => this.TimeReadOnly); }
            set { this.SetProperty(() => this.TimeReadOnly, value); }
        }

        public bool GTReadOnly
        {
            get { return this.GetProperty(() => this.GTReadOnly); }
            set { this.SetProperty(() => this.GTReadOnly, value); } 
        }

        /// <summary>
        /// Built from parameters 0 and 1; UpdateDataFromRow copies limits into them only when both
        /// rows have a range.
        /// </summary>
        public TcRangeData<int> EffectiveStepRange { get; set; }
        
        public TcRangeData<int> ExecutionLoopRange { get; set; }

        /// <summary>
        /// Raised on behalf of step items through Data_TransferTempertureValueEvent, whose return
        /// value is this event's result.
        /// </summary>
        public event Func<decimal, bool, TempertureValueEventArgs> TransferTempertureValueEvent;

        public event Func<string> GetCellToolTipEvent;

        /// <summary>
        /// The parameter source must hold at least 19 items: indices 0 to 2 are read here and
        /// InitStepData reads 3 through 18.
        /// </summary>
        public TcProgramPlanRow(
            Pattern type, 
            TimeFormat format, 
            IEnumerable<IParameterItem> parameterSource)
        {
            // Must run first: it creates the 0 to 7 list and sets the default step 7, which
            // InitEffectiveStep keeps if the parameter text does not parse.
            this.InitEffectiveSteps(8);
            this.id = Guid.NewGuid();
            this.PatternID = new EnumToMultiLanguage<Pattern>(type);
            // The TimeFormat setter calls UpdateTimeFormatForData, which does nothing yet because
            // StepItems is still null.
            this.TimeFormat = new EnumToMultiLanguage<TimeFormat>(format);
            // Copied into a new list, so Dispose clears only this row's copy and not the caller's
            // collection.
            if (parameterSource != null)
                this.parameterItems = new List<IParameterItem>(parameterSource);
            this.InitEffectiveStep(this.parameterItems[0]);
            this.InitExectionLoop(this.parameterItems[1]);
            this.InitContiunPattern(this.parameterItems[2]);
            // Step items must exist before UpdateDataEditable reads stepItems.Count; that call
            // then applies the step loaded from parameter 0.
            this.InitStepData(8);
            this.UpdateDataEditable();
        }

        /// <summary>
        /// No parameter items are attached on this path, so setters' buffer writes do nothing, and
        /// ParserXml's result is not checked.
        /// </summary>
        public TcProgramPlanRow(XElement source)
        {
            this.ParserXml(source);
        }

        public void ResetFlag()
        {
            this.isGet = false;
        }

        public void UpdateCellToolTip()
        {
            
        }

        public void UpdateFormPoint()
        {
            foreach (var itme in this.StepItems)
            {
                itme.UpdateFormPointChange();
            }
        }

        /// <summary>
        /// Marks the data as read and returns the steps up to and including EffectiveStep. With
        /// EffectiveStep 3 and eight items, Take(4) yields indices 0 to 3; with EffectiveStep 7, 8
        /// &gt;= 8 returns the whole list.
        /// </summary>
        public IEnumerable<TcProgramPlanData> GetStepDate()
        {
            this.isGet = true;
            if (this.EffectiveStep + 1 >= StepItems.Count)
                return StepItems;
            return StepItems.Take(this.EffectiveStep + 1);
        }

        /// <summary>
        /// Accepts an integer string within min to max inclusive. For min 1 and max 99, "100"
        /// returns false with the out-of-range text formatted with a newline, 1 and 99 as arguments
        /// 0, 1 and 2, "abc" returns false with the invalid-input text, and "50" returns true with
        /// an empty message.
        /// </summary>
        public bool CheckNumericRange(int min, int max, string value, out string errorContent)
        {
            int gap;
            if (int.TryParse(value, out gap))
            {
                if (gap >= min && gap <= max)
                {
                    errorContent = string.Empty;
                    return true;
                }
                else
                {
                    var outMessage = UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_VALUE_OUT_OF_RANGE");
                    errorContent = string.Format(outMessage, Environment.NewLine, min, max);
                    return false;
                }
            }
            else
            {
                errorContent = UIFrameworkManager.LanguageManager.GetString("BOP_ERROR_INVALID_INPUT");
                return false;
            }
        }
        #region Xml

        /// <summary>
        /// Writes one Procedure element whose attribute names match those ParserXml reads, with
        /// enum values written by name, plus a StepItems child holding each step's own XML.
        /// </summary>
        public void AppendXml(XElement source)
        {
            var xElement = new XElement(TcProgramPlanRow.PROCEDURE);
            xElement.Add(new XAttribute("PatternID", PatternID.Value.ToString()));
            xElement.Add(new XAttribute("ID", this.ID.ToString()));
            xElement.Add(new XAttribute("EffectiveStep", this.EffectiveStep.ToString()));
            xElement.Add(new XAttribute("ExecutionLoop", this.ExecutionLoop.ToString()));
            xElement.Add(new XAttribute("TimeFormat", this.TimeFormat.Value.ToString()));
            xElement.Add(new XAttribute("ContinuePattern", this.ContinuePattern.Value.ToString()));
            XElement xStep = new XElement("StepItems");
            foreach (var item in this.StepItems)
            {
                item.AppendXml(xStep);
            }
            xElement.Add(xStep);

            source.Add(xElement);
        }

        /// <summary>
        /// Each attribute is applied on its own, and missing or unparsable ones leave the current
        /// value. Any exception, including the one Any throws when the StepItems element is absent,
        /// is swallowed and false is returned, with the attributes already read still applied.
        /// </summary>
        public bool ParserXml(XElement source)
        {
            var isCheck = false;
            try
            {
                var enumPattern = source.Attribute("PatternID")?.Value;
                Pattern pattern;
                if (!string.IsNullOrEmpty(enumPattern) &&
                     System.Enum.TryParse(enumPattern, out pattern))
                {
                    this.PatternID = new EnumToMultiLanguage<Pattern>(pattern);
                }

                var strId = source.Attribute("ID")?.Value;
                if (!string.IsNullOrEmpty(strId))
                {
                    Guid id;
                    if (Guid.TryParse(strId, out id))
                        this.id = id;
                }

                var strEffectiveStep = source.Attribute("EffectiveStep")?.Value;
                if (!string.IsNullOrEmpty(strEffectiveStep))
                {
                    int effect = 0;
                    if (int.TryParse(strEffectiveStep, out effect))
                    {
                        // On the XML path the list does not exist yet; creating it also resets
                        // effectiveStep to 7 before the lookup.
                        if (this.effectiveSteps == null)
                            this.InitEffectiveSteps(8);
                        // Written to the field, bypassing the setter's parameter write and
                        // editability refresh; a value outside 0 to 7 becomes 0.
                        this.effectiveStep = this.EffectiveSteps.Where(x => x == effect).FirstOrDefault();
                    }
                }

                var strExecutionLoop = source.Attribute("ExecutionLoop")?.Value;
                if (!string.IsNullOrEmpty(strExecutionLoop))
                {
                    int executionLoop;
                    if (int.TryParse(strExecutionLoop, out executionLoop))
                        this.executionLoop = executionLoop;
                }

                var strTimeFormat = source.Attribute("TimeFormat")?.Value;
                TimeFormat format;
                if (!string.IsNullOrEmpty(strTimeFormat) && 
                    System.Enum.TryParse(strTimeFormat, out format))
                    this.TimeFormat = new EnumToMultiLanguage<TimeFormat>(format);

                var strContinuePattern = source.Attribute("ContinuePattern")?.Value;
                Pattern continuePattern;
                if (!string.IsNullOrEmpty(strContinuePattern) && 
                    System.Enum.TryParse(strContinuePattern, out continuePattern))
                {
                    // Written to the field, so there is no buffer write or DataChanged; a name
                    // absent from PatternSources, such as PatternStop, leaves the field null.
                    this.continuePattern = this.PatternSources.Where(x => x.Value.Equals(continuePattern)).FirstOrDefault();
                }

                var querySteps = source.Element("StepItems")?.Elements();
                if (querySteps.Any())
                {
                    if (this.stepItems == null)
                        this.stepItems = new List<TcProgramPlanData>();
                    else
                        this.stepItems.Clear();
                    foreach (var q in querySteps)
                    {
                        var isStep = false;
                        // The item reports through isStep whether the element described a step,
                        // and other elements are skipped. Items added here are not hooked to
                        // Data_PropertyChanged or the transfer event.
                        TcProgramPlanData item = new TcProgramPlanData(q, out isStep);
                        if (isStep)
                        {
                            // Uses the step parsed above, so the EffectiveStep attribute must be
                            // read before the items for their editability to match.
                            item.UpdateEditable(this.EffectiveStep);
                            this.stepItems.Add(item);
                        }
                    }
                }

                isCheck = true;
            }
            catch (Exception)
            {
            }

            return isCheck;
        }
        #endregion

        #region Private

        /// <summary>
        /// Index 0, 1 and 2 are the step, loop and continue-pattern parameters; nothing happens
        /// when the list is null or shorter, as for rows built from XML.
        /// </summary>
        private void SetBufferValueToParameter(int idx, double value)
        {
            if (this.parameterItems != null && this.parameterItems.Count > idx)
            {
                (this.parameterItems[idx] as TcParameter).BufferValue = value;
            }
        }

        private void InitEffectiveStep(IParameterItem stepItem)
        {
            // The text used always ends up as BufferValueText: it is taken when it differs from
            // the default and is identical otherwise. For example, default "7" with buffer "4"
            // gives step 4.
            string strSetStep = stepItem.DefaultValueText;
            if (strSetStep != stepItem.BufferValueText)
                strSetStep = stepItem.BufferValueText;
            int tempInt = 7;
            if (int.TryParse(strSetStep, out tempInt))
            {
                this.effectiveStep = this.EffectiveSteps.Where(x => x.Equals(tempInt)).FirstOrDefault();
            }
            // The range and the subscription are set even when the text does not parse, in which
            // case the step stays at 7.
            this.EffectiveStepRange = new TcRangeData<int>(stepItem);
            (stepItem).PropertyChanged += this.StepItem_PropertyChanged;
        }

        private void StepItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "BufferValueText")
            {
                // The flag stops the EffectiveStep setter from writing the value straight back
                // into parameter 0; the setter still refreshes editability and raises DataChanged.
                isStepPropertyChanged = true;
                string gap = this.parameterItems[0].BufferValueText;
                this.SetEffectiveStep(gap);
                isStepPropertyChanged = false;
            }
        }

        private void SetEffectiveStep(string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                int temp = 7;
                if (int.TryParse(str, out temp))
                {
                    // A number outside 0 to 7 maps to 0 through FirstOrDefault, so "9" sets step
                    // 0.
                    this.EffectiveStep = this.EffectiveSteps.Where(x => x.Equals(temp)).FirstOrDefault();
                }
            }
        }
        private void InitExectionLoop(IParameterItem exectionItem)
        {
            string strSetStep = exectionItem.DefaultValueText;
            if (strSetStep != exectionItem.BufferValueText)
                strSetStep = exectionItem.BufferValueText;
            int tempInt = 0;
            // Unlike InitEffectiveStep, the range and the subscription are only set when the text
            // parses, so a non-numeric value leaves ExecutionLoopRange null and later changes to
            // parameter 1 unobserved.
            if (int.TryParse(strSetStep, out tempInt))
            {
                // Assigned to the field, so construction does no write-back and raises no
                // DataChanged here.
                this.executionLoop = (tempInt);
                this.ExecutionLoopRange = new TcRangeData<int>(exectionItem);
                (exectionItem).PropertyChanged += this.ExectionItem_PropertyChanged;
            }
        }

        private void ExectionItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "BufferValueText")
            {
                // Mirrors StepItem_PropertyChanged for parameter 1.
                this.isExectionPropertyChanged = true;
                this.SetExectionLoop(this.parameterItems[1].BufferValueText);
                this.isExectionPropertyChanged = false;
            }
        }

        private void SetExectionLoop(string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                int temp = 0;
                if (int.TryParse(str, out temp))
                {
                    this.ExecutionLoop = temp;
                }
            }
        }

        private void InitContiunPattern(IParameterItem contiunPatternItem)
        {
            // Only a TcParameter is read, because its numeric BufferValue is needed; any other
            // type leaves ContinuePattern unset and unobserved. The value used always ends up as
            // the buffer value.
            if (contiunPatternItem is TcParameter)
            {
                var patermter = contiunPatternItem as TcParameter;
                var valueText = patermter.Value;
                if (patermter.Value != patermter.BufferValue)
                    valueText = patermter.BufferValue;
                // Goes through the ContinuePattern setter, which, when a pattern is found, writes
                // the mapped number back into parameter 2 and raises DataChanged, since neither
                // flag is set during construction.
                this.SetContiunPattern(valueText);
                (contiunPatternItem).PropertyChanged += this.ContiunPatternItem_PropertyChanged;
            }
        }

        private void ContiunPatternItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "BufferValueText")
            {
                this.isContiunPatternPropertyChanged = true;
                var patermter = this.parameterItems[2] as TcParameter;

                this.SetContiunPattern(patermter.BufferValue);
                this.isContiunPatternPropertyChanged = false;
            }
        }

        private void SetContiunPattern(double value)
        {
            int number = 0;
            // The double is turned into text and parsed as an int, so only whole values pass: 3.0
            // becomes "3" and selects Pattern 3, while 2.5 fails and changes nothing. A number
            // with no entry in PatternSources yields null, which the setter ignores.
            if(int.TryParse(value.ToString(), out number))
            {
                if (number == 8)
                    number = 9;
                this.ContinuePattern = this.PatternSources.Where(x => x.Value.Equals((Pattern)number)).FirstOrDefault();
            }
        }

        private void UpdateDataEditable()
        {
            // Tells each step whether it lies within the current EffectiveStep.
            if (this.stepItems.Count > 0)
            {
                foreach (var item in this.StepItems)
                {
                    item.UpdateEditable(this.EffectiveStep);
                }
            }
        }

        private void InitStepData(int number)
        {
            this.stepItems = new List<TcProgramPlanData>();
            // Step i takes parameters 3+i and 11+i, so step 2 takes 5 and 13. Without parameters
            // each step is created with none.
            var ofset = 3;
            for (int i = 0; i < number; i++)
            {
                TcProgramPlanData item = null;
                if (this.parameterItems != null && this.parameterItems.Count > 0)
                {
                    item = new TcProgramPlanData(i, this.TimeFormat.Value, this.parameterItems[ofset + i], this.parameterItems[ofset + 8 + i]);
                }
                else
                {
                    item = new TcProgramPlanData(i, this.TimeFormat.Value, null, null);
                }
                if (item != null)
                {
                    // A step's DataChanged is forwarded as the row's DataChanged whether or not
                    // isImport is set.
                    item.PropertyChanged += this.Data_PropertyChanged;
                    item.TransferTempertureValueEvent += this.Data_TransferTempertureValueEvent;
                    this.stepItems.Add(item);
                }
            }
        }

        private TempertureValueEventArgs Data_TransferTempertureValueEvent(decimal arg1, bool arg2)
        {
            // Invoke is called on the event directly, so a handler must be attached before any
            // step raises its request; with several handlers, the last one's result is returned.
            return this.TransferTempertureValueEvent.Invoke(arg1, arg2);
        }

        private void Data_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "DataChanged")
            {
                this.RaisePropertyChanged("DataChanged");
            }
        }

        /// <summary>
        /// Fills 0 to number-1 and selects the last entry as the current step; with 8 that is 7.
        /// </summary>
        private void InitEffectiveSteps(int number)
        {
            this.effectiveSteps = new List<int>();
            for (int i = 0; i < number; i++)
            {
                this.effectiveSteps.Add(i);
            }
            this.effectiveStep = this.EffectiveSteps.LastOrDefault();
        }
        #endregion

        #region IDisposable Support

        protected virtual void Dispose(bool disposing)
        {
            // disposedValue makes every call after the first do nothing.
            if (!disposedValue)
            {
                if (disposing)
                {
                    foreach (var item in this.StepItems)
                    {
                        item.PropertyChanged -= this.Data_PropertyChanged;
                        item.TransferTempertureValueEvent -= this.Data_TransferTempertureValueEvent;
                        item.Dispose();
                    }
                    this.StepItems.Clear();

                    #region Unsunscrib Value
                    if (this.parameterItems != null)
                    {
                        // Detaches the three handlers that construction attached to parameters 0
                        // to 2.
                        this.parameterItems[0].PropertyChanged -= this.StepItem_PropertyChanged;
                        this.parameterItems[1].PropertyChanged -= this.ExectionItem_PropertyChanged;
                        this.parameterItems[2].PropertyChanged -= this.ContiunPatternItem_PropertyChanged;
                    }
                    #endregion
                    if (this.parameterItems != null)
                        this.parameterItems.Clear();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        public void UpdateDataFromRow(ITcProgramPlanRow updateData)
        {
            // isImport suppresses the row-level DataChanged during the copy, but the setters still
            // write into this row's parameters and EffectiveStep still refreshes editability.
            this.isImport = true;
            this.ID = updateData.ID;
            this.EffectiveStep = updateData.EffectiveStep;
            this.ExecutionLoop = updateData.ExecutionLoop;
            if(updateData.ExecutionLoopRange != null && this.ExecutionLoopRange != null)
            {
                this.ExecutionLoopRange.UpdateMaxValue(updateData.ExecutionLoopRange.Max);
                this.ExecutionLoopRange.UpdateMinValue(updateData.ExecutionLoopRange.Min);
            }
            if(updateData.EffectiveStepRange != null && this.EffectiveStepRange != null)
            {
                this.EffectiveStepRange.UpdateMaxValue(updateData.EffectiveStepRange.Max);
                this.EffectiveStepRange.UpdateMinValue(updateData.EffectiveStepRange.Min);
            }


            foreach (var step in updateData.StepItems)
            {
                // Steps are matched by Index; source steps with no match in this row are ignored.
                var wheres = this.StepItems.Where(x => x.Index.Equals(step.Index));
                if(wheres.Any())
                {
                    wheres.First().Upadte(step);
                }
            }

            // First throws when the source pattern is not in PatternSources, for example
            // PatternStop. In that case isImport is still cleared.
            try
            {
                this.ContinuePattern = this.PatternSources.Where(x => x.Value.Equals(updateData.ContinuePattern.Value)).First();
            }
            finally
            {
                this.isImport = false;
            }
        }

        private void UpdateTimeFormatForData()
        {
            // StepItems is null when TimeFormat is set during construction or XML parsing, before
            // any steps exist.
            if(StepItems != null)
            {
                foreach(var item in StepItems)
                {
                    item.Format = TimeFormat.Value;
                }
            }
        }
        #endregion
    }
}
