/*
 * Links one DNP3 data exchange table of a module to a bindable list of row view models. The
 * constructor finds the module through the node operator, then looks the table up by id in the
 * module's data exchange list. When the result is not a DNP3 table, IsTableProtocolMatches is
 * false, an empty model list is used and no handlers are attached. Otherwise the table's Rows list
 * is watched through ListChanged and FireBeforeRemove, so ViewModelList follows its adds, resets
 * and removals. The public edit methods act on the table alone, and view models change only
 * through those handlers. Dispose detaches the handlers and disposes each view model.
 */
using SolsaVel.Define.Enum;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils.Extensions;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Language;
using Message = SolsaVel.Language.Message;
using SolsaVel.Network;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Common.Interface.DescriptionFile;

namespace Obledex.Diagram.AH.DeviceView.EditAreaPage.HWCONFIG.DataExchange.Dnp3
{
    internal class UserControl_Dnp3DataExchangePage_VC : PropertyObservable, IDisposable
    {
        #region Data
        private readonly NodeInfoShell _nodeInfoShell;
        private readonly BuildingBlock _focus;
        private readonly ModuleBase _moduleBase;
        private readonly NodeOperator _nodeOperator;
        /// <summary>
        /// Null when the id does not resolve to a DNP3 table. The members that edit rows expect
        /// IsTableProtocolMatches to be true.
        /// </summary>
        private readonly IDnp3DataExchangeTable _table;
        /// <summary>
        /// Either the table's own Rows list or an empty list. Swap, GetIdPrevious and GetIdNext
        /// therefore always have a list to read.
        /// </summary>
        private readonly BindingListEx<IDnp3DataExchangeInfo> _modelList;
        #endregion

        public UserControl_Dnp3DataExchangePage_VC(NodeInfoShell nodeInfoShell, BuildingBlock focus, int dataExchangeId)
        {
            this._nodeInfoShell = nodeInfoShell;
            this._focus = focus;
            this._nodeOperator = Shared.Operator.GetNodeOperator(nodeInfoShell);
            this._moduleBase = this._nodeOperator.GetModuleBase(this._focus.RackId, this._focus.ModuleId);
            this.ViewModelList = new BindingList<UserControl_Dnp3DataExchangePage_VM>();
            // An unknown id gives null, which fails the type test below in the same way as a table
            // of another protocol.
            IDataExchangeTable item = this._moduleBase.FieldBus.HardwareConfiguration.OtherDataExchangeBehavior.DataExchangeList.FirstOrDefault((IDataExchangeTable x) => x.Id == dataExchangeId);
            if (!(item is IDnp3DataExchangeTable ddfDataExchangeTable))
            {
                this.IsTableProtocolMatches = false;
                this._modelList = new BindingListEx<IDnp3DataExchangeInfo>();
            }
            else
            {
                this.IsTableProtocolMatches = true;
                this._table = ddfDataExchangeTable;
                this._modelList = this._table.Rows;
                // ItemAdded and Reset events keep ViewModelList in step. Any other change only
                // raises a property refresh.
                this._modelList.ListChanged += this.ModelList_ListChanged;
                // Delegate.Combine appends this handler to any existing FireBeforeRemove
                // subscribers instead of replacing them. The handler receives the row so the view
                // model with the same Id can be dropped.
                this._modelList.FireBeforeRemove = (Action<IDnp3DataExchangeInfo>)Delegate.Combine(this._modelList.FireBeforeRemove, new Action<IDnp3DataExchangeInfo>(this.ModelList_BeforeRemove));
                // Rows that already exist raise no ItemAdded, so the view models are built here
                // once.
                this.InitializeViewModel();
            }
        }

        #region Property
        /// <summary>
        /// 資料交換清單.
        /// </summary>
        public BindingList<UserControl_Dnp3DataExchangePage_VM> ViewModelList { get; }

        /// <summary>
        /// 資料交換表格類型比對是否符合.
        /// </summary>
        public bool IsTableProtocolMatches { get; }
        #endregion
        public IEnumerable<IDeviceRangeInformation> GetUsedDeviceRange()
        {
            return _table.GetDeviceRangeInformation();
        }

