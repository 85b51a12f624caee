/*
 * View model for the tappet table. It mirrors the controller's tappet groups as
 * VM_TableTappetGroup items in a BindingList. Edit methods forward to the controller, then ask the
 * view to refresh its focus through TappetTableEventHandler.RefreshFocus. Focus is the
 * controller's shared TpFocusNode. Changes to the source group list insert, remove or rebuild the
 * mirrored items, then raise RefreshTreeList once per change.
 */
namespace PelreLin.Component.Motion.ECam.UI.ViewModel
{
    using PelreLin.Component.Common.UI;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using PelreLin.Component.Motion.ECam.Model;
    using System.Collections.Specialized;
    public class ViewModel_XtraUserControl_TappetTableEx : ViewModelBase
    {
        private ViewModel_ECamController _Controller = null;

        /// <summary>
        /// One VM_TableTappetGroup per source group, in source order; members that search or
        /// dispose the list treat each entry as a group.
        /// </summary>
        private BindingList<VM_TappetItem> _TappetItemList = new BindingList<VM_TappetItem>();

        /// <summary>
        /// A new Guid for each instance, passed to every VM_TableTappetGroup created here.
        /// </summary>
        private System.Guid ParentGid = System.Guid.NewGuid();
        private TappetTableEventHandler tpTableHandler = new TappetTableEventHandler();
        
        #region constructors
        /// <summary>
        /// The list is built at once and dereferences the controller, so a null controller fails
        /// here.
        /// </summary>
        public ViewModel_XtraUserControl_TappetTableEx(ViewModel_ECamController controller)
        {
            this._Controller = controller;
            this.InitialTappetVmList();
        }
        #endregion

        public TappetTableEventHandler TappetTableHandler { get { return this.tpTableHandler; } }

        #region public Properties
        internal ViewModel_ECamController ViewController
        {
            get { return this._Controller; }
        }

        internal BindingList<VM_TappetItem> TappetItemList { get { return this._TappetItemList; } }

        /// <summary>
        /// 是否支援多個凸輪群組輸入
        /// </summary>
        internal bool IsAllowMultiTappetGroup
        {
            // True only when the properties are ECamProperties with MaxTpGroup above 1; for
            // example MaxTpGroup 1 gives false, and RemoveTappetGroup then does nothing.
            get 
            {
                var prop = this._Controller.ECamData.SuperManager.Properties as ECamProperties;
                if(prop != null && prop.TappetGroupProperties.MaxTpGroup > 1)
                {
                    return true;
                }

                return false;
            }
        }

        internal object FocusNode
        {
            // Only tappet data or a tappet group is exposed; any other object held as the
            // controller's focus reads as null here.
            get
            {
                if (this._Controller.TpFocusNode is NodeTappetData tp)
                {
                    return tp;

                }
                else if (this._Controller.TpFocusNode is NodeTappetDataGroup tpg)
                {
                    return tpg;
                }
                else
                {
                    return null;
                }
            
            }
            set 
            {
                // Unlike the chart view model, this setter always notifies, including when focus
                // is cleared.
                this._Controller.TpFocusNode = value;
                this.OnPropertyChanged(nameof(this.FocusNode));
            }

        }

        #endregion

        #region public Methods
        internal IEnumerable<string> GetPassInPositiveDirectionNamesWithCurture()
        {

            // Returns null when the properties do not implement ITappetProperties.
            if (!(this._Controller.ECamData.SuperManager.Properties is ITappetProperties prop)) { return null; }

            return prop.TappetCollection.GetPassInPositiveDirectionNamesWithCurture();
        }

        internal IEnumerable<string> GetPassInNegativeDirectionNamesWithCurture()
        {
            if (!(this._Controller.ECamData.SuperManager.Properties is ITappetProperties prop)) { return null; }

            return prop.TappetCollection.GetPassInNegativeDirectionNamesWithCurture();
        }

        /// <summary>
        /// The controller adds a point to the given group, then the view is asked to refresh focus;
        /// a null controller returns null with no refresh.
        /// </summary>
        internal NodeTappetData AddNodeTappetDataOnGroup(NodeTappetDataGroup group)
        {
            if (this._Controller == null)
            {
                return null;
            }

            var Point = this._Controller.InsertNodeTappetDataOnGroup(group);
            var handler = this.TappetTableHandler;
            // The null-conditionals cover both the handler and RefreshFocus, so a missing
            // subscriber is skipped.
            handler?.RefreshFocus?.Invoke();
            return Point;
        }

        internal NodeTappetData InsertNodeTappetDataAfter(NodeTappetData node)
        {
            if (this._Controller == null)
            {
                return null;
            }

            // Inserts through the controller's InsertNodeTappetDataAfterEx, then refreshes focus
            // like the other table edits.
            var point = this._Controller.InsertNodeTappetDataAfterEx(node);
            this.TappetTableHandler?.RefreshFocus?.Invoke();
            return point;
        }

        /// <summary>
        /// Passes true to the controller, where the chart view model passes false for the same
        /// removal. A null node returns early.
        /// </summary>
        internal void RemoveNodeTappetData(NodeTappetData node)
        {
            if (this._Controller == null || node == null)
            {
                return;
            }

            this._Controller.RemoveNodeTappetData(node, true);
            this.TappetTableHandler?.RefreshFocus?.Invoke();   
        }

        internal void InsertTappetGroup(NodeTappetDataGroup group)
        {
            if (this._Controller == null)
            {
                return;
            }

           this._Controller.InsertTappetGroup(group);

            this.TappetTableHandler?.RefreshFocus?.Invoke();


        }

