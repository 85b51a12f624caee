/*
 * Keeps a device table in which each row has its own id and optional links to a DDF, EDS, IODD and
 * ESI device id, so that one device described by several file types shares a single row. The read
 * methods find a row by one of those links, or list row ids and link pairs. The import methods
 * either add a row holding one link or fill an empty link slot on a row found through another
 * type's id. Most imports report problems through MyResult rather than throwing. ClearAll,
 * Refresh, ReloadDb, SaveDb and GetLastWriteTime hand whole-table work to the DB class.
 */
using SolsaVel.Common.Interface;
using SolsaVel.Define.Enum;
using SolsaVel.DescriptionFile.Repository;
using System;
using System.Collections.Generic;
using System.Linq;

using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.DescriptionFile.Repository.TableWrite;
using TableWrite = SolsaVel.DescriptionFile.Repository.TableWrite;

namespace SolsaVel.DescriptionFile.RepositoryOperator
{
    internal static class DiaDbOperator
    {
        /// <summary>
        /// Shorthand for the device table; every query and edit in this class except HasAnyIodd,
        /// ImportIoddDeviceId and ImportEsiDeviceId goes through this property.
        /// </summary>
        static List<DIA_W_Device> DIA_W_Device => DB.Database.DIA_W_Devices;

        // ---------------------------------------讀取----------------------------------------------
        internal static int GetDiaDeviceIdByDeviceId(FileTypeCode fileTypeCode, int deviceId)
        {
            // Chooses the link column by file type and returns the id of the first row holding
            // deviceId there. -1 means no row matched or the type has no column here.
            // ImportEdsDeviceIdAfterDdfDeviceId and ImportEsiDeviceIdAfterDdfDeviceId can put one
            // DDF id on several rows, and then a DDF lookup yields only the earliest such row in
            // list order.
            switch (fileTypeCode)
            {
                case FileTypeCode.DDF:
                    DIA_W_Device findDdfDevice = DIA_W_Device.FirstOrDefault(x => x.DdfDeviceId == deviceId);
                    if (findDdfDevice == null) { return -1; }
                    else { return findDdfDevice.Id; }
                case FileTypeCode.EDS:
                    DIA_W_Device findEdsDevice = DIA_W_Device.FirstOrDefault(x => x.EdsDeviceId == deviceId);
                    if (findEdsDevice == null) { return -1; }
                    else { return findEdsDevice.Id; }
                case FileTypeCode.IODD:
                    DIA_W_Device findIoddDevice = DIA_W_Device.FirstOrDefault(x => x.IoddDeviceId == deviceId);
                    if (findIoddDevice == null) { return -1; }
                    else { return findIoddDevice.Id; }
                case FileTypeCode.ESI:
                    DIA_W_Device findEsiDevice = DIA_W_Device.FirstOrDefault(x => x.EsiDeviceId == deviceId);
                    if (findEsiDevice == null) { return -1; }
                    else { return findEsiDevice.Id; }
                default:
                    return -1;
            }
        }

        internal static List<int> GetDiaDeviceIdList()
        {
            // Ids of every row in list order, including rows whose four links are all null.
            return DIA_W_Device.Select(x => x.Id).ToList();
        }

        internal static List<int> GetDiaDeviceIdListByFileTypeCode(FileTypeCode fileTypeCode)
        {
            switch (fileTypeCode)
            {
                case FileTypeCode.DDF:
                    return DIA_W_Device.Where(x => x.DdfDeviceId != null).Select(x => x.Id).ToList();
                case FileTypeCode.IODD:
                    return DIA_W_Device.Where(x => x.IoddDeviceId != null).Select(x => x.Id).ToList();
                case FileTypeCode.EDS:
                    return DIA_W_Device.Where(x => x.EdsDeviceId != null).Select(x => x.Id).ToList();
                case FileTypeCode.ESI:
                    return DIA_W_Device.Where(x => x.EsiDeviceId != null).Select(x => x.Id).ToList();
                default:
                    // An unknown file type throws here, whereas GetDiaDeviceIdByDeviceId returns
                    // -1 for it.
                    throw new ArgumentException();
            }
        }

