using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EcEniEngine.Xml.Esi;
using DraneZa.Logger;

namespace EcEniEngine
{
    /// <summary>
    /// The cache of all ESI devices of the ESI folder, shared by all engine instances: built by
    /// parsing every ESI file, saved to and loaded from the ESI cache file of the file I/O.
    /// </summary>
    internal class EcEsiCache
    {
        /// <summary>
        /// A device that an ESI file hides (HideType).
        /// </summary>
        internal class HiddenDevMapElem : IEquatable<HiddenDevMapElem>
        {
            public uint VendorId { get; private set; }
            public uint ProductCode { get; private set; }
            public uint RevisionNo { get; private set; }

            public HiddenDevMapElem(uint vendorId, uint productCode, uint revisionNo)
            {
                VendorId = vendorId;
                ProductCode = productCode;
                RevisionNo = revisionNo;
            }

            public bool Equals(HiddenDevMapElem other)
            {
                return other != null && VendorId == other.VendorId && ProductCode == other.ProductCode && RevisionNo == other.RevisionNo;
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as HiddenDevMapElem);
            }

            public override int GetHashCode()
            {
                return (int)(VendorId ^ (ProductCode * 31) ^ (RevisionNo * 17));
            }
        }

        private const string LanguageTagKey = "LanguageTag";

        private static EcEsiCache _instance;

        public static EcEsiCache Instance
        {
            get { return _instance ?? (_instance = new EcEsiCache()); }
        }

        private static IEcDataIo IoManager
        {
            get { return EcEniFile.GlobalIoManager; }
        }

        /// <summary>
        /// The cached devices; null until a cache was loaded or built.
        /// </summary>
        public EcEsiCacheDb Devices { get; private set; }

        public HashSet<HiddenDevMapElem> HiddenDevMap { get; private set; }

        private EcEsiCache()
        {
            HiddenDevMap = new HashSet<HiddenDevMapElem>();
        }

        /// <summary>
        /// Loads the ESI cache file. When it cannot be read (or was built for another language or
        /// another set of ESI files), the cache is built anew, unless tryOnly is set.
        /// </summary>
        public bool LoadCache(EcEniEngineApp eniEngine, string esiLanguageTag, bool tryOnly)
        {
            EcEsiCacheDb db = null;
            Stream stream = IoManager.GetReadEsiCacheStream();
            if (stream != null)
            {
                try
                {
                    db = new EcEsiCacheDb();
                    db.ReadXml(stream);
                }
                catch (Exception e)
                {
                    LogManager.GlobalLogger.LogException("EcEsiCache.LoadCache", e);
                    db = null;
                }
                finally
                {
                    IoManager.ReleaseStream(stream);
                }
            }

            if (db != null && !IsChanged(db, esiLanguageTag))
            {
                SetDevices(db);
                return true;
            }
            if (tryOnly)
                return false;

            BuildCache(eniEngine, esiLanguageTag, null);
            return Devices != null;
        }

        /// <summary>
        /// Parses all ESI files of the ESI folder into a new cache and saves it.
        /// </summary>
        public void BuildCache(EcEniEngineApp eniEngine, string esiLanguageTag, IEsiManagerEsiReferenceHandler esiReferenceHandler)
        {
            var db = new EcEsiCacheDb();
            db.AddGeneralRow(LanguageTagKey, esiLanguageTag);

            var esiEngine = CreateEsiEngine(eniEngine);
            HashSet<string> esiSet = IoManager.GetEsiSet();
            if (esiSet == null)
            {
                // The ESI folder cannot be read: the cache is built empty.
                eniEngine.Notify(EcEniEngineCode.EErrReadingEsiDirectoryFailed, (IoManager as EcDefaultFileIo)?.EsiPath);
                esiSet = new HashSet<string>();
            }
            foreach (string esiName in esiSet.OrderBy(n => n, StringComparer.OrdinalIgnoreCase))
            {
                Stream stream = IoManager.GetReadEsiStream(esiName);
                if (stream == null)
                    continue;
                try
                {
                    var cacheFile = new EcEsiCacheFile(esiEngine);
                    cacheFile.Reset(esiName, esiLanguageTag, esiReferenceHandler);
                    XmlSchemaSetsParse(cacheFile, stream);
                    AddFile(db, esiName, cacheFile);
                }
                catch (Exception e)
                {
                    LogManager.GlobalLogger.LogException("EcEsiCache.BuildCache", e);
                }
                finally
                {
                    IoManager.ReleaseStream(stream);
                }
            }

            SetDevices(db);
            new EcEsiSubDeviceManager().ProcessSubDevices();

            Stream outStream = IoManager.GetWriteEsiCacheStream();
            if (outStream == null)
                return;
            try
            {
                db.WriteXml(outStream);
            }
            finally
            {
                IoManager.ReleaseStream(outStream);
            }
        }

