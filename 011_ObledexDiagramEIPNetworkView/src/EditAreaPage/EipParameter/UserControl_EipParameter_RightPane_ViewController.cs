/*
 * Builds the right-pane controller for one EtherNet/IP parameter group of the module behind a
 * selected diagram block. A factory picks a port-status or key/value controller. Upload reads the
 * group from the device on a worker thread and rebuilds a BindingList of row view models from it,
 * and download writes the held group back. Key/value controllers link each dropdown row to its
 * sibling rows, so the dropdown's value decides whether the siblings are editable, both when the
 * list is built and on later changes. _group stays null until an upload succeeds.
 */
using SolsaVel.Common.Interface;
using SolsaVel.Common.Utility;
using SolsaVel.Communication.Eip;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Network.EtherNetIP.Node;
using SolsaVel.Network.EtherNetIP.Structure;
using SolsaVel.ProjectFile.V0008;
using DevExpress.Diagram.Core;
using DevExpress.Utils;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Action = System.Action;

namespace Obledex.Diagram.EIP.NetworkView.EditAreaPage.EipParameter
{
    internal abstract class UserControl_EipParameter_RightPane_ViewController : CommonEditAreaTreeList_ViewController
    {
        private readonly BuildingBlock _focusElement;
        private readonly SolsaVel.Network.DeviceBase.ModuleBase _moduleBase;
        private readonly EipParameterGroupType _groupType;

        private readonly NodeInfo_EIP_Base _nodeInfoEip;
        /// <summary>
        /// Assigned only by a successful upload; while it is null, both rebuild methods return
        /// false without touching the list.
        /// </summary>
        private IEipParameterGroup _group;

        protected UserControl_EipParameter_RightPane_ViewController(NodeInfo_EIP_Base nodeInfoEip, BuildingBlock focusElement, EipParameterGroupType groupType)
        {
            _nodeInfoEip = nodeInfoEip;
            _focusElement = focusElement;
            
            // 模組資訊
            _moduleBase = _nodeInfoEip.GetModuleBaseByBuildingBlock(focusElement);

            _groupType = groupType;
        }

        /// <summary>
        /// Upload is offered for every group type except DeviceStaticData, but download only for
        /// Dlr and IpSetting.
        /// </summary>
        public override bool CanUploadFromDevice => _groupType != EipParameterGroupType.DeviceStaticData;

        public override bool CanDownloadToDevice => _groupType == EipParameterGroupType.Dlr ||
                                                    _groupType == EipParameterGroupType.IpSetting;

        #region Controller factory

        public static UserControl_EipParameter_RightPane_ViewController CreateController(NodeInfo_EIP_Base nodeInfoEip, BuildingBlock focusElement, EipParameterGroupType groupType)
        {
            // Only PortStatus gets the port-status controller; every other type, including Dlr and
            // IpSetting, is shown as key/value rows.
            switch (groupType)
            {
                case EipParameterGroupType.PortStatus:
                    return new ViewControllerPortStatus(nodeInfoEip, focusElement, groupType);

                default:
                    return new ViewControllerKeyValue(nodeInfoEip, focusElement, groupType);
            }
        }

        #endregion Controller factory

        #region Implement interface

        /// <summary>
        /// Reads on a thread-pool thread, then InitializeViewModel rebuilds the bound list back on
        /// the caller's context. On failure _group and the current rows stay as they were.
        /// </summary>
        public override async Task<MyResult> UploadFromDeviceAsync()
        {
            // 取得Member變數
            MyResult<IEipParameterGroup> result = await Task.Run(() => new Eip().UploadEtherNetIpParameter(_groupType, _moduleBase.FieldBus.EtherNetIp));
            if (!result.Result)
            {
                return MyResult.Failure(result.ErrorMessage);
            }

            // The whole group is replaced rather than merged, and the rebuild then clears and
            // refills the rows from it.
            _group = result.ReturnValue;
            InitializeViewModel();

            return MyResult.OK();
        }

