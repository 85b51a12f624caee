using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PelreLin.DIAStudio.UIFramework.Commands;
using PelreLin.DranoVel.Programming.Monitor.Model;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;

namespace PelreLin.DranoVel.Programming.Monitor.GUI
{
    /// <summary>
    /// The monitor table's link to the controller (the rows' registers are sent to the device's monitor
    /// adaptor, which calls Update with new values), its checks of the selection, the commands it takes
    /// over from the main menu, and find/replace over the rows' names, addresses and comments.
    /// </summary>
    public partial class MonitorTableViewModel
    {
        /// <summary>The rows the view shows (the view fills it); empty means all rows.</summary>
        public List<MonitorItem> VisibleList { get; set; }

        private IEnumerable<MonitorItem> AllRows(IEnumerable<MonitorItem> rows) =>
            rows.SelectMany(x => new[] { x }.Concat(AllRows(x.ChildTable)));

        private IEnumerable<MonitorItem> MonitoredRows =>
            AllRows(VisibleList != null && VisibleList.Count > 0 ? VisibleList : (IEnumerable<MonitorItem>)MonitorTable ?? new MonitorItem[0]);

        #region IObserver

        /// <summary>The adaptor has read new values: each monitored row shows its register's value.</summary>
        public void Update()
        {
            var adaptor = DeviceInfoObject?.MonitorAdaptor;
            if (adaptor == null)
            {
                return;
            }

            foreach (var item in MonitoredRows.Where(x => !string.IsNullOrEmpty(x.Address)))
            {
                item.Value = adaptor.GetRegisterValue(item.Address, item.DisplayFormat, item.DisplayBit, FloatCount, isIecDecimalPlace);
            }
        }

        public void AddToMonitor()
        {
            SendVisableRegisterToAdaptor();
        }

        #endregion

        /// <summary>Sends the registers of the monitored rows to the device's monitor adaptor, which reads them.</summary>
        public void SendVisableRegisterToAdaptor()
        {
            var adaptor = DeviceInfoObject?.MonitorAdaptor;
            if (adaptor == null)
            {
                return;
            }

            adaptor.RegisterObserver(this);
            adaptor.SendResgiterList(MonitoredRows.Select(x => x.Address).Where(x => !string.IsNullOrEmpty(x)).Distinct().ToList());
        }

        /// <summary>Variable rows take the address that the variable has now.</summary>
        private void UpdateVariableRegister()
        {
            foreach (var item in AllRows(MonitorTable).Where(x => x.IsVariable))
            {
                AssignAddress(item);
            }
        }

        /// <summary>A variable row whose variable is gone from the project shows no value.</summary>
        private void CheckMonitorItemIsVariableExist()
        {
            foreach (var item in MonitorTable.Where(x => x.IsVariable && GetVariableByMonitorItem(x) == null))
            {
                item.Value = string.Empty;
            }
        }

        /// <summary>Offline: no row shows a value read from the controller.</summary>
        private void CleanMonitorItemOnlineState()
        {
            DeviceInfoObject?.MonitorAdaptor?.RemoveObserver(this);
            foreach (var item in AllRows(MonitorTable))
            {
                item.Value = string.Empty;
            }
        }