        /// <summary>
        /// Null without a cache; else whether the ESI folder or the language differ from the cache.
        /// </summary>
        public bool? WasCacheChanged(string esiLanguageTag)
        {
            if (Devices == null)
                return null;
            return IsChanged(Devices, esiLanguageTag);
        }

        public EcEsiFile ParseEsiFile(EcEniEngineApp eniEngine, string esiName, string esiLanguageTag,
            IEsiManagerEsiReferenceHandler esiReferenceHandler, bool ignoreEsiSchema,
            EcEsiReferenceList infoReferences, EcEsiFile.IDeviceFilter filter)
        {
            Stream stream = IoManager.GetReadEsiStream(esiName);
            if (stream == null)
                return null;
            try
            {
                return ParseEsiFile(eniEngine, stream, esiName, esiLanguageTag, esiReferenceHandler, ignoreEsiSchema, infoReferences, filter);
            }
            finally
            {
                IoManager.ReleaseStream(stream);
            }
        }

        public EcEsiFile ParseEsiFile(EcEniEngineApp eniEngine, Stream stream, string esiName, string esiLanguageTag,
            IEsiManagerEsiReferenceHandler esiReferenceHandler, bool ignoreEsiSchema,
            EcEsiReferenceList infoReferences, EcEsiFile.IDeviceFilter filter)
        {
            var esiFile = new EcEsiFile(eniEngine)
            {
                LanguageTag = esiLanguageTag,
                ReferenceHandler = esiReferenceHandler,
                InfoReferences = Xml.Esi.EcEsiReferenceList.Convert(infoReferences)
            };
            if (ignoreEsiSchema)
            {
                bool nextSchema;
                esiFile.Parse(null, stream, esiName, filter, true, out nextSchema);
            }
            else
            {
                esiFile.Load(stream, esiName, filter);
            }
            return esiFile;
        }

        public EcEsiDeviceData ReadDevice(EcEniEngineApp eniEngine, Stream stream, string esiName, uint deviceIdx, EcEsiReferenceList infoReferences)
        {
            return new EcEsiFile(eniEngine).HitDevice(stream, esiName, deviceIdx, Xml.Esi.EcEsiReferenceList.Convert(infoReferences));
        }

        public EcEsiDeviceData HitDevice(EcEniEngineApp eniEngine, string fileName, uint deviceIdx)
        {
            Stream stream = IoManager.GetReadEsiStream(fileName);
            if (stream == null)
                return null;
            try
            {
                return ReadDevice(eniEngine, stream, fileName, deviceIdx, null);
            }
            finally
            {
                IoManager.ReleaseStream(stream);
            }
        }

        public EcEsiCacheDb.DeviceRow FindFirstDevice(uint vendorId, uint productCode, uint revisionNo)
        {
            return Devices == null ? null : Devices.FindByVendorIdProductCodeRevisionNo(vendorId, productCode, revisionNo);
        }

        public EcEsiCacheDb.DeviceRow FindDeviceById(int deviceId)
        {
            return Devices == null ? null : Devices.FindByDeviceId(deviceId);
        }

        private static EcEsiEngineApp CreateEsiEngine(EcEniEngineApp eniEngine)
        {
            var esiEngine = new EcEsiEngineApp();
            esiEngine.NotificationEvent += eniEngine.HandleEsiEngineNotification;
            return esiEngine;
        }

        private static void XmlSchemaSetsParse(EcEsiCacheFile cacheFile, Stream stream)
        {
            var schemaSets = EcSchema.Instance.GetSchema(EcSchema.ESchemaType.EDefault);
            for (int i = 0; i < schemaSets.Length; ++i)
            {
                bool nextSchema;
                cacheFile.Parse(schemaSets[i], stream, i == schemaSets.Length - 1, out nextSchema);
                if (!nextSchema)
                    break;
            }
        }