        internal static List<(int diaDeviceId, int ddfDeviceId)> GetDiaDeviceIdWithDdfDeviceIdList()
        {
            // Pairs each row that has a DDF link with that DDF id. The null filter ensures that
            // .Value below always has a value. The EDS, IODD and ESI versions follow the same
            // shape.
            return DIA_W_Device.Where(x => x.DdfDeviceId != null)
                               .Select(deviceRow =>
                               {
                                   return (
                                            diaDeviceId: deviceRow.Id,
                                            ddfDeviceId: deviceRow.DdfDeviceId.Value
                                          );
                               }).ToList();
        }

        internal static List<(int diaDeviceId, int edsDeviceId)> GetDiaDeviceIdWithEdsDeviceIdList()
        {
            return DIA_W_Device.Where(x => x.EdsDeviceId != null)
                               .Select(deviceRow =>
                               {
                                   return (
                                            diaDeviceId: deviceRow.Id,
                                            edsDeviceId: deviceRow.EdsDeviceId.Value
                                          );
                               }).ToList();
        }

        internal static List<(int diaDeviceId, int ioddDeviceId)> GetDiaDeviceIdWithIoddDeviceIdList()
        {
            return DIA_W_Device.Where(x => x.IoddDeviceId != null)
                               .Select(deviceRow =>
                               {
                                   return (
                                            diaDeviceId: deviceRow.Id,
                                            ioddDeviceId: deviceRow.IoddDeviceId.Value
                                          );
                               }).ToList();
        }

        internal static List<(int diaDeviceId, int esiDeviceId)> GetDiaDeviceIdWithEsiDeviceIdList()
        {
            return DIA_W_Device.Where(x => x.EsiDeviceId != null)
                               .Select(deviceRow =>
                                {
                                    return (
                                             diaDeviceId: deviceRow.Id,
                                             esiDeviceId: deviceRow.EsiDeviceId.Value
                                           );
                                }).ToList();
        }

        internal static bool HasAnyIodd()
        {
            // True as soon as one row carries an IODD link; an empty table gives false.
            return TableWrite.DB.Database.DIA_W_Devices.Any(x => x.IoddDeviceId != null);
        }

        internal static bool GetDdfDeviceId(int diaDeviceId, out int ddfDeviceId)
        {
            // The out value is set to -1 first so callers still get a defined value when false is
            // returned, which happens when no row has this id together with a DDF link. The EDS,
            // IODD and ESI versions below work the same way.
            ddfDeviceId = -1;
            DIA_W_Device findDeviceRow = DIA_W_Device.FirstOrDefault(x => x.Id == diaDeviceId && x.DdfDeviceId != null);
            if (findDeviceRow == null)
                return false;
            int? ddfDeviceIdWapper = findDeviceRow.DdfDeviceId;
            if (ddfDeviceIdWapper == null)
                return false;
            ddfDeviceId = (int)ddfDeviceIdWapper;
            return true;
        }

        internal static bool GetEdsDeviceId(int diaDeviceId, out int edsDeviceId)
        {
            edsDeviceId = -1;
            DIA_W_Device findDeviceRow = DIA_W_Device.FirstOrDefault(x => x.Id == diaDeviceId && x.EdsDeviceId != null);
            if (findDeviceRow == null)
                return false;
            int? edsDeviceIdWapper = findDeviceRow.EdsDeviceId;
            if (edsDeviceIdWapper == null)
                return false;
            edsDeviceId = (int)edsDeviceIdWapper;
            return true;
        }

