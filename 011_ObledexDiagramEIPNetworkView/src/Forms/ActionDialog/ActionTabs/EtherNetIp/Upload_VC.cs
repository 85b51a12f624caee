/*
 * Builds a checkable tree of upload tasks for an EtherNet/IP network and runs the data exchange
 * table upload from the master CPU. GetViewModelList_SolsaVel creates a root row, a data exchange
 * group row beneath it, and one TaskSubItem row for each port of each master communication module,
 * registering every sub-item in TaskItem. A change to any sub-item triggers
 * SyncParentModelCheckState, which recomputes the tri-state check of the parent rows up to the
 * root. Running a sub-item calls UploadDataExchangeTable_ObledexAsSeriesCpu, which stores the
 * network's apply step in _implementResult and reports status through Information.
 */
using Obledex.Diagram.Shared.Forms.ActionDialog;
using Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs;
using Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;

using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Define;
using SolsaVel.Define.Enum;
using SolsaVel.Language;
using SolsaVel.Network;
using SolsaVel.Network.EtherNetIP;
using SolsaVel.Network.EtherNetIP.Node;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using SolsaVel.Network.Structure.Node;

using DevExpress.XtraEditors.Controls;

using System;

using System.Linq;
using System.ComponentModel;

namespace Obledex.Diagram.EIP.NetworkView.Forms.ActionDialog.ActionTabs.EtherNetIp
{
    internal class Upload_VC : ViewControllerBase
    {
        private readonly Guid _networkId;
        private BindingListEx<VM_Model_TreeList> _vmModels;

        /// <summary>
        /// This is the root row's ID, and it is also passed as the root's own parent ID. That is
        /// why the sibling query excludes the parent's ID and why the upward recursion stops at
        /// this value.
        /// </summary>
        private const int TREELIST_NODE_ID_ROOT = 0;

        public Upload_VC(Guid? networkId, Guid? nodeId, TaskItem taskItem, ActionDialogDelegates actionDialogDelegates)
            : base(nodeId, taskItem, actionDialogDelegates)
        {
            _networkId = networkId.Value;
            AllowSelect = true;
            GroupText = "EtherNet/IP";
            // The list is built during construction, so the network must already be available
            // through ActionDelegates at this point.
            VM_ModelList = GetViewModelList();
            ActionText = UserInterface.Upload;
            TaskItem.OnStart += TaskItem_OnStart;
        }

        public static string Caption => UserInterface.Upload;

        public override object GetViewModelList()
        {
            var network = ActionDelegates.GetNetwork(_networkId) as Network;
            if (network == null)
            {
                Log.Write(Level.Error, "Internal error occurred.");
                // A network that isn't an EtherNet/IP Network yields a null list with only a log
                // entry, and no sub-items are added.
                return null;
            }
            return GetViewModelList_SolsaVel(network);
        }

        private object GetViewModelList_SolsaVel(Network eipNw)
        {
            _vmModels = new BindingListEx<VM_Model_TreeList>();

            var rootModel = new VM_Model_TreeList(Caption, TREELIST_NODE_ID_ROOT)
            {
                ID = TREELIST_NODE_ID_ROOT,
                IsActive = true,
            };

            _vmModels.Add(rootModel);

            // This is the group row under the root; every port row below uses this row's ID as its
            // parent.
            var nodeModel = new VM_Model_TreeList($"{UserInterface.DataExchange} ({UserInterface.PLCTag})", TREELIST_NODE_ID_ROOT)
            {
                IsActive = true,
            };

            _vmModels.Add(nodeModel);

