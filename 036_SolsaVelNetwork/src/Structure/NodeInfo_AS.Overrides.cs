/*
 * Converts an AS-series network node between its in-memory rack and module tree and three other
 * forms. The first is the hardware-configuration packets used for download or online work. The
 * second is the project-file node structure, which it both saves and reloads. The third is legacy
 * HWCONFIG and RTU projects, which it imports. It also validates the node's data exchange tables
 * and runs the hardware compile. It keeps the rack list in step with the main module's group count
 * by adding or removing expansion racks. All of this shares RackInfoList, the main module returned
 * by GetMainModuleBase and the _AutoSyncId counter. Every rack added or cloned here subscribes its
 * module notifications to Compile, so edits to a rack trigger recompilation.
 */
namespace SolsaVel.Network.Structure
{
    using SolsaVel.Common.Communication.Protocol.AS;
    using SolsaVel.Common.CustomUI;
    using SolsaVel.Common.Interface;
    using SolsaVel.Common.Interface.DeviceBase;
    using SolsaVel.Common.Interface.ProjectConverter;
    using SolsaVel.Common.Logger;
    using SolsaVel.Common.Utility;
    using SolsaVel.Define.Enum;
    using SolsaVel.DescriptionFile.Manager;
    using SolsaVel.Network.DeviceBase;
    using SolsaVel.Network.ProjectConverter.HWCONFIG;
    using SolsaVel.ProjectFile.V0008;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// 網路節點 AS Series
    /// </summary>
    public partial class NodeInfo_AS : NodeInfoBase
    {
        #region override functions

        /// <summary>
        /// 轉換為 AS Series 實作類別 : AsRtuPacketHWCONFIGDownload
        /// </summary>
        /// <returns></returns>
        public AsSeriesInfo AsRtuPacketHWCONFIGDownload()
        {
            // Builds the RTU download packet. The first rack supplies the module count, and the
            // checksum and table code are derived from fields filled in earlier in this method.
            AsSeriesInfo retval = new AsSeriesInfo();

            var rackIdArray = this.GetAllRackId();

            // First() throws InvalidOperationException when the node has no rack. MpuModuleAmount
            // below counts only this first rack's modules.
            var moduleIdList = this.GetAllModuleIdByRackId(rackIdArray.First());

            retval.LabelName = this.GetMainModuleBase().FieldBus.HardwareConfiguration.ProductInfo.GetModuleLabelName();
            // Convert.ToByte throws OverflowException if the first rack holds more than 255
            // modules. IOConfigQuantity, on the next line, counts modules across every rack.
            retval.MpuModuleAmount = Convert.ToByte(moduleIdList.Count());
            retval.IOConfigQuantity = (UInt16)this.GetAllModuleId().Count; //機櫃*模組數 (不包含CPU)

            // 每機櫃 RackInfoList.
            retval.RackInfoList = this.CreateAsRtuRackInfoList(rackIdArray);

            // 硬體參數檢體碼 (從機櫃開始計算, 不含 CPU).
            retval.IOConfigChecksum = this.CalculateAllModuleCheckSum(retval.RackInfoList);

            // The enable mask is built from the main module together with every rack id gathered
            // above.
            retval.ModuleEnable = this.GetModuleConfigurationEnable(this.GetMainModuleBase(), rackIdArray);

            // Computed from the whole packet, so it must stay after the rack list, checksum and
            // enable mask are set.
            retval.IOTableCode = (uint)(this.CalculateIOTableCode(retval));

            // The download path asks for a label-name comparison; the online variant below turns
            // it off.
            retval.IsNeedToCompareLabelName = true;

            return retval;
        }

        /// <summary>
        /// 轉換為 AS Series 實作類別 : AsPacketHWCONFIGOnline  因CPU Slot::DataExchange的命令碼一律設為Enable,並將一般模塊的DataExchange的命令碼設enable (Only AS Series at V7)
        /// </summary>
        /// <returns>AS Series 實作類別</returns>
        public AsSeriesInfo AsPacketHWCONFIGOnline()
        {
            // Starts from the non-RTU download packet (AsPacketHWCONFIGDownload), not the RTU one
            // above, then forces extra entries to be sent.
            AsSeriesInfo retval = AsPacketHWCONFIGDownload();

            // Online configuration skips the label-name comparison that download requests.
            retval.IsNeedToCompareLabelName = false;

            // Every CPU-slot parameter is marked for sending, whatever the download packet
            // decided.
            foreach (ParameterInfo hwconfigParameter in retval.CpuSlotInfo.ParameterInfoList)
            {
                hwconfigParameter.IsDownload = true;
            }

            foreach (AsDataExchange dataExchange in retval.CpuSlotInfo.DataExchangeList)
            {
                dataExchange.IsDownload = true;
            }

            // 第一個機櫃則為要 send CPU 的 DataExchange Table(回數位板的 Message Client DATA IN DataExchangeList),8030 現場通訊 MODBUS (ASCII/RTU) 受信確認回應訊息使用
            if (retval.RackInfoList.Count >= 1 && retval.MpuModuleAmount >= 0)
            {
                // The Count check above is what makes indexing element 0 valid; only this first
                // rack is processed.
                var rackInfo = retval.RackInfoList[0];

                for (int i = 0; i < rackInfo.SlotInfoList.Count; i++)
                {
                    var slot = rackInfo.SlotInfoList[i];

                    // Slots without function-card support keep whatever IsDownload values the
                    // download packet gave their data exchanges.
                    if (slot.IsSupportFunctionCard == false)
                    {
                        continue;
                    }

                    foreach (var dataExchange in slot.DataExchangeList)
                    {
                        dataExchange.IsDownload = true;
                    }
                }
            }

            return retval;
        }

