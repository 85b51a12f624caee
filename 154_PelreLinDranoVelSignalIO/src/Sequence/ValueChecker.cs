/*
 * Watches a stream of values and raises ConditionSatisfied once a value meets the chosen operator
 * against CompareYValue and then stays latched for either DelayCount further values or DelayTime
 * milliseconds, depending on StopCondCaptureType. Checking only happens while IsEnable is true and
 * after Reset has armed the checker, and firing disarms it again, so the call order is: enable,
 * Reset, then AppendCompareValue repeatedly, and Reset again to re-arm. A System.Timers.Timer
 * handles the time mode, and its callback runs on another thread, so AppendCompareValue and the
 * firing path serialize on lock(this). Settings round-trip through XML attributes (AppendXml,
 * ParserXml, LoadXml) and through Project_ConditionChecker (GetLatestProjectStructure,
 * LoadProjectStructure), with the compare values rebuilt from text by the Parse method of the
 * stored type.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Timers;
using System.Xml.Linq;
using PelreLin.DranoVel.ProjectFile.Latest;

namespace PelreLin.DranoVel.SignalIO.Sequence
{
    /// <summary>
    /// 此類別用於實作檢查值是否超過設定條件
    /// 當IsEnable屬性為真時, 此類別才會啟動檢查值是否超過設定條件
    /// 若檢查值超過設定條件和當下持續超過條件的時間, 則此類別會呼叫ConditionSatisfied()函示
    /// </summary>
    /// <typeparam name="TValue">檢查值的型別, 此型別必須可以與其他相同型別, 比較大小(IComparable)</typeparam>
    public class ValueChecker<TValue>:IValueChecker, INotifyPropertyChanged, IDisposable where TValue : IComparable
    {
        #region Public
        /// <summary>
        /// 訊號條件滿足時的事件
        /// </summary>
        public event EventHandler ConditionSatisfied;

        /// <summary>
        /// 屬性改變事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;       

        /// <summary>
        /// Name for the element holding these settings; AppendXml does not create that element, it
        /// only adds attributes to the element the caller passes in.
        /// </summary>
        public const string XML_NODE_NAME = "ConditionChecker";

        /// <summary>
        /// 符合條件時間
        /// 當IsEnable為真且<see cref="AppendCompareValue"/>有被呼叫時,
        /// 若檢查值超過設定的條件且持續超過DelayTime, 此類別會呼叫<see cref="ConditionSatisfied"/>函示
        /// </summary>
        public int DelayTime
        {
            // Used in milliseconds as the timer interval; Reset and each new match copy it into
            // Timer.Interval, which throws for zero or negative values, so it must stay positive.
            get => _delayTime;
            set
            {
                // Each setter here raises PropertyChanged only when the value actually changes, so
                // assigning the same value twice notifies once.
                if (_delayTime != value)
                {
                    _delayTime = value;
                    OnPropertyChanged(nameof(DelayTime));
                }
            }
        }

        /// <summary>
        /// 符合條件個數, 條件連續滿足個數
        /// 當檢查個數連續符合條件超過DelayCount時(邊緣觸發), 此類別會呼叫<see cref="ConditionSatisfied"/>函示
        /// </summary>
        public int DelayCount
        {
            // Counts the values that arrive after the matching one; firing needs more than this
            // many, so with 3 the fourth later value fires.
            get => _delayCount;
            set
            {
                if (_delayCount != value)
                {
                    _delayCount = value;
                    OnPropertyChanged(nameof(DelayCount));
                }
            }
        }

        /// <summary>
        /// 檢查值和此屬性值做比較
        /// </summary>
        public TValue CompareYValue
        {
            get => _compareYValue;
            set
            {
                // Change detection goes through Equals on the current value rather than a
                // reference or == comparison.
                if (!_compareYValue.Equals(value))
                {
                    _compareYValue = value;
                    OnPropertyChanged(nameof(CompareYValue));
                }
            }
        }

        /// <summary>
        /// 檢查值和此屬性值做比較
        /// </summary>
        public TValue CompareYValue_2
        {
            get => _compareYValue_2;
            set
            {
                if (!_compareYValue_2.Equals(value))
                {
                    _compareYValue_2 = value;
                    OnPropertyChanged(nameof(CompareYValue_2));
                }
            }
        }

        /// <summary>
        /// 比較兩值得運算子
        /// </summary>
        public ValueCheckerOperatorType CompareOperatorType
        {
            get => _compareOperatorType;
            set
            {
                if (_compareOperatorType != value)
                {
                    _compareOperatorType = value;
                    OnPropertyChanged(nameof(CompareOperatorType));
                }
            }
        }

        /// <summary>
        /// 是否啟動檢查
        /// 如果為真, 當<see cref="AppendCompareValue"/>有被呼叫時, 此類別會檢查是否滿足條件
        /// 如果為假, 當<see cref="AppendCompareValue"/>有被呼叫時, 此類別不會檢查是否滿足條件
        /// </summary>
        public bool IsEnable
        {
            get => _isEnable;
            set
            {
                if (_isEnable != value)
                {
                    _isEnable = value;
                    OnPropertyChanged(nameof(IsEnable));
                }
            }
        }

        /// <summary>
        /// 擷取訊號條件
        /// </summary>
        public StopCondCaptureType StopCondCaptureType
        {
            get => _stopCondCaptureType;
            set
            {
                if (_stopCondCaptureType != value)
                {
                    _stopCondCaptureType = value;
                    OnPropertyChanged(nameof(StopCondCaptureType));
                }
            }
        }

        /// <summary>
        /// 建構此類別
        /// </summary>
        public ValueChecker()
        {
            SetupTimer();
        }

        /// <summary>
        /// 將此類別的成員參數轉換為Xml格式以便記錄
        /// 此函式需與<see cref="LoadXml"/>和<see cref="ParserXml"/>一起使用
        /// </summary>
        /// <param name="source">XElament用來儲存Xml格式資料</param>
        public void AppendXml(XElement source)
        {
            // The attribute names written here are the exact names ParserXml looks up, so renaming
            // one breaks loading of saved data.
            source.Add(new XAttribute("IsEnable", IsEnable.ToString()));
            source.Add(new XAttribute("DelayTime", DelayTime.ToString()));
            source.Add(new XAttribute("DelayCount", DelayCount.ToString()));
            source.Add(new XAttribute("CompareYValue", CompareYValue.ToString()));
            source.Add(new XAttribute("CompareYValue_2", CompareYValue_2.ToString()));
            // Stores the full name of TValue so the loader can find that type's Parse(string) and
            // rebuild the two compare values from their text.
            source.Add(new XAttribute("YType", typeof(TValue).FullName));
            source.Add(new XAttribute("CompareOperatorType", CompareOperatorType.ToString()));
            source.Add(new XAttribute("StopCondCaptureType", StopCondCaptureType.ToString()));
        }

        /// <summary>
        /// 解析Xml格式資料
        /// </summary>
        /// <param name="source">欲解析的Xml格式資料</param>
        /// <returns>ValueChecker</returns>
        public static ValueChecker<TValue> ParserXml(XElement source)
        {
            // Every one of these eight attributes must be present; a missing one is caught just
            // below before any parsing starts.
            var isEnableAttr = source.Attribute("IsEnable");
            var delayTimeAttr = source.Attribute("DelayTime");
            var delayCountAttr = source.Attribute("DelayCount");
            var compareYValAttr = source.Attribute("CompareYValue");
            var compareYVal_2Attr = source.Attribute("CompareYValue_2");
            var yTypeAttr = source.Attribute("YType");
            var operatorTypeAttr = source.Attribute("CompareOperatorType");
            var stopCondCaptureTypeAttr = source.Attribute("StopCondCaptureType");

            if (isEnableAttr == null ||
                delayTimeAttr == null ||
                delayCountAttr == null ||
                compareYValAttr == null ||
                compareYVal_2Attr == null ||
                operatorTypeAttr == null ||
                stopCondCaptureTypeAttr == null ||
                yTypeAttr == null)
            {
                throw new Exception("Xml dosen't contain matched information");
            }

            // Convert and Enum.Parse throw on text they cannot read, such as an operator name that
            // is not a member of the enum.
            var isEnable = Convert.ToBoolean(isEnableAttr.Value);
            var delayTime = Convert.ToInt32(delayTimeAttr.Value);
            var delayCount = Convert.ToInt32(delayCountAttr.Value);
            // Type.GetType returns null for a name it cannot resolve, and the later GetMethod call
            // then fails.
            var yType = Type.GetType(yTypeAttr.Value);
            var operatorType = (ValueCheckerOperatorType)Enum.Parse(typeof(ValueCheckerOperatorType), operatorTypeAttr.Value);
            var stopCondCaptureType = (StopCondCaptureType)Enum.Parse(typeof(StopCondCaptureType), stopCondCaptureTypeAttr.Value);
            // The object initializer goes through the property setters, and the new instance
            // builds its own timer in its constructor.
            var valueChecker = new ValueChecker<TValue>
            {
                IsEnable = isEnable,
                DelayTime = delayTime,
                DelayCount = delayCount,
                CompareOperatorType = operatorType,
                StopCondCaptureType = stopCondCaptureType
            };
            // Looks up a public static Parse taking one string, as double.Parse or int.Parse
            // provide; the boxed result is cast to TValue, so YType must name TValue or the cast
            // throws.
            var parseMethod = yType.GetMethod("Parse", new Type[] { typeof(string) });
            var compareYVal = parseMethod.Invoke(null, BindingFlags.Static | BindingFlags.Public, null, new object[] { compareYValAttr.Value }, null);
            valueChecker.CompareYValue = (TValue)compareYVal;
            var compareYVal_2= parseMethod.Invoke(null, BindingFlags.Static | BindingFlags.Public, null, new object[] { compareYVal_2Attr.Value }, null);
            valueChecker.CompareYValue_2 = (TValue)compareYVal_2;
            return valueChecker;
        }

        /// <summary>
        /// 讀取Xml格式資料, 並設定此類別的成員參數
        /// 此函式需與<see cref="AppendXml"/>和<see cref="ParserXml"/>一起使用
        /// </summary>
        /// <param name="source">XElement含符合全專案檔格式之資料</param>
        public void LoadXml(XElement source)
        {
            // Copies the parsed settings through the setters, so PropertyChanged fires for each
            // value that differs; runtime state such as the arm flag, counter and timer is left
            // untouched.
            var valueChecker = ParserXml(source);
            IsEnable = valueChecker.IsEnable;
            DelayTime = valueChecker.DelayTime;
            DelayCount = valueChecker.DelayCount;
            CompareYValue = valueChecker.CompareYValue;
            CompareYValue_2 = valueChecker.CompareYValue_2;
            CompareOperatorType = valueChecker.CompareOperatorType;
            StopCondCaptureType = valueChecker.StopCondCaptureType;
        }


        /// <summary>
        /// 此函式和<see cref="LoadProjectStructure"/>是一個互補的函式,
        /// 此函式將自身的屬性資料, 保存至全專案檔格式裡
        /// 以便將自身的屬性資料, 保存至全專案檔格式裡
        /// </summary>
        /// <returns>此類別的屬性資料, 保存至全專案檔格式裡</returns>
        public Project_ConditionChecker GetLatestProjectStructure()
        {
            // Mirrors AppendXml: the compare values are saved as text and YType holds the full
            // type name that ParserProjectStructure uses to parse them back.
            var projectConditionChecker = new Project_ConditionChecker();
            projectConditionChecker.IsEnable = IsEnable;
            projectConditionChecker.DelayTime = DelayTime;
            projectConditionChecker.DelayCount = DelayCount;
            projectConditionChecker.CompareYValue = CompareYValue.ToString();
            projectConditionChecker.CompareYValue_2 = CompareYValue_2.ToString();
            projectConditionChecker.YType = typeof(TValue).FullName;
            projectConditionChecker.CompareOperatorType = CompareOperatorType;
            projectConditionChecker.StopCondCaptureType = StopCondCaptureType;
            return projectConditionChecker;
        }

        /// <summary>
        /// 讀取全專案檔的資料, 並設定自身的屬性資料
        /// <see cref="GetLatestProjectStructure"/>
        /// </summary>
        /// <param name="projectConditionChecker">與TValue相同型別且符合全專案檔格式之資料</param>
        public void LoadProjectStructure(Project_ConditionChecker projectConditionChecker)
        {
            // A null structure leaves every current setting unchanged instead of throwing.
            if(projectConditionChecker == null)
            {
                return;
            }
            var valueChecker = ParserProjectStructure(projectConditionChecker);
            IsEnable = valueChecker.IsEnable;
            DelayTime = valueChecker.DelayTime;
            DelayCount = valueChecker.DelayCount;
            CompareYValue = valueChecker.CompareYValue;
            CompareYValue_2 = valueChecker.CompareYValue_2;           
            CompareOperatorType = valueChecker.CompareOperatorType;
            StopCondCaptureType = valueChecker.StopCondCaptureType;
        }


        /// <summary>
        /// 解析全專案檔格式資料
        /// <see cref="GetLatestProjectStructure"/>
        /// </summary>
        /// <param name="projectConditionChecker">欲解析的全專案檔格式資料</param>
        /// <returns>ValueChecker</returns>
        private static ValueChecker<TValue> ParserProjectStructure(Project_ConditionChecker projectConditionChecker)
        {
            var valueChecker = new ValueChecker<TValue>();
            valueChecker.IsEnable = projectConditionChecker.IsEnable;
            valueChecker.DelayTime = projectConditionChecker.DelayTime;
            valueChecker.DelayCount = projectConditionChecker.DelayCount;
            valueChecker.CompareOperatorType = projectConditionChecker.CompareOperatorType;
            valueChecker.StopCondCaptureType = projectConditionChecker.StopCondCaptureType;
            // Same reflection lookup as ParserXml: YType must resolve to a type with a public
            // static Parse(string) that yields TValue.
            var parseMethod = Type.GetType(projectConditionChecker.YType).GetMethod("Parse", new Type[] { typeof(string) });
            var compareYVal =  parseMethod.Invoke(null, BindingFlags.Static | BindingFlags.Public, null, new object[] { projectConditionChecker.CompareYValue }, null);
            valueChecker.CompareYValue = (TValue)compareYVal;
            var compareYVal_2= parseMethod.Invoke(null, BindingFlags.Static | BindingFlags.Public, null, new object[] { projectConditionChecker.CompareYValue_2 }, null);
            valueChecker.CompareYValue_2 = (TValue)compareYVal_2;
            return valueChecker;
        }

        ~ValueChecker()
        {
            // With false nothing is released; the timer and event list are cleared only through
            // Dispose().
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Drops every ConditionSatisfied subscriber and disposes the timer; PropertyChanged
            // subscribers are kept.
            if (disposing)
            {
                // clearn  events
                ConditionSatisfied = null;
                _timer.Dispose();
            }
        }
        #endregion
        #region Private
        /// <summary>
        /// Level seen on the previous value for the edge operators; null means no value has been
        /// seen since Reset, so the next value only records a level.
        /// </summary>
        private bool? _isLastCompareHighLevel = null;
        /// <summary>
        /// Latch set when a value first meets the condition; while true, later values are not
        /// compared again, only counted in Points mode.
        /// </summary>
        private bool _isCompareSatisfied = false;
        private int _conditionCount = 0;
        private bool _isEnable = false;
        private int _delayTime = 5000;
        private int _delayCount = 10000;
        private TValue _compareYValue;
        private TValue _compareYValue_2;
        private ValueCheckerOperatorType _compareOperatorType;
        private StopCondCaptureType _stopCondCaptureType;
        private System.Timers.Timer _timer;
        /// <summary>
        /// Arm flag: false at construction and after firing, true only after Reset, and
        /// AppendCompareValue ignores values while it is false.
        /// </summary>
        private bool _isReset;

        /// <summary>
        /// 初始化Timer
        /// </summary>
        private void SetupTimer()
        {
            // Created disabled with AutoReset on; it is started only when a match occurs in Time
            // mode, and OnConditionSatisfied stops it on the first tick.
            _timer = new System.Timers.Timer();
            _timer.Enabled = false;
            _timer.AutoReset = true;
            _timer.Elapsed += OnTimerElapsed;
        }

        /// <summary>
        /// 檢查值
        /// 印入檢查值到此類別
        /// 此類別會依<see cref="CompareYValue"/>和<see cref="CompareOperatorType"/>
        /// 決定是否啟動計時器
        /// <see cref="OnTimerElapsed">計時器超過<see cref="DelayTime"/>就為真<see cref="ConditionSatisfied"/>
        /// </summary>
        /// <param name="value">檢查值</param>
        public void AppendCompareValue(TValue value)
        {
            // Locks the same object as the timer callback so a value and the firing path cannot
            // interleave.
            lock (this)
            {
                if (IsEnable && _isReset)
                {
                    CheckCompareYValue(value);
                }
            }
        }

        /// <summary>
        /// 檢查檢查值和設定條件的關系, 若檢查值符合條件則啟動Timer
        /// </summary>
        /// <param name="value">檢查值</param>
        private void CheckCompareYValue(TValue value)
        {
            if (IsEnable)
            {
                // Already matched: in Points mode each further value is counted, and in Time mode
                // nothing happens here because the timer decides.
                if (_isCompareSatisfied)
                {
                    if (StopCondCaptureType == StopCondCaptureType.Points)
                    {
                        // With DelayCount 2, the matching value sets the count to 0 and the next
                        // three values raise it to 1, 2, 3; the third passes 3 > 2 and fires.
                        _conditionCount++;
                        if (_conditionCount > DelayCount)
                        {
                            OnConditionSatisfied();
                        }
                    }
                }
                else
                {
                    bool isHighLevel = false;
                    switch (CompareOperatorType)
                    {
                        //檢查值是否 >設定值
                        case ValueCheckerOperatorType.MoreThan:
                            // The match needs CompareTo to return exactly 1, and only then the
                            // latch is set; a non-matching value leaves it false.
                            if (value.CompareTo(CompareYValue) == 1)
                            {
                                _isCompareSatisfied = true;
                            }
                            break;

                        //檢查值是否 <設定值
                        case ValueCheckerOperatorType.LessThan:
                            if (value.CompareTo(CompareYValue) == -1)
                            {
                                _isCompareSatisfied = true;
                            }
                            break;

                        //檢查值是否 =設定值
                        case ValueCheckerOperatorType.Equal:
                            // Equality uses Equals, not CompareTo, so it follows the type's own
                            // equality rules.
                            if (value.Equals(CompareYValue))
                            {
                                _isCompareSatisfied = true;
                            }
                            break;

                        //檢查值是否 !=設定值
                        case ValueCheckerOperatorType.NotEqual:
                            if (!value.Equals(CompareYValue))  
                            {
                                _isCompareSatisfied = true;
                            }
                            break;

                        // High level means the value is above CompareYValue; the match is a
                        // low-to-high change. With CompareYValue 5, values 3 then 7 give (false ^
                        // true) & true, which is true.
                        case ValueCheckerOperatorType.RisingEdge:

                            if (value.CompareTo(CompareYValue) == 1)
                                isHighLevel = true;


                            // The first value after Reset only records its level, so an edge never
                            // matches on it.
                            if (_isLastCompareHighLevel == null)
                            {
                                _isCompareSatisfied = false;
                            }
                            else
                            {
                                _isCompareSatisfied = ((bool)_isLastCompareHighLevel ^ isHighLevel) & isHighLevel;
                            }

                            _isLastCompareHighLevel = isHighLevel;
                            break;

                        case ValueCheckerOperatorType.FallingEdge:
                            if (value.CompareTo(CompareYValue) == -1)
                                isHighLevel = true;

                            // As for the rising edge, the first value after Reset only stores a
                            // level and cannot match.
                            if (_isLastCompareHighLevel == null)
                            {
                                _isCompareSatisfied = false;
                            }
                            else
                            {
                                _isCompareSatisfied = ((bool)_isLastCompareHighLevel ^ isHighLevel) & (bool)_isLastCompareHighLevel;
                            }

                            _isLastCompareHighLevel = !isHighLevel;

                            break;

                        default:
                            // Any operator value outside the six handled cases throws as soon as a
                            // value is checked.
                            throw new Exception("無此比較運算子");
                    }

                    // On a new match the count restarts at 0 and the interval takes the current
                    // DelayTime; the timer starts only in Time mode, while Points mode advances on
                    // later calls.
                    if (_isCompareSatisfied)        //給予計數器或計時器初始值
                    {
                        _conditionCount = 0;
                        _timer.Interval = DelayTime;
                        _timer.Enabled = (StopCondCaptureType == StopCondCaptureType.Time);
                    }
                }
            }
            else
            {
                _isCompareSatisfied = false;
                _isLastCompareHighLevel = null;
                _conditionCount = 0;
            }
        }

        /// <summary>
        /// 重置成訊號未超過狀態
        /// </summary>
        public void Reset()
        {
            // Does nothing while IsEnable is false, so IsEnable must be set before Reset or the
            // checker stays disarmed.
            if (IsEnable)
            {
                _isCompareSatisfied = false;
                _isLastCompareHighLevel = null;
                _conditionCount = 0;
                // Stops any pending timer, so a match from before the reset cannot fire
                // afterwards.
                _timer.Enabled = false;
                _timer.Interval = DelayTime;
                _isReset = true;
            }
        }

        /// <summary>
        /// 訊號滿足時所呼叫的事件
        /// </summary>
        protected void OnConditionSatisfied()
        {
            lock (this)
            {
                // Stopping the timer and clearing the arm flag before raising the event makes each
                // arming fire at most once; handlers run while the lock is held, with this as
                // sender and null arguments.
                _timer.Enabled = false;
                _isReset = false;
                ConditionSatisfied?.Invoke(this, null);
            }
        }

        /// <summary>
        /// 計時器超過設定值, 事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // The lock is taken again inside OnConditionSatisfied; Monitor locks are reentrant, so
            // the same thread does not block itself.
            lock (this)
            {
                OnConditionSatisfied();
            }
        }
        #endregion
        #region INotifyPropertyChanged
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
