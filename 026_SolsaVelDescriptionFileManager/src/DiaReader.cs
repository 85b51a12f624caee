/*
 * Acts as the static front end that ties the DDF, EDS, IODD and ESI repositories to one shared Dia
 * device id kept by DiaDbOperator. Lookups translate a format-specific id to or from a Dia id and
 * then delegate to the matching reader; several try DDF, then EDS, then IODD when the format is
 * not given. Imports copy a description file and its companion files into a default (locked) or
 * user folder, register the format row, link it to any DDF that refers to it, and add a Dia row;
 * persisting is left to SaveDb and refreshing caches to ReloadDb. EDS and ESI info caches are
 * cleared by ReloadDb, and ResetAll wipes every repository, every user folder and the Dia table.
 */
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DescriptionFile.GarriRa;
using SolsaVel.Common.Interface.DescriptionFile.EDS;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Interface.ProductList;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Utility.Properties;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.DescriptionFile.Parser.EDS;
using SolsaVel.DescriptionFile.Parser.IODD;
using SolsaVel.DescriptionFile.RepositoryOperator;
using SolsaVel.DescriptionFile.Structure.ObledexECAT;
using SolsaVel.DescriptionFile.Xml.ESI;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Diagnostics;

namespace SolsaVel.DescriptionFile.Manager
{
    /// <summary>
    /// All members are static and the only field is the attached folder name, so every state change
    /// goes through the repository operators and readers called here; the order of import, SaveDb
    /// and ReloadDb calls decides what later lookups see.
    /// </summary>
    public static class DiaReader
    {
        #region Share

        /// <summary>
        /// Maps a format-specific repository id to its Dia id for the given file type; other
        /// methods in this class compare the result with -1 to detect a missing mapping.
        /// </summary>
        public static int GetDiaDeviceIdByDeviceId(FileTypeCode fileTypeCode, int deviceId)
        {
            return DiaDbOperator.GetDiaDeviceIdByDeviceId(fileTypeCode, deviceId);
        }

        /// <summary>
        /// 對應 Description File(.ddf/.eds/.iodd...) 基本資訊 Class 與 Dia Device Id
        /// </summary>
        public static MyResult<int> GetDiaDeviceIdByIDevice(FileTypeCode fileTypeCode, Common.Interface.DescriptionFile.IDevice device)
        {
            // Every reachable case either returns early or overwrites this with the mapped id, and
            // the mapped id is wrapped as OK even when the mapping itself yields -1, so callers
            // that need a hit must check the value.
            var result = -1;

            // Each case casts the interface to the concrete device class of that format, resolves
            // the format's own repository id from its identifying fields, then maps that id to a
            // Dia id; a failed cast or a failed lookup returns Failure carrying the underlying
            // message. FileTypeCode.DESC and any unlisted code throw NotImplementedException.
            switch (fileTypeCode)
            {
                case FileTypeCode.IODD:
                    var ioddDevice = device as Common.Interface.DescriptionFile.IoddDevice;
                    if (null == ioddDevice)
                    {
                        return MyResult<int>.Failure("IDevice cannot transfer to IIoddDevice.");
                    }
                    else
                    {
                        // An IODD device is identified by version, vendor id, device id and
                        // product id taken together.
                        var ioddDeviceIdResult = IoddReader.GetIoddDeviceIdByIoddUnique(ioddDevice.Version, ioddDevice.VendorId, ioddDevice.DeviceId, ioddDevice.ProductId);
                        if (!ioddDeviceIdResult.Result)
                        {
                            return MyResult<int>.Failure(ioddDeviceIdResult.ErrorMessage);
                        }

                        var ioddDeviceId = ioddDeviceIdResult.ReturnValue;

                        result = GetDiaDeviceIdByDeviceId(fileTypeCode, ioddDeviceId);
                    }

                    break;

                case FileTypeCode.EDS:
                    var edsDevice = device as EdsDevice;
                    if (null == edsDevice)
                    {
                        return MyResult<int>.Failure("IDevice cannot transfer to IEdsDevice.");
                    }
                    else
                    {
                        var edsDeviceIdResult = EdsReader.GetEdsDeviceIdByEdsDevice(edsDevice);
                        if (!edsDeviceIdResult.Result)
                        {
                            return MyResult<int>.Failure(edsDeviceIdResult.ErrorMessage);
                        }

                        var edsDeviceId = edsDeviceIdResult.ReturnValue;

                        result = GetDiaDeviceIdByDeviceId(fileTypeCode, edsDeviceId);
                    }

                    break;

                case FileTypeCode.DDF:
                    var ddfDevice = device as DdfDevice;
                    if (null == ddfDevice)
                    {
                        return MyResult<int>.Failure("IDevice cannot transfer to IDdfDevice.");
                    }
                    else
                    {
                        // A DDF device is looked up by its ProdClass and ProdCode pair.
                        var ddfDeviceIdResult = DdfReader.GetDdfDeviceIdByDdfUnique(ddfDevice.ProdClass, ddfDevice.ProdCode);
                        if (!ddfDeviceIdResult.Result)
                        {
                            return MyResult<int>.Failure(ddfDeviceIdResult.ErrorMessage);
                        }

                        var ddfDeviceId = ddfDeviceIdResult.ReturnValue;

                        result = GetDiaDeviceIdByDeviceId(fileTypeCode, ddfDeviceId);
                    }

                    break;

                case FileTypeCode.ESI:
                    // GetSubDeviceInformationByEsiDevice feeds this branch with probe devices that
                    // carry only a vendor id, product code and revision number.
                    var esiDevice = device as Structure.ESI.EsiDevice;
                    if (null == esiDevice)
                    {
                        return MyResult<int>.Failure("IDevice cannot transfer to IEdsDevice.");
                    }
                    else
                    {
                        var edsDeviceIdResult = EsiReader.GetEsiDeviceIdByEsiDevice(esiDevice);
                        if (!edsDeviceIdResult.Result)
                        {
                            return MyResult<int>.Failure(edsDeviceIdResult.ErrorMessage);
                        }

                        var edsDeviceId = edsDeviceIdResult.ReturnValue;

                        result = GetDiaDeviceIdByDeviceId(fileTypeCode, edsDeviceId);
                    }
                    break;

                case FileTypeCode.DESC:
                default:
                    throw new NotImplementedException();
            }

            return MyResult<int>.OK(result);
        }

        /// <summary>
        /// Returns whatever Dia ids DiaDbOperator lists for the file type; no filtering happens
        /// here.
        /// </summary>
        public static List<int> GetDiaDeviceIdListByFileTypeCode(FileTypeCode fileTypeCode)
        {
            return DiaDbOperator.GetDiaDeviceIdListByFileTypeCode(fileTypeCode);
        }

        public static string GetDdfDeviceName(int diaDeviceId)
        {
            var result = string.Empty;
            var ddfDeviceId = -1;
            // Both the success flag and an id other than -1 are required before DdfReader is asked
            // for the name; otherwise the empty string is returned.
            if (GetDdfDeviceId(diaDeviceId, out ddfDeviceId) && ddfDeviceId != -1)
            {
                result = DdfReader.GetDeviceName(ddfDeviceId);
            }

            return result;
        }
        /// <summary>
        /// 取得裝置說明
        /// </summary>
        /// <param name="deviceName">iodd 檔有作用，其他檔目前沒有</param>
        public static string GetDeviceDescription(int diaDeviceId, string deviceName)
        {
            var result = string.Empty;
            var ddfDeviceId = -1;
            var edsDeviceId = -1;
            // Formats are tried in the fixed order DDF, EDS, IODD and the first Dia mapping that
            // exists wins, so a Dia id tied to both a DDF and an EDS yields the DDF description.
            // deviceName only reaches the IODD branch; with no mapping at all the result stays
            // empty.
            if (GetDdfDeviceId(diaDeviceId, out ddfDeviceId))
            {
                result = DdfReader.GetDeviceDescription(ddfDeviceId);
            }
            else if (GetEdsDeviceId(diaDeviceId, out edsDeviceId))
            {
                result = EdsReader.GetDeviceDescription(edsDeviceId);
            }
            else
            {
                var iodddeviceIdResult = GetIoddDeviceIdByDiaDeviceId(diaDeviceId);
                if (iodddeviceIdResult.Result)
                {
                    var ioddDeviceId = iodddeviceIdResult.ReturnValue;
                    result = IoddReader.GetDeviceDescription(ioddDeviceId,deviceName);
                }
            }
            return result;
        }

        public static Image GetProductListIcon(int diaDeviceId, string deviceName)
        {
            Image result = null;
            var ddfDeviceId = -1;
            var edsDeviceId = -1;
            // Same DDF, EDS, IODD fallback as GetDeviceDescription, with the DDF icon read from
            // the ProdNetIcon folder; deviceName is not used and null is returned when no format
            // matches.
            if (GetDdfDeviceId(diaDeviceId, out ddfDeviceId) && ddfDeviceId != -1)
            {
                result = DdfReader.GetProductIcon(ddfDeviceId, "ProdNetIcon");
                return result;
            }
            if (GetEdsDeviceId(diaDeviceId, out edsDeviceId) && edsDeviceId != -1)
            {
                result = EdsReader.GetProductIcon(edsDeviceId);
                return result;
            }
            var iodddeviceIdResult = GetIoddDeviceIdByDiaDeviceId(diaDeviceId);
            if (iodddeviceIdResult.Result)
            {
                var ioddDeviceId = iodddeviceIdResult.ReturnValue;
                result = IoddReader.GetProductListIcon(ioddDeviceId);
                return result;
            }

            return result;
        }

        public static Image GetSimulateIcon(int diaDeviceId, string deviceName)
        {
            // Starts from the Unknown resource image, so a Dia id with no DDF, EDS or IODD mapping
            // still yields an image, unlike GetProductListIcon which returns null.
            Image result = Resources.Unknown;

            var ddfDeviceId = -1;
            var edsDeviceId = -1;
            if (GetDdfDeviceId(diaDeviceId, out ddfDeviceId) && ddfDeviceId != -1)
            {
                // The simulate view reads the DDF ProdSimIcon folder, while the EDS branch returns
                // the same product icon as the product list; only the IODD branch passes
                // deviceName on.
                result = DdfReader.GetProductIcon(ddfDeviceId, "ProdSimIcon");
                return result;
            }
            if (GetEdsDeviceId(diaDeviceId, out edsDeviceId) && edsDeviceId != -1)
            {
                result = EdsReader.GetProductIcon(edsDeviceId);
                return result;
            }
            var iodddeviceIdResult = GetIoddDeviceIdByDiaDeviceId(diaDeviceId);
            if (iodddeviceIdResult.Result)
            {
                var ioddDeviceId = iodddeviceIdResult.ReturnValue;
                result = IoddReader.GetProductIcon(ioddDeviceId,deviceName);
                return result;
            }

            return result;
        }

