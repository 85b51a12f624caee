/*
 * Bundles the settings and state used for oscilloscope-style sampling. These are an extended
 * monitor set, the register list, tracer sampling parameters, tracer and logger states and
 * sampling configurations, and an upload index. The nested enums give the numeric codes for
 * parameter IDs, value data types and trigger conditions. Each property setter assigns only when
 * the new value differs, which ends in the same state as a plain assignment.
 */
using System.Collections.Generic;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Core.IO;
using PelreLin.DranoVel.Communication.ScopeProtocol;
using Tracer = PelreLin.DranoVel.Communication.ScopeProtocol.Tracer;
using Logger = PelreLin.DranoVel.Communication.ScopeProtocol.Logger;

namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    public class OscilloscopeDataInfo
    {
        /// <summary>
        /// What the tracer's extended monitor samples.
        /// </summary>
        public PelreLin.DranoVel.Communication.ScopeProtocol.ExtendedMonitor.ExtMonitorData ExtMonData { get; set; } = new PelreLin.DranoVel.Communication.ScopeProtocol.ExtendedMonitor.ExtMonitorData();

        /// <summary>
        /// The list is shared by reference, so whatever list a caller assigns or reads is the one
        /// this object holds.
        /// </summary>
        private List<RegisterData> devices = new List<RegisterData>();
        public List<RegisterData> Devices
        {
            get => devices;

            set
            {
                if (devices != value)
                    devices = value;
            }
        }

        /// <summary>
        /// Sampling parameter identifiers numbered 1 to 9, stored as ushort.
        /// </summary>
        public enum TraSampID : ushort
        {
            TrgPos = 0x0001,
            SampPerd = 0x0002,
            TrgRegIdx = 0x0003,
            TrgRegType = 0x0004,
            BitTrgCond = 0x0005,
            ValTrgCond = 0x0006,
            CompVal_1 = 0x0007,
            CompVal_2 = 0x0008,
            TrgDotCount = 0x0009
        }

        /// <summary>
        /// Data type codes 1 to 6 for a parameter's value.
        /// </summary>
        public enum ValDataType : ushort
        {
            ShortInt = 0x0001,
            Int = 0x0002,
            LongInt = 0x0003,
            Real = 0x0004,
            LongReal = 0x0005,
            String = 0x0006
        }

        /// <summary>
        /// Bit trigger codes run from 0 to 4; UpDownTrg is 0b100, which is 4.
        /// </summary>
        public enum BitTrgCond : int
        {
            ON = 0b00,
            OFF = 0b01,
            UpTrg = 0b10,
            DownTrg = 0b11,
            UpDownTrg = 0b100
        }

        /// <summary>
        /// Value comparison trigger codes run from 0 to 5.
        /// </summary>
        public enum ValTrgCond : int
        {
            More = 0b00,
            Less = 0b1,
            Equal = 0b10,
            NotEqual = 0b11,
            Between = 0b100,
            NotBetween = 0b101
        }

        /// <summary>
        /// A struct, so reading an element out of Parameters yields a copy; a change must be
        /// written back to the list to take effect.
        /// </summary>
        public struct TraSampPara
        {
            public TraSampID traSampID;
            public ValDataType valDataType;
            /// <summary>
            /// Held as object, so numeric values are boxed.
            /// </summary>
            public object itemValue;
        }

        public List<TraSampPara> Parameters
        {
            get => parameters;

            set
            {
                if (parameters != value)
                    parameters = value;
            }
        }


        private List<TraSampPara> parameters = new List<TraSampPara>();

        private Tracer.ActionOrState tracerState;
        public Tracer.ActionOrState TracerState
        {
            get => tracerState;

            set
            {
                if (tracerState != value)
                    tracerState = value;
            }
        }

        private Logger.ActionOrState loggerState;
        public Logger.ActionOrState LoggerState
        {
            get => loggerState;

            set
            {
                if (loggerState != value)
                    loggerState = value;
            }
        }

        private TracerSamplingConfig tracerSampConf = new();
        public TracerSamplingConfig TracerSampConf
        {
            get => tracerSampConf;

            set
            {
                if (tracerSampConf != value)
                    tracerSampConf = value;
            }
        }

        private LoggerProtocolHandler.LoggerSamplingConfig loggerSampConf = new();
        public LoggerProtocolHandler.LoggerSamplingConfig LoggerSampConf
        {
            get => loggerSampConf;

            set
            {
                if (loggerSampConf != value)
                    loggerSampConf = value;
            }
        }

        /// <summary>
        /// Starts at -1 instead of 0.
        /// </summary>
        private int uploadIndex = -1;
        public int UploadIndex
        {
            get => uploadIndex;

            set
            {
                if (uploadIndex != value)
                    uploadIndex = value;
            }
        }
    }
}
