/*
 * Keeps the ESI device catalogue held in the in-memory Database lists and the description files on
 * disk in step with each other. Import turns one parsed vendor, group and device entry into a
 * device row plus localized name rows, replacing any row with the same VendorId, ProductCode and
 * RevisionNo key. Most lookups find a row by that key or by its integer Id, then build paths from
 * the file status and the folder name, or pick display names and images from it. The name lists
 * hold Ids of ESI_W_Name rows, so the name rows must be added before the device row that points at
 * them. Removal can also delete a device's folder on disk once no other row still uses that
 * folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.DescriptionFile.Parser.ESI;
using SolsaVel.DescriptionFile.Repository.TableWrite;
using static SolsaVel.DescriptionFile.Repository.TableWrite.DB;
using SolsaVel.DescriptionFile.Structure.ESI;
using SolsaVel.DescriptionFile.Xml.ESI;
using SolsaVel.Define.Project;
using GroupType = SolsaVel.DescriptionFile.Xml.ESI.GroupType;
using NameType = SolsaVel.DescriptionFile.Xml.ESI.NameType;
using VendorType = SolsaVel.DescriptionFile.Xml.ESI.VendorType;

namespace SolsaVel.DescriptionFile.RepositoryOperator
{
    internal static class EsiDbOperator
    {
        /// <summary>
        /// Both properties read the shared Database lists on each access, so every method here sees
        /// rows added or removed by any other caller.
        /// </summary>
        private static List<ESI_W_Device> ESI_W_Device => Database.ESI_W_Devices;
        private static List<ESI_W_Name> ESI_W_Name => Database.ESI_W_Names;
        
        public static int ImportEsiDeviceAndGetEsiDeviceId(string filePath, string folderName, VendorType vendorType,
            GroupType groupType, EtherCATInfoDescriptionsDevice deviceType, bool isHideDevice,
            DescriptionFileStatus isLock)
        {

            // Vendor id, product code and revision are parsed from their hex or decimal text and
            // then form the key that identifies a device row.
            var vendorId = EsiConvert.ParseHexDecValue(vendorType.Id);
            var productCode = EsiConvert.ParseHexDecValue(deviceType.Type.ProductCode);
            var revisionNo = EsiConvert.ParseHexDecValue(deviceType.Type.RevisionNo);
            // Re-importing a known key replaces that device row and keeps its status instead of
            // adding a second row for the same key.
            var currentDevice = ESI_W_Device.FirstOrDefault(x =>
                x.VendorId == vendorId && x.ProductCode == productCode && x.RevisionNo == revisionNo);

            // Adds one name row per entry and returns the new Ids in input order, so a device row
            // stores only Ids and GetName resolves them later.
            List<int> GetNameList(NameType[] nameTypeList)
            {
                var nameIdList = new List<int>();
                foreach (var nameType in nameTypeList)
                {
                    // Each Id is taken before its row is added, so rows added in the same loop get
                    // separate Ids.
                    var nameId = ESI_W_Name.GetAutoId();
                    var name = new ESI_W_Name
                    {
                        Id = nameId,
                        LCID = int.Parse(nameType.LcId),
                        Name = nameType.Value
                    };
                    Database.ESI_W_Names.Add(name);
                    nameIdList.Add(name.Id);
                }

                return nameIdList;
            }

            if (currentDevice != null)
            {
                // The old row is removed before the new one is built, which also lets RemoveRow
                // delete the old folder if nothing else uses it.
                RemoveRow(currentDevice.Id);
                // The passed status is overridden here: an existing Lock of 1 or more becomes
                // Official, and anything lower becomes User.
                isLock = currentDevice.Lock >= 1 ? DescriptionFileStatus.Official : DescriptionFileStatus.User;
            }

            currentDevice = new ESI_W_Device
            {
                Id = ESI_W_Device.GetAutoId(),
                VendorNameList = GetNameList(vendorType.Name),
                VendorId = (uint)vendorId
            };

            if (vendorType != null)
            {
                const ItemChoiceType vendorImageType = ItemChoiceType.ImageFile16x14;
                const ItemChoiceType vendorImageDataType = ItemChoiceType.ImageData16x14;
                // The vendor holds either an icon file name or inline icon bytes, told apart by
                // ItemElementName, and only the matching one is stored.
                if (vendorType.ItemElementName == vendorImageType && vendorType.Item is string fileName)
                {
                    currentDevice.VendorImageFile = fileName;
                }
                else if (vendorType.ItemElementName == vendorImageDataType && vendorType.Item is byte[] imageData)
                {
                    currentDevice.VendorImageData = imageData;
                }
            }

            currentDevice.GroupType = deviceType.GroupType;
            // A group with no Item falls to the else branch even if it has names, and then gets
            // one name built from the device's GroupType text.
            if (groupType != null && groupType.Item != null)
            {
                currentDevice.GroupNameList = GetNameList(groupType.Name);
                // When the group's choice element is Type, no image is stored and only the names
                // are kept.
                if (groupType.ItemElementName != ItemChoiceType2.Type)
                {
                    if (groupType.Item is string iconFile)
                    {
                        currentDevice.GroupImageFile = iconFile;
                    }
                    else if (groupType.Item is byte[] imageData)
                    {
                        currentDevice.GroupImageData = imageData;
                    }
                }
            }
            else
            {
                var nameType = new NameType
                {
                    Value = currentDevice.GroupType
                };
                var nameTypeList = new[] { nameType };
                currentDevice.GroupNameList = GetNameList(nameTypeList);
            }

            currentDevice.Physics = deviceType.Physics;
            currentDevice.ProductCode = (uint)productCode;
            currentDevice.RevisionNo = (uint)revisionNo;
            currentDevice.DeviceName = deviceType.Type.Value;
            currentDevice.DeviceDescriptionList = GetNameList(deviceType.Name);

            // The device image follows the same rule: a file name or inline bytes, and nothing
            // when the choice is Type or absent.
            if (deviceType.Item != null && deviceType.ItemElementName != ItemChoiceType6.Type)
            {
                if (deviceType.ItemElementName == ItemChoiceType6.ImageFile16x14 && deviceType.Item is string fileName)
                {
                    currentDevice.DeviceImageFile = fileName;
                }
                else if (deviceType.ItemElementName == ItemChoiceType6.ImageData16x14 &&
                         deviceType.Item is byte[] imageData)
                {
                    currentDevice.DeviceImageData = imageData;
                }
            }

            // Stored as 1 or 0; GetProductInfo turns it back into a bool by testing against 0.
            currentDevice.IsHideType = isHideDevice ? 1 : 0;
            currentDevice.HasSubDevice = deviceType.SubDevice != null && deviceType.SubDevice.Any();
            currentDevice.FolderName = folderName;
            // Only the bare file name is kept, and the full path is rebuilt later from the status
            // root and FolderName.
            currentDevice.FileName = Path.GetFileName(filePath);
            currentDevice.FileStatus = isLock;
            Database.ESI_W_Devices.Add(currentDevice);

            return currentDevice.Id;
        }

        /// <summary>
        /// An unknown Id makes GetEsiFolderName throw ArgumentException, so callers should only
        /// pass Ids that exist.
        /// </summary>
        public static void RemoveRow(int esiDeviceId)
        {
            // Path and folder are read before DB.RemoveEsi, because both lookups need the row that
            // the call drops.
            var resultPath = GetEsiFilePathByEsiDeviceId(esiDeviceId);
            var folderName = GetEsiFolderName(esiDeviceId);
            DB.RemoveEsi(esiDeviceId);

            // Folders whose name starts with the default description folder name are never deleted
            // here.
            if (!folderName.StartsWith(ProjectInfo.DESCRIPTION_FOLDER_DEFAULT, StringComparison.InvariantCulture))
            {
                if (resultPath.Result)
                {
                    // Checked after removal, so the folder goes only when no remaining row shares
                    // it; devices from one file share a folder.
                    if (!ESI_W_Device.Any(x => x.FolderName.Equals(folderName)))
                    {
                        if (File.Exists(resultPath.ReturnValue))
                        {
                            // The directory holding the file is deleted, not just the file, which
                            // removes any images stored next to it.
                            Path.GetDirectoryName(resultPath.ReturnValue).Delete();
                        }
                    }
                }
            }
        }

        public static void ResetAll()
        {
            DB.ClearAllEsi();
        }

        public static string GenerateFolderName()
        {
            return System.Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Returns the shortest prefix of a new GUID's byte hex that is free under parentPath,
        /// growing by two characters per byte. For bytes starting 3f a1, it tries "3f", then
        /// "3fa1", and so on up to all 32 characters.
        /// </summary>
        public static string GenerateFolderName(string parentPath)
        {
            if (string.IsNullOrWhiteSpace(parentPath))
            {
                return GenerateFolderName();
            }

            var guid = Guid.NewGuid();
            var stringBuilder = new StringBuilder();
            var bytes = guid.ToByteArray();
            for (int i = 0; i < bytes.Length; i++)
            {
                stringBuilder.Append(bytes[i].ToString("x2"));
                var fitForFolderName = stringBuilder.ToString();
                if (!Directory.Exists(Path.Combine(parentPath, fitForFolderName)))
                {
                    return fitForFolderName;
                }
            }

            // Reached only when every prefix already exists; the dashed GUID text is used then.
            return guid.ToString();
        }

        public static bool CheckFileIsAlreadyExists(IEsiDevice esiDevice)
        {
            return ESI_W_Device.Any(x =>
                x.VendorId == esiDevice.VendorId && x.ProductCode == esiDevice.ProductCode &&
                x.RevisionNo == esiDevice.RevisionNo);
        }

        /// <summary>
        /// Makes the attach folder mirror the folders of the listed devices: stale subfolders are
        /// removed, and each needed folder is copied in from its status root.
        /// </summary>
        public static void CopyFileToAttachFolder(string attachFolder, List<IEsiDevice> esiDeviceList)
        {
            attachFolder.CreateAndSetEveryone();
            // A set, so devices that share a folder and status are copied only once; devices not
            // in the catalogue are skipped.
            var folderNameWithStatusList = new HashSet<(DescriptionFileStatus, string)>();
            foreach (var esiDevice in esiDeviceList)
            {
                var row = ESI_W_Device.FirstOrDefault(x => x.VendorId == esiDevice.VendorId
                                                           && x.ProductCode == esiDevice.ProductCode &&
                                                           x.RevisionNo == esiDevice.RevisionNo);
                if (row != null)
                {
                    folderNameWithStatusList.Add(new ValueTuple<DescriptionFileStatus, string>(row.FileStatus,
                        row.FolderName));
                }
            }

            // Only second-level folders are checked, each matched as parent name joined to its own
            // name, so only recorded FolderName values that contain one separator can match.
            var directoryList = Directory.EnumerateDirectories(attachFolder);
            foreach (var directory in directoryList)
            {
                var directoryList2 = Directory.EnumerateDirectories(directory);
                foreach (var directory2 in directoryList2)
                {
                    var directoryInfo = new DirectoryInfo(directory2);
                    if (!folderNameWithStatusList.Any(x => x.Item2 == Path.Combine(directoryInfo.Parent.Name,
                            directoryInfo.Name)))
                    {
                        directory2.Delete();
                    }
                }
            }

            foreach (var valueTuple in folderNameWithStatusList)
            {
                var folderStatus = valueTuple.Item1;
                var folderName = valueTuple.Item2;
                if (!Directory.Exists(Path.Combine(attachFolder, folderName)))
                {
                    Path.Combine(attachFolder, folderName).CreateAndSetEveryone();
                }

                var sourceFolder = Path.Combine(ProjectInfo.GetDescriptionPathEsi(folderStatus), folderName);
                var destFolder = Path.Combine(attachFolder, folderName);
                // The source root depends on the row's status, so Official and User folders with
                // the same name come from different places.
                sourceFolder.Copy(destFolder, true);
            }
        }

        /// <summary>
        /// The row is not null-checked, so the Id must exist. Inline image bytes win over an image
        /// file name, and an image that is missing or unreadable comes back as null.
        /// </summary>
        public static (string fileName, string vendorName, Bitmap vendorImage, string groupName, Bitmap groupImage,
            string deviceName, Bitmap deviceImage, (IEsiDevice, string, DescriptionFileStatus)) GetUnInstallInfo(
                int esiDeviceId)
        {
            var row = ESI_W_Device.FirstOrDefault(x => x.Id == esiDeviceId);
            var folderStatus = row.FileStatus;
            var folderPath = ProjectInfo.GetDescriptionPathEsi(folderStatus);
            var fileName = row.FileName;
            var vendorName = GetName(row.VendorNameList);
            Bitmap vendorImage = null;
            if (row.VendorImageData != null)
            {
                vendorImage = GetImage(row.VendorImageData);
            }
            else if (row.VendorImageFile != null)
            {
                vendorImage = GetImage(Path.Combine(folderPath, row.FolderName, row.VendorImageFile));
            }

            var groupName = GetName(row.GroupNameList);
            Bitmap groupImage = null;
            if (row.GroupImageData != null)
            {
                groupImage = GetImage(row.GroupImageData);
            }
            else if (row.GroupImageFile != null)
            {
                groupImage = GetImage(Path.Combine(folderPath, row.FolderName, row.GroupImageFile));
            }

            var deviceName = row.DeviceName;
            Bitmap deviceImage = null;
            if (row.DeviceImageData != null)
            {
                deviceImage = GetImage(row.DeviceImageData);
            }
            else if (row.DeviceImageFile != null)
            {
                deviceImage = GetImage(Path.Combine(folderPath, row.FolderName, row.DeviceImageFile));
            }

            var esiDevice = new EsiDevice
            {
                VendorId = row.VendorId,
                RevisionNo = row.RevisionNo,
                ProductCode = row.ProductCode
            };
            var description = GetName(row.DeviceDescriptionList);
            // The inner tuple carries the rebuilt key, the localized description and the status.
            return (fileName, vendorName, vendorImage, groupName, groupImage, deviceName, deviceImage,
                (esiDevice, description, folderStatus));
        }

        /// <summary>
        /// Returns the path even if the file is missing; only a missing row gives a failure.
        /// </summary>
        public static MyResult<string> GetEsiFilePathByEsiDeviceId(int esiDeviceId)
        {
            var row = ESI_W_Device.FirstOrDefault(x => x.Id == esiDeviceId);
            if (row == null)
            {
                return MyResult<string>.Failure(
                    $"Cannot find esiInfo by esi device id {esiDeviceId}.");
            }

            var filePath = Path.Combine(ProjectInfo.GetDescriptionPathEsi(row.FileStatus), row.FolderName,
                row.FileName);
            if (!File.Exists(filePath))
            {
                // Paths of 260 characters or more get the Windows extended-length prefix so that
                // later file calls can still reach them.
                if (filePath.Length >= 260)
                {
                    filePath = @"\\?\" + filePath;
                }
            }

            return MyResult<string>.OK(filePath);
        }
        
        /// <summary>
        /// A set, so rows that come from one file give a single path; each path is built the same
        /// way as in GetEsiFilePathByEsiDeviceId.
        /// </summary>
        public static IReadOnlyCollection<string> GetEsiFilesPath()
        {
            var readRowsQuery = ESI_W_Device.ToList();
            var esiDescriptionFilesPath = new HashSet<string>();
            foreach (var row in readRowsQuery)
            {
                var filePath = Path.Combine(ProjectInfo.GetDescriptionPathEsi(row.FileStatus), row.FolderName,
                    row.FileName);
                if (!File.Exists(filePath))
                {
                    if (filePath.Length >= 260)
                    {
                        filePath = @"\\?\" + filePath;
                    }
                }

                esiDescriptionFilesPath.Add(filePath);
            }

            return esiDescriptionFilesPath;
        }

        public static MyResult<IEsiDevice> GetEsiDeviceByEsiDeviceId(int esiDeviceId)
        {
            var query = ESI_W_Device.FirstOrDefault(x => x.Id == esiDeviceId);
            if (query == null)
            {
                return MyResult<IEsiDevice>.Failure(
                    $"Cannot find esiInfo by esi device id {esiDeviceId}.");
            }

            var esiDevice = new EsiDevice
            {
                ProductCode = query.ProductCode,
                VendorId = query.VendorId,
                RevisionNo = query.RevisionNo
            };

            return MyResult<IEsiDevice>.OK(esiDevice);
        }

        /// <summary>
        /// Fails in three cases: no row for the key, no folder on disk, or a folder with no files
        /// at its top level, since subfolders are not searched.
        /// </summary>
        public static MyResult<string> GetEsiDeviceFolderPath(IEsiDevice esiDevice)
        {
            ESI_W_Device query = ESI_W_Device.FirstOrDefault(x =>
                x.VendorId == esiDevice.VendorId && x.ProductCode == esiDevice.ProductCode &&
                x.RevisionNo == esiDevice.RevisionNo);
            if (query == null)
            {
                return MyResult<string>.Failure(
                    $"Cannot find ESI Device Row by esi device : {esiDevice.VendorId}/{esiDevice.ProductCode}/{esiDevice.RevisionNo}(VendorId/ProductCode/RevisionNo)");
            }

            var esiFolderPath =
                Path.Combine(ProjectInfo.GetDescriptionPathEsi(query.FileStatus), query.FolderName);
            if (!Directory.Exists(esiFolderPath))
            {
                return MyResult<string>.Failure("Cannot found ESI folder : " + esiFolderPath);
            }

            if (Directory.GetFiles(esiFolderPath).Length == 0)
            {
                return MyResult<string>.Failure("There do not have any files in " + esiFolderPath);
            }

            return MyResult<string>.OK(esiFolderPath);
        }

        public static MyResult<int> GetEsiDeviceIdByEsiDevice(IEsiDevice basic)
        {
            var row = ESI_W_Device.FirstOrDefault(x =>
                x.VendorId == basic.VendorId && x.ProductCode == basic.ProductCode &&
                x.RevisionNo == basic.RevisionNo);
            if (row == null)
            {
                return MyResult<int>.Failure(
                    $"Cannot find ESI Device Row by esi device : {basic.VendorId}/{basic.ProductCode}/{basic.RevisionNo}(VendorId/ProductCode/RevisionNo)");
            }

            return MyResult<int>.OK(row.Id);
        }

        /// <summary>
        /// An exact key match wins. Otherwise, among rows with the same vendor and product code, it
        /// takes the highest revision not above the one asked for. Asking for revision 5 with rows
        /// at 2, 4 and 7 picks 4. The Id is then mapped through the pairs from DiaDbOperator.
        /// </summary>
        public static MyResult<int> GetMostCompatibleDiaDeviceIdByEsiDevice(IEsiDevice basic)
        {
            var diaDeviceIdWithEsiDeviceIdList = DiaDbOperator.GetDiaDeviceIdWithEsiDeviceIdList();
            var esiIdResult = GetEsiDeviceIdByEsiDevice(basic);
            if (esiIdResult.Result)
            {
                // If no pair has this ESI Id, FirstOrDefault yields the default tuple and its
                // first item, 0, is returned.
                return MyResult<int>.OK(
                    diaDeviceIdWithEsiDeviceIdList.FirstOrDefault(x => x.Item2 == esiIdResult.ReturnValue).Item1);
            }

            var candidates = ESI_W_Device
                .Where(x => x.VendorId == basic.VendorId && x.ProductCode == basic.ProductCode &&
                            x.RevisionNo <= basic.RevisionNo);
            if (!candidates.Any())
            {
                // With no exact or lower-revision row, the failure from the exact lookup is passed
                // on.
                return esiIdResult;
            }

            // On equal revisions, the later row in list order is kept.
            var esiDeviceId = candidates.Aggregate((i1, i2) => i1.RevisionNo > i2.RevisionNo ? i1 : i2).Id;
            return MyResult<int>.OK(diaDeviceIdWithEsiDeviceIdList.FirstOrDefault(x => x.Item2 == esiDeviceId).Item1);
        }

        /// <summary>
        /// Builds the same data as GetUnInstallInfo, but returns a failure result instead of
        /// reading a null row when the Id is unknown.
        /// </summary>
        public static MyResult<(string GroupName, Image GroupImage, bool IsHide, string Physics, bool HasSubDevice,
            uint ProductCode, string DeviceDescription, (Image DeviceImage, string DeviceName, uint RevisionNo,
            uint VendorId, Image VendorImage, string VendorName))> GetProductInfo(
                int esiDeviceId)
        {
            var row = ESI_W_Device.FirstOrDefault(x => x.Id == esiDeviceId);
            if (row == null)
            {
                return MyResult<(string, Image, bool, string, bool, uint, string, (Image, string, uint, uint,
                    Image, string))>.Failure(
                    $"Cannot find esi device row in database, esiDeviceId = {esiDeviceId}");
            }

            var folderPath = ProjectInfo.GetDescriptionPathEsi(row.FileStatus);
            var vendorName = GetName(row.VendorNameList);
            Bitmap vendorImage = null;
            if (row.VendorImageData != null)
            {
                vendorImage = GetImage(row.VendorImageData);
            }
            else if (row.VendorImageFile != null)
            {
                vendorImage = GetImage(Path.Combine(folderPath, row.FolderName, row.VendorImageFile));
            }

            var groupName = GetName(row.GroupNameList);
            Bitmap groupImage = null;
            if (row.GroupImageData != null)
            {
                groupImage = GetImage(row.GroupImageData);
            }
            else if (row.GroupImageFile != null)
            {
                groupImage = GetImage(Path.Combine(folderPath, row.FolderName, row.GroupImageFile));
            }

            var isHideDevice = row.IsHideType != 0;
            var physics = row.Physics;
            var hasSubDevice = row.HasSubDevice;
            var productCode = row.ProductCode;

            var deviceDescription = GetName(row.DeviceDescriptionList);
            var deviceName = row.DeviceName;
            Bitmap deviceImage = null;
            if (row.DeviceImageData != null)
            {
                deviceImage = GetImage(row.DeviceImageData);
            }
            else if (row.DeviceImageFile != null)
            {
                deviceImage = GetImage(Path.Combine(folderPath, row.FolderName, row.DeviceImageFile));
            }

            var revisionNo = row.RevisionNo;
            var vendorId = row.VendorId;

            return MyResult<(string, Image, bool, string, bool, uint, string, (Image, string, uint, uint,
                Image, string))>.OK(
                (groupName, groupImage, isHideDevice, physics, hasSubDevice, productCode, deviceDescription,
                    (deviceImage, deviceName, revisionNo, vendorId,
                        vendorImage, vendorName)));
        }

        /// <summary>
        /// These three key lookups return an empty string, not a failure, when no row matches.
        /// </summary>
        public static string GetVendorNameByEsiDevice(IEsiDevice esiDevice)
        {
            var row = ESI_W_Device.FirstOrDefault(x =>
                x.VendorId == esiDevice.VendorId && x.ProductCode == esiDevice.ProductCode &&
                x.RevisionNo == esiDevice.RevisionNo);
            if (row == null)
            {
                return string.Empty;
            }

            return GetName(row.VendorNameList);
        }

        public static string GetDeviceNameByEsiDevice(IEsiDevice esiDevice)
        {
            var row = ESI_W_Device.FirstOrDefault(x =>
                x.VendorId == esiDevice.VendorId && x.ProductCode == esiDevice.ProductCode &&
                x.RevisionNo == esiDevice.RevisionNo);
            if (row == null)
            {
                return string.Empty;
            }

            return row.DeviceName;
        }

        public static string GetDescriptionByEsiDevice(IEsiDevice esiDevice)
        {
            var row = ESI_W_Device.FirstOrDefault(x =>
                x.VendorId == esiDevice.VendorId && x.ProductCode == esiDevice.ProductCode &&
                x.RevisionNo == esiDevice.RevisionNo);
            if (row == null)
            {
                return string.Empty;
            }

            return GetName(row.DeviceDescriptionList);
        }

        /// <summary>
        /// Throws rather than returning a result, which makes RemoveRow fail fast for an unknown
        /// Id.
        /// </summary>
        private static string GetEsiFolderName(int esiDeviceId)
        {
            var row = ESI_W_Device.FirstOrDefault(x => x.Id == esiDeviceId);
            if (row == null)
            {
                throw new ArgumentException();
            }

            return row.FolderName;
        }

        /// <summary>
        /// Prefers the name whose LCID matches the current UI culture, falls back to the first name
        /// found, and returns an empty string when none of the Ids resolves. Ids with no name row
        /// are skipped.
        /// </summary>
        private static string GetName(List<int> nameIdList)
        {
            var name = string.Empty;
            var lcId = CultureInfo.CurrentUICulture.LCID;
            var selectedNameRows = new List<ESI_W_Name>();
            foreach (var nameId in nameIdList)
            {
                var selectedNameRow = ESI_W_Name.FirstOrDefault(x => x.Id == nameId);
                if (selectedNameRow != null)
                {
                    selectedNameRows.Add(selectedNameRow);
                }
            }

            var query1 = selectedNameRows.FirstOrDefault(x => x.LCID == lcId);
            if (query1 != null)
            {
                name = query1.Name;
            }
            else
            {
                var query2 = selectedNameRows.FirstOrDefault();
                if (query2 != null)
                {
                    name = query2.Name;
                }
            }

            return name;
        }

        /// <summary>
        /// A missing file gives null without trying to load it, and any load failure also gives
        /// null, so callers only need a null check.
        /// </summary>
        private static Bitmap GetImage(string imageFile)
        {
            Bitmap bitmap = null;
            if (!File.Exists(imageFile))
            {
                return bitmap;
            }

            try
            {
                bitmap = imageFile.GetImage();
                // Pure magenta (255, 0, 255) is made transparent, which is the colour treated as
                // the background of these icons.
                bitmap.MakeTransparent(Color.FromArgb(255, 0, 255));
            }
            catch (Exception)
            {
                bitmap = null;
            }

            return bitmap;
        }

        /// <summary>
        /// Same handling as the file overload, but for inline bytes; any exception during decoding
        /// gives null.
        /// </summary>
        private static Bitmap GetImage(byte[] imageData)
        {
            Bitmap bitmap = null;
            try
            {
                bitmap = imageData.GetImage();
                bitmap.MakeTransparent(Color.FromArgb(255, 0, 255));
            }
            catch (Exception)
            {
                bitmap = null;
            }

            return bitmap;
        }
    }
}
