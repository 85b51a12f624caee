/*
 * Reads and clears the error log of one AH module over the node's AH series connection, and fills
 * a BindingList of AH diagnosis rows for the bound tree. Refresh first works out the rack and slot
 * to query, including for a module in a redundant rack. It then fetches the log on a worker task
 * and posts the replacement of the list back to the caller's synchronization context. IsVisible
 * decides from the module state and machine code whether this module gets diagnosis.
 */
using Obledex.Diagram.Shared;
using SolsaVel.Common.Communication.Protocol.AH;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Communication.AhSeries;
using SolsaVel.Define.Enum;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

namespace Obledex.Diagram.Base.DeviceView.EditAreaPage.HWCONFIG.OnlineMode
{
    public sealed partial class UserControl_Diagnosis
    {
        internal sealed class ViewControllerAh : GenericViewController<VM_DdfDiagnosisAh>
        {
            /// <summary>
            /// Set by InitializeBusinessLogic, which refresh and clear call before starting their
            /// tasks.
            /// </summary>
            private AhSeries _ahSeries = null;

            /// <summary>
            /// Constructor of ViewControllerAH class.
            /// ViewControllerAH類的結構
            /// </summary>
            /// <param name="nodeInfoShell"></param>
            /// <param name="nodeId"></param>
            /// <param name="moduleBase"></param>
            public ViewControllerAh(NodeInfoShell nodeInfoShell, Guid nodeId, ModuleBase moduleBase)
                : base(nodeInfoShell, nodeId, moduleBase)
            {
                this.ViewModelList = new BindingList<VM_DdfDiagnosisAh>();
            }

            public override bool CanSendClearLogRequest
            {
                get
                {
                    return true;
                }
            }

            public override void RefreshErrorLog()
            {
            // These stay 0 if a module in the redundant rack has no slot index, and the query then
            // goes to rack 1, slot 0.
            int bid = 0;
            int sid = 0;
            // Stays true outside redundant mode; in redundant mode it follows whether the main
            // module is connected as master.
            bool isMaster = true;

            this.InitializeBusinessLogic();
            SolsaVel.Network.Operator.NodeOperatorAH nodeOperator = Operator.GetNodeOperatorAH(_nodeInfoShell);
            short slaveID = (short)nodeOperator.ConnectorSetting.SlaveID;
            ModuleBase mainModule = nodeOperator.GetMainModuleBase();

            // Redundant mode is taken to be on only when the setting has a value of true.
            bool isRedundant = nodeOperator.IsEnableRedundantMode() == true;

            if (!isRedundant)
            {
                nodeOperator.GetModuleLocation(this._moduleBase, out bid, out sid);
            }
            else
            {
                // In redundant mode the main module's hardware configuration has to implement
                // IRedundant, because the as cast gives null otherwise and reading
                // IsConnectedMaster then throws.
                bool isMasterNode = (mainModule.FieldBus.HardwareConfiguration as IRedundant).IsConnectedMaster;
                isMaster = isMasterNode;

                if (!nodeOperator.IsInRedundantRack(_moduleBase.Id))
                {
                    nodeOperator.GetModuleLocation(this._moduleBase, out bid, out sid);
                }
                else
                {
                    // Modules in the redundant rack are always addressed as rack 1.
                    bid = 1;
                    Guid redundantRackId = nodeOperator.GetRedundantRackId();
                    EntityRack redundantRack = nodeOperator.GetRackInfo(redundantRackId) as EntityRack;

                    int? rackSlotIndex = redundantRack.GetSlotIndex(_moduleBase.Id);

                    if (rackSlotIndex.HasValue)
                    {
                        // The slot index is shifted down by two in a rack marked as redundant and
                        // by one otherwise; for example, index 5 gives sid 3 or 4.
                        sid = redundantRack.IsRedundantRack ? rackSlotIndex.Value - 2 : rackSlotIndex.Value - 1;
                    }
                }
            }

            // Captured on the calling thread so that list changes run there; with no current
            // context, a plain SynchronizationContext is used, whose Post queues the callback to
            // the thread pool.
            SynchronizationContext uiContext = SynchronizationContext.Current ?? new SynchronizationContext();
            Task.Run(() =>
            {
                AhModuleDiagnosis ahModuleDiagnosis;
                // The device query runs off the calling thread, and so does building the rows,
                // each of which loads its language file.
                _ahSeries.GetModuleDiagnosis(slaveID, bid, sid, isMaster, out ahModuleDiagnosis);

                List<VM_DdfDiagnosisAh> items = new List<VM_DdfDiagnosisAh>();
                foreach (AhErrorLogItem item in ahModuleDiagnosis.ErrorLogItems)
                {
                    VM_DdfDiagnosisAh vM_DdfDiagnosisAh = new VM_DdfDiagnosisAh(this._nodeInfoShell, _nodeId, _moduleBase, item);
                    items.Add(vM_DdfDiagnosisAh);
                }

                // The list is replaced in one posted callback, so the bound tree sees the clear
                // and all the adds together on the context's thread.
                uiContext.Post(state =>
                {
                    lock (ViewModelList)
                    {
                        ViewModelList.Clear();
                        foreach (VM_DdfDiagnosisAh vM_DdfDiagnosisAh in items)
                        {
                            ViewModelList.Add(vM_DdfDiagnosisAh);
                        }
                    }
                }, null);
            });
            }

