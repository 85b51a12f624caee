using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using CsvHelper.Configuration;

namespace PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings.LogTable
{
    /// <summary>
    /// One log table of the IIoT function: a Date and a Time row that cannot be edited, then the
    /// user's rows, 60 rows at most. Rows are numbered 1..Count in list order.
    /// </summary>
    public sealed class LogTable
    {
        public const string LogRowDateName = "Date";
        public const string LogRowTimeName = "Time";
        public const int LogDataCount = 60;

        public LogTable(int logId)
        {
            ID = logId;
            LogRowDataList = new ObservableCollection<LogRowData>();
            AddLogRowData(new LogRowData(1, IsLogRowNameDuplicate) { Name = LogRowDateName });
            AddLogRowData(new LogRowData(2, IsLogRowNameDuplicate) { Name = LogRowTimeName });
        }

        public int ID { get; set; }

        public ObservableCollection<LogRowData> LogRowDataList { get; private set; }

        public bool CanAdd => LogRowDataList.Count < LogDataCount;

        public bool CanDelete => LogRowDataList.Any(x => x.CanEdit);

        /// <summary>True when a row other than the one with this ID already has the name.</summary>
        public bool IsLogRowNameDuplicate(int id, string name)
        {
            return LogRowDataList.Any(x => x.ID != id && string.Equals(x.Name, name));
        }

        public bool CanEdit(int id)
        {
            return LogRowDataList.FirstOrDefault(x => x.ID == id)?.CanEdit ?? false;
        }

        /// <summary>Adds an empty row after the last one; returns its ID, or -1 when the table is full.</summary>
        public int AddLogRowData()
        {
            if (!CanAdd)
            {
                return -1;
            }

            int nextId = LogRowDataList.Count == 0 ? 1 : LogRowDataList.Max(x => x.ID) + 1;
            LogRowDataList.Add(new LogRowData(nextId, IsLogRowNameDuplicate));
            return nextId;
        }

        /// <summary>Adds the row, replacing a row of the same ID; a row beyond 60 is dropped.</summary>
        public void AddLogRowData(LogRowData logRowData)
        {
            var found = LogRowDataList.FirstOrDefault(x => x.ID == logRowData.ID);
            if (found != null)
            {
                LogRowDataList.Remove(found);
            }

            if (CanAdd)
            {
                int index = LogRowDataList.TakeWhile(x => x.ID < logRowData.ID).Count();
                LogRowDataList.Insert(index, logRowData);
            }
        }

        public void DeleteLogRowData(int rowId)
        {
            var found = LogRowDataList.FirstOrDefault(x => x.ID == rowId);
            if (found == null || !found.CanEdit)
            {
                return;
            }

            LogRowDataList.Remove(found);
            RefreshLogRowDataId();
        }

        /// <summary>Removes every row but Date and Time.</summary>
        public void DeleteAllLogRowData()
        {
            foreach (var row in LogRowDataList.Where(x => x.CanEdit).ToList())
            {
                LogRowDataList.Remove(row);
            }

            RefreshLogRowDataId();
        }

        /// <summary>Swaps the row with the one above; Date and Time do not move.</summary>
        public bool MoveUpLogRowDataItem(int currentId)
        {
            return Swap(currentId, currentId - 1);
        }

        public bool MoveDownLogRowDataItem(int currentId)
        {
            return Swap(currentId, currentId + 1);
        }

        /// <summary>Reads rows written by Export; appendAndReplace keeps the table's rows and replaces those of the same ID.</summary>
        public bool Import(string path, bool appendAndReplace, ref string message)
        {
            try
            {
                var records = new List<CsvLogTable>();
                using (var reader = new StreamReader(path, Encoding.UTF8))
                using (var csv = new CsvHelper.CsvReader(reader, new CsvConfiguration(CultureInfo.InvariantCulture) { HasHeaderRecord = false }))
                {
                    while (csv.Read())
                    {
                        var first = csv.GetField(0);
                        if (first != null && (first.StartsWith("V") || first.Equals("end")))
                        {
                            continue;
                        }

                        records.Add(csv.GetRecord<CsvLogTable>());
                    }
                }

                if (!appendAndReplace)
                {
                    DeleteAllLogRowData();
                }

                foreach (var data in records.Where(x => x.Name != LogRowDateName && x.Name != LogRowTimeName))
                {
                    var row = new LogRowData(data.ID, IsLogRowNameDuplicate);
                    row.Name = data.Name;
                    row.RegisterType = ((ProjectFile.Latest.RegisterType)data.RegisterType).ToString();
                    row.RegisterAddress.Value = data.RegisterAddress;
                    row.DataType = ((ProjectFile.Latest.Format)data.DataType).ToString();
                    row.DecimalPlaces.Value = data.DecimalPlaces;
                    AddLogRowData(row);
                }

                return true;
            }
            catch (System.Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }

        /// <summary>Writes the rows as CSV, without header, in the layout Import reads.</summary>
        public bool Export(string path, ref string message)
        {
            try
            {
                using (var writer = new StreamWriter(path, false, Encoding.UTF8))
                using (var csv = new CsvHelper.CsvWriter(writer, new CsvConfiguration(CultureInfo.InvariantCulture) { HasHeaderRecord = false }))
                {
                    csv.WriteRecords(ToCsvRecords());
                }

                return true;
            }
            catch (System.Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }

        /// <summary>The CSV text that Export writes, for a preview.</summary>
        public StringBuilder CsvFilePreView()
        {
            var text = new StringBuilder();
            using (var writer = new StringWriter(text))
            using (var csv = new CsvHelper.CsvWriter(writer, new CsvConfiguration(CultureInfo.InvariantCulture) { HasHeaderRecord = false }))
            {
                csv.WriteRecords(ToCsvRecords());
            }

            return text;
        }

        // Date and Time rows give empty type strings: they are written as 0.
        private IEnumerable<CsvLogTable> ToCsvRecords() => LogRowDataList.Select(x => new CsvLogTable
        {
            ID = x.ID,
            Name = x.Name,
            RegisterType = string.IsNullOrEmpty(x.RegisterType) ? 0 : (int)System.Enum.Parse(typeof(ProjectFile.Latest.RegisterType), x.RegisterType),
            RegisterAddress = x.RegisterAddress?.Value ?? 0,
            DataType = string.IsNullOrEmpty(x.DataType) ? 0 : (int)System.Enum.Parse(typeof(ProjectFile.Latest.Format), x.DataType),
            DecimalPlaces = x.DecimalPlaces?.Value ?? 0,
        }).ToList();

        private bool Swap(int idSource, int idTarget)
        {
            var source = LogRowDataList.FirstOrDefault(x => x.ID == idSource);
            var target = LogRowDataList.FirstOrDefault(x => x.ID == idTarget);
            if (source == null || target == null || !source.CanEdit || !target.CanEdit)
            {
                return false;
            }

            int indexSource = LogRowDataList.IndexOf(source);
            int indexTarget = LogRowDataList.IndexOf(target);
            source.ID = idTarget;
            target.ID = idSource;
            LogRowDataList.Move(indexSource, indexTarget);
            return true;
        }

        private void RefreshLogRowDataId()
        {
            for (int i = 0; i < LogRowDataList.Count; i++)
            {
                LogRowDataList[i].ID = i + 1;
            }
        }
    }
}
