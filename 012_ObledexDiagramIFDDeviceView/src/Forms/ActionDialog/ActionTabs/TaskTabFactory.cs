/*
 * Supplies the IFD hardware configuration tabs for the action dialog. The static constructor
 * registers Get with TaskGroupFactory_Hwconfig for IFD_Series devices, and Get builds a task group
 * plus a tab list for the requested upload or download. Each tab pairs a view over a view
 * controller with the TaskItem that controller fills, and that TaskItem also goes into the group,
 * so group and tabs keep the same order.
 */
using Obledex.Diagram.Shared.Forms.ActionDialog;
using Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;
using System.Linq;
using ProjectFileDeviceType = SolsaVel.Define.Enum.DeviceType;
using TaskModel = Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;

namespace Obledex.Diagram.IFD.DeviceView.Forms.ActionDialog.ActionTabs
{
   public static class TaskTabFactory
   {
      /// <summary>
      /// Runs once, before any static member is first used, so the first call to Register or Get
      /// performs the registration.
      /// </summary>
      static TaskTabFactory()
      {
         TaskGroupFactory_Hwconfig.RegisterGetMethod(ProjectFileDeviceType.IFD_Series, Get);
      }

      /// <summary>
      /// Its body is empty; a call only forces the static constructor and so the registration.
      /// </summary>
      public static void Register() { }

      public static ValueTuple<TaskModel.TaskGroup, IList<TaskGroupFactory_Hwconfig.TabStuffHwconfig>> Get(
         ActionDialogDelegates actionDelegate, Guid nodeId, CommunicationAction barAction)
      {
         var nodeOperator = actionDelegate.GetNodeOperator(nodeId);
         var mainModuleBase = nodeOperator.GetMainModuleBase();
         var taskGroup = new TaskModel.TaskGroup(BuilderType.Ifd.GetDisplayName());
         var taskStuff = new List<TaskGroupFactory_Hwconfig.TabStuffHwconfig>();
         // Actions other than Upload and Download match no case and return an empty group and tab
         // list.
         switch (barAction)
         {
            case CommunicationAction.Upload:
               {
                  {
                     var taskItem1 = new TaskModel.TaskItem(HWCONFIG_IFD.ViewControllerUpload.Caption, TaskModel.CommunicateType.Upload);
                     var view1 = new UserControl_ActionTab_General(new HWCONFIG_IFD.ViewControllerUpload(nodeId, taskItem1, actionDelegate));
                     var tab1 = new TaskGroupFactory_Hwconfig.TabStuffHwconfig(
                        HWCONFIG_IFD.ViewControllerUpload.Caption,
                        view1, taskItem1);
                     taskStuff.Add(tab1);
                     taskGroup.TaskItemList.Add(taskItem1);
                  }
                  break;
               }
            case CommunicationAction.Download:
               {
                  // The general download tab is added only when the main module has parameter menu
                  // entries.
                  if (mainModuleBase.FieldBus.HardwareConfiguration.ParameterBehavior.GetParamMenu().Any())
                  {
                     var taskItem3 = new TaskModel.TaskItem(HWCONFIG_IFD.ViewControllerGeneralDownload.Caption, TaskModel.CommunicateType.GeneralDownload);
                     var view3 = new UserControl_ActionTab_General(new HWCONFIG_IFD.ViewControllerGeneralDownload(nodeId, taskItem3, actionDelegate));
                     var tab3 = new TaskGroupFactory_Hwconfig.TabStuffHwconfig(
                        HWCONFIG_IFD.ViewControllerGeneralDownload.Caption,
                        view3, taskItem3);
                     taskStuff.Add(tab3);
                     taskGroup.TaskItemList.Add(taskItem3);
                  }

                  var buildingBlock = nodeOperator.GetBuildingBlockByModuleBase(mainModuleBase);
                  var rackId = buildingBlock.RackId;
                  var allModuleBases = nodeOperator.GetAllModuleBasesInRack(rackId);

                  var dataExchangeAccessable1 = mainModuleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.GetDataExchangeMenu().Any();
                  // The data exchange tab appears if either check holds; a main module with an
                  // empty menu plus one supporting expansion module still gets it.
                  var dataExchangeAccessable2 = allModuleBases.Any(x => (!x.IsMainModule && x.FieldBus.HardwareConfiguration.SupportInfo.IsSupportDataExchange));

                  if (dataExchangeAccessable1 || dataExchangeAccessable2)
                  {
                     var taskItem4 = new TaskModel.TaskItem(HWCONFIG_IFD.ViewControllerDataExchangeDownload.Caption, TaskModel.CommunicateType.DataExchangeDownload);
                     // This controller fills taskItem4's sub items in its constructor, so they
                     // exist before the tab is created.
                     var view4 = new UserControl_ActionTab_General(new HWCONFIG_IFD.ViewControllerDataExchangeDownload(nodeId, taskItem4, actionDelegate));
                     var tab4 = new TaskGroupFactory_Hwconfig.TabStuffHwconfig(
                        HWCONFIG_IFD.ViewControllerDataExchangeDownload.Caption,
                        view4, taskItem4);
                     taskStuff.Add(tab4);
                     taskGroup.TaskItemList.Add(taskItem4);
                  }
                  break;
               }
         }

         return (taskGroup, taskStuff);
      }
   }
}