            foreach (var moduleBase in eipNw.MasterNode.CommunicationModuleBaseList)
            {
                var nodeOperator = ActionDelegates.GetNodeOperator(eipNw.MasterNode.NodeInfoBase.Id);

                // Creates one row per port, so a main module with two ports produces the labels
                // "Name (P0)" and "Name (P1)".
                for (int port = 0; port < moduleBase.FieldBus.EtherNetIp.PortList.Count(); port++)
                {
                    var unused = moduleBase.FieldBus.EtherNetIp.PortList;

                    string column3;

                    TaskSubItem subItem;
                    if (moduleBase.IsMainModule)
                    {
                        column3 = $"{moduleBase.FieldBus.EtherNetIp.UserDefineName} (P{port})";

                        // Only an AS-series master CPU is supported, and any other CPU type throws
                        // while the list is being built.
                        if (eipNw.MasterNode.NodeInfoBase is NodeInfo_AS)
                        {
                            subItem = new TaskSubItem(column3, UploadDataExchangeTable_ObledexAsSeriesCpu);
                        }
                        else
                        {
                            throw new NotImplementedException("Not implemented for this type of CPU");
                        }
                    }
                    else
                    {
                        // The rack and slot label is computed, but a non-main module then throws,
                        // so building stops at the first non-main module in the list.
                        nodeOperator.GetModuleLocation(moduleBase, out int rackId, out int slotId);
                        column3 = $"{moduleBase.FieldBus.EtherNetIp.UserDefineName} (R{rackId}:S{slotId}:P{port})";
                        throw new NotImplementedException("Not implemented for this type of module");
                    }


                    TaskItem.TaskSubItemList.Add(subItem);
                    // Any property change on the sub-item, including its check state,
                    // re-synchronises the parent rows.
                    subItem.PropertyChanged += SubTaskItem_PropertyChanged;

                    var viewModel = new VM_Model_TreeList(subItem, nodeModel.ID);
                    _vmModels.Add(viewModel);
                }
            }

            return _vmModels;
        }
        private bool UploadDataExchangeTable_ObledexAsSeriesCpu(Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            var network = ActionDelegates.GetNetwork(_networkId) as Network;
            if (network == null)
            {
                Log.Write(Level.Error, "Internal error occurred.");
                Information += "Internal error occurred.";
                return false;
            }

            Information = string.Empty;
            // Clearing this before the upload keeps an earlier apply step from surviving;
            // UploadFromCpu assigns the new step through its out parameter.
            _implementResult = null;
            var result = network.UploadFromCpu(progressNotify, out _implementResult, isTaskCanceled);

            // Information holds the error on failure, or any non-blank return text on success;
            // blank success text leaves it empty.
            if (result.Result == false)
            {
                Information = result.ErrorMessage;
            }
            else if(!string.IsNullOrWhiteSpace(result.ReturnValue))
            {
                //General information. This shouldn't have anything to do with error/warning.
                Information = result.ReturnValue;
            }

            return result.Result;
        }

        private void TaskItem_OnStart()
        {
            Information = string.Empty;
        }

        private void SubTaskItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var subItem = sender as TaskSubItem;

            // Finds the row that wraps the sender sub-item and starts the upward walk from that
            // row.
            var model = _vmModels.FirstOrDefault(x => x.IsSameTaskSubItem(subItem));

            SyncParentModelCheckState(model);
        }

        private void SyncParentModelCheckState(VM_Model_TreeList model)
        {
            if (model.ID == TREELIST_NODE_ID_ROOT)
            {
                return;
            }

            var parent = _vmModels.FirstOrDefault(x => x.ID == model.ParentID);

            if (parent != null && parent != model)
            {
                var siblings = _vmModels.Where(x => x.ID != parent.ID && x.ParentID == parent.ID);

                // The parent becomes checked when all its children are checked, unchecked when all
                // are unchecked, and indeterminate (null) otherwise, including when any child is
                // itself null. For example, P0 checked and P1 unchecked under the group make the
                // group null.
                if (siblings.All(x => x.IsActive.HasValue && x.IsActive.Value))
                {
                    parent.IsActive = true;
                }
                else if (siblings.All(x => x.IsActive.HasValue && x.IsActive.Value == false))
                {
                    parent.IsActive = false;
                }
                else
                {
                    parent.IsActive = null;
                }

                // Recursing with the parent carries the change upward until the root row is
                // reached or no distinct parent is found.
                SyncParentModelCheckState(parent);
            }
        }
    }
}
