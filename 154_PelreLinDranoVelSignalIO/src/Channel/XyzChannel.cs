/*
 * XyzChannel derives from ChannelBase and holds an IXyzSequence of double X, Y and Z values, which
 * is either passed in or created empty by the constructor. Both constructors store the sequence
 * and then call the virtual RegisterEvent hook, which a subclass can override to wire up events.
 * Dispose undoes this through AntiRegisterEvent and drops the sequence reference. ParseSaveString
 * rebuilds a channel from one comma-separated line of text.
 */
using PelreLin.DranoVel.SignalIO.Sequence;
using System;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.SignalIO.Channel
{
    /// <summary>
    /// 這個XyzChannel是當作資訊儲存的容器及傳輸的工具
    /// </summary>
    public class XyzChannel : ChannelBase
    {
        #region Member
        public const string NODE_NAME = "XyzChannel";
        /// <summary>
        /// Separator that ParseSaveString splits its one-line text on.
        /// </summary>
        private const char SPLIT_CHAR = ',';
        private IXyzSequence<double, double, double> xyzSequence;
        #endregion

        #region Property
        /// <summary>
        /// 可透過該XyzSequence實例，
        /// </summary>
        public IXyzSequence<double, double, double> XyzSequence
        {
            get
            {
                return this.xyzSequence;
            }
            set
            {
                this.xyzSequence = value;
            }
        }

        #endregion

        #region Constructor
        public XyzChannel(string name, IXyzSequence<double, double, double> xyzSequence)
        {
            this.xyzSequence = xyzSequence;
            // Because RegisterEvent is virtual, a subclass override runs here before the subclass
            // constructor body, so it must not rely on fields that the subclass sets there.
            this.RegisterEvent();
        }

        public XyzChannel(string name, int capacity)
        {
            this.xyzSequence = new XyzSequence<double, double, double>();
            this.RegisterEvent();
        }
        #endregion

        #region Public Method
        /// <summary>
        /// Fields are read by position: name, an integer length, the enable flag, one skipped
        /// field, then the description. For example, "A,100,true,x,note" gives IsEnable true and
        /// Description "note". A line with fewer than five fields throws IndexOutOfRangeException.
        /// </summary>
        public static XyzChannel ParseSaveString(string textOfChannel)
        {
            var propertyEachSplit = textOfChannel.Split(SPLIT_CHAR);

            int index = 0;

            // Feed each property of one-line string to create a new instance of XyzChannel
            string name = propertyEachSplit[index++];
            // Convert.ToInt32 throws FormatException if this field is not an integer.
            int maxDataLength = Convert.ToInt32(propertyEachSplit[index++]);

            //一個XyzChannel也內含有一個XyzSequence
            XyzChannel channel = new XyzChannel(name, maxDataLength);

            // Convert.ToBoolean accepts "True" or "False" in any case, ignoring surrounding
            // whitespace, and throws FormatException on anything else.
            channel.IsEnable = Convert.ToBoolean(propertyEachSplit[index++]);
            // The fourth field is skipped without being read.
            index++;
            channel.Description = propertyEachSplit[index++];

            if (propertyEachSplit.Length > 7)
            {
                for (; index < propertyEachSplit.Length - 1; index += 2)
                {
                }
            }

            return channel;
        }

        public static XyzChannel ParseXML(XElement source)
        {
            return null;
        }

        #endregion

        #region Override methods for inherits the member from ChannelBase
        //Override this method if any other events is needed to be registered after instantiate, or while calling "AddChannel" in XyzOscilloscope
        protected virtual void RegisterEvent() { }
        protected virtual void AntiRegisterEvent() { }

        /// <summary>
        /// Base disposal runs first; the cleanup below runs only when disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                this.AntiRegisterEvent();
                this.xyzSequence = null;
            }
        }
        #endregion
    }
}
