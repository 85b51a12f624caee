namespace PelreLin.DranoVel.Mathematics.Numerics.IntegralTransforms
{
    using MathNet.Numerics.IntegralTransforms;
    using System;
    using System.Linq;
    using System.Numerics;

    /// <summary>Provides static methods for generating Fourier transform pair. </summary>
    public static class Fourier
    {
        /// <summary>Calculates the frequency scale of a FFT for the specified length and sample rate.</summary>
        /// <param name="length">A <see cref="T:System.Int32"/> value that specifies the length of numbers to generate.. </param>
        /// <param name="sampleRate">A <see cref="T:System.Double"/> value that specifies the sampling rate.</param>
        /// <returns>A <see cref="T:System.Double">Double</see> array that contains the frequency scale of a FFT by length and sample rate.</returns>
        public static double[] FrequencyScale(int length, double sampleRate)
        {
            // The scale depends only on length and rate. With length 8 and rate 8, bins are 1
            // apart: 0, 1, 2, 3, then the negative half, -4, -3, -2, -1.
            return MathNet.Numerics.IntegralTransforms.Fourier.FrequencyScale(length, sampleRate);
        }

        /// <summary>Computes the forward discrete Fourier transform (DFT) in place, using the default options.</summary>
        /// <param name="samples">An array of <see cref="T:System.Numerics.Complex"/> value that specifies the time-space to transform in-place.</param>
        public static void Forward(Complex[] samples)
        {
            // The caller's array is overwritten with the spectrum. Keep a copy first if the time
            // samples are still needed.
            MathNet.Numerics.IntegralTransforms.Fourier.Forward(samples);
        }

        /// <summary>Computes the forward discrete Fourier transform (DFT) in place.</summary>
        /// <param name="samples">An array of <see cref="T:System.Numerics.Complex"/> value that specifies the time-space to transform in-place.</param>
        /// <param name="options">One or more <see cref="FourierOptions"/>.</param>
        public static void Forward(Complex[] samples, FourierOptions options)
        {
            // The options must match the ones passed to Inverse, because the scaling and sign
            // convention are set by them. If they differ, a round trip will not return the
            // original samples.
            MathNet.Numerics.IntegralTransforms.Fourier.Forward(samples, options);
        }

        /// <summary>Computes the forward discrete Fourier transform (DFT) of real-valued samples.</summary>
        /// <param name="samples">An array of <see cref="T:System.Double"/> value that specifies the time-space to transform.</param>
        /// <param name="options">One or more <see cref="FourierOptions"/>.</param>
        /// <returns>An array of <see cref="T:System.Numerics.Complex">Complex</see> that contains the frequency-space transformation.</returns>
        public static Complex[] Forward(double[] samples, FourierOptions options)
        {
            // Each real sample becomes a complex value with a zero imaginary part, so the output
            // has the same length as the input. A copy is made here, which leaves the caller's
            // double array unchanged and lets the library transform the copy in place. A null
            // array makes Select throw before any transform runs.
            var complexSamples = samples.Select(s => new Complex(s, 0)).ToArray();

            // The transform overwrites complexSamples, so the array returned below holds the
            // spectrum, not the time samples. For real input the spectrum is conjugate-symmetric,
            // so for length 8, bin 3 is the conjugate of bin 5.
            MathNet.Numerics.IntegralTransforms.Fourier.Forward(complexSamples, options);

            // An empty input yields an empty array, because Select produces no elements.
            return complexSamples;
        }

        /// <summary>Computes the inverse discrete Fourier transform (IDFT) in place, using the default options.</summary>
        /// <param name="samples">An array of <see cref="T:System.Numerics.Complex"/> value that specifies the frequency-space to transform in-place.</param>
        public static void Inverse(Complex[] samples)
        {
            MathNet.Numerics.IntegralTransforms.Fourier.Inverse(samples);
        }

        /// <summary>Computes the inverse discrete Fourier transform (IDFT) in place.</summary>
        /// <param name="samples">An array of <see cref="T:System.Numerics.Complex"/> value that specifies the frequency-space to transform in-place.</param>
        /// <param name="options">One or more <see cref="FourierOptions"/>.</param>
        public static void Inverse(Complex[] samples, FourierOptions options)
        {
            // The caller's array is overwritten with the time samples, using the same options rule
            // as Forward.
            MathNet.Numerics.IntegralTransforms.Fourier.Inverse(samples, options);
        }

        /// <summary>Computes Bluestein's algorithm for both even or odd length.</summary>
        /// <remarks>Computes the discrete Fourier transform (DFT) of x, using Bluestein's algorithm.</remarks>
        /// <param name="samples">An array of <see cref="T:System.Numerics.Complex"/> value that specifies the time-space to transform.</param>
        public static void BluesteinForward(Complex[] samples, FourierOptions options)
        {
            // The array is transformed in place and any length may be passed, odd lengths
            // included.
            MathNet.Numerics.IntegralTransforms.Fourier.BluesteinForward(samples, options);
        }

        /// <summary>Computes Bluestein's algorithm for both even or odd length.</summary>
        /// <remarks>Computes the inverse discrete Fourier transform (IDFT) of x, using Bluestein's algorithm.</remarks>
        /// <param name="samples">An array of <see cref="T:System.Numerics.Complex"/> value that specifies the frequency-space to transform.</param>
        public static void BluesteinInverse(Complex[] samples, FourierOptions options)
        {
            MathNet.Numerics.IntegralTransforms.Fourier.BluesteinInverse(samples, options);
        }

        /// <summary>Computes the naive discrete Fourier transform (DFT; slow, simple).</summary>
        /// <returns>An array of <see cref="T:System.Numerics.Complex">Complex</see> that specifies the time-space transformation.</returns>
        public static Complex[] NaiveForward(Complex[] timeSpace, FourierOptions options)
        {
            // The result is a separate array, unlike the in-place methods. Its cost grows with the
            // square of the length, so it is only practical for short inputs.
            return MathNet.Numerics.IntegralTransforms.Fourier.NaiveForward(timeSpace, options);
        }

        /// <summary>Computes the naive inverse discrete Fourier transform (IDFT).</summary>
        /// <returns>An array of <see cref="T:System.Numerics.Complex">Complex</see> that specifies the frequency-space transformation.</returns>
        public static Complex[] NaiveInverse(Complex[] frequencySpace, FourierOptions options)
        {
            return MathNet.Numerics.IntegralTransforms.Fourier.NaiveInverse(frequencySpace, options);
        }

        /// <summary>Computes the discrete Fourier transform (DFT) of the given complex signal, using radix-2 forward algorithm.</summary>
        public static void Radix2Forward(Complex[] samples, FourierOptions options)
        {
            // The transform runs in place, and the radix-2 algorithm requires the length to be a
            // power of two, such as 8 or 1024.
            MathNet.Numerics.IntegralTransforms.Fourier.Radix2Forward(samples, options);
        }

        /// <summary>Computes the discrete Fourier transform (DFT) of the given complex signal, using radix-2 inverse algorithm.</summary>
        public static void Radix2Inverse(Complex[] samples, FourierOptions options)
        {
            // The same power-of-two length rule as Radix2Forward applies here.
            MathNet.Numerics.IntegralTransforms.Fourier.Radix2Inverse(samples, options);
        }
    }
}