        /// <summary>
        /// 取得節點PROJECT檔案結構
        /// </summary>
        /// <returns>節點PROJECT檔案結構</returns>
        public override ProjectNode GetProjectNode()
        {
            // Racks are serialized first so the node object can be built in one initializer.
            var virtualRackInfoList = this.GetProjectVirtualRackInfoList();

            // IsNeedRack is always false for this node type; the rack layout travels in
            // VirtualRackInfoList instead.
            ProjectNode projectNode = new ProjectNode()
            {
                Guid = this.Id,
                IsMaster = this.IsMaster,
                IsNeedRack = false,
                Name = this.Name,
                Remark = this.Remark,
                HostDevice = this.HostDevice,
                VirtualRackInfoList = virtualRackInfoList,
            };

            return projectNode;
        }

        /// <summary>
        /// 取得 PROJECT ProjectVirtualRack 所有列表
        /// </summary>
        /// <returns>ProjectVirtualRack 列表</returns>
        public List<ProjectVirtualRack> GetProjectVirtualRackInfoList()
        {
            // One ProjectVirtualRack per rack, in RackInfoList order.
            // LoadNodeProjectAndReturnMessage later pairs racks back by this same position.
            var projectVirtualRackInfoList = new List<ProjectVirtualRack>();
            foreach (var rack in this.RackInfoList)
            {
                List<ProjectModule> moduleInfoList = new List<ProjectModule>();

                foreach (var module in rack.GetModuleInfoList())
                {
                    // Each module serializes itself; the modules keep the order returned by
                    // GetModuleInfoList.
                    var projectModule = module.Modulebase.GetProjectModule();
                    moduleInfoList.Add(projectModule);
                }

                // A null device-range start address is stored as 0.
                var virtualRack = new ProjectVirtualRack()
                {
                    Guid = rack.Id,
                    Name = rack.Name,
                    Position = rack.Position,
                    DeviveRangeStartAddressTypeX = (uint)(rack.DeviceRangeStartAddressTypeX ?? 0),
                    DeviveRangeStartAddressTypeY = (uint)(rack.DeviceRangeStartAddressTypeY ?? 0),
                    DeviveRangeStartAddressTypeD = (uint)(rack.DeviceRangeStartAddressTypeD ?? 0),
                    ModuleInfoList = moduleInfoList,
                };

                projectVirtualRackInfoList.Add(virtualRack);
            }

            return projectVirtualRackInfoList;
        }

        /// <summary>
        ///  string out Name
        /// </summary>
        /// <param name="rackId"></param>
        /// <returns>string out Name</returns>
        public override string GetRackName(Guid rackId)
        {
            // An unknown rack id yields an empty string rather than an exception.
            var rackInfo = this.GetRackInfoByRackId(rackId);
            if (rackInfo == null)
            {
                return string.Empty;
            }

            // The suffix is the rack's position in GetAllRackId order. For example, an expansion
            // rack shown as "Rack" at position 2 becomes "Rack_2".
            int rackIndex = this.GetAllRackId().ToList().IndexOf(rackId);
            if (this.IsMaster)
            {
                if (this.IsMainModuleRack(rackId))
                {
                    return rackInfo.ShowName;  // 節點名或群組名是使用者可更改的就不需要帶Index
                }
                else
                {
                    return string.Format("{0}_{1}", rackInfo.ShowName, rackIndex); // 擴充機櫃最外層是設備，是預設唯讀的，所以自行帶Index做區隔
                }
            }
            else  // 第二層支援線上修改
            {
                // For a non-master node the rackId only matters for the existence check: every
                // rack gets the main module's EtherNet/IP user-defined name.
                return this.GetMainModuleBase().FieldBus.EtherNetIp.UserDefineName;
            }
        }

