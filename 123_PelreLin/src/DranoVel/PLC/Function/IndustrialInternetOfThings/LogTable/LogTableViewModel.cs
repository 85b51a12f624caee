/*
 * Forwards every grid operation to the LogTable it wraps and keeps no state of its own beyond two
 * references. Row-based calls take the grid's current item as an object, cast it to LogRowData and
 * pass its ID, so the table works by ID rather than by position. The row list is read once in the
 * constructor, so the view keeps the collection instance that LogTable held at that time and sees
 * every change made to it.
 */
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using System.Collections.ObjectModel;
using System.Text;
using PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings.LogTable;

namespace PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings.LogTable
{
    public class LogTableViewModel : DocumentPanelViewModel
    {
        private LogTable _logTable;
        private ObservableCollection<LogRowData> _logRowDataList;

        public LogTableViewModel(LogTable logTable)
        {
            _logTable = logTable;
            _logRowDataList = _logTable.LogRowDataList;
        }


        public bool CanAdd
        {
            get
            {
                return _logTable.CanAdd;
            }
        }

        public ObservableCollection<LogRowData> LogRowDataList
        {
            get
            {
                return _logRowDataList;
            }
        }

        public int AddLogRowData()
        {
            return _logTable.AddLogRowData();
        }

        /// <summary>
        /// A null or non-LogRowData argument leaves data null, so callers must pass a current grid
        /// row.
        /// </summary>
        public void DeleteLogRowData(object selectRow)
        {
            LogRowData data = selectRow as LogRowData;
            _logTable.DeleteLogRowData(data.ID);
        }

        public void DeleteAllLogRowData()
        {
            _logTable.DeleteAllLogRowData();
        }

        public bool DownExecute(object selectRow)
        {
            LogRowData data = selectRow as LogRowData;
            return _logTable.MoveDownLogRowDataItem(data.ID);
        }

        public bool UpExecute(object selectRow)
        {
            LogRowData data = selectRow as LogRowData;
            return _logTable.MoveUpLogRowDataItem(data.ID);
        }

        public bool CanEdit(object selectRow)
        {
            LogRowData data = selectRow as LogRowData;
            return _logTable.CanEdit(data.ID);
        }

        public bool CanDelete()
        {
            return _logTable.CanDelete;
        }

        /// <summary>
        /// Returns true on success; otherwise message carries the failure text that is shown in the
        /// error list.
        /// </summary>
        public bool Import(string path, bool appendAndReplace, ref string message)
        {
            return _logTable.Import(path, appendAndReplace, ref message);
        }

        public bool Export(string path, ref string message)
        {
            return _logTable.Export(path, ref message);
        }

        /// <summary>
        /// Returns the table's CSV text, which the view writes to a temp file for preview.
        /// </summary>
        public StringBuilder CsvFilePreView()
        {
            return _logTable.CsvFilePreView();
        }
    }
}