        /// <summary>
        /// Blocked unless multiple groups are allowed, so under a single-group setting no group is
        /// removed and no refresh happens.
        /// </summary>
        internal void RemoveTappetGroup(NodeTappetDataGroup group)
        {
            if (this._Controller == null || group == null || !this.IsAllowMultiTappetGroup)
            {
                return;
            }



            this._Controller.RemoveTappetGroup(group);

            this.TappetTableHandler?.RefreshFocus?.Invoke();


        }

        /// <summary>
        /// Linear search through each group's sub-items for the entry wrapping nodeTpData, compared
        /// with Equals; returns the first match or null.
        /// </summary>
        internal VM_TableTappetData FindVmTappetData(NodeTappetData nodeTpData)
        {
            foreach(var item in this._TappetItemList)
            {
                if(item is VM_TableTappetGroup vm_Group)
                {
                    var result = vm_Group.SubItemList.FirstOrDefault(x => (x as VM_TableTappetData).NodeTpData.Equals(nodeTpData));
                    if(result != null)
                    {
                        return result as VM_TableTappetData;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first group entry whose Group equals nodeTpGroup, or null when none matches.
        /// </summary>
        internal VM_TableTappetGroup FindVmTappetGroup(NodeTappetDataGroup nodeTpGroup)
        {
            return (VM_TableTappetGroup)this._TappetItemList.FirstOrDefault(g => (g as VM_TableTappetGroup).Group.Equals(nodeTpGroup));
        }

        /// <summary>
        /// Deletes whatever the shared tappet focus holds: a data point through
        /// RemoveNodeTappetData, a group through RemoveTappetGroup, with those methods' guards.
        /// </summary>
        internal void DeleteTappetPointOrGroup()
        {
            if(this._Controller?.TpFocusNode is NodeTappetData tpData)
            {
                this.RemoveNodeTappetData(tpData);
            }
            else if(this._Controller?.TpFocusNode is NodeTappetDataGroup tpGroup)
            {
                this.RemoveTappetGroup(tpGroup);
            }
        }
        #endregion

        /// <summary>
        /// Stops following the source list before disposing each mirrored group.
        /// </summary>
        protected override void DisposeEvent()
        {
            this._Controller.ECamData.TappetGroupManager.NodeTappetDataGroupList.CollectionChanged -= this.TappetGroupItemChanged;
            
            foreach(var item in this._TappetItemList)
            {
                (item as VM_TableTappetGroup).Dispose();
            }
        }

        protected override void MultiLanguageImplement()
        {

        }

        #region private Methods
        /// <summary>
        /// Builds one entry per existing group in source order, then subscribes so that later
        /// change indexes match this list.
        /// </summary>
        private void InitialTappetVmList()
        {
            var tpGroupMgr = this._Controller.ECamData.TappetGroupManager;
            foreach (var group in tpGroupMgr.NodeTappetDataGroupList)
            {
                VM_TableTappetGroup vm_group = new VM_TableTappetGroup(this.tpTableHandler, this.ParentGid, group);
                this._TappetItemList.Add(vm_group);
            }

            //conenct ObserableCollection CollectionChanged Event
            tpGroupMgr.NodeTappetDataGroupList.CollectionChanged += this.TappetGroupItemChanged;
        }

        #endregion

        /// <summary>
        /// 資料異動時，調整TappetLsit
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TappetGroupItemChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Unlike the chart mirror, this handler does not suspend list events, so the
            // BindingList raises one event per insert or removal. RefreshTreeList then runs once
            // at the end of each change.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        // Inserts at the source's start index, advancing once per group. Example:
                        // groups added at index 2 land at 2, 3 and so on.
                        int index = e.NewStartingIndex;
                        foreach (var item in e.NewItems)
                        {                            
                            if (item is NodeTappetDataGroup)
                            {
                                NodeTappetDataGroup tpGroup = item as NodeTappetDataGroup;

                                VM_TableTappetGroup vm_tpGroup = new VM_TableTappetGroup(tpTableHandler, this.ParentGid, tpGroup);

                                this._TappetItemList.Insert(index++, vm_tpGroup);

                            }
                        }
                        this.tpTableHandler.RefreshTreeList?.Invoke();
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    {
                        // Entries are found by Group equality, not by position. Each removed
                        // group's table data sub-items are disposed before the entry leaves the
                        // list.
                        if (this._TappetItemList.Count == 0)
                            return;

                        foreach (var item in e.OldItems)
                        {
                            if (item is NodeTappetDataGroup)
                            {
                                VM_TappetItem vm_group = this._TappetItemList.FirstOrDefault(g => (g as VM_TableTappetGroup).Group.Equals(item));
                                if(vm_group != null)
                                {
                                    foreach(var point in vm_group.SubItemList)
                                    {
                                        VM_TableTappetData tpData = point as VM_TableTappetData;
                                        tpData?.Dispose();
                                    }
                                }

                                this._TappetItemList.Remove(vm_group);

                            }
                        }
                        this.tpTableHandler.RefreshTreeList?.Invoke();
                    }
                    break;

                // Disposes every entry, clears the list and rebuilds it from the controller's
                // current groups in order.
                case NotifyCollectionChangedAction.Reset:
                    {
                        foreach (var item in this._TappetItemList)
                        {
                            VM_TableTappetGroup vm_group = item as VM_TableTappetGroup;
                            vm_group?.Dispose();

                        }

                        this._TappetItemList.Clear();

                        //Re-Add
                        foreach(var group in this._Controller.ECamData.TappetGroupManager.NodeTappetDataGroupList)
                        {
                            VM_TableTappetGroup vm_group = new VM_TableTappetGroup(tpTableHandler, this.ParentGid, group);
                            this._TappetItemList.Add(vm_group);
                        }

                        this.tpTableHandler.RefreshTreeList?.Invoke();

                    }
                    break;

                default:
                    break;
            }
        }



    }
}
