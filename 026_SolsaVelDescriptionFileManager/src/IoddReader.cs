/*
 * Exposes IODD operations as static methods that forward each call unchanged to IoddDbOperator,
 * apart from file parsing, which goes to IoddParser. The class holds no state of its own, so every
 * result, failure and side effect comes from those two classes. The public members cover existence
 * checks, copying, import and parsing. The internal ones give the rest of the assembly access to
 * stored version, vendor, device, image and file data, and to row removal and reset.
 */
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.DescriptionFile.Parser.IODD;
using SolsaVel.DescriptionFile.RepositoryOperator;
using System.Collections.Generic;
using System.Drawing;
using TEConcept.IOLink.IODD.Types;

namespace SolsaVel.DescriptionFile.Manager
{
    public static class IoddReader
    {
        /// <summary>
        /// Takes the IODDVersion type, while the internal lookups below take a differently named
        /// IoddVersion type, so callers need the matching one.
        /// </summary>
        public static bool CheckFileExistedByIoddUnique(IODDVersion ioddVersion, ushort vendorId, uint deviceId)
        {
            return IoddDbOperator.CheckFileExistedByIoddUnique(ioddVersion, vendorId, deviceId);
        }

        public static void CopyFileToAttachFolder(string attachFolder, List<Common.Interface.DescriptionFile.IIoddDevice> ioddDeviceList)
        {
            IoddDbOperator.CopyFileToAttachFolder(attachFolder, ioddDeviceList);
        }

        /// <summary>
        /// The isLock flag is passed through unchanged; its effect is decided by IoddDbOperator.
        /// </summary>
        public static int ImportIoddAndGetIoddDeviceId(string folderName, Common.Interface.DescriptionFile.IODD.IIoddInfo ioddInfo, bool isLock)
        {
            return IoddDbOperator.ImportIoddAndGetIoddDeviceId(folderName, ioddInfo, isLock);
        }

        public static MyResult<Common.Interface.DescriptionFile.IODD.IIoddInfo> GetIoddInfoByIoddDeviceId(int ioddDeviceId)
        {
            // Works in two steps: the stored file path for the id is looked up, then that file is
            // parsed again on each call.
            return GetIoddInfo(IoddDbOperator.GetFilePath(ioddDeviceId));
        }

        public static MyResult<Common.Interface.DescriptionFile.IODD.IIoddInfo> GetIoddInfo(string filePath)
        {
            return IoddParser.GetIoddInfo(filePath);
        }

        internal static string GetIoddVersion(int ioddDeviceId)
        {
            return IoddDbOperator.GetVersion(ioddDeviceId);
        }

        /// <summary>
        /// Unlike the string getters around it, the vendor id comes wrapped in MyResult, so a
        /// failed lookup can be told apart from a value.
        /// </summary>
        internal static MyResult<long> GetVendorId(int ioddDeviceId)
        {
            return IoddDbOperator.GetVendorId(ioddDeviceId);
        }

        internal static string GetVendorName(int ioddDeviceId)
        {
            return IoddDbOperator.GetVendorName(ioddDeviceId);
        }

        /// <summary>
        /// Looks up by the numeric vendor id rather than an IODD device id, and returns name and
        /// URL together as a tuple.
        /// </summary>
        internal static (string vendorName, string vendorURL) GetVendorInfo(uint vendorId)
        {
            return IoddDbOperator.GetVendorInfo(vendorId);
        }

        internal static string GetDeviceFamily(int ioddDeviceId)
        {
            return IoddDbOperator.GetDeviceFamily(ioddDeviceId);
        }

        internal static string GetDeviceDescription(int ioddDeviceId, string deviceName)
        {
            return IoddDbOperator.GetDeviceDescription(ioddDeviceId, deviceName);
        }

        internal static IOLinkDeviceDescription_t GetIOLinkDeviceDescription(int ioddDeviceId)
        {
            return IoddDbOperator.GetIOLinkDeviceDescription(ioddDeviceId);
        }

        /// <summary>
        /// Keyed by a different device id than GetIOLinkDeviceDescription above, and wrapped in
        /// MyResult unlike that method.
        /// </summary>
        internal static MyResult<IOLinkDeviceDescription_t> GetIOLinkDeviceDescriptionByDiaDeviceId(int diaDeviceId)
        {
            return IoddDbOperator.GetIOLinkDeviceDescriptionByDiaDeviceId(diaDeviceId);
        }

        /// <summary>
        /// Returns a System.Drawing image taken directly from IoddDbOperator.
        /// </summary>
        internal static Image GetIoddVendorLogoByIoddDeviceId(int ioddDeviceId)
        {
            return IoddDbOperator.GetIoddVendorLogoByIoddDeviceId(ioddDeviceId);
        }

        internal static Image GetProductIcon(int ioddDeviceId, string deviceName)
        {
            return IoddDbOperator.GetProductIcon(ioddDeviceId, deviceName);
        }

        internal static Image GetProductListIcon(int ioddDeviceId)
        {
            return IoddDbOperator.GetProductListIcon(ioddDeviceId);
        }

        internal static string GetIoddProductIdIfScanProductIdIsEmpty(IoddVersion ioddVersion, uint vendorId, uint deviceId)
        {
            return IoddDbOperator.GetIoddProductIdIfScanProductIdIsEmpty(ioddVersion, vendorId, deviceId);
        }

        internal static MyResult<int> GetIoddDeviceIdByIoddUnique(IoddVersion iODDVersion, uint vendorId, uint deviceId, string productId)
        {
            return IoddDbOperator.GetIoddDeviceIdByIoddUnique(iODDVersion, vendorId, deviceId, productId);
        }

        internal static string GetIoddFolderName(int ioddDeviceId)
        {
            return IoddDbOperator.GetFolderName(ioddDeviceId);
        }

        internal static string GetIoddFileName(int ioddDeviceId)
        {
            return IoddDbOperator.GetFileName(ioddDeviceId);
        }

        internal static void RemoveIoddRow(int ioddDeviceID)
        {
            IoddDbOperator.RemoveRow(ioddDeviceID);
        }

        /// <summary>
        /// Forwards a full reset to IoddDbOperator; what it clears is defined there.
        /// </summary>
        internal static void ResetAll()
        {
            IoddDbOperator.ResetAll();
        }
    }
}