        /// <summary>
        /// GetNodeName
        /// </summary>
        /// <param name="rackId">rackId</param>
        /// <returns>node name</returns>
        public override string GetNodeName(Guid rackId)
        {
            var rackInfo = this.GetRackInfoByRackId(rackId);
            string nodeName = string.Empty;
            // Unlike GetRackName, the index comes from RackInfoList itself. For example, ShowName
            // "Rack" at list index 1 gives "Rack_1".
            int jndx = this.RackInfoList.IndexOf(rackInfo);
            if (rackInfo.IsMainModuleGroup())
            {
                nodeName = rackInfo.ShowName;  // 節點名或群組名是使用者可更改的就不需要帶Index
            }
            else
            {
                nodeName = string.Format("{0}_{1}", rackInfo.ShowName, jndx); // 擴充機櫃最外層是設備，是預設唯讀的，所以自行帶Index做區隔
            }

            return nodeName;
        }

        /// <summary>
        /// 從PROJECT檔案中讀取節點資料
        /// </summary>
        /// <param name="nodeProject">節點PROJECT結構</param>
        /// <param name="originalProjectStructVersion">舊版結構版本，重點：這個參數已經不使用了，一律使用個Rack最新的參數清單比對，因功能卡和工作模式相關參數會更動比對，而無法完全同步，因此更新為直接檢查比對參數是否存在，屬於最新的參數唯有Message Receive Control (062216),其他都是線上Config時新增才有ForceWriteFlag而已</param>
        /// <param name="confirmLoadModuleParam">讀取一般模塊參數時的確認動作</param>
        /// <returns>訊息列表</returns>
        public override List<string> LoadNodeProjectAndReturnMessage(ProjectNode nodeProject, string originalProjectStructVersion, System.Func<IDdfParameterValue, bool> confirmLoadModuleParam)
        {
            // Only Id and Remark are copied at node level; the node name is not read from the
            // project here.
            this.Id = nodeProject.Guid;
            this.Remark = nodeProject.Remark;

            var msgList = new List<string>();

            foreach (var virtualRack in nodeProject.VirtualRackInfoList)
            {
                var jndx = nodeProject.VirtualRackInfoList.IndexOf(virtualRack);
                // Project racks are matched to existing racks by position. The node must already
                // hold at least as many racks as the file, or this indexing throws
                // ArgumentOutOfRangeException.
                var rackInfo = this.GetRackInfoList().ToList()[jndx];
                // The rack takes the saved Guid, so ids stored in the file stay valid after
                // loading.
                rackInfo.Id = virtualRack.Guid;
                var rackId = rackInfo.Id;
                rackInfo.DeviceRangeStartAddressTypeD = virtualRack.DeviveRangeStartAddressTypeD;
                rackInfo.DeviceRangeStartAddressTypeY = virtualRack.DeviveRangeStartAddressTypeY;
                rackInfo.DeviceRangeStartAddressTypeX = virtualRack.DeviveRangeStartAddressTypeX;

                foreach (var module in virtualRack.ModuleInfoList)
                {
                    // 是否為主控器
                    if (module.ProjectHardwareConfiguration.IsMainModule)
                    {
                        // If there is no main module, the saved main-module entry is ignored.
                        var mainModuleBase = this.GetMainModuleBase();
                        if (mainModuleBase == null)
                        {
                            continue;
                        }

                        this.SetDeviceRange(module, mainModuleBase);
                        mainModuleBase.FieldBus.HardwareConfiguration.ProductInfo.Comment = module.ProjectHardwareConfiguration.Comment;
                        // The main module moves to the closest available DDF version, whereas
                        // group masters and plain modules below call ChangeDdfVersion.
                        mainModuleBase.FieldBus.HardwareConfiguration.ChangeToClosetDdfVersion(module.ProjectHardwareConfiguration.DdfVersion, false);
                        this.SetParameter(module, mainModuleBase, confirmLoadModuleParam);
                        this.SetDataExchange(module, mainModuleBase); //先設置DataExchange ，再設置MessageClient，否則在TransferProjectFile中TransferAsDataExchange會卡住
                        // An empty Guid in the file leaves the module's current Id in place.
                        if (module.Guid != default(Guid))
                        {
                            mainModuleBase.Id = module.Guid;
                        }

                        mainModuleBase.SyncId.Value = module.SyncId.Value;

                        // 設置機櫃資料
                        var rackCount = nodeProject.VirtualRackInfoList.Count - 1;  // 因為Project File RackInfoList裡面包含一個Base Rack，所以要扣除1
                        // Example: a file with 3 virtual racks gives rackCount 2. If the RTU
                        // currently reports 1, a function card is added on slot 1's port and the
                        // count is set to 2. When rackCount is 0, nothing changes.
                        mainModuleBase.FieldBus.HardwareConfiguration.RtuBehavior.GetRemoteModuleCount(out int nowCount);
                      
                        if (rackCount > 0 && rackCount != nowCount)
                        {
                            // 因為目前有新增Rack時會有特殊連帶情況，如第一次新增機櫃，則會自動新增一張同一Port的卡，反之移除機櫃亦同，然後要再設定擴容數量
                            var portId = mainModuleBase.FieldBus.HardwareConfiguration.FunctionCardBehavior.FunctionCardBox.GetFunctionCardPortId(Define.Enum.FunctionCardBoxSlot.FunctionCardSlot1);
                            mainModuleBase.FieldBus.HardwareConfiguration.FunctionCardBehavior.AddFunctionCardSlot(portId, Define.Enum.FunctionCardSlotType.ASDM22);
                           
                            mainModuleBase.FieldBus.HardwareConfiguration.RtuBehavior.GetWorkingModeParameterNo();
                            mainModuleBase.FieldBus.HardwareConfiguration.RtuBehavior.SetRemoteModuleCount(rackCount);
                        }

                        // The function-card box is applied last, after the rack-count step above
                        // may have added a card.
                        this.SetFunctionCardBox(module.ProjectHardwareConfiguration, module.ProjectHardwareConfiguration.Name, mainModuleBase);
                    }
                    else if (module.ProjectHardwareConfiguration.IsGroupMaster)
                    {
                        // Group masters already exist in their rack and are looked up rather than
                        // added.
                        var moduleBase = this.GetGroupMasterModuleBase(rackId);
                        if (moduleBase == null)
                        {
                            continue;
                        }

                        this.SetDeviceRange(module, moduleBase);
                        moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Comment = module.ProjectHardwareConfiguration.Comment;
                        moduleBase.FieldBus.HardwareConfiguration.ChangeDdfVersion(module.ProjectHardwareConfiguration.DdfVersion);
                        this.SetParameter(module, moduleBase, confirmLoadModuleParam);
                        this.SetDataExchange(module, moduleBase);
                        if (module.Guid != default(Guid))
                        {
                            moduleBase.Id = module.Guid;
                        }

                        moduleBase.SyncId.Value = module.SyncId.Value;
                    }

                    // Modules that are neither main module nor group master are created anew from
                    // their product code.
                    if (module.ProjectHardwareConfiguration.IsMainModule == false && module.ProjectHardwareConfiguration.IsGroupMaster == false)
                    {
                        var addModuleDiaDeviceIdResult = DiaReader.GetDiaDeviceIdByProdCode(module.ProjectHardwareConfiguration.ProdCode);
                        if (!addModuleDiaDeviceIdResult.Result)
                        {
                            // If the product code cannot be resolved, the module is reported and
                            // skipped, and loading continues with the next module.
                            msgList.Add(string.Format(Language.Message.NotSupportDevice, module.ProjectHardwareConfiguration.Name));
                            continue;
                        }

                        int diaDeviceId = addModuleDiaDeviceIdResult.ReturnValue;
                        MyResult<Guid> addMoudleResult = null;
                        // Power modules go to the front of the rack; all other modules are
                        // appended in file order.
                        if (module.ProjectHardwareConfiguration.IsPowerModule)
                        {
                            addMoudleResult = this.AddModuleToFront(rackId, diaDeviceId, true);
                        }
                        else
                        {
                            addMoudleResult = this.AddModuleToTail(rackId, diaDeviceId, true, module.ProjectHardwareConfiguration.Name);
                        }

                        // A failed add is only logged as a warning and does not produce a message
                        // in the returned list.
                        if (!addMoudleResult.Result)
                        {
                            Log.Write(Define.Enum.Level.Warning, addMoudleResult.ErrorMessage);
                            continue;
                        }

                        var addModuleInfo = this.GetModuleInfo(addMoudleResult.ReturnValue);
                        // Modules resolved to an unknown-device DDF are still added, but a message
                        // names their rack and slot position.
                        if (DiaReader.IsDdfUnknownDevice(diaDeviceId))
                        {
                            int rackNo, moduleNo;
                            this.GetModuleLocation(addModuleInfo.Modulebase, out rackNo, out moduleNo);
                            msgList.Add(string.Format(Language.Message.UnknownDeviceNameInfo, this.GetRackName(rackId), moduleNo, module.ProjectHardwareConfiguration.Name));
                        }

                        // Settings are applied only when the added module is not the main module.
                        if (addModuleInfo.IsMainModule == false)
                        {
                            this.SetDeviceRange(module, addModuleInfo.Modulebase);
                            addModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.Comment = module.ProjectHardwareConfiguration.Comment;
                            addModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.Enabled = module.ProjectHardwareConfiguration.Enable;
                            addModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ChangeDdfVersion(module.ProjectHardwareConfiguration.DdfVersion);
                            this.SetParameter(module, addModuleInfo.Modulebase, confirmLoadModuleParam);
                            this.SetDataExchange(module, addModuleInfo.Modulebase);
                            // SetIoLink receives the message list by reference and may append its
                            // own messages.
                            this.SetIoLink(module, addModuleInfo.Modulebase, ref msgList);
                            if (module.Guid != default(Guid))
                            {
                                addModuleInfo.Modulebase.Id = module.Guid;
                            }

                            addModuleInfo.Modulebase.SyncId.Value = module.SyncId.Value;
                        }
                    }
                }
            }

            // The list holds user-facing messages; an empty list means nothing needed reporting.
            return msgList;
        }

