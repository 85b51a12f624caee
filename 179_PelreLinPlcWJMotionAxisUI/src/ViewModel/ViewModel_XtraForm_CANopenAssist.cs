/*
 * Loads the EDS file named by a servo device's information object and lists its leaf parameters
 * for the CANopen assistant, selecting the entry that matches the cyclic communication index and
 * subindex. Only parameters without sub-parameters, with a subindex other than zero and with an
 * index of at least 8192 are listed, numbered from 1 and sharing one group Guid. With a null
 * device or information object the list stays empty and VM_CurrentParam stays null.
 */
namespace PelreLin.Plc.WJ.Motion.Axis.UI.ViewModel
{
   using System;
   using System.ComponentModel;
   using SolsaVel.Common.Utility;
   using PelreLin.Component.Motion.Axis.Model;
   using PelreLin.Component.Motion.Axis.Model.ExternalDevice;
   using PelreLin.Plc.WJ.Motion.Axis.Model;
   using PelreLin.Plc.WJ.Motion.Axis.Model.EdsParser;
   using PelreLin.Plc.WJ.Motion.Axis.UI.DialogViewModel;

   /// <summary>
   /// Viewmodel_XtraForm_CANopenAssist
   /// </summary>
   internal class ViewModel_XtraForm_CANopenAssist : PropertyObservable
   {
      public BindingList<VM_EdsParameter> VmParameterList { get; } =
         new BindingList<VM_EdsParameter>();

      internal ViewModel_XtraForm_CANopenAssist(ServoDevice servoDevice, CyclicComDataWJ cyclicComm)
      {
         if (servoDevice == null)
         {
            return;
         };
         DeviceObject servoDevInformation = servoDevice.GetDeviceInformationObject();
         if (servoDevInformation == null)
         {
            return;
         };

         // The path is the application path, the EDS folder and the file name plus .eds, joined
         // without separators, so the parts must carry their own.
         var edsPath = AxisSysDataPath.ApplicationPath + AxisSysDataPath.CEdsFilePath + servoDevInformation.EdsFileName + ".eds";
         EdsDataLoader loaderInstance = new EdsDataLoader();
         loaderInstance.LoadObjectsFromFile(edsPath);

         // One Guid is shared as ParentGId by every parameter created in this load.
         Guid tmpId = Guid.NewGuid();
         int idefaultValue = 1;

         foreach (Parameter var in loaderInstance.ParameterList)
         {
            // A null SubParameters makes this comparison false, so such parameters are treated as
            // leaves.
            if (var.SubParameters?.Count > 0)
            {
               continue;
            }

            else
            {
               if (var.SubIndex.Equals((ushort)0)
                  || var.Index < 8192)
               {
                  continue;
               }
               else
               {
                  var tmpVmParameter = new VM_EdsParameter(var, tmpId) { ID = idefaultValue++ };
                  this.VmParameterList.Add(tmpVmParameter);
                  if (cyclicComm.Index.Equals(var.Index))
                  {
                     // A cyclic subindex of 0 matches the parameter whose subindex is 65535; the
                     // continue then skips the exact subindex comparison below.
                     if (cyclicComm.Subindex.Equals((ushort)0))
                     {
                        if (var.SubIndex.Equals((ushort)65535))
                        {
                           this.VM_CurrentParam = tmpVmParameter;
                           continue;
                        }
                     }

                     // Otherwise the subindex must match exactly; when several entries match, the
                     // last one in file order wins.
                     if (cyclicComm.Subindex.Equals(var.SubIndex))
                     {
                        this.VM_CurrentParam = tmpVmParameter;
                     }
                  }
               }
            }
         }
      }
      internal VM_EdsParameter VM_CurrentParam { get; set; }
   }
}
