/*
 * Turns channel data into magnitude spectra and shows them in an XY scope named "Fft". The input
 * is either a list of complex arrays, which are copied, or another XyOscilloscope, whose enabled
 * channels' Y values become real-valued complex arrays. Each constructor first pairs every signal
 * with a new XyPointSequence bound to the channel at the same index, then calls Fft once, so the
 * spectra are computed only at construction. signals and fftSequences stay index-aligned with
 * channels, with null entries for disabled channels.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Linq;
using FourierOptions = MathNet.Numerics.IntegralTransforms.FourierOptions;
using System.Numerics;
using PelreLin.DranoVel.SignalIO.Sequence;

using PelreLin.DranoVel.Mathematics.Numerics.IntegralTransforms;
using PelreLin.DranoVel.SignalIO.Channel;
using System.Windows;
#endregion

namespace PelreLin.DranoVel.SignalIO.Oscilloscope
{
    public class FftOscilloscope : XyOscilloscope
    {
        List<Complex[]> signals;
        int samplingFrequency;
        List<XySequence<double, double>> fftSequences;

        /// <summary>
        /// The base constructor creates one channel per input array, so SetupOscilloscope can index
        /// channels[i] for every signal.
        /// </summary>
        public FftOscilloscope(List<Complex[]> signals, int samplingFrequency) : base("Fft", signals.Count)
        {
            this.signals = new List<Complex[]>();
            this.fftSequences = new List<XySequence<double, double>>();
            this.samplingFrequency = samplingFrequency;

            foreach (Complex[] signal in signals)
            {
                // Complex is a struct, so Clone gives an independent array. Fft reads the
                // transform result back out of this copy, so the caller's array is left untouched.
                this.signals.Add(signal.Clone() as Complex[]);
            }

            SetupOscilloscope();
            Fft();
        }

        public FftOscilloscope(XyOscilloscope oscilloscope, int samplingFrequency) : base("Fft", oscilloscope.MaxChannelNumber)
        {
            signals = new List<Complex[]>();
            fftSequences = new List<XySequence<double, double>>();
            this.samplingFrequency = samplingFrequency;

            // Channel enable state and color are copied from the source scope before its data is
            // read.
            SetupOscilloscope(oscilloscope);
            Fft();
        }

        private void SetupOscilloscope()
        {
            for (int i = 0; i < this.signals.Count; i++)
            {
                this.fftSequences.Add(new XyPointSequence("result", signals[i].Length));

                this.channels[i].Sequence = this.fftSequences[i];
                this.channels[i].IsEnable = true;
            }
        }
        private void SetupOscilloscope(XyOscilloscope oscilloscope)
        {
            for (int i = 0; i < oscilloscope.MaxChannelNumber; i++)
            {
                this.channels[i].IsEnable = oscilloscope.Channels.ElementAt(i).IsEnable;
                this.channels[i].Color = oscilloscope.Channels.ElementAt(i).Color;

                if (this.channels[i].IsEnable == true)
                {
                    // Each Y value is cast to double and becomes the real part, with a zero
                    // imaginary part.
                    Complex[] signal = oscilloscope.Channels.ElementAt(i).Sequence.YValues.Select(y => (double)y).ToArray().Select(s => new Complex(s, 0)).ToArray();

                    signals.Add(signal);

                    fftSequences.Add(new XyPointSequence("result", signal.Length));
                }
                else
                {
                    // Null entries keep slot i matched to channel i. Fft skips them, and the
                    // disabled channel gets a null sequence.
                    signals.Add(null);
                    fftSequences.Add(null);
                }

                this.channels[i].Sequence = fftSequences[i];

            }
        }
        private void Fft()
        {
            for (int i = 0; i < this.signals.Count; i++)
            {
                // Arrays of four or fewer samples are skipped, and that channel's sequence is left
                // empty.
                if (this.signals[i] != null && this.signals[i].Length > 4)
                {
                    //Fourier Fast Fourier Transform
                    //由於signals在建構子已先被做執行序列複製，因此不會有j執行序混亂的問題
                    Fourier.Forward(this.signals[i], FourierOptions.Matlab);

                    //獲取Frequency
                    double baseFrequency = (double)this.samplingFrequency / signals[i].Length;
                    //獲取碰撞套的Frequency資料，因此將陣列長度除以2
                    int numberOfXAxis = signals[i].Length / 2;

                    this.fftSequences[i].Clear();
                    // Only the first half of the bins is plotted. Example: samplingFrequency 1000
                    // and 8 samples give a bin spacing of 125. That yields four points at x = 0,
                    // 125, 250 and 375, each with y set to the magnitude of that bin.
                    for (int j = 0; j < numberOfXAxis; j++)
                    {
                        double xAxis = baseFrequency * j;
                        double yAxis = signals[i][j].Magnitude;

                        fftSequences[i].Append(new Point(xAxis, yAxis));
                    }
                }
            }
        }
    }
}
