// Adapted from 009 (./Forms/ActionDialog/ActionTabs/EtherCAT/Download_VC.cs): bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
using System;
using Obledex.Diagram.Shared.Forms.ActionDialog;
using TaskModel = Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;
using Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using SolsaVel.Language;
using PelreLin.DranoVel.Network.EtherCAT;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.Forms.ActionDialog.ActionTabs.EtherCAT
{
  class Download_VC : Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs.ViewControllerBase
  {
    readonly Guid _networkId;

    /// <summary>
    /// networkId must have a value; Value throws InvalidOperationException when it is null.
    /// </summary>
    public Download_VC(Guid? networkId, Guid? nodeId, TaskModel.TaskItem taskItem, ActionDialogDelegates actionDialogDelegates)
      : base(nodeId, taskItem, actionDialogDelegates)
    {
      _networkId = networkId.Value;
      AllowSelect = true;
      GroupText = "EtherCAT";
      // Runs before OnStart is attached and adds a sub item to TaskItem, so the task list is built
      // once per constructor call.
      VM_ModelList = GetViewModelList();
      ActionText = UserInterface.Download;
      TaskItem.OnStart += TaskItem_OnStart;
    }

    public static string Caption => UserInterface.Download;

    public override object GetViewModelList()
    {
      // Create TaskSubItemList.
      var taskItemDownload = new TaskModel.TaskSubItem(Caption, EcatProjectDownload);
      // The list is appended to, not replaced, so every sub item already in TaskItem also gets a
      // VM_Model below.
      TaskItem.TaskSubItemList.Add(taskItemDownload);

      // Create VM_ModelList.
      var vm_List = new BindingListEx<VM_Model>();
      foreach (var subItem in TaskItem.TaskSubItemList)
      {
        var vmModelItem = new VM_Model(subItem);
        vm_List.Add(vmModelItem);
      }

      return vm_List;
    }

    // FireCallback for Download.
    bool EcatProjectDownload(Action<int> progressNotify, ReferenceBool isTaskCanceled)
    {
      Information = string.Empty;
      var result = ActionDelegates.GetNetwork(_networkId) as PelreLin.DranoVel.Network.EtherCAT.Network;
      if (result == null)
      {
        Information = "Internal error.";
        return false;
      }

      if (isTaskCanceled.Value)
      {
        return false;
      }

      MyResult myResult = result.EtherCATCommunication.DownloadProject(progressNotify, out var implementDownloadResult, isTaskCanceled);
      // Cancel is checked again after the call, so a download cancelled partway reports Abort even
      // if DownloadProject returned success.
      if (isTaskCanceled.Value)
      {
        Information = SolsaVel.Language.Common.Abort;
        return false;
      }

      if (myResult.Result == false)
      {
        Information = myResult.ErrorMessage;
        return false;
      }

      // Applying the downloaded result is deferred to _implementResult; this method only transfers
      // data and reports Finished.
      _implementResult = () =>
      {
        MyResult implementResult = implementDownloadResult();

        if (implementResult.Result == false)
        {
          MyRestrictMessageBox.ShowDialog($"Cannot process data from device: ({implementResult.ErrorMessage})", SolsaVel.Language.Common.Error, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        }

        return implementResult.Result;
      };
      Information = SolsaVel.Language.Common.Finished;
      return true;
    }

    void TaskItem_OnStart()
    {
      Information = string.Empty;
    }
  }
}
