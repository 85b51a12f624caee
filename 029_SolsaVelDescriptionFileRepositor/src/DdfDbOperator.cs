/*
 * Stores imported device description files in the in-memory tables reached through DB.Database and
 * answers lookups over them. Rows form a chain: a device row owns version rows through DeviceId,
 * and each version owns product and user-define rows through VersionId. A user-define row owns EDS
 * links, ESI links and machine-code rows through UserDefineId, and separate version-level tables
 * tie versions to EDS or ESI ids. Import writes the whole chain for one device. The lookups walk
 * it in either direction, from a machine code, product name or EDS key up to the device id, or
 * from a device id down to its product. Most lookups read only the first version of a device and
 * that version's first product, so they rely on import having written a product for every version.
 */
#region using

using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.ProductList;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Utility.Properties;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.Define.Protocol.HWCONFIG.Ddf;
using SolsaVel.DescriptionFile.Repository.TableWrite;
using static SolsaVel.DescriptionFile.Repository.TableWrite.DB;
using SolsaVel.DescriptionFile.Structure;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;

#endregion

namespace SolsaVel.DescriptionFile.RepositoryOperator
{
    /// <summary>
    /// DescriptionFile操作類
    /// </summary>
    internal static class DdfDbOperator
    {
        #region Private Fields

        /// <summary>
        /// 產品生產商
        /// </summary>
        private static readonly string VENDER_OBLEDEX = "Obledex electronics, inc.";

        /// <summary>
        /// AS系列 Unknown Device Prod Code
        /// </summary>
        private static readonly string AS_UNKNOWN_DEVICE_PROD_CODE = "0x000002000000";

        #endregion Private Fields

        #region Public Methods

        /// <summary>
        /// Import DDF with multiple version and get return a DDF DeviceId
        /// </summary>
        /// <param name="ddfInfoList">The DDF Information List</param>
        /// <param name="isLock">
        /// If have multiple DDF version in database and lock will mark <c>true</c>, else is <c>false</c>
        /// </param>
        /// <returns>DDF device Id</returns>
        public static int ImportDdfAndGetDdfDeviceId(string folderName, List<IDdfInfo> ddfInfoList, bool isLock)
        {
            // First throws InvalidOperationException on an empty list, so at least one entry is
            // required. Only this first entry supplies the device key, the file name and the icon
            // name. Later entries add versions only.
            var ddfInfo = ddfInfoList.ToList().First();
            var folderPath = Path.GetDirectoryName(ddfInfo.FilePath);
            // The stored names keep only the base name of the source path, so a path ending in
            // Foo.xml gives Foo.ddf and Foo.png. GetProductIcon and GetUnInstallInformation later
            // drop the .png extension again, so they can try a .bmp as well.
            var fileName = Path.GetFileNameWithoutExtension(ddfInfo.FilePath) + ".ddf";
            var iconName = Path.GetFileNameWithoutExtension(ddfInfo.FilePath) + ".png";
            var deviceBasic = ddfInfo.Basic;
            var productInfo = ddfInfo.Product.ProductInformation;

            // ProdClass plus ProdCode is the device key, the same key CheckFileIsAlreadyExists and
            // GetDdfDeviceIdByDdfUnique use. Re-importing a device replaces it rather than adding
            // a second device row.
            var existRow = DB.Database.DDF_W_Devices.FirstOrDefault(x => x.ProdClass == deviceBasic.Device.ProdClass && x.ProdCode == deviceBasic.Device.ProdCode);
            if (existRow != null)
            {
                // The old device and whatever DB.RemoveDdf deletes with it go before the new rows
                // are written, so lookups by key never see two devices. The old lock flag replaces
                // the isLock argument, so a locked device stays locked across re-import.
                DB.RemoveDdf(existRow.Id);
                isLock = existRow.Lock == 1;
            }

            // 記錄DDF_W_Device的AutoId
            int ddfDeviceId = DB.Database.DDF_W_Devices.GetAutoId();

            // The device row is added before the loop because every version row below takes its
            // DeviceId from deviceRow.Id.
            var deviceRow = new DDF_W_Device()
            {
                Id = ddfDeviceId ,
                ProdClass = deviceBasic.Device.ProdClass,
                ProdCode = deviceBasic.Device.ProdCode,
                FolderName = folderName,
                FileName = fileName,
                IconName = iconName,
                Lock = isLock ? 1 : 0
            };
            DB.Database.DDF_W_Devices.Add(deviceRow);

            // One counter is reused for every table. Each row asks its own table's GetAutoId just
            // before its Add, so ids are taken per table and never shared across tables.
            int autoId = -1;
            // 寫入相關資訊
            foreach (var ddf in ddfInfoList)
            {
                //record version
                var currentFWVer = ddf.Basic.FWVer;
                // Every entry in the list becomes one version row under the same device, holding
                // that entry's firmware version. A two-entry list gives two versions, each with
                // its own product and user-define rows.
                autoId = DB.Database.DDF_W_Versions.GetAutoId();
                var versionRow = new DDF_W_Version()
                {
                    Id = autoId,
                    DeviceId = deviceRow.Id,
                    FWVer = currentFWVer
                };
                DB.Database.DDF_W_Versions.Add(versionRow);

                //record product
                var descriptionProduct = (ProductInformation)ddf.Product.ProductInformation;
                autoId = DB.Database.DDF_W_Products.GetAutoId();

                // A list of function names is joined with "." in list order, so keywords A and B
                // give "A.B". A single name is stored as is. The dot is how the readers below tell
                // a combined module from a single one.
                string prodFuncName = string.Empty;
                if (descriptionProduct.ProdFuncNameList.Any())
                {
                    descriptionProduct.ProdFuncNameList.ToList().ForEach(x =>
                    {
                        // The separator goes in only once the text is non-empty, so the first
                        // keyword has no leading dot.
                        if (prodFuncName == string.Empty)
                        {
                            prodFuncName += x.GetPrimaryKeyword();
                        }
                        else
                        {
                            prodFuncName += "." + x.GetPrimaryKeyword();
                        }
                    });
                }
                else
                {
                    prodFuncName = descriptionProduct.ProdFuncName.GetPrimaryKeyword();
                }

                DDF_W_Product productRow = new DDF_W_Product()
                {
                    Id = autoId,
                    VersionId = versionRow.Id,
                    ProdSeries = descriptionProduct.ProdSeries.GetPrimaryKeyword(),
                    ProdType = descriptionProduct.ProdType,
                    ProdCode = descriptionProduct.ProdCode,
                    ProdFuncName = prodFuncName,
                    ProdDescrName = descriptionProduct.ProdDescrNameENG,
                    ProdDescrNameCHT = descriptionProduct.ProdDescrNameCHT,
                    ProdDescrNameCHS = descriptionProduct.ProdDescrNameCHS
                };
                DB.Database.DDF_W_Products.Add(productRow);

                // record device define
                var deviceDefine = ddf.UserDefine;
                autoId = DB.Database.DDF_W_UserDefines.GetAutoId();
                // Each version gets exactly one user-define row, even when it has no EDS, ESI or
                // machine codes. CreateRelationShipWithEds and CreateRelationShipWithEsi fail on a
                // version without one.
                DDF_W_UserDefine userDefineRow = new DDF_W_UserDefine()
                {
                    Id = autoId,
                    VersionId = versionRow.Id
                };
                DB.Database.DDF_W_UserDefines.Add(userDefineRow);

                // Each EDS listed in the file's PLC section becomes a row under this version's
                // user-define row. CreateRelationShipWithEds and GetEdsListInDdf read these rows
                // later.
                deviceDefine.PLC.EdsList.ToList().ForEach(eds =>
                {
                    autoId = DB.Database.DDF_W_UserDefine_ExternalLink_EDSs.GetAutoId();
                    var userDefineEDSRow = new DDF_W_UserDefine_ExternalLink_EDS()
                    {
                        Id = autoId,
                        UserDefineId = userDefineRow.Id,
                        VendCode = eds.VendCode,
                        ProdType = eds.ProdType,
                        ProdCode = eds.ProdCode,
                        MajRev = eds.MajRev,
                        MinRev = eds.MinRev
                    };
                    DB.Database.DDF_W_UserDefine_ExternalLink_EDSs.Add(userDefineEDSRow);
                });

                // The ESI entries are stored the same way, keyed by vendor id, product code and
                // revision, for CreateRelationShipWithEsi and GetEsiListInDdf.
                deviceDefine.PLC.EsiList.ToList().ForEach(esi =>
                {
                    autoId = DB.Database.DDF_W_UserDefine_ExternalLink_ESIs.GetAutoId();
                    var userDefineESIRow = new DDF_W_UserDefine_ExternalLink_ESI()
                    {
                        Id = autoId,
                        UserDefineId = userDefineRow.Id,
                        VendorId = esi.VendorId,
                        ProductCode = esi.ProductCode,
                        RevisionNo = esi.RevisionNo
                    };
                    DB.Database.DDF_W_UserDefine_ExternalLink_ESIs.Add(userDefineESIRow);
                });

                // Each of the five machine-code kinds gets a row only when the file gives a value.
                // The Type column is what lets the code-based lookups tell module, CPU, rack and
                // power codes apart.
                if (deviceDefine.PLC.MachineCode.ModuleCode != null)
                {
                    autoId = DB.Database.DDF_W_UserDefine_MachineCodes.GetAutoId();
                    var userDefineModuleCodeRow = new DDF_W_UserDefine_MachineCode()
                    {
                        Id = autoId,
                        UserDefineId = userDefineRow.Id,
                        Code = deviceDefine.PLC.MachineCode.ModuleCode,
                        Type = MachineCodeType.Module,
                    };
                    DB.Database.DDF_W_UserDefine_MachineCodes.Add(userDefineModuleCodeRow);
                }
                if (deviceDefine.PLC.MachineCode.CpuCode != null)
                {
                    autoId = DB.Database.DDF_W_UserDefine_MachineCodes.GetAutoId();
                    var userDefineCpuCodeRow = new DDF_W_UserDefine_MachineCode()
                    {
                        Id = autoId,
                        UserDefineId = userDefineRow.Id,
                        Code = deviceDefine.PLC.MachineCode.CpuCode,
                        Type = MachineCodeType.Cpu,
                    };
                    DB.Database.DDF_W_UserDefine_MachineCodes.Add(userDefineCpuCodeRow);
                }
                if (deviceDefine.PLC.MachineCode.MainRackCode != null)
                {
                    autoId = DB.Database.DDF_W_UserDefine_MachineCodes.GetAutoId();
                    var userDefineMainRackRow = new DDF_W_UserDefine_MachineCode()
                    {
                        Id = autoId,
                        UserDefineId = userDefineRow.Id,
                        Code = deviceDefine.PLC.MachineCode.MainRackCode,
                        Type = MachineCodeType.MainRack,
                    };
                    DB.Database.DDF_W_UserDefine_MachineCodes.Add(userDefineMainRackRow);
                }
                if (deviceDefine.PLC.MachineCode.PowerCode != null)
                {
                    autoId = DB.Database.DDF_W_UserDefine_MachineCodes.GetAutoId();
                    var userDefinePowerRow = new DDF_W_UserDefine_MachineCode()
                    {
                        Id = autoId,
                        UserDefineId = userDefineRow.Id,
                        Code = deviceDefine.PLC.MachineCode.PowerCode,
                        Type = MachineCodeType.Power,
                    };
                    DB.Database.DDF_W_UserDefine_MachineCodes.Add(userDefinePowerRow);
                }
                if (deviceDefine.PLC.MachineCode.ExtensionRackCode != null)
                {
                    autoId = DB.Database.DDF_W_UserDefine_MachineCodes.GetAutoId();
                    var userDefineExtensionRackRow = new DDF_W_UserDefine_MachineCode()
                    {
                        Id = autoId,
                        UserDefineId = userDefineRow.Id,
                        Code = deviceDefine.PLC.MachineCode.ExtensionRackCode,
                        Type = MachineCodeType.ExtensionRack,
                    };
                    DB.Database.DDF_W_UserDefine_MachineCodes.Add(userDefineExtensionRackRow);
                }
            }

            // The id comes from the device row, not the last version, so all versions written here
            // resolve to the returned id.
            return ddfDeviceId;
        }