        internal static bool GetIoddDeviceId(int diaDeviceId, out int ioddDeviceId)
        {
            ioddDeviceId = -1;
            DIA_W_Device findDeviceRow = DIA_W_Device.FirstOrDefault(x => x.Id == diaDeviceId && x.IoddDeviceId != null);
            if (findDeviceRow == null)
                return false;
            int? ioddDeviceIdWapper = findDeviceRow.IoddDeviceId;
            if (ioddDeviceIdWapper == null)
                return false;
            ioddDeviceId = (int)ioddDeviceIdWapper;
            return true;
        }

        internal static bool GetEsiDeviceId(int diaDeviceId, out int esiDeviceId)
        {
            esiDeviceId = -1;
            DIA_W_Device findDeviceRow = DIA_W_Device.FirstOrDefault(x => x.Id == diaDeviceId && x.EsiDeviceId != null);
            if (findDeviceRow == null)
                return false;
            int? esiDeviceIdWapper = findDeviceRow.EsiDeviceId;
            if (esiDeviceIdWapper == null)
                return false;
            esiDeviceId = (int)esiDeviceIdWapper;
            return true;
        }

        // ---------------------------------------寫入----------------------------------------------
        internal static MyResult ImportDdfDeviceId(int ddfDeviceId)
        {
            // An existing row for this DDF id is reported as a failure and nothing is added, so
            // this method never creates a second row for the same DDF id.
            DIA_W_Device findDdfDevice = DIA_W_Device.FirstOrDefault(x => x.DdfDeviceId == ddfDeviceId);
            if (findDdfDevice != null)
            {
                return MyResult.Failure("不應該出現，這邊應該是在 DIA_W_Device 表中新增一條只有 DdfDeviceId 的 row");
            }
            // The new row takes its id from GetAutoId and starts with the EDS, IODD and ESI links
            // null.
            int autoId = DIA_W_Device.GetAutoId();
            DIA_W_Device diaDevice = new DIA_W_Device()
            {
                Id = autoId,
                DdfDeviceId = ddfDeviceId
            };
            DIA_W_Device.Add(diaDevice);
            return MyResult.OK();
        }

        internal static MyResult ImportDdfDeviceIdAfterEdsDeviceId(int ddfDeviceId, int edsDeviceId)
        {
            // Attaches the DDF id to the row that already holds this EDS id, so the two files
            // share one row. Example: row {Id 5, Eds 12} with call (ddf 3, eds 12) becomes {Id 5,
            // Eds 12, Ddf 3}. The call fails if no row holds the EDS id, or if that row already
            // has a DDF link, instead of overwriting it.
            DIA_W_Device findEdsDevice = DIA_W_Device.FirstOrDefault(x => x.EdsDeviceId == edsDeviceId);
            if (findEdsDevice == null)
            {
                return MyResult.Failure("不應該出現，在 DIA_W_Device 表中 EdsDeviceId 應已存在");
            }
            if (findEdsDevice.DdfDeviceId != null)
            {
                return MyResult.Failure("不應該出現，代表有多份 DDF 外部連結到同一份 EDS");
            }
            findEdsDevice.DdfDeviceId = ddfDeviceId;
            return MyResult.OK();
        }

        internal static MyResult ImportDdfDeviceIdAfterEsiDeviceId(int ddfDeviceId, int esiDeviceId)
        {
            // Mirrors ImportDdfDeviceIdAfterEdsDeviceId with the ESI link as the key: the call
            // fails when the ESI row is missing or already has a DDF link.
            DIA_W_Device findEsiDevice = DIA_W_Device.FirstOrDefault(x => x.EsiDeviceId == esiDeviceId);
            if (findEsiDevice == null)
            {
                return MyResult.Failure("不應該出現，在 DIA_W_Device 表中 EsiDeviceId 應已存在");
            }
            if (findEsiDevice.DdfDeviceId != null)
            {
                return MyResult.Failure("不應該出現，代表有多份 DDF 外部連結到同一份 ESI");
            }
            findEsiDevice.DdfDeviceId = ddfDeviceId;
            return MyResult.OK();
        }