        public void Dispose()
        {
            if (this._modelList != null)
            {
                this._modelList.ListChanged -= this.ModelList_ListChanged;
                // Delegate.Remove with a newly created delegate still detaches the one added in
                // the constructor, because delegates to the same method and target compare equal.
                _modelList.FireBeforeRemove = (Action<IDnp3DataExchangeInfo>)Delegate.Remove(_modelList.FireBeforeRemove, new Action<IDnp3DataExchangeInfo>(ModelList_BeforeRemove));
            }
            // Each view model is disposed here; rows removed earlier through
            // ModelList_BeforeRemove are only taken out of the list.
            this.ViewModelList?.ForEach(x => x.Dispose());
        }

        #region PublicMethod
        /// <summary>
        /// 在資料交換表格內新增一筆資料交換.
        /// </summary>
        /// <returns>回傳新增這筆資料交換的Id.</returns>
        public int? AddModel()
        {
            // Nothing here adds a view model. One appears only when the table's Rows raises
            // ItemAdded for the new row.
            var ddfDataExchangeInfo = this._table.AddNewRow(false);
            if (ddfDataExchangeInfo == null)
            {
                // A null row is logged at Info level as a full table and reported to the caller as
                // null, not thrown.
                Log.Write(Level.Info, Message.DataExchangeFull);
                return null;
            }

            return ddfDataExchangeInfo.Id;
        }

        /// <summary>
        /// 複製一筆資料交換.
        /// </summary>
        /// <param name="oldId">被複製資料交換Id.</param>
        /// <returns>回傳新增這筆資料交換Id.</returns>
        public int? CopyModel(int oldId)
        {
            // A failed duplicate also returns null, but without a log entry.
            var ddfDataExchangeInfo = this._table.DuplicateRow(oldId, false);
            if (ddfDataExchangeInfo == null)
            {
                return null;
            }

            return ddfDataExchangeInfo.Id;
        }

        /// <summary>
        /// 刪除指定Id的DataExchangeInfo.
        /// </summary>
        /// <param name="id">被刪除的Id.</param>
        /// <returns>True則代表資料被刪除,False則代表要刪除的ID不存在清單中.</returns>
        public bool Remove(int id)
        {
            return this._table.RemoveRow(id);
        }

        /// <summary>
        /// 清除全部資料交換.
        /// </summary>
        public void ClearAll()
        {
            // If Rows raises Reset, ModelList_ListChanged rebuilds ViewModelList from the rows
            // that remain.
            this._table.ClearAll();
        }

        /// <summary>
        /// 資料上移
        /// </summary>
        /// <param name="id">要上移項目</param>
        /// <returns>成功或失敗</returns>
        public bool MovePrevious(int id)
        {
            // 找上面的項目
            var previousId = GetIdPrevious(id);

            // For the first row or an unknown id GetIdPrevious returns -1, which Swap rejects, so
            // the move reports false and nothing changes.
            return this.Swap(id, previousId);
        }

        /// <summary>
        /// 資料下移
        /// </summary>
        /// <param name="id">要下移項目</param>
        /// <returns>成功或失敗</returns>
        public bool MoveNext(int id)
        {
            // 找下面的項目
            var nextId = GetIdNext(id);

            // For the last row GetIdNext returns -1, and Swap returns false without changes.
            return Swap(id, nextId);
        }

        /// <summary>
        /// 取得資料交換區預設值.
        /// </summary>
        /// <returns></returns>
        public DataExchangeMode? GetDataExchangeModeDefault()
        {
            if (_table == null) return default(DataExchangeMode?);

            return _table.DataExchangeMode;
        }

        /// <summary>
        /// 設定資料交換區值.
        /// </summary>
        /// <param name="mode"></param>
        public void SetDataExchangeMode(DataExchangeMode mode)
        {
            if (this._table == null) return;

            this._table.DataExchangeMode = mode;
        }

        public OpenEditFormArgs GetOpenEditFormArgs(UserControl_Dnp3DataExchangePage_VM rowVm, UiState uiState)
        {
            // rowVm.Data is the same row object held in the table's Rows list.
            return new OpenEditFormArgs(_nodeInfoShell, this._moduleBase, _table, rowVm.Data, uiState);
        }
        #endregion
        #region PrivateMethod
        /// <summary>
        /// 交換資料使用.
        /// </summary>
        /// <param name="idSource">來源item id.</param>
        /// <param name="idTarget">目的item id.</param>
        /// <returns>true代表交換成功,false代表交換失敗.</returns>
        private bool Swap(int idSource, int idTarget)
        {
            // Rows are found by Id and then swapped by list position. For Ids [4,7,9],
            // MovePrevious(9) finds 7 and swaps indexes 2 and 1, giving [4,9,7].
            if (!this._modelList.Any())
            {
                return false;
            }

            // -1 is the "no neighbour" value from GetIdPrevious and GetIdNext, so any negative id
            // ends the swap here.
            if (idSource < 0 || idTarget < 0)
            {
                return false;
            }

            // 找來源的資料
            var itemSource = this._modelList.FirstOrDefault(x => x.Id == idSource);
            if (itemSource == null)
            {
                return false;
            }

            // 找目的的資料
            var itemTarget = this._modelList.FirstOrDefault(x => x.Id == idTarget);
            if (itemTarget == null)
            {
                return false;
            }

            // 取得資料位置
            var indexSrc = this._modelList.IndexOf(itemSource);
            var indexTarget = this._modelList.IndexOf(itemTarget);

            this._modelList.Swap(indexSrc, indexTarget);

            return true;
        }

