namespace PelreLin.DranoVel.Programming.Project.Instance
{
    using PelreLin.DranoVel.Programming.Utility.Xml;
    using PelreLin.DranoVel.UIFramework;
    using PelreLin.DranoVel.UIFramework.Mvvm;
    using System;
    using System.Globalization;
    using System.Xml.Linq;
    /// <summary>
    /// Cycle interval of a task: time, unit, allowed range and default, with a display text built
    /// from time and unit.
    /// </summary>
    public class Interval : ViewModelBase, IXMLObject
    {
        #region Fields

        private double time;

        // TimeUnit有s, ms, us
        private string timeUnit = string.Empty;

        private double rangeLower;

        private double rangeUpper;

        private int defaultValue;

        private string intervalView;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Interval"/> class.
        /// </summary>
        public Interval()
        {
            // 設定語言加上regiter event
            UIFrameworkManager.WeakEventHandlerManager?.AddEventHandler<EventArgs>(UIFrameworkManager.LanguageManager,
                                                       nameof(UIFrameworkManager.LanguageManager.LanguageChanged),
                                                       this.LangManager_LanguageChanged);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Interval"/> class.
        /// </summary>
        /// <param name="copy">The copy.</param>
        public Interval(Interval copy)
        {
            // Time is copied before TimeUnit on purpose: the TimeUnit setter builds the display
            // text from the current Time, so the reverse order would show the old time. The copy
            // does not register for language changes.
            this.Time = copy.Time;
            this.DefaultValue = copy.DefaultValue;
            this.TimeUnit = copy.TimeUnit;
            this.RangeLower = copy.RangeLower;
            this.RangeUpper = copy.RangeUpper;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets or sets the time.
        /// </summary>
        /// <value>The time.</value>
        public double Time
        {
            get
            {
                return this.time;
            }
            set
            {
                this.SetProperty(ref this.time, value);
            }
        }

        /// <summary>
        /// Gets or sets the default value.
        /// </summary>
        /// <value>The default value.</value>
        public int DefaultValue
        {
            get
            {
                return this.defaultValue;
            }
            set
            {
                this.defaultValue = value;
            }
        }

        /// <summary>
        /// Gets or sets the time unit.
        /// </summary>
        /// <value>The time unit.</value>
        public string TimeUnit
        {
            get
            {
                return this.timeUnit;
            }
            set
            {
                // The display text uses the Time already set and the new unit; setting Time
                // afterwards does not refresh it, so Time must be set first.
                this.IntervalView = this.ConvertTimeUnit(this.Time, value);
                this.timeUnit = value;
            }
        }

        /// <summary>
        /// Gets or sets the range upper.
        /// </summary>
        /// <value>The range upper.</value>
        public double RangeUpper
        {
            get
            {
                return this.rangeUpper;
            }
            set
            {
                this.rangeUpper = value;
            }
        }

        /// <summary>
        /// Gets or sets the range lower.
        /// </summary>
        /// <value>The range lower.</value>
        public double RangeLower
        {
            get
            {
                return this.rangeLower;
            }
            set
            {
                this.rangeLower = value;
            }
        }

        // 要引用Language Resource

        public string IntervalView
        {
            get
            {
                // 有綁Language Resource reference id, 就顯示在前面
                var interval = this.GetProperty<string>(() => this.IntervalView);
                var refId = UIFrameworkManager.LanguageManager.GetString(interval);
                if (!string.IsNullOrEmpty(refId))
                {
                    interval = refId;
                }

                return interval;
            }
            set
            {
                this.SetProperty(ref this.intervalView, value);
            }
        }
        #endregion Properties

        #region Interface Implementation

        #region IXMLObject Members

        /// <summary>
        /// Appends the XML.
        /// </summary>
        /// <param name="source">The source.</param>
        public void AppendXml(XElement source)
        {
            XElement intervalNode = new XElement(PLCopenXMLTag.Interval);
            // Numbers are written with Convert.ToString using the invariant culture, so the
            // decimal separator in the XML does not change with the machine's settings.
            intervalNode.Add(new XAttribute(PLCopenXMLTag.Time, Convert.ToString(this.time, CultureInfo.InvariantCulture)));

            intervalNode.Add(new XAttribute(PLCopenXMLTag.TimeUnit, this.timeUnit));

            intervalNode.Add(new XAttribute(PLCopenXMLTag.Upper, Convert.ToString(this.rangeUpper, CultureInfo.InvariantCulture)));
            intervalNode.Add(new XAttribute(PLCopenXMLTag.Lower, Convert.ToString(this.rangeLower, CultureInfo.InvariantCulture)));
            intervalNode.Add(new XAttribute(PLCopenXMLTag.DefaultValue, Convert.ToString(this.defaultValue, CultureInfo.InvariantCulture)));
            source.Add(intervalNode);
        }

        /// <summary>
        /// Parses the XML.
        /// </summary>
        /// <param name="source">The source.</param>
        public void ParseXml(XElement source)
        {
        }

        #endregion IXMLObject Members
        #endregion Interface Implementation
        #region Time Unit Conversion
        private string ConvertTimeUnit(double Time,string TimeUnit)
        {
            // Time是整數並轉換
            if((Time % 1) == 0 || TimeUnit != "ms")
            {
                return Time.ToString() + " " + TimeUnit;
            }
            return (Time*1000).ToString() + " us";
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// Lang changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LangManager_LanguageChanged(object sender, EventArgs e)
        {
            this.RaisePropertyChanged(nameof(this.IntervalView));
        }

        #endregion
    }
}
