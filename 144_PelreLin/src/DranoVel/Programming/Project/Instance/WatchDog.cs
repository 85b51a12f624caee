namespace PelreLin.DranoVel.Programming.Project.Instance
{
    using PelreLin.DranoVel.Programming.Utility.Xml;
    using PelreLin.DranoVel.UIFramework.Mvvm;
    using System;
    using System.Globalization;
    using System.Xml.Linq;
    /// <summary>
    /// Watchdog settings of a task: enable flag, time, unit, integer range and default, with a
    /// display text. Unlike Interval, the text is not looked up as a language resource.
    /// </summary>
    public class WatchDog : ViewModelBase, IXMLObject
    {
        #region Fields
        private bool enable;
        private double time;
        // TimeUnit有s, ms, us
        private string timeUnit = string.Empty;
        private int rangeLower;
        private int rangeUpper;
        private int defaultValue;
        private string watchDogView;
        #endregion Fields

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="WatchDog"/> class.
        /// </summary>
        public WatchDog()
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="WatchDog"/> class.
        /// </summary>
        /// <param name="copy">The copy.</param>
        public WatchDog(WatchDog copy)
        {
            // Time is copied before TimeUnit because the TimeUnit setter builds the display text
            // from the current Time.
            this.Enable = copy.Enable;
            this.Time = copy.Time;
            this.DefaultValue = copy.DefaultValue;
            this.TimeUnit = copy.TimeUnit;
            this.RangeLower = copy.RangeLower;
            this.RangeUpper = copy.RangeUpper;
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="WatchDog" /> is enable.
        /// </summary>
        /// <value><c>true</c> if enable; otherwise, <c>false</c>.</value>
        public bool Enable
        {
            get
            {
                return enable;
            }
            set
            {
                this.enable = value;
            }
        }
        /// <summary>
        /// Gets or sets the time.
        /// </summary>
        /// <value>The time.</value>
        public double Time
        {
            get
            {
                return time;
            }
            set
            {
                time = value;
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
                return defaultValue;
            }
            set
            {
                defaultValue = value;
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
                return timeUnit;
            }
            set
            {
                // Builds the display text from the Time already set and the new unit. Changing
                // Time later leaves the text as it was.
                this.WatchDogView = this.ConvertTimeUnit(this.Time, value);
                timeUnit = value;
            }
        }
        /// <summary>
        /// Gets or sets the range upper.
        /// </summary>
        /// <value>The range upper.</value>
        public int RangeUpper
        {
            get
            {
                return rangeUpper;
            }
            set
            {
                rangeUpper = value;
            }
        }
        /// <summary>
        /// Gets or sets the range lower.
        /// </summary>
        /// <value>The range lower.</value>
        public int RangeLower
        {
            get
            {
                return rangeLower;
            }
            set
            {
                rangeLower = value;
            }
        }

        public string WatchDogView
        {
            get
            {
                var watchDog = watchDogView;
                return watchDog;
            }
            set
            {
                SetProperty(ref this.watchDogView, value);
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
            XElement watchDogNode = new XElement(PLCopenXMLTag.WatchDog);
            // The bool is lowercased so the XML holds "true" or "false".
            watchDogNode.Add(new XAttribute(PLCopenXMLTag.Enable, Convert.ToString(this.enable).ToLower()));
            watchDogNode.Add(new XAttribute(PLCopenXMLTag.Time, Convert.ToString(this.time, CultureInfo.InvariantCulture)));
            watchDogNode.Add(new XAttribute(PLCopenXMLTag.TimeUnit, this.timeUnit));
            watchDogNode.Add(new XAttribute(PLCopenXMLTag.Upper, Convert.ToString(this.rangeUpper)));
            watchDogNode.Add(new XAttribute(PLCopenXMLTag.Lower, Convert.ToString(this.rangeLower)));
            watchDogNode.Add(new XAttribute(PLCopenXMLTag.DefaultValue, Convert.ToString(this.defaultValue)));
            source.Add(watchDogNode);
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

        private string ConvertTimeUnit(double Time, string TimeUnit)
        {
            // Time是整數並轉換
            if ((Time % 1) == 0)
            {
                return Time.ToString() + " " + TimeUnit;
            }
            return (Time * 1000).ToString() + " us";
        }
        #endregion
    }
}
