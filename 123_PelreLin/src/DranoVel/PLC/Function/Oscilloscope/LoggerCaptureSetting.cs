/*
 * Writes one logger capture configuration into an XML element and rebuilds it from the same
 * layout. AppendXml puts the three scalar settings in attributes and the channel group and logger
 * data in child elements. ParserXml reads those names back and hands each child to that type's own
 * ParseXml. Attribute and element names must match in both methods for a round trip to work.
 */
using PelreLin.DranoVel.ProjectFile.Latest;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Plc.Function.Oscilloscope
{
    internal class LoggerCaptureSetting
    {
        /// <summary>取樣頻率。</summary>
        public int SamplingFrequency { get; set; }

        /// <summary>監控時間。</summary>
        public int MonitorSeconds { get; set; }

        /// <summary>資料記錄器觸發狀態。</summary>
        public PlcDataLoggerMode LoggerMode { get; set; }

        /// <summary>示波器通道設定。</summary>
        public PlcChannelGroup ChannelGroup { get; set; }

        /// <summary>擷取設定。</summary>
        public PlcLoggerData LoggerData { get; set; }

        /// <summary>
        /// 增加XML檔案。
        /// </summary>
        public void AppendXml(XElement source)
        {
            // ChannelGroup and LoggerData must both be set before this call, because their
            // AppendXml is called directly. The enum is written as its member name, which
            // Enum.Parse reads back.
            source.Add(new XAttribute("SamplingFrequency", this.SamplingFrequency));
            source.Add(new XAttribute("MonitorSeconds", this.MonitorSeconds));
            source.Add(new XAttribute("LoggerMode", this.LoggerMode));

            XElement channelGroup = new XElement("ChannelGroup");
            ChannelGroup.AppendXml(channelGroup);
            source.Add(channelGroup);

            XElement loggerData = new XElement("LoggerData");
            LoggerData.AppendXml(loggerData);
            source.Add(loggerData);
        }

        /// <summary>解析XML檔案。</summary>
        public static LoggerCaptureSetting ParserXml(XElement source, PlcLoggerData sourceData, out List<PlcDeviceChannel> notSupportedItems)
        {
            XAttribute samplingFrequency = source.Attribute("SamplingFrequency");
            XAttribute monitorSeconds = source.Attribute("MonitorSeconds");
            XAttribute loggerMode = source.Attribute("LoggerMode");
            XElement channelGroups = source.Element("ChannelGroup");
            XElement loggerData = source.Element("LoggerData");


            // Every attribute and both child elements must be present; a missing one gives a null
            // that is dereferenced here or passed on. Convert.ToInt32 throws on text that is not
            // an integer or is out of Int32 range; "1000", for example, gives 1000.
            int samplingFrequency2 = Convert.ToInt32(samplingFrequency.Value);
            int monitorSeconds2 = Convert.ToInt32(monitorSeconds.Value);
            PlcDataLoggerMode captureMode2 = (PlcDataLoggerMode)Enum.Parse(typeof(PlcDataLoggerMode), loggerMode.Value);
            // The parser's list of unsupported channels is handed straight to the caller through
            // the out parameter.
            PlcChannelGroup channelGroup = PlcChannelGroup.ParseXml(channelGroups, out notSupportedItems);
            // sourceData is passed through unchanged to the logger data parser.
            PlcLoggerData loggerData2 = PlcLoggerData.ParseXml(loggerData, sourceData);

            return new LoggerCaptureSetting() { SamplingFrequency = samplingFrequency2, MonitorSeconds = monitorSeconds2, LoggerMode = captureMode2, ChannelGroup = channelGroup, LoggerData = loggerData2 };
        }
    }
}
