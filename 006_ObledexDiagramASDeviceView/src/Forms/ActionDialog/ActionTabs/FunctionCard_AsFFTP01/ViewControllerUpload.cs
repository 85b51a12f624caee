/*
 * Adds an upload action for the AS-FFTP01 function card, built as a two-level check tree. Two root
 * entries, IoT and OPC UA, are runnable subtasks. Their children are display nodes, one per
 * parameter group in the card's description file, sorted under a root by the group's name prefix.
 * Either root subtask calls the shared Upload, which does one transfer for all checked roots and
 * caches the returned bytes. _isUploadCompleted lets the second subtask finish without
 * transferring again. ImplementResults later writes the cached bytes into the card's parameters,
 * and OnStart clears the cache and flag so each run starts fresh.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Obledex.Diagram.Shared.Forms.ActionDialog;
using Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs;
using Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Utility;
using SolsaVel.Communication.AsSeries;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Operator;
using MoreLinq;
using SolsaVel.Common.Communication.Protocol.IndustrialInternetOfThings;

using Message = SolsaVel.Language.Message;

using As300Series = SolsaVel.Communication.AsSeries.As300Series;

namespace Obledex.Diagram.AS.DeviceView.Forms.ActionDialog.ActionTabs.FunctionCard_AsFFTP01
{
    internal class ViewControllerUpload : ViewControllerBase
    {
        private readonly AsFFTP01 _asFFTP01;
        /// <summary>
        /// A flat list in which the tree is expressed through ParentID; root entries use parent ID
        /// 0.
        /// </summary>
        private BindingListEx<ActionTab_Upload_VM> _vmModels;
        /// <summary>
        /// Set only after a successful transfer and cleared in OnStart, so one transfer serves both
        /// root subtasks within a run.
        /// </summary>
        private bool _isUploadCompleted;
        /// <summary>
        /// IDs of the two root view models, used by IsIotUpload and IsOpcuaUpload to look up their
        /// check state.
        /// </summary>
        private int _iotRootId;
        private int _opcuaRootId;
        /// <summary>
        /// Filled from the upload result; a part that was not requested stays null.
        /// </summary>
        private byte[] _uploadIotByteArray;
        private byte[] _uploadOpcuaByteArray;
        public ViewControllerUpload(Guid? nodeId, TaskItem taskItem, ActionDialogDelegates actionDialogDelegates) : base(nodeId, taskItem, actionDialogDelegates)
        {
            AllowSelect = true;
            ActionText = UserInterface.Upload;
            // The dialog's result step runs ImplementResults, which applies the uploaded data to
            // the card.
            _implementResult = ImplementResults;

            TaskItem.OnStart += TaskItem_OnStart;
            ModuleBase mainModuleBase = ActionDelegates.GetNodeOperator(_nodeId).GetMainModuleBase();
            _asFFTP01 = mainModuleBase.FieldBus.HardwareConfiguration.FunctionCardBehavior.FunctionCardBox.AsFFTP01;
            GroupText = _asFFTP01.ToString();
            VM_ModelList = GetViewModelList();
        }

        public static string Caption => UserInterface.Upload;
        private bool IsIotUpload
        {
            get
            {
                // IsActive is compared to true, so an unchecked or indeterminate (null) root does
                // not request its file.
                var model = _vmModels.FirstOrDefault(x => x.ID == _iotRootId);
                return model != null && model.IsActive == true;
            }
        }

        private bool IsOpcuaUpload
        {
            get
            {
                var model = _vmModels.FirstOrDefault(x => x.ID == _opcuaRootId);
                return model != null && model.IsActive == true;
            }
        }

        public override object GetViewModelList()
        {
            // Creates a view model bound to a runnable subtask, registers the subtask with the
            // task, and hooks its property changes so that toggling it cascades to the children;
            // the returned ID becomes the parent ID for child nodes.
            int AddTask(TaskSubItem taskSubItem, int parentId, bool isActive, CheckStyle checkStyle)
            {
                var model = new ActionTab_Upload_VM(taskSubItem, parentId) { IsActive = isActive, CheckBoxStyle = checkStyle };
                _vmModels.Add(model);
                TaskItem.TaskSubItemList.Add(taskSubItem);
                taskSubItem.PropertyChanged += SubTaskItem_PropertyChanged;
                return model.ID;
            }

            // Creates a display-only node with no subtask behind it, so it is never run; it only
            // mirrors its parent's check state.
            int AddViewModel(string name, int parentId, bool isActive, CheckStyle checkStyle)
            {
                var model = new ActionTab_Upload_VM(name, parentId) { IsActive = isActive, CheckBoxStyle = checkStyle };
                _vmModels.Add(model);
                return model.ID;
            }

            _vmModels = new BindingListEx<ActionTab_Upload_VM>();
            var subTask = new TaskSubItem(Caption, IotUpload);
            // Parent ID 0 marks a root; the IoT root is registered first and the OPC UA root
            // second, and both start checked.
            _iotRootId = AddTask(subTask, 0, true, CheckStyle.CheckBox);
            subTask = new TaskSubItem(Caption + " OPC UA", OpcuaUpload);
            _opcuaRootId = AddTask(subTask, 0, true, CheckStyle.CheckBox);

            foreach (IGroup group in _asFFTP01.DdfInfo.Parameter.GroupList)
            {
                // A group whose name begins with "OPC UA" is nested under the OPC UA root, and
                // every other group under the IoT root; all start checked.
                if (group.Name.StartsWith("OPC UA"))
                {
                    AddViewModel(group.Name, _opcuaRootId, true, CheckStyle.CheckBox);
                }
                else
                {
                    AddViewModel(group.Name, _iotRootId, true, CheckStyle.CheckBox);
                }
            }

            return _vmModels;
        }

        private void TaskItem_OnStart()
        {
            Information = string.Empty;
            _isUploadCompleted = false;
            _uploadIotByteArray = null;
            _uploadOpcuaByteArray = null;
        }

        /// <summary>
        /// Any property change on a subtask pushes its model's state down to the children; the
        /// model is found by matching its subtask.
        /// </summary>
        private void SubTaskItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var item = sender as TaskSubItem;
            var model = _vmModels.FirstOrDefault(x => x.IsSameTaskSubItem(item));
            SyncChildrenModelCheckState(model);
        }

        /// <summary>
        /// Two rules apply: checking a radio entry unchecks its checked siblings, and a root copies
        /// its state to every other root, so unchecking the IoT root would also uncheck the OPC UA
        /// root.
        /// </summary>
        private void SyncModelCheckState(ActionTab_Upload_VM model)
        {
            if (model.CheckBoxStyle == CheckStyle.RadioBox && model.IsActive == true)
            {
                _vmModels
                    .Where(x => x != model && x.ParentID == model.ParentID && x.IsActive == true)
                    .ForEach(y => y.IsActive = false);
            }

            if (model.ParentID == 0)
            {
                // 是自己而且為最上層才需要
                _vmModels
                    .Where(x => x != model && x.ParentID == 0)
                    .ForEach(y => y.IsActive = model.IsActive);
            }
        }

        /// <summary>
        /// Recomputes the parent's state from its children and recurses upward; it stops on a null
        /// model, ID 0, a missing parent, or a model that is its own parent.
        /// </summary>
        private void SyncParentModelCheckState(ActionTab_Upload_VM model)
        {
            if (model == null || model.ID == 0)
            {
                return;
            }

            var parent = _vmModels.FirstOrDefault(x => x.ID == model.ParentID);

            if (parent == null || parent == model)
            {
                return;
            }

            switch (model.CheckBoxStyle)
            {
                case CheckStyle.CheckBox:

                    // For check boxes, all children checked gives true, all unchecked gives false,
                    // and a mix gives null; for example, two of three children checked leaves the
                    // parent indeterminate.
                    var childs = _vmModels.Where(x => x.ID != parent.ID && x.ParentID == parent.ID);
                    if (childs.All(x => x.IsActive == true))
                    {
                        parent.IsActive = true;
                    }
                    else if (childs.All(x => x.IsActive == false))
                    {
                        parent.IsActive = false;
                    }
                    else
                    {
                        parent.IsActive = null;
                    }

                    SyncParentModelCheckState(parent);
                    break;
                case CheckStyle.RadioBox:
                    // For radio boxes, the parent is checked if at least one child is checked.
                    bool hasChildChecked = _vmModels.Where(x => x.ID != parent.ID && x.ParentID == parent.ID).Any(x => x.IsActive == true);
                    if (hasChildChecked)
                    {
                        parent.IsActive = true;
                    }
                    else
                    {
                        parent.IsActive = false;
                    }

                    SyncParentModelCheckState(parent);
                    break;
                default:
                    throw new NotImplementedException($"Unexpected CheckStyle: {model.CheckBoxStyle}");
            }
        }

        /// <summary>
        /// Pushes a model's state down to its children and recurses into each of them.
        /// </summary>
        private void SyncChildrenModelCheckState(ActionTab_Upload_VM model)
        {
            var childs = _vmModels.Where(x => x.ParentID == model.ID && x != model);
            if (!childs.Any())
            {
                return;
            }

            foreach (var child in childs)
            {
                switch (child.CheckBoxStyle)
                {
                    // Check-box children copy the parent's value as is, including null.
                    case CheckStyle.CheckBox:
                        // checkbox always set from parent
                        child.IsActive = model.IsActive;
                        SyncChildrenModelCheckState(child);
                        break;
                    case CheckStyle.RadioBox:
                        // radiobox can be choose by itself
                        if (model.IsActive == true)
                        {
                            // When the parent is active and no sibling is checked, the first child
                            // is checked; an existing choice is kept, and later passes of the loop
                            // find it already set.
                            bool anyOneEnable = childs.Any(x => x.IsActive == true);
                            if (!anyOneEnable)
                            {
                                childs.First().IsActive = true;
                            }
                        }
                        else
                        {
                            // parent is disable, then set all childs disable
                            child.IsActive = model.IsActive;
                        }

                        SyncChildrenModelCheckState(child);
                        break;
                    default:
                        throw new NotImplementedException($"Unexpected CheckStyle: {model.CheckBoxStyle}");
                }
            }
        }
        /// <summary>
        /// Both caches are passed together; a part that was not uploaded in this run is passed as
        /// null.
        /// </summary>
        private bool ImplementResults()
        {
            IndustrialInternetOfThingsFactory.SetParameter(_asFFTP01, _uploadIotByteArray, _uploadOpcuaByteArray);
            return true;
        }

        /// <summary>
        /// The stored password is the default; OK saves the entered one on the card, and cancel
        /// leaves it unchanged and returns false.
        /// </summary>
        private bool AskLoginPassword()
        {
            var result = MyPasswordRequest.ShowDialogAskPassword(_asFFTP01.Password, out string lPassword);
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                _asFFTP01.Password = lPassword;
                return true;
            }

            return false;
        }

        private bool IotUpload(Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            // Progress is scaled by the number of active subtasks; with both roots active, a
            // reported 30 becomes 60.
            int taskNumber = TaskItem.TaskSubItemList.Count(x => x.IsActive);
            return Upload(
                progress => progressNotify?.Invoke(progress * taskNumber),
                isTaskCanceled
            );
        }

        private bool OpcuaUpload(Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            int taskNumber = TaskItem.TaskSubItemList.Count(x => x.IsActive);
            return Upload(
                progress => progressNotify?.Invoke(progress * taskNumber),
                isTaskCanceled
            );
        }

        private bool Upload(Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            // The second root subtask in the same run returns here because the first one's
            // transfer already fetched every checked part.
            if (_isUploadCompleted)
            {
                return true;
            }

            var operatorAS = ActionDelegates.GetNodeOperatorAS(_nodeId);
            var as300series = operatorAS.GetAsSeriesBusinessLogic() as As300Series;

            if (as300series == null)
            {
                Information = "AS-FFTP01 function card supported by AS 300 series only";
                return false;
            }

            var intf = operatorAS.GetAsStructureScan(operatorAS.GetMainModuleBase());
            var lConnId = (short)operatorAS.ConnectorSetting.SlaveID;
            var lGroup = 0;
            var lIndex = 0;
            var mainModule = operatorAS.GetMainModuleBase();
            operatorAS.GetModuleLocation(mainModule, out lGroup, out lIndex);

            var iotFileInfo = new IiotFileInfo(lConnId, lGroup, As300Series.FUNCTION_CARD_2_SID)
            {
                Checksum = _asFFTP01.CalculateChecksum()
            };
            iotFileInfo.SetupLoginPasswordEventHandler(AskLoginPassword, () => _asFFTP01.Password);

            // Only checked roots add a file entry; the data is null because the upload fills it
            // in.
            if (IsIotUpload)
            {
                iotFileInfo.AddFileInfo(FileInfoType.Iot, IndustrialInternetOfThingsFactory.UPLOAD_IOT_ZIP_PATH, null);
            }
            if (IsOpcuaUpload)
            {
                iotFileInfo.AddFileInfo(FileInfoType.OpcuaNow, IndustrialInternetOfThingsFactory.UPLOAD_OPCUA_NOW_ZIP_PATH, null);
            }

            // iotFileInfo is passed by ref, so the file list read below comes from whatever
            // instance the call leaves in the variable.
            var result = as300series.AsFFTP01FileUpload(intf, progressNotify, isTaskCanceled, ref iotFileInfo);

            if (!result.Result)
            {
                Information = result.ErrorMessage;
                return false;
            }

            // Opcua and OpcuaNow entries both go into the OPC UA cache; if both are present, the
            // later one wins.
            foreach (var item in iotFileInfo.FileInfoList)
            {
                switch (item.Type)
                {
                    case FileInfoType.Iot:
                        _uploadIotByteArray = item.Data;
                        break;
                    case FileInfoType.Opcua:
                    case FileInfoType.OpcuaNow:
                        _uploadOpcuaByteArray = item.Data;
                        break;
                    default:
                        break;
                }
            }

            // The flag is set only on success; after a failure it stays false, so the other
            // subtask tries the transfer again.
            _isUploadCompleted = true;
            Information = Common.Finished;
            return true;
        }
    }
}
