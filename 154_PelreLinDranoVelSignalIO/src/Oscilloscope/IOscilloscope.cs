/*
 * Contract for a named scope with a channel limit. It reports its own, channel and sequence
 * changes through separate events, and can clear all channel data and load or save XML.
 */
using PelreLin.DranoVel.EventArg;
using System;
using System.ComponentModel;
using System.Xml.Linq;

namespace PelreLin.DranoVel.SignalIO.Oscilloscope
{
    public interface IOscilloscope : INotifyPropertyChanged
    {
        string Name { get; set; }

        int MaxChannelNumber { get; }

        event PropertyChangedEventHandler ChannelPropertyChanged;

        event EventHandler<SequenceChangedEventArgs> SequenceChanged;

        event PropertyChangedEventHandler SequencePropertyChanged;

        void ClearAllChannelsData();

        void AppendXml(XElement source);

        void SaveAsXml(string filePath);
    }
}
