/*
 * Turns either a port scan result or a device setting read back from the controller into an
 * IOLinkDeviceBase. Both paths look the device up in the IODD descriptions through DiaReader,
 * using version, vendor ID, device ID and product ID. A hit yields IOLinkDeviceIsKnown and a miss
 * yields IOLinkDeviceIsUnknown. A V1.1 miss is retried as V1.0, and a hit there is tagged with a
 * warning comment. The upload path then copies cycle, inspection level, DI/DO type, data storage,
 * cycle time and process-data addresses onto whichever object it built.
 */
using System;
using System.Linq;

using SolsaVel.Common.Communication;
using SolsaVel.Common.Communication.Protocol.IO_Link;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.DescriptionFile.DdfParameter;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Language;
using SolsaVel.ProjectFile.V0008;
using DataStorage = SolsaVel.ProjectFile.V0008.DataStorage;

namespace SolsaVel.Network.DeviceBase
{
    public static class IOLinkFactory
    {
        /// <summary>
        /// Never returns null. No device or an unsupported revision gives a default device;
        /// otherwise the result is a known or unknown device.
        /// </summary>
        public static IOLinkDeviceBase GetIOLinkDeviceBaseByScanPortInfo(ScanPortInfo scanPortInfo)
        {
            var scanInfo = scanPortInfo.ScanInformation;

            // 确认是否有设备
            var portIndex = scanInfo.PortIndex;

            if( scanPortInfo.ScanStatus.DeviceStatus == ScanDeviceStatus.HasDevice )
            {
                // A RevisionId that is not an IoddVersion value is logged as a two-digit decimal
                // (5 is logged as "05"), and the port falls back to a default device.
                if (! Enum.IsDefined(typeof(IoddVersion), (int)scanInfo.RevisionId))
                {
                    var version = string.Format("{0:00}", Convert.ToInt16(scanInfo.RevisionId) );

                    Log.Write(Level.Error, "Version : " + version + ", that is not supported.");
                    return new IOLinkDeviceIsDefault( portIndex );
                }

                // 取得用 IoDD v1.0 或 v1.1 的版本
                var sptIoddVersion = (IoddVersion)scanInfo.RevisionId.ChangeToEnum<IoddVersion>();

                // ProductId 會有空的, 這個需要特別注意
                var productId = scanInfo.ProductId;
                // An empty scanned product ID is replaced by one taken from the description data
                // for this version, vendor and device. A null ProductId would make Equals throw
                // here.
                if (productId.Equals(string.Empty))
                {
                    productId = DiaReader.GetIoddProductIdIfScanProductIdIsEmpty(sptIoddVersion, scanInfo.VendorId, scanInfo.DeviceId);
                }
                var ioddDevice = new IoddDevice(sptIoddVersion, scanInfo.VendorId, scanInfo.DeviceId, productId);
                // A successful lookup returns at once with the description's device ID, so the
                // V1.0 retry below runs only after a V1.1 miss.
                var returnResult = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.IODD, ioddDevice);
                if (returnResult.Result)
                {
                    return new IOLinkDeviceIsKnown(portIndex, returnResult.ReturnValue, productId);
                }

                // 2019-10-06, 增加 V1.1 的資料
                if (sptIoddVersion == IoddVersion.V11)
                {
                    // Retries the same identity as V1.0. On a hit the device is known, but its
                    // Comment and a warning log entry record the version mismatch.
                    var ioddDevice1 = new IoddDevice(IoddVersion.V10, scanInfo.VendorId, scanInfo.DeviceId, productId);
                    var returnResult1 = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.IODD, ioddDevice1);
                    if (returnResult1.Result)
                    {
                        var iol = new IOLinkDeviceIsKnown(portIndex, returnResult1.ReturnValue, productId)
                        {
                            Comment = Message.IoddVersionSupported,
                        };
                        Log.Write(Level.Warning, iol.DeviceName + "：" + Message.IoddVersionSupported);

                        return iol;
                    }

                    // When neither lookup succeeds, the unknown device keeps the scanned V1.1
                    // version rather than V1.0.
                    return new IOLinkDeviceIsUnknown(portIndex, sptIoddVersion, scanInfo.VendorId, scanInfo.DeviceId, productId);
                }


