using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Serialization;

using DraneZa.Logger;

namespace EcEniEngine
{
    [XmlRoot(ElementName = "DevicesDataSet")]
    public class EcEsiCacheDb
    {
        [XmlElement(ElementName = "Device")]
        public List<DeviceRow> Device { get; set; }

        [XmlElement(ElementName = "Vendor")]
        public List<VendorRow> Vendor { get; set; }

        [XmlElement(ElementName = "Group")]
        public List<GroupRow> Group { get; set; }

        [XmlElement(ElementName = "Image")]
        public List<ImageRow> Image { get; set; }

        [XmlElement(ElementName = "Reference")]
        public List<ReferenceRow> Reference { get; set; }

        [XmlElement(ElementName = "File")]
        public List<FileRow> File { get; set; }

        [XmlElement(ElementName = "General")]
        public List<GeneralRow> General { get; set; }

        [XmlElement(ElementName = "SubDevice")]
        public List<SubDeviceRow> SubDevice { get; set; }

        [XmlElement(ElementName = "HideType")]
        public List<HideTypeRow> HideType { get; set; }

        public int UniqueDeviceId { get; set; }
        public int UniqueFileId { get; set; }
        public int UniqueReferenceId { get; set; }
        public int UniqueImageId { get; set; }

        /// <summary>Public class constructor.</summary>
        public EcEsiCacheDb()
        {
            Device = new List<DeviceRow>();
            SubDevice = new List<SubDeviceRow>();
            Reference = new List<ReferenceRow>();
            File = new List<FileRow>();
            Vendor = new List<VendorRow>();
            Group = new List<GroupRow>();
            Image = new List<ImageRow>();
            General = new List<GeneralRow>();
            HideType = new List<HideTypeRow>();
        }

        #region Private methods

        /// <summary>
        /// Each counter holds the last id handed out and is incremented before use. On a fresh
        /// cache the first id is 1, and after a load with UniqueDeviceId = 7 the next device gets
        /// 8. The counters are public so they are written to and read from the XML with the rows.
        /// </summary>
        private int GenerateDeviceId() { return ++UniqueDeviceId; }
        private int GenerateFileId() { return ++UniqueFileId; }
        private int GenerateReferenceId() { return ++UniqueReferenceId; }
        private int GenerateImageId() { return ++UniqueImageId; }

        #endregion

        #region Puclic methods

        #region Xml serialization
        public void ReadXml(Stream stream)
        {
            // The check returns true when the stream is unusable, and the method then returns
            // without reading.
            if (InternalError.AssertStreamArgument(stream,
                false, "EcEsiCacheDb.ReadXml: stream is null!")) return;
            // Both branches produce a serializer for the same root type. The flag only selects how
            // it is obtained, and the XML format is the same either way.
            XmlSerializer serializer = EcEniEngineDefaults.UseSgenXmlSerializers
                ? new XmlSerializer(typeof (EcEsiCacheDb))
                : XmlSerializer.FromTypes(new [] { typeof (EcEsiCacheDb) })[0];
            var dataSet = serializer.Deserialize(stream) as EcEsiCacheDb;
            // A stream whose root does not deserialize to this type leaves the whole cache
            // unchanged, counters included.
            if (dataSet == null) return;

            // The lists from the deserialized instance replace the current ones entirely, so
            // nothing from before the load is kept or merged.
            Device = dataSet.Device;
            SubDevice = dataSet.SubDevice;
            Reference = dataSet.Reference;
            File = dataSet.File;
            Image = dataSet.Image;
            Vendor = dataSet.Vendor;
            Group = dataSet.Group;
            General = dataSet.General;
            HideType = dataSet.HideType;

            // The counters must be restored along with the rows. If they stayed at their old
            // values, the next generated id could repeat one already present in the loaded rows.
            UniqueDeviceId = dataSet.UniqueDeviceId;
        	UniqueFileId = dataSet.UniqueFileId;
        	UniqueReferenceId = dataSet.UniqueReferenceId;
            UniqueImageId = dataSet.UniqueImageId;

            // Deserialized devices are built with the parameterless constructor and have no back
            // reference. The referential properties on DeviceRow throw a NullReferenceException
            // until this loop has run.
            foreach (DeviceRow device in Device)
                device.SetEcEsiCacheDb(this);
        }