        /// <summary>
        /// 讀取舊專案(HWCFG、ISPSOFT 和 PLC-Runner/PC-Runner 專案)
        /// </summary>
        /// <param name="filePath">專案檔案位置</param>
        /// <param name="ispIniInfo">IspSoft INI 專案的額外資料</param>
        /// <returns>讀取結果</returns>
        public override MyResult LoadLegacyHwProject(string filePath, IspSoftIniInfo ispIniInfo)
        {
            // Only an AS300 main module can import legacy HWCONFIG/ISPSoft projects; every other
            // type fails with a fixed message.
            if (this.GetMainModuleBase().FieldBus.HardwareConfiguration.ProductInfo.DeviceType == DeviceType.AS300)
            {
                return this.LoadLegacyHwconfigProjectForAs(filePath, ispIniInfo);
            }
            else
            {
                return MyResult.Failure("Unsupported device");
            }
        }

        /// <summary>
        /// 讀取舊專案(RTU)
        /// </summary>
        /// <param name="dirPath">專案位置</param>
        /// <returns>讀取結果</returns>
        public override MyResult LoadLegacyRtu(string dirPath)
        {
            var mainModuleBase = this.GetMainModuleBase();
            // The RTU project is always read from the fixed file name inside the given directory.
            string dlhwPath = Path.Combine(dirPath, "RIO.dlhw");

            var loadHwdlhwResult = HwConfigConverter.LoadHwDlhw(DeviceType.AS300RTU_RS, dlhwPath);
            if (!loadHwdlhwResult.Result)
            {
                return MyResult.Failure(loadHwdlhwResult.ErrorMessage);
            }

            var dlhwInfo = loadHwdlhwResult.ReturnValue;
            // A successful read that returns no data leaves the node unchanged and still reports
            // success.
            if (dlhwInfo == null)
            {
                return MyResult.OK();
            }

            // Each comment line is followed by a newline, so the resulting Remark ends with one.
            if (dlhwInfo.SysCommentList.Count > 0)
            {
                string comment = string.Empty;
                foreach (var line in dlhwInfo.SysCommentList)
                {
                    comment += line + System.Environment.NewLine;
                }
                this.Remark = comment;
            }

            // The RTU itself is the first SingleExtend device on rack 0; its SyncId, comment and
            // input address are applied to the main module.
            Device rtuDevice = dlhwInfo.DeviceList.FirstOrDefault(x => x.PositionSide == Define.Enum.ModulePosition.SingleExtend && x.RackNo == 0);
            // Parameters are read from id "10". With cpuChanged false the filter accepts every
            // parameter.
            this.LoadDdfParameterValue(mainModuleBase, dlhwInfo, "10", (ddfParameterValue) =>
            {
                return this.ShouldParamImportedFromAsSeriesProject(ddfParameterValue, false);
            });

            mainModuleBase.SyncId.Value = (int)rtuDevice.SyncId;
            mainModuleBase.FieldBus.HardwareConfiguration.ProductInfo.Comment = rtuDevice.Comment;

            // SingleMain devices are excluded here, and the rack-0 RTU is skipped inside the loop
            // because it was already applied above.
            var moduleExceptMain = dlhwInfo.DeviceList.Where(x => x.PositionSide != Define.Enum.ModulePosition.SingleMain);
            foreach (var module in moduleExceptMain)
            {
                if (module.RackNo == 0 && module.PositionSide == Define.Enum.ModulePosition.SingleExtend)
                {
                    continue;
                }

                ModuleBase loadModuleBase = null;
                // Legacy rack numbers are 0-based, while rack ids are looked up by 1-based number.
                Guid rackId = this.GetRackIdByBid(module.RackNo + 1);
                // The head unit of an expansion rack already exists as that rack's main module, so
                // it is reused instead of added.
                if (module.RackNo > 0 && module.PositionSide == Define.Enum.ModulePosition.SingleExtend && module.SlotIndex == 0)
                {
                    loadModuleBase = this.GetRackMainModuleBase(rackId);
                }
                else
                {
                    // Characters 3 to 6 of the module id's string form are used as the machine
                    // code, looked up in the AS family.
                    var diaDeviceId = DescriptionFile.Manager.DiaReader.GetDiaDeviceIdByMachineCode($"{module.ModuleId.ToString().Substring(3, 4)}", "AS");
                    var result = this.AddModuleToTail(rackId, (int)diaDeviceId, true, module.ModuleName);

                    // The first failed add shows an error dialog and stops the import; modules
                    // added before it stay in the node.
                    if (!result.Result)
                    {
                        Log.Write(Define.Enum.Level.Warning, result.ErrorMessage);
                        SolsaVel.Common.CustomUI.MyRestrictMessageBox.ShowDialog(result.ErrorMessage, Language.Common.Error, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                        return new MyResult { Result = false, ErrorMessage = result.ErrorMessage };
                    }

                    loadModuleBase = this.GetModuleBase(rackId, result.ReturnValue);
                }

                // Example: a non-extend module on RackNo 0 at SlotIndex 2 gets slot 3 and id "13".
                // A rack-1 extend head at SlotIndex 0 gets "20".
                int slotFirst = (module.PositionSide == Define.Enum.ModulePosition.SingleExtend) ? module.SlotIndex : module.SlotIndex + 1;
                string bid = (module.RackNo + 1).ToString() + slotFirst;

                // No filter is passed here, so the call is made with null instead of the
                // accept-all filter used for the main module.
                this.LoadDdfParameterValue(loadModuleBase, dlhwInfo, bid, null);
                loadModuleBase.SyncId.Value = (int)module.SyncId;
                loadModuleBase.FieldBus.HardwareConfiguration.ProductInfo.Comment = module.Comment;
            }

            if (dlhwInfo.XCount > 0)
            {
                // Only the first comma-separated value is used; Convert.ToUInt32 throws if it is
                // not numeric. The start value is applied to the first rack.
                uint deviceXStartValue = Convert.ToUInt32(dlhwInfo.XAddress.Split(',').First());
                this.ResetDeviceRangeStartValue(this.RackInfoList.First().Id, Define.Enum.DataType.X, deviceXStartValue, Define.Enum.DeviceRangeInOut.Input);
            }

            if (dlhwInfo.YCount > 0)
            {
                uint deviceYStartValue = Convert.ToUInt32(dlhwInfo.YAddress.Split(',').First());
                this.ResetDeviceRangeStartValue(this.RackInfoList.First().Id, Define.Enum.DataType.Y, deviceYStartValue, Define.Enum.DeviceRangeInOut.Output);
            }

            // Finally the main module's input range start is set from the RTU device's input
            // address.
            this.ResetDeviceRangeStartValue(mainModuleBase, Define.Enum.DeviceRangeInOut.Input, rtuDevice.InputAddress);
            return new MyResult { Result = true };
        }

        /// <summary>
        /// When the CPU type is unchanged, every parameter is imported. When it changed,
        /// combo-setting fields, AS axis fields and parameters whose unit is "pulse" are left out.
        /// </summary>
        public bool ShouldParamImportedFromAsSeriesProject(IDdfParameterValue ddfParam, bool cpuChanged)
        {
            if (cpuChanged == false)
            {
                return true;
            }

            return ddfParam.FieldType != Define.Enum.FieldType.COMBO_SETTING &&
                   ddfParam.FieldType != Define.Enum.FieldType.D_AS_AXIS &&
                   ddfParam.Parameter.UnitName != "pulse";
        }

        /// <summary>
        /// 取得模組列表並依添加方向篩選結果
        /// </summary>
        /// <param name="rackId">機櫃ID</param>
        /// <param name="direction">添加方向 頭 : 0 ; 尾 : 1</param>
        /// <returns>模組列表的結果</returns>
        public IEnumerable<ModuleInfo> GetModuleInfoListByDirection(Guid rackId, Define.Enum.AppendDirection direction)
        {
            // Filtering starts from the rack's main module and is done by the ref-list overload.
            var masterModuleInfo = this.GetRackMainModuleInfo(rackId);
            List<ModuleInfo> moduleInfoList = new List<ModuleInfo>();

            if (this.GetModuleInfoListByDirection(masterModuleInfo, direction, ref moduleInfoList))
            {
                return moduleInfoList;
            }

            // Returns null, not an empty list, when the overload reports failure.
            return null;
        }

        /// <summary>
        /// 取得模組列表並依添加方向篩選結果
        /// </summary>
        /// <param name="rackId">機櫃ID</param>
        /// <param name="direction">添加方向 頭 : 0 ; 尾 : 1</param>
        /// <returns>模組列表的結果</returns>
        public IEnumerable<ModuleBase> GetModuleBaseListByDirection(Guid rackId, Define.Enum.AppendDirection direction)
        {
            // Projects the direction-filtered module infos to their ModuleBase objects.
            return this.GetModuleInfoListByDirection(rackId, direction).Select(x => x.Modulebase);
        }

        #endregion override functions

        /// <summary>
        /// 確認用於指定設備型號的ID與設備DDF檔內的ID是否相同
        /// </summary>
        /// <returns>若存在則回傳為true，反之為false</returns>
        public override bool ExistedForceDevice()
        {
            // True if any module is listed in ForceDeviceMap with a true value. ContainsKey comes
            // first so the indexer cannot throw KeyNotFoundException.
            return this.GetAllModuleInfoList().Any(x => { return this.TemporaryFile.ForceDeviceMap.ContainsKey(x.Modulebase) && this.TemporaryFile.ForceDeviceMap[x.Modulebase]; });
        }

        /// <summary>
        ///  編譯硬體組態 : MOVE ~ Service
        /// </summary>
        /// <returns>true or false</returns>
        public override MyResult CompileHardwareConfiguration()
        {
            // Device ranges are updated before the operation rule compiles; only the compile
            // result is returned.
            this.DeviceRangeRule.Update();
            return this.DeviceOperationRule.Compile();
        }

        /// <summary>
        /// 編譯針對所有模組進行數據交換表格的驗證
        /// </summary>
        /// <returns>驗證結果</returns>
        public override MyResult CompileDataExchangeTable()
        {
            // Starts as success and becomes failure on the first invalid table; every Modbus table
            // of every module in every rack is checked.
            MyResult retval = MyResult.OK();
            List<string> errorMsgs = new List<string>();

            var mainUnit = this.GetMainModuleBase();

            foreach (var rack in this.RackInfoList)
            {
                foreach (var module in rack.GetModuleBaseList())
                {
                    var dataExchangeBehavior = module.FieldBus.HardwareConfiguration.DataExchangeBehavior;
                    foreach (var dataExchange in dataExchangeBehavior.ModbusDataExchangeList)
                    {
                        var dataResult = dataExchangeBehavior.IsDataExchangeTableSettingValid(dataExchange.Id);
                        if (!dataResult.Result)
                        {
                            retval.Result = false;
                            if (module == mainUnit)
                            {
                                // This modifies the returned result's message in place so that
                                // errors from the main unit are marked as CPU errors.
                                dataResult.ErrorMessage = "CPU: " + dataResult.ErrorMessage;
                            }

                            errorMsgs.Add(dataResult.ErrorMessage);
                        }
                    }
                }
            }

            if (!retval.Result)
            {
                // All collected errors are joined one per line; on success ErrorMessage is left as
                // set by MyResult.OK().
                retval.ErrorMessage = string.Join(System.Environment.NewLine, errorMsgs);
            }

            return retval;
        }

        /// <summary>
        /// 複製各機櫃資訊
        /// </summary>
        /// <typeparam name="T">泛型</typeparam>
        /// <param name="srcList">來源列表</param>
        /// <param name="dstList">目的列表</param>
        protected override void CopyRackInfoList<T>(List<T> srcList, List<T> dstList)
        {
            foreach (var rackInfo in srcList)
            {
                // Each rack is cloned with the shared sync-id counter, and the copy subscribes its
                // four module notifications to Compile, using this object as the subscription key.
                T newRackInfo = rackInfo.Clone<T>(this._AutoSyncId);
                (newRackInfo as VirtualRack).AddedFirstModuleNotify.Subscribe(this, this.Compile<AddedFirstModuleEventArgs>);
                (newRackInfo as VirtualRack).AppendedModuleNotify.Subscribe(this, this.Compile<AppendedModuleEventArgs>);
                (newRackInfo as VirtualRack).RemoveModuleNotify.Subscribe(this, this.Compile<RemoveModuleEventArgs>);
                (newRackInfo as VirtualRack).InsertedModuleNotify.Subscribe(this, this.Compile<InsertedModuleEventArgs>);
                dstList.Add(newRackInfo);
            }
        }

        #region private functions

        #region Rack Function

        private void Parser(int diaDeviceId)
        {
            // The shared sync-id counter is reset to -1 before the rack and its first module are
            // created.
            this._AutoSyncId.Value = -1;
            VirtualRack rackInfo = new VirtualRack(diaDeviceId, this._AutoSyncId);

            var moduleInfo = this.CreateModuleInfo(diaDeviceId, true, false, this.IsMaster);
            this.AddRackInfo(rackInfo, moduleInfo);
        }

        private Guid AddRackInfo(VirtualRack rackInfo, ModuleInfo moduleInfo)
        {
            // If the RTU rule rejects a rack at the current rack count, nothing is added and
            // Guid.Empty is returned.
            if (!this.DeviceOperationRule.CheckSetRtu(this, (UInt32)this.RackInfoList.Count))
            {
                return default(Guid);
            }

            this.RackInfoList.Add(rackInfo);
            // Handlers are attached before AddFirstModule below, so that first-module event
            // already reaches Compile.
            rackInfo.AddedFirstModuleNotify.Subscribe("NodeInfo_AS", this.Compile<AddedFirstModuleEventArgs>);
            rackInfo.AppendedModuleNotify.Subscribe("NodeInfo_AS", this.Compile<AppendedModuleEventArgs>);
            rackInfo.RemoveModuleNotify.Subscribe("NodeInfo_AS", this.Compile<RemoveModuleEventArgs>);
            rackInfo.InsertedModuleNotify.Subscribe("NodeInfo_AS", this.Compile<InsertedModuleEventArgs>);

            // Listeners of AddedRackNotify see the rack before it holds any module.
            AddedRackNotify.Invoke(new AddedRackEventArgs() { RackId = rackInfo.Id });
            rackInfo.AddFirstModule(moduleInfo);
            return rackInfo.Id;
        }

        private void ChangeGroupCountEvent(int groupCount)
        {
            // Rack 0 is the base rack, so only the racks after it count toward the group count.
            int rackCount = this.RackInfoList.Count - 1;
            if (rackCount > groupCount)
            {
                for (int i = 0; i < rackCount - groupCount; i++)
                {
                    // Racks are removed from the tail. Example: 4 racks with groupCount 1 removes
                    // index 3 and then index 2; each index stays valid as the list shrinks.
                    var removeRackId = this.RackInfoList[rackCount - i].Id;
                    this.RackInfoList.RemoveAll(x => x.Id == removeRackId);
                    RemovedRackNotify.Invoke(new RemovedRackEventArgs() { RackId = removeRackId });
                }

                // One compile runs after all removals rather than one per rack.
                this.Compile(this.Id);
            }
            else if (rackCount < groupCount)
            {
                for (int i = 0; i < groupCount - rackCount; i++)
                {
                    string deviceProdCode = "0x000002000401";
                    // The fixed product code is resolved on each iteration; if it cannot be
                    // resolved, that rack is silently not added.
                    var diaDeviceIdResult = DiaReader.GetDiaDeviceIdByProdCode(deviceProdCode);
                    if (diaDeviceIdResult.Result)
                    {
                        var diaDeviceId = diaDeviceIdResult.ReturnValue;
                        // This overload takes a device id and is the one that creates the rack.
                        var rackId = this.AddRackInfo(diaDeviceId);

                        // 添加RTUEXM後會提供一張slot=0的卡匣供使用者設定
                        var virtualRack = this.RackInfoList.FirstOrDefault(x => x.Id == rackId);
                        // The rack's last module in the Bottom direction is the newly created head
                        // module, whose configuration provides the function-card behaviour.
                        var exmModuleInfo = virtualRack.GetLastModule(Define.Enum.AppendDirection.Bottom);
                        var rtuCard = exmModuleInfo.Modulebase.FieldBus.HardwareConfiguration as IFunctionCardBehavior;
                        rtuCard.AddFunctionCardSlot(rtuCard.FunctionCardBox.GetFunctionCardPortId(Define.Enum.FunctionCardBoxSlot.FunctionCardSlot1), Define.Enum.FunctionCardSlotType.ASDM22);
                    }
                }

                // When the counts are equal, neither branch runs and no compile happens.
                this.Compile(this.Id);
            }
        }

        private ModuleInfo CreateModuleInfo(int diaDeviceId, bool isMainModule, bool isGroupMaster, bool isMasterNode, string deviceName = "")
        {
            #region local function

            // Local helper that builds the module and wires up its notifications; the captured
            // flags come from the outer parameters.
            ModuleInfo GetModuleInfo(int localDeviceId)
            {
                var moduleInfo = new ModuleInfo(localDeviceId, isMasterNode, isMainModule, isGroupMaster, this.HostDevice);
                // The field bus must be loaded before HardwareConfiguration can be checked and
                // subscribed.
                moduleInfo.LoadFieldBus(ProtocolType.ObledexConfig);

                if (moduleInfo.Modulebase.FieldBus.HardwareConfiguration != null)
                {
                    // Slot changes on any module trigger Compile.
                    moduleInfo.Modulebase.FieldBus.HardwareConfiguration.NotifyEvent.SubscribeSlotChangedNotify(this, this.Compile<SlotChangedEventArgs>);

                    if (isMainModule)
                    {
                        // Only main modules drive group-count changes, which add or remove
                        // expansion racks through ChangeGroupCountEvent.
                        moduleInfo.Modulebase.FieldBus.HardwareConfiguration.NotifyEvent.ChangeGroupCountEventNotify.Subscribe(this.UniqueName, this.ChangeGroupCountEvent);
                    }
                }

                return moduleInfo;
            }
            #endregion

            // A non-main device without a DDF is replaced by the generic device found through
            // machine code "0000". This only applies once the main module has a hardware
            // configuration, and main modules are never replaced.
            if (!isMainModule && !DiaReader.HasDdf(diaDeviceId) && this.GetMainModuleBase().FieldBus.HardwareConfiguration != null)
            {
                // Add unknown unit into the rack group
                if (string.IsNullOrWhiteSpace(deviceName))
                {
                    Log.Write(Define.Enum.Level.Error, string.Format(Language.Message.UnknownDeviceType));
                }
                else
                {
                    Log.Write(Define.Enum.Level.Error, string.Format(Language.Message.NotSupportDevice, deviceName));
                }

                // After the error is logged, the generic AS device id is used in place of the
                // requested one.
                diaDeviceId = DiaReader.GetDiaDeviceIdByMachineCode("0000", "AS");
                return GetModuleInfo(diaDeviceId);
            }

            return GetModuleInfo(diaDeviceId);
        }

        #endregion
        #endregion  private functions
    }
}
