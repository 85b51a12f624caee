/*
 * Describes the oscilloscope limits of one PLC. The constructor takes the logger channel count,
 * the maximum sample count and the product series from the device's product series. It then fills
 * fixed tracer and logger ranges that callers can read but cannot change. It also creates a single
 * empty Monitor channel group as the default. Id, Firmware and DeviceName read straight through to
 * the IPlcResource passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.PLC.Product;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Oscilloscope;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Plc.Product;

namespace PelreLin.DranoVel.Plc.Function.Oscilloscope
{
    /// <summary>
    /// Every limit is set once in the constructor; afterwards only getters are exposed.
    /// </summary>
    public class PlcOscilloscopeInformation
    {
        private static Dictionary<PlcDeviceTypeCode, Dictionary<string, Dictionary<string, PlcOscilloscopeInformation>>> plcOscilloscopeInformations = new Dictionary<PlcDeviceTypeCode, Dictionary<string, Dictionary<string, PlcOscilloscopeInformation>>>();

        public const string DVP = "DVP";
        /// <summary>
        /// 16 * 1024 = 16384 sample points for DVP, AS200 and AS100; AS300 below allows 32 * 1024 =
        /// 32768.
        /// </summary>
        public const int DVP_DOT_COUNT = 16 * 1024;
        public const int DVP_CHANNEL_COUNT = 10;
        public const string AS200 = "AS200";
        public const int AS200_DOT_COUNT = 16 * 1024;
        public const int AS200_CHANNEL_COUNT = 10;
        public const string AS100 = "AS100";
        public const int AS100_DOT_COUNT = 16 * 1024;
        public const int AS100_CHANNEL_COUNT = 10;
        public const string AS300 = "AS300";
        public const int AS300_DOT_COUNT = 32 * 1024;

        /// <summary>
        /// May be null. DeviceName returns an empty string in that case, while Id and Firmware read
        /// it without a check.
        /// </summary>
        private PelreLin.DranoVel.Plc.Product.IPlcResource plcReosurce;

        /// <summary>
        /// 最大監控時間,單位：秒
        /// </summary>
        public int MaxMonitorSeconds
        {
            get;private set;
        }

        public PlcDeviceTypeCode Id
        {
            get
            {
                return plcReosurce.DeviceTypeCode;
            }
        }

        public string Firmware
        {
            get
            {
                return plcReosurce.FirmwareVersion;
            }
        }

        public string DeviceName
        {
            get
            {
                if (plcReosurce == null)
                {
                    return "";
                }
                return plcReosurce.DeviceName;
            }
        }

        //追蹤
        /// <summary>
        /// 追蹤最大通道數
        /// </summary>
        public int TracerMaxChannelNumber
        {
            get; private set;
        }
        /// <summary>
        /// 追蹤模式，觸發點位置的最大值
        /// </summary>
        public int TracerMaxTriggerPosition
        {
            get; private set;
        }

        /// <summary>
        /// 追蹤模式，觸發點位置的最小值
        /// </summary>
        public int TracerMinTriggerPosition
        {
            get; private set;
        }

        /// <summary>
        /// 追蹤模式，數據記錄週期的最大值，ms
        /// </summary>
        public int TracerMaxSamplingPeriod
        {
            get; private set;
        }

        /// <summary>
        /// 追蹤模式，數據記錄週期的最小值，ms
        /// </summary>
        public int TracerMinSamplingPeriod
        {
            get; private set;
        }

        //追蹤/記錄
        public int LoggerMaxChannelNumber
        {
            get; private set;
        }




        /// <summary>
        /// 記錄模式下，數據記錄點數的最大值
        /// </summary>
        public int LoggerMaxSamplingNumber
        {
            get; private set;
        }

        /// <summary>
        /// 記錄模式下，數據記錄點數的最小值
        /// </summary>
        public int LoggerMinSamplingNumber
        {
            get; private set;
        }

        /// <summary>
        /// 記錄模式下，數據記錄週期的最大值
        /// </summary>
        public int LoggerMaxSamplingPeriod
        {
            get; private set;
        }

        /// <summary>
        /// 記錄模式下，數據記錄週期的最小值
        /// </summary>
        public int LoggerMinSamplingPeriod
        {
            get; private set;
        }

        /// <summary>
        /// 記錄模式下，觸發地址的最大值
        /// </summary>
        public int LoggerMaxTriggerAddress
        {
            get; private set;
        }

        /// <summary>
        /// 記錄模式下，觸發地址的最小值
        /// </summary>
        public int LoggerMinTriggerAddress
        {
            get; private set;
        }

        /// <summary>
        /// 當前示波器默認的ChannelGroup，取其中第一個（工作台上能看到的，也正在用的那個）
        /// </summary>
        public List<PlcChannelGroup> DefaultChannelGroups
        {
            // Returns the stored list itself rather than a copy, so callers that add or remove
            // groups change what every later reader sees.
            get
            {
                return defaultChannelGroups;
            }
        }

        /// <summary>
        /// 產品系列
        /// </summary>
        public string ProductSeries
        {
            get;
            private set;
        }

        /// <summary>
        /// 默認的ChannelGroup列表，同上
        /// </summary>
        private List<PlcChannelGroup> defaultChannelGroups;

        //以device物件參數為PlcInformation實例
        public PlcOscilloscopeInformation(PelreLin.DranoVel.Plc.Product.IPlcResource plcResource)
        {
            // The series checks use null-conditional access. A null resource, or one with a
            // missing description or product, falls through to the last branch and is set up as
            // AS300.
            plcReosurce = plcResource;

            //get model setting from info.
            if (plcReosurce?.DeviceDescription?.Product?.ProdSeries == DVP)
            {
                LoggerMaxChannelNumber = DVP_CHANNEL_COUNT;
                LoggerMaxSamplingNumber = DVP_DOT_COUNT;
                ProductSeries = DVP;
            }
            else if (plcReosurce?.DeviceDescription?.Product?.ProdSeries == AS200)
            {
                LoggerMaxChannelNumber = AS200_CHANNEL_COUNT;
                LoggerMaxSamplingNumber = AS200_DOT_COUNT;
                ProductSeries = AS200;
            }
            else if (plcReosurce?.DeviceDescription?.Product?.ProdSeries == AS100)
            {
                LoggerMaxChannelNumber = AS100_CHANNEL_COUNT;
                LoggerMaxSamplingNumber = AS100_DOT_COUNT;
                ProductSeries = AS100;
            }
            else
            {
                // Any series other than DVP, AS200 and AS100 gets 20 logger channels and 32768
                // sample points.
                LoggerMaxChannelNumber = 20;
                LoggerMaxSamplingNumber = AS300_DOT_COUNT;
                ProductSeries = AS300;
            }

            //目前廠商并没有提供這個數據
            MaxMonitorSeconds = 20;
            // These limits are the same for every series; only the logger channel count, the
            // sample count and the series name vary above. The sampling periods are in
            // milliseconds, as the property comments state.
            TracerMaxChannelNumber = 20;
            TracerMaxTriggerPosition = 200;
            TracerMinTriggerPosition = 1;
            TracerMaxSamplingPeriod = 1000;
            TracerMinSamplingPeriod = 1;
            LoggerMinSamplingNumber = 1;           
            LoggerMaxSamplingPeriod = 65535;
            LoggerMinSamplingPeriod = 1;
            LoggerMaxTriggerAddress = 8191;
            LoggerMinTriggerAddress = 0;

            List<PlcDeviceChannel> plcDeviceChannels = new List<PlcDeviceChannel>();
            // The default is a Monitor group named Default_1 with an empty channel list, and it is
            // the only entry in defaultChannelGroups.
            PlcChannelGroup plcChannelGroup1 = new PlcChannelGroup("Default_1", ChannelGroupType.Monitor, plcDeviceChannels,true);
            
            defaultChannelGroups = new List<PlcChannelGroup>();
            defaultChannelGroups.Add(plcChannelGroup1);	
        }

        //解析DDF檔給Information變量
        private void GetInformationFromDdf()
        {
            XElement ddfElement = new XElement("");

            if (ddfElement == null)
            {
                throw new Exception("示波器節點為空");
            }
            ParseCommonSettingNode(ddfElement);
        }

        //解析節點Xelement
        private void ParseCommonSettingNode(XElement source)
        {
        }
    }
}