            /// <summary>
            /// Rows are removed from the list before the clear request is sent, and nothing here
            /// reloads the list afterwards.
            /// </summary>
            public override void ClearErrorLog()
            {
                int bid;
                int sid;
                this.InitializeBusinessLogic();
                SolsaVel.Network.Operator.NodeOperatorAH nodeOperator = Operator.GetNodeOperatorAH(_nodeInfoShell);
                short slaveID = (short)nodeOperator.ConnectorSetting.SlaveID;
                nodeOperator.GetModuleLocation(this._moduleBase, out bid, out sid);

                Task.Run(() =>
                {
                    lock (ViewModelList)
                    {
                        ViewModelList.Clear();
                    }
                    _ahSeries.ClearModuleDiagnosis(slaveID, bid, sid);
                });
            }

            /// <summary>
            /// Main modules never get AH diagnosis. Other modules get it only in the listed module
            /// states, except for two machine codes and for AH90 modules without the required bit.
            /// </summary>
            public override bool IsVisible()
            {
                if (_moduleBase.IsMainModule)
                {
                    return false;
                }
                else if (_moduleBase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.AH_AI ||
                        _moduleBase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.SET_AH_DI ||
                        _moduleBase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.AF ||
                        _moduleBase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.AH_AO ||
                        _moduleBase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.AH_DI ||
                        _moduleBase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.AH_DO)
                {
                    string moduleMachineCode = _moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode.ModuleCode;
                    // AH90置換式通訊模組
                    if (_moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.AH90)
                    {
                        // For an AH90 module the machine code is read as a hex number and bit 10
                        // must be set: 0400 gives 1 and shows diagnosis, while 0000 gives 0 and
                        // hides it.
                        if (((moduleMachineCode.ConvertHexStringToUInt16() >> 10) & 1) != 1)
                        {
                            return false;
                        }
                    }
                    else if (moduleMachineCode.Equals(((ModuleMachineCode)0x58C1).GetPrimaryKeyword()) ||
                             moduleMachineCode.Equals(((ModuleMachineCode)0x5901).GetPrimaryKeyword()))
                    {
                        return false;
                    }
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Fetched again on each refresh or clear, so the current node operator's object is
            /// used.
            /// </summary>
            protected override void InitializeBusinessLogic()
            {
                SolsaVel.Network.Operator.NodeOperatorAH nodeOperator = Operator.GetNodeOperatorAH(_nodeInfoShell);
                _ahSeries = nodeOperator.GetAhSeriesBusinessLogic();
            }
        }
    }//Class end
}//Namespace end
