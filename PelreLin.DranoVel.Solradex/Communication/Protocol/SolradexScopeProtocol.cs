using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Communication.Protocol;
using PelreLin.DranoVel.Product.Function.Oscilloscope;

namespace PelreLin.DranoVel.Solradex.Communication.Protocol
{
    /// <summary>
    /// Modbus RTU with the drive's scope stream. While the scope runs the drive sends, unasked,
    /// frames "station, 0x67, byte count, samples, CRC": each frame holds SamplesPerFrame rows of
    /// ChannelCount 16-bit signed values (high byte first), one row per sample period. Decode
    /// hands every value to the scope at time X * period (X counts the rows since ResetValueX),
    /// times gain / divisor; frames of another length are noted in the error log.
    /// </summary>
    public abstract class SolradexScopeProtocol : ModbusRTU
    {
        public const byte SCOPE_FUNCTION = 0x67;

        private readonly List<string> errorLog = new List<string>();
        private readonly List<byte> pending = new List<byte>();
        private long valueX;
        private int frameCount;

        protected SolradexScopeProtocol(int stationNumber) : base(stationNumber)
        {
        }

        public IOscilloscope Scope { get; set; }

        public double SamplePeriod { get; private set; }
        public int SamplesPerFrame { get; private set; } = 1;
        public int ChannelCount { get; private set; } = 1;
        public int Gain { get; private set; } = 1;
        public int Divisor { get; private set; } = 1;

        public void SetScopeFormat(double samplePeriod, int samplesPerFrame, int channelCount, int gain, int divisor)
        {
            this.SamplePeriod = samplePeriod;
            this.SamplesPerFrame = samplesPerFrame;
            this.ChannelCount = channelCount;
            this.Gain = gain;
            this.Divisor = divisor == 0 ? 1 : divisor;
        }

        public void ResetValueX()
        {
            this.valueX = 0;
            this.frameCount = 0;
            this.pending.Clear();
        }

        public void ResetErrorLog()
        {
            lock (this.errorLog)
            {
                this.errorLog.Clear();
            }
        }

        public List<string> BuildErrorLog()
        {
            lock (this.errorLog)
            {
                return new List<string>(this.errorLog);
            }
        }

        /// <summary>
        /// The stream's bytes may come several frames (or a frame and a piece) at a time: while the
        /// scope runs they are cut into frames of the stream's length and decoded one by one.
        /// </summary>
        public override ResultType Decode(byte[] buffer, int length, out byte[] resultBuffer, out int resultLength, out int exceptionCode)
        {
            int frameLength = 5 + this.SamplesPerFrame * this.ChannelCount * 2;
            if (this.Scope == null || (this.pending.Count == 0 && (length < 2 || buffer[1] != SCOPE_FUNCTION)))
            {
                return this.DecodeFrame(buffer, length, out resultBuffer, out resultLength, out exceptionCode);
            }

            ResultType result = ResultType.IncompleteData;
            resultBuffer = null;
            resultLength = exceptionCode = 0;
            this.pending.AddRange(buffer.Take(length));
            while (this.pending.Count >= frameLength)
            {
                byte[] frame = this.pending.GetRange(0, frameLength).ToArray();
                this.pending.RemoveRange(0, frameLength);
                result = this.DecodeFrame(frame, frameLength, out resultBuffer, out resultLength, out exceptionCode);
            }

            return result;
        }

        private ResultType DecodeFrame(byte[] buffer, int length, out byte[] resultBuffer, out int resultLength, out int exceptionCode)
        {
            ResultType result = base.Decode(buffer, length, out resultBuffer, out resultLength, out exceptionCode);
            if (result == ResultType.ErrorData && this.Scope != null)
            {
                this.AddError("frame " + this.frameCount + ": no valid frame in the bytes received");
            }

            if (result == ResultType.CompleteData && resultLength >= 3 && resultBuffer[1] == SCOPE_FUNCTION && this.Scope != null)
            {
                this.frameCount++;
                int byteCount = resultBuffer[2];
                int expected = this.SamplesPerFrame * this.ChannelCount * 2;
                if (byteCount != expected || resultLength < 3 + byteCount)
                {
                    this.AddError("frame " + this.frameCount + ": " + byteCount + " bytes, " + expected + " expected");
                    return result;
                }

                int offset = 3;
                for (int row = 0; row < this.SamplesPerFrame; row++)
                {
                    TimeSpan time = TimeSpan.FromSeconds(this.valueX * this.SamplePeriod);
                    for (int channel = 0; channel < this.ChannelCount; channel++)
                    {
                        short raw = (short)((resultBuffer[offset] << 8) | resultBuffer[offset + 1]);
                        offset += 2;
                        if (channel < this.Scope.ChannelNumber)
                        {
                            this.Scope.AppendData(channel, time, (double)raw * this.Gain / this.Divisor);
                        }
                    }

                    this.valueX++;
                }
            }

            return result;
        }

        private void AddError(string text)
        {
            lock (this.errorLog)
            {
                this.errorLog.Add(text);
            }
        }
    }
}
