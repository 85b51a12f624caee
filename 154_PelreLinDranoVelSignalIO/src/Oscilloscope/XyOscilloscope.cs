/*
 * Holds a fixed set of XyChannel objects, each of which may carry a sequence, and serves as the XY
 * scope that FftOscilloscope builds on. The constructor creates the channels, wires each channel's
 * events to the base class handlers, and can register the scope by name in XyOscilloscopeManager.
 * Lookups find channels or sequences by index or by name. Export methods write the channels side
 * by side as CSV rows keyed on one reference sequence's X values. AppendXml and ParseXml save and
 * restore the scope with its channels. Dispose unhooks and disposes every channel and removes the
 * scope from the manager.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Xml.Linq;

using MathNet.Numerics;

using PelreLin.DranoVel.SignalIO.Sequence;
using PelreLin.DranoVel.SignalIO.Channel;

using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
#endregion // Using Directives

namespace PelreLin.DranoVel.SignalIO.Oscilloscope
{
    /// <summary>
    /// <para> Class type of the oscilloscoped object.</para>
    /// <para> Class has read/write property channelNumber, the number of oscilloscoped channel.</para> 
    /// <para> Major function of this class is that Append/Insert value to sequence and distribute the events.</para> 
    /// </summary>
    /// <remarks>
    /// The definition of the class type of the oscilloscoped object.
    /// </remarks>
    public class XyOscilloscope : OscilloscopeBase
    {
        /// <summary>
        /// Separator used by ToString and Parse.
        /// </summary>
        protected const Char SCOPE_SPLIT_CHAR = ',';

        //Marked 2019.10.03 ==> 17.10版本的XML儲存方式
        public new const string NODE_NAME = "Scope";
        
        public override int MaxChannelNumber { get; internal set; }

        /// <summary>
        /// Sized once by the constructor to MaxChannelNumber. Subclasses and ParseXml replace or
        /// fill entries by index, and Dispose sets it to null.
        /// </summary>
        protected ObservableCollection<XyChannel> channels;

        public IEnumerable<XyChannel> Channels
        {
            get
            {
                // Returns an array snapshot, so callers cannot add or remove channels through this
                // property.
                return this.channels.ToArray();
            }
        }

        #region == Constructor ==
        public XyOscilloscope(string name, int maxChannelNumber, bool isManaged = false)
        {
            this.Name = name;
            this.MaxChannelNumber = maxChannelNumber;

            this.channels = new ObservableCollection<XyChannel>();

            for (int i = 0; i < MaxChannelNumber; i++)
            {
                // Channel names are built from the scope name plus the index, e.g.
                // "Scope_XyChannel0", "Scope_XyChannel1".
                XyChannel channel = new XyChannel(this.Name + "_XyChannel" + i.ToString());
                // These subscriptions forward every channel's sequence, property and
                // sequence-property changes to the scope's handlers. Dispose removes the same
                // three.
                channel.SequenceChanged += new EventHandler<SequenceChangedEventArgs>(OnSequenceChanged);
                channel.PropertyChanged += new PropertyChangedEventHandler(OnChannelPropertyChanged);
                channel.SequencePropertyChanged += new PropertyChangedEventHandler(OnSequencePropertyChanged);
                this.channels.Add(channel);             
            }

            if (isManaged)
            {
                // AddOscilloscope throws when the name is already registered, so a managed scope
                // needs a unique Name.
                XyOscilloscopeManager.AddOscilloscope(this);
            }
        }
        #endregion // Constructor
        #region == Public Methods ==

        #region == Channel Managerment ==
        /// <summary>
        /// Throws on a bad index rather than returning null, unlike the name-based lookups below.
        /// </summary>
        public virtual XyChannel GetChannel(int index)
        {
            if (this.channels == null)
                throw new Exception("目前Channels Collection是null");

            if (index < 0 || index >= channels.Count)
                throw new Exception("輸入的channelIndex超出陣列範圍");

            return this.channels[index];
        }

        /// <summary>
        /// Returns the first channel whose Name matches exactly (case-sensitive), or null when none
        /// does.
        /// </summary>
        public virtual XyChannel GetChannel(string name)
        {
            if (this.channels == null)
                return null;

            if (this.channels.Count == 0)
                return null;

            foreach (XyChannel channel in this.channels)
            {
                if (channel.Name.Equals(name) == true)
                {
                    return channel;
                }
            }

            return null;
        }

        /// <summary>
        ///  拿出名稱為name的Sequence
        /// </summary>
        /// <param name="name">sequence的vale</param>
        /// <returns>回傳符合的sequence如果沒有的話回傳null</returns>
        public virtual IXySequence GetSequence(string name)
        {
            if (this.channels == null)
                return null;

            if (this.channels.Count == 0)
            {
                return null;
            }

            // Channels with no sequence are skipped. The first sequence with a matching name wins.
            foreach (XyChannel channel in this.channels)
            {
                if (channel.Sequence != null)
                {
                    if (channel.Sequence.Name.Equals(name) == true)
                    {
                        return channel.Sequence;
                    }
                }
            }

            return null;
        }
        public virtual XyChannel GetChannelBySeqName(string seqName)
        {
            if (channels == null)
            {
                return null;
            }

            if (channels.Count == 0)
            {
                return null;
            }

            // A null or empty name returns null before any channel is checked.
            if (string.IsNullOrEmpty(seqName))
            {
                return null;
            }

            foreach (var channel in channels)
            {
                if (channel.Sequence != null)
                {
                    if (channel.Sequence.Name.Equals(seqName))
                    {
                        return channel;
                    }
                }


            }
            return null;
        }

        /// <summary>
        /// Sets IsShowYAxis on every channel: true for each channel whose sequence has this name,
        /// false for all others, including channels with no sequence.
        /// </summary>
        public virtual void ShowYAxis(string seqName)
        {
            foreach (var channel in channels)
            {
                if (channel.Sequence != null && channel.Sequence.Name.Equals(seqName))
                {
                    channel.IsShowYAxis = true;
                }
                else
                {
                    channel.IsShowYAxis = false;
                }


            }
        }
        /// <summary>
        /// Stops at the first matching sequence name; channels without a sequence never match.
        /// </summary>
        public virtual bool CheckSequenceExist(string name)
        {
            foreach (XyChannel channel in this.channels)
            {
                if (channel.Sequence != null)
                {
                    if (channel.Sequence.Name.Equals(name) == true)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public virtual void SetSequence(XyPointSequence sequence, string channelName)
        {
            // Uses the name-based GetChannel, which returns null for an unknown name, so the check
            // below raises the error.
            XyChannel channel = this.GetChannel(channelName);
            if (channel == null)
            {
                throw new Exception("找不到對應的Channel");
            }

            channel.Sequence = sequence;
        }

        public virtual void SetSequence(IXySequence sequence, int channelIndex)
        {
            XyChannel channel = this.GetChannel(channelIndex);
            if (channel == null)
            {
                throw new Exception("找不到對應的Channel");
            }

            channel.Sequence = sequence;
        }
        #endregion

        #region == Delay triger == 
        /// <summary>
        /// Empties each attached sequence but leaves the sequence objects bound to their channels.
        /// </summary>
        public override void ClearAllChannelsData()
        {
            foreach (XyChannel channel in this.channels)
            {
                if (channel.Sequence != null)
                {
                    channel.Sequence.Clear();
                }
            }
        }
        #endregion // Dalay triger
        #region == Delay trigger setting == 
        /// <summary>
        /// 設定示波器每一個channel在建構時，sequence所做的設定
        /// </summary>
        /// <param name="addedEventMaxDelayTime">其實就是Offset時間查看</param>
        /// <param name="addedEventMaxCount">其實就是要按Trigger次數查看</param>
        public void SetDelayTriggerSetting(int addedEventMaxDelayTime, int addedEventMaxCount)
        {
            // Only sequences attached at the time of this call get the values. A sequence set on a
            // channel later keeps its own settings.
            foreach (XyChannel channel in channels)
            {
                if (channel.Sequence == null)
                    continue;

                channel.Sequence.SequenceAddedEventMaxDelayTime = addedEventMaxDelayTime;
                channel.Sequence.SequenceAddedEventMaxCount = addedEventMaxCount;
            }
        }
        #endregion //Delay trigger setting
        #region == Parse 與 ToString ==
        public override string ToString()
        {
            // string.Join writes the null entry as empty text, so a scope "Scope1" with 4 channels
            // gives "Scope1,4,".
            return string.Join(SCOPE_SPLIT_CHAR.ToString(), new string[] { Name, channels.Count.ToString(), null });
        }

        /// <summary>
        /// Reads only the first two fields as name and channel count, e.g. "Scope1,4," gives a
        /// scope named Scope1 with four empty channels. The result is not registered with the
        /// manager.
        /// </summary>
        public static XyOscilloscope Parse(string textOfScope)
        {

            string[] splitedText = textOfScope.Split(new[] { SCOPE_SPLIT_CHAR });

            //回傳只包含XY訊號的示波器
            return new XyOscilloscope(splitedText[0], int.Parse(splitedText[1]));

        }
        #endregion

        #region == Save As Xml ==
        public override void SaveAsXml(string filePath)
        {
            XElement element = new XElement(NODE_NAME);

            AppendXml(element);

            // ".xml" is appended to the given path here and in LoadFromXml, so both take the same
            // base path without an extension.
            element.Save(filePath + ".xml");
        }

        public static XyOscilloscope LoadFromXml(string filePath)
        {
            // ParseXml may rename the scope if its stored name is already registered.
            return ParseXml(XElement.Load(filePath + ".xml"));
        }

        #endregion
        #region == Export Data As CSV File ==
        /// <summary>
        /// Writes one header row, then one row per point of the reference sequence. The reference
        /// is the first channel whose sequence is non-empty, and its X values fill the first
        /// column. Every other channel is matched by row index, not by X value. Returns false when
        /// there are no channels, no non-empty sequence, or the write fails.
        /// </summary>
        public bool ExportCSV(string filePath)
        {
            if (this.channels.Count < 1)
            {
                return false;
            }

            IXySequence referenceSeqXValue = null;
            //Ceate the column title first : X column "X Values", Y Column "Y Values: Sequence Name"

            string titleStr = "=\"X axis\"";
            for (int i = 0; i < this.channels.Count; i++)
            {
                // Every channel gets a header column; a channel without a sequence is titled NULL,
                // matching its NULL data cells.
                if (this.channels[i].Sequence != null)
                {
                    // Cells are written as ="..." formulas so a spreadsheet shows them as text.
                    titleStr = titleStr + ",=\"Y axis: " + this.channels[i].Sequence.Name + "\"";

                    if (referenceSeqXValue == null && this.channels[i].Sequence.Count > 0)
                        referenceSeqXValue = this.channels[i].Sequence;
                }
                else
                    titleStr = titleStr + ",=\"Y axis: NULL\"";
            }

            //Create the data rows
            if (referenceSeqXValue == null)
                return false;

            try
            {
                using (StreamWriter sw = new StreamWriter(filePath))
                {
                    sw.WriteLine(titleStr);

                    for (int i = 0; i < referenceSeqXValue.Count; i++)
                    {
                        // Example: channel 0 holds sequence A with 3 points and channel 1 has
                        // none. The rows then read ="x0",y0,NULL through ="x2",y2,NULL.
                        string lineStr = "=\"" + referenceSeqXValue.GetX(i).ToString() + "\"";
                        for (int j = 0; j < this.channels.Count; j++)
                        {
                            if (this.channels[j].Sequence == null)
                            {
                                lineStr = lineStr + ",NULL";
                            }
                            else
                            {
                                // A channel whose sequence is shorter than the reference gets NULL
                                // for rows past its end.
                                if ((this.channels[j].Sequence.Count < 1) || (i >= this.channels[j].Sequence.Count))
                                {
                                    lineStr = lineStr + ",NULL";
                                }
                                else if (this.channels[j].Sequence.GetY(i) is double)
                                {
                                    double y = (double)Convert.ChangeType(this.channels[j].Sequence.GetY(i), typeof(double));
                                    // "R" formatting writes a double that parses back to the same
                                    // value.
                                    lineStr = lineStr + "," + y.ToString("R");
                                }
                                else
                                {
                                    lineStr = lineStr + "," + this.channels[j].Sequence.GetY(i).ToString();
                                }
                            }
                        }

                        sw.WriteLine(lineStr);
                    }
                }

            }
            catch (Exception ex)
            {
                // Any error from opening or writing the file is shown as a warning dialog, and the
                // method returns false instead of throwing.
                string messageBody = ex.Message;
                string messageTitle = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                MessageBoxService.Show(messageBody, messageTitle, "", MessageBoxButton.OK, MessageBoxImage.Warning, ButtonType.OK);

                return false;
            }

            //如果存檔到目前為止都是可以做執行，代表存檔成功了，回傳true
            return true;
        }

        /// <summary>
        /// Like ExportCSV(string), but writes two header rows and only the first channelNumber
        /// channels. The header loops run before the try block, so a channelNumber above the
        /// channel count throws to the caller.
        /// </summary>
        public bool ExportCSV(string filePath, string xAxisTitle, string yAxisTitle, string yAxisSubName, List<string> yAxisParaNameList, int channelNumber)
        {
            //input validation
            if (this.channels.Count < 1)
            {
                return false;
            }

            //yaxis
            string yAxisTitleStrRow = "=\"" + yAxisTitle + "\"";
            for (int i = 0; i < channelNumber; i++)
            {
                if (this.channels[i].Sequence != null)
                {
                    // With a null yAxisParaNameList the lifted comparison is false, so the cell
                    // becomes NULL; the same happens when the list is shorter than the channel
                    // index.
                    if (i < yAxisParaNameList?.Count())
                        yAxisTitleStrRow = yAxisTitleStrRow + ",=\"" + yAxisParaNameList[i] + "\"";
                    else
                        yAxisTitleStrRow = yAxisTitleStrRow + ",=\"NULL\"";
                }
                else
                    yAxisTitleStrRow = yAxisTitleStrRow + ",=\"NULL\"";
}

            //xaxis
            IXySequence referenceSeqXValue = null;
            //Ceate the column title first : X column "X Values", Y Column "Y Values: Sequence Name"
            string xAxisTitleStrRow = "=\"" + xAxisTitle + "\"";
            for (int i = 0; i < channelNumber; i++)
            {
                if (this.channels[i].Sequence != null)
                {
                    // Headers are numbered from 1 with yAxisSubName as prefix, e.g. "Ch 1", "Ch
                    // 2". A channel without a sequence still gets its numbered header.
                    xAxisTitleStrRow = xAxisTitleStrRow + ",=\"" + yAxisSubName + " " + (i + 1).ToString() + "\"";

                    // As in the single-header export, the first non-empty sequence supplies the X
                    // column and the row count.
                    if (referenceSeqXValue == null && this.channels[i].Sequence.Count > 0)
                        referenceSeqXValue = this.channels[i].Sequence;
                }
                else
                    xAxisTitleStrRow = xAxisTitleStrRow + ",=\"" + yAxisSubName + " " + (i + 1).ToString() + "\"";
            }

            //Create the data rows
            if (referenceSeqXValue == null)
                return false;

            try
            {
                using (StreamWriter sw = new StreamWriter(filePath))
                {
                    sw.WriteLine(yAxisTitleStrRow);
                    sw.WriteLine(xAxisTitleStrRow);

                    for (int i = 0; i < referenceSeqXValue.Count; i++)
                    {
                        string lineStr = "=\"" + referenceSeqXValue.GetX(i).ToString() + "\"";
                        for (int j = 0; j < channelNumber; j++)
                        {
                            if (this.channels[j].Sequence == null)
                            {
                                lineStr = lineStr + ",NULL";
                            }
                            else
                            {
                                if ((this.channels[j].Sequence.Count < 1) || (i >= this.channels[j].Sequence.Count))
                                {
                                    lineStr = lineStr + ",NULL";
                                }
                                else if (this.channels[j].Sequence.GetY(i) is double)
                                {
                                    double y = (double)Convert.ChangeType(this.channels[j].Sequence.GetY(i), typeof(double));
                                    lineStr = lineStr + "," + y.ToString("R");
                                }
                                else
                                {
                                    lineStr = lineStr + "," + this.channels[j].Sequence.GetY(i).ToString();
                                }
                            }
                        }

                        sw.WriteLine(lineStr);
                    }
                }
            }
            catch (Exception ex)
            {
                string messageBody = ex.Message;
                string messageTitle = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                MessageBoxService.Show(messageBody, messageTitle, "", MessageBoxButton.OK, MessageBoxImage.Warning, ButtonType.OK);

                return false;
            }

            //如果存檔到目前為止都是可以做執行，代表存檔成功了，回傳true
            return true;
        }
        #endregion // Export Data As CSV File
        #region == AppendXml ==
        /// <summary>
        /// Writes Name and MaxChannelNumber as attributes and one XyChannel child per channel, in
        /// index order. This is the layout ParseXml reads back.
        /// </summary>
        public override void AppendXml(XElement source)
        {
            source.Add(new XAttribute("Name", Name));
            source.Add(new XAttribute("MaxChannelNumber", MaxChannelNumber.ToString()));

            for (int i = 0; i < this.channels.Count; i++)
            {
                // Stops at the first null entry, so channels after it are not written.
                if (this.channels[i] == null)
                    break;

                XElement channelElement = new XElement("XyChannel");
                this.channels[i].AppendXml(channelElement, true);

                source.Add(channelElement);
            }
        }

        /// <summary>
        /// Rebuilds a scope from the layout written by AppendXml. It throws when either attribute
        /// is missing, and Convert.ToInt32 throws when MaxChannelNumber is not numeric. The scope
        /// is created unregistered, under a name that no registered scope uses.
        /// </summary>
        public static XyOscilloscope ParseXml(XElement source)
        {
            // Check the attribute of XElement is to expect
            if (source.HasAttributes == false)
                throw new Exception("Xml dosen't contain any attributes");

            // Get the name attribeute in XElement
            XAttribute srcName = source.Attribute("Name");
            XAttribute srcMaxChannelNumber = source.Attribute("MaxChannelNumber");

            // Check the name attribute is matched information
            if (srcName == null
                || srcMaxChannelNumber == null)
                throw new Exception("Xml dosen't contain matched information");

            // Pull out the name value in the XAttribute
            string name = srcName.Value;
            int maxChannelNumber = Convert.ToInt32(srcMaxChannelNumber.Value);
            // Example: if "Scope" is already registered and "Scope0" is free, the loaded scope is
            // named "Scope0".
            string newName = XyOscilloscopeManager.GetNoRepeatName(name);

            // 先讀channel資料，因為處理完channel資料後，就可以知道Oscilloscope需要存在幾個channel
            IEnumerable<XElement> channelElements = source.Elements("XyChannel");
            //定案版的讀檔方式
            XyOscilloscope oscilloscope = new XyOscilloscope(newName, maxChannelNumber);
          
            // Each parsed channel replaces the default one by position. These channels get the
            // scope's handlers attached, and a file with more channel elements than
            // MaxChannelNumber overruns the collection.
            int index = 0;
            // 每每進入迴圈的時候都代表，解析xml channel的節點
            foreach (XElement channelElement in channelElements)
            {
                // Channel elements are applied in document order, so the first element fills
                // channel 0.
                XyChannel channel = XyChannel.ParseXml(channelElement, true);
                channel.SequenceChanged += new EventHandler<SequenceChangedEventArgs>(oscilloscope.OnSequenceChanged);
                channel.PropertyChanged += new PropertyChangedEventHandler(oscilloscope.OnChannelPropertyChanged);
                channel.SequencePropertyChanged += new PropertyChangedEventHandler(oscilloscope.OnSequencePropertyChanged);
                oscilloscope.channels[index] = channel;
                index++;
            }
            return oscilloscope;
        }
        #endregion

       
        /// <summary>
        /// Delegate removal matches on target and method, so the new delegate instances remove the
        /// handlers attached in the constructor. After this, channels is null: GetChannel(int)
        /// throws, and the name lookups return null.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.channels.Count > 0)
                {
                    for (int i = 0; i < this.channels.Count; i++)
                    {
                        this.channels[i].SequencePropertyChanged -= new PropertyChangedEventHandler(OnSequencePropertyChanged);
                        this.channels[i].PropertyChanged -= new PropertyChangedEventHandler(OnChannelPropertyChanged);
                        this.channels[i].SequenceChanged -= new EventHandler<SequenceChangedEventArgs>(OnSequenceChanged);
                        this.channels[i].Dispose();
                        this.channels[i] = null;
                    }

                    this.channels.Clear();
                    this.channels = null;
                }

                if (XyOscilloscopeManager.Count > 0) 
                {
                  
                    // RemoveOscilloscope throws if this Name is not registered while other scopes
                    // are.
                    XyOscilloscopeManager.RemoveOscilloscope(this.Name);
                }
            }
        }
    }
}
#endregion
