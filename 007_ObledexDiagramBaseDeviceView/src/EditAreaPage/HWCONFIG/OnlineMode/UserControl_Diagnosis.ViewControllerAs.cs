/*
 * Reads and clears the error log of one AS module over the node's AS series connection, and fills
 * a BindingList of AS diagnosis rows for the bound tree. Refresh first compares the function cards
 * configured in the project with those the device reports, and adds a custom-message row for each
 * mismatch. It then adds one row per error log entry, posting every change to the list to the
 * caller's synchronization context from a worker task. For a main module, each entry carries its
 * own group, module and module ID, which set the row's location and name.
 */
using Obledex.Diagram.Shared;
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Communication.AsSeries;
using SolsaVel.Define;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Protocol.HWCONFIG.MappingTable;
using SolsaVel.Language;
using SolsaVel.Network.Structure;
using MoreLinq;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Obledex.Diagram.Base.DeviceView.EditAreaPage.HWCONFIG.OnlineMode
{
    public sealed partial class UserControl_Diagnosis
    {
        internal sealed class ViewControllerAs : GenericViewController<VM_DdfDiagnosisAs>
        {
            /// <summary>
            /// Replaced by InitializeBusinessLogic at the start of every refresh and clear, before
            /// their tasks start.
            /// </summary>
            private AsSeriesBusinessLogic _businessLogic = null;

            /// <summary>
            /// Structure of ViewControllerAS class.
            /// ViewControllerAS類的結構
            /// </summary>
            /// <param name="nodeInfoShell"></param>
            /// <param name="nodeId"></param>
            /// <param name="moduleBase"></param>
            public ViewControllerAs(NodeInfoShell nodeInfoShell, Guid nodeId, SolsaVel.Network.DeviceBase.ModuleBase moduleBase)
                : base(nodeInfoShell, nodeId, moduleBase)
            {
                this.ViewModelList = new BindingList<VM_DdfDiagnosisAs>();
            }

            /// <summary>
            /// False when the main module's hardware configuration is an As524cVariantCpuBase;
            /// Redraw then disables the delete-all button.
            /// </summary>
            public override bool CanSendClearLogRequest
            {
                get
                {
                    SolsaVel.Network.Operator.NodeOperator nodeOperator = Operator.GetNodeOperator(_nodeInfoShell);
                    SolsaVel.Network.DeviceBase.ModuleBase mainModuleBase = nodeOperator.GetMainModuleBase();
                    return !(mainModuleBase.FieldBus.HardwareConfiguration is SolsaVel.Network.DeviceBase.As524cVariantCpuBase);
                }
            }

            public override void RefreshErrorLog()
	    {
		int bid;
                int sid;
                this.InitializeBusinessLogic();
                SolsaVel.Network.Operator.NodeOperator nodeOperator = Operator.GetNodeOperator(_nodeInfoShell);
                short slaveID = (short)nodeOperator.ConnectorSetting.SlaveID;
                nodeOperator.GetModuleLocation(this._moduleBase, out bid, out sid);
                // With no current context, the base SynchronizationContext posts to the thread
                // pool instead of to a UI thread.
                SynchronizationContext uiContext = SynchronizationContext.Current ?? new SynchronizationContext();
                Task.Run(() => 
                {
                    // Refresh locks the list so two refreshes cannot interleave their Clear and
                    // Add calls; clear takes the same lock.
                    lock (ViewModelList)
                    {
                        // The clear is posted first, so on a context that runs posts in order it
                        // takes effect before the card and log rows queued below.
                        uiContext.Post(state => ViewModelList.Clear(), null);

                        AsStructureScanFunctionCard asStructureScanFunctionCard;
                        // Cards are checked only when the module has a function card box and the
                        // device answers the card scan; otherwise the log rows follow directly.
                        if (_moduleBase.FieldBus.HardwareConfiguration.FunctionCardBehavior.FunctionCardBox.Type != FunctionCardBoxType.None &&
                            _businessLogic.GetFunctionCardInfo(slaveID, bid, sid, out asStructureScanFunctionCard))
                        {
                            // One check runs per configured card slot; IsFunctionCardConflict
                            // orders the slots by physical port, so index i means the i-th port.
                            for (int i = 0; i < _moduleBase.FieldBus.HardwareConfiguration.FunctionCardBehavior.FunctionCardBox.FunctionCardSlotList.Count(); i++)
                            {
                                // Declared inside the loop, so each posted lambda captures its own
                                // result.
                                MyResult<VM_DdfDiagnosisAsCustomMessage> vM_DdfDiagnosisAsCustomMessage = this.IsFunctionCardConflict(i, bid, sid, asStructureScanFunctionCard);
                                if (vM_DdfDiagnosisAsCustomMessage.Result)
                                {
                                    uiContext.Post(state => this.ViewModelList.Add(vM_DdfDiagnosisAsCustomMessage.ReturnValue), null);
                                }
                            }
                        }

                        AsModuleDiagnosis asModuleDiagnosis;
                        // If the diagnosis read fails, the list keeps only the mismatch rows
                        // already posted.
                        if (!_businessLogic.GetModuleDiagnosis(slaveID, bid, sid, out asModuleDiagnosis))
                        {
                            return;
                        }

                        // The configured product name is the row name for modules that are not
                        // main modules; the main-module branch overwrites it for each entry.
                        string moduleName = _moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name;
                        foreach (AsErrorLogItem item in asModuleDiagnosis.ErrorLogItems)
                        {
                            // A main module's log covers several locations, so its rows take each
                            // entry's own BID and SID.
                            if (_moduleBase.IsMainModule)
                            {
                                // For group 1, module 0 the name is looked up in the AS324mt
                                // table, and for all other locations in the AS table, using the
                                // entry's module ID as four hex digits. An unmatched ID shows
                                // those digits, for example 0401.
                                if (item.BID == 1 && item.SID == 0)
                                {
                                    MyResult<string> myResult = SolsaVel.DescriptionFile.Manager.DdfReader.GetDeviceNameByModuleId(item.ModuleID.ToString("X4"), MachineCodeType.AS324mt);
                                    if (myResult.Result)
                                    {
                                        moduleName = myResult.ReturnValue;
                                    }
                                    else
                                    {
                                        moduleName = item.ModuleID.ToString("X4");
                                    }
                                }
                                else
                                {
                                    MyResult<string> myResult = SolsaVel.DescriptionFile.Manager.DdfReader.GetDeviceNameByModuleId(item.ModuleID.ToString("X4"), MachineCodeType.As);
                                    if (myResult.Result)
                                    {
                                        moduleName = myResult.ReturnValue;
                                    }
                                    else
                                    {
                                        moduleName = item.ModuleID.ToString("X4");
                                    }
                                }

                                VM_DdfDiagnosisAs vM_DdfDiagnosisAs = new VM_DdfDiagnosisAs(this._nodeInfoShell, _nodeId, item.BID, item.SID, moduleName, item);
                                uiContext.Post(state => this.ViewModelList.Add(vM_DdfDiagnosisAs), null);
                            }
                            else
                            {
                                // Rows for any other module use that module's own location for
                                // every entry.
                                VM_DdfDiagnosisAs vM_DdfDiagnosisAs = new VM_DdfDiagnosisAs(this._nodeInfoShell, _nodeId, bid, sid, moduleName, item);
                                uiContext.Post(state => this.ViewModelList.Add(vM_DdfDiagnosisAs), null);
                            }
                        }
                    }
                });
            }

            /// <summary>
            /// The list is emptied by a posted clear before the clear request is sent, and nothing
            /// reloads it afterwards.
            /// </summary>
            public override void ClearErrorLog()
            {
                int bid;
                int sid;
                this.InitializeBusinessLogic();
                SolsaVel.Network.Operator.NodeOperator nodeOperator = Operator.GetNodeOperator(_nodeInfoShell);
                short slaveID = (short)nodeOperator.ConnectorSetting.SlaveID;
                nodeOperator.GetModuleLocation(this._moduleBase, out bid, out sid);

                SynchronizationContext uiContext = SynchronizationContext.Current ?? new SynchronizationContext();
                Task.Run(() =>
                {
                    lock (ViewModelList)
                    {
                        uiContext.Post(state => ViewModelList.Clear(), null);
                    }
                    _businessLogic.ClearModuleDiagnosis(slaveID, bid, sid);
                });
            }

            /// <summary>
            /// Main modules always get AS diagnosis; other modules get it only in the AM, DI or DO
            /// state.
            /// </summary>
            public override bool IsVisible()
            {
                if(_moduleBase.IsMainModule)
                {
                    return true;
                }
                else if (_moduleBase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.AM ||
                        _moduleBase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.DI ||
                        _moduleBase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.DO)
                {
                    return true;
                }

                return false;
            }

            protected override void InitializeBusinessLogic()
            {
                SolsaVel.Network.Operator.NodeOperatorAS nodeOperator = Operator.GetNodeOperatorAS(_nodeInfoShell);
                _businessLogic = nodeOperator.GetAsSeriesBusinessLogic();
            }

            /// <summary>
            /// Compares one configured card slot with the scanned cards, and returns a
            /// custom-message row that describes the mismatch, or a failure when there is nothing
            /// to report. The project side is the slotIndex-th slot after ordering by physical
            /// port. The hardware side is the same index into the scanned list, bounded by
            /// CardSlotAmount. Product codes that fail to convert are caught and logged, so one
            /// slot does not stop the refresh.
            /// </summary>
            private MyResult<VM_DdfDiagnosisAsCustomMessage> IsFunctionCardConflict(int slotIndex, int bid, int sid, AsStructureScanFunctionCard asStructureScanFunctionCard)
            {
                SolsaVel.Network.DeviceBase.FunctionCardSlot functionCardSlot = _moduleBase.FieldBus.HardwareConfiguration.FunctionCardBehavior.FunctionCardBox.FunctionCardSlotList.OrderBy(x => x.PhysicalPortId).ElementAt(slotIndex);
                // Slots whose detection mode is None are not checked.
                if (_moduleBase.FieldBus.HardwareConfiguration.FunctionCardBehavior.GetFunctionCardDetectionMode(functionCardSlot.PhysicalPortId) == CardDetectMode.None)
                {
                    return MyResult<VM_DdfDiagnosisAsCustomMessage>.Failure(string.Empty);
                }

                // The timestamp is the host clock at refresh time; 0x0070 is the shown code unless
                // the As00Scm case below replaces it.
                AsErrorLogItem asErrorLogItem = new AsErrorLogItem() { ErrorCode = 0x0070, DateTime = DateTime.Now };

                if (_moduleBase.FieldBus.HardwareConfiguration is SolsaVel.Network.DeviceBase.As00Scm) // 機能卡特例 //
                {
                    // As00Scm rows use error code 0x1606 instead.
                    asErrorLogItem.ErrorCode = 0x1606;

                    if (_moduleBase.IsGroupMaster)
                    {
                        try
                        {
                            // For a group master, the first scanned card is checked first: its
                            // product code, written as 0x plus four hex digits, maps to a card
                            // type, and a known type is reported as found in slot 1. Any exception
                            // from this read or mapping, including ElementAt on an empty scan
                            // list, is caught and only logged.
                            FunctionCardSlotType functionCardSlotType = ("0x" + asStructureScanFunctionCard.AsStructureScanFunctionCardInfoList.ElementAt(0).ProductCode.ToString("X4")).GetEnumValueFromProductCode<FunctionCardSlotType>();
                            if (functionCardSlotType != FunctionCardSlotType.None)
                            {
                                string result = string.Format(UserInterface.FunctionCardError1, 1, functionCardSlotType.GetDisplayName());
                                return MyResult<VM_DdfDiagnosisAsCustomMessage>.OK(new VM_DdfDiagnosisAsCustomMessage(_nodeInfoShell, _nodeId, bid, sid, _moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name, asErrorLogItem, result));
                            }
                        }
                        catch
                        {
                            // Logged only when the list has an entry, since an empty list has no
                            // product code to print.
                            if (asStructureScanFunctionCard.AsStructureScanFunctionCardInfoList.Any())
                            {
                                Log.Write(Level.Debug, "尚未支援的功能卡產品代碼：0x" + asStructureScanFunctionCard.AsStructureScanFunctionCardInfoList.ElementAt(0).ProductCode.ToString("X4"));
                            }
                        }

                        // From here the hardware entry compared is index 1, while functionCardSlot
                        // is still the project slot chosen by the original index.
                        slotIndex = 1;
                    }
                }

                FunctionCardSlotType FunctionCardSlotType_ProjectFile = functionCardSlot.Type;

                // slotIndex不為0表示跳過Slot1的判斷 //
                if (slotIndex >= asStructureScanFunctionCard.CardSlotAmount)
                {
                    // An index at or past CardSlotAmount has no scanned entry to compare; for
                    // example, with CardSlotAmount 1 an index of 1 reports nothing.
                    return MyResult<VM_DdfDiagnosisAsCustomMessage>.Failure(string.Empty);
                }
                try
                {
                    FunctionCardSlotType FunctionCardSlotType_HW = ("0x" + asStructureScanFunctionCard.AsStructureScanFunctionCardInfoList.ElementAt(slotIndex).ProductCode.ToString("X4")).GetEnumValueFromProductCode<FunctionCardSlotType>();

                    // Equal types on both sides report nothing and fall through to the final
                    // failure.
                    if (FunctionCardSlotType_ProjectFile != FunctionCardSlotType_HW)
                    {
                        if (FunctionCardSlotType_ProjectFile == FunctionCardSlotType.None && FunctionCardSlotType_HW != FunctionCardSlotType.None)
                        {
                            // 機能卡特例 //
                            if (slotIndex == 0 && SolsaVel.Network.DeviceBase.FunctionCardMap.IsTwoSlotFunctionCard(FunctionCardSlotType_HW))
                            {
                                // A two-slot card found at index 0 while the project slot is empty
                                // reports nothing.
                                return MyResult<VM_DdfDiagnosisAsCustomMessage>.Failure(string.Empty);
                            }
                            // Slot numbers in this message are one-based, so index 0 shows slot 1.
                            string result = string.Format(UserInterface.FunctionCardError1, slotIndex + 1, FunctionCardSlotType_HW.GetDisplayName());
                            return MyResult<VM_DdfDiagnosisAsCustomMessage>.OK(new VM_DdfDiagnosisAsCustomMessage(_nodeInfoShell, _nodeId, bid, sid, _moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name, asErrorLogItem, result));
                        }
                        else if (FunctionCardSlotType_ProjectFile != FunctionCardSlotType.None && FunctionCardSlotType_HW == FunctionCardSlotType.None)
                        {
                            string result = string.Empty;

                            //AS00SCM功能卡
                            if (_moduleBase.FieldBus.HardwareConfiguration.FunctionCardBehavior.FunctionCardBox.Type == FunctionCardBoxType.IntegratedContainSubModule)
                            {
                                // Integrated boxes that contain sub-modules number slots as index
                                // plus one; other boxes use index plus two, so index 0 shows slot
                                // 2.
                                result = string.Format(UserInterface.FunctionCardError2, slotIndex + 1, FunctionCardSlotType_ProjectFile.GetDisplayName());
                            }
                            else
                            {
                                result = string.Format(UserInterface.FunctionCardError2, slotIndex + 2, FunctionCardSlotType_ProjectFile.GetDisplayName());
                            }
                            return MyResult<VM_DdfDiagnosisAsCustomMessage>.OK(new VM_DdfDiagnosisAsCustomMessage(_nodeInfoShell, _nodeId, bid, sid, _moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name, asErrorLogItem, result));
                        }
                        else if (FunctionCardSlotType_ProjectFile != FunctionCardSlotType.None && FunctionCardSlotType_HW != FunctionCardSlotType.None)
                        {
                            string result = string.Empty;

                            //AS00SCM功能卡
                            if (_moduleBase.FieldBus.HardwareConfiguration.FunctionCardBehavior.FunctionCardBox.Type == FunctionCardBoxType.IntegratedContainSubModule)
                            {
                                // Uses the same slot numbering as the missing-card case, and the
                                // message gets both the configured and the found card names.
                                result = string.Format(UserInterface.FunctionCardError3, slotIndex + 1, FunctionCardSlotType_ProjectFile.GetDisplayName(), FunctionCardSlotType_HW.GetDisplayName());
                            }
                            else
                            {
                                result = string.Format(UserInterface.FunctionCardError3, slotIndex + 2, FunctionCardSlotType_ProjectFile.GetDisplayName(), FunctionCardSlotType_HW.GetDisplayName());
                            }
                            return MyResult<VM_DdfDiagnosisAsCustomMessage>.OK(new VM_DdfDiagnosisAsCustomMessage(_nodeInfoShell, _nodeId, bid, sid, _moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name, asErrorLogItem, result));
                        }
                    }
                }
                catch
                {
                    // Product codes that the mapping cannot convert end up here, are logged, and
                    // yield no message.
                    Log.Write(Level.Debug, "尚未支援的功能卡產品代碼：0x" + asStructureScanFunctionCard.AsStructureScanFunctionCardInfoList.ElementAt(slotIndex).ProductCode.ToString("X4"));
                }

                return MyResult<VM_DdfDiagnosisAsCustomMessage>.Failure(string.Empty);
            }
        }
    }//Class end
}//Namespace end
