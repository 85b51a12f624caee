using System;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.Model
{
    public partial class ModuleCheckRule
    {
        /// <summary>
        /// Hooks the checks to the rack list: the main rack asks RetEvent_GetIsAllowToAddModule
        /// before it takes a module, the rack list asks the two rack checks before it adds a
        /// remote rack, and each remote rack that joins a fieldbus list is hooked (and unhooked
        /// when it leaves) by Method_Event_InitRemoteRackList.
        /// </summary>
        private void InitEvent()
        {
            virtualRackList.MainRack.Event_GetIsAllowToAddModule += RetEvent_GetIsAllowToAddModule;
            virtualRackList.Event_GetIsAllowToAddRack += RetEvent_GetIsAllowToAddRack;
            virtualRackList.Event_GetIsNextRackEqlMaxAmount += RetEvent_GetIsNextRackEqlMaxAmount;
            virtualRackList.Event_CanopenRackList_CollectionChanged += Method_Event_CanopenRackList_CollectionChanged;
            virtualRackList.Event_EipRackList_CollectionChanged += Method_Event_EipRackList_CollectionChanged;
            virtualRackList.Event_DeviceNetRackList_CollectionChanged += Method_Event_DeviceNetRackList_CollectionChanged;
        }

        /// <summary>
        /// Removes what InitEvent hooked, remote racks included.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposedValue)
            {
                return;
            }
            if (disposing && virtualRackList != null)
            {
                if (virtualRackList.MainRack != null)
                {
                    virtualRackList.MainRack.Event_GetIsAllowToAddModule -= RetEvent_GetIsAllowToAddModule;
                }
                virtualRackList.Event_GetIsAllowToAddRack -= RetEvent_GetIsAllowToAddRack;
                virtualRackList.Event_GetIsNextRackEqlMaxAmount -= RetEvent_GetIsNextRackEqlMaxAmount;
                virtualRackList.Event_CanopenRackList_CollectionChanged -= Method_Event_CanopenRackList_CollectionChanged;
                virtualRackList.Event_EipRackList_CollectionChanged -= Method_Event_EipRackList_CollectionChanged;
                virtualRackList.Event_DeviceNetRackList_CollectionChanged -= Method_Event_DeviceNetRackList_CollectionChanged;
                foreach (IVirtualRack rack in virtualRackList.CANopenRackList)
                {
                    rack.Event_GetIsAllowToAddModule -= RetEvent_GetIsAllowToAddModule;
                }
                foreach (IVirtualRack rack in virtualRackList.EIPRackList)
                {
                    rack.Event_GetIsAllowToAddModule -= RetEvent_GetIsAllowToAddModule;
                }
                foreach (IVirtualRack rack in virtualRackList.DeviceNetRackList)
                {
                    rack.Event_GetIsAllowToAddModule -= RetEvent_GetIsAllowToAddModule;
                }
            }
            disposedValue = true;
        }
    }
}
