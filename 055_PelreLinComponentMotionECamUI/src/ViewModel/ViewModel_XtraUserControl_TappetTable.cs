/*
 * Supports the tappet table. It holds an event carrier the view subscribes to, so view models can
 * ask the view to refresh, and row view models that wrap tappet data for the table and chart
 * series. It also builds a combo list for picking a cam ID. Each tappet point follows its
 * NodeTappetData through PropertyChanged and either re-raises its positions or resets its row in
 * the parent group's series list.
 */
using System;
using System.ComponentModel;
using System.Linq;
using SolsaVel.Common.Utility;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.UI.ViewModel;

namespace PelreLin.Component.Motion.ECam.UI.ViewModel
{
    /// <summary>
    /// The view adds handlers through the internal events, and view models call the combined
    /// delegates through the properties. Each delegate field stays null until a handler is added
    /// and returns to null once all handlers are removed.
    /// </summary>
    public class TappetTableEventHandler
    {
        private Action _RefreshTreeList;
        private Action _RefreshFocusNode;
        private Action<object> _RefreshCurrentNode;
        private Action _ExpendTreeNodes;

        internal event Action RefreshFocusNodeHandler
        {
            add { this._RefreshFocusNode += value; }
            remove { this._RefreshFocusNode -= value; }
        }

        internal event Action RefreshTreeListHandler
        {
            add { this._RefreshTreeList += value; }
            remove { this._RefreshTreeList -= value; }
        }

        internal event Action ExpendTreeNodesHandler
        {
            add { this._ExpendTreeNodes += value; }
            remove { this._ExpendTreeNodes -= value; }
        }

        internal event Action<object> RefreshCurrentNodeHandler
        {
            add { this._RefreshCurrentNode += value; }
            remove { this._RefreshCurrentNode -= value; }
        }

        /// <summary>
        /// Each property returns the delegate as it is when read; because delegates are immutable,
        /// handlers added later are not in a value read earlier.
        /// </summary>
        public Action RefreshFocus => _RefreshFocusNode;

        public Action RefreshTreeList => _RefreshTreeList;

        internal Action ExpendTreeNodes => _ExpendTreeNodes;

        internal Action<object> RefreshCurrentNode => _RefreshCurrentNode;
    }

    /// <summary>
    /// Base for tree rows. Columns are virtual and typed as Object, so each derived row decides
    /// which columns carry a value; GroupID has only a getter. SubItemList holds child rows.
    /// </summary>
    internal abstract class VM_TappetItem : PropertyObservable
    {
        #region Property
        public virtual Guid GId { get; set; }
        public virtual Guid ParentGId { get; set; }
        //DataProperty
        public virtual Object GroupID { get; }
        public virtual Object ID { get; set; }
        public virtual Object MasterPosition { get; set; }
        public virtual Object SlavePosition { get; set; }
        public virtual Object PassInPositiveDirection { get; set; }
        public virtual Object PassInNegativeDirection { get; set; }
        public virtual Object ShownColor { get; set; }
        public virtual Object IsShown { get; set; }
        public BindingList<VM_TappetItem> SubItemList { get; } = new BindingList<VM_TappetItem>();

        #endregion
        public void Dispose()
        {
            // Routes to the derived class's DisposeImp.
            DisposeImp();
        }

        protected abstract void DisposeImp();
    }

    //TapetGroup和TapetPoint的對應videModel
    //負責wraper ECAM內的TappetGroup和TappetPoint轉換成Table的顯示模式
    internal class VM_ChartSeriesTappetPoint : PropertyObservable, IVM_ChartSeriesPoint, IDisposable
    {
        /// <summary>
        /// Wrapped model node; positions are read from and written to it, not stored here.
        /// </summary>
        private NodeTappetData _nodeTpData;
        /// <summary>
        /// Parent group whose SeriesPointList is reset when the node changes.
        /// </summary>
        private VM_ChartTappetGroup _vmTpGroup;

        /// <summary>
        /// Subscribes to the node here, and only Dispose removes that subscription, so Dispose must
        /// be called to detach this row from the node.
        /// </summary>
        internal VM_ChartSeriesTappetPoint(VM_ChartTappetGroup parentVm, NodeTappetData nodeTpData)
        {
            _nodeTpData = nodeTpData;
            ParentGId = parentVm.GId;

            _vmTpGroup = parentVm;
            this._nodeTpData.PropertyChanged += UpdatePoint_OnPropertyChange;
        }

        public Guid ParentGId { get; private set; }

        public NodeTappetData NodeTpData { get => _nodeTpData; }

        public double MasterPosition
        {
            // Uses the node's MasterPositionReally value in both directions; SlavePosition below
            // does the same with SlavePositionReally.
            get { return _nodeTpData.MasterPositionReally; }
            set
            {
                _nodeTpData.MasterPositionReally = value;
                //觸發group更新ChartSeriesPoint
                OnPropertyChanged("MasterPosition");
            }
        }

        public double SlavePosition
        {
            get { return _nodeTpData.SlavePositionReally; }
            set
            {
                _nodeTpData.SlavePositionReally = value;
                //觸發group更新ChartSeriesPoint
                OnPropertyChanged("SlavePosition");
            }
        }

        public void Dispose()
        {
            this._nodeTpData.PropertyChanged -= UpdatePoint_OnPropertyChange;
        }

        //tp node返回時reset chart table讓o
        private void UpdatePoint_OnPropertyChange(object sender, PropertyChangedEventArgs e)
        {
            // A "MoveTo" change re-raises both positions. Any other change resets the row at index
            // ID - 1, so ID must be the node's 1-based position in the group's SeriesPointList: ID
            // 3 resets row 2.
            if (e.PropertyName.Equals("MoveTo"))
            {
                OnPropertyChanged("MasterPosition");
                OnPropertyChanged("SlavePosition");
                return;
            }
            int flag = _nodeTpData.ID - 1;
            _vmTpGroup.SeriesPointList.ResetItem(flag);
        }
    }

    public class VM_GraphicComboPar_CamIdModify : VM_GraphicComboParEx
    {

        protected IECamManager Manager;
        protected IECamData CamData;

        /// <summary>
        /// Lists the unused IDs plus the current one in ascending order. For example, unused {5, 2}
        /// and current 3 become [2, 3, 5], with item Ids 0, 1, 2 and each Index and Name set to the
        /// ID text.
        /// </summary>
        public VM_GraphicComboPar_CamIdModify(IECamManager manager, IECamData camData)
        {
            Manager = manager;
            CamData = camData;
            int curId = camData.Id.Value;

            var arr = Manager.GetECamUnUsedIDList().ToList();
            arr.Add(curId);
            arr.Sort();

            ushort i = 0;
            foreach (int item in arr)
            {
                VM_GraphicComboParItem c = new VM_GraphicComboParItem()
                {
                    Id = i++,
                    Index = item.ToString(),
                    Name = item.ToString()
                };
                ComboParList.Add(c);
            }
            // Selects the item whose text equals the current ID. If the current ID was also in the
            // unused list, it appears twice and FirstOrDefault picks the first.
            CurrentValue = ComboParList.FirstOrDefault(x => x.Index.Equals(curId.ToString()));
        }

    }
}