        public static List<UninstallInfoBase> GetUninstallInfoList(FileTypeCode fileTypeCode)
        {
            // Builds one uninstall entry per Dia-to-format pair of the requested type;
            // FileTypeCode.DESC and any other code leave the list empty.
            var result = new List<UninstallInfoBase>();
            switch (fileTypeCode)
            {
                case FileTypeCode.DDF:
                    // Several Dia rows can point to one DDF id; the HashSet keeps only the first
                    // Dia id met for each DDF. Example: pairs (10,3), (11,3), (12,4) produce
                    // entries for Dia 10 and Dia 12 only.
                    var ddfDeviceIdList = DiaDbOperator.GetDiaDeviceIdWithDdfDeviceIdList();
                    var existedDdfDeviceId = new HashSet<int>();
                    foreach (var tuple in ddfDeviceIdList)
                    {
                        var diaDeviceId = tuple.Item1;
                        var ddfDeviceId = tuple.Item2;

                        if (!existedDdfDeviceId.Add(ddfDeviceId))
                        {
                            continue;
                        }

                        var ddfUninstallInfo = new DdfUninstallInfo()
                        {
                            DiaDeviceId = diaDeviceId
                        };

                        Common.Interface.DescriptionFile.IDevice ddfDevice;
                        string prodName, prodSeries, version, fileName;
                        Image prodImage;
                        bool isLock;
                        // All DDF details arrive through out parameters in one repository call;
                        // the device is then narrowed to IDdfDevice and the image to Bitmap with
                        // as, which leaves null when the runtime type differs.
                        DdfDbOperator.GetUnInstallInformation(ddfDeviceId, out ddfDevice, out prodName, out prodSeries, out version, out prodImage, out isLock, out fileName);

                        ddfUninstallInfo.DdfDevice = ddfDevice as IDdfDevice;
                        ddfUninstallInfo.ProdName = prodName;
                        ddfUninstallInfo.ProdSeries = prodSeries;
                        ddfUninstallInfo.Version = version;
                        ddfUninstallInfo.ProdImage = prodImage as Bitmap;
                        ddfUninstallInfo.IsLock = isLock;
                        ddfUninstallInfo.FileName = fileName;

                        result.Add(ddfUninstallInfo);
                    }

                    break;

                case FileTypeCode.EDS:
                    // EDS pairs are not deduplicated, so an EDS id linked from several Dia rows
                    // yields one entry per row.
                    var edsDeviceIdList = DiaDbOperator.GetDiaDeviceIdWithEdsDeviceIdList();
                    foreach (var tuple in edsDeviceIdList)
                    {
                        var diaDeviceId = tuple.Item1;
                        var edsDeviceId = tuple.Item2;

                        var edsUninstallInfo = new EdsUninstallInfo()
                        {
                            DiaDeviceId = diaDeviceId
                        };

                        string prodName, prodSeries, vendorName, fileName;
                        Image prodImage;
                        bool isLock;
                        IEdsDevice edsDevice;
                        EdsDbOperator.GetEdsUnInstallInformation(edsDeviceId, out prodName, out prodSeries, out vendorName, out edsDevice, out prodImage, out isLock, out fileName);

                        edsUninstallInfo.EdsDevice = edsDevice;
                        edsUninstallInfo.ProdName = prodName;
                        edsUninstallInfo.ProdSeries = prodSeries;
                        edsUninstallInfo.VendorName = vendorName;
                        edsUninstallInfo.ProdImage = prodImage as Bitmap;
                        edsUninstallInfo.IsLock = isLock;
                        edsUninstallInfo.FileName = fileName;

                        result.Add(edsUninstallInfo);
                    }

                    break;
                case FileTypeCode.ESI:
                    var esiDeviceIdList = DiaDbOperator.GetDiaDeviceIdWithEsiDeviceIdList();
                    foreach (var tuple in esiDeviceIdList)
                    {
                        var diaDeviceId = tuple.Item1;
                        var esiDeviceId = tuple.Item2;

                        // The ESI repository returns a nested tuple whose last three members sit
                        // in an inner tuple; the deconstruction mirrors that return type and each
                        // value is then copied onto the entry.
                        var esiUninstallInfo = new EsiUninstallInfo()
                        {
                            DiaDeviceId = diaDeviceId
                        };
                        (
                            string fileName,
                            string vendorName,
                            Bitmap vendorImage,
                            string prodSeries,
                            Bitmap seriesImage,
                            string prodName,
                            Bitmap prodImage,
                            (Common.Interface.DescriptionFile.ESI.IEsiDevice esiDevice,
                            string prodDesc,
                            DescriptionFileStatus isLock)
                        ) = EsiDbOperator.GetUnInstallInfo(esiDeviceId);

                        esiUninstallInfo.FileName = fileName;

                        esiUninstallInfo.VendorName = vendorName;
                        esiUninstallInfo.VendorImage = vendorImage;

                        esiUninstallInfo.ProdSeries = prodSeries;
                        esiUninstallInfo.SeriesImage = seriesImage;

                        esiUninstallInfo.ProdName = prodName;
                        esiUninstallInfo.ProdImage = prodImage;

                        esiUninstallInfo.Basic = esiDevice;
                        esiUninstallInfo.ProdDesc = prodDesc;

                        // IsLock is true for both Locked and Default and false for every other
                        // status.
                        esiUninstallInfo.IsLock = isLock.Equals(DescriptionFileStatus.Locked) ||
                                                    isLock.Equals(DescriptionFileStatus.Default);

                        result.Add(esiUninstallInfo);
                    }



                    break;
                case FileTypeCode.IODD:
                    var ioddDeviceIdList = DiaDbOperator.GetDiaDeviceIdWithIoddDeviceIdList();
                    foreach (var tuple in ioddDeviceIdList)
                    {
                        var diaDeviceId = tuple.Item1;
                        var ioddDeviceId = tuple.Item2;

                        // The Dia id is set after the repository call; the IODD device is rebuilt
                        // from the stored version text and the stored int ids.
                        var ioddUninstallInfo = new IoddUninstallInfo();
                        (
                            string fileName,
                            int vendorId,
                            int deviceId,
                            string ioddVersion,
                            string prodSeries,
                            string prodName,
                            List<(Image productIcon, string productText)> productIdList,
                            (Image vendorLogo,
                            bool isLock)
                        ) = IoddDbOperator.GetUninstallInfo(ioddDeviceId);

                        ioddUninstallInfo.DiaDeviceId = diaDeviceId;
                        ioddUninstallInfo.FileName = fileName;

                        // GetEnumValueFromPrimaryKeyword turns the stored version text back into
                        // the IoddVersion enum, and the uint casts reinterpret the stored int
                        // vendor and device ids.
                        var ioddDevice = new Common.Interface.DescriptionFile.IoddDevice(ioddVersion.GetEnumValueFromPrimaryKeyword<IoddVersion>(), (uint)vendorId, (uint)deviceId);
                        ioddUninstallInfo.IoddDevice = ioddDevice;

                        ioddUninstallInfo.ProdSeries = prodSeries;
                        ioddUninstallInfo.ProdName = prodName;

                        ioddUninstallInfo.ProductIdList = productIdList;
                        // The logo is wrapped in a new Bitmap only when present; a null logo
                        // leaves VendorImage unset.
                        if (vendorLogo != null)
                        {
                            ioddUninstallInfo.VendorImage = new Bitmap(vendorLogo);
                        }

                        ioddUninstallInfo.IsLock = isLock;
                        result.Add(ioddUninstallInfo);
                    }

                    break;
            }

            return result;
        }

        #endregion Share

        /// <summary>
        /// 根據 (vendCode/prodType/prodCode) 找出 DDF 的 Dia DeviceId
        /// </summary>
        public static MyResult<int> GetDiaDeviceIdWithDdfByEdsUnique(uint vendCode, uint prodCode, uint prodType)
        {
            // DdfReader finds the DDF that declares this EDS identity; its failure result is
            // returned as is, while a -1 Dia mapping becomes a Failure naming all three codes.
            var ddfDeviceIdTemp = DdfReader.GetDeviceIdWithDdfByEdsUnique(vendCode, prodCode, prodType);
            if (!ddfDeviceIdTemp.Result)
            {
                return ddfDeviceIdTemp;
            }

            var diaDeviceIdTemp = GetDiaDeviceIdByDeviceId(FileTypeCode.DDF, ddfDeviceIdTemp.ReturnValue);
            if (-1 == diaDeviceIdTemp)
            {
                return MyResult<int>.Failure($"Cannot found DDF by EDS unique : {vendCode}/{prodCode}/{prodType}(VendCode/ProdCode/ProdType)");
            }
            else
            {
                return MyResult<int>.OK(diaDeviceIdTemp);
            }
        }

        public static DateTime GetLastWriteTime()
        {
            return DiaDbOperator.GetLastWriteTime();
        }

        public static bool HasDdf(int diaDeviceId)
        {
            // Only the success flag of the Dia-to-DDF lookup matters; the out value is discarded.
            var deviceId = 0;
            return DiaDbOperator.GetDdfDeviceId(diaDeviceId, out deviceId);
        }

        /// <summary>
        /// 是否為特殊狀態的未知DDF
        /// </summary>
        public static bool IsDdfUnknownDevice(int diaDeviceId)
        {
            var deviceId = 0;
            // The lookup's success flag is ignored and the out value is passed on as is, so a Dia
            // id without a DDF row is judged by whatever id DiaDbOperator wrote.
            GetDdfDeviceId(diaDeviceId, out deviceId);
            return DdfReader.IsUnknownDevice(deviceId);
        }

        /// <summary>
        /// 從DDF檔中直接判斷是否支援IOLink
        /// </summary>
        public static bool IsSupportIOLinkFromFile(string machineCode)
        {
            // The machine code is looked up inside the fixed "AS" series, and only the first DDF
            // info entry read from that file is examined.
            var deviceId = DdfReader.GetDdfDeviceIdByMachineCode(machineCode, "AS");
            if (!deviceId.Result)
            {
                return false;
            }

            var ddfInfoListTemporary = DdfReader.GetDdfInfoList(DdfReader.GetDdfFilePath(deviceId.ReturnValue), true);
            if (!ddfInfoListTemporary.Result)
            {
                return false;
            }

            var ddfInfoList = ddfInfoListTemporary.ReturnValue;
            if (ddfInfoList.Any())
            {
                // IO-Link support is read from the StandAlone entry of the first info's PLC mode
                // list; no such mode means false.
                var standAloneMode = ddfInfoList.FirstOrDefault()
                                            .UserDefine.PLC.ModeList
                                            .FirstOrDefault(x => x.ModuleMode == ModuleMode.StandAlone);

                if (standAloneMode == null)
                {
                    return false;
                }

                return standAloneMode.ProtocolTypeList.Any(x => x == ProtocolType.IO_Link);
            }

            return false;
        }

        public static bool NeedRack(int diaDeviceId)
        {
            // Holds the DDF id obtained from the Dia id, not a Dia id.
            var diaDeviceResult = -1;
            if (!GetDdfDeviceId(diaDeviceId, out diaDeviceResult))
            {
                return false;
            }

            var ddfInfoList = GetDdfInfosFromFile(diaDeviceResult);

            // Starts true and is ANDed with each entry's check, so the result is true only when
            // every DDF info entry has the Adapter series, and an empty list keeps it true.
            // Example: Adapter, Adapter gives true; Adapter plus any other series gives false.
            var isAllAdapterType = true;
            foreach (var ddfInfo in ddfInfoList)
            {
                if (ddfInfo.Product.ProductInformation.ProdSeries == RoughProductSeries.Adapter)
                {
                    isAllAdapterType &= true;
                }
                else
                {
                    isAllAdapterType &= false;
                }
            }

            return isAllAdapterType;
        }

        /// <summary>
        /// Shortcut from a DDF id to its Dia id; several methods below reuse it.
        /// </summary>
        public static int GetDiaDeviceId(int ddfDeviceId)
        {
            return DiaDbOperator.GetDiaDeviceIdByDeviceId(FileTypeCode.DDF, ddfDeviceId);
        }

        /// <summary>
        /// 透過CPU料號取得 DiaDeviceId
        /// </summary>
        public static int GetDiaDeviceIdByCpuModuleNo(string cpuModuleNo)
        {
            // -1 from DdfReader means no CPU with this module number, so the Dia lookup is skipped
            // and -1 returned.
            var result = -1;
            var ddfDeviceId = DdfReader.GetDeviceIdByCpuModuleNo(cpuModuleNo);
            if (-1 != ddfDeviceId)
            {
                result = DiaDbOperator.GetDiaDeviceIdByDeviceId(FileTypeCode.DDF, ddfDeviceId);
            }

            return result;
        }

        /// <summary>
        /// 取的特定擴充模組的Dia Device Id
        /// </summary>
        public static bool GetDiaDeviceIdByFunctionCardSlotType(FunctionCardSlotType functionCard, out int diaDeviceId)
        {
            diaDeviceId = -1;

            // The enum's primary keyword text is what DdfReader matches; true is returned as soon
            // as a DDF id is found, even if the Dia mapping then yields -1.
            var ddfDeviceId = DdfReader.GetFunctionCardDeviceId(functionCard.GetPrimaryKeyword());
            if (ddfDeviceId == -1)
            {
                return false;
            }

            diaDeviceId = GetDiaDeviceId(ddfDeviceId);
            return true;
        }

        /// <summary>
        /// 以群組為基準的MachineCode，取得對應的Dia
        /// </summary>
        /// <param name="machineCode">機種代號</param>
        /// <param name="series">群組</param>
        public static int GetDiaDeviceIdByMachineCode(string machineCode, string series)
        {
            var result = -1;
            // Any failure in the DDF lookup returns -1 without touching the Dia table.
            var ddfDeviceIdResult = DdfReader.GetDdfDeviceIdByMachineCode(machineCode, series);
            if (!ddfDeviceIdResult.Result)
            {
                return result;
            }

            var ddfDeviceId = ddfDeviceIdResult.ReturnValue;
            result = DiaDbOperator.GetDiaDeviceIdByDeviceId(FileTypeCode.DDF, ddfDeviceId);
            return result;
        }