        private static void AddFile(EcEsiCacheDb db, string esiName, EcEsiCacheFile cacheFile)
        {
            EcEsiCacheDb.FileRow fileRow = db.NewFileRow();
            fileRow.FileName = esiName;
            fileRow.FileVersion = cacheFile.Vendor.FileVersion;
            db.AddFileRow(fileRow);
            foreach (string reference in cacheFile.References)
                db.AddReferenceRow(fileRow.FileId, reference);

            if (!db.ContainsVendor(cacheFile.Vendor.Id))
            {
                EcEsiCacheDb.VendorRow vendorRow = db.NewVendorRow();
                vendorRow.VendorId = cacheFile.Vendor.Id;
                vendorRow.VendorName = cacheFile.Vendor.Name;
                vendorRow.ImageId = db.AddImageRow(cacheFile.Vendor.ImageData);
                db.AddVendorRow(vendorRow);
            }

            foreach (EcEsiCacheFile.Group group in cacheFile.Groups)
            {
                if (db.ContainsGroup(group.Id, cacheFile.Vendor.Id))
                    continue;
                EcEsiCacheDb.GroupRow groupRow = db.NewGroupRow();
                groupRow.GroupId = group.Id;
                groupRow.ParentGroupId = group.ParentId;
                groupRow.VendorId = cacheFile.Vendor.Id;
                groupRow.Description = group.Description;
                groupRow.ImageId = db.AddImageRow(group.ImageData);
                db.AddGroupRow(groupRow);
            }

            foreach (EcEsiCacheFile.Device device in cacheFile.Devices)
            {
                EcEsiCacheDb.DeviceRow deviceRow = db.NewDeviceRow();
                deviceRow.VendorId = cacheFile.Vendor.Id;
                deviceRow.ProductCode = device.ProductCode;
                deviceRow.RevisionNo = device.RevisionNo;
                deviceRow.Name = device.Name;
                deviceRow.FileId = fileRow.FileId;
                deviceRow.BinFile = EcEsiManager.GenerateBinName(device.Name) + "_" + deviceRow.DeviceId + ".bin";
                deviceRow.DeviceIdx = device.IdxCnt;
                deviceRow.Description = device.Description;
                deviceRow.ImageId = db.AddImageRow(device.ImageData);
                deviceRow.Physics = device.Physics;
                deviceRow.IsSci = device.IsSci;
                deviceRow.GroupId = device.GroupId;
                deviceRow.Url = device.Url;
                db.AddDeviceRow(deviceRow);

                foreach (EcEsiCacheFile.Device.HideType hideType in device.HideTypes)
                {
                    EcEsiCacheDb.HideTypeRow hideRow = db.NewHideTypeRow();
                    hideRow.DeviceId = deviceRow.DeviceId;
                    hideRow.ProductCode = EcXmlUtility.ParseUint(hideType.ProductCode);
                    hideRow.RevisionNo = EcXmlUtility.ParseUint(hideType.RevisionNo);
                    db.AddHideTypeRow(hideRow);
                }

                foreach (EcEsiCacheFile.Device.SubDevice subDevice in device.SubDevices)
                {
                    EcEsiCacheDb.SubDeviceRow subRow = db.NewSubDeviceRow();
                    subRow.DeviceId = deviceRow.DeviceId;
                    subRow.ProductCode = subDevice.ProductCode == null ? null : EcXmlUtility.ParseUint(subDevice.ProductCode);
                    subRow.RevisionNo = subDevice.RevisionNo == null ? 0 : EcXmlUtility.ParseUint(subDevice.RevisionNo);
                    subRow.PreviousDevice = subDevice.PreviousDevice == null ? null : EcXmlUtility.ParseUint(subDevice.PreviousDevice);
                    subRow.PreviousPortNo = subDevice.PreviousPortNo == null ? null : EcXmlUtility.ParseUint(subDevice.PreviousPortNo);
                    db.AddSubDeviceRow(subRow);
                }
            }
        }

        private void SetDevices(EcEsiCacheDb db)
        {
            Devices = db;
            HiddenDevMap.Clear();
            foreach (EcEsiCacheDb.HideTypeRow hideRow in db.HideType)
            {
                EcEsiCacheDb.DeviceRow deviceRow = db.FindByDeviceId(hideRow.DeviceId);
                if (deviceRow != null)
                    HiddenDevMap.Add(new HiddenDevMapElem(deviceRow.VendorId, hideRow.ProductCode, hideRow.RevisionNo));
            }
        }

        private static bool IsChanged(EcEsiCacheDb db, string esiLanguageTag)
        {
            EcEsiCacheDb.GeneralRow language = db.General.FirstOrDefault(g => g.Key == LanguageTagKey);
            if (language == null || language.Value != esiLanguageTag)
                return true;
            var cached = new HashSet<string>(db.File.Select(f => f.FileName), StringComparer.OrdinalIgnoreCase);
            return !cached.SetEquals(IoManager.GetEsiSet());
        }
    }
}