        /// <summary>
        /// 移除資料庫之EDS關聯性
        /// </summary>
        /// <param name="edsId"></param>
        public static void RemoveRelationshipWithEds(int edsId)
        {
            // Only the version-level links made by CreateRelationShipWithEds are removed. The EDS
            // list copied from the file into the user-define tables stays.
            DB.Database.DDF_W_Version_ExternalLink_EDSs.RemoveAll(x => x.EdsId == edsId);
        }

        /// <summary>
        /// 移除資料庫之ESI關聯性
        /// </summary>
        /// <param name="esiId"></param>
        public static void RemoveRelationshipWithEsi(int esiId)
        {
            // Like the EDS case, this clears only version-level ESI links and leaves the file's
            // own ESI list alone.
            DB.Database.DDF_W_Version_ExternalLink_ESIs.RemoveAll(x => x.EsiId == esiId);
        }

        /// <summary>
        /// 建立DDF檔與EDS的連結
        /// </summary>
        /// <param name="ddfId"></param>
        /// <param name="edsId"></param>
        /// <param name="eds"></param>
        /// <returns></returns>
        public static MyResult CreateRelationShipWithEds(int ddfId, int edsId, IEds eds)
        {
            //取得ddfId對應到的DDF_W_Device資料
            var deviceRow = DB.Database.DDF_W_Devices.FirstOrDefault(x => x.Id == ddfId);
            // The checks run in chain order, device, then versions, then user define, and each
            // failure names the table where the chain broke.
            if (deviceRow == null)
            {
                return MyResult.Failure("Cannot find mapping DDF_W_Devices");
            }
            var versionsByDevice = DB.Database.DDF_W_Versions.Where(x => x.DeviceId == deviceRow.Id);
            if (!versionsByDevice.Any())
            {
                return MyResult.Failure("Cannot find version information in DDF_W_Versions");
            }
            // Every version of the device is linked, not just the first one, so the EDS stays
            // reachable from whichever firmware version is in use.
            foreach (var versionRow in versionsByDevice)
            {
                var userDefineRow = DB.Database.DDF_W_UserDefines.FirstOrDefault(x => x.VersionId == versionRow.Id);
                if (userDefineRow == null)
                {
                    // Returning here leaves in place any links already added for earlier versions
                    // in this loop.
                    return MyResult.Failure("Cannot find user defined information in DDF_W_UserDefines");
                }
                // The EDS matches only when all five fields agree with one the file itself already
                // lists. A link row is added only when the file does not list it, so an EDS that
                // differs only in MinRev still gets a link.
                var hasEds = DB.Database.DDF_W_UserDefine_ExternalLink_EDSs.Any(x =>
                x.UserDefineId == userDefineRow.Id &&
                x.MajRev == eds.MajRev &&
                x.MinRev == eds.MinRev &&
                x.ProdCode == eds.ProdCode &&
                x.ProdType == eds.ProdType &&
                x.VendCode == eds.VendCode);

                if (!hasEds)
                {
                    var autoId = DB.Database.DDF_W_Version_ExternalLink_EDSs.GetAutoId();
                    var externalLinkEdsRow = new DDF_W_Version_ExternalLink_EDS()
                    {
                        Id = autoId,
                        EdsId = edsId,
                        VersionId = versionRow.Id
                    };
                    // No check is made for an earlier link with the same EdsId and version, so
                    // calling this twice for the same pair adds two link rows.
                    DB.Database.DDF_W_Version_ExternalLink_EDSs.Add(externalLinkEdsRow);
                }
            }
            return MyResult.OK();
        }