        internal static MyResult ImportEdsDeviceId(int edsDeviceId)
        {
            DIA_W_Device findEdsDevice = DIA_W_Device.FirstOrDefault(x => x.EdsDeviceId == edsDeviceId);
            // Same rule as ImportDdfDeviceId: an EDS id already in the table is a failure, and no
            // row is added.
            if (findEdsDevice != null)
            {
                return MyResult.Failure("不應該出現，這邊應該是在 DIA_W_Device 表中新增一條只有 EdsDeviceId 的 row");
            }
            int autoId = DIA_W_Device.GetAutoId();
            DIA_W_Device diaDevice = new DIA_W_Device()
            {
                Id = autoId,
                EdsDeviceId = edsDeviceId
            };
            DIA_W_Device.Add(diaDevice);
            return MyResult.OK();
        }

        internal static MyResult ImportEdsDeviceIdAfterDdfDeviceId(int edsDeviceId, int ddfDeviceId)
        {
            // The EDS is meant to join an existing DDF row, so the call fails when no row holds
            // the DDF id.
            DIA_W_Device findDdfDevice = DIA_W_Device.FirstOrDefault(x => x.DdfDeviceId == ddfDeviceId);
            if (findDdfDevice == null)
            {
                return MyResult.Failure("不應該出現，在 DIA_W_Device 表中 DdfDeviceId 應已存在");
            }

            // When the DDF row's EDS slot is already taken, the link is not replaced. Instead a
            // second row pairing this DDF with the new EDS is added, provided no row holds that
            // EDS yet. Example: {Id 5, Ddf 3, Eds 12} with (eds 20, ddf 3) adds {new Id, Ddf 3,
            // Eds 20}. When the slot is empty, row 5 simply gets Eds 20.
            if (findDdfDevice.EdsDeviceId != null)
            {
                DIA_W_Device findEdsDevice = DIA_W_Device.FirstOrDefault(x => x.EdsDeviceId == edsDeviceId);
                if (findEdsDevice != null)
                {
                    return MyResult.Failure("不應該出現，這邊應該是在 DIA_W_Device 表中新增一條只有 EdsDeviceId 的 row");
                }
                int autoId = DIA_W_Device.GetAutoId();
                DIA_W_Device diaDevice = new DIA_W_Device()
                {
                    Id = autoId,
                    EdsDeviceId = edsDeviceId,
                    DdfDeviceId = ddfDeviceId,
                };
                DIA_W_Device.Add(diaDevice);
            }
            else
            {
                findDdfDevice.EdsDeviceId = edsDeviceId;
            }

            return MyResult.OK();
        }

        internal static bool ImportIoddDeviceId(int ioddDeviceId)
        {
            // Unlike the DDF and EDS imports, an IODD id that is already present is not a failure.
            // The call adds nothing and still returns true, so repeated imports leave one row. The
            // method always returns true.
            DIA_W_Device findIoddDevice = DIA_W_Device.FirstOrDefault(x => x.IoddDeviceId == ioddDeviceId);
            if (findIoddDevice == null)
            {
                int autoId = DIA_W_Device.GetAutoId();
                DIA_W_Device diaDevice = new DIA_W_Device()
                {
                    Id = autoId,
                    IoddDeviceId = ioddDeviceId
                };
                TableWrite.DB.Database.DIA_W_Devices.Add(diaDevice);
            }
            return true;
        }

        internal static bool ImportEsiDeviceId(int esiDeviceId)
        {
            // Same pattern as ImportIoddDeviceId: a known ESI id adds nothing, and the result is
            // always true.
            DIA_W_Device findEsiDevice = DIA_W_Device.FirstOrDefault(x => x.EsiDeviceId == esiDeviceId);
            if (findEsiDevice == null)
            {
                int autoId = DIA_W_Device.GetAutoId();
                DIA_W_Device diaDevice = new DIA_W_Device()
                {
                    Id = autoId,
                    EsiDeviceId = esiDeviceId
                };
                TableWrite.DB.Database.DIA_W_Devices.Add(diaDevice);
            }
            return true;
        }

