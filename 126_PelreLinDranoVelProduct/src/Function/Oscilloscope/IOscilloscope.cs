/*
 * Contract for a scope that takes timestamped samples per channel and raises events when capture
 * starts and stops.
 */
using System;

namespace PelreLin.DranoVel.Product.Function.Oscilloscope
{
    public interface IOscilloscope
    {
        event EventHandler ScopeStarting;
        event EventHandler ScopeStoped;

        int ChannelNumber { get; }

        int SamplingFrequency { get; }

        bool IsStop { get; set; }

        bool IsShowView { get; }

        void AppendData(int channelIndex, TimeSpan timeSpan, double Value);

        int GetCaptureLength(int channelIndex);
    }
}