        /// <summary>
        /// 建立DDF檔與ESI的連結
        /// </summary>
        /// <param name="ddfId"></param>
        /// <param name="esiId"></param>
        /// <param name="esi"></param>
        /// <returns></returns>
        public static MyResult CreateRelationShipWithEsi(int ddfId, int esiId, IEsi esi)
        {
            //取得ddfId對應到的DDF_W_Device資料
            var deviceRow = DB.Database.DDF_W_Devices.FirstOrDefault(x => x.Id == ddfId);
            // Same chain checks as the EDS version, failing at the first missing device, version
            // or user-define row.
            if (deviceRow == null)
            {
                return MyResult.Failure("Cannot find mapping DDF_W_Devices");
            }
            var versionsByDevice = DB.Database.DDF_W_Versions.Where(x => x.DeviceId == deviceRow.Id);
            if (!versionsByDevice.Any())
            {
                return MyResult.Failure("Cannot find version information in DDF_W_Versions");
            }
            foreach (var versionRow in versionsByDevice)
            {
                var userDefineRow = DB.Database.DDF_W_UserDefines.FirstOrDefault(x => x.VersionId == versionRow.Id);
                if (userDefineRow == null)
                {
                    return MyResult.Failure("Cannot find user defined information in DDF_W_UserDefines");
                }
                // An ESI counts as already listed when vendor id, product code and revision number
                // all match a row copied from the file. Only unlisted ones get a version link.
                var hasEsi = DB.Database.DDF_W_UserDefine_ExternalLink_ESIs.Any(x =>
                x.UserDefineId == userDefineRow.Id &&
                x.ProductCode == esi.ProductCode &&
                x.RevisionNo == esi.RevisionNo &&
                x.VendorId == esi.VendorId);

                if (!hasEsi)
                {
                    var autoId = DB.Database.DDF_W_Version_ExternalLink_ESIs.GetAutoId();
                    var externalLinkEsiRow = new DDF_W_Version_ExternalLink_ESI()
                    {
                        Id = autoId,
                        EsiId = esiId,
                        VersionId = versionRow.Id
                    };
                    // Links are per version, so a device with three versions gets up to three link
                    // rows for the same esiId.
                    DB.Database.DDF_W_Version_ExternalLink_ESIs.Add(externalLinkEsiRow);
                }
            }
            return MyResult.OK();
        }

        /// <summary>
        /// 清除所有DDF資料庫資料
        /// </summary>
        public static void ClearAll()
        {
            // The whole clear is left to DB.ClearAllDdf, which covers every DDF table.
            DB.ClearAllDdf();
        }

        /// <summary>
        /// Removes the row.
        /// </summary>
        /// <param name="ddfDeviceId"></param>
        public static void RemoveRow(int ddfDeviceId)
        {
            // The device id goes straight to DB.RemoveDdf, the same call the import uses to
            // replace a device.
            DB.RemoveDdf(ddfDeviceId);
        }

        /// <summary>
        /// 根據ProdCode檢查檔案是否重複
        /// </summary>
        /// <param name="prodCode">ProdCode</param>
        /// <returns>是否存在</returns>
        public static bool CheckFileExistedByProdCode(string prodCode)
        {
            // The check is on product rows, so a device with several versions matches when any
            // version's product carries the code. ProdClass is ignored here, unlike
            // CheckFileIsAlreadyExists.
            return DB.Database.DDF_W_Products.Any(x => x.ProdCode == prodCode);
        }

        /// <summary>
        /// Gets the product icon.
        /// </summary>
        /// <param name="deviceId">The DDF Device ID.</param>
        /// <param name="attribute">The attribute.</param>
        /// <returns></returns>
        public static Image GetProductIcon(int deviceId, string attribute)
        {
            Image result = null;

            DDF_W_Device row = DB.Database.DDF_W_Devices.FirstOrDefault(x => x.Id == deviceId);
            // Null comes back only when the device id is unknown. A known device always gets an
            // image, real or placeholder.
            if (row == null)
            {
                return null;
            }

            // The stored extension is dropped so both image formats can be tried with the same
            // base name.
            string iconName = Path.GetFileNameWithoutExtension(row.IconName);

            // attribute is a subfolder under the device folder, for example the "ProdNetIcon" used
            // by the product-list methods. Different callers can keep different icons for one
            // device this way.
            string dir = Path.Combine(ProjectInfo.DESCRIPTION_PATH_DDF, row.FolderName, attribute);

            string pngFile = Path.Combine(dir, iconName + ".png");
            string bmpFile = Path.Combine(dir, iconName + ".bmp");

            // PNG wins over BMP when both exist. With neither present, the shared
            // Resources.Unknown image is returned.
            if (File.Exists(pngFile))
            {
                result = pngFile.GetImage();
            }
            else if (File.Exists(bmpFile))
            {
                result = bmpFile.GetImage();
            }
            else
            {
                result = Resources.Unknown;
            }

            return result;
        }

        /// <summary>
        /// Gets the DDF file path.
        /// </summary>
        /// <param name="deviceId">The DDF Device ID.</param>
        /// <returns></returns>
        public static string GetDdfFilePath(int deviceId)
        {
            // The path is built from the stored folder and file names, so it points where import
            // recorded the file, relative to DESCRIPTION_PATH_DDF.
            DDF_W_Device row = DB.Database.DDF_W_Devices.FirstOrDefault(x => x.Id == deviceId);
            return Path.Combine(ProjectInfo.DESCRIPTION_PATH_DDF, row.FolderName, row.FileName);
        }

        /// <summary>
        /// Gets the DDF DeviceId by Product Code.
        /// </summary>
        /// <param name="prodCode">The Product Code.</param>
        /// <returns></returns>
        public static MyResult<int> GetDeviceIdByProdCode(string prodCode)
        {
            // An exact ProdCode match is preferred. Only when none exists does the lookup fall
            // back to the device stored under the AS unknown-device code.
            DDF_W_Device result = DB.Database.DDF_W_Devices.FirstOrDefault(x => x.ProdCode.Equals(prodCode));
            if (result != null)
            {
                return MyResult<int>.OK(result.Id);
            }
            // The fallback makes any unmatched code resolve to the unknown-device DDF when that
            // DDF is installed. Failure, with an empty message, comes only when neither row
            // exists.
            DDF_W_Device others = DB.Database.DDF_W_Devices.FirstOrDefault(x => x.ProdCode.Equals(AS_UNKNOWN_DEVICE_PROD_CODE));
            if (others != null)
            {
                return MyResult<int>.OK(others.Id);
            }
            return MyResult<int>.Failure(string.Empty);
        }

        /// <summary>
        /// Gets the type of the device.
        /// </summary>
        /// <param name="ddfDeviceId">The DDF device identifier.</param>
        /// <returns></returns>
        public static RoughProductSeries GetDeviceType(int ddfDeviceId)
        {
            // The first version and that version's first product stand for the device. The device
            // is expected to have both rows, as import always writes them together.
            var versionRow = DB.Database.DDF_W_Versions.FirstOrDefault(x => x.DeviceId == ddfDeviceId);
            var productRow = DB.Database.DDF_W_Products.FirstOrDefault(x => x.VersionId == versionRow.Id);

            // The stored ProdSeries text is turned back into the enum by its primary keyword, the
            // reverse of what import did when writing ProdSeries.
            return productRow.ProdSeries.GetEnumValueFromPrimaryKeyword<RoughProductSeries>();
        }

