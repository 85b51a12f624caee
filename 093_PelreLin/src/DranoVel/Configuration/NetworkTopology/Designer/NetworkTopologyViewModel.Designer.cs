using DevExpress.Xpf.Diagram;
using PelreLin.DranoVel.Communication.Eip;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.NetworkTopology.Base;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    public partial class NetworkTopologyViewModel : PelreLin.DranoVel.Configuration.NetworkTopology.Base.NetworkTopologyViewModel, INetworkFileInfo, IDisposable, PelreLin.DranoVel.UIFramework.Commands.ICommandRerouter
    {
        #region ClonedFunctionCard
        public void CheckAndUpdateCPUFunctionCard(IControllerModuleBase controllerModule)
        {
            var curCPU = NetworkDevices.FirstOrDefault(networkNode => networkNode.ControllerModule == controllerModule);

            if (curCPU is not null)
            {
                DiagramContainer containerOfCurCPU = Items.OfType<DiagramContainer>().FirstOrDefault(diagram => diagram.IsCPUContainer()
                                                                                                             && (diagram.Uid == curCPU.DeviceId));

                curCPU.ControllerModule ??= (ControllerModuleBase)controllerModule;

                if (curCPU.ControllerModule.IsSupportExtenCard)
                {
                    for (int i = 0; i < controllerModule.FunctionCardManager.CardSlotQuan; i++)
                    {
                        if (IsSyncPLCSingleCardCase)
                        {
                            if (controllerModule.FunctionCardManager.UpdateCardIdx != i) continue;
                        }
                        FuncCardPortInfo funcCardPortInfo = controllerModule.FunctionCardManager.GetFCInfoBySlot(i);

                        if (funcCardPortInfo.UserSelectItem.ModuleName == "None")
                        {
                            NetworkFunctionCardInfo oldNetworkFunctionCardInfo = curCPU.NetworkFunctionCardInfoList.FirstOrDefault(functionCard => functionCard.SlotId == i);

                            // Update funcCard od CPU to None -> remove old funcCardnetworkInfo from CPU
                            if (oldNetworkFunctionCardInfo is not null)
                            {
                                // remove cpu's funcCardNetworkInfo
                                curCPU.NetworkFunctionCardInfoList.Remove(oldNetworkFunctionCardInfo);

                                // remove shape of FuncCard node
                                DeleteFunctionCardPortOfCPU(curCPU, containerOfCurCPU, oldNetworkFunctionCardInfo);
                            }
                        }
                        else
                        {
                            bool sameType = false;

                            NetworkFunctionCardInfo newNetworkFunctionCardInfo = curCPU.NetworkFunctionCardInfoList.FirstOrDefault(functionCard => functionCard.SlotId == i);

                            if (newNetworkFunctionCardInfo is null)
                            {
                                curCPU.NetworkFunctionCardInfoList.Add(new NetworkFunctionCardInfo()
                                {
                                    SlotId = i,
                                    FunctionCardName = funcCardPortInfo.UserSelectItem.ModuleName // Initialize as default
                                });
                            }
                            else if (funcCardPortInfo.UserSelectItem.ModuleName != newNetworkFunctionCardInfo.FunctionCardName)
                            {
                                if (funcCardPortInfo.UserSelectItem.NetworkInfoManager.NetworkInfoCollectionDict.Count > 0)
                                {
                                    newNetworkFunctionCardInfo.FunctionCardName = funcCardPortInfo.UserSelectItem.ModuleName;
                                }
                                else
                                {
                                    curCPU.NetworkFunctionCardInfoList.Remove(newNetworkFunctionCardInfo);
                                }

                                DeleteFunctionCardPortOfCPU(curCPU, containerOfCurCPU, newNetworkFunctionCardInfo);
                            }
                            else
                            {
                                sameType = true;
                            }

                            if (!sameType || !FirstOpenAfterLoadedFile)
                            {
                                if(funcCardPortInfo.UserSelectItem.NetworkInfoManager.NetworkInfoCollectionDict.Count > 0)
                                {
                                    IParametersUnit parametersUnitOfCPU = NetworkModelMappedIDeviceDic[curCPU]?.FunctionNode["ParameterSetting"] as IParametersUnit;
                                    bool isCanUploadOrHwScanCase = false;

                                    // Edit a default singleton NetworkInfoCollection by our observers. DON'T DELETE CLONEDNETWORK INFOS HERE TO KEEP COMPLETE SITUATION!!
                                    funcCardPortInfo.UserSelectItem.NetworkInfoManager.ResetNetworkInfoToDefault();
                                    KeyValuePair<int, NetworkInfoCollection> singletonNetworkInfoCollection = funcCardPortInfo.UserSelectItem.NetworkInfoManager.NetworkInfoCollectionDict.FirstOrDefault();

                                    // Watch-out: First func card has two single NetworkInfoCollections ( EIP & modbus TCP ) 
                                    // so it need to use "NetworkInfoCollection.Equals(networkInfoCollection)" to
                                    // make sure NetworkInfoCollection exists.
                                    if (!curCPU.NetworkInfoCollectionDict.ContainsValue(singletonNetworkInfoCollection.Value))
                                    {
                                        foreach (NetworkInfo networkInfo in singletonNetworkInfoCollection.Value)
                                        {
                                            networkInfo.Name = funcCardPortInfo?.UserSelectItem?.ExtensionNo;
                                        }

                                        int newPortId;
                                        if (!sameType)
                                        {
                                            // update data in Dictionary of Network Info after selection of Card
                                            // 去除重複的port id
                                            newNetworkFunctionCardInfo = curCPU.NetworkFunctionCardInfoList.FirstOrDefault(functionCard => functionCard.SlotId == i);
                                            int nonRepeatingPortId = NetworkDataAPI.GetPlcFunctionCardNonRepeatingPortId(curCPU, newNetworkFunctionCardInfo);

                                            newNetworkFunctionCardInfo.PortId = nonRepeatingPortId;
                                            curCPU.NetworkInfoCollectionDict.Add(nonRepeatingPortId, singletonNetworkInfoCollection.Value);
                                            
                                            newPortId = nonRepeatingPortId;
                                        }
                                        else
                                        {
                                            // Solution : use network function card's info to get correct port id.
                                            newNetworkFunctionCardInfo = curCPU.NetworkFunctionCardInfoList.FirstOrDefault(functionCard => functionCard.SlotId == i);
                                            newPortId = newNetworkFunctionCardInfo.PortId;
                                        }

                                        if (containerOfCurCPU is not null)
                                        {
                                            if ((singletonNetworkInfoCollection.Value.FirstOrDefault()).FieldbusType is FieldbusType.ModbusTcp)
                                            {
                                                NetworkInfo eipNwInfo = funcCardPortInfo.UserSelectItem.NetworkInfoManager.NetworkInfoCollectionDict.LastOrDefault().Value.FirstOrDefault();
                                                eipNwInfo.Name = funcCardPortInfo?.UserSelectItem?.ExtensionNo;

                                                if (!curCPU.NetworkInfoCollectionDict[newPortId].Any(info => info.FieldbusType == FieldbusType.EtherNetIP))
                                                {
                                                    curCPU.NetworkInfoCollectionDict[newPortId].FirstOrDefault().DefaultIPAddress = eipNwInfo.DefaultIPAddress;
                                                    curCPU.NetworkInfoCollectionDict[newPortId].Add(eipNwInfo);
                                                }
                                            }

                                            UpdatePortsInCPUContainers(curCPU, containerOfCurCPU, 
                                                                      ((KeyValuePair<int, NetworkInfoCollection>)(
                                                                        curCPU.NetworkInfoCollectionDict.FirstOrDefault(
                                                                            dict => dict.Value.FirstOrDefault().FieldbusType == FieldbusType.EtherNetIP))), true);
                                        }

                                        // 新功能卡插入或更换功能卡 UploadPLC發現CANopen Master/Slave參數設定與網路拓譜模型不同 Sync後模型參數須同步
                                        if ((singletonNetworkInfoCollection.Value.FirstOrDefault()).FieldbusType == FieldbusType.CANopen)
                                        {
                                            // id屬性同步
                                            SubscribeParaByAddress(parametersUnitOfCPU, NwRelatedParasAddress.CAN_NodeID_Master, curCPU.DeviceId, newPortId);
                                            SubscribeParaByAddress(parametersUnitOfCPU, NwRelatedParasAddress.CAN_SlaveList, curCPU.DeviceId, newPortId);
                                            SubscribeParaByAddress(parametersUnitOfCPU, NwRelatedParasAddress.CAN_NodeIDTable, curCPU.DeviceId, newPortId);

                                            InitCANopenNetworkInfos(curCPU, FirstOpenAfterLoadedFile);

                                            UpdateNetworkDeviceTableRowDatas(curCPU, FieldbusType.CANopen);

                                            if (containerOfCurCPU != null)
                                            {
                                                // 同步到CANopen多頁簽
                                                DeviceMultiTableViewModel canMasterViewModel = this.NetworkTableViewModel.DeviceMultiTableViewDict[curCPU.DeviceId].DataContext as DeviceMultiTableViewModel;
                                                if (canMasterViewModel.CANMultiTableVM?.MasterPropertyVM is not null)
                                                {
                                                    canMasterViewModel.CANMultiTableVM.MasterPropertyVM.PropertyChanged -= MasterPropertyVM_PropertyChanged;
                                                    canMasterViewModel.CANMultiTableVM.MasterPropertyVM.PropertyChanged += MasterPropertyVM_PropertyChanged;
                                                }
                                                else if (canMasterViewModel.CANMultiTableVM?.SlavePropertyVM is not null)
                                                {
                                                    canMasterViewModel.CANMultiTableVM.SlavePropertyVM.PropertyChanged -= SlavePropertyVM_PropertyChanged;
                                                    canMasterViewModel.CANMultiTableVM.SlavePropertyVM.PropertyChanged += SlavePropertyVM_PropertyChanged;
                                                }
                                            }
                                        }
                                        else if ((singletonNetworkInfoCollection.Value.FirstOrDefault()).FieldbusType == FieldbusType.COM2)
                                        {
                                            if (FirstOpenAfterLoadedFile)
                                                CheckAndGetNonDuplicateStationId(curCPU, FieldbusType.COM2, newPortId);

                                            if (newNetworkFunctionCardInfo.SlotId == 0)
                                            {
                                                SubscribeParaByAddress(parametersUnitOfCPU, NwRelatedParasAddress.Card1_Protocol_COM2, curCPU.DeviceId, newPortId);
                                                SubscribeParaByAddress(parametersUnitOfCPU, NwRelatedParasAddress.Card1_TX_DtBit_COM2, curCPU.DeviceId, newPortId);
                                                SubscribeParaByAddress(parametersUnitOfCPU, NwRelatedParasAddress.Card1_Parity_COM2, curCPU.DeviceId, newPortId);
                                                SubscribeParaByAddress(parametersUnitOfCPU, NwRelatedParasAddress.Card1_TX_StopBit_COM2, curCPU.DeviceId, newPortId);
                                                SubscribeParaByAddress(parametersUnitOfCPU, NwRelatedParasAddress.Card1_COM2_BR, curCPU.DeviceId, newPortId);
                                            }
                                            else if (newNetworkFunctionCardInfo.SlotId == 1)
                                            {
                                                SubscribeParaByAddress(parametersUnitOfCPU, NwRelatedParasAddress.Card2_Protocol_COM2, curCPU.DeviceId, newPortId);
                                                SubscribeParaByAddress(parametersUnitOfCPU, NwRelatedParasAddress.Card2_TX_DtBit_COM2, curCPU.DeviceId, newPortId);
                                                SubscribeParaByAddress(parametersUnitOfCPU, NwRelatedParasAddress.Card2_Parity_COM2, curCPU.DeviceId, newPortId);
                                                SubscribeParaByAddress(parametersUnitOfCPU, NwRelatedParasAddress.Card2_TX_StopBit_COM2, curCPU.DeviceId, newPortId);
                                                SubscribeParaByAddress(parametersUnitOfCPU, NwRelatedParasAddress.Card2_COM2_BR, curCPU.DeviceId, newPortId);
                                            }

                                            if (containerOfCurCPU is not null && !isHwScanOrUploadCase_ClonedFunctionCard)
                                            {
                                                NetworkInfo networkInfo = NetworkDataAPI.GetNetworkInfoList(curCPU, newPortId, FieldbusType.COM2).FirstOrDefault();
                                                DiagramShape curFuncPortShape = containerOfCurCPU.Items.OfType<DiagramShape>()
                                                                                                       .FirstOrDefault(shape => shape.Uid.Contains($"{curCPU.DeviceId}{SLASH}{newPortId}"));
                                                UpdatePortUIAndParaSetting(curFuncPortShape, networkInfo.StationInfo);
                                            }
                                        }
                                        else if (singletonNetworkInfoCollection.Value.FirstOrDefault().FieldbusType == FieldbusType.ModbusTcp)
                                        {
                                            NetworkInfo eipNwInfo = funcCardPortInfo.UserSelectItem.NetworkInfoManager.NetworkInfoCollectionDict.LastOrDefault().Value.FirstOrDefault();
                                            eipNwInfo.Name = funcCardPortInfo?.UserSelectItem?.ExtensionNo;

                                            if (!curCPU.NetworkInfoCollectionDict[newPortId].Any(info => info.FieldbusType == FieldbusType.EtherNetIP))
                                            {
                                                curCPU.NetworkInfoCollectionDict[newPortId].FirstOrDefault().DefaultIPAddress = eipNwInfo.DefaultIPAddress;
                                                curCPU.NetworkInfoCollectionDict[newPortId].Add(eipNwInfo);
                                            }

                                            // ModbusTCP-NodeID
                                            IParameterItem SettingAddressOfFuncCardMBTCP = NetworkParameterItemHelper.GetNetworkParameter(parametersUnitOfCPU, NwRelatedParasAddress.FuncCard1_NodeAddress_Modbus_Tcp);
                                            foreach (var networkInfo in curCPU.NetworkInfoCollectionDict[newPortId])
                                            {
                                                networkInfo.IPAddress = SettingAddressOfFuncCardMBTCP.BufferValueText;
                                            }

                                            if (FirstOpenAfterLoadedFile)
                                            {
                                                CheckAndGetNonDuplicateNetworkInfo(ref curCPU, newPortId);
                                            }

                                            SubscribeParaByAddress(parametersUnitOfCPU, NwRelatedParasAddress.FuncCard1_NodeAddress_Modbus_Tcp, curCPU.DeviceId, newPortId);

                                            if (containerOfCurCPU is not null)
                                            {
                                                NetworkInfo networkInfo = NetworkDataAPI.GetNetworkInfoList(curCPU, newPortId, FieldbusType.ModbusTcp).FirstOrDefault();
                                                DiagramShape curFuncPortShape = containerOfCurCPU.Items.OfType<DiagramShape>()
                                                                                                       .FirstOrDefault(shape => shape.Uid.Contains($"{curCPU.DeviceId}{SLASH}{newPortId}"));
                                                UpdatePortUIAndParaSetting(curFuncPortShape, networkInfo.IPAddress);
                                            }
                                        }

                                        // Note that "RecoverFunctionCardConnInfos" Only used when we update Function Card
                                        // there is the none-exist shape on topology that we just delete but retain her neighbors
                                        isCanUploadOrHwScanCase = RecoverFunctionCardConnInfos(curCPU, containerOfCurCPU, i, funcCardPortInfo, newPortId);
                                    }

                                    UpdateNetworkDeviceTableRowDatas(curCPU, null);

                                    // get ready for updating info
                                    NetworkTableViewModel.UpdateFocus(curCPU);

                                    if (FirstOpenAfterLoadedFile && !isCanUploadOrHwScanCase)
                                    {
                                        DoUpdateDeviceNWInfoOnNetwork(NetworkModelMappedIDeviceDic[curCPU], curCPU);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private bool RecoverFunctionCardConnInfos(NetworkNodeInfo curCPU, DiagramContainer containerOfCurCPU, int i, FuncCardPortInfo funcCardPortInfo, int portId)
        {
            bool isHwScanOrUploadCase = false;

            // Remove the func card cloned Dictionary and it's func module connections of CPU
            var curConnPairOfCPU = curCPU.ClonedFunctionCardConnectionInfos.FirstOrDefault(pair => pair.Key.SlotId == i &&
                                                                                              pair.Key.FunctionCardName == funcCardPortInfo.UserSelectItem.ModuleName);
            if (curConnPairOfCPU.Key is not null && curConnPairOfCPU.Value is not null)
            {
                ConnectionInfo curConnInfo = curConnPairOfCPU.Value as ConnectionInfo;

                //Note: New NetworkInfoCollection isn't including connection of port -> it's must be belong to func card
                if (curConnInfo?.ClonedNetworkInfos is not null)
                {
                    if (curConnInfo?.ClonedNetworkInfos.Count > 0)
                    {
                        isHwScanOrUploadCase = true;

                        NetworkLineInfo nwLineModel = NetworkLines.FirstOrDefault(line => line.NetworkLineID == curConnInfo.ID);

                        if (nwLineModel.DeviceIndexDictionary.Count == 0)
                        {
                            Dictionary<string, int> whiteDevice = new Dictionary<string, int>() { };
                            NetworkLineInfo nwLineInfo;
                            nwLineInfo = SetHorizontalNWLineModel(((NetworkInfo)(curConnInfo.ClonedNetworkInfos.FirstOrDefault())).FieldbusType, whiteDevice);
                            SetNetworkLineConnectorByModel(nwLineInfo);
                            nwLineModel = nwLineInfo;
                        }

                        if (nwLineModel.DeviceIndexDictionary.ContainsKey(curCPU.DeviceId))
                        {
                            return false;
                        }
                        // add PortId to NetworkLine Model
                        nwLineModel.DeviceIndexDictionary.Add(curCPU.DeviceId, portId);

                        //Check device key has existed in the network info dictionary
                        if (curCPU.NetworkInfoCollectionDict.ContainsKey(portId))
                        {
                            /* 「ConnectionInfo」- 單一連線中對齊的兩端Port的模型資訊組合
                             * 1. 用在存取 ConnectedPort 的版型參數
                               2. 作為網路拓譜線的Tag，讓可Apply的模型不在連線中
                             * Ref : PanelDiagramView class
                            */
                            // Change values & clean up others of NetworkInfoCollection of "Same" port
                            curConnInfo.ConnectedPortInfoCollection = new NetworkInfoCollection();
                            foreach (NetworkInfo networkInfo in curConnInfo.ClonedNetworkInfos)
                            {
                                curConnInfo.ConnectedPortInfoCollection.Add(networkInfo);
                            }

                            curCPU.NetworkInfoCollectionDict[portId] = curConnInfo.ConnectedPortInfoCollection;

                            if (containerOfCurCPU is not null)
                            {
                                //Update CPU DiagramContainer UI
                                DiagramShape curFuncPortShape = containerOfCurCPU.Items.OfType<DiagramShape>()
                                                                                       .FirstOrDefault(shape => shape.Uid.Contains($"{curCPU.DeviceId}{SLASH}{portId}"));
                                NetworkInfo networkInfo = NetworkDataAPI.GetNetworkInfoList(curCPU, portId).FirstOrDefault();

                                if (curFuncPortShape is not null && networkInfo is not null)
                                {
                                    if (networkInfo.FieldbusType == FieldbusType.CANopen)
                                    {
                                        UpdateCANopenMultiTabNodeId(curCPU.DeviceId, networkInfo.StationInfo);
                                    }

                                    UpdatePortUIAndParaSetting(curFuncPortShape, networkInfo.StationInfo);
                                }
                            }
                        }

                        curConnInfo.PortID = portId;

                        NetworkDataAPI.SetConnectionStatus(portId, nwLineModel, curCPU);

                        DiagramConnector line = Items.OfType<DiagramConnector>().FirstOrDefault(conn => conn.Uid == nwLineModel.NetworkLineID);

                        if (line is not null)
                        {
                            ConnectVerticalLineWithConnInfo(line, curCPU, nwLineModel, curConnInfo);
                        }

                        CreateTreeNodeEvent?.Invoke(nwLineModel);
                    }
                }

                curCPU.ClonedFunctionCardConnectionInfos.Remove(curConnPairOfCPU.Key);
            }

            return isHwScanOrUploadCase;
        }

        #endregion
    }
}
