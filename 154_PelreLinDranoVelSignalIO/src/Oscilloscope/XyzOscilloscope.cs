/*
 * XyzOscilloscope derives from OscilloscopeBase and keeps an observable list of XyzChannel
 * objects, together with a name and a buffer capacity. The constructor goes through the
 * overridable SetScopeConfig. AddChannel subscribes the scope's handlers to each channel's
 * PropertyChanged and SequencePropertyChanged events before storing the channel, and channels can
 * then be looked up by index or by name. ToString and Parse convert the name, a count and the
 * capacity to one comma-separated line and back. SaveAsXml writes whatever AppendXml adds under a
 * Scope element.
 */
using PelreLin.DranoVel.SignalIO.Channel;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.SignalIO.Oscilloscope
{
    public class XyzOscilloscope : OscilloscopeBase
    {
        #region Member
        /// <summary>
        /// Separator shared by ToString and Parse; a name that contains a comma would shift the
        /// fields that Parse reads.
        /// </summary>
        protected const char SCOPE_SPLIT_CHAR = ',';
        public const string NODE_NAME = "Scope";

        protected int capacity;
        protected ObservableCollection<XyzChannel> xyzChannels;
        #endregion

        #region Property
        /// <summary>
        /// Scope要保有的資料緩衝區大小
        /// 預設為320000
        /// </summary>
        public int Capacity{ get { return capacity; } }

        public override int MaxChannelNumber { get; internal set; }
        #endregion

        #region Constructor
        public XyzOscilloscope(string name, int maxChannel, int capacity = 320000)
        {
            // SetScopeConfig is virtual, so an override runs here before any subclass constructor
            // body.
            this.SetScopeConfig(name, maxChannel, capacity);
        }

        /// <summary>
        /// 設定Scope的名稱及緩衝區大小，並清空Channels Collection
        /// </summary>
        /// <param name="name"></param>
        /// <param name="maxChannel"></param>
        /// <param name="capacity"></param>
        protected virtual void SetScopeConfig(string name, int maxChannel, int capacity)
        {
            this.Name = name;
            this.capacity = capacity;

            // On the first call the new collection is already empty, so the Clear is skipped;
            // later calls keep the same collection instance and only empty it.
            if (this.xyzChannels == null)
            {
                this.xyzChannels = new ObservableCollection<XyzChannel>();
                return;
            }

            this.xyzChannels.Clear();
        }
        #endregion

        #region public method
        /// <summary>
        /// Define how is the three properties stored as one line string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Example: a scope named S1 holding 2 channels with capacity 320000 gives
            // "S1,2,320000".
            return string.Join(SCOPE_SPLIT_CHAR.ToString(), new string[] { Name, xyzChannels.Count.ToString(), this.capacity.ToString() });
        }

        /// <summary>
        /// Escape one-line string and set to this property.
        /// </summary>
        /// <param name="textOfScope"></param>
        public static XyzOscilloscope Parse(string textOfScope)
        {
            // Feed each property of one-line string to create a new instance of XyzOscilloscope
            var propertyEachSplit = textOfScope.Split(SCOPE_SPLIT_CHAR);

            // Fields are read by position as name, maxChannel and capacity. int.Parse throws
            // FormatException on non-numeric text, and fewer than three fields throws
            // IndexOutOfRangeException. The returned scope holds no channels.
            return new XyzOscilloscope(propertyEachSplit[0], int.Parse(propertyEachSplit[1]), int.Parse(propertyEachSplit[2]));
        }

        /// <summary>
        /// 取得加入在此Oscilloscope的第channelIndex的Channel
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <returns></returns>
        public virtual XyzChannel GetChannel(int channelIndex)
        {
            if(this.xyzChannels == null)
            {
                throw new Exception("目前Channels Collection是null");
            }

            // Valid indexes are 0 to Count-1; with 3 channels, index 3 or -1 throws.
            if(channelIndex < 0 || channelIndex >= this.xyzChannels.Count)
            {
                throw new Exception("輸入的channelIndex超出陣列範圍");
            }

            return this.xyzChannels[channelIndex];
        }

        /// <summary>
        /// 用channelName取得XyzChannel
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public virtual XyzChannel GetChannel(string name)
        {
            if (this.xyzChannels == null)
            {
                return null;
            }

            if (this.xyzChannels.Count == 0)
            {
                return null;
            }

            // 逐一檢查Collection裡面有沒有相同名稱的Channel
            foreach (var i in this.xyzChannels)
            {
                // The comparison is ordinal and case-sensitive, and the first match in insertion
                // order wins, so with duplicate names the later channels cannot be reached by
                // name. A channel whose Name is null throws NullReferenceException here.
                if (i.Name.Equals(name))
                {
                    return i;
                }
            }

            return null;
        }

        /// <summary>
        /// 使用者加上一個Channel到XyzOscilloscope裡面
        /// </summary>
        /// <param name="channel">必須有被實體化，作為一個新增的參數</param>
        public virtual void AddChannel(XyzChannel channel)
        {
            // A null channel is ignored without an error.
            if(channel == null)
            {
                return ;
            }

            if(this.xyzChannels == null)
            {
                this.xyzChannels = new ObservableCollection<XyzChannel>();
            }

            // Handlers are attached on every call, so adding the same instance twice stores it
            // twice and runs each handler twice per change.
            channel.PropertyChanged += this.OnChannelPropertyChanged;
            channel.SequencePropertyChanged += this.OnSequencePropertyChanged;
            this.xyzChannels.Add(channel);
        }

        public virtual ObservableCollection<XyzChannel> GetChannels()
        {
            // The live collection is returned, so adding through it bypasses AddChannel and its
            // event wiring.
            return this.xyzChannels;
        }

        /// <summary>
        /// 清空Oscilloscope裡面所有Channel的緩衝區資料
        /// </summary>
        public override void ClearAllChannelsData()
        {
            // Only each channel's data is cleared and the channels stay in the list; a channel
            // whose XyzSequence is null, such as after Dispose, throws NullReferenceException.
            foreach (var i in this.xyzChannels)
            {
                i.XyzSequence.Clear();
            }
        }
        #endregion

        #region Public method of inherits member from OscilloscopeBase
        public override void AppendXml(XElement source)
        {
        }

        public override void SaveAsXml(string filePath)
        {
            XElement element = new XElement(NODE_NAME);
            AppendXml(element);
            // ".xml" is always appended, so "scope" writes scope.xml and "scope.xml" writes
            // scope.xml.xml.
            element.Save(filePath + ".xml");
        }

        public static XyzOscilloscope ParseXML(XElement source)
        {
            return null;
        }
        #endregion
    }
}