        public override Task<MyResult> DownloadToDeviceAsync()
        {
            return Task.Run(() =>
            {
                var eip = new Eip();

                if (!eip.DownloadEtherNetIpParameter(_group, _moduleBase.FieldBus.EtherNetIp))
                {
                    // Only the message text of the first entry in this Eip instance's error list
                    // is reported.
                    return MyResult.Failure(eip.LastErrorMessage.FirstOrDefault().Item2);
                }

                return MyResult.OK();
            });
        }

        public override void GetCellColor(object viewModel, string columnFieldName, out CellForeColor? foreColor, out CellBackColor? backColor)
        {
            // Rows that are not view models of this family get no colours, and the next two
            // methods treat them as neither selectable nor editable.
            var vm = viewModel as UserControl_EipParameter_RightPane_ViewModel;
            if (vm == null)
            {
                foreColor = null;
                backColor = null;
                return;
            }

            var result = vm.GetCellColor(columnFieldName);
            foreColor = result.Item1;
            backColor = result.Item2;
        }

        public override bool IsCellContentSelectable(object viewModel, string columnFieldName)
        {
            var vm = viewModel as UserControl_EipParameter_RightPane_ViewModel;
            if (vm == null)
            {
                return false;
            }

            return vm.IsCellContentSelectable(columnFieldName);
        }

        public override bool IsCellEditable(object viewModel, string columnFieldName)
        {
            var vm = viewModel as UserControl_EipParameter_RightPane_ViewModel;
            if (vm == null)
            {
                return false;
            }

            return vm.IsCellEditable(columnFieldName);
        }

        #endregion Implement interface

        /// <summary>
        /// Types the bound list to one view-model subclass and hands it to the tree list as the
        /// untyped ViewModelList.
        /// </summary>
        internal abstract class GenericViewController<T> : UserControl_EipParameter_RightPane_ViewController where T : UserControl_EipParameter_RightPane_ViewModel
        {
            protected BindingList<T> _viewModelList { get; set; }
            public override object ViewModelList => _viewModelList;

            public GenericViewController(NodeInfo_EIP_Base nodeInfoEip, BuildingBlock focusElement, EipParameterGroupType groupType) :
                base(nodeInfoEip, focusElement, groupType) 
            {
                _viewModelList = new BindingList<T>();
            }
        }

        /// <summary>
        /// 處理 單層式的連接埠狀態屬性
        /// </summary>
        internal sealed class ViewControllerPortStatus : GenericViewController<UserControl_EipParameter_RightPane_ViewModel_PortStatus>
        {
            public ViewControllerPortStatus(NodeInfo_EIP_Base nodeInfoEip, BuildingBlock focusElement, EipParameterGroupType groupType) : 
                base(nodeInfoEip, focusElement, groupType) 
            {
            }

            /// <summary>
            /// Port-status rows get no PropertyChanged handlers here, so there is nothing to
            /// unhook.
            /// </summary>
            public override void Dispose()
            {
                // 這個 class 可以沒釋放。
            }

            protected override bool InitializeViewModel()
            {
                if (_group == null)
                {
                    return false;
                }

                try
                {
                    // Change notifications are off while the list is cleared and refilled, so the
                    // grid is not told about each row; finally turns them back on and refreshes
                    // once, even if an exception escapes.
                    _viewModelList.RaiseListChangedEvents = false;
                    _viewModelList.Clear();

                    // For any other group type the list is left empty and the method still returns
                    // true.
                    if (_group.GroupType == EipParameterGroupType.PortStatus)
                    {
                        foreach (var child in _group.Items)
                        {
                            var o = new UserControl_EipParameter_RightPane_ViewModel_PortStatus(child as IEipParameterItem_PortStatus);
                            _viewModelList.Add(o);
                        }
                       
                        return true;
                    }
                }
                finally
                {
                    _viewModelList.RaiseListChangedEvents = true;
                    RefreshDataSource?.Invoke();
                }

                return true;
            }
        }


