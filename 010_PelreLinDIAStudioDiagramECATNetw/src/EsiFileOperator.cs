/*
 * Static entry point for handling ESI device description files: it passes file reading to
 * EsiReader and device storage to DiaReader. Import reads a file through GetInstallInfo and stops
 * with that read's error message if it fails. Otherwise it sends the file's image data, vendor,
 * device groups and devices to DiaReader, marked with status New. The other methods list
 * uninstallable ESI entries, remove an entry by id, load a device image, and save then reload the
 * stored data.
 */
using SolsaVel.Common.Interface;
using SolsaVel.Common.Interface.ProductList;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.DescriptionFile.Structure;
using SolsaVel.DescriptionFile.Xml.ESI;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace PelreLin.DIAStudio.Diagram.ECAT.NetworkView.Adapter
{
    public static class EsiFileOperator
    {
        #region Static

        private static readonly string ETHERCAT_DELTA_VENDORID = "499";

        #endregion

        #region Functions

        public static bool CheckFileIsEtherCATInfo(string filePath)
        {
            return EsiReader.CheckFileIsEtherCATInfo(filePath);
        }

        public static MyResult<(EtherCATInfo EtherCATInfo, IReadOnlyList<MyResult<EtherCATInfoDescriptionsDevice>> DeviceList, IReadOnlyList<string> ImageDataList)> GetInstallInfo(string filePath)
        {
            return EsiReader.GetEsiInformation(filePath);
        }

        public static MyResult Import(string filePath)
        {
            var info = GetInstallInfo(filePath);
            // If reading fails, nothing is installed and only the error message is returned.
            if (false == info.Result)
            {
                return MyResult.Failure(info.ErrorMessage);
            }

            var (etherCATInfo, deviceInfo, imageDataList) = info.ReturnValue;
            // Unwraps each per-device result to its return value, keeping the order in which the
            // file listed the devices.
            var deviceList = deviceInfo.Select(x => x.ReturnValue).ToList();

            var isNonDeltaProduct = ((VendorType)etherCATInfo.Vendor).Id != ETHERCAT_DELTA_VENDORID;

            var installInfo = info.ReturnValue;
            // The vendor object is cast to VendorType, so a vendor of another runtime type throws
            // InvalidCastException here.
            return DiaReader.InstallEsiDeviceList(
                filePath,
                installInfo.ImageDataList,
                (VendorType)installInfo.EtherCATInfo.Vendor,
                installInfo.EtherCATInfo.Descriptions.Groups,
                deviceList,
                SolsaVel.Define.Project.DescriptionFileStatus.New);
        }

        /// <summary>
        /// OfType keeps only EsiUninstallInfo entries and drops nulls, and ToList takes a snapshot
        /// of the result.
        /// </summary>
        public static IReadOnlyList<EsiUninstallInfo> GetUninstallInfoList()
        {
            return DiaReader.GetUninstallInfoList(SolsaVel.Define.Enum.FileTypeCode.ESI)
                .OfType<EsiUninstallInfo>()
                .ToList();
        }

        public static IEnumerable<IEsiNetworkViewProductInfo> GetEsiNetworkViewProductList()
        {
            return DiaReader.GetEsiNetworkViewProductList();
        }

        public static void Remove(int diaDeviceId)
        {
            DiaReader.RemoveRow(SolsaVel.Define.Enum.FileTypeCode.ESI, diaDeviceId);
        }

        public static Bitmap GetEsiImage(string directoryPath, object imageData)
        {
            return EsiReader.GetImage(directoryPath, imageData);
        }

        /// <summary>
        /// Saves first and reloads second, so the reloaded data includes what was just saved.
        /// </summary>
        public static void UpdateDataSource()
        {
            DiaReader.SaveDb();
            DiaReader.ReloadDb();
        }

        #endregion
    }

    /// <summary>
    /// Holds a source and destination path pair, set once in the constructor and read-only after
    /// that.
    /// </summary>
    internal class FileToCopy
    {
        #region Constructor

        public FileToCopy(string source, string destination)
        {
            this.Source = source;
            this.Destination = destination;
        }

        #endregion

        #region Properties

        public string Source { get; }
        public string Destination { get; }

        #endregion
    }
}
