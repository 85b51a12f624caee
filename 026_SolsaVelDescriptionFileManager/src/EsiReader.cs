/*
 * Checks whether a file is an EtherCAT description XML, hands parsing, database import and
 * duplicate lookup to the ESI parser and repository operator, and supplies small helpers for
 * display names, device images and data type names. Most methods are thin wrappers that return the
 * delegate's result unchanged. CheckFileIsAlreadyExists is the exception: it converts its three
 * string identifiers with ParseHexDecValue before querying. The class holds no state, so its
 * methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.DescriptionFile.RepositoryOperator;
using SolsaVel.DescriptionFile.Xml.ESI;
using SolsaVel.Define.Project;
using SolsaVel.DescriptionFile.Structure.ESI;
using GroupType = SolsaVel.DescriptionFile.Xml.ESI.GroupType;
using NameType = SolsaVel.DescriptionFile.Xml.ESI.NameType;
using VendorType = SolsaVel.DescriptionFile.Xml.ESI.VendorType;

namespace SolsaVel.DescriptionFile.Manager
{
    public static partial class EsiReader
    {
        /// <summary>
        /// XML 是否為 EthercatInfo 格式
        /// </summary>
        public static bool CheckFileIsEtherCATInfo(string filePath)
        {
            // A missing file is rejected before the extension test, so XmlReader is only ever
            // opened on a path that existed a moment earlier.
            if (!File.Exists(filePath))
            {
                return false;
            }

            // 檢查副檔名
            if (!Path.GetExtension(filePath).Equals(".xml", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            // Only XmlException is caught. Other failures, such as an I/O error while opening the
            // file, propagate to the caller.
            try
            {
                // 如果 XML 內第一個 element 為 EtherCATInfo 標籤，則視為一般格式
                using (var reader = XmlReader.Create(filePath))
                {
                    // MoveToContent skips the XML declaration, comments and whitespace to reach
                    // the first content node. If that node is not an element, control falls
                    // through to the final return false.
                    if (reader.MoveToContent() == XmlNodeType.Element)
                    {
                        // XML Element 不分大小寫
                        return reader.Name.Equals("EtherCATInfo", StringComparison.OrdinalIgnoreCase);
                    }
                }
            }
            catch (XmlException)
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// 讀取 Esi 檔案資訊
        /// </summary>
        public static MyResult<(EtherCATInfo EtherCATInfo,
            IReadOnlyList<MyResult<EtherCATInfoDescriptionsDevice>> DeviceTypeList, IReadOnlyList<string> GroupTypeList)>
            GetEsiInformation(string filePath)
        {
            var result = SolsaVel.DescriptionFile.Parser.ESI.EsiParser.GetEsiInformation(filePath);

            return result;
        }

        /// <summary>
        /// 將EsiDevice匯入資料庫
        /// </summary>
        public static int ImportEsiDeviceAndGetEsiDeviceId(string filePath, string folderName, VendorType vendorType,
            GroupType groupType, EtherCATInfoDescriptionsDevice deviceType, bool isHideDevice, DescriptionFileStatus isLock)
        {
            var result = EsiDbOperator.ImportEsiDeviceAndGetEsiDeviceId(filePath, folderName, vendorType, groupType, deviceType, isHideDevice, isLock);

            return result;
        }

        /// <summary>
        /// 檢查Esi檔案與資料庫是否有存在
        /// </summary>
        public static bool CheckFileIsAlreadyExists(string vendorId,
            string productCode, string revisionNo)
        {
            // If any identifier is null or empty, the method answers false without touching the
            // database.
            if (string.IsNullOrEmpty(vendorId) || string.IsNullOrEmpty(productCode) || string.IsNullOrEmpty(revisionNo))
            {
                return false;
            }

            // Each identifier string is parsed into a ulong by ParseHexDecValue and then narrowed
            // to uint for the device record.
            IEsiDevice deviceParam = new EsiDevice
            {
                VendorId = (uint)ParseHexDecValue(vendorId),
                ProductCode = (uint)ParseHexDecValue(productCode),
                RevisionNo = (uint)ParseHexDecValue(revisionNo)
            };

            var result = EsiDbOperator.CheckFileIsAlreadyExists(deviceParam);

            return result;
        }

        public static void CopyFileToAttachFolder(string attachFolder, List<IEsiDevice> esiDeviceList)
        {
            EsiDbOperator.CopyFileToAttachFolder(attachFolder, esiDeviceList);
        }

        public static ulong ParseHexDecValue(string str)
        {
            return SolsaVel.DescriptionFile.Parser.ESI.EsiConvert.ParseHexDecValue(str);
        }

        /// <summary>
        /// 取得顯示名稱
        /// </summary>
        public static string GetDisplayName(NameType[] nameList)
        {
            // An empty array yields an empty string, which also keeps the last-resort
            // FirstOrDefault below from returning null.
            if (!nameList.Any())
            {
                return string.Empty;
            }

            // Each LcId is compared against the decimal text of the current UI culture's LCID. For
            // example, an en-US UI has LCID 1033, so it matches an entry whose LcId is "1033".
            var pairObject = nameList.FirstOrDefault(x => x.LcId == CultureInfo.CurrentUICulture.LCID.ToString());
            if (pairObject != null)
            {
                return pairObject.Value;
            }

            // 若使用的語系無法自Esi檔案中取得，則取出英文描述
            pairObject = nameList.FirstOrDefault(x => x.LcId == "1033");
            if (pairObject != null)
            {
                return pairObject.Value;
            }
            else
            {
                // When neither the UI language nor English is present, the first name in the array
                // is used.
                return nameList.FirstOrDefault().Value;
            }
        }

        public static Bitmap GetImage(string directoryPath, object imageData)
        {
            //string -> 檔名
            //byte -> 圖片Data
            if (imageData is string fileName)
            {
                // A string is treated as a file name relative to directoryPath. If that file does
                // not exist, the method falls through to return null.
                string filePath = Path.Combine(directoryPath, fileName);
                if (File.Exists(filePath))
                {
                    try
                    {
                        Bitmap image = filePath.GetImage();
                        // Pure magenta (255, 0, 255) acts as the colour key, so those pixels
                        // become transparent.
                        image.MakeTransparent(Color.FromArgb(255, 0, 255));
                        return image;
                    }
                    catch
                    {
                        // Any failure while loading or keying the image yields null instead of an
                        // exception.
                        return null;
                    }
                }
            }
            else if (imageData is byte[] data)
            {
                // A byte array is treated as encoded image data and loaded with the same magenta
                // transparency key.
                try
                {
                    Bitmap image = data.GetImage();
                    image.MakeTransparent(Color.FromArgb(255, 0, 255));
                    return image;
                }
                catch
                {
                    return null;
                }
            }
            // Any other object type, or null, gives no image.
            return null;
        }

        public static MyResult<ulong> GetDecimalFromHexDec(string value)
        {
            // Unlike ParseHexDecValue, this wraps the conversion in a MyResult, so the caller
            // receives a result object rather than a bare number.
            return SolsaVel.DescriptionFile.Parser.ESI.EsiConvert.ParseHexDecValueToDecimal(value);
        }

        public static bool IsValueType(string dataType)
        {
            // Trimming and upper-casing make the match case- and space-insensitive, so " dint "
            // matches DINT. A null input stays null and is rejected below.
            dataType = dataType?.Trim().ToUpperInvariant();
            if (string.IsNullOrWhiteSpace(dataType))
            {
                return false;
            }

            // Only the names listed here count as value types. Anything else, such as a STRING
            // type, returns false.
            switch (dataType)
            {
                case "BOOL":
                case "BIT":
                case "BIT1":
                case "BIT2":
                case "BIT3":
                case "BIT4":
                case "BIT5":
                case "BIT6":
                case "BIT7":
                case "BIT8":
                case "BIT9":
                case "BIT10":
                case "BIT11":
                case "BIT12":
                case "BIT13":
                case "BIT14":
                case "BIT15":
                case "BIT16":
                case "BYTE":
                case "SINT":
                case "USINT":
                case "WORD":
                case "INT":
                case "UINT":
                case "DWORD":
                case "DINT":
                case "UDINT":
                case "LINT":
                case "ULINT":
                case "REAL":
                case "LREAL":
                case "INT24":
                case "INT40":
                case "INT48":
                case "INT56":
                case "UINT24":
                case "UINT40":
                case "UINT48":
                case "UINT56":
                    return true;
            }

            return false;
        }
    }
}
