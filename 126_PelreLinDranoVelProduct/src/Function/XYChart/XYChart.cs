/*
 * An XY oscilloscope built from an existing one. It copies each channel's enablement and color and
 * gives every channel its own XySequence of double pairs, all created with one capacity.
 * SetChannelsCapacity resizes all sequences together, and ClearSequence clears channel data
 * through the base class.
 */
using System;
using System.Linq;
using PelreLin.DranoVel.SignalIO.Oscilloscope;
using PelreLin.DranoVel.SignalIO.Sequence;

namespace PelreLin.DranoVel.Product.Function.XYChart
{
    public class XYChart : XyOscilloscope, IDisposable
    {
        public XYChart(XyOscilloscope oscilloscope, int capacity)
            : base("XY-Chart", oscilloscope.MaxChannelNumber, false)
        {
            // The base is built with the source's MaxChannelNumber, so index i of this chart lines
            // up with the source's i-th channel.
            for (int i = 0; i < oscilloscope.MaxChannelNumber; i++)
            {
                this.channels[i].IsEnable = oscilloscope.Channels.ElementAt(i).IsEnable;
                this.channels[i].Color = oscilloscope.Channels.ElementAt(i).Color;
                // Each sequence is named by its channel index ("0", "1", …) and created with the
                // shared capacity.
                this.channels[i].Sequence = new XySequence<double, double>(i.ToString(), capacity);
                this.channels[i].Sequence.SequenceAddedEventMaxDelayTime = 30;
                this.channels[i].Sequence.SequenceAddedEventMaxCount = 5;
                // Accepting unsorted data lets points arrive in any X order, as happens with XY
                // plots.
                this.channels[i].Sequence.AcceptsUnsortedData = true;
            }
        }

        public void SetChannelsCapacity(int capacity)
        {
            // With no channels there is nothing to resize.
            if (this.channels == null || this.channels.Count() < 1)
            {
                return;
            }
            // Only channel 0 is compared, because every channel is given the same capacity in the
            // constructor and in the loop below. An unchanged value leaves all sequences
            // untouched.
            if (capacity != this.channels[0].Sequence.Capacity)
            {
                for (int i = 0; i < this.channels.Count(); i++)
                {
                    this.channels[i].Sequence.Capacity = capacity;
                }
            }
        }

        public void ClearSequence()
        {
            this.ClearAllChannelsData();
        }

        ~XYChart()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// The finalizer calls Dispose(false) and Dispose() calls Dispose(true). This body releases
        /// nothing, so cleanup belongs in overrides.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