        /// <summary>
        /// 處理可能大量出現的 Key/value 對照的資訊
        /// </summary>
        internal sealed class ViewControllerKeyValue : GenericViewController<UserControl_EipParameter_RightPane_ViewModel_KeyValue>
        {
            public ViewControllerKeyValue(NodeInfo_EIP_Base nodeInfoEip, BuildingBlock focusElement, EipParameterGroupType groupType) :
                base(nodeInfoEip, focusElement, groupType) 
            {
            }

            public override void Dispose()
            {
                // Each row is unhooked from this controller, and its own Dispose detaches it from
                // its item.
                _viewModelList.ForEach(x => { x.PropertyChanged -= ViewModel_PropertyChanged; x.Dispose(); });
            }

            /// <summary>
            /// Flattens a two-level tree into one list. Each group item becomes a row with ParentID
            /// 0, followed by its sub-items as rows whose ParentID is that row's ID. For example,
            /// group row ID 5 is followed by children 6, 7 and 8, each with ParentID 5. IDs come
            /// from a static counter, so they keep growing across rebuilds.
            /// </summary>
            protected override bool InitializeViewModel()
            {
                if (_group == null)
                {
                    return false;
                }

                try
                {
                    _viewModelList.RaiseListChangedEvents = false;
                    _viewModelList.Clear();

                    // 建立Members的viewModels
                    foreach (var groupItem in _group.Items)
                    {
                        var level1 = groupItem as IEipParameterItem_KeyValue;
                        // Level-1 rows get no PropertyChanged handler; only their sub-item rows
                        // trigger re-association.
                        var viewModel_Level1 = GenerateViewModel(groupItem as IEipParameterItem_KeyValue,0);
                        _viewModelList.Add(viewModel_Level1);
                        // Association actions are queued and run only after all sub-items of this
                        // group item are in the list, because they find siblings by ParentID and
                        // would miss rows not yet added.
                        var actions = new LinkedList<Action>();

                        foreach (var subItem in level1.Items)
                        {
                            var viewModel_Level2 = GenerateViewModel(subItem, viewModel_Level1.ID);

                            // 如果是 IP 位址設定，那麼就要連接 "位址方式" 與 所有需要連動的子項
                            if (_group.GroupType == EipParameterGroupType.IpSetting &&
                                viewModel_Level2 is UserControl_EipParameter_RightPane_ViewModel_KeyValue_DropdownMenu)
                            {
                                // subItem.SetValue is read when the queued action runs, not when
                                // it is queued.
                                actions.AddLast(() => SetIpAddressGroupUiAssociation(viewModel_Level2.ParentID, viewModel_Level2.ID, subItem.SetValue));
                            }
                            
                            // 如果是 DLR Supervisors 設定，那麼就要連接 "Ring 模式" 與 所有需要連動的子項
                            if (_group.GroupType == EipParameterGroupType.Dlr &&
                                viewModel_Level2 is UserControl_EipParameter_RightPane_ViewModel_KeyValue_DropdownMenu)
                            {
                                actions.AddLast(() => SetDlrUiAssociation(viewModel_Level2.ParentID, viewModel_Level2.ID, subItem.SetValue));
                            }

                            // GenerateViewModel returns null for items of no known kind, and those
                            // are skipped.
                            if (viewModel_Level2 != null)
                            {
                                viewModel_Level2.PropertyChanged += ViewModel_PropertyChanged;
                                _viewModelList.Add(viewModel_Level2);
                            }
                        }

                        // With several dropdowns under one group item, each action rewrites the
                        // same siblings, including the other dropdowns, so the last one queued
                        // decides.
                        actions.ForEach(a => a.Invoke());
                    }
                }
                finally 
                {
                    _viewModelList.RaiseListChangedEvents = true;
                    RefreshDataSource?.Invoke();
                }
                
                return true;
            }