        public void WriteXml(Stream stream)
        {
            // Same guard as ReadXml; the true flag applies the check for the writing direction.
            if (InternalError.AssertStreamArgument(stream,
                true, "EcEsiCacheDb.WriteXml: stream is null!")) return;
            XmlSerializer serializer = EcEniEngineDefaults.UseSgenXmlSerializers
                ? new XmlSerializer(typeof (EcEsiCacheDb))
                : XmlSerializer.FromTypes(new []{typeof (EcEsiCacheDb)})[0];
            serializer.Serialize(stream, this);
        } 
        #endregion

        #region Public row finds
        public DeviceRow FindByDeviceId(int device)
        {
            return Device.FirstOrDefault(r => (r.DeviceId == device));
        }

        public VendorRow FindByVendorId(uint vendor)
        {
            return Vendor.FirstOrDefault(r => (r.VendorId == vendor));
        }

        public GroupRow FindByGroupIdVendorId(string groupId, uint vendorId)
        {
            // GroupId.Equals is called on each stored row. A row whose GroupId is null throws
            // here, while a null groupId argument only fails to match.
            return Group.FirstOrDefault(r => (r.GroupId.Equals(groupId)) && (r.VendorId == vendorId));
        }

        public DeviceRow FindByVendorIdProductCodeRevisionNo(uint vendorId, uint productCode, uint revisionNo)
        {            
            // SCI devices are skipped, so a lookup never returns one even if its vendor, product
            // code and revision match. When several rows match, the first one added wins.
            return
                Device.FirstOrDefault(
                    r =>
                    ((r.VendorId == vendorId) && (r.ProductCode == productCode) && (r.RevisionNo == revisionNo) &&
                     (r.IsSci == false)));
        }
        #endregion

        #region Public Contains()
        /// <summary>Check if a given vendor exists in the internal structure</summary>
        public bool ContainsVendor(uint vendor)
        {
            return (FindByVendorId(vendor) != null);
        }

        /// <summary>Check if a given group exists for a given vendor</summary>
        public bool ContainsGroup(string groupId, uint vendorId)
        {
            return (FindByGroupIdVendorId(groupId, vendorId) != null);
        }
        #endregion

        #region Public Add new Row methods
        /// <summary>
        /// Keys are not checked for duplicates, so the same key can be added more than once.
        /// </summary>
        public void AddGeneralRow(string key, string value)
        {
            General.Add(new GeneralRow() { Key = key, Value = value });
        }

        public GroupRow NewGroupRow()
        {
            return new GroupRow();
        }

        public void AddGroupRow(GroupRow row)
        {
            // Groups are appended without a check; ContainsGroup guards against a second row for
            // the same group and vendor.
            Group.Add(row);
        }

        public int AddImageRow(byte[] data)
        {
            // A null image yields id 0, which no stored image ever gets because generated ids
            // start at 1. Rows that keep 0 as their image id therefore mean "no image".
            if (data == null) return 0;
            // Duplicate images are found by comparing every byte against each stored image, so
            // adding costs grows with the number and size of images. Identical data always returns
            // the existing id and never creates a second row.
            ImageRow fRow = Image.FirstOrDefault(i => i.ImageData.SequenceEqual(data));
            if (fRow != null) return fRow.ImageId;
            int imageId = GenerateImageId();
            Image.Add(new ImageRow() { ImageId = imageId, ImageData = data });
            return imageId;
        }

        public byte[] GetImageData(int imageId)
        {
            // Ids below 1 are never handed out, so 0 or a negative id returns null without
            // searching.
            if (imageId <= 0) return null;
            ImageRow fRow = Image.FirstOrDefault(i => i.ImageId == imageId);
            return fRow != null ? fRow.ImageData : null;
        }

