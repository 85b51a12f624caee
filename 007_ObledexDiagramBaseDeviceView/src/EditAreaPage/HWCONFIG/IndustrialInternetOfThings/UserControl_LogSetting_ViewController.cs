/*
 * Keeps a BindingList of per-row view models in step with a LogTable's row collection. Edits are
 * forwarded to the LogTable, and the view list changes only through the table's CollectionChanged
 * event, except for moves, which the controller mirrors itself by swapping view models once the
 * table reports success. Rows are matched by RowID against LogRowData.ID, and IDs are renumbered
 * from 1 by position after a removal. Dispose detaches the event handler from the table.
 */
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Network.DeviceBase;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Obledex.Diagram.Base.DeviceView.EditAreaPage.HWCONFIG.IndustrialInternetOfThings
{
    public class UserControl_LogSetting_ViewController
    {
        readonly LogTable _logTable;
        public UserControl_LogSetting_ViewController(LogTable logTable)
        {
            _logTable = logTable;
            // Subscribing before the initial copy means rows the table adds later reach
            // ViewModelList through LogRowDataListNotify.
            _logTable.LogRowDataList.CollectionChanged += LogRowDataListNotify;

            ViewModelList = new BindingList<UserControl_LogSetting_ViewModel>();
            foreach (LogRowData logRowData in _logTable.LogRowDataList)
            {
                ViewModelList.Add(new UserControl_LogSetting_ViewModel(_logTable, logRowData));
            }
        }
        public BindingList<UserControl_LogSetting_ViewModel> ViewModelList { get; protected set; }
        /// <summary>
        /// The new row appears in ViewModelList only through the table's Add notification, not
        /// here.
        /// </summary>
        public void AddLogRowData()
        {
            _logTable.AddLogRowData();
        }
        public void RemoveRowData(byte id)
        {
            _logTable.DeleteLogRowData(id);
        }

        public void RemoveAllRowData()
        {
            _logTable.DeleteAllLogRowData();
        }

        public void Dispose()
        {
            _logTable.LogRowDataList.CollectionChanged -= LogRowDataListNotify;
        }

        /// <summary>
        /// The view models are swapped only if the table reports the move succeeded; for example,
        /// currentId 3 swaps the view models with RowID 3 and 2.
        /// </summary>
        public void MovePrevious(byte currentId)
        {
            if (_logTable.MoveUpLogRowDataItem(currentId))
            {
                byte index = (byte)(currentId - 1);
                Swap(currentId, index);
            }
        }

        public void MoveNext(byte currentId)
        {
            if (_logTable.MoveDownLogRowDataItem(currentId))
            {
                byte index = (byte)(currentId + 1);
                Swap(currentId, index);
            }
        }

        /// <summary>
        /// Returns false, changing nothing, when the list is empty or either RowID has no view
        /// model.
        /// </summary>
        private bool Swap(byte idSource, byte idTarget)
        {
            if (!ViewModelList.Any())
            {
                return false;
            }

            UserControl_LogSetting_ViewModel source = ViewModelList.FirstOrDefault(x => x.RowID == idSource);
            if (source == null)
            {
                return false;
            }
            UserControl_LogSetting_ViewModel target = ViewModelList.FirstOrDefault(x => x.RowID == idTarget);
            if (target == null)
            {
                return false;
            }

            int indexSource = ViewModelList.IndexOf(source);
            int indexTarget = ViewModelList.IndexOf(target);

            ViewModelList.Swap(indexSource, indexTarget);
            return true;
        }

        void LogRowDataListNotify(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are handled; other actions leave ViewModelList unchanged.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // An existing view model with the same RowID is removed first, so each ID
                    // keeps one entry, and the new one is appended at the end.
                    foreach (LogRowData logRowData in e.NewItems)
                    {
                        UserControl_LogSetting_ViewModel owner = ViewModelList.FirstOrDefault(x => x.RowID == logRowData.ID);
                        if (owner != null)
                        {
                            ViewModelList.Remove(owner);
                        }

                        owner = new UserControl_LogSetting_ViewModel(_logTable, logRowData);
                        ViewModelList.Add(owner);
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (LogRowData logRowData in e.OldItems)
                    {
                        UserControl_LogSetting_ViewModel owner = ViewModelList.FirstOrDefault(x => x.RowID == logRowData.ID);
                        if (owner != null)
                        {
                            ViewModelList.Remove(owner);
                            RefreshViewModelId();
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Assigns IDs 1 to Count by list position; after the second of three is removed, the
        /// remaining two get IDs 1 and 2.
        /// </summary>
        void RefreshViewModelId()
        {
            for (byte i = 0; i < ViewModelList.Count; i++)
            {
                UserControl_LogSetting_ViewModel viewModels = ViewModelList[i];
                byte id = (byte)(i + 1);
                viewModels.SetId(id);
            }
        }
    }
}
