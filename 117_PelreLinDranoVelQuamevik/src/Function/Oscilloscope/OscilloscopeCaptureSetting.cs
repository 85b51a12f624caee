/*
 * Stores one capture configuration (sampling frequency, monitor duration and channel group) and
 * converts it to and from XML. AppendXml writes the two integers as attributes on an element the
 * caller supplies, and nests the channel group in a child element named ChannelGroup. ParserXml
 * reads that same layout back, so the attribute and element names in both methods must stay in
 * step.
 */
using System;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Quamevik.Function.Oscilloscope
{
    class OscilloscopeCaptureSetting
    {
        public const string XML_NODE_NAME = "CaptureSetting";

        public int SamplingFrequency { get; set; }
        public int MonitorSeconds { get; set; }
        public QuamevikChannelGroup ChannelGroup { get; set; }

        public void AppendXml(XElement source)
        {
            source.Add(new XAttribute("SamplingFrequency", SamplingFrequency));
            source.Add(new XAttribute("MonitorSeconds", MonitorSeconds));
            XElement nodeChannelGroup = new XElement("ChannelGroup");
            // ChannelGroup must be set before this call because it is dereferenced here.
            ChannelGroup.AppendXml(nodeChannelGroup);
            source.Add(nodeChannelGroup);
        }

        public static OscilloscopeCaptureSetting ParserXml(XElement source)
        {
            XAttribute samplingFrequencyAttribute = source.Attribute("SamplingFrequency");
            XAttribute monitorSecondsAttribute = source.Attribute("MonitorSeconds");
            XElement channelGroupElement = source.Element("ChannelGroup");

            // A missing attribute makes the .Value access throw a NullReferenceException, and
            // non-numeric text makes Convert.ToInt32 throw a FormatException.
            int samplingFrequency = Convert.ToInt32(samplingFrequencyAttribute.Value);
            int monitorSeconds = Convert.ToInt32(monitorSecondsAttribute.Value);
            QuamevikChannelGroup channelGroup = QuamevikChannelGroup.ParseXml(channelGroupElement);

            return new OscilloscopeCaptureSetting
            {
                SamplingFrequency = samplingFrequency,
                MonitorSeconds = monitorSeconds,
                ChannelGroup = channelGroup,
            };
        }
    }
}