        public DeviceRow NewDeviceRow()
        {
            // The id is taken when the row is created, not when it is added. A row that is created
            // but never passed to AddDeviceRow still uses up an id, which leaves a gap.
            return new DeviceRow(this) { DeviceId = GenerateDeviceId()};
        }

        /// <summary>
        /// The row is appended without a duplicate check on DeviceId or on vendor, product code and
        /// revision.
        /// </summary>
        public void AddDeviceRow(DeviceRow row)
        {
            Device.Add(row);
        }

        public VendorRow NewVendorRow()
        {
            return new VendorRow();
        }

        public void AddVendorRow(VendorRow row)
        {
            // Vendors are appended without a check; use ContainsVendor first to avoid duplicates,
            // since lookups return only the first match.
            Vendor.Add(row);
        }

        public FileRow NewFileRow() 
        {
            // As with devices, the file id is consumed here, even if AddFileRow is never called
            // for this row.
            return new FileRow { FileId = GenerateFileId() };
        }

        public void AddFileRow(FileRow row) 
        {
            File.Add(row);
        }

        public void AddReferenceRow(int fileId, string referenceName) 
        {
            // Reference ids are generated here, one per call. The file id is stored as given and
            // is not checked against the File list.
            Reference.Add(new ReferenceRow(){ReferenceId = GenerateReferenceId(), FileId = fileId,
                ReferenceName = referenceName});
        }

        public HideTypeRow NewHideTypeRow() 
        {
            return new HideTypeRow();
        }

        public void AddHideTypeRow(HideTypeRow row) 
        {
            HideType.Add(row);
        }

        public SubDeviceRow NewSubDeviceRow() 
        {
            return new SubDeviceRow();
        }

        public void AddSubDeviceRow(SubDeviceRow row) 
        {
            SubDevice.Add(row);
        }
        #endregion

        #endregion

        #region Internal structure classes
        /// <summary>Represents a set of auxiliary information storage.</summary>
        public class GeneralRow
        {
            /// <summary>The key of the current pair.</summary>
            [XmlElement(ElementName = "Key")]
            public String Key { get; set; }

            /// <summary>The value of the current pair.</summary>
            [XmlElement(ElementName = "Value")]
            public String Value { get; set; }
        }

        /// <summary>Represents a set of vendors.</summary>
        public class VendorRow
        {
            /// <summary>vendor Id.</summary>
            [XmlElement(ElementName = "VendorID")]
            public UInt32 VendorId { get; set; }

            /// <summary>Name of the vendor associated to the vendor Id.</summary>
            [XmlElement(ElementName = "VendorName")]
            public String VendorName { get; set; }

            /// <summary>Reference to logo image of the vendor.</summary>
            [XmlElement(ElementName = "ImageID")]
            public Int32 ImageId { get; set; }
        }

        /// <summary>Represents a set of groups.</summary>
        public class GroupRow
        {
            /// <summary>The group Id.</summary>
            [XmlElement(ElementName = "GroupID")]
            public String GroupId { get; set; }

            /// <summary>The Id of the parent group. Null if root group.</summary>
            [XmlElement(ElementName = "ParentGroupID")]
            public String ParentGroupId { get; set; }

            /// <summary>The Id of the vendor to whom the group is associated.</summary>
            [XmlElement(ElementName = "VendorID")]
            public UInt32 VendorId { get; set; }

            /// <summary>Reference to the group's raw icon data.</summary>
            [XmlElement(ElementName = "ImageID")]
            public Int32 ImageId { get; set; }

            /// <summary>The description for the group.</summary>
            [XmlElement(ElementName = "Description")]
            public String Description { get; set; }
        }

        /// <summary>Represents a set of images.</summary>
        public class ImageRow
        {
            /// <summary>The image ID.</summary>
            [XmlElement(ElementName = "ImageID")]
            public Int32 ImageId { get; set; }

            /// <summary>The image raw data.</summary>
            [XmlElement(ElementName = "ImageData")]
            public byte[] ImageData { get; set; }
        }

