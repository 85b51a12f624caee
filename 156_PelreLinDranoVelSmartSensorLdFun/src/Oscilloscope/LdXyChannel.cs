using PelreLin.DIAStudio;
using PelreLin.DranoVel.SignalIO.Channel;
using System;
using System.Drawing;

namespace PelreLin.DranoVel.SmartSensor.Ld.Function.Oscilloscope
{
    /// <summary>
    /// One recorded waveform signal, adding data format, length, index and enable state to
    /// XyChannel.
    /// </summary>
    public class LdXyChannel : XyChannel
    {
        /// <summary>
        /// name and capacity go to the base constructor and also set the Name and Capacity declared
        /// in this class.
        /// </summary>
        public LdXyChannel(string name, int capacity) : base(name, capacity)
        {
            Name = name;
            Capacity = capacity;
        }
        #region Public Properties

        /// <summary>
        /// Gets the channel name.
        /// </summary>
        /// <remarks>
        /// Property is read-only
        /// </remarks>
        public string Name { get; internal set; }

        /// <summary>
        /// Gets the channel description.
        /// </summary>
        private string Description { get; set; }

        public int ChannelLength { get; set; }

        public int Index { get; set; }

        /// <summary>
        /// 是否啟用 0不啟用 1啟用 
        /// 是否是趨勢圖通道
        /// </summary>
        public string IsEnable { get; internal set; }


        /// <summary>
        /// 數據格式 格式同類型寄存器内DataTypeOfTMD
        /// </summary>
        public DataFormat DataFormat { get; internal set; }

        /// <summary>
        /// Gets the color of channel.
        /// </summary>
        private System.Drawing.Color Color { get; set; }
        #endregion

        #region Internal Properties

        /// <summary>
        /// Gets or sets the target element capacity.
        /// </summary>
        /// <remarks>
        /// ReadWrite
        /// </remarks>
        public int Capacity { get; set; }
        #endregion
    }
}
