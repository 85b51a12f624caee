/*
 * Pairs a list of monitored devices with a sampling configuration so the two can be compared as
 * one unit. CompareTo returns 0 when both parts match and -1 otherwise.
 */
using System;

namespace OscilloscopeBase.Model.DataClass.DataLogger
{
    public class SampleParams
    {
        public RegisterData[] devices = null;
        public LoggerSamplingConfig config = null;

        public SampleParams(RegisterData[] devices, LoggerSamplingConfig config)
        {
            this.devices = devices;
            this.config = config;
        }

        /// <summary>
        /// As a side effect, a null devices array on either object is replaced with an empty array.
        /// Configurations are compared through LoggerSamplingConfig.CompareTo, and two null
        /// configurations count as equal.
        /// </summary>
        public int CompareTo(SampleParams sampleParams)
        {
            if (this.devices == null)
                this.devices = new RegisterData[0];

            if (sampleParams.devices == null)
                sampleParams.devices = new RegisterData[0];
            
            if (this.devices.Length != sampleParams.devices.Length ||
                sampleParams.config == null && this.config != null ||
                sampleParams.config != null && this.config == null ||
                (this.config != null && sampleParams.config != null
                    && this.config.CompareTo(sampleParams.config) != 0))
                return -1;

            for (int i=0; i<this.devices.Length; i++)
            {
                RegisterData x = this.devices[i];
                RegisterData y = sampleParams.devices[i];

                // Devices are compared by position, and only Type and Addr are checked. So the
                // same devices in a different order give -1.
                if (x.Type != y.Type || x.Addr != y.Addr)
                    return -1;
            }

            return 0;
        }
    }
}