                return new IOLinkDeviceIsUnknown(portIndex, sptIoddVersion, scanInfo.VendorId, scanInfo.DeviceId, productId);

            }

            // Reached when the scan reports no device.
            return new IOLinkDeviceIsDefault(portIndex);
        }

        // 使用者是有在操作以後將專案檔中的 ProjectClass.IO_Link_DataTable[x] 的內容, 傳回到控制卡內部
        public static IOLinkDeviceBase GetIOLinkDeviceBaseByUploadDeviceSetting(DeviceSetting deviceSetting)
        {
            // Returns null when the operating mode is outside the listed cases, or when a DO-mode
            // setting has an undefined RevisionId, so callers must check for null. Every other
            // path fills in the shared settings after the switch.
            IOLinkDeviceBase ioLinkDeviceBase;

            // 查詢 iolink 裡面的 Operating_Mode
            var mode = deviceSetting.OperatingMode.ChangeToEnum<OperatingMode>();

            // 目前看起來只要大於等於 Standard_IO_mode_DO 而且 相容於 1.0 或者是 1.1 都可以想辦法找到資料
            switch (mode)
            {
                // These modes skip the description lookup. The default device only records the
                // mode, and the remaining settings are still applied after the switch.
                case OperatingMode.Inactive:
                case OperatingMode.IOLink_mode:
                case OperatingMode.Standard_IO_mode_DI:
                    ioLinkDeviceBase = new IOLinkDeviceIsDefault(deviceSetting.PortIndex)
                    {
                        OperatingMode = mode,
                    };
                    break;

                case OperatingMode.Standard_IO_mode_DO:
                    // 確認 RevisionId 屬於哪個版本號
                    if (! Enum.IsDefined(typeof(IoddVersion), (int) deviceSetting.RevisionId))
                    {
                        // Only the revision number is logged, formatted as two digits, before the
                        // method gives up with null.
                        Log.Write(Level.Error, string.Format("{0:00}", Convert.ToInt16(deviceSetting.RevisionId) ));
                        return null;
                    }
                    var sptIoddVersion = (IoddVersion) deviceSetting.RevisionId.ChangeToEnum<IoddVersion>();

                    var ioddDevice = new IoddDevice(sptIoddVersion, (uint) deviceSetting.VendorId, deviceSetting.DeviceId, deviceSetting.ProductId);
                    var deviceIdResult = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.IODD, ioddDevice);
                    // On a hit, the stored condition value is written back into the parameter
                    // matching PD_Index and PD_SubIndex. PD_Index 0 skips this step, and a pair
                    // with no matching parameter is skipped silently.
                    if (deviceIdResult.Result)
                    {
                        ioLinkDeviceBase = new IOLinkDeviceIsKnown(deviceSetting.PortIndex, deviceIdResult.ReturnValue, deviceSetting.ProductId);

                        // 取得 PD 值
                        if (deviceSetting.PD_Index != 0)
                        {
                            if (ioLinkDeviceBase is IOLinkDeviceIsKnown iolink)
                            {
                                if (iolink.AllParameterList.Any())
                                {
                                    var ioddParameter = iolink.AllParameterList.FirstOrDefault(x => x.Index == deviceSetting.PD_Index && x.Subindex == deviceSetting.PD_SubIndex);
                                    if (ioddParameter != null)
                                    {
                                        ioddParameter.FormattedValue = deviceSetting.ConditionValue;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A V1.1 setting gets a second lookup as V1.0, as in the scan path,
                        // including the PD value restore and the warning comment.
                        if (ioddDevice.Version == IoddVersion.V11)
                        {
                            ioddDevice = new IoddDevice(IoddVersion.V10, (uint) deviceSetting.VendorId, deviceSetting.DeviceId, deviceSetting.ProductId);
                            deviceIdResult = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.IODD, ioddDevice);

                            if (deviceIdResult.Result)
                            {
                                ioLinkDeviceBase = new IOLinkDeviceIsKnown(deviceSetting.PortIndex, deviceIdResult.ReturnValue, deviceSetting.ProductId);

                                // 取得 PD 值
                                if (deviceSetting.PD_Index != 0)
                                {
                                    if (ioLinkDeviceBase is IOLinkDeviceIsKnown iolink)
                                    {
                                        if (iolink.AllParameterList.Any())
                                        {
                                            var ioddParameter = iolink.AllParameterList.FirstOrDefault(x => x.Index == deviceSetting.PD_Index && x.Subindex == deviceSetting.PD_SubIndex);
                                            if (ioddParameter != null)
                                            {
                                                ioddParameter.FormattedValue = deviceSetting.ConditionValue;
                                            }
                                        }
                                    }
                                }

                                ioLinkDeviceBase.Comment = Message.IoddVersionSupported;
                                Log.Write(Level.Warning, ioLinkDeviceBase.DeviceName + "：" + Message.IoddVersionSupported);
                            }
                            else
                            {
                                // Both lookups failed, so the unknown device keeps the V1.1
                                // version from the setting.
                                ioLinkDeviceBase = new IOLinkDeviceIsUnknown(deviceSetting.PortIndex, sptIoddVersion, (uint)deviceSetting.VendorId, deviceSetting.DeviceId, deviceSetting.ProductId);
                            }
                        }
                        else
                        {
                            ioLinkDeviceBase = new IOLinkDeviceIsUnknown(deviceSetting.PortIndex, sptIoddVersion, (uint)deviceSetting.VendorId, deviceSetting.DeviceId, deviceSetting.ProductId);
                        }
                    }
                    break;

                default:
                    return null;
            }

            // The shared settings are applied to whichever device the switch produced, default
            // devices included.
            ioLinkDeviceBase.PortCycle = deviceSetting.PortCycle.ChangeToEnum<PortCycle>();
            ioLinkDeviceBase.InspectionLevel = deviceSetting.InspectionLevel.ChangeToEnum<InspectionLevel>();
            ioLinkDeviceBase.DIDOType = deviceSetting.DiDoType.ChangeToEnum<DIDOType>();

            // The data storage flags map as follows. Active, download and upload all 1 gives
            // Automatic. Active and download 1 with upload 0 gives WrittenDuringStartup. Anything
            // else, such as active 1 with download 0, gives None.
            if (deviceSetting.DataStorageActiveState == 1 && deviceSetting.DataStorageDownloadEnable == 1 && deviceSetting.DataStorageUploadEnable == 1)
            {
                // automatic
                ioLinkDeviceBase.DataStorage = DataStorage.Automatic;
            }
            else if (deviceSetting.DataStorageActiveState == 1 && deviceSetting.DataStorageDownloadEnable == 1 && deviceSetting.DataStorageUploadEnable == 0)
            {
                // written_during_startup
                ioLinkDeviceBase.DataStorage = DataStorage.WrittenDuringStartup;
            }
            else
            {
                ioLinkDeviceBase.DataStorage = DataStorage.None;
            }

            // CycleTime is stored unchanged, with no unit conversion.
            ioLinkDeviceBase.CycleTimeUs = deviceSetting.CycleTime;

            // Only devices that expose process data get the input and output byte positions and
            // lengths, with each length cast to ushort.
            if (ioLinkDeviceBase is IIOLinkDeviceProcessData ioLinkDeviceProcessData)
            {
                ioLinkDeviceProcessData.Input.AddressByteFromInitial.StartValue = deviceSetting.PDConfigInput.Position;
                ioLinkDeviceProcessData.Input.AddressByteFromInitial.Length = (ushort) deviceSetting.PDConfigInput.Length;
                ioLinkDeviceProcessData.Output.AddressByteFromInitial.StartValue = deviceSetting.PDConfigOutput.Position;
                ioLinkDeviceProcessData.Output.AddressByteFromInitial.Length = (ushort) deviceSetting.PDConfigOutput.Length;
            }

            return ioLinkDeviceBase;
        }
    }
}
