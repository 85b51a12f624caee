/*
 * Keeps the whole description-file database as one in-memory DbStructure, read from the JSON file
 * at ProjectInfo.DATABASE_PATH and written back whole by Save. The structure is loaded by the
 * static constructor, by ReloadDb, and by the Database property whenever it finds the structure
 * null. A missing file, a version mismatch or a read failure yields an empty structure. The Remove
 * and ClearAll methods delete through the DDF, EDS, ESI and IODD tables, null the matching link
 * ids on DIA_W_Device rows, and then prune DIA rows left with no link. Changes stay in memory
 * until Save is called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Project;
using Newtonsoft.Json;
using System.Text;
using MoreLinq;

namespace SolsaVel.DescriptionFile.Repository.TableWrite
{
    public static class DB
    {
        /// <summary>
        /// Current database. Every public method reaches it through Database, which loads it again
        /// if it is null.
        /// </summary>
        private static DbStructure _db;
        /// <summary>
        /// Lets the null check and LoadDb in Database run as one step against ReloadDb.
        /// </summary>
        private static object _lockObject;

        static DB()
        {
            // Must exist before Database or ReloadDb is first used, since both lock on it.
            _lockObject = new object();
            _db = LoadDb();
        }

        public static DbStructure Database
        {
            get
            {
                lock (_lockObject)
                {
                    if (_db == null)
                    {
                        _db = LoadDb();
                    }
                }

                return _db;
            }
        }

        public static void ReloadDb()
        {
            lock (_lockObject)
            {
                // Discards unsaved in-memory changes and replaces them with what the file holds
                // now, or with an empty structure under the same rules as the first load.
                _db = LoadDb();
            }
        }

        public static void Save()
        {
            // Writes the full structure each time, so every table is rewritten rather than only
            // the changed rows.
            var text = Database.SerializeObject(false);
            DirectoryExtension.WriteTextWheneverDirectoryExistsOrNot(ProjectInfo.DATABASE_PATH, text);
        }

        public static bool CheckVersionCorrect()
        {
            if (!File.Exists(ProjectInfo.DATABASE_PATH))
            {
                return false;
            }

            // Only the first four lines are scanned: index runs 1 to 4 and the loop stops at 5.
            // The entry must appear there with exactly one space after the colon, for example a
            // line holding "DB_FILE_VERSION": "3" when DATABASE_VERSION is 3. Any other spacing,
            // or a later position in the file, counts as a mismatch.
            var index = 1;
            foreach (var line in File.ReadLines(ProjectInfo.DATABASE_PATH, Encoding.UTF8))
            {
                if (index > 4)
                {
                    break;
                }

                if (line.TrimStart().Contains("\"DB_FILE_VERSION\": \"" + ProjectInfo.DATABASE_VERSION + "\""))
                {
                    return true;
                }

                index++;
            }

            return false;
        }

        public static void RemoveDia(int diaDeviceId)
        {
            // The row reference is kept, so its other ids can still be read after an earlier
            // Remove call has pruned the row from DIA_W_Devices.
            var diaDevice = Database.DIA_W_Devices.FirstOrDefault(x => x.Id == diaDeviceId);

            // Each Remove call also nulls the same link on every other DIA row pointing at that
            // device, and prunes those rows if it was their last link.
            if (diaDevice.DdfDeviceId.HasValue)
            {
                RemoveDdf(diaDevice.DdfDeviceId.Value);
            }

            if (diaDevice.EdsDeviceId.HasValue)
            {
                RemoveEds(diaDevice.EdsDeviceId.Value);
            }

            if (diaDevice.IoddDeviceId.HasValue)
            {
                RemoveIodd(diaDevice.IoddDeviceId.Value);
            }

            if (diaDevice.EsiDeviceId.HasValue)
            {
                RemoveEsi(diaDevice.EsiDeviceId.Value);
            }

            // Removes this row if it had no links at all; otherwise the last Remove call above has
            // already pruned it.
            ClearDiaDeviceTable();
        }

        public static void RemoveDdf(int ddfDeviceId)
        {
            // Children are deleted per version before the versions themselves, because
            // DDF_W_Versions is being enumerated here and removing from it inside the loop would
            // invalidate the enumeration.
            foreach (var ddfVersion in Database.DDF_W_Versions.Where(x => x.DeviceId == ddfDeviceId))
            {
                Database.DDF_W_Products.RemoveAll(x => x.VersionId == ddfVersion.Id);
                Database.DDF_W_Version_ExternalLink_EDSs.RemoveAll(x => x.VersionId == ddfVersion.Id);
                Database.DDF_W_Version_ExternalLink_ESIs.RemoveAll(x => x.VersionId == ddfVersion.Id);

                foreach (var ddfUserDefine in Database.DDF_W_UserDefines.Where(x => x.VersionId == ddfVersion.Id))
                {
                    Database.DDF_W_UserDefine_ExternalLink_ESIs.RemoveAll(x =>
                        x.UserDefineId == ddfUserDefine.Id);
                    Database.DDF_W_UserDefine_ExternalLink_EDSs.RemoveAll(x =>
                        x.UserDefineId == ddfUserDefine.Id);
                    Database.DDF_W_UserDefine_MachineCodes.RemoveAll(x => x.UserDefineId == ddfUserDefine.Id);
                }

                // User defines go only after their link and machine-code rows, which are found
                // through the user-define ids enumerated just above.
                Database.DDF_W_UserDefines.RemoveAll(x => x.VersionId == ddfVersion.Id);
            }

            Database.DDF_W_Completes.RemoveAll(x => x.DeviceId == ddfDeviceId);
            Database.DDF_W_Versions.RemoveAll(x => x.DeviceId == ddfDeviceId);
            Database.DDF_W_Devices.RemoveAll(x => x.Id == ddfDeviceId);

            // MoreLinq ForEach runs the query at once. The rows are only edited, not removed, so
            // the list is not changed while it is being enumerated.
            Database.DIA_W_Devices.Where(x => x.DdfDeviceId == ddfDeviceId).ForEach((x) => { x.DdfDeviceId = null; });

            ClearDiaDeviceTable();
        }

        public static void RemoveEds(int edsDeviceId)
        {
            // EDS devices have no child tables here, so only the device row and the DIA links are
            // touched.
            Database.EDS_W_Devices.RemoveAll(x => x.Id == edsDeviceId);

            Database.DIA_W_Devices.Where(x => x.EdsDeviceId == edsDeviceId).ForEach((x) => { x.EdsDeviceId = null; });

            ClearDiaDeviceTable();
        }

        public static void RemoveEsi(int esiDeviceId)
        {
            var esiDevice = Database.ESI_W_Devices.FirstOrDefault(x => x.Id == esiDeviceId);

            // An unknown id returns without clearing any link or pruning DIA rows.
            if (esiDevice == null)
            {
                return;
            }

            // The three lists hold ESI_W_Names ids. For example, lists {1}, {2} and {3, 4} delete
            // names 1 to 4, with one RemoveAll pass per id.
            var nameIdList = new List<int>();
            nameIdList.AddRange(esiDevice.DeviceDescriptionList);
            nameIdList.AddRange(esiDevice.GroupNameList);
            nameIdList.AddRange(esiDevice.VendorNameList);

            foreach (var nameId in nameIdList)
            {
                Database.ESI_W_Names.RemoveAll(x => x.Id == nameId);
            }

            Database.ESI_W_Devices.RemoveAll(x => x.Id == esiDeviceId);

            Database.DIA_W_Devices.Where(x => x.EsiDeviceId == esiDeviceId).ForEach((x) =>
            {
                x.EsiDeviceId = null;
            });

            ClearDiaDeviceTable();
        }

        public static void RemoveIodd(int ioddDeviceId)
        {
            // Products are matched by DeviceId, which holds IODD_W_Device.Id.
            Database.IODD_W_Products.RemoveAll(x => x.DeviceId == ioddDeviceId);
            Database.IODD_W_Devices.RemoveAll(x => x.Id == ioddDeviceId);

            Database.DIA_W_Devices.Where(x => x.IoddDeviceId == ioddDeviceId).ForEach((x) => { x.IoddDeviceId = null; });

            ClearDiaDeviceTable();
        }

        public static void ClearAllDdf()
        {
            // Empties every DDF table, including the link and machine-code tables, without
            // checking ids.
            Database.DDF_W_Completes.Clear();
            Database.DDF_W_Devices.Clear();
            Database.DDF_W_Products.Clear();
            Database.DDF_W_Version_ExternalLink_EDSs.Clear();
            Database.DDF_W_Version_ExternalLink_ESIs.Clear();
            Database.DDF_W_UserDefines.Clear();
            Database.DDF_W_UserDefine_ExternalLink_EDSs.Clear();
            Database.DDF_W_UserDefine_ExternalLink_ESIs.Clear();
            Database.DDF_W_UserDefine_MachineCodes.Clear();
            Database.DDF_W_Versions.Clear();

            // After every DdfDeviceId is nulled, the prune below removes each DIA row that had no
            // EDS, ESI or IODD link either.
            foreach (var diaDevice in Database.DIA_W_Devices)
            {
                diaDevice.DdfDeviceId = null;
            }

            ClearDiaDeviceTable();
        }

        public static void ClearAllEds()
        {
            Database.EDS_W_Devices.Clear();

            foreach (var diaDevice in Database.DIA_W_Devices)
            {
                diaDevice.EdsDeviceId = null;
            }

            ClearDiaDeviceTable();
        }

        public static void ClearAllEsi()
        {
            Database.ESI_W_Devices.Clear();
            Database.ESI_W_Names.Clear();

            foreach (var diaDevice in Database.DIA_W_Devices)
            {
                diaDevice.EsiDeviceId = null;
            }

            ClearDiaDeviceTable();
        }

        public static void ClearAllIodd()
        {
            Database.IODD_W_Devices.Clear();
            Database.IODD_W_Products.Clear();

            foreach (var diaDevice in Database.DIA_W_Devices)
            {
                diaDevice.IoddDeviceId = null;
            }

            ClearDiaDeviceTable();
        }

        public static DateTime GetLastWriteTime()
        {
            try
            {
                // Any exception from the lookup yields the current time, so callers always get a
                // value.
                return File.GetLastWriteTime(ProjectInfo.DATABASE_PATH);
            }
            catch (Exception)
            {
                return DateTime.Now;
            }
        }

        private static DbStructure LoadDb()
        {
            // Fallback returned in every failure case: empty lists stamped with the current
            // DATABASE_VERSION. A later Save writes it in the current format and replaces the
            // file's previous contents.
            var db = new DbStructure {DB_FILE_VERSION = ProjectInfo.DATABASE_VERSION};

            if (!File.Exists(ProjectInfo.DATABASE_PATH))
            {
                return db;
            }

            // A file with another version is not read at all, so its data is absent in memory.
            if (!CheckVersionCorrect())
            {
                return db;
            }

            try
            {
                db = File.ReadAllText(ProjectInfo.DATABASE_PATH, Encoding.UTF8).DeserializeObject<DbStructure>();
                return db;
            }

            catch
            {
                // Any read or parse failure also falls back to the empty structure. The file
                // itself stays untouched until Save.
                return db;
            }
        }

        private static void ClearDiaDeviceTable()
        {
            // Keeps the rule that each DIA row links at least one device. A row with only
            // EsiDeviceId set stays, and a row with all four ids null goes.
            Database.DIA_W_Devices.RemoveAll(x =>
                !x.DdfDeviceId.HasValue && !x.EdsDeviceId.HasValue && !x.IoddDeviceId.HasValue &&
                !x.EsiDeviceId.HasValue);
        }

    }
}
