using PelreLin.DranoVel.IO;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace PelreLin.DranoVel.Communication.CommProcessUtility
{
    /// <summary>
    /// Calculate receive timespan.
    /// </summary>
    public class CalculateTimeSpan
    {
        /// <summary>
        /// TS title.
        /// </summary>
        private string title;

        /// <summary>
        /// TS array length.
        /// </summary>
        private int dataSize;

        /// <summary>
        /// Current timespan position.
        /// </summary>
        private int curDataPosition;

        /// <summary>
        /// The ts.
        /// </summary>
        private object ts;

        /// <summary>
        /// Gets or sets timespan array.
        /// </summary>
        public List<string> DataArray { get; set; }

        /// <summary>
        /// Gets or sets stopwatch.
        /// </summary>
        public Stopwatch Stopwatch { get; set; }

        /// <summary>
        /// Gets total milliseconds.
        /// </summary>
        public string TotalMilliseconds
        {
            get
            {
                // Elapsed is read live, so while the stopwatch runs this value keeps changing
                // between reads.
                return this.Stopwatch.Elapsed.TotalMilliseconds.ToString() ?? string.Empty;
            }
        }

        /// <summary>
        /// Gets total seconds.
        /// </summary>
        public string TotalSeconds
        {
            get
            {
                return this.Stopwatch.Elapsed.TotalSeconds.ToString() ?? string.Empty;
            }
        }

        /// <summary>
        /// Gets total minutes.
        /// </summary>
        public string TotalMinutes
        {
            get
            {
                return this.Stopwatch.Elapsed.TotalMinutes.ToString() ?? string.Empty;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CalculateTimeSpan"/> class.
        /// </summary>
        /// <param name="title">
        /// The title.
        /// </param>
        /// <param name="DataSize">
        /// The data size.
        /// </param>
        public CalculateTimeSpan(string title, int DataSize = 50)
        {
            this.title = title;
            this.Stopwatch = new Stopwatch();
            // The capacity is only preallocated. The list starts empty, and SetData grows it one
            // item at a time up to dataSize.
            this.DataArray = new List<string>(DataSize);
            this.dataSize = DataSize;
            this.curDataPosition = 0;
            this.ts = new object();
        }

        /// <summary>
        /// Start record timespan.
        /// </summary>
        public void Start()
        {
            Stopwatch.Restart();
        }

        /// <summary>
        /// Stop timespan record.
        /// </summary>
        public void Stop()
        {
            this.Stopwatch.Stop();
        }

        /// <summary>
        /// Reset ts array.
        /// </summary>
        public void Reset()
        {
            // A fresh list with capacity dataSize replaces the old one. Setting the position back
            // to 0 makes the next sample an append at index 0.
            this.DataArray.Clear();
            this.DataArray = new List<string>(this.dataSize);
            this.curDataPosition = 0;
        }

        /// <summary>
        /// Record current timespan.
        /// </summary>
        public void RecordData()
        {
            string data;

            // Nothing is recorded until Start has been called, or after Stop. A call in that state
            // leaves the ring and the position as they are.
            if (!Stopwatch.IsRunning)
            {
                return;
            }

            // The stopwatch is stopped before Elapsed is read, so the stored value does not grow
            // while it is being formatted.
            this.Stopwatch.Stop();
            data = string.Format("{0};{1}", this.title, this.Stopwatch.Elapsed.TotalMilliseconds);
            if (this.curDataPosition < this.dataSize)
            {
                this.SetData(this.Stopwatch.Elapsed.TotalMilliseconds.ToString());
                this.curDataPosition++;
            }
            else
            {
                // When all dataSize slots are used, writing wraps to slot 0. With dataSize 3, the
                // fourth sample replaces the first and the position becomes 1.
                this.curDataPosition = 0;
                this.SetData(this.Stopwatch.Elapsed.TotalMilliseconds.ToString());
                this.curDataPosition++;
            }

            // Restart starts timing the next interval right away, so each sample measures the gap
            // between two consecutive RecordData calls.
            this.Stopwatch.Restart();
        }

        /// <summary>
        /// Print data to console.
        /// </summary>
        /// <param name="frequency">
        /// The frequency.
        /// </param>
        public void PrintToConsole(int frequency = 50)
        {
            if (this.dataSize < frequency)
            {
                frequency = this.dataSize;
            }

            if (this.curDataPosition + 1 == frequency)
            {
                foreach (var VARIABLE in this.DataArray)
                {
                }
            }
        }

        /// <summary>
        /// The print to file.
        /// </summary>
        public void PrintToFile()
        {
            // With no recorded samples, nothing is logged.
            if (this.DataArray.Count > 0)
            {
                var tmpStringHearder = this.title + "\r\n";
                StringBuilder stringBuilder = new StringBuilder();
                foreach (var printTs in this.DataArray)
                {
                    stringBuilder.AppendLine(printTs);
                }

                // The whole block goes out as a single log entry: the title line followed by one
                // sample per line, in slot order. After wrapping, slot order is not time order.
                LogService.InfoFormat(tmpStringHearder + stringBuilder);
            }
        }

        /// <summary>
        /// Stores a value at the current position, growing the array while it is not yet full.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        private void SetData(string value)
        {
            if (this.curDataPosition < this.DataArray.Count)
            {
                this.DataArray[this.curDataPosition] = value;
            }
            else
            {
                // Until the ring first fills, the write position equals Count, so each sample is
                // appended; after wrapping, the position is below Count and the oldest entry is
                // overwritten in place.
                this.DataArray.Add(value);
            }
        }
    }
}
