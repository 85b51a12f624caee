/*
 * Maintains the temperature program plan editor. It looks up device parameters at fixed addresses,
 * groups them per pattern into row objects, and turns the chosen start pattern and its
 * continuation chain into a time/temperature DataTable for the chart. The constructor must run in
 * order: address lists, parameter lookup, the Minute time format, row creation, then the first
 * chart table. After that, PropertyChanged handlers on the start-pattern, decimal-point, limit and
 * sensor-type parameters and on each row rebuild the chart and the validation state. The
 * isStartPatternPropertyChanged flag stops the start pattern and its parameter from updating each
 * other in a loop. Temperatures move between displayed and raw parameter units by scaling with the
 * decimal-point count, and the plan can be exported to and imported from an encrypted XML file.
 */
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Security.Cryption;
using PelreLin.DranoVel.Tc.Function.Parameter;
using PelreLin.DranoVel.Tc.Function.Tool.TemperatureProgramPlanning.Enum;
using PelreLin.DranoVel.Tc.Function.Tool.TemperatureProgramPlanning.Interface;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Mvvm;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Tc.Function.Tool.TemperatureProgramPlanning.Models
{
    /// <summary>
    /// Implements IDisposable so the handlers it adds to parameter and row objects can be removed.
    /// While subscribed, those objects hold delegates that reference this instance.
    /// </summary>
    public class TcProgramPlanManager : ViewModelBase, IDisposable
    {
        #region Fields

        /// <summary>
        /// Fixed device parameter addresses, each resolved through
        /// resource.ParameterSetting.GetParameterByAddress during construction. An address that
        /// does not resolve leaves the matching field null.
        /// </summary>
        private readonly int StartPartternAddress = 4144;
        private readonly int LimitUpperAddress = 4098;
        private readonly int LimitLowerAddress = 4099;
        private readonly int SensorTypeAddress = 4100;
        /// <summary>
        /// Eight consecutive addresses, one per pattern. GetPatternParameters indexes the resolved
        /// list by the pattern's integer value, so entry n belongs to the pattern whose value is n,
        /// provided every address resolved.
        /// </summary>
        private readonly List<int>
                StepParameterAddress = new List<int>
                                           {
                                               4160,
                                               4161,
                                               4162,
                                               4163,
                                               4164,
                                               4165,
                                               4166,
                                               4167
                                           };
        /// <summary>
        /// Loop-count addresses, one per pattern, indexed the same way as StepParameterAddress.
        /// </summary>
        private readonly List<int>
                ExecutionLoopParameterAddress = new List<int>
                                                    {
                                                        4176,
                                                        4177,
                                                        4178,
                                                        4179,
                                                        4180,
                                                        4181,
                                                        4182,
                                                        4183
                                                    };
        /// <summary>
        /// Continuation-pattern addresses, one per pattern, indexed the same way as
        /// StepParameterAddress.
        /// </summary>
        private readonly List<int>
                ContinuePatternParameterAddress = new List<int>
                                                      {
                                                          4192,
                                                          4193,
                                                          4194,
                                                          4195,
                                                          4196,
                                                          4197,
                                                          4198,
                                                          4199
                                                      };

        /// <summary>
        /// Filled by the constructor through InitIntList: 64 addresses each, eight per pattern, so
        /// pattern p uses entries p*8 to p*8+7. Example: temperatures for pattern 2 sit at 8208 to
        /// 8215 and their times at 8336 to 8343.
        /// </summary>
        private List<int> TempertureParameterAddress;
        private List<int> ExecutionTimeParameterAddress;

        // fields
        private ITcTemperatureProgramPlanResource resource;
        private ObservableCollection<ITcProgramPlanRow> items;
        private List<EnumToMultiLanguage<TimeFormat>> timeFormatSources;
        /// <summary>
        /// Save writes this version into FileVersion, and Load rejects any file whose version is
        /// higher.
        /// </summary>
        private Version Version = new Version(1, 0, 0, 0);
        /// <summary>
        /// Root element name and version attribute name shared by Save and Load, so both sides must
        /// keep the same text.
        /// </summary>
        private const string PROCEDUREPLAN = "TempertureProcedurePlan";
        private const string FILEVERSION = "FileVersion";

        /// <summary>
        /// Single parameters found by address; each stays null when not present.
        /// pointNumberParameter instead comes from GetDotNumberParameter and holds the
        /// decimal-point count that drives all temperature scaling and the mask.
        /// </summary>
        private IParameterItem startPatternParameter;
        private IParameterItem upperLimitParameter;
        private IParameterItem lowerLimitParameter;
        private IParameterItem pointNumberParameter;
        private IParameterItem sensorTypeParameter;


        /// <summary>
        /// Resolved lists built by GetParamters. Addresses that do not resolve are dropped, so a
        /// list can be shorter than its address list and later entries shift to lower indexes.
        /// </summary>
        private List<IParameterItem> stepParameters;
        private List<IParameterItem> loopParameters;
        private List<IParameterItem> continuePatternparameters;
        private List<IParameterItem> temperureParameters;
        private List<IParameterItem> exectionTimeParameters;

        /// <summary>
        /// Stays -1 until the sensor-type parameter is read. Values 0 to 12 switch the zero-decimal
        /// case to a factor of ten in GetNoPointValue, GetHavePointValue and CellToolTip.
        /// </summary>
        private int SensorType = -1;

        private EnumToMultiLanguage<Pattern> startPattern;
        private List<EnumToMultiLanguage<Pattern>> startPatternSources;

        /// <summary>
        /// True only while StartPatternParameter_PropertyChanged is assigning StartPattern, so the
        /// setter skips writing back to the parameter.
        /// </summary>
        private bool isStartPatternPropertyChanged;
        #endregion

        #region binding property

        private DataTable chartDataSource;
        /// <summary>
        /// Chart binding; the setter raises a change notification, so assigning a new table redraws
        /// the chart.
        /// </summary>
        public DataTable DataSource
        {
            get
            {
                return chartDataSource;
            }
            set
            {
                this.SetProperty(ref chartDataSource, value);
            }
        }

        /// <summary>
        /// Both hold raw values. executionTimeRange is fixed at 0 to 900 in InitItemData.
        /// goalTempertureRange holds limits in raw parameter units and is created only when both
        /// limit parameters exist.
        /// </summary>
        private TcRangeData<int> executionTimeRange;
        private TcRangeData<decimal> goalTempertureRange;

        public event Action UpdateValidEvent;

        public IEnumerable<ITcProgramPlanRow> Items
        {
            get
            {
                return items;
            }
            set
            {
                // Replaces the collection with a copy of the sequence. Row handlers are attached
                // only in InitItemData, so rows supplied here are not wired to chart refresh.
                items = new ObservableCollection<ITcProgramPlanRow>(value);
            }
        }

        /// <summary>
        /// Setting this normally writes the pattern number into the start-pattern parameter and
        /// refreshes the chart. isStartPatternPropertyChanged suppresses that write when the change
        /// itself came from the parameter, which stops a feedback loop.
        /// </summary>
        public EnumToMultiLanguage<Pattern> StartPattern
        {
            get
            {
                return startPattern;
            }
            set
            {
                // Equality guard: reassigning the same item neither writes the parameter nor
                // rebuilds the chart.
                if (startPattern != value)
                {
                    this.SetProperty(ref startPattern, value);
                    //更新parameter
                    if (!isStartPatternPropertyChanged)
                    {
                        startPatternParameter.BufferValueText = ((int)startPattern.Value).ToString();
                        // The chart begins at the start pattern, so a new selection queues a
                        // rebuild on the dispatcher.
                        RefreshUI();
                    }
                }
            }
        }

        public IEnumerable<EnumToMultiLanguage<Pattern>> StartPatternSources
        {
            get
            {
                // Built once on first read. It leaves out PatternEnd and PatternStop, which
                // AddNextPatternData treats as the end of a chain, and so matches the rows
                // InitItemData creates.
                if (startPatternSources == null)
                {
                    startPatternSources = new List<EnumToMultiLanguage<Pattern>>();
                    foreach (Pattern enumItem in System.Enum.GetValues(typeof(Pattern)).Cast<Pattern>())
                    {
                        if (enumItem != Pattern.PatternEnd && enumItem != Pattern.PatternStop)
                        {
                            startPatternSources.Add(new EnumToMultiLanguage<Pattern>(enumItem));
                        }
                    }
                }
                return startPatternSources;
            }
        }

        public bool IsEnableTimeFormat
        {
            get
            {
                // GetEnableTimeFormatFlag returns false in every case, so the time format selector
                // stays disabled.
                return GetEnableTimeFormatFlag();
            }
        }

        /// <summary>
        /// 温度曲线表格的提示内容
        /// </summary>
        public string CellToolTip
        {
            get
            {
                string tip = string.Empty;
                if (pointNumberParameter != null && sensorTypeParameter != null)
                {
                    // A floored decimal-point count of 0 with a sensor type from 0 to 12 is the
                    // case where GetNoPointValue scales by ten, so cells get a separator hint;
                    // otherwise the tip is empty.
                    if (Math.Floor((pointNumberParameter as TcParameter).BufferValue) == 0 && SensorType < 13 && SensorType > -1)
                    {
                        tip = UIFrameworkManager.LanguageManager.GetString("CMS_TEMPERATURE_MONITOR_SEPARATOR_TOOLTIP");
                    }
                }
                return tip;
            }
        }

        /// <summary>
        /// 温度的mask
        /// </summary>
        public string TempertureMask
        {
            get
            {
                // Default of one decimal place, used when no decimal-point parameter exists.
                string mask = "###0.0;-###0.0";
                if (pointNumberParameter != null && pointNumberParameter is TcParameter)
                {
                    // The cast truncates the count, and any count above 2 falls to the
                    // three-decimal mask. Example: a count of 2 gives "##0.00;-##0.00", so 25
                    // shows as 25.00.
                    int value = (int)(pointNumberParameter as TcParameter).BufferValue;
                    switch (value)
                    {
                        case 0:
                            mask = "####0;-####0";
                            break;
                        case 1:
                            mask = "###0.0;-###0.0";
                            break;
                        case 2:
                            mask = "##0.00;-##0.00";
                            break;
                        default:
                            mask = "#0.000;-#0.000";
                            break;
                    }
                }
                return mask;
            }
        }

        public IEnumerable<EnumToMultiLanguage<TimeFormat>> TimeFormatSources
        {
            get
            {
                // Built once on first read and, unlike the pattern list, contains every enum
                // value.
                if (timeFormatSources == null)
                {
                    timeFormatSources = new List<EnumToMultiLanguage<TimeFormat>>();
                    foreach (var enumItem in System.Enum.GetValues(typeof(TimeFormat)).Cast<TimeFormat>())
                    {
                        timeFormatSources.Add(new EnumToMultiLanguage<TimeFormat>(enumItem));
                    }
                }
                return timeFormatSources;
            }
        }

        public EnumToMultiLanguage<TimeFormat> TimeFormat
        {
            get
            {
                return GetProperty(() => TimeFormat);
            }
            set
            {
                // A null selection is ignored, so clearing the combo box keeps the previous
                // format.
                if (value != null)
                {
                    SetProperty(() => TimeFormat, value);
                }
            }
        }

        #endregion



        #region ctor

        public TcProgramPlanManager(ITcTemperatureProgramPlanResource resource)
        {
            this.resource = resource;

            //初始化温度参数的地址
            InitTempertureParameterAddress(8192, 64);

            //初始化时间参数的地址
            InitExecutionTimeParameterList(8320, 64);

            //获得PTypeParameter
            InitGetProgramPlanParameterFromAddress();

            // Created after parameter lookup and before InitItemData, which fills it with one row
            // per pattern.
            items = new ObservableCollection<ITcProgramPlanRow>();

            // set time format
            TimeFormat = TimeFormatSources.Where(x => x.Value == Enum.TimeFormat.Minute).FirstOrDefault();

            InitItemData();

            //初始化chartdata
            chartDataSource = GetDataTable();
        }

        #endregion

        #region methods

        /// <summary>
        /// Validates an execution-time cell. It normalises the text, converts it to a number
        /// comparable with executionTimeRange, and on failure fills errorContent with a localized
        /// message. The bounds are converted back to time text for that message.
        /// </summary>
        public bool CheckExectionTimeRange(string value, out string errorContent)
        {
            decimal intValue = 0;
            var tempValue = TcProgramPlanStringToTimeFormat.GetUnifiedDateTimeString(value);
            intValue = TcProgramPlanStringToTimeFormat.DateTimeStringToDecimalConverter(tempValue);
            int max = this.executionTimeRange.Max;
            int min = this.executionTimeRange.Min;
            if (intValue == 9999999999999999) //格式异常
            {
                errorContent = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_WRONGFORMAT");
                return false;
            }
            // Both bounds are inclusive, so 0 and 900 pass here even though the chart skips a step
            // whose time is 0.
            if (intValue >= min && intValue <= max)
            {
                errorContent = string.Empty;
                return true;
            }
            else
            {
                var message = UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_VALUE_OUT_OF_RANGE");
                errorContent = String.Format(message, Environment.NewLine, TcProgramPlanStringToTimeFormat.DecimalToDateTimeStringConverter(min), TcProgramPlanStringToTimeFormat.DecimalToDateTimeStringConverter(max));
            }
            return false;
        }

        /// <summary>
        /// Validates a temperature typed in displayed units. It scales the value to raw units with
        /// GetNoPointValue and compares it with the inclusive raw limits. Example: with one decimal
        /// place, "25.5" becomes 255 and passes when the lower limit is at most 255 and the upper
        /// at least 255.
        /// </summary>
        public bool CheckTempertureNumericRange(string value, out string errorContent)
        {
            decimal decimalValue = 0;
            decimal max = this.goalTempertureRange.Max;
            decimal min = this.goalTempertureRange.Min;
            if (decimal.TryParse(value, out decimalValue))
            {
                decimalValue = GetNoPointValue(decimalValue);
                if (decimalValue >= min && decimalValue <= max)
                {
                    errorContent = string.Empty;
                    return true;
                }
                else
                {
                    bool isRound = false;
                    string strMessage = UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_VALUE_OUT_OF_RANGE");
                    // Converts the raw bounds back to displayed units for the message; the
                    // rounding flag is not used here.
                    errorContent = string.Format(strMessage, System.Environment.NewLine, GetHavePointValue(min, out isRound), GetHavePointValue(max, out isRound));
                    return false;
                }
            }
            else
            {
                // Non-numeric text never reaches the range check.
                errorContent = UIFrameworkManager.LanguageManager.GetString("BOP_ERROR_INVALID_INPUT");
                return false;
            }
        }

        #region refresh

        public void RefreshUI()
        {
            // BeginInvoke only queues the rebuild on the application dispatcher, so this returns
            // before DataSource changes. It works from any thread but needs a running application.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(delegate ()
            {
                DataSource = GetDataTable();
            });
        }

        #endregion

        #region 报告生成用语

        public IEnumerable<string> GetParameterItemNames()
        {
            // Report labels are Id plus description, in a fixed order: start pattern, steps,
            // loops, continuations, temperatures and then times, each group in address order.
            List<string> reportLanguage = new List<string>()
                                              {
                                                  GetParameterString(startPatternParameter),
                                              };

            reportLanguage.AddRange(stepParameters.Select(x => GetParameterString(x)));
            reportLanguage.AddRange(loopParameters.Select(x => GetParameterString(x)));
            reportLanguage.AddRange(continuePatternparameters.Select(x => GetParameterString(x)));
            reportLanguage.AddRange(temperureParameters.Select(x => GetParameterString(x)));
            reportLanguage.AddRange(exectionTimeParameters.Select(x => GetParameterString(x)));

            return reportLanguage;
        }

        #endregion

        #region export/import

        public void OnImport()
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = string.Format("Procedure Plan files|*.diatcpp");
            bool? result = dialog.ShowDialog();
            // ShowDialog returns a nullable bool; only an explicit OK loads the file.
            if (result.HasValue && result.Value == true)
            {
                Load(dialog.FileName);
            }
        }

        public void OnExport()
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = string.Format("Procedure Plan files|*.diatcpp");
            // Only an explicit OK writes the file; cancelling does nothing.
            bool? result = dialog.ShowDialog();
            if (result.HasValue && result.Value == true)
            {
                Save(dialog.FileName);
            }
        }

        #endregion

        #endregion

        #region private mehtods 通用方法

        /// <summary>
        /// Converts a raw value to displayed units by dividing by ten to the power of the
        /// decimal-point count: 255 with one decimal gives 25.5. With zero decimals and a sensor
        /// type from 0 to 12 it divides by ten and rounds half away from zero, so 255 gives 26, and
        /// it sets isRound. Without a decimal-point parameter the value comes back unchanged.
        /// </summary>
        private decimal GetHavePointValue(decimal value, out bool isRound)
        {
            double pointNumber = 0;
            isRound = false;
            if (pointNumberParameter != null && pointNumberParameter is TcParameter)
            {
                pointNumber = (pointNumberParameter as TcParameter).BufferValue;

                // Math.Pow works on doubles and the result is truncated to int: a count of 2 gives
                // 100, and 0 gives 1.
                int divide = (int)Math.Pow(10, pointNumber);
                if(divide==1 && SensorType < 13 && SensorType > -1)
                {
                    isRound = true;
                    return Math.Round(value * ((decimal)1 / 10), MidpointRounding.AwayFromZero);
                }
                else
                {
                    return value * (decimal.One / divide);
                }
                
            }
            return value;
        }

        /// <summary>
        /// Inverse of GetHavePointValue, from displayed to raw units. Examples: 25.5 with one
        /// decimal gives 255; 25 with zero decimals and sensor type 5 gives 250; with zero decimals
        /// and any other sensor type the value is unchanged. Decimal multiplication keeps extra
        /// digits, so 25.57 with one decimal gives 255.7.
        /// </summary>
        private decimal GetNoPointValue(decimal value)
        {
            double pointNumber = 0;
            if (pointNumberParameter != null && pointNumberParameter is TcParameter)
            {
                pointNumber = (pointNumberParameter as TcParameter).BufferValue;
                int multiple = (int)Math.Pow(10, pointNumber);
                if (multiple == 1 && SensorType < 13 && SensorType > -1)
                {
                    return value * 10;
                }
                else
                {
                    return value * multiple;
                }
                
            }
            return value;
        }

        private string GetParameterString(IParameterItem item)
        {
            return item.Id + " " + item.Description;
        }

        /// <summary>
        /// Device 获得参数公制效验
        /// </summary>
        /// <returns></returns>
        private bool GetEnableTimeFormatFlag()
        {
           // The DeviceType value is read and discarded; the result does not depend on it.
           _ = resource.DeviceType;
           return false;
        }

        private void InitItemData()
        {
            // Runs once from the constructor after parameter lookup and after TimeFormat is set.
            // It subscribes to each parameter that was found, seeds the ranges and SensorType, and
            // builds the rows.
            if (startPatternParameter is TcParameter)
            {
                TcParameter temp = startPatternParameter as TcParameter;
                double value = temp.Value;
                // The buffered value replaces Value whenever the two differ.
                if (value != temp.BufferValue)
                {
                    value = temp.BufferValue;
                }
                int startPattern = 0;
                // The double goes through text, so a fractional value fails to parse and leaves no
                // start pattern selected. GetDataTable then starts from the first row.
                if (int.TryParse(value.ToString(), out startPattern))
                {
                    // Writes the field rather than the property, so nothing is written back to the
                    // parameter and no refresh is queued during construction.
                    this.startPattern = StartPatternSources.Where(x => x.Value.Equals((Pattern)startPattern)).FirstOrDefault();
                }
                startPatternParameter.PropertyChanged += StartPatternParameter_PropertyChanged;
            }

            if (pointNumberParameter != null && pointNumberParameter is TcParameter)
            {
                pointNumberParameter.PropertyChanged += PointNumberParameter_PropertyChanged;
            }

            if (upperLimitParameter != null && lowerLimitParameter != null)
            {
                upperLimitParameter.PropertyChanged += UpperLimitParameter_PropertyChanged;
                lowerLimitParameter.PropertyChanged += LowerLimitParameter_PropertyChanged;
                goalTempertureRange = new TcRangeData<decimal>();
                decimal max = 9999.0m;
                decimal min = -999.0m;
                // The preset bounds do not survive a failed parse: decimal.TryParse sets its out
                // argument to 0 when it fails.
                decimal.TryParse(upperLimitParameter.DefaultValueText, out max);
                decimal.TryParse(lowerLimitParameter.DefaultValueText, out min);
                goalTempertureRange.UpdateMaxValue(max);
                goalTempertureRange.UpdateMinValue(min);

            }

            if (sensorTypeParameter != null && sensorTypeParameter is TcParameter)
            {
                TcParameter temp = sensorTypeParameter as TcParameter;
                // The cast truncates the buffered double to a whole sensor-type code.
                SensorType = (int)temp.BufferValue;
                sensorTypeParameter.PropertyChanged += SensorTypeParameter_PropertyChanged;
            }

            // Execution times are accepted from 0 to 900 inclusive by the validator, while the
            // chart uses only steps whose time is above 0 and at most 900.
            executionTimeRange = new TcRangeData<int>();
            executionTimeRange.UpdateMaxValue(900);
            executionTimeRange.UpdateMinValue(0);

            foreach (Pattern pattren in System.Enum.GetValues(typeof(Pattern)).Cast<Pattern>())
            {
                if (pattren != Pattern.PatternEnd && pattren != Pattern.PatternStop)
                {
                    var id = (int)pattren;
                    // Each row gets the 19 parameters from GetPatternParameters. The three
                    // handlers wired here are removed again in Dispose.
                    ITcProgramPlanRow row = new TcProgramPlanRow(pattren, TimeFormat.Value, GetPatternParameters(id));
                    row.PropertyChanged += Row_PropertyChanged;
                    row.TransferTempertureValueEvent += Row_TransferTempertureValueEvent;
                    row.GetCellToolTipEvent += Row_GetCellToolTipEvent;
                    items.Add(row);
                }
            }
        }

        private string Row_GetCellToolTipEvent()
        {
            // Rows ask the manager for their tooltip, so every row applies the same rule from
            // CellToolTip.
            return this.CellToolTip;
        }

        private void SensorTypeParameter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "BufferValueText")
            {
                TcParameter temp = sensorTypeParameter as TcParameter;
                // SensorType is updated before UpdateTempData, so any conversion the rows make
                // through Row_TransferTempertureValueEvent sees the new code.
                SensorType = (int)temp.BufferValue;
                UpdateTempData();
                // Rebuilt synchronously on the thread that raised the parameter event, unlike
                // RefreshUI.
                this.DataSource = GetDataTable();
                RaisePropertyChanged("RaiseAll");
            }
        }

        /// <summary>
        /// Rows call this to convert temperatures. When havePoint is true it converts raw to
        /// displayed and reports rounding, so 255 becomes 25.5 with one decimal; otherwise it
        /// converts displayed to raw.
        /// </summary>
        private TempertureValueEventArgs Row_TransferTempertureValueEvent(decimal value, bool havePoint)
        {

            TempertureValueEventArgs eventArgs = new TempertureValueEventArgs();
            if (havePoint)
            {
                bool isRound = false;
                eventArgs.Value = GetHavePointValue(value,out isRound);
                eventArgs.IsRound = isRound;
            }
            else
            {
                eventArgs.Value = GetNoPointValue(value);
            }
            return eventArgs;
        }

        private void LowerLimitParameter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "BufferValueText")
            {
                decimal min = -999.0m;
                // The bound is updated even when parsing fails, in which case it becomes 0, but
                // dependent bindings are notified only on success.
                var result = decimal.TryParse(this.lowerLimitParameter.BufferValueText, out min);
                goalTempertureRange.UpdateMinValue(min);

                if (result)
                {
                    RaisePropertyChanged("RaiseAll");
                }
            }
        }

        private void UpperLimitParameter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "BufferValueText")
            {
                decimal max = 9999.0m;
                // Same rule as the lower limit: a failed parse sets the bound to 0 without a
                // notification.
                var result = decimal.TryParse(this.upperLimitParameter.BufferValueText, out max);
                goalTempertureRange.UpdateMaxValue(max);

                if (result)
                {
                    RaisePropertyChanged("RaiseAll");
                }
            }
        }

        private void PointNumberParameter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "BufferValueText")
            {
                // The rows refresh first so the rebuilt chart uses values in the new scale. The
                // mask notification lets bound cells reformat with the new number of decimals.
                UpdateTempData();
                this.DataSource = GetDataTable();
                RaisePropertyChanged("TempertureMask");
                RaisePropertyChanged("RaiseAll");
            }
        }

        private void UpdateTempData()
        {
            // Asks each row to recompute its values after the decimal-point count or sensor type
            // changes.
            foreach (var item in this.Items)
            {
                item.UpdateFormPoint();
            }
        }

        private void Row_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the rows' DataChanged notification triggers a chart rebuild; other row property
            // changes are ignored.
            if (e.PropertyName == "DataChanged")
            {
                //重新产生图表数据
                DataSource = GetDataTable();
                RaisePropertyChanged("RaiseAll");
            }
        }

        private void StartPatternParameter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "BufferValueText")
            {
                //避免重复锁定的标志性字符
                isStartPatternPropertyChanged = true;
                TcParameter temp = startPatternParameter as TcParameter;
                int start = 0;
                // A fractional value fails the text parse and leaves StartPattern as it was. A
                // value with no matching source item sets it to null, and because the flag
                // suppresses RefreshUI, the chart is not rebuilt here.
                if (int.TryParse(temp.BufferValue.ToString(), out start))
                {
                   StartPattern = StartPatternSources.Where(x => x.Value.Equals((Pattern)start)).FirstOrDefault();
                }
                // Cleared so later selections made in the UI write to the parameter again.
                isStartPatternPropertyChanged = false;
            }
        }

        /// <summary>
        /// Returns 19 parameters in the order the row expects: step, loop and continuation, then
        /// eight temperatures, then eight times. Example: pattern 1 takes entries 8 to 15 of both
        /// the temperature and time lists.
        /// </summary>
        private IEnumerable<IParameterItem> GetPatternParameters(int patternIdx)
        {
            var stepParameters = this.stepParameters[patternIdx];
            var loopParameters = this.loopParameters[patternIdx];
            var continuePatternparameters = this.continuePatternparameters[patternIdx];
            List<IParameterItem> temps = new List<IParameterItem>();
            List<IParameterItem> times = new List<IParameterItem>();
            for (int idx = 0; idx < 8; idx++)
            {
                int currentIdx = idx + patternIdx * 8;
                temps.Add(temperureParameters[currentIdx]);
                times.Add(exectionTimeParameters[currentIdx]);
            }
            List<IParameterItem> parameters = new List<IParameterItem>() { stepParameters, loopParameters, continuePatternparameters };
            parameters.AddRange(temps);
            parameters.AddRange(times);
            return parameters;
        }

        private DataTable GetDataTable()
        {
            DataTable tb = null;
            // The lock keeps the row flags and the table walk from overlapping when rebuilds come
            // from different threads.
            lock (_lock)
            {
                tb = new DataTable();
                tb.Columns.AddRange(new DataColumn[]{
                    new DataColumn("Time", typeof(DateTime)),
                    new DataColumn("Temperature", typeof(decimal))
                });
                //先恢复为0
                foreach (var item in Items)
                {
                    // Each row's flag is reset before the walk, because AddNextPatternData expands
                    // only rows whose IsGetData is false.
                    item.ResetFlag();
                }
                ITcProgramPlanRow row;
                if (StartPattern != null)
                {
                    // Charts from the row of the selected start pattern, or from the first row
                    // when none is selected.
                    row = Items.Where(x => x.PatternID.Value.Equals(StartPattern.Value)).First();
                }
                else
                {
                    row = Items.First();
                }
                var stepItems = row.GetStepDate();
                // Equals DateTime.MinValue, so the time column reads as elapsed time.
                DateTime startTime = new DateTime(1, 1, 1, 0, 0, 0);
                //如果第一步骤的时间和温度等于0 则不添加
                foreach (var item in stepItems)
                {
                    // Adds an opening point at time zero at the goal temperature of the first step
                    // whose time is above 0 and at most 900. Steps outside that range add no point
                    // and no time.
                    if (item.ExecutionTimeIndex > executionTimeRange.Min && item.ExecutionTimeIndex <= executionTimeRange.Max)
                    {
                        tb.Rows.Add(startTime, item.GoalTemperture);
                        break;
                    }
                }

                // A loop count of 0 still runs the steps once, because ExecutionLoop plus one
                // passes are made.
                DateTime endTime = AddDataInTable(tb, startTime, stepItems, row.ExecutionLoop + 1);
                AddNextPatternData(row, tb, endTime, row.PatternID.Value);
            }
            return tb;
        }

        /// <summary>
        /// 递归添加下个步骤循环的数据
        /// </summary>
        /// <param name="previousRow"></param>
        /// <param name="tb"></param>
        /// <param name="previousTime"></param>
        private void AddNextPatternData(ITcProgramPlanRow previousRow, DataTable tb, DateTime previousTime, Pattern startPattern)
        {
            // PatternEnd and PatternStop end the chain. Any other value names the row to chart
            // next.
            if (previousRow.ContinuePattern.Value != Pattern.PatternEnd && previousRow.ContinuePattern.Value != Pattern.PatternStop)
            {
                var nextRow = Items.Where(x => x.PatternID.Value.Equals(previousRow.ContinuePattern.Value)).First();
                // The recursion continues only into rows whose IsGetData is false; otherwise that
                // row's steps are not added again.
                if (!nextRow.IsGetData)
                {
                    var nextStepItems = nextRow.GetStepDate();
                    //step执行
                    DateTime nextEndTime = AddDataInTable(tb, previousTime, nextStepItems, nextRow.ExecutionLoop + 1);
                    AddNextPatternData(nextRow, tb, nextEndTime, startPattern);
                }
                var allnextItems = nextRow.GetStepDate();
                // After any expansion, one more point is added at previousTime plus the first
                // valid step time of the next row, at that step's goal temperature.
                DateTime reducedTime = previousTime;
                foreach (var item in allnextItems)
                {
                    if (item.ExecutionTimeIndex > executionTimeRange.Min && item.ExecutionTimeIndex <= executionTimeRange.Max)
                    {
                        reducedTime = reducedTime.AddSeconds((double)item.ExecutionTimeIndex);
                        tb.Rows.Add(reducedTime, item.GoalTemperture);
                        break;
                    }
                }
            }
            else
            {
                // At the end of the chain, a closing point is added two seconds after the last
                // time at the last step's goal temperature, whether or not that step is valid. It
                // is added only when the table already has at least two points.
                var lastData = previousRow.GetStepDate().Last();
                DateTime endTime = previousTime.AddSeconds(2);
                if (tb.Rows.Count >= 2)
                {
                    tb.Rows.Add(endTime, lastData.GoalTemperture);
                }
            }
        }

        /// <summary>
        /// 添加数据并返回结尾的时间
        /// </summary>
        /// <param name="tb"></param>
        /// <param name="previous"></param>
        /// <param name="data"></param>
        /// <param name="loop"></param>
        private DateTime AddDataInTable(DataTable tb, DateTime previous, IEnumerable<TcProgramPlanData> stepItems, int loop)
        {
            // Repeats the step list loop times and accumulates time. Example: steps of 60 s at 100
            // and 120 s at 200 with loop 2 add points at 1:00, 3:00, 4:00 and 6:00 and return
            // 6:00.
            DateTime endtime = previous;
            for (int i = 0; i < loop; i++)
            {
                foreach (var stepItem in stepItems)
                {
                    endtime = AddDataInTable(tb, endtime, stepItem);
                }
            }
            return endtime;
        }

        /// <summary>
        /// 添加数据并返回结尾的时间
        /// </summary>
        /// <param name="tb"></param>
        /// <param name="previous"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        private DateTime AddDataInTable(DataTable tb, DateTime previous, TcProgramPlanData item)
        {
            DateTime endTime = previous;
            // A step with a time of 0 or above 900 adds no point and no time, and previous is
            // returned unchanged.
            if (item.ExecutionTimeIndex > executionTimeRange.Min && item.ExecutionTimeIndex <= executionTimeRange.Max)
            {
                endTime = endTime.AddSeconds((double)item.ExecutionTimeIndex);
                tb.Rows.Add(endTime, item.GoalTemperture);
            }
            return endTime;
        }

        private void Save(string path)
        {
            try
            {
                // The file holds an XML declaration, a comment and one root element. The root
                // carries FileVersion and StartPattern, and each row appends its own child
                // element.
                XDocument doc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"),
                                              new XComment("Tc procedure plan file"));
                XElement rootElm = new XElement(PROCEDUREPLAN);
                rootElm.Add(new XAttribute(FILEVERSION, Version));
                // Stores the enum name as text, which Load parses back with Enum.TryParse.
                rootElm.Add(new XAttribute("StartPattern", StartPattern.Value.ToString()));
                doc.Add(rootElm);
                foreach (var row in Items)
                {
                    row.AppendXml(rootElm);
                }
                // CryptionService writes the encrypted document to path. Any exception in this
                // block is reported in the error list and logged instead of propagating.
                CryptionService.EncryptXml(doc, path);
                UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Information, UIFrameworkManager.LanguageManager.GetString("CMS_INFO_PAR_EXPORTSUCCESSFUL")));
                UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.BuildOutput);
            }
            catch(Exception e)
            {
                UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, e.Message));
                UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.BuildOutput);
                LogService.Error(e.Message);
            }
        }

        private void Load(string path)
        {
            var doc = CryptionService.DecryptXml(path);
            // The null-conditional access means a document that did not decrypt falls through to
            // the error message.
            var root = doc?.Element(PROCEDUREPLAN);
            if (root != null)
            {
                //1. judge version
                string temp = root.Attribute(FILEVERSION)?.Value;
                Version version = null;
                // A missing or unparseable FileVersion rejects the file.
                if (Version.TryParse(temp, out version))
                {
                    // Files with the same or an older version load; a newer version is rejected.
                    if (version <= Version)
                    {
                        //2. startPattern
                        Pattern startPattern;
                        temp = root.Attribute("StartPattern")?.Value;
                        if (!string.IsNullOrEmpty(temp) && System.Enum.TryParse<Pattern>(temp, out startPattern))
                        {
                            //因为需要更新参数
                            isStartPatternPropertyChanged = false;
                            StartPattern = StartPatternSources.Where(x => x.Value.Equals(startPattern)).First();
                            isStartPatternPropertyChanged = false;
                        }
                        //3.step parameter
                        var stepRoots = root.Elements();
                        List<TcProgramPlanRow> rows = new List<TcProgramPlanRow>();
                        foreach (var stepelement in stepRoots)
                        {
                            TcProgramPlanRow temprow = new TcProgramPlanRow(stepelement);
                            rows.Add(temprow);
                        }

                        // With no existing rows the loaded rows are added as they are. Otherwise
                        // each existing row copies data from the loaded row with the same
                        // PatternID, and loaded rows with no match are ignored.
                        if (items.Count() == 0)
                        {
                            foreach (var temprow in rows)
                            {
                                items.Add(temprow);
                            }
                        }
                        else
                        {
                            foreach (var temprow in rows)
                            {
                                var rowquery = items.Where(x => x.PatternID.Value.Equals(temprow.PatternID.Value));
                                if (rowquery.Any())
                                {
                                    rowquery.First().UpdateDataFromRow(temprow);
                                }
                            }
                        }
                        UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Information, UIFrameworkManager.LanguageManager.GetString("CMS_INFO_PAR_IMPORTSUCCESSFUL")));
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.BuildOutput);
                        // Queues a chart rebuild so the imported data is drawn.
                        RefreshUI();
                        return;
                    }
                }
            }
            // Any failed check above reaches this message; only a complete load returns early.
            UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_PAR_IMPORTINAPPROPRIATEFILE")));
            UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.BuildOutput);
        }
        #endregion

        #region Initialize data

        private void InitExecutionTimeParameterList(int startAddress, int count)
        {
            ExecutionTimeParameterAddress = InitIntList(startAddress, count);
        }

        private void InitTempertureParameterAddress(int startAddress, int count)
        {
            TempertureParameterAddress = InitIntList(startAddress, count);
        }

        /// <summary>
        /// Returns consecutive integers from startAddress. Example: 8192 and 64 give 8192 to 8255.
        /// Negative input returns null instead of a list.
        /// </summary>
        private List<int> InitIntList(int startAddress, int count)
        {
            var list = new List<int>();
            if (startAddress < 0 || count < 0)
            {
                return null;
            }
            for (int idx = 0; idx < count; idx++)
            {
                list.Add(startAddress + idx);
            }
            return list;
        }

        private void InitGetProgramPlanParameterFromAddress()
        {

            // Step, loop and continuation lists are built from the fixed field lists, and the time
            // and temperature lists from the address lists the constructor built just before.
            stepParameters = GetParamters(StepParameterAddress);
            loopParameters = GetParamters(ExecutionLoopParameterAddress);
            continuePatternparameters = GetParamters(ContinuePatternParameterAddress);

            exectionTimeParameters = GetParamters(ExecutionTimeParameterAddress);
            temperureParameters = GetParamters(TempertureParameterAddress);

            var startParameter = resource.ParameterSetting.GetParameterByAddress(StartPartternAddress);
            if (startParameter != null)
            {
                this.startPatternParameter = startParameter;
            }

            var upperParameter = resource.ParameterSetting.GetParameterByAddress(LimitUpperAddress);
            if (upperParameter != null)
            {
                this.upperLimitParameter = upperParameter;
            }

            var lowerParameter = resource.ParameterSetting.GetParameterByAddress(LimitLowerAddress);
            if (lowerParameter != null)
            {
                this.lowerLimitParameter = lowerParameter;
            }

            var sensorParameter = resource.ParameterSetting.GetParameterByAddress(SensorTypeAddress);
            if (sensorParameter != null)
            {
                this.sensorTypeParameter = sensorParameter;
            }

            // The decimal-point parameter is looked up by its own method, not by address.
            this.pointNumberParameter = resource.ParameterSetting.GetDotNumberParameter();
        }

        private List<IParameterItem> GetParamters(List<int> source)
        {
            // Addresses with no parameter are skipped silently.
            var specialParameters = new List<IParameterItem>();
            foreach (var address in source)
            {
                var temp = resource.ParameterSetting.GetParameterByAddress(address);
                if (temp != null)
                {
                    specialParameters.Add(temp);
                }
            }
            return specialParameters;
        }
        #endregion

        #region IDisposable

        /// <summary>
        /// Guards GetDataTable only.
        /// </summary>
        private object _lock = new object();
        private bool disposedValue = false; // 要检测冗余调用

        /// <summary>
        /// disposedValue makes repeated calls do nothing. The handler removal runs only when
        /// disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    foreach (var item in items)
                    {
                        // A new delegate for the same target and method compares equal to the one
                        // added, so these removals detach the original subscriptions.
                        item.PropertyChanged -= new PropertyChangedEventHandler(Row_PropertyChanged);
                        item.TransferTempertureValueEvent -= new Func<decimal, bool, TempertureValueEventArgs>(Row_TransferTempertureValueEvent);
                        item.GetCellToolTipEvent -= new System.Func<string>(Row_GetCellToolTipEvent);
                    }
                    items.Clear();

                    if (startPatternParameter != null)
                    {
                        startPatternParameter.PropertyChanged -= StartPatternParameter_PropertyChanged;
                        startPatternParameter = null;
                    }

                    if (pointNumberParameter != null)
                    {
                        pointNumberParameter.PropertyChanged -= new PropertyChangedEventHandler(PointNumberParameter_PropertyChanged);
                        pointNumberParameter = null;
                    }

                    if (upperLimitParameter != null)
                    {
                        upperLimitParameter.PropertyChanged -= new PropertyChangedEventHandler(UpperLimitParameter_PropertyChanged);
                        upperLimitParameter = null;
                    }

                    if (lowerLimitParameter != null)
                    {
                        lowerLimitParameter.PropertyChanged -= new PropertyChangedEventHandler(LowerLimitParameter_PropertyChanged);
                        lowerLimitParameter = null;
                    }

                    if (sensorTypeParameter != null)
                    {
                        sensorTypeParameter.PropertyChanged -= new PropertyChangedEventHandler(SensorTypeParameter_PropertyChanged);
                        sensorTypeParameter = null;
                    }

                    // Only the lists are cleared; the parameter objects themselves are left to
                    // their owner.
                    stepParameters.Clear();
                    exectionTimeParameters.Clear();
                    loopParameters.Clear();
                    temperureParameters.Clear();
                    continuePatternparameters.Clear();
                }

                disposedValue = true;
            }
        }
        public void Dispose()
        {
            // The class has no finalizer, so handlers are released only by an explicit Dispose
            // call.
            Dispose(true);
        }

        #endregion
    }
}