        /// <summary>
        /// Gets the product code by DDF deviceId.
        /// </summary>
        /// <param name="deviceId">The device identifier.</param>
        /// <returns></returns>
        public static string GetProductCodeByDdfDeviceId(int deviceId)
        {
            // The code comes from the product row, which import fills from the file's product
            // section, not from the device row's ProdCode.
            var versionRow = DB.Database.DDF_W_Versions.FirstOrDefault(x => x.DeviceId == deviceId);
            var productRow = DB.Database.DDF_W_Products.FirstOrDefault(x => x.VersionId == versionRow.Id);

            return productRow.ProdCode;
        }

        /// <summary>
        /// Gets the detail module type by DDF deviceId.
        /// </summary>
        /// <param name="ddfDeviceId">The DDF device identifier.</param>
        /// <param name="isCpuFirst"></param>
        /// <returns></returns>
        public static DetailModuleType GetDetailModuleTypeByDdfDeviceId(int ddfDeviceId, bool isCpuFirst)
        {
            DDF_W_Version versionRow = DB.Database.DDF_W_Versions.FirstOrDefault(x => x.DeviceId == ddfDeviceId);
            var productRow = DB.Database.DDF_W_Products.FirstOrDefault(x => x.VersionId == versionRow.Id);

            DetailModuleType result = DetailModuleType.Unknown;

            // A dot means import joined several function names into one, so the device is a
            // combined module. isCpuFirst then picks between the two NIO7 variants. A single name
            // is mapped straight from its keyword.
            if (productRow.ProdFuncName.Contains("."))
            {
                result = isCpuFirst ? DetailModuleType.NIO7CPU : DetailModuleType.NIO7;
            }
            else
            {
                result = productRow.ProdFuncName.GetEnumValueFromPrimaryKeyword<DetailModuleType>();
            }

            return result;
        }

        /// <summary>
        /// 查詢引用的DDF檔案是否存在(ProdClass、ProdCode判別重複)
        /// </summary>
        /// <param name="ddfDevice">ddfDevice</param>
        /// <returns>是否存在</returns>
        public static bool CheckFileIsAlreadyExists(IDdfDevice ddfDevice)
        {
            // Uses the same ProdClass plus ProdCode key that ImportDdfAndGetDdfDeviceId replaces
            // on, so true means an import would overwrite a device.
            var deviceRow = DB.Database.DDF_W_Devices.Any(x => x.ProdClass == ddfDevice.ProdClass && x.ProdCode == ddfDevice.ProdCode);
            return deviceRow;
        }

        /// <summary>
        /// 根據CpuProdCode搜尋DDF群組（Network View 主機編輯器下拉清單）
        /// </summary>
        /// <param name="prodCode"></param>
        /// <returns></returns>
        public static IList<DeviceViewProductInfo> GetProductListByCpuProdCode(string prodCode)
        {
            List<DeviceViewProductInfo> result = new List<DeviceViewProductInfo>();
            var deviceRow = DB.Database.DDF_W_Devices.FirstOrDefault(x => x.ProdCode == prodCode);
            // An unknown code gives an empty list, not null, so callers can bind it straight away.
            if (deviceRow == null)
            {
                return result;
            }

            DDF_W_Version versionRow = DB.Database.DDF_W_Versions.FirstOrDefault(x => x.DeviceId == deviceRow.Id);
            DDF_W_Product productRow = DB.Database.DDF_W_Products.FirstOrDefault(x => x.VersionId == versionRow.Id);

            // For an IFD-series device the list is left empty.
            if (productRow.ProdSeries.Equals(RoughProductSeries.IFD.GetPrimaryKeyword()))
            {
                return result;
            }

            // Every installed device is scanned, and its first version's product decides
            // membership. The result therefore holds every device in the same series as the given
            // one, including that device itself.
            foreach (var device in DB.Database.DDF_W_Devices)
            {
                var version = DB.Database.DDF_W_Versions.FirstOrDefault(x => x.DeviceId == device.Id);
                var product = DB.Database.DDF_W_Products.FirstOrDefault(x => x.VersionId == version.Id);

                if (product.ProdSeries.Equals(productRow.ProdSeries))
                {
                    DetailModuleType type = DetailModuleType.Unknown;

                    // For a combined name such as "CPU.EIP", the first segment that neither
                    // contains "CPU" nor is blank gives the network type, here "EIP". When every
                    // segment contains "CPU", the type stays Unknown.
                    if (product.ProdFuncName.Contains("."))
                    {
                        var networkType = product.ProdFuncName.Split('.').FirstOrDefault(x => !x.Contains("CPU") && !string.IsNullOrWhiteSpace(x));
                        if (networkType != null)
                        {
                            type = networkType.GetEnumValueFromPrimaryKeyword<DetailModuleType>();
                        }
                    }
                    else
                    {
                        type = product.ProdFuncName.GetEnumValueFromPrimaryKeyword<DetailModuleType>();
                    }

                    //(XGT-11256)修改Network Module產品圖案, 暫時直接移除CDP021
                    DeviceViewProductInfo data = new DeviceViewProductInfo()
                    {
                        VendorName = VENDER_OBLEDEX,
                        ProductType = type,
                        ProductName = product.ProdType,
                        DeviceId = device.Id,
                        ProductIcon = type == DetailModuleType.BspecCdp021 ? null : GetProductIcon(device.Id, "ProdNetIcon")
                    };
                    // Entries keep the order of the device table, so the list order follows
                    // installation order.
                    result.Add(data);
                }
            }

            return result;
        }

