/*
 * Builds a two-channel Bode plot from an input signal and an output signal sampled at the same
 * rate. The constructor copies both arrays and sets up a red magnitude channel and a blue phase
 * channel. It then transforms the copies to the frequency domain and fills the channels with gain
 * in decibels and phase in degrees for each frequency bin.
 */
using PelreLin.DranoVel.Mathematics.Numerics.IntegralTransforms;
using PelreLin.DranoVel.SignalIO.Sequence;
using System;
using System.Drawing;
using System.Numerics;
using System.Windows;

namespace PelreLin.DranoVel.SignalIO.Oscilloscope
{
    public class BodeOscilloscope : XyOscilloscope
    {
        /// <summary>
        /// Radian-to-degree factor for the phase curve.
        /// </summary>
        private const double RAD_TO_ANGLE = 180 / Math.PI;

        private bool isActived_Foward = true;

        private Complex[] inputSignal;
        private Complex[] outputSignal;
        private int samplingFrequency;
        private int samplingNumber;

        private XyPointSequence magnitudeSequence;
        private XyPointSequence phaseSequence;

        public BodeOscilloscope(Complex[] inputSignal, Complex[] outputSignal, int samplingFrequency) : base("Bode", 2, false)
        {
            // The transforms work in place, so these copies leave the caller's arrays in the time
            // domain.
            this.inputSignal = inputSignal.Clone() as Complex[];
            this.outputSignal = outputSignal.Clone() as Complex[];
            this.samplingFrequency = samplingFrequency;
            this.samplingNumber = inputSignal.Length;
            // Must run before Bode, because Bode clears and fills the sequences created here.
            SetupOscilloscope();
            Bode();
        }

        private void Bode()
        {
            if (Fft())
            {
                this.magnitudeSequence.Clear();
                this.phaseSequence.Clear();
                // Bin width; for example, 1000 Hz over 8 samples gives 125 Hz, so bins 0 to 3 plot
                // at 0, 125, 250 and 375 Hz.
                double frequencyUnit = (double)samplingFrequency / (double)samplingNumber; // Hz / point
                // Only the first half of the bins, below the Nyquist frequency, is plotted.
                for (int pointIndex = samplingNumber / 2, i = 0; i < pointIndex; i++)
                {
                    // Dividing the output spectrum by the input spectrum gives the transfer
                    // function at this bin; its magnitude is plotted as 20·log10 dB.
                    Complex bodeSlop = outputSignal[i] / inputSignal[i];
                    magnitudeSequence.Append(new System.Windows.Point(frequencyUnit * i, 20 * Math.Log10(bodeSlop.Magnitude)));
                    phaseSequence.Append(new System.Windows.Point(frequencyUnit * i, bodeSlop.Phase * RAD_TO_ANGLE));
                }
            }
        }

        private bool Fft()
        {
            // With four or fewer samples, nothing is transformed and both channels stay empty.
            if (inputSignal != null && inputSignal.Length > 4 /* minmum site */)
            {
                if (isActived_Foward)
                {
                    Fourier.Forward(inputSignal);
                    Fourier.Forward(outputSignal);
                }
                else
                {
                    Fourier.Inverse(inputSignal);
                    Fourier.Inverse(outputSignal);
                }
                // Each call flips the direction used by the next call. The first call runs the
                // forward branch because the flag starts true.
                isActived_Foward = !isActived_Foward;
                return true;
            }

            return false;
        }

        private void SetupOscilloscope()
        {
            magnitudeSequence = new XyPointSequence("magnitudeSequence", samplingNumber);
            phaseSequence = new XyPointSequence("phaseSequence", samplingNumber);
            channels[0].Sequence = magnitudeSequence;
            channels[1].Sequence = phaseSequence;
            channels[0].IsEnable = true;
            channels[1].IsEnable = true;
            channels[0].Color = Color.Red;
            channels[1].Color = Color.Blue;
        }
    }
}
