/*
 * Turns a monitor byte array from the module into lamp images: four module-wide lamps here and
 * five per channel in MonitorChannel objects. The constructor builds one channel per count passed
 * in. SetMonitorLamps first calls ResetLamp to put every lamp on the stop image, then reads the
 * bytes as a BitArray and checks bit positions 0 to 15, where each MonitorItemEnum value is the
 * bit index it reads. A lamp only turns red or green when its bit calls for it, otherwise it stays
 * on stop. UpdateLampEvent fires after the reset and again after decoding.
 */
using PelreLin.DranoVel.LCWizard.Interface;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.LCWizard.Function
{
    /// <summary>
    /// Enum type(不用改动次序是因为他在byte array还是也是按照这个次序.所以可以偷懒 呼呼呼)
    /// </summary>
    internal enum MonitorItemEnum
    {
        /// <summary>
        /// Each value is used directly as a bit index into the monitor data, so changing a value
        /// changes which bit drives that lamp. Bits 4 and 5 have no member and are never read.
        /// </summary>
        ExternalPowerError = 0,                   //[0x0]  0: error .1:normal
        HardwareError = 1,                        //[0x1]  0: error .1:normal
        DriverError = 2,                          //[0x2]  0: error .1:normal
        CalibrationEnable = 3,                    //[0x3]  0: calibration enable .1:calibration disable

        VoltError_CH1 = 6,                        //[0x6]  0: normal .1:out of measuring range
        VoltError_CH2 = 7,                        //[0x7]  0: normal .1:out of measuring range
        ExceedMaxWeight_CH1 = 8,                  //[0x8]  0: normal .1:exceed maximum limit
        ExceedMaxWeight_CH2 = 9,                  //[0x9]  0: normal .1:exceed maximum limit
        TuningError_CH1 = 10,                     //[0xA]  0: normal .1:tuning error
        TuningError_CH2 = 11,                     //[0xB]  0: normal .1:tuning error
        NoLoad_CH1 = 12,                          //[0xC]  0: without load .1:with load
        NoLoad_CH2 = 13,                          //[0xD]  0: without load .1:with load
        MeasureStability_CH1 = 14,                //[0xE]  1: dose not stable,otherwise it is stable
        MeasureStability_CH2 = 15,                //[0xF]  1: dose not stable,otherwise it is stable
    }

    public class MonitorItem : UIFramework.Mvvm.ViewModelBase, IMonitorItem
    {
        /// <summary>
        /// Lamp names defaule: normal or on.
        /// </summary>
        private static readonly string Image_Path_Lamp_Stop = @"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Stop_16x16.png";
        /// <summary>
        /// Error lamps use red when their bit is set, while the calibration, load and stability
        /// lamps use green.
        /// </summary>
        private static readonly string Image_Path_Lamp_Green = @"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Green_16x16.png";
        private static readonly string Image_Path_Lamp_Red = @"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Red_16x16.png";

        /// <summary>
        /// Channel item list(include CH1 and CH2 if exist)
        /// </summary>
        public List<IMonitorChannel> MonitorChannelList { get; private set; }

        /// <summary>
        /// ASRequestMenu for ExternalPowerError.
        /// </summary>
        public string ExternalPowerErrorImagePath
        {
            get => GetProperty(() => ExternalPowerErrorImagePath);
            set => SetProperty(() => ExternalPowerErrorImagePath, value);
        }

        /// <summary>
        /// ASRequestMenu for HardwareError.
        /// </summary>
        public string HardwareErrorImagPath
        {
            get => GetProperty(() => HardwareErrorImagPath);
            set => SetProperty(() => HardwareErrorImagPath, value);
        }

        /// <summary>
        /// ASRequestMenu for DriverError.
        /// </summary>
        public string DriverErrorImagePath
        {
            get => GetProperty(() => DriverErrorImagePath);
            set => SetProperty(() => DriverErrorImagePath, value);
        }

        /// <summary>
        /// ASRequestMenu for CalibrationEnable.
        /// </summary>
        public string CalibrationEnableImagePath
        {
            get => GetProperty(() => CalibrationEnableImagePath);
            set => SetProperty(() => CalibrationEnableImagePath, value);
        }

        /// <summary>
        /// UpdateLampEvent
        /// </summary>
        public Action UpdateLampEvent { get; set; }

        private bool disposedValue;

        /// <summary>
        /// MonitorItem Constructor
        /// </summary>
        /// <param name="chNum">Channel number from module typeInfo XML.</param>
        public MonitorItem(int chNum)
        {
            // The list is filled in order, so index 0 is CH1 and index 1 is CH2 for every channel
            // lookup in SetMonitorLamps.
            MonitorChannelList = new List<IMonitorChannel>();

            ExternalPowerErrorImagePath = Image_Path_Lamp_Stop;
            HardwareErrorImagPath = Image_Path_Lamp_Stop;
            DriverErrorImagePath = Image_Path_Lamp_Stop;
            CalibrationEnableImagePath = Image_Path_Lamp_Stop;
            //Channel Number from module typeinfo xml
            for (int i = 0; i < chNum; i++)
            {
                // A count of 0 leaves the list empty, and CH1 bits then have no channel at index 0
                // to write to.
                MonitorChannel channel = new MonitorChannel();
                MonitorChannelList.Add(channel);
            }
        }

        /// <summary>
        /// Set the Moniter lamp state by respond array
        /// </summary>
        /// <param name="monitorByteArray">the Data regarding Monitor of AS</param>
        public void SetMonitorLamps(byte[] monitorByteArray)
        {
            //reset lamp to STOP first
            ResetLamp();
            // BitArray numbers bits from the least significant bit of byte 0 upward, so bit i
            // comes from byte i / 8, bit i % 8. For example, the bytes {0x01, 0x40} set bit 0, so
            // ExternalPowerError turns red, and bit 14, so MeasureStability_CH1 turns green. Bit 3
            // is clear, so CalibrationEnable also turns green.
            BitArray bitArrayFromMonitorByteArray = new BitArray(monitorByteArray);
            // Reading bits up to 15 needs at least two bytes, because BitArray.Get throws
            // ArgumentOutOfRangeException for an index beyond its length.
            for (int i = 0; i < 16; i++)
            {
                // This check skips bits 4 and 5, which have no enum member.
                if (Enum.IsDefined(typeof(MonitorItemEnum), i))
                {
                    MonitorItemEnum item = (MonitorItemEnum)i;
                    switch (item)
                    {
                        case MonitorItemEnum.ExternalPowerError:
                            if (bitArrayFromMonitorByteArray.Get(i))
                            {
                                ExternalPowerErrorImagePath = Image_Path_Lamp_Red;
                            }
                            break;
                        case MonitorItemEnum.HardwareError:
                            if (bitArrayFromMonitorByteArray.Get(i))
                            {
                                HardwareErrorImagPath = Image_Path_Lamp_Red;
                            }
                            break;
                        case MonitorItemEnum.DriverError:
                            if (bitArrayFromMonitorByteArray.Get(i))
                            {
                                DriverErrorImagePath = Image_Path_Lamp_Red;
                            }
                            break;
                        // This lamp uses inverted logic: a cleared bit turns it green, and a set
                        // bit leaves it on stop.
                        case MonitorItemEnum.CalibrationEnable:
                            if (!bitArrayFromMonitorByteArray.Get(i))//if not calibration, lamp on
                            {
                                CalibrationEnableImagePath = Image_Path_Lamp_Green;
                            }
                            break;
                        // CH1 items write to MonitorChannelList[0] and CH2 items to [1], so any
                        // CH2 bit that is set needs a list holding at least two channels.
                        case MonitorItemEnum.VoltError_CH1:
                            if (bitArrayFromMonitorByteArray.Get(i))
                            {
                                MonitorChannelList[0].OutMeasurmentRangeVoltErrorImagePath = Image_Path_Lamp_Red;
                            }
                            break;
                        case MonitorItemEnum.VoltError_CH2:
                            if (bitArrayFromMonitorByteArray.Get(i))
                            {
                                MonitorChannelList[1].OutMeasurmentRangeVoltErrorImagePath = Image_Path_Lamp_Red;
                            }
                            break;
                        case MonitorItemEnum.ExceedMaxWeight_CH1:
                            if (bitArrayFromMonitorByteArray.Get(i))
                            {
                                MonitorChannelList[0].ExceedMaxWeightImagePath = Image_Path_Lamp_Red;
                            }
                            break;
                        case MonitorItemEnum.ExceedMaxWeight_CH2:
                            if (bitArrayFromMonitorByteArray.Get(i))
                            {
                                MonitorChannelList[1].ExceedMaxWeightImagePath = Image_Path_Lamp_Red;
                            }
                            break;
                        case MonitorItemEnum.TuningError_CH1:
                            if (bitArrayFromMonitorByteArray.Get(i))
                            {
                                MonitorChannelList[0].TuningErrorImagePath = Image_Path_Lamp_Red;
                            }
                            break;
                        case MonitorItemEnum.TuningError_CH2:
                            if (bitArrayFromMonitorByteArray.Get(i))
                            {
                                MonitorChannelList[1].TuningErrorImagePath = Image_Path_Lamp_Red;
                            }
                            break;
                        // No-load and stability bits turn their lamp green instead of red. A
                        // cleared bit leaves the lamp on stop.
                        case MonitorItemEnum.NoLoad_CH1:
                            if (bitArrayFromMonitorByteArray.Get(i))
                            {
                                MonitorChannelList[0].NoLoadImagePath = Image_Path_Lamp_Green;
                            }
                            break;
                        case MonitorItemEnum.NoLoad_CH2:
                            if (bitArrayFromMonitorByteArray.Get(i))
                            {
                                MonitorChannelList[1].NoLoadImagePath = Image_Path_Lamp_Green;
                            }
                            break;
                        case MonitorItemEnum.MeasureStability_CH1:
                            if (bitArrayFromMonitorByteArray.Get(i))
                            {
                                MonitorChannelList[0].MeasureStabilityImagePath = Image_Path_Lamp_Green;
                            }
                            break;
                        case MonitorItemEnum.MeasureStability_CH2:
                            if (bitArrayFromMonitorByteArray.Get(i))
                            {
                                MonitorChannelList[1].MeasureStabilityImagePath = Image_Path_Lamp_Green;
                            }
                            break;
                    }
                }
            }
            // This is the second notification in one update, because ResetLamp has already fired
            // UpdateLampEvent for the all-stop state.
            UpdateLampEvent?.Invoke();
        }

        /// <summary>
        /// Reset stop.
        /// </summary>
        public void ResetLamp()
        {
            // Every lamp goes back to stop before decoding, so a lamp that was red or green in the
            // previous update only stays lit if its bit still calls for it.
            ExternalPowerErrorImagePath = Image_Path_Lamp_Stop;
            HardwareErrorImagPath = Image_Path_Lamp_Stop;
            DriverErrorImagePath = Image_Path_Lamp_Stop;
            CalibrationEnableImagePath = Image_Path_Lamp_Stop;

            foreach (var item in MonitorChannelList)
            {
                item.MeasureStabilityImagePath = Image_Path_Lamp_Stop;
                item.NoLoadImagePath = Image_Path_Lamp_Stop;
                item.OutMeasurmentRangeVoltErrorImagePath = Image_Path_Lamp_Stop;
                item.ExceedMaxWeightImagePath = Image_Path_Lamp_Stop;
                item.TuningErrorImagePath = Image_Path_Lamp_Stop;
            }
            // This fires both when ResetLamp is called on its own and when SetMonitorLamps calls
            // it, so listeners briefly see the all-stop state before the decoded one.
            UpdateLampEvent?.Invoke();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Clearing the callback stops the lamp methods from notifying listeners after
                // disposal.
                UpdateLampEvent = null;
                // With a null list, `?.Count()` gives null and the comparison is false. An empty
                // list is also skipped, so in that case it stays non-null after disposal.
                if (MonitorChannelList?.Count() > 0)
                {
                    foreach (var item in MonitorChannelList)
                    {
                        item.Dispose();
                    }
                    MonitorChannelList?.Clear();
                    MonitorChannelList = null;
                }

                // The flag is set even when the list was skipped, so later calls do nothing.
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // 不要更改此代码。请将清理代码放入“Dispose(bool disposing)”方法中
            Dispose(disposing: true);
        }
    }
}
