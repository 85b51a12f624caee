/*
 * Stores one tracer capture configuration (sampling frequency, monitor seconds, mode, channel
 * group and tracer data) and converts it to and from XML. AppendXml writes the three scalars as
 * attributes on the given element and the two nested objects as child elements. ParserXml reads
 * the same names back, so both methods must keep those names in step.
 */
using System;
using System.Collections.Generic;
using PelreLin.DranoVel.ProjectFile.Latest;
using System.Xml.Linq;
using PelreLin.DranoVel.Plc.Function.Oscilloscope;

namespace PelreLin.DranoVel.Plc.Function.Oscilloscope
{
    class TracerCaptureSetting
    {
        public int SamplingFrequency { get; set; }

        public int MonitorSeconds { get; set; }

        public PlcDataTracerMode TracerMode { get; set; }

        public PlcTracerData TracerData { get; set; }

        public PlcChannelGroup ChannelGroup { get; set; }

        public void AppendXml(XElement source)
        {
            source.Add(new XAttribute("SamplingFrequency", SamplingFrequency));
            source.Add(new XAttribute("MonitorSeconds", MonitorSeconds));
            // The enum is written as its name, which Enum.Parse at parse time turns back into the
            // same value.
            source.Add(new XAttribute("TracerMode", TracerMode));

            XElement channelGroupElement = new XElement("ChannelGroup");
            // ChannelGroup and TracerData must be set before this call, or it throws.
            ChannelGroup.AppendXml(channelGroupElement);
            source.Add(channelGroupElement);

            XElement dataEle = new XElement("TracerData");
            TracerData.AppendXml(dataEle);
            source.Add(dataEle);
        }

        public static TracerCaptureSetting ParserXml(XElement source, PlcTracerData sourceData, out List<PlcDeviceChannel> notSupportedItems)
        {
            XAttribute samplingFrequncyAttribute = source.Attribute("SamplingFrequency");
            XAttribute monitorSecondsAttribute = source.Attribute("MonitorSeconds");
            XAttribute tracerModeAttribute = source.Attribute("TracerMode");
            XElement channelGroupElement = source.Element("ChannelGroup");
            XElement dataElement = source.Element("TracerData");

            // A missing attribute or element gives null here and throws, and non-numeric text
            // makes Convert.ToInt32 throw.
            int samplingFrequency = Convert.ToInt32(samplingFrequncyAttribute.Value);
            int monitorSeconds = Convert.ToInt32(monitorSecondsAttribute.Value);
            PlcDataTracerMode tracerMode = (PlcDataTracerMode)Enum.Parse(typeof(PlcDataTracerMode),tracerModeAttribute.Value);
            // notSupportedItems comes only from the channel group parse; the tracer data parse
            // adds nothing to it.
            PlcChannelGroup channelGroup = PlcChannelGroup.ParseXml(channelGroupElement, out notSupportedItems);

            PlcTracerData tracerData = PlcTracerData.ParseXml(dataElement, sourceData, null);

            return new TracerCaptureSetting
            {
                SamplingFrequency = samplingFrequency,
                MonitorSeconds = monitorSeconds,
                TracerMode = tracerMode,
                ChannelGroup = channelGroup,
                TracerData = tracerData,
            };
        }
    }
}
