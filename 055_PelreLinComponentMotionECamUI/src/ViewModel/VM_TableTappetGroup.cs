using PelreLin.Component.Motion.ECam.Model;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace PelreLin.Component.Motion.ECam.UI.ViewModel
{
    /// <summary>
    /// 挺桿表格的群組列: 包住一個 NodeTappetDataGroup, 其挺桿點為子列 (SubItemList)
    /// </summary>
    internal class VM_TableTappetGroup : VM_TappetItem
    {
        private NodeTappetDataGroup _Group;
        private TappetTableEventHandler _TableHandler;

        internal VM_TableTappetGroup(TappetTableEventHandler tableHandler, Guid parentGid, NodeTappetDataGroup group)
        {
            GId = Guid.NewGuid();
            ParentGId = parentGid;
            _Group = group;
            _TableHandler = tableHandler;
            foreach (NodeTappetData item in _Group.NodeTappetDataList)
            {
                SubItemList.Add(new VM_TableTappetData(this, item));
            }
            _Group.PropertyChanged += Update_OnPropertyChange;
            _Group.NodeTappetDataList.CollectionChanged += TappetDataItemChanged;
        }

        public NodeTappetDataGroup Group { get => _Group; }

        public override object GroupID { get => _Group.GroupID; }

        public override object IsShown
        {
            get => _Group.IsShown;
            set => _Group.IsShown = Convert.ToBoolean(value);
        }

        public override object ShownColor
        {
            get => _Group.ShownColor;
            set => _Group.ShownColor = (Color)value;
        }

        protected override void DisposeImp()
        {
            _Group.NodeTappetDataList.CollectionChanged -= TappetDataItemChanged;
            _Group.PropertyChanged -= Update_OnPropertyChange;
            foreach (VM_TappetItem item in SubItemList)
            {
                item.Dispose();
            }
            SubItemList.Clear();
        }

        private void Update_OnPropertyChange(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(e.PropertyName);
            _TableHandler.RefreshCurrentNode?.Invoke(this);
        }

        /// <summary>
        /// 群組中有挺桿被插入或移除時, 子列跟著插入或移除, 再重繪表格
        /// </summary>
        private void TappetDataItemChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                int index = e.NewStartingIndex;
                foreach (var item in e.NewItems.OfType<NodeTappetData>())
                {
                    SubItemList.Insert(index++, new VM_TableTappetData(this, item));
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var item in e.OldItems)
                {
                    var row = SubItemList.OfType<VM_TableTappetData>().FirstOrDefault(x => x.NodeTpData.Equals(item));
                    if (row != null)
                    {
                        row.Dispose();
                        SubItemList.Remove(row);
                    }
                }
            }
            _TableHandler.RefreshTreeList?.Invoke();
        }
    }

    /// <summary>
    /// 挺桿表格的挺桿點列: 包住一個 NodeTappetData
    /// </summary>
    internal class VM_TableTappetData : VM_TappetItem
    {
        private NodeTappetData _NodeTpData;

        internal VM_TableTappetData(VM_TableTappetGroup superGroup, NodeTappetData nodeTpData)
        {
            GId = Guid.NewGuid();
            ParentGId = superGroup.GId;
            SuperGroup = superGroup;
            _NodeTpData = nodeTpData;
            _NodeTpData.PropertyChanged += Update_OnPropertyChange;
        }

        public VM_TableTappetGroup SuperGroup { get; }

        public NodeTappetData NodeTpData { get => _NodeTpData; }

        public override object ID
        {
            get => _NodeTpData.ID;
            set => _NodeTpData.ID = Convert.ToInt32(value);
        }

        public override object MasterPosition
        {
            get => _NodeTpData.MasterPosition;
            set => _NodeTpData.MasterPosition = value;
        }

        public override object SlavePosition
        {
            get => _NodeTpData.SlavePosition;
            set => _NodeTpData.SlavePosition = value;
        }

        public override object PassInPositiveDirection
        {
            get => _NodeTpData.PassInPositiveDirection;
            set => _NodeTpData.PassInPositiveDirection = value?.ToString();
        }

        public override object PassInNegativeDirection
        {
            get => _NodeTpData.PassInNegativeDirection;
            set => _NodeTpData.PassInNegativeDirection = value?.ToString();
        }

        protected override void DisposeImp()
        {
            _NodeTpData.PropertyChanged -= Update_OnPropertyChange;
        }

        private void Update_OnPropertyChange(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(e.PropertyName);
        }
    }
}