        /// <summary>
        /// 取得item在清單中前一個item的Id.
        /// </summary>
        /// <param name="id">item Id.</param>
        /// <returns>item Id.</returns>
        private int GetIdPrevious(int id)
        {
            // Ids are de-duplicated first, so a repeated Id counts once. For [4,7,9],
            // GetIdPrevious(7) returns 4; for 4 or an unknown id (IndexOf gives -1) the index is
            // at most 0, so -1 is returned.
            var ids = this._modelList.Select(x => x.Id).Distinct().ToList();
            var index = ids.IndexOf(id);
            if (index <= 0)
            {
                return -1;
            }

            return ids[index - 1];
        }

        /// <summary>
        /// 取得item在清單中下一個item的Id.
        /// </summary>
        /// <param name="id">item Id.</param>
        /// <returns>item Id.</returns>
        private int GetIdNext(int id)
        {
            var ids = this._modelList.Select(x => x.Id).Distinct().ToList();
            var index = ids.IndexOf(id);
            // For [4,7,9], GetIdNext(9) has index 2 >= 2 and returns -1. An unknown id has index
            // -1 and yields the first Id, but Swap then finds no source row and returns false.
            if (index >= (ids.Count - 1))
            {
                return -1;
            }

            return ids[index + 1];
        }

        /// <summary>
        /// list移除event.
        /// </summary>
        /// <param name="ddfDataExchangeInfo">被移除資料交換物件.</param>
        private void ModelList_BeforeRemove(IDnp3DataExchangeInfo ddfDataExchangeInfo)
        {
            // Matches are copied into a list first, because removing from ViewModelList while the
            // Where query enumerates it would break the enumeration.
            var vmList = this.ViewModelList.Where(x => x.Id == ddfDataExchangeInfo.Id).ToList();
            foreach (var vm in vmList)
            {
                this.ViewModelList.Remove(vm);
            }
        }

        /// <summary>
        /// list, 資料更新.
        /// </summary>
        /// <param name="sender">sender是DdfDataExchangeInfo型別, 是資料交換表單列.</param>
        /// <param name="e"></param>
        private void ModelList_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemAdded)
            {
                // AddViewModel always appends, whatever NewIndex is. The row's shown Number comes
                // from its table index, not from its position in ViewModelList.
                var item = (sender as BindingList<IDnp3DataExchangeInfo>)[e.NewIndex];
                this.AddViewModel(item);
            }
            else if (e.ListChangedType == ListChangedType.Reset)
            {
                // InitializeViewModel clears the list first, so a reset never leaves duplicate
                // view models.
                this.InitializeViewModel();
            }

            // A null property name tells bindings that every property may have changed.
            this.OnPropertyChanged(null);
        }
        private void AddViewModel(IDnp3DataExchangeInfo dataExchangeInfo)
        {
            // Passing GetIndexInTable rather than a fixed number lets each view model compute
            // Number from the row's current table position after swaps and removals.
            var vm = new UserControl_Dnp3DataExchangePage_VM(dataExchangeInfo,
                                                               this._moduleBase,
                                                               GetIndexInTable,
                                                               _table);
            this.ViewModelList.Add(vm);
        }

        /// <summary>
        /// IndexOf returns -1 for a row no longer in the table, which makes Number show 0.
        /// </summary>
        private int GetIndexInTable(IDnp3DataExchangeInfo info) => this._table.Rows.IndexOf(info);

        private void InitializeViewModel()
        {
            this.ViewModelList.Clear();
            foreach (var info in this._modelList)
            {
                this.AddViewModel(info);
            }
        }
        #endregion

    }
}
