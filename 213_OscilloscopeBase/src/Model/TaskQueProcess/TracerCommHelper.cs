using System;
using System.Linq;
using System.Threading;

using OscilloscopeBase.General;
using OscilloscopeBase.Model.DataClass;
using OscilloscopeBase.Model.DataClass.DataTracer;
using static OscilloscopeBase.Model.DataClass.DataTracer.DataTracerProtocol;
using static OscilloscopeBase.General.DeviceInfo;

namespace OscilloscopeBase.Model.TaskQueProcess
{
    /// <summary>
    /// A helper for Data Tracer communication
    /// </summary>
    public class TracerCommHelper
    {
        // Data members-------------
        /// <summary>
        /// The lock of communicating with Data Tracer,
        /// it is shared by others used by other threads.
        /// </summary>
        private object lockObj = null;

        /// <summary>
        /// The communication handler of Data Tracer.
        /// </summary>
        private TracerCommHandler handler = null;
        
        // Function members-------------
        private static TracerCommHelper helper = null;
        /// <summary>
        /// Retrieves the instance.
        /// </summary>
        /// <returns>Instance of TracerCommHelper</returns>
        public static TracerCommHelper GetInstance()
        {
            // The lazy creation has no lock, so the first call should come from a single thread.
            if (helper == null)
            {
                helper = new TracerCommHelper();
            }
            return helper;
        }

        /// <summary>
        /// Initializes.
        /// </summary>
        /// <param name="lockObj">Lock of communication</param>
        /// <param name="handler">TracerCommHandler instance</param>
        public void Init(object lockObj, TracerCommHandler handler)
        {
            this.lockObj = lockObj;
            this.handler = handler;
        }

        /// <summary>
        /// Downloads device address of Data Tracer. 
        /// </summary>
        /// <param name="devices">Device address of Data Tracer</param>
        public void DownloadDeviceAddr(RegisterData[] devices)
        {
            // Every call holds the shared lock, so tracer traffic is serialized with other users
            // of the same lock object.
            lock (lockObj)
            {
                handler.DownloadDeviceAddr(devices);
            }
        }
        /// <summary>
        /// Downloads sampling parameter to Data Tracer.
        /// </summary>
        /// <param name="samplingConfig">Sampling configuration of Data Tracer</param>
        public void DownloadSampleParam(TracerSamplingConfig samplingConfig)
        {
            lock (lockObj)
            {
                handler.DownloadSampleParam(samplingConfig);
            }
        }
        /// <summary>
        /// Uploads device address back from Data Tracer.
        /// </summary>
        /// <param name="devices">Device address uploaded from Data Tracer</param>
        public void UploadDeviceAddr(ref RegisterData[] devices)
        {
            lock (lockObj)
            {
                handler.UploadDeviceAddr(ref devices);
            }
        }
        /// <summary>
        /// Uploads sampling parameter back from Data Tracer.
        /// </summary>
        /// <returns>Sampling parameter uploaded from Data Tracer</returns>
        public TracerSamplingConfig UploadSampleParam()
        {
            lock (lockObj)
            {
                return handler.UploadSampleParam();
            }
        }
        /// <summary>
        /// Gets the current state of Data Tracer. 
        /// </summary>
        /// <returns>Current state</returns>
        public TracerActionOrState GetMachineState()
        {
            lock (lockObj)
            {
                return handler.GetMachineState();
            }            
        }
        /// <summary>
        /// Checks if the firmware of Data Tracer can support scope function (in HMI).
        /// </summary>
        /// <returns>If the firmware of Data Tracer can support scope function (in HMI)</returns>
        public bool CheckIfSupportScopeFunction()
        {
            lock (lockObj)
            {
                return handler.CheckIfSupportScopeFunction();
            }
        }
        /// <summary>
        /// Switches state to state given.
        /// </summary>
        /// <param name="toState">State to switch to</param>
        public void SwitchStateTo(TracerActionOrState toState)
        {
            lock (lockObj)
            {
                handler.SwitchStateTo(toState);
            }
        }
        /// <summary>
        /// Uploads triggered device value according to current triggered address.
        /// </summary>
        /// <param name="cntOfAllDevices">Total counts of all enabled devices</param>
        /// <param name="typesOfAllDevices">Types of all enabled devices</param>
        /// <param name="allRegValues">All uploaded values of all enabled devices</param>
        public void UploadTriggeredDeviceValue(int cntOfAllDevices, DeviceDataType[] typesOfAllDevices, 
            ref RegisterValue[][] allRegValues)
        {
            // Rows of allRegValues may be replaced by the handler, so callers should read the
            // array only after the call returns.
            lock (lockObj)
            {
                handler.UploadTriggeredDeviceValue(cntOfAllDevices, typesOfAllDevices, ref allRegValues);
            }
        }
        /// <summary>
        /// Gets the latest protocol version of Data Tracer firmware.
        /// </summary>
        public ProtocolVersion GetProtocolVerOfFW()
        {
            // Read under the lock so it is not taken while another exchange may be updating the
            // version.
            lock (lockObj)
            {
                return handler.LatestProtocolVerOfFW;
            }
        }
        /// <summary>
        /// Uploads current triggered time from Data Tracer.
        /// </summary>
        public DateTime UploadCurrentTriggeredTime()
        {
            lock (lockObj)
            {
                return handler.UploadCurrentTriggeredTime();
            }
        }
    }
}