            private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                // Any property change on a dropdown row reapplies the association for its group,
                // then refreshes the grid once.
                if (sender is UserControl_EipParameter_RightPane_ViewModel_KeyValue_DropdownMenu ddl &&
                    ddl.Item is IEipParameterItem_KeyValue_DropdownMenu kvp)
                {
                    // 如果是 IP 位址設定，那麼就要連接 "位址方式" 與 所有需要連動的子項
                    if (_group.GroupType == EipParameterGroupType.IpSetting)
                    {
                        SetIpAddressGroupUiAssociation(ddl.ParentID, ddl.ID, kvp.SetValue);
                    }

                    // 如果是 DLR Supervisors 設定，那麼就要連接 "Ring 模式" 與 所有需要連動的子項
                    if (_group.GroupType == EipParameterGroupType.Dlr)
                    {
                        SetDlrUiAssociation(ddl.ParentID, ddl.ID, kvp.SetValue);
                    }

                    RefreshDataSource?.Invoke();
                }
            } 
            /// <summary>
            /// 當Ip方式變化的時候進行顯示連動
            /// </summary>
            /// <param name="uiGroupId">群組的 ID</param>
            /// <param name="uiAddressModeId">"位址方式" 項目的 ID</param>
            /// <param name="addressModeValue">設定的位址方式</param>
            private void SetIpAddressGroupUiAssociation(int uiGroupId, int uiAddressModeId, string addressModeValue)
            {
                // Only "0" makes the siblings editable; any other value, including null, makes
                // them read-only.
                var enabled = addressModeValue == "0";
                
                // Siblings are searched across the whole flat list by ParentID, and the dropdown
                // itself, matched by ID, is left as it is.
                foreach (var x in _viewModelList.Where(x => x.ParentID == uiGroupId))
                {
                    if (x.ID != uiAddressModeId)
                    {
                        x.IsEditable = enabled;   // 只要不是 "位址方式" 就切換它可編輯狀態
                    }
                }
            }
            
            private void SetDlrUiAssociation(int uiGroupId, int uiAddressModeId, string addressModeValue)
            {
                // The opposite sense from the IP case: only "1" makes the siblings editable.
                var modes = addressModeValue == "1";

                foreach (var x in _viewModelList.Where(x => x.ParentID == uiGroupId))
                {
                    if (x.ID != uiAddressModeId)
                    {
                        x.IsEditable = modes;   // 只要不是 "Ring 模式" 就切換它可編輯狀態
                    }
                }
            }
        }

        /// <summary>
        /// The specific cases are tested first, and any other IEipParameterItem_KeyValue falls to
        /// the plain row. A null item matches no type pattern, so it falls to default and gets
        /// null.
        /// </summary>
        private UserControl_EipParameter_RightPane_ViewModel_KeyValue GenerateViewModel(IEipParameterItem_KeyValue v, int parentId)
        {
            switch (v)
            {
                case IEipParameterItem_KeyValue_DropdownMenu dropdownMenu:
                    return new UserControl_EipParameter_RightPane_ViewModel_KeyValue_DropdownMenu(parentId, v);

                case IEipParameterItem_KeyValue_IpAddress _:
                    return new UserControl_EipParameter_RightPane_ViewModel_KeyValue_IpAddress(parentId, v);

                case IEipParameterItem_KeyValue _:
                    var vm = new UserControl_EipParameter_RightPane_ViewModel_KeyValue(parentId, v);
                    // Only plain key/value rows start an upload when an action button is clicked.
                    // The returned task is discarded, so the click handler does not wait for the
                    // upload.
                    vm.ActionClick += () => UploadFromDeviceAsync();
                    return vm;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Implementations rebuild _viewModelList from _group and return false only when no group
        /// has been loaded.
        /// </summary>
        protected abstract bool InitializeViewModel();
    }
}