        /// <summary>
        /// 對應支援電源功能模組的Dia Device id
        /// </summary>
        /// <param name="machineCode">機種代號</param>
        /// <param name="series">群組</param>
        /// <returns>回傳電源模組的Dia device id，-1為無此資料</returns>
        public static int GetDiaDeviceIdByMachineCodePwr(string machineCode, string series)
        {
            // Same flow as GetDiaDeviceIdByMachineCode but through the power-module lookup, which
            // signals absence with -1 instead of a result object.
            var result = -1;
            var ddfDeviceId = DdfReader.GetDeviceIdByMachineCodePwr(machineCode, series);
            if (-1 != ddfDeviceId)
            {
                result = DiaDbOperator.GetDiaDeviceIdByDeviceId(FileTypeCode.DDF, ddfDeviceId);
            }

            return result;
        }

        public static MyResult<int> GetDiaDeviceIdByProdCode(string prodCode)
        {
            // A failed product-code lookup is returned unchanged; on success the Dia id is wrapped
            // without a -1 check, so Result can be true with ReturnValue -1.
            var deviceId = DdfReader.GetDeviceIdByProdCode(prodCode);
            if (!deviceId.Result)
            {
                return deviceId;
            }

            var diaDeviceId = GetDiaDeviceIdByDeviceId(FileTypeCode.DDF, deviceId.ReturnValue);
            return new MyResult<int>() { Result = true, ReturnValue = diaDeviceId };
        }

        public static int GetDiaDeviceIdByProdName(string prodName)
        {
            // The DDF id found by product name goes straight into the Dia mapping with no check
            // for a missing DDF.
            var deviceId = DdfReader.GetDdfDeviceId(prodName);
            return DiaDbOperator.GetDiaDeviceIdByDeviceId(FileTypeCode.DDF, deviceId);
        }

        /// <summary>
        /// 取得 Device Id
        /// </summary>
        /// <param name="diaDeviceId">運算後的目錄配置Id</param>
        /// <param name="ddfDeviceId">DDF供應商設備Id</param>
        public static bool GetDdfDeviceId(int diaDeviceId, out int ddfDeviceId)
        {
            // The -1 is overwritten by the out assignment inside DiaDbOperator, which C# requires
            // on every return path; the boolean result is what signals success.
            ddfDeviceId = -1;

            return DiaDbOperator.GetDdfDeviceId(diaDeviceId, out ddfDeviceId);
        }

        /// <summary>
        /// 取得 Description File 所有的檔案
        /// </summary>
        /// <param name="diaDeviceId">所使用運算後的目錄配置Id</param>
        /// <param name="cpuFirst">需要 List 進行排序嗎</param>
        public static IEnumerable<IDdfInfo> GetDdfInfos(int diaDeviceId, bool cpuFirst = true)
        {
            // An empty list, not null, is returned when the Dia id has no DDF row; the file-based
            // path it delegates to can still return null.
            var ddfInfos = new List<IDdfInfo>();

            var deviceId = -1;
            if (!GetDdfDeviceId(diaDeviceId, out deviceId))
            {
                return ddfInfos;
            }

            return GetDdfInfosFromFile(deviceId, cpuFirst);
        }

        /// <summary>
        /// 取得 Description File 所有的檔案
        /// </summary>
        /// <param name="filePath">檔案位置</param>
        /// <param name="cpuFirst">需要 List 進行排序嗎</param>
        public static IEnumerable<IDdfInfo> GetDdfInfos(string filePath, bool cpuFirst = true)
        {
            // A missing file or a parse failure returns null rather than an empty sequence.
            if (!File.Exists(filePath))
            {
                return null;
            }

            var temp = DdfReader.GetDdfInfoList(filePath, cpuFirst);
            if (!temp.Result)
            {
                return null;
            }

            return temp.ReturnValue;
        }

        /// <summary>
        /// 取得 Description File 所有的檔案
        /// </summary>
        /// <param name="ddfDeviceId">該Description File 存放於 Repository 的 Id</param>
        /// <param name="cpuFirst">需要 List 進行排序嗎</param>
        public static IEnumerable<IDdfInfo> GetDdfInfosFromFile(int ddfDeviceId, bool cpuFirst = true)
        {
            // Resolves the DDF id to its file path and parses the file again on every call;
            // nothing is cached here.
            return GetDdfInfos(DdfReader.GetDdfFilePath(ddfDeviceId), cpuFirst);
        }

        public static IEnumerable<IDeviceViewProductInfo> GetDeviceViewProductListByCpuProductCode(ProtocolType protocolType, string prodCode)
        {
            // Only ProtocolType.Unknown reads the DDF product list; EtherCAT throws
            // NotImplementedException and any other protocol returns an empty list.
            var result = new List<IDeviceViewProductInfo>();

            switch (protocolType)
            {
                case ProtocolType.Unknown:
                    foreach (var info in DdfReader.GetProductListByCpuProdCode(prodCode))
                    {
                        // Each product info arrives carrying a DDF id in DeviceId; it is
                        // overwritten in place with the Dia id, so the same object afterwards
                        // holds a Dia id.
                        var diaDeviceId = GetDiaDeviceIdByDeviceId(FileTypeCode.DDF, info.DeviceId);
                        info.DeviceId = diaDeviceId;
                        result.Add(info);
                    }

                    break;

                case ProtocolType.EtherCAT:
                    throw new NotImplementedException();
            }

            return result;
        }

        public static IEnumerable<IDeviceViewProductInfo> GetDeviceViewProductListByDetailModuleType(string prodCode, DetailModuleType detailModuleType)
        {
            var result = new List<IDeviceViewProductInfo>();

            // Same in-place rewrite of DeviceId from DDF id to Dia id as the CPU product listing.
            foreach (var info in DdfReader.GetProductListByDetailModuleType(prodCode, detailModuleType))
            {
                var diaDeviceId = GetDiaDeviceIdByDeviceId(FileTypeCode.DDF, info.DeviceId);
                info.DeviceId = diaDeviceId;
                result.Add(info);
            }

            return result;
        }

        public static RoughProductSeries GetDeviceType(int diaDeviceId)
        {
            int ddfDeviceId;
            // The success flag is ignored; DdfReader receives whatever id the lookup wrote.
            DiaDbOperator.GetDdfDeviceId(diaDeviceId, out ddfDeviceId);
            return DdfReader.GetDeviceType(ddfDeviceId);
        }

        public static Define.Enum.DeviceType GetDeviceType(string cpuCode)
        {
            return DdfReader.GetDeviceType(cpuCode);
        }

        public static DetailModuleType GetDetailModuleTypeByDiaDeviceId(int diaDeviceId, bool isCpuFirst)
        {
            int ddfDeviceId = -1;
            // The lookup's success is not checked before the DDF id is used.
            GetDdfDeviceId(diaDeviceId, out ddfDeviceId);
            return DdfReader.GetDetailModuleTypeByDdfDeviceId(ddfDeviceId, isCpuFirst);
        }

        public static string GetProductCodeByDiaDeviceId(int diaDeviceId)
        {
            int ddfDeviceId = -1;
            // As above, the DDF id is used whether or not the Dia id had a DDF row.
            GetDdfDeviceId(diaDeviceId, out ddfDeviceId);
            return DdfReader.GetProductCodeByDdfDeviceId(ddfDeviceId);
        }

        /// <summary>
        /// 從DDF檔案內取得 IInstallRestrictions
        /// </summary>
        public static IEnumerable<Common.Interface.DescriptionFile.IInstallRestrictions> GetInstallRestrictionsFromFile(int diaDeviceId)
        {
            // Starts as an empty list so a Dia id without a DDF returns no restrictions instead of
            // null.
            IEnumerable<Common.Interface.DescriptionFile.IInstallRestrictions> installRestrictionList = new List<Common.Interface.DescriptionFile.IInstallRestrictions>();
            int ddfDeviceId = -1;
            if (GetDdfDeviceId(diaDeviceId, out ddfDeviceId))
                installRestrictionList = DdfReader.GetInstallRestrictions(DdfReader.GetDdfFilePath(ddfDeviceId));
            return installRestrictionList;
        }

        public static uint GetIOLinkSensorCountFromFile(string machineCode)
        {
            uint result = 0;

            // Follows the same lookup path as IsSupportIOLinkFromFile; the sensor count is the
            // number of physical ports of the StandAlone mode, and every miss yields 0.
            var deviceId = DdfReader.GetDdfDeviceIdByMachineCode(machineCode, "AS");
            if (!deviceId.Result)
            {
                return result;
            }

            var ddfInfoListTemporary = DdfReader.GetDdfInfoList(DdfReader.GetDdfFilePath(deviceId.ReturnValue), true);
            if (!ddfInfoListTemporary.Result)
            {
                return result;
            }

            var ddfInfoList = ddfInfoListTemporary.ReturnValue;
            if (ddfInfoList.Any())
            {
                var standAloneMode = ddfInfoList.FirstOrDefault()
                                            .UserDefine.PLC.ModeList
                                            .FirstOrDefault(x => x.ModuleMode == ModuleMode.StandAlone);

                if (standAloneMode == null)
                {
                    return result;
                }

                // Count() enumerates PhysicalPortList and the int result is cast to uint.
                return (uint)standAloneMode.PhysicalPortList.Count();
            }

            return result;
        }

        public static bool GetDefaultSupportRackId(int diaDeviceId, out int rackDiaDeviceId)
        {
            rackDiaDeviceId = -1;

            int ddfDeviceIdResult = -1;
            if (!GetDdfDeviceId(diaDeviceId, out ddfDeviceIdResult))
            {
                return false;
            }

            // Only the first DDF info entry is consulted, and the first backplane flagged
            // IsDefaultBackplane is taken.
            var ddfInfoList = GetDdfInfosFromFile(ddfDeviceIdResult);
            if (!ddfInfoList.Any())
            {
                return false;
            }

            var defaultSupportBackplane = ddfInfoList.FirstOrDefault()
                                                     .UserDefine.PLC.SupportBackplaneList
                                                     .FirstOrDefault(x => x.IsDefaultBackplane);
            if (defaultSupportBackplane == null)
            {
                return false;
            }

            // The module id text is prefixed with "0x" to form a product code string; ModuleID
            // "1A2B" becomes the key "0x1A2B". If that lookup fails the method still returns true
            // with rackDiaDeviceId left at -1.
            var modulateIdResult = DdfReader.GetDeviceIdByProdCode("0x" + defaultSupportBackplane.ModuleID);
            if (modulateIdResult.Result)
            {
                rackDiaDeviceId = GetDiaDeviceId(modulateIdResult.ReturnValue);
            }

            return true;
        }

        public static string GetRackName(int diaDeviceId)
        {
            int ddfDeviceId = -1;
            if (!GetDdfDeviceId(diaDeviceId, out ddfDeviceId))
            {
                return string.Empty;
            }

            var ddfInfoList = GetDdfInfosFromFile(ddfDeviceId);
            if (!ddfInfoList.Any())
            {
                return string.Empty;
            }

            // The rack name is the ProdType of the first DDF info entry.
            return ddfInfoList.FirstOrDefault().Product.ProductInformation.ProdType;
        }