        internal static MyResult ImportEsiDeviceIdAfterDdfDeviceId(int esiDeviceId, int ddfDeviceId)
        {
            // Fails when no row holds the DDF id, because the ESI is meant to join that row.
            DIA_W_Device findDdfDevice = DIA_W_Device.FirstOrDefault(x => x.DdfDeviceId == ddfDeviceId);
            if (findDdfDevice == null)
            {
                return MyResult.Failure("不應該出現，在 DIA_W_Device 表中 DdfDeviceId 應已存在");
            }

            // Same branching as ImportEdsDeviceIdAfterDdfDeviceId. A taken ESI slot leads to an
            // extra row pairing this DDF and ESI, unless the ESI id already has a row. Otherwise
            // the ESI id is written into the DDF row.
            if (findDdfDevice.EsiDeviceId != null)
            {
                DIA_W_Device findEsiDevice = DIA_W_Device.FirstOrDefault(x => x.EsiDeviceId == esiDeviceId);
                if (findEsiDevice != null)
                {
                    return MyResult.Failure("不應該出現，這邊應該是在 DIA_W_Device 表中新增一條只有 EsiDeviceId 的 row");
                }
                int autoId = DIA_W_Device.GetAutoId();
                DIA_W_Device diaDevice = new DIA_W_Device()
                {
                    Id = autoId,
                    EsiDeviceId = esiDeviceId,
                    DdfDeviceId = ddfDeviceId,
                };
                DIA_W_Device.Add(diaDevice);
            }
            else
            {
                findDdfDevice.EsiDeviceId = esiDeviceId;
            }

            return MyResult.OK();
        }

        // ---------------------------------------操作資料庫----------------------------------------------
        internal static bool IsDataUpdateRequired()
        {
            // An update is reported as needed exactly when DB.CheckVersionCorrect returns false.
            return !TableWrite.DB.CheckVersionCorrect();
        }

        /// <summary>
        /// The ids are copied with ToList before the loop, so removals inside RemoveDia do not
        /// alter the sequence being enumerated. The Where test is evaluated lazily for each id,
        /// after the earlier removals have already happened.
        /// </summary>
        internal static void ClearAll()
        {
            // Each removal also drops the rows left with no link, so an id may be gone already.
            foreach (int dataId in DIA_W_Device.Select(x => x.Id).ToList().Where(id => DIA_W_Device.Any(x => x.Id == id)))
            {
                TableWrite.DB.RemoveDia(dataId);
            }
        }

        internal static void Refresh()
        {
            // Rows whose four links are all null are collected into a list first. Each is then
            // checked to still be in the table before RemoveDia is called on it, because an
            // earlier removal may already have dropped it.
            var nullRow = DIA_W_Device.Where(x => x.DdfDeviceId == null && x.EdsDeviceId == null && x.EsiDeviceId == null && x.IoddDeviceId == null).ToList();
            foreach (var nullRow2 in nullRow.Where(x => DIA_W_Device.Contains(x)))
            {
                TableWrite.DB.RemoveDia(nullRow2.Id);
            }
        }

        internal static void ReloadDb()
        {
            TableWrite.DB.ReloadDb();
        }

        internal static void RemoveNullRow(int diaDeviceId)
        {
            // Removes only the first row, in list order, whose four links are all null. The row is
            // taken straight out of the list rather than passed to RemoveDia.
            DIA_W_Device deviceInfo = DIA_W_Device.FirstOrDefault(x => x.DdfDeviceId == null && x.EdsDeviceId == null && x.IoddDeviceId == null && x.EsiDeviceId == null);
            if (deviceInfo == null)
                return;
            DIA_W_Device.Remove(deviceInfo);
        }

        internal static void SaveDb()
        {
            // Writes out through DB.Save. None of the read or import methods in this class call it
            // themselves.
            TableWrite.DB.Save();
        }

        internal static DateTime GetLastWriteTime()
        {
            return TableWrite.DB.GetLastWriteTime();
        }
    }
}
