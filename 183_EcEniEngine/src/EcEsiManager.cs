/*
 * Gives access to the cached ESI device database and manages the ESI files behind it. Loading,
 * building and parsing are handed to the shared EcEsiCache singleton. The query methods read its
 * typed tables (Vendor, Device, Group, File, Image, Reference) and wrap each row in a small
 * Vendor, Device, DeviceGroup or EsiFile object; these objects lazily call back into this manager
 * for related data. Static helpers decide whether a file is an ESI by its root element. Add,
 * delete and export go through the global IO manager. AddEsiWithReferences feeds BuildCache
 * callbacks into an AddEsiResult through a private handler, so the cache must be loaded or built
 * before any query returns data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;
using EcEniEngine.Xml.Esi;
using DeviceRow = EcEniEngine.EcEsiCacheDb.DeviceRow;
using GroupRow = EcEniEngine.EcEsiCacheDb.GroupRow;
using VendorRow = EcEniEngine.EcEsiCacheDb.VendorRow;
using FileRow = EcEniEngine.EcEsiCacheDb.FileRow;
using ImageRow = EcEniEngine.EcEsiCacheDb.ImageRow;
using DraneZa;

namespace EcEniEngine
{
    /// <summary>
    /// Built-in ESI manager.
    /// </summary>
    public class EcEsiManager
    {
        /// <summary>
        /// Sentinel meaning "any vendor", checked by GetEsiFilesByVendorId and CheckVendor. Because
        /// it takes the largest uint, passing it never selects a single vendor whose id happens to
        /// be uint.MaxValue; it always selects all of them.
        /// </summary>
        public const uint AllVendorsId = uint.MaxValue;

        /// <summary>
        /// Engine used to send warnings and passed on to every cache call; it is set only by the
        /// constructor and stays unset if the constructor's argument check fails.
        /// </summary>
        private readonly EcEniEngineApp _eniEngine;

        /// <summary>
        /// Gets the EcDataIo manager.
        /// </summary>
        /// <value>The EcDataIo manager.</value>
        public IEcDataIo IoManager { get { return EcEniFile.GlobalIoManager; } }

        /// <summary>
        /// Gets a value indicating whether this instance is device data available.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is device data available; otherwise, <c>false</c>.
        /// </value>
        public bool IsAnyDeviceAvailable { get { return Devices != null; } }

        /// <summary>
        /// Gets the devices.
        /// </summary>
        /// <value>The devices.</value>
        internal EcEsiCacheDb Devices { get { return EcEsiCache.Instance.Devices; } }

        /// <summary>
        /// Gets the hidden devices.
        /// </summary>
        /// <value>The hidden devices.</value>
        internal HashSet<EcEsiCache.HiddenDevMapElem> HiddenDevMap { get { return EcEsiCache.Instance.HiddenDevMap; } }


        /// <summary>
        /// Private, so instances come only from Create, which refuses a null engine and returns
        /// null before this runs; the check here leaves _eniEngine unset rather than throwing.
        /// </summary>
        private EcEsiManager(EcEniEngineApp eniEngine)
        {
            if (Logger.InternalError.AssertArgument(eniEngine != null,
                "EcEsiManager: eniEngine is null!"))
                return;
            _eniEngine = eniEngine;
        }

        /// <summary>
        /// Factory that reports a null engine through the internal-error logger and returns null,
        /// so callers must null-check the result instead of catching an exception.
        /// </summary>
        public static EcEsiManager Create(EcEniEngineApp eniEngine)
        {
            if (Logger.InternalError.AssertArgument(eniEngine != null,
                "EcEsiManager: eniEngine is null!"))
                return null;
            return new EcEsiManager(eniEngine);
        }

        /// <summary>
        /// Loads the cached devices from the database.
        /// </summary>
        /// <param name="esiLanguageTag">The esi language tag.</param>
        /// <param name="tryOnly">if set to <c>true</c> only try the load. Do not give a notification if cache DB does not exist.</param>
        /// <returns><c>True</c> if a cache DB exists and has been successfully loaded,<br/>
        /// <c>False</c> if no cache exists or the cache cannot be loaded because the ESI resource state has changed.</returns>
        public bool LoadCache(string esiLanguageTag = "1033", bool tryOnly = false)
        {
            // Delegates to the singleton cache, so every manager instance shares the same loaded
            // database; the default tag "1033" is passed through unchanged.
            return EcEsiCache.Instance.LoadCache(_eniEngine, esiLanguageTag, tryOnly);
        }

        /// <summary>
        /// Builds the cache of all available ESI files. 
        /// </summary>
        ///   <param name="esiLanguageTag">The LCIS or CSS tag representing the language</param>
        ///   <param name="esiReferenceHandler">Callback object for ESI reference errors</param>
        public void BuildCache(string esiLanguageTag = "1033", EcEsiManagerEsiReferenceHandler esiReferenceHandler = null)
        {
            // The optional handler receives reference, validity and duplicate callbacks while the
            // singleton cache rebuilds; AddEsiWithReferences relies on this to collect per-file
            // problems.
            EcEsiCache.Instance.BuildCache(_eniEngine, esiLanguageTag, esiReferenceHandler);
        }

        /// <summary>
        /// Checks whether the cache was changed since last build
        /// </summary>
        /// <param name="esiLanguageTag"></param>
        public bool? WasCacheChanged(string esiLanguageTag = "1033")
        {
            // Passes through the cache's nullable answer unchanged; this method adds no
            // interpretation of the null case.
            return EcEsiCache.Instance.WasCacheChanged(esiLanguageTag);
        }

        /// <summary>
        /// Parse the content of an esi file and extract its devices, vendor, ... .
        /// </summary>
        /// <remarks>This function is used by the ESI editor.</remarks>
        /// <param name="esiName">Name of the ESI file.</param>
        /// <param name="esiLanguageTag">The ESI language tag.</param>
        /// <param name="esiReferenceHandler">Callback object for ESI reference errors.</param>
        /// <param name="ignoreEsiSchema">if set to <c>true</c>, the first device of the ESI file will be returned only.</param>
        /// <param name="infoReferences">A list of ESI info references</param>
        /// <param name="filter">User-defined device filter</param>
        /// <returns>
        /// ESI file
        /// </returns>
        public EcEsiFile ParseEsiFile(string esiName, string esiLanguageTag = "1033",
          EcEsiManagerEsiReferenceHandler esiReferenceHandler = null,
          bool ignoreEsiSchema = false, EcEsiReferenceList infoReferences = null,
          EcEsiFile.IDeviceFilter filter = null)
        {
            // Path-based overload; parsing, schema handling and filtering all happen in the
            // singleton cache with this manager's engine supplied for notifications.
            return EcEsiCache.Instance.ParseEsiFile(_eniEngine, esiName, esiLanguageTag, esiReferenceHandler,
                ignoreEsiSchema, infoReferences, filter);
        }

        internal EcEsiDeviceData ReadEsiDevice(Stream stream, string esiName,
                                               uint deviceIdx, EcEsiReferenceList infoReferences)
        {
            // Reads a single device, selected by its index within the ESI, from an already opened
            // stream.
            return EcEsiCache.Instance.ReadDevice(_eniEngine, stream, esiName, deviceIdx, infoReferences);
        }

        /// <summary>
        /// Parse the content of an esi file and extract its devices, vendor, ... .
        /// </summary>
        /// <param name="stream">Stream</param>
        /// <param name="esiName">Device filename.</param>
        /// <param name="esiLanguageTag">The ESI language tag.</param>
        /// <param name="esiReferenceHandler">Callback object for ESI reference errors.</param>
        /// <param name="ignoreEsiSchema">if set to <c>true</c>, the first device of the ESI file will be returned only.</param>
        /// <param name="infoReferences">A list of ESI info references</param>
        /// <param name="filter">Device filter</param>
        /// <returns>
        /// ESI file
        /// </returns>
        public EcEsiFile ParseEsiFile(Stream stream, string esiName, string esiLanguageTag = "1033",
          EcEsiManagerEsiReferenceHandler esiReferenceHandler = null,
          bool ignoreEsiSchema = false, EcEsiReferenceList infoReferences = null,
          EcEsiFile.IDeviceFilter filter = null)
        {
            // Stream-based overload of ParseEsiFile; esiName is still passed because the cache
            // uses it to identify the file alongside the stream.
            return EcEsiCache.Instance.ParseEsiFile(_eniEngine, stream, esiName, esiLanguageTag, esiReferenceHandler,
                ignoreEsiSchema, infoReferences, filter);
        }

        /// <summary>
        /// Finds the first device data row matching the vendor id, product code, and the revision number.
        /// </summary>
        /// <param name="vendorId">The vendor id.</param>
        /// <param name="productCode">The product code.</param>
        /// <param name="revisionNo">The revision no.</param>
        /// <returns>Found device data row or <c>null</c> otherwise.</returns>
        internal DeviceRow FindFirstDevice(uint vendorId, uint productCode, uint revisionNo)
        {
            // Lookup runs in the singleton cache; GetSlaveType and GetDevice build on this and
            // treat a null result as "not found".
            return EcEsiCache.Instance.FindFirstDevice(vendorId, productCode, revisionNo);
        }

        /// <summary>
        /// Finds the device data row matching the device id.
        /// </summary>
        /// <param name="deviceId">The device id.</param>
        /// <returns>Found device data row or <c>null</c> otherwise.</returns>
        internal DeviceRow FindDeviceById(int deviceId)
        {
            // Row lookup by the cache's own integer device id, handled by the singleton cache.
            return EcEsiCache.Instance.FindDeviceById(deviceId);
        }

        internal EcEsiDeviceData HitDevice(string fileName, uint deviceIdx)
        {
            // Loads device data for the given index in a file; the Get...ReferencesOfDevice
            // methods call it with index 0, meaning the first device.
            return EcEsiCache.Instance.HitDevice(_eniEngine, fileName, deviceIdx);
        }

        /// <summary>
        /// Looks up the stored file name for a File table id; returns null both when no row matches
        /// and when the cache database is not loaded.
        /// </summary>
        public string FindEsiFileNameByFileId(int fileId)
        {
            // The assertion reports a missing database through the internal-error logger and the
            // method then returns null; the same guard opens every query method below.
            if (Logger.InternalError.Assert(Devices != null,
                "FindEsiFileNameByFileId: Devices is null!"))
                return null;

            // Query is deferred; it runs only at FirstOrDefault, and because FileId is compared
            // for equality at most one name is expected.
            var devRows = Devices.File.Cast<EcEsiCacheDb.FileRow>().
                Where(file => file.FileId == fileId).
                Select(file => file.FileName);
            return devRows.FirstOrDefault();
        }

        /// <summary>
        /// Gets the slave type.
        /// </summary>
        /// <param name="vendorId">The vendor id.</param>
        /// <param name="productCode">The product code.</param>
        /// <param name="revisionNo">The revision no.</param>
        /// <returns></returns>
        public string GetSlaveType(uint vendorId, uint productCode, uint revisionNo)
        {
            // Takes the Name column of the first matching row, so when several rows share vendor,
            // product and revision only the first one found by the cache is used.
            var device = FindFirstDevice(vendorId, productCode, revisionNo);
            return device != null ? device.Name : null;
        }

        /// <summary>
        /// Returns all vendors of all devices.
        /// </summary>
        public Vendor[] GetAllVendors(uint? vendorId = null)
        {
            // With vendorId left null every vendor row is returned; with a value only the row with
            // that id is returned, still as an array.
            if (Logger.InternalError.Assert(Devices != null,
                "GetAllVendors: Devices is null!")) return null;

            // Sorted by vendor name before wrapping, so callers get an alphabetical list; each
            // element holds a back reference to this manager for lazy image loading.
            return Devices.Vendor.Cast<EcEsiCacheDb.VendorRow>().
                Where(vendorRow => vendorId == null || vendorRow.VendorId == vendorId).
                OrderBy(vendorRow => vendorRow.VendorName).
                Select(vendorRow => CreateVendor(vendorRow)).ToArray();
        }

        /// <summary>
        /// Returns all device groups of a given vendor and optionally a parent group.
        /// </summary>
        /// <param name="vendorId">The vendor's ID.</param>
        /// <param name="parentGroupId">The parent groups ID.</param>
        /// <returns>
        /// Array of device groups or <c>null</c> in case of failure.
        /// </returns>
        public DeviceGroup[] GetDeviceGroupsOfVendor(uint vendorId, string parentGroupId = null)
        {
            // Returns only direct children: top-level groups when parentGroupId is null, otherwise
            // groups whose parent id equals it; CheckDeviceGroup makes that choice.
            if (Logger.InternalError.Assert(Devices != null,
                "GetDeviceGroupsOfVendor: Devices is null!")) return null;

            // Filtering by vendor comes first, then by parent, and results are ordered by
            // Description, which becomes the group's Name.
            return Devices.Group.Cast<EcEsiCacheDb.GroupRow>().
                Where(groupRow => groupRow.VendorId == vendorId).
                Where(groupRow => CheckDeviceGroup(groupRow, parentGroupId)).
                OrderBy(groupRow => groupRow.Description).
                Select(groupRow => CreateDeviceGroup(groupRow)).ToArray();
        }

        /// <summary>
        /// Decides whether a group sits at the requested level. With no parent requested, only root
        /// groups (null ParentGroupId) pass. With a parent requested, only groups whose
        /// ParentGroupId equals it exactly pass. A root group never matches a non-null request, and
        /// a child never matches a null one.
        /// </summary>
        private static bool CheckDeviceGroup(GroupRow group, string parentGroupId)
        {
            // Both null: the group is a root and roots were asked for.
            bool isGroup0 = group.ParentGroupId == null && parentGroupId == null; 
            // Both set: the ids still have to be compared below.
            bool isGroup1 = group.ParentGroupId != null && parentGroupId != null;

            if (!isGroup0 && !isGroup1)
                return false;

            // For the isGroup1 case the comparison is ordinal string equality; for example parent
            // "G1" matches "G1" but not "g1".
            if (isGroup0 || group.ParentGroupId.Equals(parentGroupId))
                return true;

            return false;
        }

        /// <summary>
        /// Returns all device sub groups of a given vendor
        /// </summary>
        /// <param name="vendorId">The vendor's ID.</param>
        /// <param name="group">Template group</param>
        /// <returns>
        /// Array of device groups or <c>null</c> in case of failure.
        /// </returns>
        public DeviceGroup[] GetSubGroupsOfVendorAndGroup(uint vendorId, DeviceGroup group)
        {
            // Builds a depth-first list of the given group followed by all its descendants for one
            // vendor.
            if (Logger.InternalError.Assert(Devices != null,
                "GetSubGroupsOfVendorAndGroup: Devices is null!")) return null;
            if (Logger.InternalError.Assert(group != null,
                "GetSubGroupsOfVendorAndGroup: group is null!")) return null;

            // The template group itself is always the first element, so the result is never empty
            // when the guards pass.
            List<DeviceGroup> groups = new List<DeviceGroup>() {group};
            // Direct children come back sorted by description, which fixes the order of the
            // traversal.
            DeviceGroup[] subGroups = GetDeviceGroupsOfVendor(vendorId, group.Id);
            // Each child adds itself and then its own subtree before the next sibling, for example
            // A with children B (child D) and C gives A, B, D, C; recursion stops at groups with
            // no children.
            foreach (DeviceGroup g in subGroups)
            {
                DeviceGroup[] res = GetSubGroupsOfVendorAndGroup(vendorId, g);
                groups.AddRange(res);
            }
            return groups.ToArray();
        }
        
        /// <summary>
        /// Returns a binary image stored as a byte array for a given image id.
        /// </summary>
        /// <param name="imageId">The image's ID.</param>
        /// <returns>
        /// Array of bytes or <c>null</c> in case of failure.
        /// </returns>
        public byte[] GetImageData(int imageId)
        {
            // Image bytes are read straight from the Image table; the lazy ImageData properties of
            // Vendor, Device and DeviceGroup end up here.
            if (Logger.InternalError.Assert(Devices != null,
                "GetImageData: Devices is null!")) return null;

            // Only the first row with the id is used; no match and an unloaded database both give
            // null.
            ImageRow row = Devices.Image.FirstOrDefault(r => r.ImageId == imageId);
            if (row == null)
                return null;
            return row.ImageData;
        }

        /// <summary>
        /// Returns an ESI file for a given file ID.
        /// </summary>
        /// <param name="fileId">The file's ID.</param>
        /// <returns>
        /// ESI file or <c>null</c> in case of failure.
        /// </returns>
        public EsiFile GetFileById(int fileId)
        {
            // The guard's message names GetVendorById, but it protects this file lookup.
            if (Logger.InternalError.Assert(Devices != null,
                "GetVendorById: Devices is null!")) return null;

            FileRow row = Devices.File.FirstOrDefault(r => r.FileId == fileId);
            if (row == null)
                return null;
            // Wraps the row; see CreateEsiFile for how the display FileName is derived from the
            // stored path.
            return CreateEsiFile(row);
        }

        /// <summary>
        /// Returns a vendor for a given vendor ID.
        /// </summary>
        /// <param name="vendorId">The vendor's ID.</param>
        /// <returns>
        /// Vendor or <c>null</c> in case of failure.
        /// </returns>
        public Vendor GetVendorById(uint vendorId)
        {
            if (Logger.InternalError.Assert(Devices != null,
                "GetVendorById: Devices is null!")) return null;

            // First vendor row with the id; Device.Vendor calls this lazily and caches the
            // non-null result.
            VendorRow row = Devices.Vendor.FirstOrDefault(r => r.VendorId == vendorId);
            if (row == null)
                return null;
            return CreateVendor(row);
        }

        /// <summary>
        /// Returns a device group for a given vendor and group ID.
        /// </summary>
        /// <param name="vendorId">The vendor's ID.</param>
        /// <param name="groupId">The group's ID.</param>
        /// <returns>
        /// Device group or <c>null</c> in case of failure.
        /// </returns>
        public DeviceGroup GetDeviceGroupByVendorIdAndGroupId(uint vendorId, string groupId)
        {
            if (Logger.InternalError.Assert(Devices != null,
                "GetDeviceGroupByVendorIdAndGroupId: Devices is null!")) return null;

            // Both parts of the key must match; the group id is compared with ordinal string
            // equality, so groups from different vendors with the same id stay distinct.
            GroupRow row = Devices.Group.FirstOrDefault(r => r.VendorId == vendorId && r.GroupId.Equals(groupId));
            if (row == null)
                return null;
            return CreateDeviceGroup(row);
        }

        /// <summary>
        /// Inner join of vendors and devices, so a device row whose vendor id has no vendor row is
        /// left out of the result.
        /// </summary>
        public Device[] GetAllDevices()
        {
            if (Logger.InternalError.Assert(Devices != null,
                "GetAllDevices: Devices is null!")) return null;

            var devices = Devices.Vendor.Cast<VendorRow>().Join(
                Devices.Device.Cast<DeviceRow>(),
                vendorRow => vendorRow.VendorId,
                deviceRow => deviceRow.VendorId,
                (vendorRow, deviceRow) => deviceRow).ToList();

            // Materialised with ToList before wrapping, so the result reflects the tables at the
            // time of the call.
            return devices.Select(device => CreateDevice(device)).ToArray();
        }
        /// <summary>
        /// Returns devices for a given vendor, product and revision
        /// </summary>
        /// <param name="vendorId">VendorId</param>
        /// <param name="productCode">ProductCode</param>
        /// <param name="revisionNo">RevisionNo</param>
        /// <returns>Array of devices</returns>
        public Device[] GetDevices(uint vendorId, uint? productCode = null, uint? revisionNo = null)
        {
            // Filters to one vendor, then optionally by product code and revision; a null filter
            // argument matches every value of that column.
            if (Logger.InternalError.Assert(Devices != null,
                "GetDevices: Devices is null!")) return null;

            // Restricting vendors before the join keeps the join limited to that vendor's devices;
            // for example vendorId 2 with productCode 7 and no revision returns every revision of
            // product 7.
            var devices = Devices.Vendor.Cast<VendorRow>().Where(vendorRow => vendorRow.VendorId == vendorId).Join(
                Devices.Device.Cast<DeviceRow>(), 
                vendorRow => vendorRow.VendorId,
                deviceRow => deviceRow.VendorId,
                (vendorRow, deviceRow) => deviceRow).Where(d => 
                    (productCode == null || productCode.Value == d.ProductCode) &&
                    (revisionNo == null || revisionNo.Value == d.RevisionNo)
                ).ToList();

            return devices.Select(device => CreateDevice(device)).ToArray();
        }

        /// <summary>
        /// Gets the ESI files that has devices containing the given vendor ID as an array of EsiFile objects.
        /// </summary>
        /// <param name="vendorId">The vendor ID.</param>
        /// <returns>Array of EsiFile or <c>null</c> in case of failure.</returns>
        public EsiFile[] GetEsiFilesByVendorId(uint vendorId)
        {
            // Returns one EsiFile per distinct file name that holds at least one device of the
            // vendor, or of any vendor when AllVendorsId is given.
            if (Logger.InternalError.Assert(Devices != null,
                "GetEsiFilesByVendorId: Devices is null!")) return null;

            // Vendor, device and file rows are joined so the vendor filter can be applied to files
            // through their devices.
            var devices = Devices.Vendor.Cast<EcEsiCacheDb.VendorRow>()
                .Join(Devices.Device.Cast<EcEsiCacheDb.DeviceRow>(),
                        vendor => vendor.VendorId, 
                        device => device.VendorId,
                        (vendor, device) => new { vendor, device})
                .Join(Devices.File.Cast<EcEsiCacheDb.FileRow>(),
                        a => a.device.FileId,
                        file => file.FileId,
                        (a, file) => new {a, file})
                .Where(a => vendorId == AllVendorsId || a.a.vendor.VendorId == vendorId)
                .GroupBy(a => new {a.file.FileName}, a => a.a.device)
                .Select(g => g.FirstOrDefault());

            List<EsiFile> result = new List<EsiFile>();
            // Each group's first device leads back to its file through the FileRow relation;
            // entries without a device or a file row are skipped.
            foreach (var dev in devices.AsEnumerable())
            {
                if (dev == null || dev.FileRow == null)
                    continue;
                result.Add(CreateEsiFile(dev.FileRow));
            }
            return result.ToArray();
        }
        /// <summary>
        /// Gets the devices by esi file.
        /// </summary>
        /// <param name="esiFileId">The esi file id.</param>
        /// <returns></returns>
        public Device[] GetDevicesByEsiFile(int esiFileId)
        {
            // Lists the devices of one File table id, with vendor and file joins so that only
            // devices with a matching vendor row are returned.
            if (Logger.InternalError.Assert(Devices != null,
                "GetDevicesByEsiFile: Devices is null!")) return null;

            var devices = Devices.Vendor.Cast<VendorRow>()
                .Join(Devices.Device.Cast<DeviceRow>(),
                        vendor => vendor.VendorId,
                        device => device.VendorId,
                        (vendor, device) => new {vendor, device})
                .Join(Devices.File.Cast<FileRow>(),
                        a => a.device.FileId,
                        file2 => file2.FileId,
                        (a, file2) => new {a, file2})
                .Where(a => esiFileId == a.file2.FileId)
                .GroupBy(a => new { a.a.device.DeviceId, a.a.device.VendorId, a.a.device.ProductCode, a.a.device.RevisionNo }, a => a.a.device)
                .Select(g => g.FirstOrDefault()).ToList();

            return devices.Select(device => CreateDevice(device)).ToArray();
        }

        /// <summary>
        /// Returns the referenced file(s) of the ESI with the path <c>file</c>
        /// </summary>
        /// <param name="file"></param>
        /// <param name="unUsedOnly"></param>
        /// <returns></returns>
        public IEnumerable<string> GetReferencesByFile(string file, bool unUsedOnly = false)
        {
            // Returns the reference names recorded for an ESI path, or with unUsedOnly only those
            // that no other file also references.
            if (Logger.InternalError.Assert(Devices != null,
                "GetReferencesByFile: Devices is null!")) return null;

            // The path must equal the stored FileName exactly (ordinal, case-sensitive); an
            // unknown file gives an empty sequence, not null.
            var fileRow = Devices.File.Cast<EcEsiCacheDb.FileRow>().Where(f => f.FileName.Equals(file)).FirstOrDefault();
            if (fileRow == null)
            {
                return new string[] {};
            }

            // get references..
            var references = Devices.Reference.Cast<EcEsiCacheDb.ReferenceRow>().Where(
                    infoReference => fileRow.FileId == infoReference.FileId).Select(
                        infoReference => string.Copy(infoReference.ReferenceName ?? ""));

            if (unUsedOnly)
            {
                List<string> unusedRefs = new List<string>();
                // Materialised once so each name can be checked against the other files'
                // references.
                string[] refs = references.ToArray();
                foreach (string reference in refs)
                {
                    // A reference counts as shared when any other file has a reference with the
                    // same name under a current-culture, case-insensitive comparison; "Mod.xml"
                    // and "mod.xml" are treated as the same.
                    var query = Devices.Reference.Cast<EcEsiCacheDb.ReferenceRow>().Where(
                        infoReference => fileRow.FileId != infoReference.FileId).Where(
                        infoReference => string.Equals(infoReference.ReferenceName, reference, StringComparison.CurrentCultureIgnoreCase)).Select(
                        infoReference => string.Copy(infoReference.FileId + " -> " + infoReference.ReferenceName));


                    // Only names referenced by no other file are kept; DeleteEsi uses this list to
                    // remove files no other ESI needs.
                    if (!query.ToArray().Any())
                    {
                        unusedRefs.Add(reference);
                    }
                }
                return unusedRefs;
            }
            return references;
        }

        /// <summary>
        /// Returns the filenames of the module references of one device.
        /// </summary>
        public string[] GetModuleReferencesOfDevice(string fileName)
        {
            // Index 0 reads the first device of the file; null is returned when HitDevice yields
            // no data.
            EcEsiDeviceData proc = HitDevice(fileName, 0);
            if (proc == null)
                return null;
            // Only the file names of the module references are returned, in the order the device
            // data lists them.
            return (from reference in proc.ModulesReferences select reference.Filename).ToArray();
        }

        /// <summary>
        /// Gets the Object Dictionary references of a device.
        /// </summary>
        /// <param name="fileName">Esi file name.</param>
        /// <returns>Array of OD filenames or <c>null</c> otherwise.</returns>
        public string[] GetObjectDictionaryReferencesOfDevice(string fileName)
        {
            // Same pattern as GetModuleReferencesOfDevice but reads the object dictionary
            // references of the first device.
            var proc = HitDevice(fileName, 0);
            if (proc == null)
                return null;
            return (from reference in proc.ObjectDictionaryReferences select reference.Filename).ToArray();
        }

        /// <summary>
        /// Returns the filenames of the diagnosis of one device.
        /// </summary>
        public string[] GetDiagFileReferencesOfDevice(string fileName)
        {
            // Same pattern again for the diagnosis file references of the first device.
            EcEsiDeviceData proc = HitDevice(fileName, 0);
            if (proc == null)
                return null;
            return (from reference in proc.DiagFileReferences select reference.Filename).ToArray();
        }

        /// <summary>
        /// Wrapped form of FindFirstDevice; null when no row matches or the lookup returns nothing.
        /// </summary>
        public Device GetDevice(uint vendorId, uint productCode, uint revisionNo)
        {
            var device = FindFirstDevice(vendorId, productCode, revisionNo);
            return device == null ? null : CreateDevice(device);
        }

        /// <summary>
        /// Copies a device row into a Device bound to this manager. FileId is read through the
        /// FileRow relation, so the row needs a parent file row. Nullable columns AggregatePhysics
        /// and Url are checked with their Is...Null methods and become null.
        /// </summary>
        private Device CreateDevice(DeviceRow device)
        {
            return new Device(this)
            {
                Id = device.DeviceId,
                FileId = device.FileRow.FileId,
                Name = device.Name,
                Description = device.Description,
                VendorId = device.VendorId,
                ProductCode = device.ProductCode,
                RevisionNo = device.RevisionNo,
                ImageId = device.ImageId,
                Physics = device.Physics,
                AggregatePhysics = device.IsAggregatePhysicsNull() ? null : device.AggregatePhysics, 
                GroupId = device.GroupId,
                Url = device.IsUrlNull() ? null : device.Url,
                IsSci = device.IsSci
            };
        }

        /// <summary>
        /// Copies a vendor row; the image is not loaded here but on first access to ImageData.
        /// </summary>
        private Vendor CreateVendor(VendorRow vendor)
        {
            return new Vendor(this)
            {
                Id = vendor.VendorId,
                Name = vendor.VendorName, 
                ImageId = vendor.ImageId
            };
        }

        /// <summary>
        /// Static because an EsiFile keeps no manager reference and has no lazy members.
        /// </summary>
        private static EsiFile CreateEsiFile(FileRow fileRow)
        {
            EsiFile f = new EsiFile
            {
                Id = fileRow.FileId,
                Path = fileRow.FileName,
                Version = fileRow.FileVersion
            };
            // A rooted path is reduced to its file name, while a relative one is shown whole; for
            // example "C:\esi\a.xml" gives "a.xml" but "sub\a.xml" stays "sub\a.xml".
            f.FileName = Path.IsPathRooted(f.Path) ? Path.GetFileName(f.Path) : f.Path;
            return f;
        }

        /// <summary>
        /// The group's Description column becomes Name; ParentId is null for root groups, as
        /// CheckDeviceGroup expects.
        /// </summary>
        private DeviceGroup CreateDeviceGroup(GroupRow group)
        {
            return new DeviceGroup(this)
            {
                Id = group.GroupId,
                ParentId = group.ParentGroupId,
                Name = group.Description, 
                ImageId = group.ImageId
            };
        }

        /// <summary>
        /// Checks whether a given file is an ESI file or not.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if file is an ESI file; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsEsiFile(string file)
        {
            // Convenience overload that discards the error details.
            string errmsg;
            int line, pos;
            return IsEsiFile(file, out errmsg, out line, out pos);
        }

        /// <summary>
        /// Checks whether a given file is an ESI file or not.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if file is an ESI file; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsEsiFile(string file, out string errmsg, out int line, out int pos)
        {
            // Outputs start empty and zero, so a file that cannot even be opened returns false
            // with no message and position 0.
            errmsg = "";
            line = 0;
            pos = 0;
            try
            {
                // The stream is disposed when the check returns, whichever way it ends.
                using (var stream = File.OpenRead(file))
                {
                    return IsEsiStream(stream, out errmsg, out line, out pos);
                }
            }
            catch (Exception) {}
            // Any exception from opening the file is swallowed and reported only as false.
            return false;
        }

        /// <summary>
        /// Checks a file taken from the ESI set through the global IO manager; fastCheck chooses a
        /// line scan over a full XML parse.
        /// </summary>
        public static bool IsEsiFileFromEsiSet(string file, bool fastCheck)
        {
            Stream stream = null;
            try
            {
                // A null stream means the set has no such file and the answer is false.
                stream = EcEniFile.GlobalIoManager.GetReadEsiStream(file);
                if (stream == null) return false;
                return (fastCheck ? IsEsiStreamFast(stream) : IsEsiStream(stream));
            }
            catch (Exception) { }
            finally {
                // The stream is handed back to the IO manager in every path, including after an
                // exception.
                if (stream != null)
                    EcEniFile.GlobalIoManager.ReleaseStream(stream);
            }
            return false;
        }

        /// <summary>
        /// Scans text lines for the first known root tag; the first one found decides the answer,
        /// so only an EtherCATInfo root gives true.
        /// </summary>
        private static bool IsEsiStreamFast(Stream stream)
        {
            // Rewinds first so the scan sees the start of the file even if the stream was read
            // before.
            stream.Position = 0;
            // read with the default stream reader, no next line handling needed.
            using (StreamReader sr = new StreamReader(stream, Encoding.Default))
            {
                // A file with none of the three tags on any line reads to the end and returns
                // false.
                string line = "";
                // Plain substring search without XML parsing, so a matching tag text inside a
                // comment before the root element also decides the result.
                while ((line = sr.ReadLine()) != null)
                    // stop if we find the info root element
                    if(line.IndexOf("<EtherCATInfo") > -1)
                        return true;
                    // stop if we find the module root element
                    else if (line.IndexOf("<EtherCATModule") > -1)
                        return false;
                    // stop if we find the dictionary root element
                    else if (line.IndexOf("<EtherCATDict") > -1)
                        return false;
            }
            return false;
        }

        /// <summary>
        /// Convenience overload that discards the error details.
        /// </summary>
        private static bool IsEsiStream(Stream stream)
        {
            string errmsg;
            int line, pos;
            return IsEsiStream(stream, out errmsg, out line, out pos);
        }

        /// <summary>
        /// Parses the whole stream as XML and returns true only when the root element is
        /// EtherCATInfo; on a parse error it returns false with the message and, when available,
        /// the reader's line and position.
        /// </summary>
        private static bool IsEsiStream(Stream stream, out string errmsg, out int line, out int pos)
        {
            XmlReader xmlReader = null;
            errmsg = "";
            line = 0;
            pos = 0;
            
            try
            {
                // The reader is created here and closed in finally, whether parsing succeeds or
                // throws.
                xmlReader = XmlReader.Create(new StreamReader(stream));
                // Skips the XML declaration and leading whitespace so the document is built from
                // the root element.
                xmlReader.MoveToContent();
                var document = new XPathDocument(xmlReader);

                var navigator = document.CreateNavigator();
                // A relative single-name path from the document root selects the root element only
                // if it is named EtherCATInfo, so EtherCATModule or EtherCATDict roots yield null.
                XPathNavigator infoNode = navigator.SelectSingleNode("EtherCATInfo");

                return (infoNode != null);
            }
            catch (System.Exception e)
            {
                // The exception message is returned to the caller, and the position is taken from
                // the reader, which still points where parsing stopped.
                errmsg = e.Message;
                // The reader may still be null if creating it failed, in which case the cast gives
                // null and the position stays 0.
                IXmlLineInfo lineInfo = xmlReader as IXmlLineInfo;
                if (lineInfo != null && lineInfo.HasLineInfo())
                {
                    line = lineInfo.LineNumber;
                    pos = lineInfo.LinePosition;
                }
                
                return false;
            }
            finally
            {
                if (xmlReader != null)
                    xmlReader.Close();
            }
        }

        /// <summary>
        /// Adds an ESI to the IO manager; an exception becomes a warning notification with the path
        /// and message, and false is returned.
        /// </summary>
        public bool AddEsi(string path)
        {
            try
            {
                return IoManager.AddEsi(path);
            }
            catch (Exception e)
            {
                // The warning carries the path and the exception message so the failed file can be
                // identified.
                _eniEngine.Notify(EcEniEngineCode.EWrnAddingEsiFileFailed,
                  path, e.Message);
            }
            return false;
        }

        /// <summary>
        /// Registers a referenced file for an ESI; failure raises a warning naming both reference
        /// and ESI, then returns false.
        /// </summary>
        public bool AddEsiReference(string esiName, string reference)
        {
            try
            {
                return IoManager.AddEsiReference(esiName, reference);
            }
            catch (Exception e)
            {
                _eniEngine.Notify(EcEniEngineCode.EWrnAddingEsiReferenceFailed,
                  reference, esiName, e.Message);
            }
            return false;
        }

        /// <summary>
        /// Adds each file, marks those that fail as ENotFound, then rebuilds the cache with a
        /// handler that records reference, validity and duplicate problems per file in the same
        /// result object.
        /// </summary>
        public AddEsiResult AddEsiWithReferences(string[] files, string esiLanguageTag = "1033", bool skipBuildCache = false)
        {
            // The result starts with one entry per input file so handler callbacks can attach
            // problems to them by name.
            AddEsiResult result = new AddEsiResult(files);
            int nofAdded = 0;
            foreach (string esi in files)
            {
                if (AddEsi(esi))
                {
                    nofAdded += 1;
                }
                else
                {
                    result.Add(esi, AddEsiResult.EType.ENotFound, null);
                }
            }

            // No cache rebuild when nothing was added or the caller asked to skip it; the result
            // then holds only ENotFound entries.
            if (nofAdded <= 0 || skipBuildCache)
                return result;
            
            // The handler gets the original file list, so callbacks are matched to input files by
            // file name; during the rebuild it may add reference files through AddEsiReference.
            BuildCache(esiLanguageTag, new EsiReferenceHandler(this, files, result));
            return result;
        }

        /// <summary>
        /// Deletes an ESI and then its references that no other ESI uses; any exception becomes a
        /// warning and false.
        /// </summary>
        public bool DeleteEsi(string path)
        {
            try
            {
                // References are only looked at after the main delete succeeds; if it fails
                // nothing else is removed.
                if (IoManager.DeleteEsi(path))
                {
                    // remove references as well
                    IEnumerable<string> refs = GetReferencesByFile(path, true);
                    foreach (string file in refs)
                    {
                        // The directory part keeps the trailing separator; for example
                        // "C:\esi\a.xml" gives "C:\esi\" and reference "b.xml" becomes
                        // "C:\esi\b.xml". With no separator the prefix is empty.
                        string oldFilesPath = path.Substring(0, path.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                        IoManager.DeleteEsi(oldFilesPath + file);
                    }
                    
                    return true;
                }
            }
            catch (Exception e)
            {
                _eniEngine.Notify(EcEniEngineCode.EWrnDeletingEsiFileFailed,
                  path, e.Message);
            }
            return false;
        }

        /// <summary>
        /// Passes the lookup straight to the IO manager.
        /// </summary>
        public string FindEsi(string path)
        {
            return IoManager.FindEsi(path);
        }

        /// <summary>
        /// Exports an ESI and then, recursively, every file it references into the destination's
        /// directory, so references of references are exported too; a failure raises a warning and
        /// returns false.
        /// </summary>
        public bool ExportEsi(string sourceFileName, string destFileName)
        {
            try
            {
                if (IoManager.ExportEsi(sourceFileName, destFileName))
                {
                    // All references are taken here, not only unused ones, because the copy needs
                    // each file the ESI points to.
                    IEnumerable<string> refs = GetReferencesByFile(sourceFileName, false);
                    foreach (string file in refs)
                    {
                        // For a relative source the reference name is used as it stands; for a
                        // rooted source it is placed in the source's directory, e.g.
                        // "C:\esi\a.xml" and "b.xml" give "C:\esi\b.xml".
                        string oldFilesPath = Path.IsPathRooted(sourceFileName) ? sourceFileName.Substring(0, sourceFileName.LastIndexOf(Path.DirectorySeparatorChar) + 1) : "";
                        // A destination without a separator gives an empty prefix, so the
                        // reference is exported under its bare name.
                        string newFilesPath = destFileName.Substring(0, destFileName.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                        // The recursive call's result is not checked, so the outer export still
                        // returns true when a reference export fails.
                        ExportEsi(oldFilesPath+ file, newFilesPath + file);
                    }
                    return true;
                }
            }
            catch (Exception e)
            {
                _eniEngine.Notify(EcEniEngineCode.EWrnExportingEsiFileFailed, sourceFileName, e.Message);
            }
            return false;
        }

        /// <summary>
        /// No input filter accepts every device; otherwise the device's input port must match at
        /// least one requested physics.
        /// </summary>
        private bool CheckInPhysics(EniGenerator.EcEniPortInfo devPhysics, EniGenerator.EcEniPortPhysics[] inFilter)
        {
            return inFilter == null ||
                    inFilter.Any(devPhysics.MatchInputPort);
        }

        /// <summary>
        /// No output filter accepts every device; otherwise some requested physics must map to a
        /// defined output port of the device.
        /// </summary>
        private bool CheckOutPhysics(EniGenerator.EcEniPortInfo devPhysics, EniGenerator.EcEniPortPhysics[] outFilter)
        {
            return outFilter == null ||
                    outFilter.Any(p => devPhysics.MatchFirstOutputPort(p) != EniGenerator.EcEniPort.EPortUndef);
        }

        /// <summary>
        /// Each character of the aggregate string is compared with the id that EcEniPortHelper
        /// gives for each filter entry; one match anywhere is enough.
        /// </summary>
        private bool CheckAggregateOutPhysics(string aggregatePhysics, EniGenerator.EcEniPortPhysics[] outFilter)
        {
            return outFilter == null ||
                    aggregatePhysics.Any(af => outFilter.Any(outFilterPhys => EniGenerator.EcEniPortHelper.GetId(outFilterPhys) == af));
        }

        /// <summary>
        /// Combines input and output checks for one device. Output is judged by the parsed physics
        /// when there is no aggregate string, and by the aggregate string otherwise.
        /// </summary>
        private bool CheckPhysics(string devPhysics, string aggregatePhysics, EniGenerator.EcEniPortPhysics[] inFilter, EniGenerator.EcEniPortPhysics[] outFilter)
        {
            EniGenerator.EcEniPortInfo devPhy = new EniGenerator.EcEniPortInfo();
            devPhy.Parse(devPhysics);
            bool devPhyOk = CheckInPhysics(devPhy, inFilter);
            if (aggregatePhysics == null)
            {
                devPhyOk = devPhyOk && CheckOutPhysics(devPhy, outFilter);
            }
            else
            {
                // An empty aggregate string fails the device outright, before the output filter is
                // consulted.
                if (aggregatePhysics.Length < 1)
                    return false;
                // The first character is dropped before comparing, so for an aggregate string of
                // length 1 the remaining string is empty and a non-null output filter then rejects
                // the device.
                aggregatePhysics = aggregatePhysics.Substring(1);
                devPhyOk = devPhyOk && CheckAggregateOutPhysics(aggregatePhysics, outFilter);
            }
            
            return devPhyOk;
        }

        /// <summary>
        /// AllVendorsId accepts every device; any other value requires an exact vendor match.
        /// </summary>
        private bool CheckVendor(uint vendorId, uint curVendorId)
        {
            return vendorId == AllVendorsId || curVendorId == vendorId;
        }

        /// <summary>
        /// Case comparison is chosen by the caller; a null source or a null search text counts as a
        /// match rather than a miss.
        /// </summary>
        public bool Contains(string source, string toCheck, StringComparison comp)
        {
            // So a device with a null description still matches through this branch, whatever the
            // search text.
            if (source == null || toCheck == null)
                return true;

            return source.IndexOf(toCheck, comp) >= 0;
        }

        /// <summary>
        /// A null criterion matches every device; otherwise the text must occur, ignoring case, in
        /// the description or the name.
        /// </summary>
        private bool FullTextMatch(EcEsiCacheDb.DeviceRow deviceRow, string searchCriterion)
        {
            if (searchCriterion == null) return true;
            return Contains(deviceRow.Description, searchCriterion, StringComparison.OrdinalIgnoreCase) ||
                    Contains(deviceRow.Name, searchCriterion, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns the devices matching the vendor, physics and search criterion, keeping the highest revision of each group.
        /// </summary>
        private IEnumerable<DeviceRow> FilterDevices(uint vendorId, bool showHiddenDevices, bool showPreconfiguredDevices,
        EniGenerator.EcEniPortPhysics[] inFilter, EniGenerator.EcEniPortPhysics[] outFilter, string searchCriterion = null)
        {
            // Returns null instead of asserting, and GetDevicesBySearchCriterion passes that null
            // on to its caller.
            if (Devices == null) return null;

            IEnumerable<DeviceRow> hiddenDevFilteredQuery;
            if (showHiddenDevices)
            {
                hiddenDevFilteredQuery = Devices.Device.Cast<EcEsiCacheDb.DeviceRow>().
                    Select(dev => dev);
            }
            else
            {
                // Preconfigured (IsSci) devices are never hidden by the map; other devices are
                // dropped when their vendor, product and revision triple appears in HiddenDevMap.
                hiddenDevFilteredQuery = Devices.Device.Cast<EcEsiCacheDb.DeviceRow>().Where(dev =>
                    dev.IsSci || !HiddenDevMap.Contains(new EcEsiCache.HiddenDevMapElem(
                        dev.VendorId, dev.ProductCode, dev.RevisionNo)));
            }

            // Applied on top of the hidden-device filter, so IsSci devices can be removed even
            // when hidden devices are shown.
            if (!showPreconfiguredDevices)
            {
                hiddenDevFilteredQuery = hiddenDevFilteredQuery.Cast<DeviceRow>().Where(
                    dev => !dev.IsSci);
            }

            // Joins with vendors so devices without a vendor row fall out, then applies vendor,
            // physics and text checks before grouping.
            var query = from vendor in Devices.Vendor.Cast<VendorRow>()
                        join device in hiddenDevFilteredQuery.Cast<DeviceRow>()
                            on vendor.VendorId equals device.VendorId
                        where CheckVendor(vendorId, device.VendorId) &&
                              CheckPhysics(device.Physics, device.IsAggregatePhysicsNull() ? null : device.AggregatePhysics, inFilter, outFilter) &&
                              FullTextMatch(device, searchCriterion)
                        group device by new
                        {
                            // When hidden devices are not shown the revision in the key is the
                            // constant 1, so all revisions with the same vendor, product and
                            // description collapse into one group and only the highest revision
                            // survives; for revisions 1, 2 and 5 only 5 is returned. When shown,
                            // each revision is its own group.
                            device.VendorId,
                            device.ProductCode,
                            RevisionNo = showHiddenDevices ? device.RevisionNo : 1,
                            device.Description
                        }
                            into g
                            select g.OrderByDescending(d => d.RevisionNo).FirstOrDefault();

            // Deferred query, evaluated when the caller enumerates it.
            return query;
        }

        /// <summary>
        /// Converts the slave port filters to port physics, filters devices and returns them sorted
        /// by name and then by revision, highest first.
        /// </summary>
        public Device[] GetDevicesBySearchCriterion(
            uint vendorId, bool showHiddenDevices, bool showPreconfiguredDevices,
            EcEniSlave.SlavePort.PortType[] inFilter, EcEniSlave.SlavePort.PortType[] outFilter,
            string searchCriterion = null)
        {
            // A null filter stays null so that side is not checked; otherwise each port type is
            // converted with SlavePort.ToEcEniPort.
            var devices = FilterDevices(vendorId, showHiddenDevices, showPreconfiguredDevices,
                                      inFilter == null ? null : inFilter.Select(EcEniSlave.SlavePort.ToEcEniPort).ToArray(),
                                      outFilter == null ? null : outFilter.Select(EcEniSlave.SlavePort.ToEcEniPort).ToArray(),
                                      searchCriterion);

            if (devices == null)
                return null;

            // Sorting happens after wrapping, so it uses the Device objects' Name and RevisionNo.
            return devices.Select(device =>
                CreateDevice(device)).OrderBy(d => d.Name).ThenByDescending(d => d.RevisionNo).ToArray();
        }

        /// <summary>
        /// Builds a short name from the input by dropping every character not allowed in file names
        /// as well as both slash kinds, then limiting the length.
        /// </summary>
        public static string GenerateBinName(string name)
        {
            if (Logger.InternalError.AssertArgument(name != null,
                "GenerateBinName: name is null."))
                return null;

            string fileName = string.Empty;
            foreach (var c in name)
            {
                // The invalid-character set is fetched again for each character of the name.
                if (!Path.GetInvalidFileNameChars().Contains(c) &&
                    c != '\\' && c != '/')
                {
                    fileName += c;
                }
            }

            // Names of up to 11 characters are kept whole; longer ones are cut to 10, so 11
            // characters stay 11 but 12 become 10.
            return ((fileName.Length > 11) ? fileName.Substring(0, 10) : fileName);
        }

        /// <summary>
        /// Vendor as returned by the query methods; it keeps its manager so ImageData can be loaded
        /// on demand.
        /// </summary>
        public class Vendor
        {
            private readonly EcEsiManager _ecEsiManager;
            public uint Id { get; set; }
            public string Name { get; set; }
            public int ImageId { get; set; }
            private Byte[] _imageData;
            /// <summary>
            /// Loaded on first access and kept afterwards; a null result is not kept, so the image
            /// is queried again on the next access.
            /// </summary>
            public Byte[] ImageData
            {
                get
                {
                    if (_imageData == null)
                        _imageData = _ecEsiManager.GetImageData(ImageId);
                    return _imageData;
                }
            }

            internal Vendor(EcEsiManager ecEsiManager)
            {
                _ecEsiManager = ecEsiManager;
            }

            public override string ToString()
            {
                return Name;
            }
        }

        /// <summary>
        /// Plain data about a stored ESI file; Path is the stored name and FileName its display
        /// form from CreateEsiFile.
        /// </summary>
        public class EsiFile
        {
            public int Id { get; set; }
            public string Path { get; set; }
            /// <summary>
            /// Set by CreateEsiFile from Path: only the last path part for rooted paths, the whole
            /// path otherwise.
            /// </summary>
            public string FileName { get; set; }
            public int? Version { get; set; }

            public override string ToString()
            {
                return FileName;
            }
        }

        /// <summary>
        /// Device as returned by the query methods; related file, vendor, image and group are
        /// fetched lazily through the manager and cached once non-null.
        /// </summary>
        public class Device
        {
            private readonly EcEsiManager _ecEsiManager;
            public int Id { get; set; }
            public int FileId { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
            public uint VendorId { get; set; }
            public uint ProductCode { get; set; }
            public uint RevisionNo { get; set; }
            public int ImageId { get; set; }
            public string Physics { get; set; }
            public string AggregatePhysics { get; set; }
            public string GroupId { get; set; }
            public string Url { get; set; }
            public bool IsSci { get; set; }

            private EsiFile _file = null;
            /// <summary>
            /// The ?? caching means a lookup that returns null, such as an unloaded database, is
            /// repeated on each access.
            /// </summary>
            public EsiFile File { get { return _file ?? (_file = _ecEsiManager.GetFileById(FileId)); } }
            private Vendor _vendor = null;
            public Vendor Vendor { get { return _vendor ?? (_vendor = _ecEsiManager.GetVendorById(VendorId)); } }
            private Byte[] _imageData;
            public Byte[] ImageData
            {
                get
                {
                    if (_imageData == null)
                        _imageData = _ecEsiManager.GetImageData(ImageId);
                    return _imageData;
                }
            }
            private DeviceGroup _group = null;
            public DeviceGroup Group
            {
                get
                {
                    // The group is found by this device's vendor and group id together, since
                    // group ids are only looked up within a vendor.
                    return _group ?? (_group = _ecEsiManager.GetDeviceGroupByVendorIdAndGroupId(VendorId, GroupId));
                }
            }

            internal Device(EcEsiManager ecEsiManager)
            {
                _ecEsiManager = ecEsiManager;
            }

            public override string ToString()
            {
                return Name;
            }
        }

        /// <summary>
        /// Group of devices; ParentId links to the enclosing group and is null for root groups.
        /// </summary>
        public class DeviceGroup
        {
            private readonly EcEsiManager _ecEsiManager;
            public string Id { get; set; }
            public string ParentId { get; set; }
            public string Name { get; set; }
            public int ImageId { get; set; }
            private Byte[] _imageData;
            public Byte[] ImageData
            {
                get
                {
                    if (_imageData == null)
                        _imageData = _ecEsiManager.GetImageData(ImageId);
                    return _imageData;
                }
            }

            internal DeviceGroup(EcEsiManager ecEsiManager)
            {
                _ecEsiManager = ecEsiManager;
            }

            public override string ToString()
            {
                return Name;
            }
        }

        /// <summary>
        /// Per-file problem list filled by AddEsiWithReferences and its reference handler; one File
        /// entry per input path, in input order.
        /// </summary>
        public class AddEsiResult
        {
            public List<File> Files { get; set; }

            public AddEsiResult(IEnumerable<string> files)
            {
                Files = new List<File>();
                foreach (string file in files)
                {
                    Files.Add(new File {Name = file});
                }
            }

            /// <summary>
            /// Records a problem for the first File whose name equals fileName exactly; a name not
            /// in Files is ignored. An entry with the same type and arguments is not added again.
            /// </summary>
            public void Add(string fileName, EType type, object[] argList)
            {
                foreach (File file in Files)
                {
                    if (!file.Name.Equals(fileName))
                        continue;

                    foreach (Entry entry in file.Enties)
                    {
                        // duplicate detection
                        if (entry.Type != type)
                            continue;

                        // Two entries without arguments of the same type count as duplicates; an
                        // entry with arguments never matches one without.
                        if (entry.ArgList == null && argList == null)
                            return;

                        if (entry.ArgList != null && argList != null)
                        {
                            // Arguments are compared position by position through their string
                            // forms, so [3, 5, "x"] and ["3", "5", "x"] are treated as equal.
                            if (entry.ArgList.Length == argList.Length)
                            {
                                // type & args are the same => duplicate.
                                if ((entry.ArgList.Where((t, i) => !t.ToString().Equals(argList[i].ToString())).Any()) == false)
                                    return;
                            }
                        }
                    }

                    // finally add to list
                    file.Enties.Add(new Entry { Type = type, ArgList = argList });
                    // Only the first File with that name receives the entry, even if the same path
                    // was passed twice.
                    break;
                }
            }

            /// <summary>
            /// One problem: its kind plus the arguments that describe it.
            /// </summary>
            public class Entry
            {
                public EType Type { get; set; }
                public object[] ArgList { get; set; }
            }

            /// <summary>
            /// One input path and the problems recorded for it.
            /// </summary>
            public class File
            {
                public string Name { get; set; }
                public List<Entry> Enties { get; set; }
                public File()
                {
                    Enties = new List<Entry>();
                }
            }

            /// <summary>
            /// Kinds of problems an added ESI can have; the argument list layout depends on the
            /// kind and is set by the handler methods below.
            /// </summary>
            public enum EType
            {
                /// <summary>
                /// ESI file not found
                /// </summary>
                ENotFound,
                /// <summary>
                /// ESI reference (*.x[ml]) not found
                /// </summary>
                ERefNotFound,
                /// <summary>
                /// Invalid ESI
                /// </summary>
                EInvalid,
                /// <summary>
                /// Duplicate device found
                /// </summary>
                EDuplicateDevice,
                /// <summary>
                /// Invalid ESI reference
                /// </summary>
                ERefInvalid,
            }
        }

        /// <summary>
        /// Receives callbacks from BuildCache and maps each to the input file with the same file
        /// name, recording the problem in the shared AddEsiResult or, for invalid devices, sending
        /// a warning.
        /// </summary>
        private class EsiReferenceHandler : EcEsiManagerEsiReferenceHandler
        {
            private readonly EcEsiManager _esiManager;
            private readonly string[] _esiFiles;
            private readonly AddEsiResult _addEsiResult;

            public EsiReferenceHandler(EcEsiManager esiManager, string[] esiFiles, AddEsiResult addEsiResult)
            {
                _esiManager = esiManager;
                _esiFiles = esiFiles;
                _addEsiResult = addEsiResult;
            }

            /// <summary>
            /// A reference found in one of the added ESIs is registered for it; if that fails,
            /// ERefNotFound is recorded with the reference name.
            /// </summary>
            public override void OnEsiReferenceFound(string esiName, string reference)
            {
                foreach (string esi in _esiFiles)
                {
                    // Only the part after the last separator is compared, so files with the same
                    // name in different directories match the first one in the list.
                    string fileName = esi.Substring(esi.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                    string esiName_ = esiName.Substring(esiName.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                    if (fileName.Equals(esiName_))
                    {
                        if (!_esiManager.AddEsiReference(esi, reference))
                        {
                            _addEsiResult.Add(esi, AddEsiResult.EType.ERefNotFound, new object[] { reference });
                        }
                        break;
                    }
                }
            }

            /// <summary>
            /// Records EInvalid with line, position and message for the matching input file.
            /// </summary>
            public override void OnInvalidEsiFound(string esiName, int line, int pos, string msg)
            {
                foreach (string esi in _esiFiles)
                {
                    string fileName = esi.Substring(esi.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                    string esiName_ = esiName.Substring(esiName.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                    if (fileName.Equals(esiName_))
                    {
                        _addEsiResult.Add(esi, AddEsiResult.EType.EInvalid, new object[] { line, pos, msg });
                        break;
                    }
                }
            }

            /// <summary>
            /// A duplicate involves two ESI names; the problem is recorded for the first input file
            /// whose name matches either, with the other ESI's name in the arguments.
            /// </summary>
            public override void OnDuplicateDeviceFound(string esiName1, string esiName2, uint vendorId, uint productCode,
                uint revisionNo, string device1, string device2)
            {
                foreach (string esi in _esiFiles)
                {
                    string fileName = esi.Substring(esi.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                    string esiName_1 = esiName1.Substring(esiName1.LastIndexOf(Path.DirectorySeparatorChar) + 1);

                    // note: we can't assume that the referencing ESI is always the first dev.. notify both.
                    if (fileName.Equals(esiName_1))
                    {
                        _addEsiResult.Add(esi, AddEsiResult.EType.EDuplicateDevice,
                          new object[] { vendorId, productCode, revisionNo, esiName2, device1, device2 });
                        break;
                    }

                    // Checked only if the first name did not match this input file, so one input
                    // file never gets both entries for the same pair.
                    string esiName_2 = esiName2.Substring(esiName2.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                    if (fileName.Equals(esiName_2))
                    {
                        _addEsiResult.Add(esi, AddEsiResult.EType.EDuplicateDevice,
                          new object[] { vendorId, productCode, revisionNo, esiName1, device1, device2 });
                        break;
                    }
                }
            }
            
            /// <summary>
            /// Raises the invalid device found event.
            /// </summary>
            /// <param name="esiName">Name of the esi.</param>
            /// <param name="vendorId">The vendor id.</param>
            /// <param name="productCode">The product code.</param>
            /// <param name="revisionNo">The revision no.</param>
            /// <param name="device1">The device1.</param>
            /// <param name="device2">The device2.</param>
            public override void OnInvalidDeviceFound(string esiName, uint vendorId, uint productCode,
                uint revisionNo, string device1, string device2)
            {
                // Does not touch the result; instead a warning naming the ESI, the ids and both
                // devices is sent once for the first matching input file.
                foreach (string esi in _esiFiles)
                {
                    string fileName = esi.Substring(esi.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                    string esiName_ = esiName.Substring(esiName.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                    if (fileName.Equals(esiName_))
                    {
                        // The file name part of esiName is used in the warning, not the full path.
                        _esiManager._eniEngine.Notify(EcEniEngineCode.EWrnDuplicateEsiDeviceInEsiFound, 
                            new object[] { Path.GetFileName(esiName), vendorId, productCode,
                          revisionNo, device1, device2 });
                        break;
                    }
                }
            }

            /// <summary>
            /// Records ERefInvalid with the reference name, line, position and message for the
            /// matching input file.
            /// </summary>
            public override void OnInvalidEsiReferenceFound(string esiName, string reference, int line, int pos, string msg)
            {
                foreach (string esi in _esiFiles)
                {
                    string fileName = esi.Substring(esi.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                    string esiName_ = esiName.Substring(esiName.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                    if (fileName.Equals(esiName_))
                    {
                        _addEsiResult.Add(esi, AddEsiResult.EType.ERefInvalid, new object[] { reference, line, pos, msg });
                        break;
                    }
                }
            }
        }
    }
}
