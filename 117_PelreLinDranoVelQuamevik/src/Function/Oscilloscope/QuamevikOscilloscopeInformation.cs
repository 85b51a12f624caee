/*
 * Supplies fixed oscilloscope capabilities for one device: channel count, bandwidth, maximum
 * monitor time, supported sampling frequencies, scale items, data types and a default channel
 * group. The constructor first creates the empty collections and then calls GetInformationFromDdf,
 * which fills them from constant values through a series of Parse methods. Callers then read the
 * properties. GetNormalItemGain looks up an item's scale by its code, and
 * GetSamplingFrequencySettingValue translates a frequency in Hz into the device's setting string.
 */
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Quamevik.Function.Oscilloscope
{
    /// <summary>
    /// 取得 CPU DDF - 麥克斯 相關資訊
    /// </summary>
    public class QuamevikOscilloscopeInformation
    {
        /// <summary>
        /// Normal系數資訊集
        /// </summary>
        private List<NormalItem> normalItems;

        /// <summary>
        /// 取樣頻率的系統變數
        /// </summary>
        private Dictionary<int, string> samplingFrequencySettingValues;

        /// <summary>
        /// 設備資料型態集合
        /// </summary>
        private List<QuamevikDeviceChannel.QuamevikDeviceDataType> deviceDataTypes;

        /// <summary>
        /// 預設啟動的通道群組
        /// </summary>
        private List<QuamevikChannelGroup> defaultChannelGroups;

        /// <summary>
        /// 最大監視時間(單位:秒)
        /// </summary>
        public int MaxMonitorSeconds { get; private set; }

        /// <summary>
        /// 設備支援的取樣頻率(單位:Hz)
        /// </summary>
        public IEnumerable<int> SamplingFrequencyList { get { return this.samplingFrequencySettingValues.Keys; } }

        /// <summary>
        /// DDF的Device Id
        /// </summary>
        public QuamevikDeviceIdCode Id { get { return QuamevikDeviceIdCode.EC; } }

        /// <summary>
        /// DDF的Firmware
        /// </summary>
        public string Firmware { get { return "0.0.0.1"; } }

        /// <summary>
        /// Normal系數資訊集合
        /// </summary>
        public IEnumerable<NormalItem> NormalItems { get { return normalItems; } }

        /// <summary>
        /// 設備資料型態集合
        /// </summary>
        public IEnumerable<QuamevikDeviceChannel.QuamevikDeviceDataType> DeviceDataTypes { get { return deviceDataTypes; } }

        /// <summary>
        /// 預設啟動的通道群組
        /// </summary>
        public List<QuamevikChannelGroup> DefaultChannelGroups { get { return defaultChannelGroups; } }

        /// <summary>
        /// 顯示通道的數量
        /// </summary>
        public int ChannelNumber { get; private set; }

        /// <summary>
        /// 帶寬
        /// </summary>
        public int BandWidth { get; private set; }

        /// <summary>
        /// 採集多少筆數(1 byte)。
        /// 本機能採集16、32、64筆
        /// </summary>
        public IEnumerable<int> CaptureLengthList { get { return new List<int> { 16, 32, 64 }; } }

        /// <summary>
        /// 數值型態
        /// </summary>
        public IEnumerable<string> ValueTypeList
        {
            // Builds a new list on every read, so a caller that modifies the result does not
            // affect later reads.
            get
            {
                return new List<string>
                {
                    "int16",
                    "int32",
                    "int64",
                    "uint16",
                    "uint32",
                    "uint64",
                    "float32",
                    "float64"
                };
            }
        }

        /// <summary>
        /// 建構式
        /// </summary>
        public QuamevikOscilloscopeInformation()
        {
            normalItems = new List<NormalItem>();
            samplingFrequencySettingValues = new Dictionary<int, string>();
            deviceDataTypes = new List<QuamevikDeviceChannel.QuamevikDeviceDataType>();
            defaultChannelGroups = new List<QuamevikChannelGroup>();
            // This call must come after the four collections are created, because the Parse
            // methods add to them. Calling it a second time would throw in
            // ParseSamplingFrequencySettingNode, since Dictionary.Add rejects duplicate keys.
            GetInformationFromDdf();
        }

        /// <summary>
        /// 取得設定值與Normal項目
        /// </summary>
        private void GetInformationFromDdf()
        {
            ParseCommonSettingNode();
            ParseSamplingFrequencySettingNode();
            ParseNormalItemsNode();
            ParseDeviceDataTypesNode();
            // The default group gets a newly created, empty channel list, and it is the only entry
            // in DefaultChannelGroups after construction.
            List<QuamevikDeviceChannel> defaultChannels = new List<QuamevikDeviceChannel>();
            QuamevikChannelGroup defaultChannelGroup = new QuamevikChannelGroup("Default_1", "預設_1", "预设_1", QuamevikChannelGroup.QuamevikChannelGroupType.Default, defaultChannels, true);
            defaultChannelGroups.Add(defaultChannelGroup);
        }

        /// <summary>
        /// 解析設定節點
        /// </summary>
        private void ParseCommonSettingNode()
        {
            // Nothing is read from a file here. The three properties get constant values, and they
            // are set only during construction because their setters are private.
            ChannelNumber = 20;
            BandWidth = 256;
            MaxMonitorSeconds = 20;
        }

        /// <summary>
        /// 解析取樣頻率節點
        /// </summary>
        private void ParseSamplingFrequencySettingNode()
        {
            // Keys are frequencies in Hz and values are the device setting strings.
            // SamplingFrequencyList exposes these keys, so they also define the allowed choices.
            // Each frequency doubles the previous one, from 500 to 16000 Hz. For example,
            // GetSamplingFrequencySettingValue(4000) returns "35".
            samplingFrequencySettingValues.Add(500, "32");
            samplingFrequencySettingValues.Add(1000, "33");
            samplingFrequencySettingValues.Add(2000, "34");
            samplingFrequencySettingValues.Add(4000, "35");
            samplingFrequencySettingValues.Add(8000, "36");
            samplingFrequencySettingValues.Add(16000, "37");
        }

        /// <summary>
        /// 解析Normal項目集合節點
        /// </summary>
        private void ParseNormalItemsNode()
        {
            // Each NormalValue is the key GetNormalItemGain searches for in this insertion order.
            // No item passes a Simplified Chinese name, so Name_CHS is empty for all of them.
            // Where the scale is below 1, the format string has matching decimals. For example, a
            // scale of 0.001 pairs with "%10.3f".
            normalItems.Add(new NormalItem("Cmd   Pos. [PUU] ", "命令位置. [PUU]", 1, "PUU", 1));
            normalItems.Add(new NormalItem("Following Error. [PUU] ", "追隨誤差. [PUU]", 2, "PUU", 1));
            normalItems.Add(new NormalItem("Following Error. [Pulse] ", "追隨誤差. [Pulse]", 5, "Pulse", 1));
            normalItems.Add(new NormalItem("Position Error [PUU] ", "位置誤差 [PUU]", 32, "PUU", 1));
            normalItems.Add(new NormalItem("Position Error [Pulse] ", "位置誤差. [Pulse]", 33, "Pulse", 1));
            normalItems.Add(new NormalItem("Pulse command Freqency [kHz]", "脈波命令頻率 [kHz]", 6, "kHz", 1));
            normalItems.Add(new NormalItem("Speed command [Volt]", "速度命令：電壓 [Volt]", 8, "Volt", 0.01, "%10.2f"));
            normalItems.Add(new NormalItem("Speed command [r/min]", "速度命令：轉速[r / min]", 50, "r/min", 0.001, "%10.3f"));
            normalItems.Add(new NormalItem("Motor speed [r/min]", "馬達速度：即時 [r/min]", 51, "r/min", 0.001, "%10.3f"));
            normalItems.Add(new NormalItem("Motor speed Low-Pass [r/min]", "馬達速度：濾波 [r/min]", 7, "r/min", 0.1, "%10.1f"));
            normalItems.Add(new NormalItem("Torque Cmd [volt]", "電流命令：電壓[volt]", 10, "volt", 0.01, "%10.2f"));
            normalItems.Add(new NormalItem("Torque Cmd [%]", "電流命令：百分比 [%]", 53, "%", 0.1, "%10.1f"));
            normalItems.Add(new NormalItem("Motor Current [ % ]", "馬達電流：百分比 [%]", 54, "%", 0.1, "%10.1f"));
            normalItems.Add(new NormalItem("Motor Current [Amp]", "馬達電流：安培 [Amp]", 55, "Amp", 0.01, "%10.2f"));
            normalItems.Add(new NormalItem("DI Status Word", "DI 狀態", 39, "", 1));
            normalItems.Add(new NormalItem("DO Status Word", "DO狀態", 40, "", 1));
            normalItems.Add(new NormalItem("V Bus Voltage [Volt]", "V Bus 電壓 [Volt]", 56, "Volt", 0.1, "%10.1f"));
            normalItems.Add(new NormalItem("J-L Ratio    [Times]", "負載慣量比 [x倍]", 15, "Times", 0.1, "%10.1f"));
            normalItems.Add(new NormalItem("Diff-Z pulse [0 ~ 9999] ", "Z相偏移位置  [0 ~ 9999]", 18, "0 ~ 9999", 1));
            normalItems.Add(new NormalItem("Average Load Rate [%] ", "平均負載率 [%]", 12, "%", 1));
            // The "&lt;" sequences are literal characters in these C# strings. They are not
            // decoded into "<".
            normalItems.Add(new NormalItem("MAPPING -1 : P0-25 &lt;=(*P0-35)", "映射參數內容 -1 : P0-25 &lt;=(*P0-35)", 19, "", 1));
            normalItems.Add(new NormalItem("MAPPING -2 : P0-26 &lt;=(*P0-36)", "映射參數內容 -2 : P0-26 &lt;=(*P0-36)", 20, "", 1));
            normalItems.Add(new NormalItem("MAPPING -3 : P0-27 &lt;=(*P0-37)", "映射參數內容 -3 : P0-27 &lt;=(*P0-37)", 21, "", 1));
            normalItems.Add(new NormalItem("MAPPING -4 : P0-28 &lt;=(*P0-38)", "映射參數內容 -4 : P0-28 &lt;=(*P0-38)", 22, "", 1));
            normalItems.Add(new NormalItem("Monitor #1 : P0-09 &lt;=(*P0-17)", "監視變數內容 #1 : P0-09 &lt;=(*P0-17)", 23, "", 1));
            normalItems.Add(new NormalItem("Monitor #2 : P0-10 &lt;=(*P0-18)", "監視變數內容 #2 : P0-10 &lt;=(*P0-18)", 24, "", 1));
            normalItems.Add(new NormalItem("Monitor #3 : P0-11 &lt;=(*P0-19)", "監視變數內容 #3 : P0-11 &lt;=(*P0-19)", 25, "", 1));
            normalItems.Add(new NormalItem("Monitor #4 : P0-12 &lt;=(*P0-20)", "監視變數內容 #4 : P0-12 &lt;=(*P0-20)", 26, "", 1));
            normalItems.Add(new NormalItem("Path Idx of PR cmd", "PR命令路徑索引", 42, "", 1));
            // GetNormalItemGain compares the whole int, so these hexadecimal codes match only
            // their exact value.
            normalItems.Add(new NormalItem("Overload error (AL006) CNT", "過負載(AL006)保護計數", 0x5B7F, "", 1));
            normalItems.Add(new NormalItem("Regeneration Error(AL005) CNT", "回生異常(AL005)保護計數", 0x6F7F, "", 1));
            normalItems.Add(new NormalItem("Auxiliary Encoder Fdbk [PUU]", "輔助編碼器回授 [PUU]", 29, "PUU", 1));
            normalItems.Add(new NormalItem("Auxiliary Encoder Fdbk [Pulse]", "輔助編碼器回授 [Pulse]", 48, "Pulse", 1));
            normalItems.Add(new NormalItem("Auxiliary Encoder Position Error [PUU]", "輔助編碼器位置誤差 [PUU]", 30, "PUU", 1));
            normalItems.Add(new NormalItem("Main/Auxiliary Encoder Position Error [Pulse]", "主/輔助編碼器位置誤差 [Pulse]", 0x697F, "Pulse", 1));
            normalItems.Add(new NormalItem("Main/Auxiliary Encoder Position Error [PUU]", "主/輔助編碼器位置誤差 [PUU]", 31, "PUU", 1));
        }

        private void ParseDeviceDataTypesNode()
        {
            // Only PLCVariable is added, so DeviceDataTypes holds a single entry.
            deviceDataTypes.Add(QuamevikDeviceChannel.QuamevikDeviceDataType.PLCVariable);
        }

        /// <summary>
        /// 取得指定Normal項目的增益
        /// </summary>
        /// <param name="index">Normal項目的對應值</param>
        /// <returns>Normal項目的增益</returns>
        public double GetNormalItemGain(int index)
        {
            // Starts at 1, so an unknown code yields an unscaled gain instead of an error. For
            // example, GetNormalItemGain(51) returns 0.001, while GetNormalItemGain(99) returns 1.
            double gain = 1;
            foreach (NormalItem item in normalItems)
            {
                if (item.NormalValue == index)
                {
                    gain = item.Scale;
                    // Stops at the first match. The codes added in ParseNormalItemsNode are all
                    // distinct, so list order does not change the result.
                    break;
                }
            }
            return gain;
        }

        /// <summary>
        /// 取得指定取樣頻率的設定值
        /// </summary>
        /// <param name="samplingFrequency">取樣頻率</param>
        /// <returns>取樣頻率的設定值</returns>
        public string GetSamplingFrequencySettingValue(int samplingFrequency)
        {
            // Unlike GetNormalItemGain, an unsupported frequency throws instead of falling back to
            // a default. For example, 3000 is not a key and raises an Exception, while 500 returns
            // "32".
            if (samplingFrequencySettingValues.ContainsKey(samplingFrequency) == false)
            {
                throw new Exception("沒有對應的頻率");
            }
            else
            {
                return samplingFrequencySettingValues[samplingFrequency];
            }
        }
    }
}