        private void DeviceInfoObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(DeviceInfoObject.IsOnline))
            {
                UpdateOnlineStatus();
            }
        }

        private void ProgrammingSetting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ProgramEditMode = InitialProgrammingEditMode();
            SetEditModeOnMonitorTable(ProgramEditMode);
        }

        /// <summary>Insert mode inserts new rows above the selected one; every other mode appends them.</summary>
        private void SetEditModeOnMonitorTable(CMS_EDIT_MODE mode)
        {
            IsInsertMode = mode == CMS_EDIT_MODE.OP_INSERT;
            IsAddMode = !IsInsertMode;
        }

        /// <summary>The variable that a variable row shows (by its worksheet and name), null when there is none.</summary>
        private Variable GetVariableByMonitorItem(MonitorItem monitorItem)
        {
            if (monitorItem == null || !monitorItem.IsVariable || ProgrammingProject == null)
            {
                return null;
            }

            return ProgrammingProject.TryGetVarWithSource(monitorItem.Source, monitorItem.Name, out Variable variable) ? variable : null;
        }

        /// <summary>A variable row takes the address allocated to its variable.</summary>
        private void AssignAddress(MonitorItem monitorItem)
        {
            if (monitorItem.IsVariable && VarAddressManager != null
                && VarAddressManager.TryGetVarAddressWithSourceAndVarName($"{monitorItem.Source}.{monitorItem.Name}", out string address)
                && !string.IsNullOrEmpty(address))
            {
                monitorItem.Address = address;
            }
        }

        /// <summary>The member comment of a variable of the worksheet (a POU's local sheet, else the global ones); empty when none.</summary>
        public string TryGetVarSubCmtInLocalAndGlobal(string source, string varName)
        {
            POU pou = null;
            ProgrammingProject?.TryGetPouByName(source ?? string.Empty, out pou);
            string subCmt = null;
            VarSubCmtManager?.TryGetVarSubCmtInLocalAndGlobal(pou?.PouInterface?.GetVarWorkSheet() as Project.VariableWorkSheet.LocalVarWorkSheet, varName, out subCmt);
            return subCmt ?? string.Empty;
        }

        public bool IsDutExist(BaseType dataType)
        {
            return dataType != null && ProgrammingProject?.IsDutExist(dataType.ToString()) == true;
        }

        /// <summary>Whether the selection holds a top-level row (member rows of a structure are not cut or deleted alone).</summary>
        public bool IsContainTheFirstOrderParentNode()
        {
            return SelectedRows?.Any(x => !x.HasParentNode) == true;
        }

        /// <summary>The selection can be forced while online when every selected row's address can be forced on and off.</summary>
        public void CheckSelectRowCanForce()
        {
            IsSelectRowCanForce = IsOnline && SelectedRows != null && SelectedRows.Count > 0
                && SelectedRows.All(x => !string.IsNullOrEmpty(x.Address) && AddressManager?.CanAddressBeForceOnAndOff(x.Address) == true);
            CanForceStatus = IsSelectRowCanForce;
            RaisePropertyChanged(nameof(IsSelectRowCanForce));
            RaisePropertyChanged(nameof(CanForceStatus));
        }

        /// <summary>Forces the selected bits on or off in the controller, and shows the lock on their rows.</summary>
        private void LockExecute(bool isOn)
        {
            CheckSelectRowCanForce();
            var manager = CommunicationProcessMgr ?? DeviceInfoObject?.MonitorAdaptor?.CommunicationProcessMgr;
            if (!IsSelectRowCanForce || manager == null)
            {
                return;
            }

            var registers = SelectedRows.Select(x =>
            {
                var register = new Communication.CommProcessMgr.RegisterDataInfo { RegisterName = x.Address };
                register.setRegisterValueUInt((ushort)(isOn ? 1 : 0));
                return register;
            }).ToList();
            manager.ExeForceSetResetBit(registers);
            foreach (var item in SelectedRows)
            {
                item.IsLock = true;
                item.ImagePath = lockImage;
            }
        }

        #region ICommandRerouter

        public ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            switch (command)
            {
                case CutCommand _: return new DelegateCommandHandler(CutExecute, () => !IsEditing && IsContainTheFirstOrderParentNode());
                case CopyCommand _: return new DelegateCommandHandler(CopyExecute, () => !IsEditing && SelectedRows?.Count > 0);
                case PasteCommand _: return new DelegateCommandHandler(PasteExecute, () => !IsEditing);
                case DeleteCommand _: return new DelegateCommandHandler(DelExecute, () => !IsEditing && IsContainTheFirstOrderParentNode());
                case SelectAllCommand _: return new DelegateCommandHandler(SelectAllExecute, () => !IsEditing);
                case UndoCommand _: return new DelegateCommandHandler(UndoExecute, CanUndoExecute);
                case RedoCommand _: return new DelegateCommandHandler(RedoExecute, CanRedoExecute);
                default: return null;
            }
        }

        #endregion

        #region IFindReplace

        private sealed class FindResultInfo : IFindResultInfo
        {
            public string TargetPosition { get; set; }
            public string TargetContent { get; set; }
            public object ToolTip => TargetContent;
            public Action OnDoubleClick { get; set; }
        }

        private static readonly string[] searchedColumns = { nameof(MonitorItem.Name), nameof(MonitorItem.Address), nameof(MonitorItem.Comment) };

        private static string GetColumn(MonitorItem item, string column) =>
            column == nameof(MonitorItem.Name) ? item.Name : column == nameof(MonitorItem.Address) ? item.Address : item.Comment;

        /// <summary>Every top-level row whose name, address or comment matches, one result a match.</summary>
        public IEnumerable<IFindResultInfo> FindAll(IFindReplaceInfo info)
        {
            var regex = StringMatch.GetRegEx(info);
            resultDictionary.Clear();
            if (regex == null || MonitorTable == null)
            {
                return new List<IFindResultInfo>();
            }

            foreach (var item in MonitorTable)
            {
                foreach (var column in searchedColumns.Where(c => regex.IsMatch(GetColumn(item, c) ?? string.Empty)))
                {
                    var row = item;
                    var result = new FindResultInfo
                    {
                        TargetPosition = $"{DisplayName}: {MonitorTable.IndexOf(item) + 1}, {column}",
                        TargetContent = GetColumn(item, column),
                        OnDoubleClick = () => { SelectedRow = row; FocusedRow = row; },
                    };
                    resultDictionary[result] = item;
                }
            }

            return resultDictionary.Keys.ToList();
        }

        /// <summary>Selects the next (or previous) row after the selected one that matches; false when none does.</summary>
        public bool FindNext(IFindReplaceInfo info)
        {
            var regex = StringMatch.GetRegEx(info);
            if (regex == null || MonitorTable == null || MonitorTable.Count == 0)
            {
                return false;
            }

            int count = MonitorTable.Count;
            int start = SelectedRow != null ? MonitorTable.IndexOf(SelectedRow) : -1;
            int step = info.SearchDirection == SearchDirection.Up ? -1 : 1;
            for (int n = 1; n <= count; n++)
            {
                var item = MonitorTable[((start + step * n) % count + count) % count];
                if (searchedColumns.Any(c => regex.IsMatch(GetColumn(item, c) ?? string.Empty)))
                {
                    SelectedRow = item;
                    FocusedRow = item;
                    return true;
                }
            }

            return false;
        }

        /// <summary>Replaces the match in the comment of the next matching row (names and addresses come from the project).</summary>
        public bool Replace(IFindReplaceInfo info)
        {
            var regex = StringMatch.GetRegEx(info);
            if (regex == null || !FindNext(info) || !regex.IsMatch(SelectedRow.Comment ?? string.Empty))
            {
                return false;
            }

            SelectedRow.Comment = regex.Replace(SelectedRow.Comment, info.ReplaceEditorValue ?? string.Empty);
            return true;
        }

        public IEnumerable<IFindResultInfo> ReplaceAll(IFindReplaceInfo info)
        {
            var regex = StringMatch.GetRegEx(info);
            var results = new List<IFindResultInfo>();
            if (regex == null || MonitorTable == null)
            {
                return results;
            }

            foreach (var item in MonitorTable.Where(x => regex.IsMatch(x.Comment ?? string.Empty)))
            {
                item.Comment = regex.Replace(item.Comment, info.ReplaceEditorValue ?? string.Empty);
                results.Add(new FindResultInfo { TargetPosition = $"{DisplayName}: {MonitorTable.IndexOf(item) + 1}, {nameof(MonitorItem.Comment)}", TargetContent = item.Comment });
            }

            return results;
        }

        #endregion
    }
}
