using System;
using System.Linq;
using System.Threading;

using OscilloscopeBase.General;
using OscilloscopeBase.Model.DataClass;
using OscilloscopeBase.Model.DataClass.DataLogger;
using static OscilloscopeBase.Model.DataClass.DataLogger.DataLoggerProtocol;
using static OscilloscopeBase.General.DeviceInfo;

namespace OscilloscopeBase.Model.TaskQueProcess
{
    /// <summary>
    /// A helper for Data Logger communication
    /// </summary>
    public class LoggerCommHelper
    {
        // Data members-------------
        /// <summary>
        /// The lock of communicating with Data Logger,
        /// it is shared by others used by other threads.
        /// </summary>
        private object lockObj = null;

        /// <summary>
        /// The communication handler of Data Logger.
        /// </summary>
        private LoggerCommHandler handler = null;
        
        // Function members-------------
        private static LoggerCommHelper helper = null;
        /// <summary>
        /// Retrieves the instance.
        /// </summary>
        /// <returns>Instance of LoggerCommHelper</returns>
        public static LoggerCommHelper GetInstance()
        {
            // The lazy creation has no lock, so the first call should come from a single thread to
            // get one instance.
            if (helper == null)
            {
                helper = new LoggerCommHelper();
            }
            return helper;
        }

        /// <summary>
        /// Initializes.
        /// </summary>
        /// <param name="lockObj">Lock of communication</param>
        /// <param name="handler">LoggerCommHandler instance</param>
        public void Init(object lockObj, LoggerCommHandler handler)
        {
            this.lockObj = lockObj;
            this.handler = handler;
        }

        /// <summary>
        /// Downloads device address of Data Logger. 
        /// </summary>
        /// <param name="devices">Device address of Data Logger</param>
        public void DownloadDeviceAddr(RegisterData[] devices)
        {
            // Holding the shared lock keeps each request and reply with the logger from
            // interleaving with another thread's.
            lock (lockObj)
            {
                handler.DownloadDeviceAddr(devices);
            }
        }

        /// <summary>
        /// Downloads sampling parameter to Data Logger.
        /// </summary>
        /// <param name="samplingConfig">Sampling configuration of Data Logger</param>
        public void DownloadSampleParam(LoggerSamplingConfig samplingConfig)
        {
            lock (lockObj)
            {
                handler.DownloadSampleParam(samplingConfig);
            }
        }

        /// <summary>
        /// Uploads device address back from Data Logger.
        /// </summary>
        /// <param name="devices">Device address uploaded from Data Logger</param>
        public void UploadDeviceAddr(ref RegisterData[] devices)
        {
            lock (lockObj)
            {
                handler.UploadDeviceAddr(ref devices);
            }
        }
        /// <summary>
        /// Uploads sampling parameter back from Data Logger.
        /// </summary>
        /// <returns>Sampling parameter uploaded from Data Logger</returns>
        public LoggerSamplingConfig UploadSampleParam()
        {            
            lock( lockObj)
            {
                return handler.UploadSampleParam();
            }                      
        }
        /// <summary>
        /// Gets the current state of Data Logger. 
        /// </summary>
        /// <returns>Current state</returns>
        public LoggerInfo GetMachineState()
        {
            lock (lockObj)
            {
                return handler.GetMachineState();
            }
        }

        /// <summary>
        /// Checks if the firmware of Data Logger can support scope function (in HMI).
        /// </summary>
        /// <returns>If the firmware of Data Logger can support scope function (in HMI)</returns>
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
        public void SwitchStateTo(LoggerActionOrState toState)
        {
            lock (lockObj)
            {
                handler.SwitchStateTo(toState);
            }
        }

        /// <summary>
        /// Uploads recorded records of Data Logger.
        /// </summary>
        /// <param name="isTriggSampling">If current sampling method is triggered</param>
        /// <param name="samplingPeriod">Sampling peroid currently</param>
        /// <param name="cntOfAllDevices">Total counts of all enabled devices</param>
        /// <param name="typesOfAllDevices">Types of all enabled devices</param>
        /// <param name="allRegValues">All values of all enabled devices</param>
        /// <param name="timeOfRegVals">Upload time of some value of all enabled devices</param>
        public void UploadRecordedRecords(bool isTriggSampling, uint samplingPeriod, int cntOfAllDevices, 
                                          DeviceDataType[] typesOfAllDevices, 
                                          ref RegisterValue[][] allRegValues, 
                                          ref DateTime[] timeOfRegVals)
        {
            // One locked call fills both the value rows and their timestamps, so they match each
            // other.
            lock (lockObj)
            {
                handler.UploadRecordedRecords(isTriggSampling, samplingPeriod, 
                                              cntOfAllDevices, typesOfAllDevices, 
                                              ref allRegValues, ref timeOfRegVals);
            }
        }
        /// <summary>
        /// Gets the latest protocol version of Data Logger firmware.
        /// </summary>
        public ProtocolVersion GetProtocolVerOfFW()
        {
            // Read under the lock so it is not taken while an exchange may still be updating the
            // version.
            lock (lockObj)
            {
                return handler.LatestProtocolVerOfFW;
            }
        }
    }
}
