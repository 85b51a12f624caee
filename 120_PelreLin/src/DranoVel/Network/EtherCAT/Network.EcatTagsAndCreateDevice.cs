/*
 * Lays out every slave's assigned PDO entries onto consecutive AR word addresses to build the
 * EtherCAT tag table, and keeps cached copies of the tag table, device addressing and AR variable
 * list so change events fire only when a rebuild differs. It also picks station addresses for new
 * devices and their sub-devices: it starts just above the highest address in use and wraps around
 * to the lower free ones. OnECatTagChanged runs the addressing check, then the AR variable check,
 * then the tag comparison. The virtual hooks for the address list, allow lists and insert
 * confirmation accept everything unless a subclass overrides them.
 */
using PelreLin.DranoVel.Network.EtherCAT.IoMapping;
using PelreLin.DranoVel.Network.EtherCAT.OverwriteSettingFromXml;
using PelreLin.DranoVel.Network.EtherCAT.Pdo;
using SolsaVel;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.DescriptionFile.Structure;
using SolsaVel.Language;
using SolsaVel.Network.Structure;
using DraneZa;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace PelreLin.DranoVel.Network.EtherCAT
{
    public partial class Network : NetworkBase
    {
        /// <summary>
        /// Visits the slaves in the given order and, per slave, lays out TxPdo mappings before
        /// RxPdo mappings. Each mapping takes ceil(BitLen/16) words from a running offset that
        /// starts at FirmwareIomappingOffset. Only mappings with a Symbol become tags. Their keys
        /// run 0,1,2… through secName, so on return secName equals the tag count. Example: offset
        /// 100 and entries of 16, 1 and 32 bits give AR100, AR101.0 and AR102, and addressLength is
        /// 104. When the callback fails, the dictionary is still filled but Failure is returned
        /// with the first error, and the out values are set either way.
        /// </summary>
        protected virtual MyResult<Dictionary<int, EcatTagInfo>> AppendECatTagData(List<NodeInfo_ECAT_DeviceBase> orderSlaves, Func<NodeInfo_ECAT_DeviceBase, IoMappingInfo, string, int, MyResult> appendData, out int secName, out int startAddress, out int addressLength)
        {
            var dic = new Dictionary<int, EcatTagInfo>();
            secName = 0;
            var offset = FirmwareIomappingOffset;
            startAddress = offset; //2025/08/29 偏移量
            // These hold the first callback failure only; later tags skip the callback once it is
            // false.
            bool isAppendDataSucceed = true;
            string appendDataErrorMessage = string.Empty;

            foreach (var slave in orderSlaves)
            {

                List<IoMappingInfo> ioMappings = new List<IoMappingInfo>();

                // 2024/01/24 OB 不會依據 Index 進行排序，遂修改為先插入非 DependingSlotIndex 的 IoMapping
                // 先處理 TxPdo
                foreach (var pdo in slave.PdoMappingImpl.TxPdos.Where(x => x.IsAssigned && x.DependingSlotIndex == null))
                {
                    ReorderIoMapping(slave, out var tmpIoMappings, pdo);
                    ioMappings.AddRange(tmpIoMappings);
                }

                // Within Tx and within Rx, PDOs that have a DependingSlotIndex go after those
                // without one, so slot-bound entries get the higher addresses.
                foreach (var pdo in slave.PdoMappingImpl.TxPdos.Where(x => x.IsAssigned && x.DependingSlotIndex != null))
                {
                    ReorderIoMapping(slave, out var tmpIoMappings, pdo);
                    ioMappings.AddRange(tmpIoMappings);
                }

                // 再處理 RxPdo
                foreach (var pdo in slave.PdoMappingImpl.RxPdos.Where(x => x.IsAssigned && x.DependingSlotIndex == null))
                {
                    ReorderIoMapping(slave, out var tmpIoMappings, pdo);
                    ioMappings.AddRange(tmpIoMappings);
                }

                foreach (var pdo in slave.PdoMappingImpl.RxPdos.Where(x => x.IsAssigned && x.DependingSlotIndex != null))
                {
                    ReorderIoMapping(slave, out var tmpIoMappings, pdo);
                    ioMappings.AddRange(tmpIoMappings);
                }

                foreach (var ioMapping in ioMappings)
                {

                    // 2024/04/01, 由 User 需求增加 0.y 機制
                    string address = "AR" + offset.ToString(); //2025/08/29 偏移量                
                    int tmpStartAddr = offset;
                    short bitExt = -1;
                    // A bit-typed entry is given ".0" and bitExt 0, and other types keep bitExt
                    // -1. A bit still uses a full word, so two BOOLs in a row land on ARn.0 and
                    // ARn+1.0.
                    if (ioMapping.DataType.ToString() == "BOOL" || ioMapping.DataType.ToString() == "BIT")
                    {
                        address += ".0";
                        bitExt = 0;
                    }
                    // 配合 2024/01/29 增加完整的 DWord 存取機制
                    int len = Math.DivRem(ioMapping.BitLen, 16, out var remain);
                    if (remain == 0)
                    {
                        offset += len; // remain = 0, 傳入 16 整數倍時，佔用 word 數為 n
                    }
                    else
                    {
                        offset += len + 1; // remain != 0, 非 16 整數倍時，佔用 word 數為 n + 1
                    }

                    // The offset has already moved on, so an entry with no Symbol still takes up
                    // its words but gets no tag and no secName.
                    if (!string.IsNullOrWhiteSpace(ioMapping.Symbol))
                    {
                        // The key is secName, which only grows, so Add never meets a duplicate
                        // key.
                        dic.Add(secName, new EcatTagInfo(
                            $"{ioMapping.DeviceName}[{ioMapping.StationAddress}]", ioMapping.StationAddress.ToString()
                            , ioMapping.Name, address, ioMapping.DataType, ioMapping.Symbol, ioMapping.Comment
                            , tmpStartAddr
                            , bitExt
                            , ioMapping.BitLen
                            ));
                        if (appendData != null && isAppendDataSucceed)
                        {
                            var appendResult = appendData(slave, ioMapping, address, secName);
                            if (!appendResult.Result)
                            {
                                isAppendDataSucceed = false;
                                appendDataErrorMessage = appendResult.ErrorMessage;
                            }
                        }


                        secName++;
                    }
                }
            }
            // This is the end offset, not the distance from startAddress, so it includes the
            // firmware offset.
            addressLength = offset;
            if (!isAppendDataSucceed)
            {
                return MyResult<Dictionary<int, EcatTagInfo>>.Failure(appendDataErrorMessage);
            }

            return MyResult<Dictionary<int, EcatTagInfo>>.OK(dic);
        }

        /// <summary>
        /// Builds fresh copies of one PDO's IoMappings, ordered by the PDO's entry list rather than
        /// by storage order. It skips entries with Index 0 and entries marked Remove, and drops any
        /// mapping that has no matching entry. BitLen comes from the matched entry, not from the
        /// stored mapping.
        /// </summary>
        static void ReorderIoMapping(NodeInfo_ECAT_DeviceBase orderSlave, out List<IoMappingInfo> ioMappings, PdoInfo pdo)
        {
            ioMappings = new List<IoMappingInfo>();
            // Narrows the candidates to this PDO once, so the per-entry search and the removal
            // below work on a small list.
            var tmpMappings = orderSlave.IoMappingImpl.IoMappings.Where(x => x.PdoIndex == pdo.Index).ToList();
            // Io Entry 按照作業手冊調整排序
            foreach (var entries in pdo.PdoEntries.Where(x => x.Index != 0 && x.ModifySymbol != ModifySymbol.Remove))
            {
                var tmpMapping = tmpMappings.FirstOrDefault(x => x.PdoIndex == pdo.Index && x.PdoEntryIndex == entries.Index && x.PdoEntrySubIndex == entries.Subindex);
                if (tmpMapping != null)
                {
                    // BitLen 要從 PdoEntries 重新找，因 IoMapping 在 1.6.1 後不直接儲存 BitLen
                    ioMappings.Add(
                        new IoMappingInfo(new Guid(), tmpMapping.PdoIndex, tmpMapping.PdoEntryIndex, tmpMapping.PdoEntrySubIndex, orderSlave.IoMapping)
                        {
                            Name = tmpMapping.Name,
                            PdoEntryName = tmpMapping.PdoEntryName,
                            DependingSlotIndex = tmpMapping.DependingSlotIndex,
                            PdoName = tmpMapping.PdoName,
                            EntryName = tmpMapping.EntryName,
                            DataType = tmpMapping.DataType,
                            Offset = tmpMapping.Offset,
                            BitLen = entries.BitLen,
                            Symbol = tmpMapping.Symbol,
                            Comment = tmpMapping.Comment
                        });
                    // Removing the match means that when two entries share an index and subindex,
                    // the second is paired with the next stored mapping and does not reuse the
                    // first.
                    tmpMappings.Remove(tmpMapping);
                }
            }
        }

        /// <summary>
        /// The base ignores the ESI device and uses the shared allocation rule; overrides can
        /// restrict addresses by device type.
        /// </summary>
        protected virtual MyResult<List<uint>> GetAvailableAddrList(IDevice esiInfo = null)
        {
            return BasicGetAvailableAddrList();
        }

        /// <summary>
        /// Candidates are 1..MAX_DEVICES, rotated to start at the highest used station address plus
        /// one, or at 1001 with no slaves, then cleared of addresses in use. Example with a limit
        /// of 5 and slaves at 2 and 4: the start is 5, the rotation is [5,1,2,3,4] and the result
        /// is [5,1,3]. The method fails only when every address is taken.
        /// </summary>
        protected MyResult<List<uint>> BasicGetAvailableAddrList()
        {
            var preferredStart = 1001;
            var availableAddrList = Enumerable.Range(1, MAX_DEVICES).Select(x => (uint)x).ToList();
            if (Slaves.Any()) preferredStart = (int)Slaves.Max(x => x.Information.StationAddress) + 1;

            var preferredAddrList = availableAddrList.Where(x => x >= preferredStart).ToList();
            preferredAddrList.AddRange(availableAddrList.Where(x => x < preferredStart));

            var existAddr = Slaves.Select(x => x.Information.StationAddress);

            preferredAddrList = preferredAddrList.Except(existAddr).ToList();
            if (!preferredAddrList.Any())
            {
                return MyResult<List<uint>>.Failure(string.Format(Message_EtherCAT.ErrorSlavesCountExceedsLimit, availableAddrList.Count));
            }
            return MyResult<List<uint>>.OK(preferredAddrList);
        }

        /// <summary>
        /// With no message box service this answers Yes without asking; otherwise it shows the
        /// limit error followed by the offer to insert only count devices.
        /// </summary>
        protected virtual MyDialogResult AskToContinueInsertDevice(int count, IDevice deviceInfo, NodeInfo_ECAT_Base preNode)
        {
            if (MessageBoxService == null) return MyDialogResult.Yes;

            var message = string.Format(Message_EtherCAT.ErrorSlavesCountExceedsLimit, MAX_DEVICES);
            message += Environment.NewLine;
            message += string.Format(Message_EtherCAT.AskToInsertLess, count);

            return MessageBoxService.ShowDialog(message, SolsaVel.Language.Common.Confirm, MyMessageBoxButtons.YesNo, MyMessageBoxIcon.Question, MyMessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// Gives the main device the first preferred address and its sub-devices the following ones
        /// in order. It therefore needs at least 1 + SubDevices.Count() free addresses, and fails
        /// without placing anything if there are fewer.
        /// </summary>
        protected MyResult<NodeInfo_ECAT_Device> CreateDevice(int deviceId)
        {
            if (!DiaReader.HasEsi(deviceId))
            {
                return MyResult<NodeInfo_ECAT_Device>.Failure(Message_EtherCAT.ErrorCannotFindCorrespondingEsiFile);
            }

            var addrList = GetAvailableAddrList(DiaReader.GetEsiDeviceInfo(deviceId));
            if (!addrList.Result)
            {
                return MyResult<NodeInfo_ECAT_Device>.Failure(addrList.ErrorMessage);
            }

            var preferredAddrList = addrList.ReturnValue;
            // FirstOrDefault is safe here because a successful address list is never empty.
            var createdSlave = new NodeInfo_ECAT_Device(deviceId, addrList.ReturnValue.FirstOrDefault(), OverwriteManager);
            if (preferredAddrList.Count < 1 + createdSlave.SubDevices.Count())
            {
                return MyResult<NodeInfo_ECAT_Device>.Failure(string.Format(Message_EtherCAT.ErrorSlavesCountExceedsLimit, MAX_DEVICES));
            }

            for (int i = 0; i < createdSlave.SubDevices.Count(); i++)
            {
                createdSlave.SubDevices.ElementAt(i).Information.StationAddress = preferredAddrList[i + 1];
            }

            return MyResult<NodeInfo_ECAT_Device>.OK(createdSlave);
        }

        /// <summary>
        /// The base accepts every device; subclasses override this to reject devices.
        /// </summary>
        protected virtual MyResult CheckSlaveInAllowList(NodeInfo_ECAT_Device device)
        {
            return MyResult.OK();
        }

        /// <summary>
        /// The base accepts every ESI device, in the same way as the slave check.
        /// </summary>
        protected virtual MyResult CheckEsiDeviceInAllowList(IEsiDevice esiDevice)
        {
            return MyResult.OK();
        }

        #region IDisposable Support

        /// <summary>
        /// Clear runs only on the first explicit dispose; the base dispose runs on every call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    Clear();
                }
                disposedValue = true;
            }
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Refreshes addressing and AR variables first, then regenerates the tag table and raises
        /// EcatTagsChanged only if the count or the set of tag values differs from the cache.
        /// </summary>
        protected void OnECatTagChanged()
        {
            OnDevicesAddressingChanged();
            OnArAddressesChanged();

            // 檢查 Tag 是否有改變
            var result = GenerateEcatTagInfosBySecName(false);

            // A failed or empty generation returns early, so the cache keeps its old tags and no
            // event is raised.
            if (!result.Result || !result.ReturnValue.Any()) return;

            var newTagList = result.ReturnValue.Keys;
            var originalTagList = _ecatTagInfosBySecName.Keys;

            if (result.ReturnValue.Count() != originalTagList.Count())
            {
                _ecatTagInfosBySecName = result.ReturnValue;
                EcatTagsChanged?.Invoke(this, result.ReturnValue);
                return;
            }

            // Both sides are sorted by EcatTagInfo's own ordering, so only the values are
            // compared. A tag that moves to another secName key without changing its value raises
            // no event.
            var newTags = result.ReturnValue.Values.OrderBy(x => x);
            var originalTags = _ecatTagInfosBySecName.Values.OrderBy(x => x);

            if (!newTags.SequenceEqual(originalTags))
            {
                _ecatTagInfosBySecName = result.ReturnValue;
                EcatTagsChanged?.Invoke(this, result.ReturnValue);
                return;
            }

            // The new dictionary is stored even when nothing differs, so the cached keys follow
            // the latest generation.
            _ecatTagInfosBySecName = result.ReturnValue;
        }

        /// <summary>
        /// Recreates a device from saved project data. With no saved address it allocates the same
        /// way CreateDevice does. Otherwise the saved address goes to the main device, and
        /// subDeviceAddress is read with the main address at index 0 and sub-devices from index 1.
        /// </summary>
        private MyResult<NodeInfo_ECAT_Device> CreateDeviceForProject(int deviceId, uint? address, IEnumerable<uint> subDeviceAddress, Guid? deviceGuid, out IEnumerable<string> warningMessage)
        {
            var warningMessageList = new List<string>();
            warningMessage = warningMessageList;
            if (!DiaReader.HasEsi(deviceId))
            {
                return MyResult<NodeInfo_ECAT_Device>.Failure(Message_EtherCAT.ErrorCannotFindCorrespondingEsiFile);
            }

            uint deviceAddress;
            NodeInfo_ECAT_Device createdSlave;
            if (!address.HasValue)
            {
                // 2024/08/01 此段為安定性檢查，正常 Project 的從站都應該有 Address(大於 1000)
                var addrList = GetAvailableAddrList(DiaReader.GetEsiDeviceInfo(deviceId));
                if (!addrList.Result)
                {
                    return MyResult<NodeInfo_ECAT_Device>.Failure(addrList.ErrorMessage);
                }

                deviceAddress = addrList.ReturnValue.FirstOrDefault();
                var preferredAddrList = addrList.ReturnValue;
                createdSlave = new NodeInfo_ECAT_Device(deviceId, deviceAddress, OverwriteManager);
                if (addrList.ReturnValue.Count < 1 + createdSlave.SubDevices.Count())
                {
                    return MyResult<NodeInfo_ECAT_Device>.Failure(string.Format(Message_EtherCAT.ErrorSlavesCountExceedsLimit, MAX_DEVICES));
                }

                for (int i = 0; i < createdSlave.SubDevices.Count(); i++)
                {
                    createdSlave.SubDevices.ElementAt(i).Information.StationAddress = preferredAddrList[i + 1];
                }
            }
            else
            {
                deviceAddress = address.Value;
                createdSlave = new NodeInfo_ECAT_Device(deviceId, deviceAddress, OverwriteManager);

                // A saved list shorter than 1 + SubDevices.Count() cannot be mapped one-to-one, so
                // all sub-device addresses are allocated again.
                var preferredAddrList = subDeviceAddress.ToList();
                if (preferredAddrList.Count >= 1 + createdSlave.SubDevices.Count())
                {
                    for (int i = 0; i < createdSlave.SubDevices.Count(); i++)
                    {
                        createdSlave.SubDevices.ElementAt(i).Information.StationAddress = preferredAddrList[i + 1];
                    }
                }
                else // 子站數量對不上時，重新分配子站地址
                {
                    // This uses the base rule directly, not the overridable hook, because no ESI
                    // device is passed here.
                    var addrList = BasicGetAvailableAddrList();
                    if (!addrList.Result)
                    {
                        return MyResult<NodeInfo_ECAT_Device>.Failure(addrList.ErrorMessage);
                    }

                    preferredAddrList = addrList.ReturnValue;
                    if (addrList.ReturnValue.Count < 1 + createdSlave.SubDevices.Count())
                    {
                        return MyResult<NodeInfo_ECAT_Device>.Failure(string.Format(Message_EtherCAT.ErrorSlavesCountExceedsLimit, MAX_DEVICES));
                    }

                    for (int i = 0; i < createdSlave.SubDevices.Count(); i++)
                    {
                        createdSlave.SubDevices.ElementAt(i).Information.StationAddress = preferredAddrList[i + 1];
                    }
                }

            }

            return MyResult<NodeInfo_ECAT_Device>.OK(createdSlave);
        }
        //取得動態和靜態的AR
        private void OnArAddressesChanged()
        {

            // Flattens every device's Tx then Rx entries into variable descriptors. It leaves out
            // unassigned or removed PDOs, removed entries, entries with Index 0 and entries with
            // zero bit length, so the list follows exactly what occupies AR space.
            var currentPdoEntryVariableInfo = GetECatDataFlowForArVariable()
                .SelectMany(device =>
                {
                    var esiDevice = device.DeviceInfo.EsiDevice;
                    var txPdos = device.PdoMapping.TxPdos;

                    // 收集並串接所有通過篩選的 TxPdos 和 RxPdos 條目
                    return txPdos
                        .Where(x => x.IsAssigned && x.ModifySymbol != ModifySymbol.Remove) // TxPdos: 條件過濾
                        .SelectMany(pdo =>
                            pdo.PdoEntries
                                .Where(entry => entry.ModifySymbol != ModifySymbol.Remove && entry.Index != 0 && entry.BitLen != 0) // 條目過濾
                                .Select(entry => new PdoEntryVariableInfo(esiDevice, pdo.Index, entry.Index, entry.Subindex, entry.BitLen, entry.Datatype))
                        )
                        .Concat(
                            device.PdoMapping.RxPdos
                                .Where(x => x.IsAssigned && x.ModifySymbol != ModifySymbol.Remove) // RxPdos: 條件過濾
                                .SelectMany(pdo =>
                                    pdo.PdoEntries
                                        .Where(entry => entry.ModifySymbol != ModifySymbol.Remove && entry.Index != 0 && entry.BitLen != 0) // 條目過濾
                                        .Select(entry => new PdoEntryVariableInfo(esiDevice, pdo.Index, entry.Index, entry.Subindex, entry.BitLen, entry.Datatype))
                                )
                        );
                })
                .ToList();

            // SequenceEqual is order-sensitive, so reordering devices or PDOs raises
            // ArAddressesChanged even when the set of entries is the same.
            if (currentPdoEntryVariableInfo.SequenceEqual(CurrentPdoEntryVariableInfos) == false)
            {
                CurrentPdoEntryVariableInfos = currentPdoEntryVariableInfo;
                ArAddressesChanged?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Compares the addressing of every slave reachable from the master's PortB with the cached
        /// list and raises DevicesAddressingChanged only when the sequence differs.
        /// </summary>
        private void OnDevicesAddressingChanged()
        {
            GetECatDataFlow();
            var currentEcatDataFlows = GetAllSlaveConnectedToSpecificPort(MasterNode.PortB, 0)
            .Select(x => new DeviceAddressingInfo(x)).ToList();

            if (currentEcatDataFlows.SequenceEqual(CurrentDataFlow) == false)
            {
                CurrentDataFlow = currentEcatDataFlows;
                DevicesAddressingChanged?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Any property change on any IoMapping entry reruns the full change detection for
        /// addressing, AR variables and tags.
        /// </summary>
        private void IoMapping_EveryIoMappingInfoPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnECatTagChanged();
        }
    }


}
