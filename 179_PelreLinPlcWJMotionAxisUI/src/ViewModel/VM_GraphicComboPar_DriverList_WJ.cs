/*
 * Rebuilds the inherited combo list of servo devices for the new-axis dialog from the helper's
 * device mapping. EtherCAT devices are offered only when no existing axis is bound to their node
 * ID, CANopen devices are always offered, and on EtherCAT machines a no-binding entry is appended.
 * Items get sequential ids from zero in list order, and the first item becomes the current value.
 * IsServoDeviceUsed scans the manager's axes during construction, so the manager must already hold
 * its axes.
 */
namespace PelreLin.Plc.WJ.Motion.Axis.UI.ViewModel
{
   using System.Collections.Generic;
   using System.Linq;
   using PelreLin.Component.Common.MultiLangMsg;
   using PelreLin.Component.Common.UI.ViewModel;
   using PelreLin.Component.Motion.Axis.Model;
   using PelreLin.Component.Motion.Axis.Model.AppFuncObjects;
   using PelreLin.Component.Motion.Axis.Model.ExternalDevice;
   using PelreLin.Component.Motion.Axis.Model.Interface;
   using PelreLin.Component.Motion.Axis.UI.ViewModel;
   using PelreLin.Plc.WJ.Motion.Axis.Model;

   /// <summary>
   /// Viewmodel of "VM_GraphicConboPar_DriverList_WJ"
   /// </summary>
   internal class VM_GraphicComboPar_DriverList_WJ : VM_GraphicComboPar_DriverList
   {
      /// <summary>
      /// Constructor.
      /// </summary>
      /// <param name="axisManager">參數</param>
      /// <param name="servoInformationHelper">服務器信息助手</param>
      internal VM_GraphicComboPar_DriverList_WJ(IAxisPoolManager axisManager, AppFuncServoDeviceInformationHelper servoInformationHelper)
       : base(axisManager, servoInformationHelper)
      {
         // Whatever the base constructor put in the list is removed, so only the entries built
         // here remain.
         this.ComboParList.Clear();
         IEnumerable<IServoDevice> comprehensiveList = this.ServoInformationHelper.GetServoeDeviceIoMapping();
         // Incremented only when an item is added, so ids stay contiguous, e.g. two offered
         // devices get 0 and 1 and the no-binding entry gets 2.
         ushort dataId = 0;
         foreach (IServoDevice item in comprehensiveList)
         {
            if (item is EtherCATServoDevice)
            {
               EtherCATServoDevice deviceEther = item as EtherCATServoDevice;
               if (!this.IsServoDeviceUsed(deviceEther))                                                  // 檢查是否已經有使用
               {
                  // Name joins identifier, node ID and device name, e.g. identifier Axis1, node 3
                  // and device Drv give Axis1 [3] (Drv).
                  VM_GraphicComboParItem tmp = new VM_GraphicComboParItem()
                  {
                     Id = dataId++,
                     Index = deviceEther.GuidCode.ToString(),
                     Name = deviceEther.IdentifierName + " [" + deviceEther.NodeID.ToString() + "] " + "(" + deviceEther.DevName + ")",
                     Data = item
                  };
                  ComboParList.Add(tmp);
               }
            }
            else if (item is CANopenServoDevice)
            {
               CANopenServoDevice tmp = item as CANopenServoDevice;
               VM_GraphicComboParItem comboItem = new VM_GraphicComboParItem()
               {
                  Id = dataId++,
                  Index = tmp.GuidCode.ToString(),
                  Name = tmp.IdentifierName,
                  Data = item
               };
               ComboParList.Add(comboItem);
            }
         }

         // Requires the manager to be an AxisPoolManagerWJ whose Properties are AxisPropertiesWJ.
         if (((axisManager as AxisPoolManagerWJ).Properties as AxisPropertiesWJ).IsEtherCatMachine)
         {
            // The Index -1 with no Data marks the no-binding choice, so consumers can tell it
            // apart from a real device.
            this.ComboParList.Add(new VM_GraphicComboParItem()
            {
               Id = dataId++,
               Index = "-1",
               Name = ResourceAxis.NoBindingServoDevice
            });
         }

         // With an empty list this is skipped and CurrentValue keeps its previous value.
         if (this.ComboParList.Count > 0)
         {
            this.CurrentValue = this.ComboParList.First();
         }
      }

      /// <summary>
      /// Check if EthCAT Axis has been used
      /// </summary>
      /// <param name="device">Device</param>
      /// <returns>Return true if used</returns>
      private bool IsServoDeviceUsed(EtherCATServoDevice device)
      {
         // Returns true on the first EtherCAT axis whose bound device has the same node ID; other
         // axes are ignored, and with no axes the result is false.
         foreach (IAxisSetting item in this.Manager.GetAxes())
         {
            IAxisSettingEtherCAT etherCATAxis = item as IAxisSettingEtherCAT;
            if (etherCATAxis != null)
            {
               if (etherCATAxis.GetBindingServoDeviceByNodeID(etherCATAxis.NodeID).NodeID == device.NodeID)
               {
                  return true;
               }
            }
         }

         return false;
      }
   }
}