        /// <summary>Represents a set of references associated to a set of files.</summary>
        public class FileRow
        {
            /// <summary>The row ID (not corresponding to the file ID).</summary>
            [XmlElement(ElementName = "FileID")]
            public Int32 FileId { get; set; }

            /// <summary>The file name including extension (excluding file path if any).</summary>
            [XmlElement(ElementName = "FileName")]
            public String FileName { get; set; }

            /// <summary>The file version.</summary>
            [XmlElement(ElementName = "FileVersion")]
            public Int32? FileVersion { get; set; }
        }

        /// <summary>Represents a set of references associated to a row of files</summary>
        public class ReferenceRow
        {
            /// <summary>The reference ID.</summary>
            [XmlElement(ElementName = "ReferenceID")]
            public Int32 ReferenceId { get; set; }
            
            /// <summary>The file identifier corresponding to the row in the files table.</summary>
            [XmlElement(ElementName = "FileID")]
            public Int32 FileId { get; set; }

            /// <summary>The reference name (usually the device name).</summary>
            [XmlElement(ElementName = "ReferenceName")]
            public String ReferenceName { get; set; }
        }

        /// <summary>
        /// Represents a set of Hide types.
        /// </summary>
        public class HideTypeRow
        {
            /// <summary>
            /// Device Id
            /// </summary>
            [XmlElement(ElementName = "DeviceID")]
            public Int32 DeviceId { get; set; }
            /// <summary>
            /// Product Code
            /// </summary>
            [XmlElement(ElementName = "ProductCode")]
            public UInt32 ProductCode { get; set; }
            /// <summary>
            /// Revision Number
            /// </summary>
            [XmlElement(ElementName = "RevisionNo")]
            public UInt32 RevisionNo { get; set; }
        }

        /// <summary>
        /// Represents a set of sub devices.
        /// </summary>
        public class SubDeviceRow
        {
            /// <summary>
            /// Device Id
            /// </summary>
            [XmlElement(ElementName = "DeviceID")]
            public Int32 DeviceId { get; set; }
            /// <summary>
            /// Preceeding Device
            /// </summary>
            [XmlElement(ElementName = "PreviousDevice")]
            public UInt32? PreviousDevice { get; set; }
            /// <summary>
            /// Preceeding PortNo.
            /// </summary>
            [XmlElement(ElementName = "PreviousPortNo")]
            public UInt32? PreviousPortNo { get; set; }
            /// <summary>
            /// Product Code
            /// </summary>
            [XmlElement(ElementName = "ProductCode")]
            public UInt32? ProductCode { get; set; }
            /// <summary>
            /// Revision Number
            /// </summary>
            [XmlElement(ElementName = "RevisionNo")]
            public UInt32 RevisionNo { get; set; }

            /// <summary>
            /// These checks keep the null-test style of the accessors; the optional columns are
            /// nullable value types and are left out of the XML when null.
            /// </summary>
            public bool IsProductCodeNull() 
            {
                return !ProductCode.HasValue;
            }

            public bool IsPreviousDeviceNull() 
            {
                return !PreviousDevice.HasValue;
            }

            public bool IsPreviousPortNoNull() 
            {
                return !PreviousPortNo.HasValue;
            }
        }

        /// <summary>
        /// Represents a set of devices.
        /// </summary>
        public class DeviceRow
        {
            /// <summary>
            /// This is not serialized because it has no public accessor. It is null for rows that
            /// come from XML until ReadXml sets it.
            /// </summary>
            private EcEsiCacheDb _esiCacheDb;

            /// <summary>
            /// Needed by XmlSerializer. A row created this way has no owning cache until
            /// SetEcEsiCacheDb is called.
            /// </summary>
            public DeviceRow() 
            {
                _esiCacheDb = null;
            }

            public DeviceRow(EcEsiCacheDb esiCacheDb) 
            {
                _esiCacheDb = esiCacheDb;
            }

            public void SetEcEsiCacheDb(EcEsiCacheDb esiCacheDb) 
            {
                _esiCacheDb = esiCacheDb;
            }