        public static IList<ICpuProductInfo> GetStandaloneDeviceProductCatalogs()
        {
            // Walks every Dia id, keeps those mapped to a DDF whose product type equals "CPU"
            // ignoring case, and keys the dictionary by DDF id so a DDF shared by several Dia rows
            // is listed once with the first Dia id seen.
            List<int> diaDeviceIdList = DiaDbOperator.GetDiaDeviceIdList();
            Dictionary<int, ICpuProductInfo> standaloneProductList = new Dictionary<int, ICpuProductInfo>();
            int ddfDeviceId = -1;
            foreach (var diaDeviceId in diaDeviceIdList)
            {
                if (DiaDbOperator.GetDdfDeviceId(diaDeviceId, out ddfDeviceId))
                {
                    Structure.CpuProductInfo info = DdfReader.GetNetworkViewProductInfo(ddfDeviceId);
                    if (info == null) continue;
                    if (!standaloneProductList.ContainsKey(ddfDeviceId) && string.Equals(info.ProductType, "CPU", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // DeviceId is switched from the DDF id to the Dia id before the info is
                        // stored.
                        info.DeviceId = diaDeviceId;
                        standaloneProductList.Add(ddfDeviceId, info);
                    }
                }
            }
            var result = standaloneProductList.Values.ToList();
            // Nulls sort first: x null and y set returns -1, x set and y null returns 1, both null
            // 0; otherwise ProductName order by string.Compare with the current culture.
            result.Sort((x, y) => x == null || y == null ? x == null ? y == null ? 0 : -1 : 1 : string.Compare(x.ProductName, y.ProductName));
            return result;
        }

        /// <summary>
        /// 取得CPU屬於何種類型的CPU
        /// </summary>
        public static Define.Enum.DeviceType GetCpuDeviceTypeByCpuCode(string cpuCode)
        {
            return DdfReader.GetCpuDeviceTypeByCpuCode(cpuCode);
        }

        /// <summary>
        /// 比較輸入的兩個 CPU 是否隸屬於同一種設備種類
        /// </summary>
        /// <param name="cpuCode1">該 CPU 識別碼</param>
        /// <param name="cpuCode2">該 CPU 識別碼</param>
        public static bool IsSameDeviceTypeCpuType(string cpuCode1, string cpuCode2)
        {
            // Two separate lookups through DdfReader, compared with ==.
            return GetCpuDeviceTypeByCpuCode(cpuCode1) == GetCpuDeviceTypeByCpuCode(cpuCode2);
        }

        /// <summary>
        /// 根據DDF產品料號判斷是否支援EDS
        /// </summary>
        public static bool IsSupportEdsByDdfProdCode(string prodCode)
        {
            int edsDeviceId;

            // Chains DDF product code to DDF id, DDF id to Dia id, then asks whether that Dia row
            // also carries an EDS id; the EDS id itself is discarded.
            var deviceId = DdfReader.GetDeviceIdByProdCode(prodCode);
            if (!deviceId.Result)
            {
                return false;
            }

            return DiaDbOperator.GetEdsDeviceId(GetDiaDeviceIdByDeviceId(FileTypeCode.DDF, deviceId.ReturnValue), out edsDeviceId);
        }

        public static MyResult<int> GetDiaDeviceIdByEipIdentity(ushort vendCode, ushort prodType, ushort prodCode, byte majRev)
        {
            // EdsReader receives vendor code, product type, product code and major revision; a -1
            // Dia mapping becomes Failure.
            int deviceId = EdsReader.GetEdsDeviceIdByIdentity(vendCode, prodType, prodCode, majRev);
            int diaDeviceId = DiaDbOperator.GetDiaDeviceIdByDeviceId(FileTypeCode.EDS, deviceId);
            if (diaDeviceId == -1)
            {
                return MyResult<int>.Failure("Not match dia device id!");
            }
            return MyResult<int>.OK(diaDeviceId);
        }

        public static MyResult<int> GetDiaDeviceIdByEipIdentity(ushort vendCode, ushort prodType, ushort prodCode, byte majRev, byte minRev)
        {
            // Adds the minor revision to the identity passed to EdsReader; otherwise the same as
            // the four-value overload.
            int deviceId = EdsReader.GetEdsDeviceIdByIdentity(vendCode, prodType, prodCode, majRev, minRev);
            int diaDeviceId = DiaDbOperator.GetDiaDeviceIdByDeviceId(FileTypeCode.EDS, deviceId);
            if (diaDeviceId == -1)
            {
                return MyResult<int>.Failure("Not match dia device id!");
            }
            return MyResult<int>.OK(diaDeviceId);
        }

        public static bool GetEdsDeviceId(int diaDeviceId, out int edsDeviceId)
        {
            edsDeviceId = -1;
            return DiaDbOperator.GetEdsDeviceId(diaDeviceId, out edsDeviceId);
        }

        public static IEdsInfo GetEdsInfo(int diaDeviceId)
        {
            var edsDeviceId = -1;
            if (!GetEdsDeviceId(diaDeviceId, out edsDeviceId))
            {
                return null;
            }

            // The cache key is the EDS file's full path, so Dia ids pointing to one EDS file share
            // an entry; ReloadDb clears it.
            var eds = EdsReader.GetEdsFileFullPath(edsDeviceId);

            if (EdsReader.ExistsCache(eds))
            {
                return EdsReader.GetInfoFromCache(eds);
            }

            // On a cache miss the file is parsed; a parse error is logged and null returned, and
            // only successful parses enter the cache.
            var edsInfo = EdsReader.GetEdsInfo(eds);
            if (!edsInfo.Result)
            {
                Log.Write(Level.Error, edsInfo.ErrorMessage);
                return null;
            }

            EdsReader.AddCache(eds, edsInfo.ReturnValue);
            return edsInfo.ReturnValue;
        }

        /// <summary>
        /// 取得通用EIP裝置的Eds檔案資訊
        /// </summary>
        public static IEdsInfo GetGeneralDeviceEdsInfo()
        {
            // Resolves a fixed identity through the five-value overload and passes its ReturnValue
            // to GetEdsInfo without checking Result.
            return GetEdsInfo(GetDiaDeviceIdByEipIdentity(799,
                                          0,
                                          1,
                                          1,
                                          1).ReturnValue);
        }

        public static IEnumerable<IEipNetworkViewProductInfo> GetEipNetworkViewProductList()
        {
            var result = new List<IEipNetworkViewProductInfo>();

            var eipProductList = EdsReader.GetEipProductList();

            // DeviceId on each item is rewritten in place from the EDS id to the Dia id before the
            // items are copied into the result.
            foreach (var eip in eipProductList)
            {
                var diaDeviceId = GetDiaDeviceIdByDeviceId(FileTypeCode.EDS, eip.DeviceId);
                eip.DeviceId = diaDeviceId;
            }

            result.AddRange(eipProductList);

            return result;
        }
        #region IODD
        /// <summary>
        /// 是否有IODD
        /// </summary>
        public static bool HasAnyIodd()
        {
            return DiaDbOperator.HasAnyIodd();
        }

        public static MyResult<int> GetIoddDeviceIdByDiaDeviceId(int diaDeviceId)
        {
            var deviceId = -1;
            // A missing Dia-to-IODD mapping becomes a Failure message rather than -1;
            // GetDeviceDescription and both icon methods use this as their last fallback.
            if (!DiaDbOperator.GetIoddDeviceId(diaDeviceId, out deviceId))
            {
                return MyResult<int>.Failure("Cannot found IODD device id by dia device id.");
            }

            return MyResult<int>.OK(deviceId);
        }

        public static string GetIoddProductIdIfScanProductIdIsEmpty(IoddVersion ioddVersion, uint vendorId, uint deviceId)
        {
            return IoddReader.GetIoddProductIdIfScanProductIdIsEmpty(ioddVersion, vendorId, deviceId);
        }

        public static string GetIoddVersion(int ioddDeviceId)
        {
            return IoddReader.GetIoddVersion(ioddDeviceId);
        }

        public static MyResult<long> GetIoddVendorId(int ioddDeviceId)
        {
            return IoddReader.GetVendorId(ioddDeviceId);
        }

        public static string GetIoddVendorName(int ioddProductId)
        {
            return IoddReader.GetVendorName(ioddProductId);
        }

        public static (string vendorName, string url) GetIoddVendorInfo(uint vendorId)
        {
            return IoddReader.GetVendorInfo(vendorId);
        }

        public static MyResult<TEConcept.IOLink.IODD.Types.IOLinkDeviceDescription_t> GetIOLinkDeviceDescriptionByDiaDeviceId(int diaDeviceId)
        {
            return IoddReader.GetIOLinkDeviceDescriptionByDiaDeviceId(diaDeviceId);
        }

        public static string GetIoddFolderNameByDiaDeviceId(int diaDeviceId)
        {
            // Returns an empty string instead of a failure when the Dia id has no IODD row.
            var deviceId = -1;
            if (!DiaDbOperator.GetIoddDeviceId(diaDeviceId, out deviceId))
            {
                return string.Empty;
            }

            return IoddReader.GetIoddFolderName(deviceId);
        }

        public static string GetIoddFileName(int ioddDeviceId)
        {
            return IoddReader.GetIoddFileName(ioddDeviceId);
        }
        #endregion
        #region ESI

        public static bool HasEsi(int diaDeviceId)
        {
            int esiDeviceId;

            // Only the lookup's success flag is used; the ESI id is discarded.
            return DiaDbOperator.GetEsiDeviceId(diaDeviceId, out esiDeviceId);
        }

        public static void ImportEsiFilesForEcatBuilderProject(string esiDirPath)
        {
            // Set by ImportAttachedFolder only when at least one ESI device list installs; the
            // database is saved and reloaded only then, so a folder with nothing new leaves the
            // Dia table and caches untouched.
            bool isNeedToSaveDb = false;
            ImportAttachedFolder(FileTypeCode.ESI, esiDirPath, ref isNeedToSaveDb);
            if (!isNeedToSaveDb)
            {
                return;
            }

            SaveDb();
            ReloadDb();
        }

        public static Common.Interface.DescriptionFile.ESI.IDevice GetEsiDeviceInfo(int diaDeviceId)
        {
            int tryGetEsiDeviceId;

            // Returns null both when the Dia id has no ESI row and when EsiReader fails;
            // TryGetEsiDeviceInfo keeps the two cases apart with messages.
            if (!DiaDbOperator.GetEsiDeviceId(diaDeviceId, out tryGetEsiDeviceId))
            {
                return null;
            }

            var esiDevice = EsiReader.GetEsiDeviceInfoByEsiDeviceId(tryGetEsiDeviceId);
            if (!esiDevice.Result)
            {
                return null;
            }

            return esiDevice.ReturnValue;
        }

        public static MyResult<Common.Interface.DescriptionFile.ESI.IDevice> TryGetEsiDeviceInfo(int diaDeviceId)
        {
            int esiDeviceId;

            // Same lookup as GetEsiDeviceInfo but each miss is reported as a Failure;
            // ValidateMasters stops with that message.
            if (!DiaDbOperator.GetEsiDeviceId(diaDeviceId, out esiDeviceId))
            {
                return MyResult<Common.Interface.DescriptionFile.ESI.IDevice>.Failure("Cannot find esi device id by dia device id.");
            }

            var esiDevice = EsiReader.GetEsiDeviceInfoByEsiDeviceId(esiDeviceId);
            if (!esiDevice.Result)
            {
                return MyResult<Common.Interface.DescriptionFile.ESI.IDevice>.Failure(esiDevice.ErrorMessage);
            }

            return esiDevice;
        }

        public static IReadOnlyList<SubDeviceInformation> GetSubDeviceInformationByEsiDevice(Common.Interface.DescriptionFile.ESI.IDevice device)
        {
            List<SubDeviceInformation> result = new List<SubDeviceInformation>();

            // A null device or one without sub devices yields an empty list, never null.
            if (device == null)
            {
                return result;
            }

            if (!device.SubDeviceList.Any())
            {
                return result;
            }

            foreach (var subDevice in device.SubDeviceList)
            {
                // Each sub device becomes a probe EsiDevice with the parent's vendor id; product
                // code and revision are copied only when present, otherwise the probe keeps the
                // EsiDevice defaults.
                var temp = new Structure.ESI.EsiDevice()
                {
                    VendorId = device.EsiDevice.VendorId
                };

                if (subDevice.ProductCode.HasValue)
                {
                    temp.ProductCode = subDevice.ProductCode.Value;
                }

                if (subDevice.RevisionNo.HasValue)
                {
                    temp.RevisionNo = subDevice.RevisionNo.Value;
                }

                // The probe goes through the ESI branch of GetDiaDeviceIdByIDevice; sub devices
                // that do not resolve are dropped silently, so the result can be shorter than
                // SubDeviceList.
                var tempDia = GetDiaDeviceIdByIDevice(FileTypeCode.ESI, temp);

                if (tempDia.Result)
                {
                    SubDeviceInformation subDev = new SubDeviceInformation();
                    subDev.DiaDeviceId = tempDia.ReturnValue;
                    // The previous device and its port number are copied unchanged from the sub
                    // device.
                    subDev.PreviousDevice = subDevice.PreviousDevice;
                    subDev.PreviousPortNo = subDevice.PreviousPortNo;

                    result.Add(subDev);
                }
            }

            return result;
        }

        public static IEnumerable<IEsiNetworkViewProductInfo> GetEsiNetworkViewProductList()
        {
            var result = new List<EsiNetworkViewProductInfo>();

            // Each pair is (Dia id, ESI id); an info that EsiReader cannot build is logged and
            // skipped rather than failing the whole list.
            var diaEsiList = DiaDbOperator.GetDiaDeviceIdWithEsiDeviceIdList();
            if (!diaEsiList.Any())
            {
                return result;
            }

            foreach (var item in diaEsiList)
            {
                var diaDeviceId = item.Item1;

                var esiProductInfo = EsiReader.GetEsiNetworkViewProductInfo(item.Item2);
                if (!esiProductInfo.Result)
                {
                    Log.Write(Level.Error, esiProductInfo.ErrorMessage);
                    continue;
                }

                var temp = esiProductInfo.ReturnValue;
                temp.DiaDeviceId = diaDeviceId;
                result.Add(temp);
            }

            return result;
        }

        public static MyResult ValidateObledexEcatByMasterProdCode(uint prodCode)
        {
            // Wraps the single master in a list so both validation entry points share
            // ValidateMasters.
            var masters = ObledexEtherCATReader.GetMasterDeviceOverwritingInfoByProdCode(prodCode);
            if (!masters.Result)
            {
                return MyResult.Failure(masters.ErrorMessage);
            }

            var master = masters.ReturnValue;

            return ValidateMasters(new List<IMasterDevice>() { master });
        }

        public static MyResult ValidateObledexEcat()
        {
            // Validates all masters at once; a failure to read them returns its message before any
            // ESI is loaded.
            var masters = ObledexEtherCATReader.GetAllMasters();
            if (!masters.Result)
            {
                return MyResult.Failure(masters.ErrorMessage);
            }

            return ValidateMasters(masters.ReturnValue);
        }

        #endregion ESI

        public static MyResult<IMasterDevice> GetMasterDeviceOverwritingInfoByProdCode(uint prodCode)
        {
            return ObledexEtherCATReader.GetMasterDeviceOverwritingInfoByProdCode(prodCode);
        }

        public static void RemoveRow(FileTypeCode fileTypeCode, int diaDeviceId)
        {
            // For every type the format row is removed first, then any DDF relationship (EDS and
            // ESI only), and last DiaDbOperator.RemoveNullRow for the Dia id; the out lookup's
            // success is not checked. Types other than DDF, IODD, EDS and ESI throw
            // ArgumentException.
            switch (fileTypeCode)
            {
                case FileTypeCode.DDF:
                    int tempDdf;
                    DiaDbOperator.GetDdfDeviceId(diaDeviceId, out tempDdf);
                    DdfReader.RemoveDdfRow(tempDdf);

                    DiaDbOperator.RemoveNullRow(diaDeviceId);
                    break;
                case FileTypeCode.IODD:
                    int tempIodd;
                    DiaDbOperator.GetIoddDeviceId(diaDeviceId, out tempIodd);
                    IoddReader.RemoveIoddRow(tempIodd);

                    DiaDbOperator.RemoveNullRow(diaDeviceId);
                    break;
                case FileTypeCode.EDS:
                    int tempEds;
                    DiaDbOperator.GetEdsDeviceId(diaDeviceId, out tempEds);
                    EdsReader.RemoveEdsRow(tempEds);

                    //移除子系統中的Eds
                    DdfReader.RemoveRelationshipWithEds(tempEds);

                    DiaDbOperator.RemoveNullRow(diaDeviceId);
                    break;
                case FileTypeCode.ESI:
                    int tempEsi;
                    DiaDbOperator.GetEsiDeviceId(diaDeviceId, out tempEsi);
                    EsiReader.RemoveEsiRow(tempEsi);

                    //移除子系統中的ESI
                    DdfReader.RemoveRelationshipWithEsi(tempEsi);

                    DiaDbOperator.RemoveNullRow(diaDeviceId);

                    break;
                default:
                    throw new ArgumentException();
            }
        }

        public static bool IsDataUpdateRequired()
        {
            return DiaDbOperator.IsDataUpdateRequired();
        }

        public static void ReloadDb()
        {
            // The EDS and ESI caches are emptied before the Dia database reloads, so no cached
            // info outlives the data it came from.
            EdsReader.ClearCache();
            EsiReader.ClearCache();
            DiaDbOperator.ReloadDb();
        }

        public static void ResetAll()
        {
            // Each format is reset and then its user folder deleted; DeleteFolder removes only the
            // user folder, so files in the default folder stay on disk. The Dia table is cleared
            // last.
            DdfReader.ResetAll();
            DeleteFolder(FileTypeCode.DDF);

            EdsReader.ResetAll();
            DeleteFolder(FileTypeCode.EDS);

            IoddReader.ResetAll();
            DeleteFolder(FileTypeCode.IODD);

            EsiReader.ResetAll();
            DeleteFolder(FileTypeCode.ESI);

            DiaDbOperator.ClearAll();
        }

        /// <summary>
        /// Import methods call DiaDbOperator.Refresh but not SaveDb; persisting is done here.
        /// </summary>
        public static void SaveDb()
        {
            DiaDbOperator.SaveDb();
        }

        private static MyResult ValidateMasters(IEnumerable<IMasterDevice> masters)
        {
            // Validate
            try
            {
                // Gathers every device entry of every firmware-version restriction set of every
                // master; devices is a deferred query and is enumerated again by each later use.
                var restrictionsList = masters.Select(x => x.RestrictionsByFWVer.Values);
                var devices = restrictionsList.SelectMany(x => x.SelectMany(y => y.Devices));
                var vendorIds = devices.Select(x => x.VendorId).ToHashSet();
                var productCodes = devices.Select(x => x.ProductCode).ToHashSet();
                // The vendor and product hash sets give a quick filter and the Any check then
                // demands an exact pair. Example: with allowed pairs (V1,P1) and (V2,P2), a
                // product (V1,P2) passes both set checks but fails the pair check.
                var eipProducts = GetEsiNetworkViewProductList().Where(x => vendorIds.Contains(x.VendorId) && productCodes.Contains(x.ProductCode) && devices.Any(y => y.VendorId == x.VendorId && y.ProductCode == x.ProductCode));
                var esiDeviceList = new List<Common.Interface.DescriptionFile.ESI.IDevice>();
                foreach (var eipProduct in eipProducts)
                {
                    // Any ESI product that cannot be loaded stops validation with its message
                    // instead of being skipped.
                    var tryGetEsiDeviceInfo = TryGetEsiDeviceInfo(eipProduct.DiaDeviceId);
                    if (!tryGetEsiDeviceInfo.Result)
                    {
                        return MyResult.Failure(tryGetEsiDeviceInfo.ErrorMessage);
                    }

                    var esiDevice = tryGetEsiDeviceInfo.ReturnValue;

                    // This second check uses the two sets only, not exact pairs.
                    if (vendorIds.Contains(esiDevice.EsiDevice.VendorId) && productCodes.Contains(esiDevice.EsiDevice.ProductCode))
                    {
                        esiDeviceList.Add(esiDevice);
                    }
                }

                // The reader checks the masters against the collected ESI devices and its result
                // is returned as is.
                var result = ObledexEtherCATReader.CheckMastersEsiDevice(masters, esiDeviceList);
                return result;
            }
            catch (NullReferenceException ex)
            {
                // Both catch blocks report only the stack trace text, not the exception message.
                return MyResult.Failure(ex.StackTrace);
            }
            catch (Exception ex)
            {
                return MyResult.Failure(ex.StackTrace);
            }
        }

        #region Description File

        /// <summary>
        /// Name of the project subfolder that ImportAttachDescriptionFile deletes; the working
        /// folder it imports from is this name with the WINDOWS_SECURITY suffix appended.
        /// </summary>
        public static readonly string AttachedDescriptionFileFolderName = "Description File";

        /// <summary>
        /// 匯入DDF檔案 MyResult回傳是否匯入成功
        /// </summary>
        public static MyResult ImportDdfDescription(IReadOnlyList<IDdfInfo> ddfInfoList, bool isLock = false)
        {
            // isLock selects the default folder with Locked status, otherwise the user folder with
            // NotLocked. Only the first info's file is copied, and an empty list makes the copy
            // return false, which becomes Failure.
            var targetFolderName = GetTargetFolderName(isLock);
            //檔案複製到專案資料夾下
            if (!CopyFileToAssignedFolder(FileTypeCode.DDF, ddfInfoList.FirstOrDefault(), targetFolderName, isLock ? DescriptionFileStatus.Locked : DescriptionFileStatus.NotLocked))
                return MyResult.Failure("Unable to copy file");

            int destDdfDeviceId = -1;
            bool isNeedRelationship = false;

            //讀 DDF file
            destDdfDeviceId = DdfReader.ImportDdfAndGetDdfDeviceId(targetFolderName, ddfInfoList.ToList(), isLock);

            //判斷有無相關聯檔案(如eds)，如有則查是否專案資料夾下已有存在過檔案、如資料夾下已有存在此eds檔則實際上原始處理後另存新檔的檔案為已存在檔統一使用。
            //如原本不存檔案需將匯入的關聯檔讀入DiaDbDeviceIdList

            var relationshipEdsList = DdfReader.GetEdsListInDdf(destDdfDeviceId);
            // For each EDS the DDF references, only those already in the EDS repository are
            // linked: a relationship row is created and a combined Dia row added. EDS references
            // not yet installed are skipped without error.
            foreach (var eds in relationshipEdsList)
            {
                var edsInfo = EdsReader.GetEdsDeviceIdByEdsUnique(eds);
                if (edsInfo.Result)
                {
                    var edsDeviceId = edsInfo.ReturnValue;
                    var resultTemp = DdfReader.CreateRelationShipWithEds(destDdfDeviceId, edsDeviceId, eds);
                    if (!resultTemp.Result)
                    {
                        return MyResult.Failure(resultTemp.ErrorMessage);
                    }

                    var importDdfFileAfterEdsResult = DiaDbOperator.ImportDdfDeviceIdAfterEdsDeviceId(destDdfDeviceId, edsDeviceId);
                    if (!importDdfFileAfterEdsResult.Result)
                    {
                        return MyResult.Failure(importDdfFileAfterEdsResult.ErrorMessage);
                    }

                    isNeedRelationship = true;
                    continue;
                }
            }

            var relationshipEsiList = DdfReader.GetEsiListInDdf(destDdfDeviceId);
            // ESI references are matched by vendor id, product code and revision number and linked
            // in the same way as EDS references.
            foreach (var esi in relationshipEsiList)
            {
                var esiInfo = EsiReader.GetEsiDeviceIdByEsiDeviceItem(esi.VendorId, esi.ProductCode, esi.RevisionNo);
                if (esiInfo.Result)
                {
                    var esiDeviceId = esiInfo.ReturnValue;

                    var resultTemp = DdfReader.CreateRelationShipWithEsi(destDdfDeviceId, esiDeviceId, esi);
                    if (!resultTemp.Result)
                    {
                        return MyResult.Failure(resultTemp.ErrorMessage);
                    }

                    var importDdfFileAfterEsiResult = DiaDbOperator.ImportDdfDeviceIdAfterEsiDeviceId(destDdfDeviceId, esiDeviceId);
                    if (!importDdfFileAfterEsiResult.Result)
                    {
                        return MyResult.Failure(importDdfFileAfterEsiResult.ErrorMessage);
                    }

                    isNeedRelationship = true;
                    continue;
                }
            }

            // Only a DDF that linked to no EDS or ESI gets a plain Dia row; a linked DDF is
            // represented by the combined rows above. Example: a DDF naming two installed EDS
            // files yields two combined rows and no plain row.
            if (!isNeedRelationship)
            {
                var result = DiaDbOperator.ImportDdfDeviceId(destDdfDeviceId);

                if (!result.Result)
                {
                    return MyResult.Failure(result.ErrorMessage);
                }
            }

            // Refresh runs on every success path; writing to disk is left to SaveDb.
            DiaDbOperator.Refresh();

            return MyResult.OK();
        }

        /// <summary>
        /// 匯入EDS檔案 (來自IEdsInfo資訊)
        /// </summary>
        /// <param name="edsInfo"> IEdsInfo格式內容 </param>
        /// <param name="isLock"> 是否產生預設存取位置的EDS檔 </param>
        public static MyResult ImportEdsDescription(IEdsInfo edsInfo, bool isLock = false)
        {
            // Folder and status follow isLock as in the DDF import; the EDS file is copied under a
            // name derived from its identity before it is registered.
            var targetFolderName = GetTargetFolderName(isLock);
            //檔案複製到專案資料夾下
            if (!CopyFileToAssignedFolder(FileTypeCode.EDS, edsInfo, targetFolderName, isLock ? DescriptionFileStatus.Locked : DescriptionFileStatus.NotLocked))
            {
                return MyResult.Failure("Unable to copy file");
            }

            int destEdsDeviceId = -1;

            //讀 EDS file
            destEdsDeviceId = EdsReader.ImportEdsAndGetEdsDeviceId(targetFolderName, edsInfo, isLock);

            // Finds DDFs that already reference an EDS with the same vendor code, product type,
            // product code, major and minor revision. The Where is deferred, so Any, Count and
            // First each run the filter again over the list fetched once.
            var hasDdfList = DdfReader.GetEdsWithDdfDeviceIdList().Where(x =>
                                                                            x.Item2.VendCode == edsInfo.Basic.Device.VendCode
                                                                            && x.Item2.ProdType == edsInfo.Basic.Device.ProdType
                                                                            && x.Item2.ProdCode == edsInfo.Basic.Device.ProdCode
                                                                            && x.Item2.MajRev == edsInfo.Basic.Device.MajRev
                                                                            && x.Item2.MinRev == edsInfo.Basic.Device.MinRev);

            // 關聯Ddf
            if (hasDdfList.Any())
            {
                // More than one referring DDF returns Failure, but by then the file has been
                // copied and the EDS row imported, and neither step is undone.
                if (hasDdfList.Count() != 1)
                {
                    return MyResult.Failure("有多份 DDF 外部連結到同一份 EDS");
                }

                var ddfDeviceId = hasDdfList.First().Item1;

                var relationshipResult = DdfReader.CreateRelationShipWithEds(ddfDeviceId, destEdsDeviceId, hasDdfList.First().Item2);
                if (!relationshipResult.Result)
                {
                    return MyResult.Failure(relationshipResult.ErrorMessage);
                }

                // The single referring DDF gets a relationship row and the EDS is added to the Dia
                // table under that DDF's id; without a referring DDF the EDS gets its own Dia row.
                var result = DiaDbOperator.ImportEdsDeviceIdAfterDdfDeviceId(destEdsDeviceId, ddfDeviceId);
                if (!result.Result)
                {
                    return MyResult.Failure(result.ErrorMessage);
                }
            }
            else
            {
                var result = DiaDbOperator.ImportEdsDeviceId(destEdsDeviceId);
                if (!result.Result)
                {
                    return MyResult.Failure(result.ErrorMessage);
                }
            }

            DiaDbOperator.Refresh();

            return MyResult.OK();
        }

        public static MyResult ImportIoddDescription(Common.Interface.DescriptionFile.IODD.IIoddInfo ioddInfo, bool isLock = false)
        {
            // The IODD target is a subfolder of the default or user folder, named by
            // IoddDbOperator from vendor id, device id and version text, so different IODD files
            // stay apart.
            var targetFolder = Path.Combine(GetTargetFolderName(isLock), IoddDbOperator.GenerateFolderName((int)ioddInfo.IoddModel.DeviceBasicInfo.VendorId, (int)ioddInfo.IoddModel.DeviceBasicInfo.DeviceId, ioddInfo.IoddModel.DeviceBasicInfo.IoddVersion.ToString()));
            // 檔案複製到專案資料夾下
            if (!CopyFileToAssignedFolder(FileTypeCode.IODD, ioddInfo, targetFolder, isLock ? DescriptionFileStatus.Locked : DescriptionFileStatus.NotLocked))
            {
                return MyResult.Failure("Unable to copy file");
            }

            // The IODD row is imported and its id passed straight to the Dia import; the method
            // returns OK once the copy succeeded.
            DiaDbOperator.ImportIoddDeviceId(IoddReader.ImportIoddAndGetIoddDeviceId(targetFolder, ioddInfo, isLock));

            DiaDbOperator.Refresh();

            return MyResult.OK();
        }
        /// <summary>
        /// 依檔案類型匯入檔案
        /// </summary>
        /// <param name="filePath">檔案路徑</param>
        public static MyResult ImportDescriptionFromFilePath(FileTypeCode fileTypeCode, string filePath, bool isLock = false)
        {
            // Each type is parsed first and a parse failure returns before anything is copied;
            // FileTypeCode.DESC and other codes fall out of the switch and return OK without
            // importing.
            switch (fileTypeCode)
            {
                case FileTypeCode.DDF:
                    var ddfInfoTemp = DdfReader.GetDdfInfoList(filePath, true);
                    if (!ddfInfoTemp.Result)
                    {
                        return MyResult.Failure(ddfInfoTemp.ErrorMessage);
                    }

                    // A failed copy or link in the inner import is passed back to the caller.
                    var ddfResult = ImportDdfDescription(ddfInfoTemp.ReturnValue, isLock);
                    if (!ddfResult.Result)
                    {
                        return MyResult.Failure(ddfResult.ErrorMessage);
                    }
                    break;

                case FileTypeCode.EDS:
                    var edsInfo = EdsReader.GetEdsInfo(filePath);

                    if (!edsInfo.Result)
                    {
                        return MyResult.Failure(edsInfo.ErrorMessage);
                    }

                    var edsResult = ImportEdsDescription(edsInfo.ReturnValue, isLock);
                    if (!edsResult.Result)
                    {
                        return MyResult.Failure(edsResult.ErrorMessage);
                    }
                    break;

                case FileTypeCode.IODD:
                    var ioddInfo = IoddReader.GetIoddInfo(filePath);

                    if (!ioddInfo.Result)
                    {
                        return MyResult.Failure(ioddInfo.ErrorMessage);
                    }

                    var ioddResult = ImportIoddDescription(ioddInfo.ReturnValue, isLock);
                    if (!ioddResult.Result)
                    {
                        return MyResult.Failure(ioddResult.ErrorMessage);
                    }
                    break;

                case FileTypeCode.ESI:
                    // The ESI path takes a DescriptionFileStatus instead of a bool, so isLock is
                    // mapped to Locked or NotLocked here.
                    var esiResult = ImportEsiDescription(filePath, isLock ? DescriptionFileStatus.Locked : DescriptionFileStatus.NotLocked);
                    if (!esiResult.Result)
                    {
                        return MyResult.Failure(esiResult.ErrorMessage);
                    }
                    break;
            }

            return MyResult.OK();
        }

        /// <summary>
        /// 從專案資料夾(project)讀取附屬的 description file
        /// </summary>
        /// <param name="projectFolderPath">project 路徑</param>
        public static void ImportAttachDescriptionFile(string projectFolderPath)
        {
            try
            {

                // 防止兩個模組在 Import 時出現異常
                var entryAssembly = Assembly.GetEntryAssembly();
                // The name defaults to the running process name but is replaced by the entry
                // assembly's file name when there is an entry assembly.
                var currentProcessName = Process.GetCurrentProcess().ProcessName;
                if (entryAssembly != null)
                {
                    currentProcessName = Path.GetFileNameWithoutExtension(entryAssembly.Location);
                }
                // Each process with that name is resolved through WMI to its executable's base
                // name and compared ignoring case and symbols; more than one match means another
                // instance is running, and the import is skipped.
                var processCollectLike = Process.GetProcessesByName(currentProcessName)
                                                  .Select(x => Path.GetFileNameWithoutExtension(GetMainModuleFilepath(x.Id)))
                                                  .Where(x => string.Compare(x, currentProcessName, CultureInfo.CurrentCulture, (CompareOptions.IgnoreSymbols | CompareOptions.IgnoreCase)) == 0);
                if (processCollectLike.Count() > 1)
                {
                    return;
                }

                //判斷是否目錄存在
                if (!Directory.Exists(projectFolderPath))
                {
                    return;
                }

                #region Delete Old Folder

                // The plain attached folder is deleted with all its contents whether or not a
                // working copy exists.
                var deleteOldPath = Path.Combine(projectFolderPath, AttachedDescriptionFileFolderName);
                if (Directory.Exists(deleteOldPath))
                {
                    Directory.Delete(deleteOldPath, true);
                }

                #endregion Delete Old Folder

                #region Working In New Folder

                // Files are imported from the folder with the WINDOWS_SECURITY suffix; if it is
                // missing or has no files nothing else happens.
                var attachDescriptionFileFolderPath = deleteOldPath + FolderExtension.WINDOWS_SECURITY;
                if (!Directory.Exists(attachDescriptionFileFolderPath))
                {
                    return;
                }

                var files = Directory.GetFiles(attachDescriptionFileFolderPath, "*", SearchOption.AllDirectories);
                if (!files.Any())
                {
                    return;
                }

                // The Dia database is reloaded before importing so the already-exists checks see
                // the current repository.
                DiaDbOperator.ReloadDb();

                bool isNeedToSaveDb = false;

                // EDS, IODD and ESI subfolders are imported in that order with the default
                // unlocked status, so they land in the user folder; no DDF subfolder is read.
                var edsAttachedFolderPath = Path.Combine(attachDescriptionFileFolderPath, "EIP_EDS");
                ImportAttachedFolder(FileTypeCode.EDS, edsAttachedFolderPath, ref isNeedToSaveDb);

                var ioddAttachedFolderPath = Path.Combine(attachDescriptionFileFolderPath, "IODD");
                ImportAttachedFolder(FileTypeCode.IODD, ioddAttachedFolderPath, ref isNeedToSaveDb);

                var esiAttachedFolderPath = Path.Combine(attachDescriptionFileFolderPath, "ESI");
                ImportAttachedFolder(FileTypeCode.ESI, esiAttachedFolderPath, ref isNeedToSaveDb);

                // Saving and a second reload happen only if at least one file was imported.
                if (isNeedToSaveDb)
                {
                    DiaDbOperator.SaveDb();
                    DiaDbOperator.ReloadDb();
                }
                #endregion Working In New Folder
            }
            catch (Exception ex)
            {
                // Every exception, including file system errors during the delete, is logged as
                // Fatal and swallowed; the caller gets no signal.
                Log.Write(Level.Fatal, ex.Message);
            }
        }

        /// <summary>
        /// 匯入ESI檔案
        /// </summary>
        /// <param name="filePath">ESI路徑</param>
        public static MyResult ImportEsiDescription(string filePath, DescriptionFileStatus isLock = DescriptionFileStatus.NotLocked)
        {
            // EsiReader returns the parsed EtherCATInfo, the per-device parse results and the
            // referenced file paths together.
            var esiInfo = EsiReader.GetEsiInformation(filePath);
            if (!esiInfo.Result)
            {
                return MyResult.Failure(esiInfo.ErrorMessage);
            }

            var (etherCATInfo, resultDeviceList, referencePath) = esiInfo.ReturnValue;
            // Devices that failed to parse are dropped; only successful results are installed.
            var deviceList = resultDeviceList?.Where(x => x.Result).Select(x => x.ReturnValue).ToList();

            return InstallEsiDeviceList(filePath, referencePath, etherCATInfo.Vendor, etherCATInfo.Descriptions.Groups, deviceList, isLock);
        }
        #endregion Description File

        #region EcatBuilder

        public static MyResult InstallEsiDeviceList(string filePath,
                                                              IReadOnlyList<string> externalFilePath,
                                                              VendorType vendorType,
                                                              GroupType[] groupTypeList,
                                                              IReadOnlyList<EtherCATInfoDescriptionsDevice> deviceList,
                                                              DescriptionFileStatus isLock = DescriptionFileStatus.NotLocked)
        {
            // GenerateFolderName receives the full base path of the default or user folder and
            // returns a folder name; the relative path, target folder plus that name, is what the
            // ESI rows store, and the absolute destination is built from the same base.
            var targetFolderName = EsiDbOperator.GenerateFolderName(Path.Combine(ProjectInfo.GetDescriptionPathEsi(isLock), GetTargetFolderName(isLock)));
            var relativeFolderPath = Path.Combine(GetTargetFolderName(isLock), targetFolderName);

            var srcFolderName = Path.GetDirectoryName(filePath);
            var destFolderName = Path.Combine(ProjectInfo.GetDescriptionPathEsi(isLock), relativeFolderPath);
            if (!Directory.Exists(destFolderName))
            {
                DirectoryExtension.CreateAndSetEveryone(destFolderName);
            }

            var sourceFilePath = filePath;

            var destFilePath = Path.Combine(destFolderName, Path.GetFileName(sourceFilePath));
            // The main ESI file is copied first; CopyFile returns true when the source is missing
            // or equals the destination, so only a failed copy stops the install.
            if (!CopyFile(sourceFilePath, destFilePath))
            {
                return MyResult.Failure("Unable to copy file");
            }

            // Referenced files keep their relative paths under the destination; IsPathInFolder
            // refuses any that would resolve outside it, such as a reference "..\x.bmp".
            foreach (var item in externalFilePath)
            {
                sourceFilePath = Path.Combine(srcFolderName, item);
                destFilePath = Path.Combine(destFolderName, item);
                if (!IsPathInFolder(destFolderName, destFilePath))
                {
                    return MyResult.Failure("Unable to copy file");
                }

                if (!Directory.Exists(Path.GetDirectoryName(destFilePath)))
                {
                    DirectoryExtension.CreateAndSetEveryone(Path.GetDirectoryName(destFilePath));
                }
                if (!CopyFile(sourceFilePath, destFilePath))
                {
                    return MyResult.Failure("Unable to copy file");
                }
            }

            // The DDF-to-ESI reference list is read once before the loop; rows inserted by this
            // loop do not appear in it.
            var hasDdfList = DdfReader.GetEsiWithDdfDeviceIdList();
            foreach (var device in deviceList)
            {
                // The group type is matched on the device's GroupType; FirstOrDefault yields null
                // when the file declares no such group, and that null is passed on.
                var groupType = groupTypeList.FirstOrDefault(x => x.Type == device.GroupType);

                var isSkip = IsHiddenDevice(device, deviceList);

                // Each device row is imported with its hidden flag, and the returned ESI id is
                // what the Dia rows below refer to.
                var esiInfo = EsiReader.ImportEsiDeviceAndGetEsiDeviceId(filePath, relativeFolderPath, vendorType, groupType, device, isSkip, isLock);

                // Product code, revision and vendor id are parsed to ulong with ParseHexDecValue
                // so they compare numerically with the DDF reference entries.
                ulong productCode = EsiReader.ParseHexDecValue(device.Type.ProductCode);
                ulong revisionNo = EsiReader.ParseHexDecValue(device.Type.RevisionNo);
                ulong vendorId = EsiReader.ParseHexDecValue(vendorType.Id);

                // 關聯Ddf
                var esiUniqueSearch = hasDdfList.Where(y =>
                                                        y.Item2.ProductCode == productCode
                                                        && y.Item2.RevisionNo == revisionNo
                                                        && y.Item2.VendorId == vendorId);
                // As with EDS, two or more DDFs referring to the same device triple return
                // Failure; devices installed earlier in the loop stay installed.
                if (esiUniqueSearch.Any())
                {
                    if (esiUniqueSearch.Count() != 1)
                    {
                        return MyResult.Failure("有多份 DDF 外部連結到同一份 ESI");
                    }
                    var ddfDeviceId = esiUniqueSearch.First().Item1;
                    var relationshipResult = DdfReader.CreateRelationShipWithEsi(ddfDeviceId, esiInfo, esiUniqueSearch.First().Item2);
                    if (!relationshipResult.Result)
                    {
                        return MyResult.Failure(relationshipResult.ErrorMessage);
                    }

                    var importDiaResult = DiaDbOperator.ImportEsiDeviceIdAfterDdfDeviceId(ddfDeviceId, esiInfo);
                    if (!importDiaResult.Result)
                    {
                        return MyResult.Failure(importDiaResult.ErrorMessage);
                    }
                }
                else
                {
                    // A device no DDF refers to gets its own Dia row; the return value is not
                    // checked.
                    DiaDbOperator.ImportEsiDeviceId(esiInfo);
                }
            }
            return MyResult.OK();
        }
        #endregion

        #region Private Method

        /// <summary>
        /// Removes only the user folder of one format, chosen with GetTargetFolderName(false) or
        /// NotLocked; unknown types log a warning and delete nothing.
        /// </summary>
        public static void DeleteFolder(FileTypeCode fileType)
        {
            string path;
            switch (fileType)
            {
                case FileTypeCode.DDF:
                    path = Path.Combine(ProjectInfo.DESCRIPTION_PATH_DDF, GetTargetFolderName(false));

                    if (Directory.Exists(path))
                    {
                        DirectoryExtension.Delete(path);
                    }
                    break;

                case FileTypeCode.EDS:
                    path = Path.Combine(ProjectInfo.DESCRIPTION_PATH_EIPEDS, GetTargetFolderName(false));

                    if (Directory.Exists(path))
                    {
                        DirectoryExtension.Delete(path);
                    }
                    break;

                case FileTypeCode.IODD:
                    path = Path.Combine(ProjectInfo.DESCRIPTION_PATH_IODD, GetTargetFolderName(false));
                    if (Directory.Exists(path))
                    {
                        DirectoryExtension.Delete(path);
                    }
                    break;

                case FileTypeCode.ESI:
                    path = Path.Combine(ProjectInfo.GetDescriptionPathEsi(DescriptionFileStatus.NotLocked), GetTargetFolderName(DescriptionFileStatus.NotLocked));
                    if (Directory.Exists(path))
                    {
                        DirectoryExtension.Delete(path);
                    }
                    break;

                default:
                    Log.Write(Level.Warn, "Type wrong.");
                    break;
            }
        }

        /// <summary>
        /// 判斷裝置是否被同一份 ESI 的其他裝置隱藏
        /// </summary>
        private static bool IsHiddenDevice(EtherCATInfoDescriptionsDevice device, IReadOnlyList<EtherCATInfoDescriptionsDevice> deviceList)
        {
            ulong productCode;
            ulong revisionNo;
            try
            {
                // If the device's own codes cannot be parsed it is treated as not hidden.
                productCode = EsiReader.ParseHexDecValue(device.Type.ProductCode);
                revisionNo = EsiReader.ParseHexDecValue(device.Type.RevisionNo);
            }
            catch (Exception e)
            {
                Log.Debug(e.Message);
                return false;
            }

            foreach (var otherDevice in deviceList)
            {
                if (otherDevice.HideType == null)
                {
                    continue;
                }

                // In a HideType entry the revision must match first, and an empty product code
                // stands for the hiding device's own code. Example: device A with product 0x10
                // revision 2 is hidden by device B whose own product is 0x10 and whose HideType
                // holds revision 2 with no product code.
                foreach (var hideType in otherDevice.HideType)
                {
                    try
                    {
                        if (EsiReader.ParseHexDecValue(hideType.RevisionNo) != revisionNo)
                        {
                            continue;
                        }

                        ulong hidedProductCode = string.IsNullOrWhiteSpace(hideType.ProductCode)
                                                    ? EsiReader.ParseHexDecValue(otherDevice.Type.ProductCode)
                                                    : EsiReader.ParseHexDecValue(hideType.ProductCode);
                        if (hidedProductCode != productCode)
                        {
                            continue;
                        }
                    }
                    catch (Exception e)
                    {
                        // A HideType entry that fails to parse is skipped and the remaining
                        // entries are still checked.
                        Log.Debug(e.Message);
                        continue;
                    }

                    return true;
                }
            }

            return false;
        }

        private static bool CopyFileToAssignedFolder(FileTypeCode fileType, Common.Interface.DescriptionFile.IFile fileInfo, string targetFolderName, DescriptionFileStatus isLock)
        {
            // A null file info is a copy failure; the shared description root is created first so
            // each format's destination can be created below it.
            if (fileInfo == null)
            {
                return false;
            }
            if (!Directory.Exists(ProjectInfo.DESCRIPTION_PATH))
            {
                DirectoryExtension.CreateAndSetEveryone(ProjectInfo.DESCRIPTION_PATH);
            }

            switch (fileType)
            {
                case FileTypeCode.DDF:
                    // DDF files keep their file name, and the ProdSimIcon and ProdNetIcon folders
                    // are copied with their matching icons keeping their names.
                    string fileName = Path.GetFileName(fileInfo.FilePath);
                    string srcFolderName = Path.GetDirectoryName(fileInfo.FilePath);
                    string destFolderName = Path.Combine(ProjectInfo.DESCRIPTION_PATH_DDF, targetFolderName);
                    string destFilePath = Path.Combine(destFolderName, fileName);

                    if (!Directory.Exists(destFolderName))
                    {
                        DirectoryExtension.CreateAndSetEveryone(destFolderName);
                    }

                    if (!CopyFile(fileInfo.FilePath, destFilePath))
                    {
                        return false;
                    }

                    if (!CopyIconFiles(ProjectInfo.DESCRIPTION_PATH_DDF, srcFolderName, destFolderName, "ProdSimIcon", Path.GetFileNameWithoutExtension(fileInfo.FilePath), null))
                    {
                        return false;
                    }

                    if (!CopyIconFiles(ProjectInfo.DESCRIPTION_PATH_DDF, srcFolderName, destFolderName, "ProdNetIcon", Path.GetFileNameWithoutExtension(fileInfo.FilePath), null))
                    {
                        return false;
                    }
                    break;

                case FileTypeCode.EDS:
                    // EDS files are renamed from the device identity through EdsConvert, so the
                    // stored file name does not depend on the name the file was imported under.
                    var currentEdsInfo = (fileInfo as IEdsInfo)?.Basic.Device;

                    var newFileName = EdsConvert.GetEdsFileNameByEdsUnique(currentEdsInfo);
                    var renameEdsFileName = $"{newFileName}.eds";

                    srcFolderName = Path.GetDirectoryName(fileInfo.FilePath);
                    destFolderName = Path.Combine(ProjectInfo.DESCRIPTION_PATH_EIPEDS, targetFolderName);
                    var destEdsFilePath = Path.Combine(destFolderName, renameEdsFileName);

                    if (!Directory.Exists(destFolderName))
                    {
                        DirectoryExtension.CreateAndSetEveryone(destFolderName);
                    }

                    if (!CopyFile(fileInfo.FilePath, destEdsFilePath))
                    {
                        return false;
                    }

                    // Only EDS files whose vendor code equals OBLEDEX_EDS_VENDOR_CODE have icon
                    // folders copied. Files from other vendors stop after the EDS file itself.
                    if (currentEdsInfo.VendCode != EdsParser.OBLEDEX_EDS_VENDOR_CODE)
                    {
                        return true;
                    }

                    // Icons matching the original file name are copied and renamed to newFileName
                    // plus their extension; for original "DevA.eds" and new name "X", icon
                    // "DevA.bmp" becomes "X.bmp".
                    if (!CopyIconFiles(ProjectInfo.DESCRIPTION_PATH_EIPEDS, srcFolderName, destFolderName, "ProdIcon", Path.GetFileNameWithoutExtension(fileInfo.FilePath), newFileName))
                    {
                        return false;
                    }

                    if (!CopyIconFiles(ProjectInfo.DESCRIPTION_PATH_EIPEDS, srcFolderName, destFolderName, "ProdNetIcon", Path.GetFileNameWithoutExtension(fileInfo.FilePath), newFileName))
                    {
                        return false;
                    }
                    break;

                case FileTypeCode.IODD:
                    // The IODD XML keeps its name; the vendor logo and every variant's symbol and
                    // icon are copied next to it, each destination checked with IsPathInFolder so
                    // a relative name cannot leave the folder.
                    var ioddDeviceInfo = (fileInfo as Common.Interface.DescriptionFile.IODD.IIoddInfo)?.IoddModel.DeviceBasicInfo;
                    var ioddFileName = Path.GetFileName(fileInfo.FilePath);
                    var ioddSrcFolderName = Path.GetDirectoryName(fileInfo.FilePath);
                    var ioddDestFolderName = Path.Combine(ProjectInfo.DESCRIPTION_PATH_IODD, targetFolderName);
                    var ioddDestFilePath = Path.Combine(ioddDestFolderName, ioddFileName);

                    if (!Directory.Exists(ioddDestFolderName))
                    {
                        DirectoryExtension.CreateAndSetEveryone(ioddDestFolderName);
                    }

                    if (!CopyFile(fileInfo.FilePath, ioddDestFilePath))
                    {
                        return false;
                    }

                    var vendorLogoSrcFilePath = Path.Combine(ioddSrcFolderName, ioddDeviceInfo.VendorLogo);
                    var vendorLogoDestFilePath = Path.Combine(ioddDestFolderName, ioddDeviceInfo.VendorLogo);
                    if (!IsPathInFolder(ioddDestFolderName, vendorLogoDestFilePath))
                    {
                        return false;
                    }
                    if (!CopyFile(vendorLogoSrcFilePath, vendorLogoDestFilePath))
                    {
                        return false;
                    }

                    foreach (var item in ioddDeviceInfo.DeviceVariantCollection.DeviceVariants)
                    {
                        var deviceSymbolSrcFilePath = Path.Combine(ioddSrcFolderName, item.DeviceSymbol);
                        vendorLogoDestFilePath = Path.Combine(ioddDestFolderName, item.DeviceSymbol);
                        if (!IsPathInFolder(ioddDestFolderName, vendorLogoDestFilePath))
                        {
                            return false;
                        }
                        if (!CopyFile(deviceSymbolSrcFilePath, vendorLogoDestFilePath))
                        {
                            return false;
                        }
                    }
                    foreach (var item in ioddDeviceInfo.DeviceVariantCollection.DeviceVariants)
                    {
                        var deviceSymbolSrcFilePath = Path.Combine(ioddSrcFolderName, item.DeviceIcon);
                        vendorLogoDestFilePath = Path.Combine(ioddDestFolderName, item.DeviceIcon);
                        if (!IsPathInFolder(ioddDestFolderName, vendorLogoDestFilePath))
                        {
                            return false;
                        }
                        if (!CopyFile(deviceSymbolSrcFilePath, vendorLogoDestFilePath))
                        {
                            return false;
                        }
                    }
                    var ioddFileNameWithoutExt = Path.GetFileNameWithoutExtension(fileInfo.FilePath);
                    // Also copies every file in the source folder whose base name contains the
                    // XML's base name, ignoring case.
                    var fileList = Directory.GetFiles(ioddSrcFolderName).ToList();
                    foreach (var file in fileList)
                    {
                        if (Path.GetFileNameWithoutExtension(file).Contains(ioddFileNameWithoutExt, StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (!CopyFile(file, Path.Combine(ioddDestFolderName, Path.GetFileName(file))))
                            {
                                return false;
                            }
                        }
                    }
                    break;

                case FileTypeCode.ESI:
                    // ESI copying covers only the referenced files, each kept at its relative path
                    // and checked to stay inside the destination; the status argument picks the
                    // ESI base path here.
                    var referenceList = (fileInfo as IEsiInfo)?.ReferencePathList;
                    var esiSrcFolderName = Path.GetDirectoryName(fileInfo.FilePath);
                    var esiDestFolderName = Path.Combine(ProjectInfo.GetDescriptionPathEsi(isLock), targetFolderName);
                    if (!Directory.Exists(esiDestFolderName))
                    {
                        DirectoryExtension.CreateAndSetEveryone(esiDestFolderName);
                    }

                    foreach (var filePath in referenceList)
                    {
                        var esiSrcFilePath = Path.Combine(esiSrcFolderName, filePath);
                        var esiDestFilePath = Path.Combine(esiDestFolderName, filePath);
                        if (!IsPathInFolder(esiDestFolderName, esiDestFilePath))
                        {
                            return false;
                        }
                        if (!Directory.Exists(Path.GetDirectoryName(esiDestFilePath)))
                        {
                            DirectoryExtension.CreateAndSetEveryone(Path.GetDirectoryName(esiDestFilePath));
                        }

                        if (!CopyFile(esiSrcFilePath, esiDestFilePath))
                        {
                            return false;
                        }
                    }
                    break;
            }

            return true;
        }

        /// <summary>
        /// 複製圖示資料夾內與檔名相符的圖檔，來源不存在時改用預設資料夾
        /// </summary>
        private static bool CopyIconFiles(string descriptionPath, string srcFolderName, string destFolderName, string folderName, string iconNameWithoutExt, string newFileName)
        {
            // When the source has no icon folder of this name the default folder under the
            // format's description path is used; if that is missing too, nothing is copied and
            // true is returned.
            var iconSrcFolderPath = Path.Combine(srcFolderName, folderName);
            if (!Directory.Exists(iconSrcFolderPath))
            {
                iconSrcFolderPath = Path.Combine(descriptionPath, ProjectInfo.DESCRIPTION_FOLDER_DEFAULT, folderName);
                if (!Directory.Exists(iconSrcFolderPath))
                {
                    return true;
                }
            }

            var iconDestFolderPath = Path.Combine(destFolderName, folderName);
            if (!Directory.Exists(iconDestFolderPath))
            {
                DirectoryExtension.CreateAndSetEveryone(iconDestFolderPath);
            }

            // Icons are chosen by a culture-sensitive, case-sensitive prefix match on the original
            // base name, so "DevA" also matches "DevA_2.png"; no match is not an error.
            var iconFiles = new DirectoryInfo(iconSrcFolderPath).GetFiles().Where(x => x.Name.StartsWith(iconNameWithoutExt));
            if (!iconFiles.Any())
            {
                return true;
            }

            foreach (var iconFile in iconFiles)
            {
                // Without newFileName each icon keeps its own name.
                var destIconFileName = newFileName == null ? iconFile.Name : newFileName + iconFile.Extension;
                if (!CopyFile(Path.Combine(iconSrcFolderPath, iconFile.Name), Path.Combine(iconDestFolderPath, destIconFileName)))
                {
                    return false;
                }
            }

            return true;
        }

        private static bool IsPathInFolder(string folderPath, string filePath)
        {
            // Both paths are fully resolved and stripped of trailing separators, then compared
            // ignoring case. Example: folder C:\A and file C:\A\..\B\x.bmp resolve to C:\B\x.bmp
            // and fail; C:\AB\x.bmp fails too because a separator is appended to the folder before
            // the prefix check.
            var folderFullPath = Path.GetFullPath(folderPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            var fileFullPath = Path.GetFullPath(filePath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            return string.Equals(fileFullPath, folderFullPath, StringComparison.OrdinalIgnoreCase)
                   || fileFullPath.StartsWith(folderFullPath + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }

        private static bool CopyFile(string sourceFileName, string destFileName)
        {
            // A missing source counts as success, so absent icons or logos do not stop an import.
            if (!File.Exists(sourceFileName))
            {
                return true;
            }

            // This is an exact ordinal string comparison, so the same path written with different
            // case or separators still goes to the copy.
            if (sourceFileName.Equals(destFileName))
            {
                return true;
            }

            var copyResult = FileExtension.CopyAndSetFileNotReadOnly(sourceFileName, destFileName, false);
            if (!copyResult.Result)
            {
                return false;
            }

            return true;
        }

        private static string GetTargetFolderName(bool isLock)
        {
            // true selects the default folder used for locked files, false the user folder.
            return isLock ? ProjectInfo.DESCRIPTION_FOLDER_DEFAULT : ProjectInfo.DESCRIPTION_FOLDER_USER;
        }

        private static string GetTargetFolderName(DescriptionFileStatus isLock)
        {
            // Only Locked selects the default folder; NotLocked and Default both map to the user
            // folder.
            return isLock == DescriptionFileStatus.Locked
                    ? ProjectInfo.DESCRIPTION_FOLDER_DEFAULT
                    : ProjectInfo.DESCRIPTION_FOLDER_USER;
        }

        /// <summary>
        /// 從專案的目錄下匯入檔案，用以初始化專案
        /// </summary>
        private static void ImportAttachedFolder(FileTypeCode fileTypeCode, string folderPath, ref bool isNeedToSaveDb)
        {
            // Missing or empty folders return at once; each successful import sets isNeedToSaveDb,
            // and failures are logged and skipped so one bad file does not stop the rest.
            if (!Directory.Exists(folderPath))
            {
                return;
            }

            string[] fileList = Directory.GetFiles(folderPath, "*.*", SearchOption.AllDirectories);
            if (!fileList.Any())
            {
                return;
            }

            switch (fileTypeCode)
            {
                case FileTypeCode.EDS:
                    // Only names ending in ".eds" in lowercase are taken, because EndsWith here is
                    // case-sensitive; "A.EDS" is skipped.
                    var edsFileList = fileList.Where(x => Path.GetFileName(x).EndsWith(".eds"));
                    if (!edsFileList.Any())
                    {
                        return;
                    }

                    foreach (var file in edsFileList)
                    {
                        var edsInfo = Parser.EDS.EdsParser.GetEdsInfo(file);
                        if (!edsInfo.Result)
                        {
                            Log.Write(Level.Error, edsInfo.ErrorMessage);
                            continue;
                        }

                        var edsInfoResult = edsInfo.ReturnValue;
                        // An EDS whose identity is already in the repository is skipped, so
                        // loading the same project again does not import it twice.
                        if (null == edsInfoResult || DescriptionFile.RepositoryOperator.EdsDbOperator.CheckFileIsAlreadyExists(edsInfoResult.Basic.Device))
                        {
                            continue;
                        }

                        var edsImportResult = ImportEdsDescription(edsInfoResult);
                        if (edsImportResult.Result)
                        {
                            isNeedToSaveDb = true;
                        }
                        else
                        {
                            Log.Write(Level.Error, edsImportResult.ErrorMessage);
                        }
                    }
                    break;

                case FileTypeCode.IODD:
                    // IODD files are recognised only by these two name endings, and the
                    // already-exists check runs on the path before the file is parsed.
                    var ioddFileList = fileList.Where(x => Path.GetFileName(x).EndsWith("-IODD1.0.1.xml") || Path.GetFileName(x).EndsWith("-IODD1.1.xml"));
                    if (!ioddFileList.Any())
                    {
                        return;
                    }

                    foreach (var file in ioddFileList)
                    {
                        if (IoddDbOperator.CheckFileIsAlreadyExists(file))
                        {
                            continue;
                        }

                        var ioddInfo = IoddParser.GetIoddInfo(file);
                        if (!ioddInfo.Result)
                        {
                            Log.Write(Level.Error, ioddInfo.ErrorMessage);
                            continue;
                        }

                        var ioddImportResult = ImportIoddDescription(ioddInfo.ReturnValue);
                        if (ioddImportResult.Result)
                        {
                            isNeedToSaveDb = true;
                        }
                        else
                        {
                            Log.Write(Level.Error, ioddImportResult.ErrorMessage);
                        }
                    }
                    break;

                case FileTypeCode.ESI:
                    var esiXmlList = new List<string>();
                    foreach (var file in fileList) //ESI has no special file type => find all resources
                    {
                        if (EsiReader.CheckFileIsEtherCATInfo(file))
                        {
                            esiXmlList.Add(file);
                        }
                    }

                    if (!esiXmlList.Any())
                    {
                        return;
                    }

                    var esiInfoResult = new List<EtherCATInfoDescriptionsDevice>();
                    foreach (var file in esiXmlList)
                    {
                        //取出xml + 引用檔 路徑
                        var totalInfo = EsiReader.GetEsiInformation(file);
                        if (totalInfo.Result == false)
                        {
                            Log.Write(Level.Error, totalInfo.ErrorMessage);
                            continue;
                        }

                        // The device buffer is reused for each XML file and cleared before
                        // filling, so each install gets only that file's new devices.
                        esiInfoResult.Clear();

                        // 單一xml 可能解析出多個ESI Device
                        var (etherCATInfo, resultDeviceList, referencePath) = totalInfo.ReturnValue;
                        foreach (var result in resultDeviceList)
                        {
                            if (!result.Result)
                            {
                                Log.Write(Level.Warn, result.ErrorMessage);
                                continue;
                            }

                            var deviceInfo = result.ReturnValue;
                            // Devices already in the repository by vendor id, product code and
                            // revision are left out; a file whose devices all exist installs
                            // nothing.
                            if (!EsiReader.CheckFileIsAlreadyExists(etherCATInfo.Vendor.Id, deviceInfo.Type.ProductCode, deviceInfo.Type.RevisionNo))
                            {
                                esiInfoResult.Add(deviceInfo);
                            }
                        }
                        // 產生 Dia
                        if (esiInfoResult.Any())
                        {
                            var insertResult = InstallEsiDeviceList(file,
                                                                    referencePath,
                                                                    etherCATInfo.Vendor,
                                                                    etherCATInfo.Descriptions.Groups,
                                                                    esiInfoResult);

                            if (insertResult.Result)
                            {
                                isNeedToSaveDb = true;
                            }
                            else
                            {
                                Log.Write(Level.Error, insertResult.ErrorMessage);
                            }
                        }
                    }

                    break;

                case FileTypeCode.DDF:
                    // DDF folders are not imported here, and any other type also returns without
                    // work.
                    break;

                default:
                    return;
            }
        }

        private static string GetMainModuleFilepath(int processId)
        {
            // Queries WMI Win32_Process by id for ExecutablePath; the id is an int, so the
            // interpolated query holds only digits.
            var wmiProcesses = $@"SELECT ProcessId, ExecutablePath FROM Win32_Process WHERE ProcessId = {processId}";
            using (var searcher = new ManagementObjectSearcher(wmiProcesses))
            using (var results = searcher.Get())
            {
                // No matching process yields String.Empty.
                ManagementObject mo = results.OfType<ManagementObject>().FirstOrDefault();
                if (null != mo)
                {
                    return (string)mo["ExecutablePath"];
                }
            }
            return String.Empty;
        }
        #endregion Private Method
    }
}