        /// <summary>
        /// 根據CpuProdCode搜尋DDF群組
        /// </summary>
        /// <param name="prodCode"></param>
        /// <param name="detailModuleType"></param>
        /// <returns></returns>
        public static IList<DeviceViewProductInfo> GetProductListByProdCodeAndDetailModuleType(string prodCode, DetailModuleType detailModuleType)
        {
            List<DeviceViewProductInfo> result = new List<DeviceViewProductInfo>();
            // Unlike GetProductListByCpuProdCode, no series is excluded here.
            var deviceRow = DB.Database.DDF_W_Devices.FirstOrDefault(x => x.ProdCode == prodCode);

            if (deviceRow == null)
            {
                return result;
            }

            DDF_W_Version versionRow = DB.Database.DDF_W_Versions.FirstOrDefault(x => x.DeviceId == deviceRow.Id);
            // The series of the given device is the filter used for every other device below.
            string prodSeries = DB.Database.DDF_W_Products.FirstOrDefault(x => x.VersionId == versionRow.Id).ProdSeries;

            foreach (var device in DB.Database.DDF_W_Devices)
            {
                var version = DB.Database.DDF_W_Versions.FirstOrDefault(x => x.DeviceId == device.Id);
                var product = DB.Database.DDF_W_Products.FirstOrDefault(x => x.VersionId == version.Id);

                if (product.ProdSeries.Equals(prodSeries))
                {
                    DetailModuleType type = DetailModuleType.Unknown;

                    if (product.ProdFuncName.Contains("."))
                    {
                        // The module type is worked out the same way as in
                        // GetProductListByCpuProdCode, so both lists agree on which devices count
                        // as which type.
                        var networkType = product.ProdFuncName.Split('.').FirstOrDefault(x => !x.Contains("CPU") && !string.IsNullOrWhiteSpace(x));
                        if (networkType != null)
                        {
                            type = networkType.GetEnumValueFromPrimaryKeyword<DetailModuleType>();
                        }
                    }
                    else
                    {
                        type = product.ProdFuncName.GetEnumValueFromPrimaryKeyword<DetailModuleType>();
                    }

                    // Only devices whose type equals the requested one are kept. The entry reports
                    // the requested type, which is the same value.
                    if (type == detailModuleType)
                    {
                        DeviceViewProductInfo data = new DeviceViewProductInfo()
                        {
                            VendorName = VENDER_OBLEDEX,
                            ProductType = detailModuleType,
                            ProductName = product.ProdType,
                            DeviceId = device.Id,
                            ProductIcon = GetProductIcon(device.Id, "ProdNetIcon")
                        };
                        result.Add(data);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 根據CPU模組機種代碼查詢DDF之DDF DeviceId
        /// </summary>
        /// <param name="cpuModuleNo"></param>
        /// <returns></returns>
        public static int GetDeviceIdByCpuModuleNo(string cpuModuleNo)
        {
            // Only CPU-type machine-code rows are matched, so the same code stored as a module or
            // power code is ignored.
            IEnumerable<DDF_W_UserDefine_MachineCode> machineCode = DB.Database.DDF_W_UserDefine_MachineCodes.Where(x => x.Code.Equals(cpuModuleNo) && x.Type == MachineCodeType.Cpu);
            if (machineCode.Any())
            {
                // Each match is followed up the chain: machine code, user define, version, device.
                foreach (var machineCodeRow in machineCode)
                {
                    var userDefineRow = DB.Database.DDF_W_UserDefines.FirstOrDefault(x => x.Id == machineCodeRow.UserDefineId);
                    if (userDefineRow == null)
                    {
                        // A missing link ends the whole search rather than moving to the next
                        // match, and the method then returns -1.
                        break;
                    }
                    var versionRow = DB.Database.DDF_W_Versions.FirstOrDefault(x => x.Id == userDefineRow.VersionId);
                    if (versionRow == null)
                    {
                        break;
                    }
                    var deviceRow = DB.Database.DDF_W_Devices.FirstOrDefault(x => x.Id == versionRow.DeviceId);
                    if (deviceRow == null)
                    {
                        break;
                    }
                    // The device's versions are scanned until one has a product row. The id
                    // returned equals deviceRow.Id, since the versions were filtered on it.
                    foreach (var version in DB.Database.DDF_W_Versions.Where(x => x.DeviceId == deviceRow.Id))
                    {
                        if (DB.Database.DDF_W_Products.FirstOrDefault(x => x.VersionId == version.Id) != null)
                        {
                            return version.DeviceId;
                        }
                    }
                }
            }

            // -1 means no CPU machine code led to a device with a product.
            return -1;
        }

        /// <summary>
        /// 根據硬體設定查詢DDF之DDF DeviceId
        /// </summary>
        /// <param name="moduleMachineCode"></param>
        /// <param name="prodSeries"></param>
        /// <returns></returns>
        public static MyResult<int> GetDdfDeviceIdByModuleMachineCode(string moduleMachineCode, string prodSeries)
        {
            // Only module-type machine-code rows are searched, and the same chain walk as
            // GetDeviceIdByCpuModuleNo follows.
            IEnumerable<DDF_W_UserDefine_MachineCode> machineCode = DB.Database.DDF_W_UserDefine_MachineCodes.Where(x => x.Code.Equals(moduleMachineCode) && x.Type == MachineCodeType.Module);
            if (machineCode.Any())
            {
                foreach (var machineCodeRow in machineCode)
                {
                    var userDefineRow = DB.Database.DDF_W_UserDefines.FirstOrDefault(x => x.Id == machineCodeRow.UserDefineId);
                    if (userDefineRow == null)
                    {
                        // As in the CPU lookup, a broken chain stops all remaining matches and
                        // goes to the unknown-device fallback.
                        break;
                    }
                    var versionRow = DB.Database.DDF_W_Versions.FirstOrDefault(x => x.Id == userDefineRow.VersionId);
                    if (versionRow == null)
                    {
                        break;
                    }
                    var deviceRow = DB.Database.DDF_W_Devices.FirstOrDefault(x => x.Id == versionRow.DeviceId);
                    if (deviceRow == null)
                    {
                        break;
                    }
                    foreach (var version in DB.Database.DDF_W_Versions.Where(x => x.DeviceId == deviceRow.Id))
                    {
                        // The product series is upper-cased before a substring test, so prodSeries
                        // must be upper case to match: a series "As300" becomes "AS300" and
                        // matches "AS" but never "as".
                        if (DB.Database.DDF_W_Products.FirstOrDefault(x => x.VersionId == version.Id && x.ProdSeries.ToUpperInvariant().Contains(prodSeries)) != null)
                        {
                            return MyResult<int>.OK(version.DeviceId);
                        }
                    }
                }
            }

            // With no matching module code, the device whose product is named "Unknown Device" is
            // returned. Failure comes only when that device is not installed either.
            var unknownProductRow = DB.Database.DDF_W_Products.FirstOrDefault(x => x.ProdType == "Unknown Device");
            if (unknownProductRow != null)
            {
                var unknownVersionRow = DB.Database.DDF_W_Versions.FirstOrDefault(x => x.Id == unknownProductRow.VersionId);
                if (unknownVersionRow != null)
                {
                    return MyResult<int>.OK(unknownVersionRow.DeviceId);
                }
            }
            return MyResult<int>.Failure("There are not mapping DDF in database.");
        }

        /// <summary>
        /// Determines whether [is unknown device] [the specified DDF device identifier].
        /// </summary>
        /// <param name="ddfDeviceId">The DDF device identifier.</param>
        /// <returns></returns>
        public static bool IsUnknownDevice(int ddfDeviceId)
        {
            // Every version of the device is checked, not just the first, so the device counts as
            // unknown when any version's product has that name.
            var versionRows = DB.Database.DDF_W_Versions.Where(x => x.DeviceId == ddfDeviceId);
            if (!versionRows.Any())
            {
                // An unknown id, with no versions, is reported as not unknown.
                return false;
            }

            foreach (var version in versionRows)
            {
                var product = DB.Database.DDF_W_Products.FirstOrDefault(x => x.VersionId == version.Id);
                if (product != null && product.ProdType == "Unknown Device")
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the DDF device identifier by power machine code.
        /// </summary>
        /// <param name="moduleId"></param>
        /// <param name="prodSeries"></param>
        /// <returns></returns>
        public static int GetDeviceIdByMachineCodePwr(string moduleId, string prodSeries)
        {
            int result = -1;
            // Only the first power-code row with this code is tried. If its product's series does
            // not match, other rows sharing the code are never looked at.
            var machineCodeRow = DB.Database.DDF_W_UserDefine_MachineCodes.FirstOrDefault(x => x.Code.Equals(moduleId) && x.Type == MachineCodeType.Power);
            if (machineCodeRow == null)
            {
                return result;
            }
            var userDefineRow = DB.Database.DDF_W_UserDefines.FirstOrDefault(x => x.Id == machineCodeRow.UserDefineId);
            if (userDefineRow == null)
            {
                return result;
            }
            // The same upper-case substring test on ProdSeries as in
            // GetDdfDeviceIdByModuleMachineCode, so prodSeries must be upper case here too.
            if (DB.Database.DDF_W_Products.FirstOrDefault(x => x.VersionId == userDefineRow.VersionId && x.ProdSeries.ToUpperInvariant().Contains(prodSeries)) == null)
            {
                return result;
            }
            var versionRow = DB.Database.DDF_W_Versions.FirstOrDefault(x => x.Id == userDefineRow.VersionId);
            if (versionRow == null)
            {
                return result;
            }

            result = versionRow.DeviceId;

            return result;
        }

        /// <summary>
        /// Gets the device description.
        /// </summary>
        /// <param name="deviceId">The device identifier.</param>
        /// <returns></returns>
        public static string GetDeviceDescription(int deviceId)
        {
            // The two misses give different results: "(null)" when the device has no version, an
            // empty string when the version has no product.
            var versionRow = DB.Database.DDF_W_Versions.FirstOrDefault(x => x.DeviceId == deviceId);
            if (versionRow == null)
            {
                return "(null)";
            }
            var productRow = DB.Database.DDF_W_Products.Where(x => x.VersionId == versionRow.Id).FirstOrDefault();
            if (productRow == null)
            {
                return string.Empty;
            }
            // Only the exact UI culture names zh-TW and zh-CN pick the Chinese texts. Other
            // cultures, including neutral "zh", get the English one.
            if (CultureInfo.CurrentUICulture.ToString().Equals("zh-TW"))
            {
                return productRow.ProdDescrNameCHT;
            }
            else if (CultureInfo.CurrentUICulture.ToString().Equals("zh-CN"))
            {
                return productRow.ProdDescrNameCHS;
            }
            return productRow.ProdDescrName;
        }

        /// <summary>
        /// Gets the eds list in DDF.(Only for PLC DDF.)
        /// </summary>
        /// <param name="ddfDeviceId">The DDF device identifier.</param>
        /// <returns></returns>
        public static List<IEds> GetEdsListInDdf(int ddfDeviceId)
        {
            var result = new List<IEds>();
            // Only the first version's user-define row is read, so EDS entries listed only by
            // later versions do not appear.
            var versionRow = DB.Database.DDF_W_Versions.FirstOrDefault(x => x.DeviceId == ddfDeviceId);
            var userDefineRow = DB.Database.DDF_W_UserDefines.FirstOrDefault(x => x.VersionId == versionRow.Id);
            if (userDefineRow == null)
            {
                return result;
            }
            var userDefineExternalLinkEdsRows = DB.Database.DDF_W_UserDefine_ExternalLink_EDSs.Where(x => x.UserDefineId == userDefineRow.Id);
            if (userDefineExternalLinkEdsRows == null)
            {
                return result;
            }
            foreach (var row in userDefineExternalLinkEdsRows)
            {
                // New Eds objects are built from the stored columns, so changing them does not
                // change the table.
                var eds = new Eds()
                {
                    VendCode = row.VendCode,
                    ProdType = row.ProdType,
                    ProdCode = row.ProdCode,
                    MajRev = row.MajRev,
                    MinRev = row.MinRev
                };
                result.Add(eds);
            }
            return result;
        }

        /// <summary>
        /// Gets the esi list in DDF.(Only for PLC DDF.)
        /// </summary>
        /// <param name="ddfDeviceId">The DDF device identifier.</param>
        /// <returns></returns>
        public static List<IEsi> GetEsiListInDdf(int ddfDeviceId)
        {
            var result = new List<IEsi>();
            // Like the EDS list, only the first version's ESI entries are returned.
            var versionRow = DB.Database.DDF_W_Versions.FirstOrDefault(x => x.DeviceId == ddfDeviceId);
            var userDefineRow = DB.Database.DDF_W_UserDefines.FirstOrDefault(x => x.VersionId == versionRow.Id);
            if (userDefineRow == null)
            {
                return result;
            }
            var userDefineExternalLinkEsiRows = DB.Database.DDF_W_UserDefine_ExternalLink_ESIs.Where(x => x.UserDefineId == userDefineRow.Id);
            if (userDefineExternalLinkEsiRows == null)
            {
                return result;
            }
            foreach (var row in userDefineExternalLinkEsiRows)
            {
                var esi = new Esi()
                {
                    VendorId = row.VendorId,
                    ProductCode = row.ProductCode,
                    RevisionNo = row.RevisionNo
                };
                result.Add(esi);
            }
            return result;
        }

        /// <summary>
        /// Gets the eds with DDF device identifier list.
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<(int DdfDeviceId, IEds Eds)> GetEdsWithDdfDeviceIdList()
        {
            var result = new List<(int DdfDeviceId, IEds Eds)>();
            // Every EDS row from every imported file is read, across all devices and versions.
            var rows = DB.Database.DDF_W_UserDefine_ExternalLink_EDSs;
            foreach (var row in rows)
            {
                var eds = new Eds()
                {
                    VendCode = row.VendCode,
                    ProdType = row.ProdType,
                    ProdCode = row.ProdCode,
                    MajRev = row.MajRev,
                    MinRev = row.MinRev
                };

                // Each row's user-define id is walked up to its device, so an EDS listed by
                // several versions of one device maps to one device id.
                var ddfDeviceIdResult = GetDdfDeviceIdByUserDefineId(row.UserDefineId);

                var ddfDeviceId = ddfDeviceIdResult.ReturnValue;

                // Pairs are deduplicated on device id plus all five EDS fields. A device whose
                // three versions list the same EDS gives one entry, and the same EDS under two
                // devices gives two.
                if (!result.Any(x => x.DdfDeviceId == ddfDeviceId && x.Eds.VendCode == eds.VendCode && x.Eds.ProdCode == eds.ProdCode && x.Eds.ProdType == eds.ProdType && x.Eds.MajRev == eds.MajRev && x.Eds.MinRev == eds.MinRev))
                {
                    result.Add((ddfDeviceId, eds));
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the esi with DDF device identifier list.
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<(int DdfDeviceId, IEsi Esi)> GetEsiWithDdfDeviceIdList()
        {
            var result = new List<(int DdfDeviceId, IEsi Esi)>();
            // Works like GetEdsWithDdfDeviceIdList, but over the ESI rows.
            var rows = DB.Database.DDF_W_UserDefine_ExternalLink_ESIs;
            foreach (var row in rows)
            {
                var esi = new Esi()
                {
                    VendorId = row.VendorId,
                    ProductCode = row.ProductCode,
                    RevisionNo = row.RevisionNo
                };

                var ddfDeviceIdResult = GetDdfDeviceIdByUserDefineId(row.UserDefineId);
                var ddfDeviceId = ddfDeviceIdResult.ReturnValue;

                // ESI pairs count as duplicates when device id, vendor id, product code and
                // revision number all match.
                if (!result.Any(x => x.DdfDeviceId == ddfDeviceId && x.Esi.VendorId == esi.VendorId && x.Esi.ProductCode == esi.ProductCode && x.Esi.RevisionNo == esi.RevisionNo))
                {
                    result.Add((ddfDeviceId, esi));
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the product list for Network View by DDF deviceId.
        /// </summary>
        /// <param name="deviceId">The DDF device identifier.</param>
        /// <returns></returns>
        public static CpuProductInfo GetNetworkViewProductList(int deviceId)
        {
            DDF_W_Version versionRow = DB.Database.DDF_W_Versions.FirstOrDefault(x => x.DeviceId == deviceId);
            CpuProductInfo result = new CpuProductInfo();

            DDF_W_Product productRow = DB.Database.DDF_W_Products.FirstOrDefault(x => x.VersionId == versionRow.Id);

            // Null, not an empty object, comes back when the device has no product, and likewise
            // below when it is neither NIO nor CPU.
            if (productRow == null)
            {
                return null;
            }

            result.DeviceId = deviceId;

            // "NIO" is tested before "CPU", so a combined function name containing both, such as
            // "NIO.CPU", is reported as NIO.
            if (productRow.ProdFuncName.Contains("NIO"))
            {
                result.ProductType = "NIO";
                // ProductSeries is worked out from the series text's prefix, not from a keyword
                // lookup, so series such as "AS300" map to AS.
                result.ProductSeries = GetDeviceTypeByProdSeries(productRow.ProdSeries);
            }
            else if (productRow.ProdFuncName.Contains("CPU"))
            {
                result.ProductType = "CPU";
                result.ProductSeries = GetDeviceTypeByProdSeries(productRow.ProdSeries);
            }
            else
            {
                return null;
            }
            result.Vendor = VENDER_OBLEDEX;
            result.DescriptionENG = productRow.ProdDescrName;
            result.DescriptionCHT = productRow.ProdDescrNameCHT;
            result.DescriptionCHS = productRow.ProdDescrNameCHS;
            result.ProductName = productRow.ProdType;

            return result;
        }

        /// <summary>
        /// 根據功能卡名稱取得DDF DeviceId
        /// </summary>
        /// <param name="functionCardName">功能卡名稱</param>
        /// <returns>DDF_W_Device.Id</returns>
        public static int GetFunctionCardDeviceId(string functionCardName)
        {
            int result = -1;
            // The function-card name is matched against ProdType, the product name field, and the
            // first matching product decides the result.
            DDF_W_Product productRow = DB.Database.DDF_W_Products.FirstOrDefault(x => x.ProdType == functionCardName);
            if (productRow == null)
            {
                return result;
            }
            long versionId = productRow.VersionId;
            DDF_W_Version versionRow = DB.Database.DDF_W_Versions.FirstOrDefault(x => x.Id == versionId);
            if (versionRow == null)
            {
                return result;
            }
            result = versionRow.DeviceId;

            return result;
        }

        /// <summary>
        /// For UT
        /// </summary>
        public static void ResetAll()
        {
            // ResetAll is another name for ClearAll and clears everything too.
            ClearAll();
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// 根據ProdName來取得DDF的DeviceId
        /// </summary>
        /// <param name="prodName">設備名稱</param>
        /// <returns></returns>
        public static int GetDdfDeviceId(string prodName)
        {
            // The first product whose ProdType equals the name decides the result. Each hop to the
            // version and then the device is checked, and -1 is returned at the first miss.
            var productRow = DB.Database.DDF_W_Products.FirstOrDefault(x => x.ProdType == prodName);
            if (productRow == null)
            {
                return -1;
            }
            var versionRow = DB.Database.DDF_W_Versions.FirstOrDefault(x => x.Id == productRow.VersionId);
            if (versionRow == null)
            {
                return -1;
            }
            var deviceRow = DB.Database.DDF_W_Devices.FirstOrDefault(x => x.Id == versionRow.DeviceId);
            if (deviceRow == null)
            {
                return -1;
            }

            return deviceRow.Id;
        }

        /// <summary>
        /// Gets the name of the device.
        /// </summary>
        /// <param name="deviceId">The device identifier.</param>
        /// <returns></returns>
        public static string GetDeviceName(int deviceId)
        {
            string result = String.Empty;

            var deviceRow = DB.Database.DDF_W_Devices.FirstOrDefault(x => x.Id == deviceId);
            // The first version of the device supplies the product whose ProdType is returned as
            // the name.
            var versionRow = DB.Database.DDF_W_Versions.FirstOrDefault(x => x.DeviceId == deviceRow.Id);
            if (versionRow == null)
            {
                return result;
            }

            var productRow = DB.Database.DDF_W_Products.FirstOrDefault(x => x.VersionId == versionRow.Id);
            if (productRow == null)
            {
                return result;
            }

            result = productRow.ProdType;

            return result;
        }

        /// <summary>
        /// Gets the type of the device.
        /// </summary>
        /// <param name="cpuCode">The cpu code.</param>
        /// <returns></returns>
        public static DeviceType GetDeviceTypeByCpuCode(string cpuCode)
        {
            // Blank input and every miss along the chain give Unsupported, so callers get one
            // value for "not a known CPU".
            if (string.IsNullOrWhiteSpace(cpuCode))
            {
                return DeviceType.Unsupported;
            }

            var cpuMachineCode = DB.Database.DDF_W_UserDefine_MachineCodes
                .FirstOrDefault(x => x.Code == cpuCode && x.Type == MachineCodeType.Cpu);
            if (cpuMachineCode == null)
            {
                return DeviceType.Unsupported;
            }

            var userDefineRow = DB.Database.DDF_W_UserDefines.FirstOrDefault(x => x.Id == cpuMachineCode.UserDefineId);
            if (userDefineRow == null)
            {
                return DeviceType.Unsupported;
            }

            var productRow = DB.Database.DDF_W_Products.FirstOrDefault(x => x.VersionId == userDefineRow.VersionId);
            if (productRow == null)
            {
                return DeviceType.Unsupported;
            }

            // The series is tested with a substring match, and "AS" before "AH", so a series
            // containing both reports AS. Any other series is Unsupported.
            if (productRow.ProdSeries.Contains("AS"))
            {
                return DeviceType.AS;
            }
            if (productRow.ProdSeries.Contains("AH"))
            {
                return DeviceType.AH;
            }

            return DeviceType.Unsupported;
        }

        /// <summary>
        /// Gets the name of the device by module unique id.
        /// </summary>
        /// <param name="moduleId">The module unique id.</param>
        /// <param name="machineCodeType">Type of the machine code.</param>
        /// <returns></returns>
        public static MyResult<string> GetDeviceNameByModuleId(string moduleId, MachineCodeType machineCodeType)
        {
            // The same chain as GetDeviceTypeByCpuCode, but for any machine-code type, ending at
            // the product's ProdType. All three misses return the same message.
            var cpuMachineCode = DB.Database.DDF_W_UserDefine_MachineCodes.FirstOrDefault(x => x.Code == moduleId && x.Type == machineCodeType);
            if (cpuMachineCode == null)
            {
                return MyResult<string>.Failure("Cannot find device name by module ID.");
            }

            var userDefineRow = DB.Database.DDF_W_UserDefines.FirstOrDefault(x => x.Id == cpuMachineCode.UserDefineId);
            if (userDefineRow == null)
            {
                return MyResult<string>.Failure("Cannot find device name by module ID.");
            }

            var productRow = DB.Database.DDF_W_Products.FirstOrDefault(x => x.VersionId == userDefineRow.VersionId);
            if (productRow == null)
            {
                return MyResult<string>.Failure("Cannot find device name by module ID.");
            }

            return MyResult<string>.OK(productRow.ProdType);
        }

        /// <summary>
        /// 取得卸載DDF設備所需的訊息
        /// </summary>
        /// <param name="ddfDeviceId"></param>
        /// <param name="device"></param>
        /// <param name="prodName"></param>
        /// <param name="prodSeries"></param>
        /// <param name="version"></param>
        /// <param name="prodIcon"></param>
        /// <param name="isLock"></param>
        /// <param name="fileName"></param>
        public static void GetUnInstallInformation(int ddfDeviceId, out IDevice device, out string prodName, out string prodSeries,
            out string version, out Image prodIcon, out bool isLock, out string fileName)
        {
            // Every out value gets a default first, so an early return still leaves all outputs
            // set: empty strings, no icon, unlocked and an empty DdfDevice.
            prodName = string.Empty;
            prodSeries = string.Empty;
            version = string.Empty;
            prodIcon = null;
            device = new DdfDevice();
            isLock = false;
            fileName = string.Empty;

            var deviceRow = DB.Database.DDF_W_Devices.FirstOrDefault(x => x.Id == ddfDeviceId);
            if (deviceRow == null)
            {
                return;
            }
            DdfDevice ddfDevice = new DdfDevice()
            {
                ProdClass = deviceRow.ProdClass,
                ProdCode = deviceRow.ProdCode
            };
            // The device key is handed back as soon as the device row is found, even if later
            // steps return early.
            device = ddfDevice;

            // Unlike the other lookups, this takes the last matching version, which holds the
            // version string shown for the device.
            var versionRow = DB.Database.DDF_W_Versions.LastOrDefault(x => x.DeviceId == deviceRow.Id);
            if (versionRow == null)
            {
                return;
            }

            var productRow = DB.Database.DDF_W_Products.FirstOrDefault(x => x.VersionId == versionRow.Id);
            if (productRow == null)
            {
                return;
            }

            prodName = productRow.ProdType;
            prodSeries = productRow.ProdSeries;
            version = versionRow.FWVer;
            // The lock flag and file name are set only once the product row is found. A device
            // without a product is reported as unlocked with no file name.
            isLock = deviceRow.Lock == 1;
            fileName = deviceRow.FileName;

            string iconName = Path.GetFileNameWithoutExtension(deviceRow.IconName);

            // The uninstall icon comes from the "ProdSimIcon" subfolder, with the same PNG, then
            // BMP, then placeholder order as GetProductIcon.
            string dir = Path.Combine(ProjectInfo.DESCRIPTION_PATH_DDF, deviceRow.FolderName, "ProdSimIcon");

            string pngFile = Path.Combine(dir, iconName + ".png");
            string bmpFile = Path.Combine(dir, iconName + ".bmp");

            if (File.Exists(pngFile))
            {
                prodIcon = pngFile.GetImage();
                return;
            }
            else if (File.Exists(bmpFile))
            {
                prodIcon = bmpFile.GetImage();
                return;
            }

            prodIcon = Resources.Unknown;
        }

        /// <summary>
        /// Get DDF device identifier by DDF unique.
        /// </summary>
        /// <param name="prodClass"></param>
        /// <param name="prodCode"></param>
        /// <returns></returns>
        public static MyResult<int> GetDdfDeviceIdByDdfUnique(string prodClass, string prodCode)
        {
            // The same device key as import and CheckFileIsAlreadyExists, returned as a result
            // rather than a bool.
            var ddfDeviceRow = DB.Database.DDF_W_Devices.FirstOrDefault(
                x => x.ProdClass == prodClass && x.ProdCode == prodCode);

            if (ddfDeviceRow != null)
            {
                return MyResult<int>.OK(ddfDeviceRow.Id);
            }

            return MyResult<int>.Failure($"Cannot find ProdCode = {prodCode}'s DDF DeviceId.");
        }

        /// <summary>
        /// Gets the device type by eds unique.
        /// </summary>
        /// <param name="vendCode">The vend code.</param>
        /// <param name="prodCode">The prod code.</param>
        /// <param name="prodType">Type of the prod.</param>
        /// <returns></returns>
        public static MyResult<int> GetDeviceIdWithDdfByEdsUnique(uint vendCode, uint prodCode, uint prodType)
        {
            // Only vendor code, product code and product type are matched, so EDS revisions are
            // ignored and the first listed row wins.
            var externalRow = DB.Database.DDF_W_UserDefine_ExternalLink_EDSs.FirstOrDefault(x =>
            x.VendCode == vendCode && x.ProdCode == prodCode && x.ProdType == prodType);
            if (externalRow == null)
            {
                return MyResult<int>.Failure($"Cannot found DDF by EDS unique : {vendCode}/{prodCode}/{prodType}(VendCode/ProdCode/ProdType)");
            }
            var userDefineRow = DB.Database.DDF_W_UserDefines.FirstOrDefault(x => x.Id == externalRow.UserDefineId);
            if (userDefineRow == null)
            {
                return MyResult<int>.Failure($"Cannot found DDF by EDS unique : {vendCode}/{prodCode}/{prodType}(VendCode/ProdCode/ProdType)");
            }
            var versionRow = DB.Database.DDF_W_Versions.FirstOrDefault(x => x.Id == userDefineRow.VersionId);
            if (versionRow == null)
            {
                return MyResult<int>.Failure($"Cannot found DDF by EDS unique : {vendCode}/{prodCode}/{prodType}(VendCode/ProdCode/ProdType)");
            }
            // The version's DeviceId is returned without checking that the device row itself
            // exists.
            return MyResult<int>.OK(versionRow.DeviceId);
        }

        /// <summary>
        /// Gets the CPU device type by CPU code.
        /// </summary>
        /// <param name="cpuCode"></param>
        /// <returns></returns>
        public static DeviceType GetCpuDeviceTypeByCpuCode(string cpuCode)
        {
            // Blank codes map to Unknown here, while GetDeviceTypeByCpuCode returns Unsupported.
            // Other codes are resolved through DdfMappingTable, not through the database tables.
            if (string.IsNullOrWhiteSpace(cpuCode))
            {
                return DeviceType.Unknown;
            }

            return DdfMappingTable.GetDeviceTypeByCpuCode(cpuCode);
        }

        /// <summary>
        /// Gets the CPU code by product code.
        /// </summary>
        /// <param name="prodCode"></param>
        /// <returns></returns>
        public static MyResult<string> GetCpuCodeByProductCode(string prodCode)
        {
            // The first product with this code decides. Its version's user-define row then leads
            // to the CPU-type machine code.
            var prodRow = DB.Database.DDF_W_Products.FirstOrDefault(x => x.ProdCode == prodCode);
            if (prodRow == null)
            {
                return MyResult<string>.Failure("ProdCode not existed in database.");
            }

            var userDefineRow = DB.Database.DDF_W_UserDefines.FirstOrDefault(x => x.VersionId == prodRow.VersionId);
            if (userDefineRow == null)
            {
                return MyResult<string>.Failure("Cannot found DDF user define in database.");
            }

            var machineCodeRow = DB.Database.DDF_W_UserDefine_MachineCodes
                .FirstOrDefault(x => x.Type == MachineCodeType.Cpu && x.UserDefineId == userDefineRow.Id);
            if (machineCodeRow == null)
            {
                return MyResult<string>.Failure("Cannot found machine code in database.");
            }

            return MyResult<string>.OK(machineCodeRow.Code);
        }

        /// <summary>
        /// Get device type by ProdSeries.
        /// </summary>
        /// <param name="prodSeries">The prod series.</param>
        /// <returns></returns>
        private static RoughProductSeries GetDeviceTypeByProdSeries(string prodSeries)
        {
            // Prefixes are tested case-insensitively in the order AS, AH, IFD, DVP. The first
            // match wins, and anything else is Unknown.
            if (prodSeries.StartsWith("AS", StringComparison.InvariantCultureIgnoreCase))
            {
                return RoughProductSeries.AS;
            }

            if (prodSeries.StartsWith("AH", StringComparison.InvariantCultureIgnoreCase))
            {
                return RoughProductSeries.AH;
            }

            if (prodSeries.StartsWith("IFD", StringComparison.InvariantCultureIgnoreCase))
            {
                return RoughProductSeries.IFD;
            }

            if (prodSeries.StartsWith("DVP", StringComparison.InvariantCultureIgnoreCase))
            {
                return RoughProductSeries.DVP;
            }

            return RoughProductSeries.Unknown;
        }

        /// <summary>
        /// Gets the DDF device identifier by user defined identifier.
        /// </summary>
        /// <param name="userDefineId">The user defined identifier.</param>
        /// <returns></returns>
        private static MyResult<int> GetDdfDeviceIdByUserDefineId(int userDefineId)
        {
            // Each hop is checked so the failure message names the table where the chain broke.
            // The success value is the device row's own id.
            var userDefineRow = DB.Database.DDF_W_UserDefines.FirstOrDefault(x => x.Id == userDefineId);
            if (userDefineRow == null)
            {
                return MyResult<int>.Failure("Cannot find user define row by user define id.");
            }

            var versionRow = DB.Database.DDF_W_Versions.FirstOrDefault(x => x.Id == userDefineRow.VersionId);
            if (versionRow == null)
            {
                return MyResult<int>.Failure("Cannot find version row by version id.");
            }

            var deviceRow = DB.Database.DDF_W_Devices.FirstOrDefault(x => x.Id == versionRow.DeviceId);
            if (deviceRow == null)
            {
                return MyResult<int>.Failure("Cannot find device row by device id.");
            }

            return MyResult<int>.OK(deviceRow.Id);
        }

        #endregion Private Methods

    }
}