            /// <summary>
            /// The row unique device Id
            /// </summary>
            [XmlElement(ElementName = "DeviceID")]
            public Int32 DeviceId { get; set; }
            /// <summary>
            /// The Id of the vendor to whom the group is associated.
            /// </summary>
            [XmlElement(ElementName = "VendorID")]
            public UInt32 VendorId { get; set; }
            /// <summary>
            /// The Product Code of the device
            /// </summary>
            [XmlElement(ElementName = "ProductCode")]
            public UInt32 ProductCode { get; set; }
            /// <summary>
            /// The Revision Number of the device
            /// </summary>
            [XmlElement(ElementName = "RevisionNo")]
            public UInt32 RevisionNo { get; set; }
            /// <summary>
            /// The Name of the device
            /// </summary>
            [XmlElement(ElementName = "Name")]
            public String Name { get; set; }
            /// <summary>
            /// Reference to the file table
            /// </summary>
            [XmlElement(ElementName = "FileID")]
            public Int32 FileId { get; set; }
            /// <summary>
            /// Reference to binary file
            /// </summary>
            [XmlElement(ElementName = "BinFile")]
            public String BinFile { get; set; }
            /// <summary>
            /// Device Index(?)
            /// </summary>
            [XmlElement(ElementName = "DeviceIdx")]
            public UInt32 DeviceIdx { get; set; }
            /// <summary>
            /// Description of the device
            /// </summary>
            [XmlElement(ElementName = "Description")]
            public String Description { get; set; }
            /// <summary>
            /// Reference to the image table
            /// </summary>
            [XmlElement(ElementName = "ImageID")]
            public Int32 ImageId { get; set; }
            /// <summary>
            /// Physics info string
            /// </summary>
            [XmlElement(ElementName = "Physics")]
            public String Physics { get; set; }
            /// <summary>
            /// Is the device a SCI slave
            /// </summary>
            [XmlElement(ElementName = "IsSci")]
            public Boolean IsSci { get; set; }
            /// <summary>
            /// Aggregate physics info string
            /// </summary>
            [XmlElement(ElementName = "AggregatePhysics")]
            public String AggregatePhysics { get; set; }
            /// <summary>
            /// Group ID reference
            /// </summary>
            [XmlElement(ElementName = "GroupID")]
            public String GroupId { get; set; }
            /// <summary>
            /// Url from where the file can be downloaded
            /// </summary>
            [XmlElement(ElementName = "Url")]
            public String Url { get; set; }

            #region Referential properties
            /// <summary>
            /// The referential properties search the owning cache on every get; nothing is cached.
            /// They need the back reference set through the constructor or SetEcEsiCacheDb.
            /// </summary>
            public VendorRow VendorRow
            {
                get
                {
                    return _esiCacheDb.Vendor.FirstOrDefault(r => (r.VendorId == VendorId));
                }
            }

            public GroupRow GroupRow
            {
                get
                {
                    // A group is matched on both its id and this device's vendor, because the same
                    // group id can exist under different vendors.
                    return _esiCacheDb.Group.FirstOrDefault(r => (r.GroupId.Equals(GroupId)) && (r.VendorId == VendorId));
                }
            }

            public FileRow FileRow
            {
                get
                {
                    return _esiCacheDb.File.FirstOrDefault(r => (r.FileId == FileId));
                }
            }

            /// <summary>
            /// The imageId parameter is passed through as given; it is not taken from this row's
            /// ImageId.
            /// </summary>
            public byte[] GetImageData(int imageId)
            {
                return _esiCacheDb.GetImageData(imageId);
            }

            #endregion

            #region Properties value null checkers


            /// <summary>
            /// Null means the element was absent, which is different from an empty string.
            /// </summary>
            public bool IsUrlNull()
            {
                return (Url == null);
            }

            public bool IsAggregatePhysicsNull()
            {
                return (AggregatePhysics == null);
            }

            #endregion
        }
        #endregion
    }
}
