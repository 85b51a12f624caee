/*
 * Keeps the offline rack layout of an AH-series PLC node in step with the project and with the
 * controller. Most public members are thin wrappers that pass rack, slot and module edits to the
 * shared NodeInfo_AH instance, which owns the layout. The class also carries the hardware
 * communication path. Download sends a packet built from the layout. Scan and Upload return a
 * deferred implementResult function that clears and rebuilds racks and modules from controller
 * data when it is invoked. UpdateModuleLayout compares a connection snapshot with the
 * configuration and sets rack, port and module states, adding or removing Recovery-marked racks
 * and modules as it goes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using SolsaVel.Common.Communication.Protocol.AH;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.Define.Protocol.Communication;
using SolsaVel.Define.Protocol.HWCONFIG.Ddf;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using MoreLinq;
using Message = SolsaVel.Language.Message;

namespace SolsaVel.Network.Operator
{
    /// <summary>
    /// AH Series製品的 NodeOperator 類別。
    /// </summary>
    public class NodeOperatorAH : NodeOperator, IHwCommunication
    {
        /// <summary>
        /// NodeInfo 物件。
        /// </summary>
        private readonly NodeInfo_AH _nodeInfo;

        /// <summary>
        /// 初始化 NodeOperatorAH 類別的新執行個體。
        /// </summary>
        /// <param name="nodeInfo">NodeInfo 物件。</param>
        /// <param name="messageBoxService">對話方塊服務。</param>
        public NodeOperatorAH(NodeInfoShell nodeInfo, IMessageBoxService messageBoxService)
            : base(nodeInfo, messageBoxService)
        {
            // The as-cast yields null when the node is not a NodeInfo_AH. Nearly every member
            // below dereferences _nodeInfo, so an operator built on any other node type fails with
            // NullReferenceException on first use.
            this._nodeInfo = nodeInfo as NodeInfo_AH;
        }

        /// <summary>
        /// 取得或設定產品統計。
        /// </summary>
        public override NodeOperatorStatistics ProductStatistics
        {
            get
            {
                // A new statistics object is built over the current node on every get. Callers
                // therefore see a fresh snapshot each time, and a value read twice is not
                // guaranteed to be the same instance.
                return new NodeOperatorStatisticsAH(this._nodeInfo);
            }
        }

        /// <summary>
        /// 從主機上 MainModule 的通訊協議快取中取得通訊 API。
        /// </summary>
        /// <returns>當前通訊協議的通訊 API。</returns>
        public SolsaVel.Communication.AhSeries.AhSeries GetAhSeriesBusinessLogic()
        {
            // The protocol class is chosen from the main module's hardware configuration type. An
            // AhCpu5x0Base CPU gets the Ah5x0Series subclass; every other CPU falls through to the
            // base AhSeries.
            if (GetMainModuleBase().FieldBus.HardwareConfiguration is AhCpu5x0Base)
            {
                return new SolsaVel.Communication.AhSeries.Ah5x0Series(this.ConnectorSetting.GetConnector());
            }

            // A new communication object is created on each call over the connector from
            // ConnectorSetting. No instance is reused, so state such as LastErrorMessage has to be
            // read from the same object that ran the operation.
            return new SolsaVel.Communication.AhSeries.AhSeries(this.ConnectorSetting.GetConnector());
        }

        /// <summary>
        /// 取得 AH Rack 組態下載封包。
        /// </summary>
        /// <returns>AH Rack 組態下載封包。</returns>
        public AhSeriesInfo AhPacketHWCONFIGDownload()
        {
            // Returns the packet NodeInfo_AH builds from the offline rack layout. The explicit
            // IHwCommunication.Download receives it as its downloadData argument.
            return this._nodeInfo.AhPacketHWCONFIGDownload();
        }

        /// <summary>
        /// 取得 AhStructureGetDeviceDataAndCheck 結構。
        /// </summary>
        /// <returns>AhStructureGetDeviceDataAndCheck。</returns>
        public AhStructureGetDeviceDataAndCheck GetAhStructureScan()
        {
            // Scan, upload and download structures all start with the same seven arguments taken
            // from the main module's configuration. These are CPU code, product name, current DDF
            // version, module label name, the PLC label parameter number, and the parameter
            // definition and value whose id or Param_N equals that number. Either lookup is null
            // when nothing matches.
            ModuleBase mainModuleBase = this._nodeInfo.GetMainModuleBase();
            HardwareConfiguration hwconfig = mainModuleBase.FieldBus.HardwareConfiguration;
            return new AhStructureGetDeviceDataAndCheck(
                hwconfig.DdfInfo.UserDefine.PLC.MachineCode.CpuCode,
                hwconfig.ProductInfo.Name,
                hwconfig.CurrentDdfVersion,
                hwconfig.ProductInfo.GetModuleLabelName(),
                hwconfig.ParameterBehavior.GetPLCLabelParamN(),
                hwconfig.DdfInfo.Parameter.ParameterList.FirstOrDefault(x => x.Id == hwconfig.ParameterBehavior.GetPLCLabelParamN()),
                hwconfig.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == hwconfig.ParameterBehavior.GetPLCLabelParamN()));
        }

        /// <summary>
        /// 取得 AhStructureUpload 結構。
        /// </summary>
        /// <returns>AhStructureUpload。</returns>
        public AhStructureUpload GetAhStructureUpload()
        {
            // Builds the upload structure with the shared seven arguments plus the DDF parameter
            // read/write list, data exchange list and parameter value list. During Upload a
            // callback may replace these three lists with ones from a version-adjusted clone.
            ModuleBase mainModuleBase = this._nodeInfo.GetMainModuleBase();

            return new AhStructureUpload(
                mainModuleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode.CpuCode,
                mainModuleBase.FieldBus.HardwareConfiguration.ProductInfo.Name,
                mainModuleBase.FieldBus.HardwareConfiguration.CurrentDdfVersion,
                mainModuleBase.FieldBus.HardwareConfiguration.ProductInfo.GetModuleLabelName(),
                mainModuleBase.FieldBus.HardwareConfiguration.ParameterBehavior.GetPLCLabelParamN(),
                mainModuleBase.FieldBus.HardwareConfiguration.DdfInfo.Parameter.ParameterList.FirstOrDefault(x => x.Id == mainModuleBase.FieldBus.HardwareConfiguration.ParameterBehavior.GetPLCLabelParamN()),
                mainModuleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == mainModuleBase.FieldBus.HardwareConfiguration.ParameterBehavior.GetPLCLabelParamN()),
                mainModuleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.ParamRWList,
                mainModuleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.DataExchangeList,
                mainModuleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList);
        }

        /// <summary>
        /// 取得 AhStructureDownload 結構。
        /// </summary>
        /// <returns>AhStructureDownload。</returns>
        public AhStructureDownload GetAhStructureDownload()
        {
            // The redundancy flag defaults to false. It is read only when the main hardware
            // configuration implements IRedundant, so CPUs without redundancy support always
            // download with isRedundant false.
            ModuleBase mainModuleBase = this._nodeInfo.GetMainModuleBase();
            bool isRedundant = false;
            IRedundant hwConfig = mainModuleBase.FieldBus.HardwareConfiguration as IRedundant;
            if (hwConfig != null)
            {
                isRedundant = hwConfig.IsRedundant;
            }

            // Same seven leading arguments as the scan and upload structures, followed by the
            // resolved redundancy flag.
            return new AhStructureDownload(
                mainModuleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode.CpuCode,
                mainModuleBase.FieldBus.HardwareConfiguration.ProductInfo.Name,
                mainModuleBase.FieldBus.HardwareConfiguration.CurrentDdfVersion,
                mainModuleBase.FieldBus.HardwareConfiguration.ProductInfo.GetModuleLabelName(),
                mainModuleBase.FieldBus.HardwareConfiguration.ParameterBehavior.GetPLCLabelParamN(),
                mainModuleBase.FieldBus.HardwareConfiguration.DdfInfo.Parameter.ParameterList.FirstOrDefault(x => x.Id == mainModuleBase.FieldBus.HardwareConfiguration.ParameterBehavior.GetPLCLabelParamN()),
                mainModuleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == mainModuleBase.FieldBus.HardwareConfiguration.ParameterBehavior.GetPLCLabelParamN()),
                isRedundant);
        }

        /// <summary>
        /// 取得 AhStructureModuleStatus 結構。
        /// </summary>
        /// <param name="moduleBase">模組 ModuleBase 物件。</param>
        /// <returns>AhStructureModuleStatus。</returns>
        public AhStructureModuleStatus GetAhStructureModuleStatus(ModuleBase moduleBase)
        {
            // Input and output data types and register addresses come from the module's own
            // DeviceRange, not the main module's, so this works for any module passed in.
            DataType inputDataType = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType;
            DataType outputDataType = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType;
            // WordCountFillSize is cast to ushort, so a word count above 65535 would wrap around
            // rather than raise an error.
            ushort inputRegisterLength = (ushort)moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.WordCountFillSize;
            ushort outputRegisterLength = (ushort)moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.WordCountFillSize;

            // The ModuleCode string is parsed as hexadecimal; for example "00A1" becomes 161. A
            // code with non-hex characters throws FormatException before any structure is built.
            // The parsed code, together with the product device type, picks the device type used
            // for address lookup.
            var deviceType = DdfMappingTable.GetDeviceType(moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DeviceType, ushort.Parse(moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode.ModuleCode, System.Globalization.NumberStyles.HexNumber));
            // Both register addresses are resolved in word units for the mapped device type, then
            // packed with the data types and lengths into the status structure.
            return new AhStructureModuleStatus(inputDataType, moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.GetRegisterAddress(deviceType, DataUnit.Word), inputRegisterLength, outputDataType, moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.GetRegisterAddress(deviceType, DataUnit.Word), outputRegisterLength);
        }

        /// <summary>
        /// 將一個 DataType 中指定的地址和長度代表的區間是否有交集。
        /// </summary>
        /// <param name="dataType">DataType 列舉。</param>
        /// <param name="startAddress">起始位址。</param>
        /// <param name="length">長度。</param>
        /// <param name="allDeviceRangeListPostProcessing">委派，以對此功能回傳的 IDeviceRangeInformation 集合做後置處理。</param>
        /// <returns>成功 Result.Result 為 true ; 失敗 Result.Result 為 false ， Result.ErrorMessage 表明原因。</returns>
        public virtual MyResult IsSpaceAvailable(DataType dataType, uint startAddress, uint length, Action<Guid, List<IDeviceRangeInformation>> allDeviceRangeListPostProcessing)
        {
            // Virtual so derived operators can change the overlap check. The optional delegate is
            // passed through, and Upload calls this with null when it checks D-register space.
            return this._nodeInfo.IsSpaceAvailable(dataType, startAddress, length, allDeviceRangeListPostProcessing);
        }

        /// <summary>
        /// 取得 MainModule 是否可以啟用真實備援模式。
        /// </summary>
        /// <returns>bool?。</returns>
        public bool? IsEnableRedundantMode()
        {
            // Returns null, true or false as NodeInfo_AH reports. Callers such as
            // UpdateModuleLayout treat only a non-null true as redundant mode being active.
            return this._nodeInfo.IsRedundantModeEnabled();
        }

        /// <summary>
        /// 指定 ModuleId 是否為 RedundantRack 的模組。
        /// </summary>
        /// <param name="moduleId">模組 ID。</param>
        /// <returns>bool。</returns>
        public bool IsInRedundantRack(Guid moduleId)
        {
            // Answers whether the module id belongs to the redundant rack.
            return this._nodeInfo.IsInRedundantRack(moduleId);
        }

        /// <summary>
        /// 取得真實備援機架。
        /// </summary>
        /// <returns>Guid。</returns>
        public Guid GetRedundantRackId()
        {
            // When no redundant rack exists, default(Guid) (all zeros, the same as Guid.Empty) is
            // returned. Callers must check for that instead of expecting null.
            if (this._nodeInfo.RedundantRackInfo != null)
            {
                return this._nodeInfo.RedundantRackInfo.Id;
            }

            return default(Guid);
        }

        /// <summary>
        /// 複製 指定 Rack 的指定 湊數板 或某類型 的 模組。
        /// </summary>
        /// <param name="rackId">機架 ID。</param>
        /// <param name="moduleId">模組 ID。如果此值有意義就會忽略另外兩個參數。</param>
        /// <param name="functionCardPhysicalPortId">湊數板插槽名稱。</param>
        /// <param name="slotIndex">插槽索引，null 代表不指定此參數。</param>
        /// <returns>成功 Result.Result 為 true ; 失敗 Result.Result 為 false ， Result.ErrorMessage 表明原因。</returns>
        public MyResult CopyDevice(Guid rackId, Guid moduleId, int? functionCardPhysicalPortId, int? slotIndex)
        {
            // Copy is refused while online and returns a failed result with no error message.
            // functionCardPhysicalPortId is accepted but not forwarded.
            if (this.IsOnlineMode())
            {
                // 連線中不允許做此動作。
                return new MyResult { Result = false };
            }

            // isCut false selects the copy branch of the shared CopyCutModule path, which keeps
            // the source module in place.
            return this.CopyCutModule(false, rackId, moduleId, slotIndex);
        }

        /// <summary>
        /// 剪下 指定 Rack 中的 指定 湊數板 或某類型 的 模組。
        /// </summary>
        /// <param name="rackId">機架 ID。</param>
        /// <param name="moduleId">模組 ID。如果此值有意義就會忽略另外兩個參數。</param>
        /// <param name="functionCardPhysicalPortId">湊數板插槽名稱。</param>
        /// <param name="slotIndex">插槽索引，null 代表不指定此參數。</param>
        /// <returns>成功 Result.Result 為 true ; 失敗 Result.Result 為 false ， Result.ErrorMessage 表明原因。</returns>
        public MyResult CutDevice(Guid rackId, Guid moduleId, int? functionCardPhysicalPortId, int? slotIndex)
        {
            // isCut true selects the cut branch of CopyCutModule. The cut source stays on the
            // clipboard until PasteModule consumes or clears it.
            return this.CopyCutModule(true, rackId, moduleId, slotIndex);
        }

        /// <summary>
        /// 取得指定機架的資訊。
        /// </summary>
        /// <param name="rackId">機架 Guid。</param>
        /// <returns>機架的資訊。如果機架不存在傳回 null。</returns>
        public override IRackInfo GetRackInfo(Guid rackId)
        {
            // A missing rack gives null. Otherwise the EntityRack itself is returned as IRackInfo,
            // so callers can cast it back to richer rack interfaces.
            EntityRack entityRack = this._nodeInfo.GetEntityRackByRackId(rackId);
            if (entityRack == null)
            {
                return null;
            }

            return entityRack;
        }

        /// <summary>
        /// 指定的 RackId 是否為 RedundantRackId。
        /// </summary>
        /// <param name="rackId">機架代碼。</param>
        /// <returns>指定的 RackId 是否為 RedundantRackId。</returns>
        public bool IsRedundantRackId(Guid rackId)
        {
            return this._nodeInfo.IsRedundantRackId(rackId);
        }

        /// <summary>
        /// 貼上當前在剪貼簿中的 裝置 ， MainModule 是特例可在 預先定義區 檢查語法。
        /// </summary>
        /// <param name="rackId">機架 ID。</param>
        /// <param name="slotIndex">插槽索引，null 代表不指定此參數。</param>
        /// <param name="forReal">如果為 false 則只詢問是否能貼上。</param>
        /// <returns>成功 Result.Result 為 true ， ReturnValue 為被貼入的第一組 BuildingBlock ; 失敗 Result.Result 為 false ， Result.ErrorMessage 表明原因。</returns>
        public MyResult<BuildingBlock> PasteDevice(Guid rackId, int? slotIndex, bool forReal)
        {
            // Only modules are pasted here. Racks have their own path through PasteRack.
            return this.PasteModule(rackId, slotIndex, forReal);
        }

        /// <summary>
        /// 複製 指定 Rack 。
        /// </summary>
        /// <param name="rackId">機架 ID。</param>
        /// <returns>成功 Result.Result 為 true ; 失敗 Result.Result 為 false ， Result.ErrorMessage 表明原因。</returns>
        public MyResult CopyRack(Guid rackId)
        {
            // Copying a rack only records it in NodeInfo_AH's clipboard; the layout is not changed
            // until PasteRack.
            return this.CopyCutRack(false, rackId);
        }

        /// <summary>
        /// 剪下 指定 Rack 。
        /// </summary>
        /// <param name="rackId">機架 ID。</param>
        /// <returns>成功 Result.Result 為 true ; 失敗 Result.Result 為 false ， Result.ErrorMessage 表明原因。</returns>
        public MyResult CutRack(Guid rackId)
        {
            return this.CopyCutRack(true, rackId);
        }

        /// <summary>
        /// 貼上當前在剪貼簿中的 Rack ， MainModule 是特例可在 預先定義區 檢查語法。
        /// </summary>
        /// <param name="rackId">機架 Guid。</param>
        /// <param name="forReal">如果為 false 則只詢問是否能貼上。</param>
        /// <param name="isAppend">Host 下載時判斷是否插入 Rack 使用。</param>        
        /// <returns>成功 Result.Result 為 true ， ReturnValue 為被貼入的第一組 BuildingBlock ; 失敗 Result.Result 為 false ， Result.ErrorMessage 表明原因。</returns>
        public MyResult<BuildingBlock> PasteRack(Guid rackId, bool forReal, bool isAppend = false)
        {
            // isAppend is passed through unchanged for the host download case. With forReal false
            // the call only reports whether the paste would succeed.
            return this._nodeInfo.PasteRack(rackId, forReal, isAppend);
        }

        /// <summary>
        /// 刪除 指定 Rack 的指定 湊數板 或某類型 的 模組。
        /// </summary>
        /// <param name="rackId">機架 ID。</param>
        /// <param name="slotIndex">插槽索引，null 代表不指定此參數。</param>
        /// <returns>成功 Result.Result 為 true ; 失敗 Result.Result 為 false ， Result.ErrorMessage 表明原因。</returns>
        public MyResult DeleteDevice(Guid rackId, int? slotIndex)
        {
            // Removes whatever occupies the slot. UpdateModuleLayout uses this to drop Recovery
            // modules that the controller no longer reports.
            return this._nodeInfo.DeleteModuleFromSlot(rackId, slotIndex);
        }

        /// <summary>
        /// 替換模組。
        /// </summary>
        /// <param name="buildingBlock">被替換模組的 BuildingBlock 結構。</param>
        /// <param name="deviceId">使用哪個 DeviceId 替換。</param>
        /// <param name="forReal">如果為 false 則只詢問是否能替換。</param>
        /// <returns>成功 Result.Result 為 true ， ReturnValue 為替換後模組的 ModuleId ; 失敗 Result.Result 為 false ， Result.ErrorMessage 表明原因。</returns>
        public MyResult<Guid> ReplaceModule(BuildingBlock buildingBlock, int deviceId, bool forReal)
        {
            // The module to replace is looked up by rack and module id from the building block.
            // Main modules are rejected at once, so CPUs can never be swapped this way.
            ModuleInfo replaceModuleInfo = this._nodeInfo.GetModuleInfo(buildingBlock.RackId, buildingBlock.ModuleId);
            if (replaceModuleInfo.IsMainModule)
            {
                return new MyResult<Guid> { Result = false };
            }

            // Slot sync value and module id are saved before deletion. If the replacement is only
            // probed or fails, they are written back so the restored module keeps its old
            // identity.
            int slotIndex = replaceModuleInfo.SyncId.Value;
            Guid moduleId = replaceModuleInfo.Id;

            // Without a slot index no replacement is tried. The old module has not been touched
            // yet at this point.
            if (!buildingBlock.SlotIndex.HasValue)
            {
                // 有可能會是 protect。
                return new MyResult<Guid> { Result = false };
            }

            // The old module is deleted first, even when forReal is false, so that the slot is
            // empty for AddModuleToSlot. If deletion fails, its error message is returned and
            // nothing else changes.
            MyResult deleteResult = this.DeleteModule(buildingBlock.RackId, buildingBlock.ModuleId);
            if (!deleteResult.Result)
            {
                return new MyResult<Guid> { Result = false, ErrorMessage = deleteResult.ErrorMessage };
            }

            // forceInstall is false, so normal installation rules apply to the new device. With
            // forReal false this is only a feasibility check.
            MyResult<Guid> replaceResult = this.AddModuleToSlot(buildingBlock.RackId, buildingBlock.SlotIndex, deviceId, forReal, false);
            if (!forReal || !replaceResult.Result)
            {
                // On a dry run or a failed add, the original ModuleInfo is put back into the same
                // slot. ReturnValue is overwritten with that restored module's id, so a failed or
                // probing call reports the old module id. Id and SyncId are then reset to the
                // saved values.
                replaceResult.ReturnValue = this.AddModuleToSlot(buildingBlock.RackId, buildingBlock.SlotIndex, replaceModuleInfo).ReturnValue;
                replaceModuleInfo.Id = moduleId;
                replaceModuleInfo.SyncId.Value = slotIndex;
            }

            // Only a completed real replacement clears the copy/cut clipboard, so a pending cut
            // source cannot point at the removed module.
            if (forReal && replaceResult.Result)
            {
                this.GetCopyCutSource().Clear();
            }

            return replaceResult;
        }

        /// <summary>
        /// 替換機架中 DeviceId 欄位與 Type 欄位對應的 DeviceId。
        /// </summary>
        /// <param name="rackId">機架代碼。</param>
        /// <param name="deviceId">裝置索引。</param>
        public void ReplaceRackInfo(Guid rackId, int deviceId)
        {
            // isNeedAsk starts true, so with no warning condition the rack is replaced silently.
            bool isNeedAsk = true;
            // When the new rack type has fewer slots than the current rack (as NodeInfo_AH judges
            // it), the user is asked first. A No stops here only if the type check below does not
            // ask again.
            if (this._nodeInfo.IsRackSlotLessThen(rackId, deviceId))
            {
                isNeedAsk = this.MessageBoxService.AskYesNo(Message.ReplaceRackSlotLessThen, Language.Common.Confirm);
            }

            /*
             * [警告]
             * 欄位與 Type 欄位指定的裝置不同時應該警告是否繼續變更？
             */
            if (!this._nodeInfo.IsSkipRackSameTypeCheck() && !this._nodeInfo.IsSameRackType(deviceId))
            {
                // The type-mismatch branch runs only when the check is not skipped and the new
                // device's rack type differs.
                bool? isEnableRedundantMode = this._nodeInfo.IsRedundantModeEnabled();
                // In active redundant mode a rack type change is refused. A warning is logged and
                // the method returns without asking and without changing the rack.
                if (this._nodeInfo.IsSupportRedundantMode() && isEnableRedundantMode != null && isEnableRedundantMode.Value)
                {
                    Log.Write(Define.Enum.Level.Warning, Message.AddRackErrorInRedundantMode);
                    return;
                }

                // This answer overwrites the earlier slot-count answer. For example, No to the
                // slot question and Yes here still replaces the rack.
                isNeedAsk = this.MessageBoxService.AskYesNo(Message.ReplaceRackSure, Language.Common.Confirm);
            }

            // On confirmation the rack is swapped and the clipboard is cleared, so a pending copy
            // or cut cannot refer to the old rack's contents.
            if (isNeedAsk)
            {
                this._nodeInfo.ReplaceRackInfo(rackId, deviceId);
                this.GetCopyCutSource().Clear();
            }
        }

        /// <summary>
        /// 將一個機架插入到另一個機架的前面。
        /// </summary>
        /// <remarks>若插到自己的前面則什麼也不做直接回傳 true。</remarks>
        /// <param name="srcRackId">來源機架的機架代碼。</param>
        /// <param name="dstRackId">目標機架的機架代碼，非插入也非交換模式時此參數無用。</param>
        /// <returns>是否成功。</returns>
        public bool InsertRack(Guid srcRackId, Guid dstRackId)
        {
            // A rack inserted in front of itself counts as success and nothing moves.
            return this._nodeInfo.InsertRack(srcRackId, dstRackId);
        }

        /// <summary>
        /// 交換兩機架位置。
        /// </summary>
        /// <param name="rackId1">機架代碼1。</param>
        /// <param name="rackId2">機架代碼2。</param>
        /// <returns>是否成功。</returns>
        public bool SwapRack(Guid rackId1, Guid rackId2)
        {
            return this._nodeInfo.SwapRack(rackId1, rackId2);
        }

        /// <summary>
        /// 加入一個裝置指定的機架，並且回傳機架代碼。
        /// </summary>
        /// <param name="deviceId">裝置索引。</param>
        /// <param name="insertRackId">插入指定機架前。</param>
        /// <returns>機架代碼。</returns>
        public Guid AddRack(int deviceId, Guid insertRackId = new Guid())
        {
            // A default Guid for insertRackId leaves placement to NodeInfo_AH. Scan and Upload
            // call this with only the device id to add extension racks reported by the controller.
            return this._nodeInfo.AddRack(deviceId, insertRackId);
        }

        /// <summary>
        /// 移除指定的機架。
        /// </summary>
        /// <param name="rackId">機架代碼。</param>
        /// <returns>是否成功。</returns>
        public bool RemoveRack(Guid rackId)
        {
            return this._nodeInfo.RemoveRackInfo(rackId);
        }

        /// <summary>
        /// 取得指定機架的 Image。
        /// </summary>
        /// <param name="rackId">機架代碼。</param>
        /// <returns>Image。</returns>
        public System.Drawing.Image GetRackImage(Guid rackId)
        {
            // Gives null when the rack is missing or has no image.
            return this._nodeInfo.GetEntityRackByRackId(rackId)?.Image ?? null;
        }

        /// <summary>
        /// 是否可以指定的裝置加入機架，且符合橫向及縱向擺放限制。
        /// </summary>
        /// <param name="deviceId">裝置索引。</param>
        /// <param name="detailModuleType">當前機架的哪種物件限制，例如 CPU 或 Extension。</param>
        /// <returns>bool。</returns>
        public bool CanAddRackIntallRestriction(int deviceId, DetailModuleType detailModuleType)
        {
            return this._nodeInfo.CanAddRackIntallRestriction(deviceId, detailModuleType);
        }

        /// <summary>
        /// 是否可以新增機架。
        /// </summary>
        /// <returns>bool 是否可以新增機架。</returns>
        public bool CanAddRack()
        {
            return this._nodeInfo.CanAddRack();
        }

        /// <summary>
        /// 是否存在指定的 RackId 在剪下簿中。
        /// </summary>
        /// <param name="rackId">RackId。</param>
        /// <returns>bool。</returns>
        public bool HasCuttingRack(Guid rackId)
        {
            return this._nodeInfo.HasCuttingRack(rackId);
        }

        /// <summary>
        /// 取得指定機架的 MyEventHandlerBase。
        /// </summary>
        /// <param name="rackId">機架 Guid。</param>
        /// <returns>未找到機架傳回 null 。</returns>
        public IEntityRackNotify GetEntityRackNotify(Guid rackId)
        {
            // The lookup goes through GetRackInfo, so a missing rack gives null before any cast.
            IRackInfo rackInfo = this.GetRackInfo(rackId);
            if (rackInfo == null)
            {
                return null;
            }

            // The as-cast also gives null when the rack object does not implement
            // IEntityRackNotify.
            return rackInfo as IEntityRackNotify;
        }

        /// <summary>
        /// 取得 Redundant 機架的 MyEventHandlerBase。
        /// </summary>
        /// <returns>null 代表未找到。</returns>
        public IEntityRackNotify GetRedundantRackNotify()
        {
            // The redundant rack is an EntityRack and is returned as its notify interface. Without
            // a redundant rack the result is null.
            EntityRack rackInfo = this._nodeInfo.RedundantRackInfo;
            if (rackInfo != null)
            {
                return rackInfo;
            }

            return null;
        }

        /// <summary>
        /// 取得機架中複數槽位的資訊。
        /// 若回傳all zero的Rect，代表機架沒有存在。
        /// </summary>
        /// <param name="rackId">機架代碼。</param>
        /// <param name="slotIndex">插槽索引，null 代表不指定此參數，則回傳第一個插槽。</param>
        /// <returns>插槽資訊。</returns>
        public Rect GetSlotRectInfo(Guid rackId, int? slotIndex)
        {
            // A zero-sized Rect is the not-found signal. It is returned both for a missing rack
            // and for a slot index the rack cannot resolve.
            Rect result = new Rect(0, 0, 0, 0); // 預設回傳值
            EntityRack rack = this._nodeInfo.GetEntityRackByRackId(rackId);
            if (rack == null)
            {
                return result;
            }

            // A null slot index is resolved by the rack; per the summary this gives the first
            // slot.
            SlotInfo slot = rack.GetSlotInfo(slotIndex);
            if (slot == null)
            {
                return result;
            }

            return slot.SlotSize;
        }

        /// <summary>
        /// 取得指定機架的插槽數目。 <seealso cref="EntityRack.GetSlotSize"/>
        /// </summary>
        /// <param name="rackId">機架代碼。</param>
        /// <returns>插槽數目。</returns>
        public int GetRackSlotSize(Guid rackId)
        {
            // A missing rack reports 0 slots, so loops over the count simply do nothing.
            EntityRack rack = this._nodeInfo.GetEntityRackByRackId(rackId);
            if (rack == null)
            {
                return 0;
            }

            return rack.GetSlotSize();
        }

        /// <summary>
        /// 取得指定模組的插槽索引。
        /// </summary>
        /// <param name="rackId">機架代碼。</param>
        /// <param name="moduleId">模組代碼。</param>
        /// <returns>插槽索引，null 代表機架不存在。</returns>
        public int? GetSlotIndex(Guid rackId, Guid moduleId)
        {
            // Null means the rack is missing. If the rack exists, the value comes from the rack's
            // own lookup, which may also be null when the module is not in it.
            EntityRack rack = this._nodeInfo.GetEntityRackByRackId(rackId);
            if (rack == null)
            {
                return null;
            }

            return rack.GetSlotIndex(moduleId);
        }

        /// <summary>
        /// 取得指定模組，屬於指定機架中的可支援的插槽索引集合，不包含 Coupler 。
        /// </summary>
        /// <param name="rackId">機架代碼。</param>
        /// <param name="deviceId">裝置 ID。</param>
        /// <param name="deviceName">裝置名稱。</param>
        /// <returns>指定模組，屬於指定機架中的可支援的插槽索引集合，不包含 Coupler 。</returns>
        public List<int> GetAvailableSlots(Guid rackId, int deviceId, string deviceName)
        {
            // deviceName is accepted but not used. Null is returned for a missing rack, distinct
            // from an empty list for a rack with no free slot.
            EntityRack rack = this._nodeInfo.GetEntityRackByRackId(rackId);
            if (rack == null)
            {
                return null;
            }

            return rack.GetAvailableSlotList(deviceId);
        }

        /// <summary>
        /// 取得指定機架插槽的模組物件。
        /// </summary>
        /// <remarks>如果插槽是空的則傳回 null。</remarks>
        /// <param name="rackId">機架代碼。</param>
        /// <param name="slotIndex">插槽索引，null 代表不指定此參數。</param>
        /// <returns>指定機架插槽的模組物件。</returns>
        public ModuleBase GetSlotModuleBase(Guid rackId, int? slotIndex)
        {
            EntityRack rack = this._nodeInfo.GetEntityRackByRackId(rackId);
            if (rack == null)
            {
                return null;
            }

            // Null-conditional access makes an empty slot, or a slot without module info, give
            // null instead of throwing.
            return rack.GetSlotInfo(slotIndex)?.ModuleInfo?.Modulebase;
        }

        /// <summary>
        /// 由左至右或由右至左，找到第一個或最後一個包有指定類型的模組所佔用的卡槽位置。
        /// </summary>
        /// <param name="rackId">機架代碼。</param>
        /// <param name="type">模組類型。</param>
        /// <param name="findLast">是否由最右邊開始尋找，預設為 false 由最左邊開始尋找。</param>
        /// <returns>卡槽位置無效時為 -1。</returns>
        public int FindIndexMatchSlotSupportType(Guid rackId, DetailModuleType type, bool findLast = false)
        {
            EntityRack rack = this._nodeInfo.GetEntityRackByRackId(rackId);
            if (rack == null)
            {
                return -1;
            }

            // The slot list is copied into a List to use FindIndex/FindLastIndex. A slot matches
            // when any of its supported types equals the given type.
            if (findLast)
            {
                return rack.SlotInfoList.ToList().FindLastIndex(x => x.SupportModuleTypeList.Any(y => y == type));
            }

            // As with a missing rack, -1 is returned when no slot supports the type. For example,
            // slots supporting [Power], [CPU], [IO], [IO] give 2 for IO from the left and 3 with
            // findLast.
            return rack.SlotInfoList.ToList().FindIndex(x => x.SupportModuleTypeList.Any(y => y == type));
        }

        /// <summary>
        /// 指定的裝置是否可以加入機架。
        /// </summary>
        /// <param name="rackId">機架代碼。</param>
        /// <param name="deviceId">裝置 ID。</param>
        /// <returns>是否可以加入機架。</returns>
        public bool CanAddModuleToRack(Guid rackId, int? deviceId)
        {
            // deviceId must have a value; reading .Value on a null int? throws
            // InvalidOperationException. Only the bool result of the availability check is kept,
            // and its message is dropped.
            return this._nodeInfo.CanAddModuleToRackForShowAvailable(rackId, deviceId.Value).Result;
        }

        /// <summary>
        /// 依據指定的索引值取得模組和其硬體配置。
        /// </summary>
        /// <param name="rackId">機架的代號。</param>
        /// <param name="slotIndex">插槽索引。</param>
        /// <returns>模組和其硬體配置。</returns>
        public ModuleBase GetModuleBaseBySlotIndex(Guid rackId, int? slotIndex)
        {
            return this._nodeInfo.GetModuleBaseBySlotIndex(rackId, slotIndex);
        }

        /// <summary>
        /// 取得指定 BuildingBlock 經過指定導引後的下一個 BuildingBlock。
        /// 導引可能是：上下移至機架（會嘗試保留原來的插槽號）。
        /// 或左右移至插槽。
        /// </summary>
        /// <param name="currentBlock">當前積木。</param>
        /// <param name="direction">方向。</param>
        /// <returns>下個積木。</returns>
        public BuildingBlock GetNextFocusBuildingBlockByCurrentBuildingBlock(BuildingBlock currentBlock, Keys direction)
        {
            // An empty BuildingBlock is the answer when the current rack cannot be found or a move
            // is blocked, such as up or down from the redundant rack. Callers read that as no
            // focus target.
            BuildingBlock nextBlock = new BuildingBlock();
            EntityRack currentRack = this._nodeInfo.GetEntityRackByRackId(currentBlock.RackId);
            if (currentRack != null)
            {
                // The current block focuses either a slot (SlotIndex set) or the rack as a whole
                // (SlotIndex null), and each state handles the arrow keys differently.
                if (currentBlock.SlotIndex != null)
                {
                    if (direction == Keys.Right)
                    {
                        // Right moves one slot while not on the last slot. For example, in a
                        // 10-slot rack slot 3 goes to slot 4, while slot 9 falls to the else
                        // branch.
                        if (currentBlock.SlotIndex < currentRack.SlotInfoList.Count() - 1)
                        {
                            nextBlock.NodeId = this._nodeInfo.Id;
                            nextBlock.RackId = currentBlock.RackId;
                            nextBlock.SlotIndex =
                                currentBlock.SlotIndex == null ? (int?)null : currentBlock.SlotIndex + 1;
                        }
                        else
                        {
                            // At the last slot, Right focuses the rack itself with no slot index,
                            // so the next Right or Left re-enters the slot row from an end.
                            nextBlock.NodeId = this._nodeInfo.Id;
                            nextBlock.RackId = currentBlock.RackId;
                        }
                    }
                    else if (direction == Keys.Left)
                    {
                        // Left moves one slot down to slot 0. From slot 0 the focus goes to the
                        // rack itself.
                        if (currentBlock.SlotIndex > 0)
                        {
                            nextBlock.NodeId = this._nodeInfo.Id;
                            nextBlock.RackId = currentBlock.RackId;
                            nextBlock.SlotIndex =
                                currentBlock.SlotIndex == null ? (int?)null : currentBlock.SlotIndex - 1;
                        }
                        else
                        {
                            nextBlock.NodeId = this._nodeInfo.Id;
                            nextBlock.RackId = currentBlock.RackId;
                        }
                    }
                    else if (direction == Keys.Up)
                    {
                        // Vertical moves are not defined for the redundant rack, so an empty block
                        // is returned.
                        if (this.IsRedundantRackId(currentBlock.RackId))
                        {
                            return nextBlock;
                        }

                        // Moving up from the first rack (index 0) gives -1, and the current block
                        // is returned unchanged, so focus stays put.
                        int rackIndex = this.GetRackIndexByRackId(currentBlock.RackId) - 1;
                        if (rackIndex == -1)
                        {
                            return currentBlock;
                        }

                        // The slot index is kept when the rack above has that slot. Otherwise it
                        // is clamped to that rack's last slot; for example, slot 8 moving into a
                        // 6-slot rack becomes slot 5.
                        if (this.GetRackIdByRackIndex(rackIndex) != Guid.Empty)
                        {
                            nextBlock.NodeId = this._nodeInfo.Id;
                            nextBlock.RackId = this.GetRackIdByRackIndex(rackIndex);
                            EntityRack rack = this._nodeInfo.GetEntityRackByRackId(this.GetRackIdByRackIndex(rackIndex));
                            if (currentBlock.SlotIndex >= rack.SlotInfoList.Count())
                            {
                                nextBlock.SlotIndex = rack.SlotInfoList.Count() - 1;
                            }
                            else
                            {
                                nextBlock.SlotIndex = currentBlock.SlotIndex;
                            }
                        }
                    }
                    else if (direction == Keys.Down)
                    {
                        if (this.IsRedundantRackId(currentBlock.RackId))
                        {
                            return nextBlock;
                        }

                        // No lower bound check is needed going down. If the next index has no
                        // rack, the lookup yields Guid.Empty and the empty nextBlock is returned.
                        int rackIndex = this.GetRackIndexByRackId(currentBlock.RackId) + 1;
                        if (this.GetRackIdByRackIndex(rackIndex) != Guid.Empty)
                        {
                            nextBlock.NodeId = this._nodeInfo.Id;
                            nextBlock.RackId = this.GetRackIdByRackIndex(rackIndex);
                            EntityRack rack = this._nodeInfo.GetEntityRackByRackId(this.GetRackIdByRackIndex(rackIndex));
                            if (currentBlock.SlotIndex >= rack.SlotInfoList.Count())
                            {
                                nextBlock.SlotIndex = rack.SlotInfoList.Count() - 1;
                            }
                            else
                            {
                                nextBlock.SlotIndex = currentBlock.SlotIndex;
                            }
                        }
                    }
                }
                else
                {
                    // With rack-level focus, Up and Down move between whole racks without a slot
                    // index, using the same first-rack and redundant-rack rules as slot focus.
                    if (direction == Keys.Up)
                    {
                        if (this.IsRedundantRackId(currentBlock.RackId))
                        {
                            return nextBlock;
                        }

                        int rackIndex = this.GetRackIndexByRackId(currentBlock.RackId) - 1;
                        if (rackIndex == -1)
                        {
                            return currentBlock;
                        }

                        if (this.GetRackIdByRackIndex(rackIndex) != Guid.Empty)
                        {
                            nextBlock.NodeId = this._nodeInfo.Id;
                            nextBlock.RackId = this.GetRackIdByRackIndex(rackIndex);
                        }
                    }
                    else if (direction == Keys.Down)
                    {
                        if (this.IsRedundantRackId(currentBlock.RackId))
                        {
                            return nextBlock;
                        }

                        int rackIndex = this.GetRackIndexByRackId(currentBlock.RackId) + 1;
                        if (this.GetRackIdByRackIndex(rackIndex) != Guid.Empty)
                        {
                            nextBlock.NodeId = this._nodeInfo.Id;
                            nextBlock.RackId = this.GetRackIdByRackIndex(rackIndex);
                        }
                    }
                    else if (direction == Keys.Right)
                    {
                        // Right from rack-level focus enters the rack at its first slot.
                        nextBlock.NodeId = this._nodeInfo.Id;
                        nextBlock.RackId = currentBlock.RackId;
                        nextBlock.SlotIndex = 0;
                    }
                    else if (direction == Keys.Left)
                    {
                        // Left from rack-level focus enters the rack at its last slot, the mirror
                        // of Right. For a 10-slot rack that is slot 9.
                        nextBlock.NodeId = this._nodeInfo.Id;
                        nextBlock.RackId = currentBlock.RackId;
                        nextBlock.SlotIndex = currentRack.SlotInfoList.Count() - 1;
                    }
                }
            }

            // Reached for every move handled above and for keys other than the four arrows, which
            // leave nextBlock empty.
            return nextBlock;
        }

        /// <summary>
        /// 將模組加入機架插槽。
        /// </summary>
        /// <remarks>AddModule(紅)…選Block後進來。動態加入指定的Slot必做的。貼上也要呼叫。</remarks>
        /// <param name="rackId">機架代碼。</param>
        /// <param name="slotIndex">插槽索引，null 代表不指定此參數。</param>
        /// <param name="deviceId">裝置 ID。</param> 
        /// <param name="forReal">實際加入(否則檢查能不能加入)。</param>
        /// <param name="forceInstall">忽略模組安裝條件。通常載入模組使用。</param>
        /// <returns>成功 Result.Result 為 true ， ReturnValue 為模組的 ModuleId ; 失敗 Result.Result 為 false ， Result.ErrorMessage 表明原因。</returns>
        public MyResult<Guid> AddModuleToSlot(Guid rackId, int? slotIndex, int deviceId, bool forReal, bool forceInstall = false)
        {
            // Used by ReplaceModule, UpdateModuleLayout, Scan and Upload. The last three pass
            // forceInstall true so that modules reported by the controller are placed even where
            // installation rules would refuse them.
            return this._nodeInfo.AddModuleToSlot(rackId, slotIndex, deviceId, forReal, forceInstall);
        }

        /// <summary>
        /// 裝置是否可以指定的裝置加入機架。可跨 NodeOperator 呼叫。
        /// 處理預先定義區、Modbus 預先定義區、ModbusTCP 預先定義區及 EtherNetIP 掃描功能。
        /// </summary>
        /// <param name="dstRackId">目標機架代碼。</param>
        /// <param name="deviceId">裝置物件的 deviceId。</param>
        /// <returns>是否可以指定的裝置加入機架。</returns>
        public MyResult CanAddModuleToRackForShowAvailable(Guid dstRackId, int deviceId)
        {
            return this._nodeInfo.CanAddModuleToRackForShowAvailable(dstRackId, deviceId);
        }

        /// <summary>
        /// 移動指定機架中指定的模組至另一個機架的指定插槽中。
        /// 有跨網路使用。
        /// </summary>
        /// <param name="srcRackId">來源機架 ID。</param>
        /// <param name="srcModuleId">來源模組 ID。</param>
        /// <param name="dstRackId">目標機架 ID。</param>
        /// <param name="dstSlotIndex">目標插槽索引，null 代表不指定此參數。</param>
        /// <param name="forReal">true 移動; false 只詢問可否移動 。</param>
        /// <returns>成功 Result.Result 為 true ; 失敗 Result.Result 為 false ， Result.ErrorMessage 表明原因。</returns>
        /// <remarks>如果移動成功，模組將會保留它的 ModuleId，並且保留它的 Address，也就是可以用來取代相同機架和插槽的原有模組。</remarks>
        public MyResult MoveModule(Guid srcRackId, Guid srcModuleId, Guid dstRackId, int? dstSlotIndex, bool forReal)
        {
            // The move is done by NodeInfo_AH. With forReal false it only reports whether the move
            // is possible.
            return this._nodeInfo.MoveModule(srcRackId, srcModuleId, dstRackId, dstSlotIndex, forReal);
        }

        /// <summary>
        /// 讀取模組佈局。
        /// </summary>
        /// <param name="mainModuleBase">主 CPU 模組。</param>
        /// <param name="configAhSeriesInfo">配置時組態。</param>
        /// <param name="connectionAhSeriesInfo">連線時組態。</param>
        public void UpdateModuleLayout(ModuleBase mainModuleBase, AhSeriesInfo configAhSeriesInfo, AhSeriesInfo connectionAhSeriesInfo)
        {
            #region 處理遺缺Rack
            // Racks present in the configuration but missing from the connection snapshot are
            // handled first. This block runs only when the controller reports fewer racks than
            // configured.
            if (connectionAhSeriesInfo.RackInfoList.Count < configAhSeriesInfo.RackInfoList.Count)
            {
                foreach (AhSeriesRackInfo configAhSeriesRackInfo in configAhSeriesInfo.RackInfoList)
                {
                    // BIDs are compared against the online rack count, so this treats BIDs as
                    // numbered from 1 in order. For example, with 2 racks online and 3 configured,
                    // only the rack with BID 3 is treated as missing.
                    if (configAhSeriesRackInfo.BID > connectionAhSeriesInfo.RackInfoList.Count)
                    {
                        Guid rackId = this.GetRackIdByBid(configAhSeriesRackInfo.BID);
                        // Racks already marked Recovery keep their state. Any other missing rack
                        // becomes Unauthorized with both low ports disconnected, and each occupied
                        // slot's module is marked Unauthorized.
                        if (this._nodeInfo.GetEntityRackByRackId(rackId).RackState != RackState.Recovery)
                        {
                            this._nodeInfo.GetEntityRackByRackId(rackId).RackState = RackState.Unauthorized;
                            this._nodeInfo.GetEntityRackByRackId(rackId).MainLowPortState = LowPortState.DisConnect;
                            this._nodeInfo.GetEntityRackByRackId(rackId).BackupLowPortState = LowPortState.DisConnect;
                            foreach (var item in this._nodeInfo.GetEntityRackByRackId(rackId).SlotInfoList)
                            {
                                if (item.ModuleInfo != null)
                                {
                                    item.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Unauthorized;
                                }
                            }
                        }
                    }
                }
            }
            #endregion



            #region 處理多添加Rack
            // The second pass removes racks that were created earlier as Recovery placeholders but
            // are no longer reported. It runs only when the project has more racks than the
            // controller reports.
            if (connectionAhSeriesInfo.RackInfoList.Count < this.GetAllRackId().ToList().Count)
            {
                foreach (Guid rackId in this.GetAllRackId())
                {
                    // 只處理Host已經放置為Recovery字樣的RackId
                    if (this._nodeInfo.GetEntityRackByRackId(rackId).RackState == RackState.Recovery)
                    {

                        //檢查configAhSeriesInfo.RackInfoList內含的Guid是否有Host多放的RackId
                        bool isInclude = false;
                        // The loop walks the connection snapshot, despite the comment naming
                        // configAhSeriesInfo, to see whether any reported BID maps to this rack.
                        foreach (AhSeriesRackInfo configAhSeriesRackInfo in connectionAhSeriesInfo.RackInfoList)
                        {
                            if (this.GetRackIdByBid(configAhSeriesRackInfo.BID) == rackId)
                            {
                                isInclude = true;
                                break;
                            }
                        }

                        // For an unreported Recovery rack, only modules still in Recovery state
                        // are deleted, and then the rack is removed. Failures are logged as
                        // warnings with the rack index counted from 1, and processing goes on.
                        if (isInclude == false)
                        {
                            foreach (ModuleBase moduleBase in this.GetAllModuleBasesInRack(rackId))
                            {
                                if (moduleBase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Recovery)
                                {
                                    int? slotIndex = this.GetSlotIndex(rackId, moduleBase.Id);

                                    if (!this.DeleteDevice(rackId, slotIndex).Result)
                                    {
                                        Log.Write(
                                            Define.Enum.Level.Warning,
                                            Message.FailRecoveryOfflineSetting
                                            + "/r/nRack: " + (this.GetRackIndexByRackId(rackId) + 1)
                                            + " SlotIndex: " + slotIndex);
                                    }
                                }
                            }

                            if (!this.RemoveRack(rackId))
                            {
                                Log.Write(Define.Enum.Level.Warning, Message.FailRecoveryOfflineSetting + "/r/nRack:" + (this.GetRackIndexByRackId(rackId) + 1));
                            }
                        }
                    }
                }
            }

            #endregion



            #region 產生不存在的Rack
            // The third pass walks every rack the controller reports. A rack with no local match
            // is created from the backplane list and marked Recovery; an existing rack has its
            // rack code checked.
            foreach (AhSeriesRackInfo rackInfo in connectionAhSeriesInfo.RackInfoList)
            {
                Guid rackId = this.GetRackIdByBid(rackInfo.BID);
                if (rackId == Guid.Empty)
                {
                    // A new rack is matched against the non-main backplane entries by the online
                    // rack id formatted as four hex digits. If no entry matches,
                    // supportBackplaneItem is null and reading ModuleID throws.
                    var supportBackplaneItem = mainModuleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.SupportBackplaneList
                        .FirstOrDefault(x => !x.IsMainBackplane && x.CommunicationRackId.Equals(rackInfo.RackId.ToString("X4")));
                    // The backplane's ModuleID is prefixed with "0x" to form the product code for
                    // the device lookup. If the lookup fails, no rack is added.
                    MyResult<int> result = DiaReader.GetDiaDeviceIdByProdCode("0x" + supportBackplaneItem.ModuleID);
                    if (result.Result)
                    {
                        int deviceId = result.ReturnValue;
                        rackId = this.AddRack(deviceId);
                        // Racks created from online data are marked Recovery. Later passes use
                        // that state to skip checks and to delete them again once the controller
                        // stops reporting them.
                        this._nodeInfo.GetEntityRackByRackId(rackId).RackState = RackState.Recovery;
                    }
                }
                else
                {
                    ushort enableBackplaneMainRackCode;
                    // BID 1 is compared with the DDF main rack code; every other BID is compared
                    // with the extension rack code. Both hex strings are turned into ushort.
                    if (rackInfo.BID == 1)
                    {
                        enableBackplaneMainRackCode = this._nodeInfo.GetEntityRackByRackId(rackId).DdfInfo.UserDefine.PLC.MachineCode.MainRackCode.ConvertHexStringToUInt16();
                    }
                    else
                    {
                        enableBackplaneMainRackCode = this._nodeInfo.GetEntityRackByRackId(rackId).DdfInfo.UserDefine.PLC.MachineCode.ExtensionRackCode.ConvertHexStringToUInt16();
                    }

                    // A rack code that does not match the reported rack id makes the rack
                    // Unauthorized.
                    if (rackInfo.RackId != enableBackplaneMainRackCode)
                    {
                        // 配置與線上的模式不同時，不允許上下線。
                        this._nodeInfo.GetEntityRackByRackId(rackId).RackState = RackState.Unauthorized;
                    }
                    else
                    {
                        // On a match the rack becomes Normal unless it is a Recovery placeholder,
                        // which keeps its Recovery state.
                        if (this._nodeInfo.GetEntityRackByRackId(rackId).RackState != RackState.Recovery)
                        {
                            this._nodeInfo.GetEntityRackByRackId(rackId).RackState = RackState.Normal;
                        }
                    }
                }
            }

            #endregion



            #region 處理機架的狀態(Power) 及 LowPortState(Bus Connectoris state)

            // The fourth pass sets low port link states for every reported rack. It uses the same
            // BID-1 main code or extension code selection as the previous pass.
            foreach (AhSeriesRackInfo rackInfo in connectionAhSeriesInfo.RackInfoList)
            {
                Guid rackId = this.GetRackIdByBid(rackInfo.BID);
                ushort enableBackplaneMainRackCode;
                if (rackInfo.BID == 1)
                {
                    enableBackplaneMainRackCode = this._nodeInfo.GetEntityRackByRackId(rackId).DdfInfo.UserDefine.PLC.MachineCode.MainRackCode.ConvertHexStringToUInt16();
                }
                else
                {
                    enableBackplaneMainRackCode = this._nodeInfo.GetEntityRackByRackId(rackId).DdfInfo.UserDefine.PLC.MachineCode.ExtensionRackCode.ConvertHexStringToUInt16();
                }

                // MapAhSeries decides from the main-rack flag and rack code whether the backplane
                // is a redundant type. That choice decides whether the P2/P4 port statuses are
                // read.
                bool isRedundantRack = MapAhSeries.IsRundantRack(rackInfo.BID == 1, enableBackplaneMainRackCode);

                // Recovery racks get NotChecked on both ports, since no real link state is tracked
                // for placeholders.
                if (this._nodeInfo.GetEntityRackByRackId(rackId).RackState == RackState.Recovery)
                {
                    this._nodeInfo.GetEntityRackByRackId(rackId).MainLowPortState = LowPortState.NotChecked;
                    this._nodeInfo.GetEntityRackByRackId(rackId).BackupLowPortState = LowPortState.NotChecked;
                }
                else
                {
                    // A non-redundant backplane only sets the main port from IsLink; the backup
                    // port state is left as it was.
                    if (!isRedundantRack)
                    {
                        this._nodeInfo.GetEntityRackByRackId(rackId).MainLowPortState = rackInfo.IsLink ? LowPortState.Connect : LowPortState.DisConnect;
                    }
                    else
                    {
                        // 因為SlaveRack本身port2(Host口)預設是一起開啟的，所以如果port2(Host口)關閉port4也是關閉的
                        if (rackInfo.P2LowPortStatus != null)
                        {
                            if (rackInfo.P2LowPortStatus.IsLinkOn)
                            {
                                this._nodeInfo.GetEntityRackByRackId(rackId).MainLowPortState = LowPortState.Connect;
                            }
                            else
                            {
                                this._nodeInfo.GetEntityRackByRackId(rackId).MainLowPortState = LowPortState.DisConnect;
                            }
                        }
                        else
                        {
                            this._nodeInfo.GetEntityRackByRackId(rackId).MainLowPortState = rackInfo.IsLink ? LowPortState.Connect : LowPortState.DisConnect;
                        }

                        // The backup port follows P4 status when reported and otherwise falls back
                        // to the same IsLink value as the main port.
                        if (rackInfo.P4LowPortStatus != null)
                        {
                            if (rackInfo.P4LowPortStatus.IsLinkOn)
                            {
                                this._nodeInfo.GetEntityRackByRackId(rackId).BackupLowPortState = LowPortState.Connect;
                            }
                            else
                            {
                                this._nodeInfo.GetEntityRackByRackId(rackId).BackupLowPortState = LowPortState.DisConnect;
                            }
                        }
                        else
                        {
                            this._nodeInfo.GetEntityRackByRackId(rackId).BackupLowPortState = rackInfo.IsLink ? LowPortState.Connect : LowPortState.DisConnect;
                        }
                    }
                }
            }

            #endregion



            #region 處理Module狀態
            // The main CPU state comes from the run/stop status combined with ErrorInfo. Values 0
            // to 3 map to plain, error, recoverable and unrecoverable states. Any other ErrorInfo
            // falls back to the error state, and statuses other than STOP and RUN leave the state
            // unchanged.
            switch (connectionAhSeriesInfo.AhSystemData.CPUModuleStatus)
            {
                case ModuleStatus.STOP:
                    // For example, STOP with ErrorInfo 2 gives RecoverableError, and STOP with
                    // ErrorInfo 7 gives STOP_ERROR.
                    if (connectionAhSeriesInfo.AhSystemData.ErrorInfo == 0)
                    {
                        mainModuleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.STOP;
                    }
                    else if (connectionAhSeriesInfo.AhSystemData.ErrorInfo == 1)
                    {
                        mainModuleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.STOP_ERROR;
                    }
                    else if (connectionAhSeriesInfo.AhSystemData.ErrorInfo == 2)
                    {
                        mainModuleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.RecoverableError;
                    }
                    else if (connectionAhSeriesInfo.AhSystemData.ErrorInfo == 3)
                    {
                        mainModuleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Unrecoverable;
                    }
                    else
                    {
                        mainModuleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.STOP_ERROR;
                    }
                    break;

                // The same ErrorInfo table as STOP, using the RUN state variants; for example, RUN
                // with ErrorInfo 3 gives RunUnrecoverable.
                case ModuleStatus.RUN:
                    if (connectionAhSeriesInfo.AhSystemData.ErrorInfo == 0)
                    {
                        mainModuleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.RUN;
                    }
                    else if (connectionAhSeriesInfo.AhSystemData.ErrorInfo == 1)
                    {
                        mainModuleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.RUN_ERROR;
                    }
                    else if (connectionAhSeriesInfo.AhSystemData.ErrorInfo == 2)
                    {
                        mainModuleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.RunRecoverableError;
                    }
                    else if (connectionAhSeriesInfo.AhSystemData.ErrorInfo == 3)
                    {
                        mainModuleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.RunUnrecoverable;
                    }
                    else
                    {
                        mainModuleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.RUN_ERROR;
                    }
                    break;
            }
            #endregion



            #region 處理Module的狀態(Power)
            // The fifth pass pairs the rack's power slots, in slot order, with the reported
            // PowerInfoList by position. Every power slot is assumed to hold a module, because
            // ModuleInfo is dereferenced without a null check.
            foreach (AhSeriesRackInfo rackInfo in connectionAhSeriesInfo.RackInfoList)
            {
                Guid rackId = this.GetRackIdByBid(rackInfo.BID);
                // Power slots are those whose supported types include Power; their order in this
                // list is their order on the rack.
                List<SlotInfo> powerSlotInfoList = this._nodeInfo.GetEntityRackByRackId(rackId).SlotInfoList.Where(x => x.SupportModuleTypeList.Any(y => y == DetailModuleType.Power)).ToList();
                int powerSlotInfoListCount = powerSlotInfoList.Count();
                for (int i = 0; i < powerSlotInfoListCount; i++)
                {
                    SlotInfo slotInfo = powerSlotInfoList[i];
                    // On a Recovery rack every power module is marked Recovery, whatever the
                    // report says.
                    if (this._nodeInfo.GetEntityRackByRackId(rackId).RackState == RackState.Recovery)
                    {
                        slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Recovery;
                    }
                    else if (i >= rackInfo.PowerInfoList.Count())
                    {
                        // A power slot beyond the reported entries is treated as missing. For
                        // example, with 2 power slots and 1 reported entry, the second slot
                        // becomes Unauthorized.
                        slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Unauthorized;
                    }
                    else if (slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode.PowerCode.ConvertHexStringToUInt16() != rackInfo.PowerInfoList[i].PowerId)
                    {
                        // The module's DDF power code, read as hex, must equal the reported
                        // PowerId. A different id marks the module Unauthorized.
                        slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Unauthorized;
                    }
                    else if (i < rackInfo.PowerInfoList.Count())
                    {
                        // When the id matches, a Status of 0 gives DcPowerOff, and any other
                        // status is shown as STOP.
                        slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ModuleState = rackInfo.PowerInfoList[i].Status == 0 ? ModuleState.DcPowerOff : ModuleState.STOP;
                    }
                    else
                    {
                        slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.STOP;
                    }
                }
            }
            #endregion



            #region 處理(除Power)Module的狀態
            // The sixth pass sets states for the non-power modules of each reported rack, slot by
            // slot, from the controller's slot list.
            foreach (AhSeriesRackInfo rackInfo in connectionAhSeriesInfo.RackInfoList)
            {
                Guid rackId = this.GetRackIdByBid(rackInfo.BID);
                foreach (AhSeriesSlotInfo slotInfo in rackInfo.SlotInfoList)
                {
                    // Power and CPU slot counts are taken from the rack layout so that the
                    // controller's slot number SID can be turned into a layout index.
                    int powerCount = this._nodeInfo.GetEntityRackByRackId(rackId).SlotInfoList.Where(x => x.SupportModuleTypeList.Any(y => y == DetailModuleType.Power)).Count();
                    int slotCount = this._nodeInfo.GetEntityRackByRackId(rackId).SlotInfoList.Where(x => x.SupportModuleTypeList.Any(y => y == DetailModuleType.CPU)).Count();
                    // SID counts from 1 after the power and CPU slots. For example, with 1 power
                    // slot and 1 CPU slot, SID 1 maps to index 2 and SID 4 to index 5.
                    int slotIndex = powerCount + slotCount + slotInfo.SID - 1;
                    // A nonzero ModuleID means the controller sees a module in that slot. Zero
                    // means the slot is empty online and is handled in the else branch.
                    if (slotInfo.AhSlotBasicInformation.ModuleID != 0)
                    {
                        int endIndex = this._nodeInfo.GetEntityRackByRackId(rackId).SlotInfoList.Count() - 1;
                        // Slots reported past the rack's last index are skipped, so a controller
                        // report for a larger rack cannot index outside the layout.
                        if (slotIndex > endIndex)
                        {
                            continue;
                        }

                        // An empty layout slot with a module online gets a module added as a
                        // Recovery placeholder.
                        ModuleBase moduleBase = this.GetModuleBaseBySlotIndex(rackId, slotIndex);
                        if (moduleBase == null)
                        {
                            // The online ModuleID is formatted as four hex digits to find the
                            // device. If nothing maps, the code "0000" is looked up instead and an
                            // unknown-device warning is logged.
                            long deviceId = DiaReader.GetDiaDeviceIdByMachineCode(slotInfo.AhSlotBasicInformation.ModuleID.ToString("X4"), "AH");
                            if (deviceId == -1)
                            {
                                deviceId = DiaReader.GetDiaDeviceIdByMachineCode("0000", "AH");

                                /* [功能說明]
                                 * AH-1009, 如果在AH Host 配置模式只能看到unknown device
                                 * 但控制器運作正常無異常，取得機架線上狀態資訊時，對於無法對應Host的slave模組，
                                 * 應該以unknow device標示其狀態，CPU
                                 * 會在診斷資訊提出異常訊號
                                 */
                                Log.Write(Define.Enum.Level.Warning, Message.UnknownDeviceType);
                            }

                            // The add is forced past installation rules. If it still fails, the
                            // slot is skipped and left empty.
                            if (!this.AddModuleToSlot(rackId, slotIndex, (int)deviceId, true, true).Result)
                            {
                                continue;
                            }

                            // The newly placed module is looked up again by slot and marked
                            // Recovery, so later passes can delete it once the controller stops
                            // reporting it.
                            this.GetModuleBaseBySlotIndex(rackId, slotIndex).FieldBus.HardwareConfiguration.ModuleState = ModuleState.Recovery;
                        }
                        else
                        {
                            // On a Recovery rack every existing module is marked Recovery without
                            // comparing codes.
                            if (this._nodeInfo.GetEntityRackByRackId(rackId).RackState == RackState.Recovery)
                            {
                                moduleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Recovery;
                            }
                            else
                            {
                                // Existing Recovery placeholders keep their state on a normal rack
                                // as well, so they are not rated against live data.
                                if (moduleBase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Recovery)
                                {
                                    continue;
                                }

                                // The configured module code, read as hex, must equal the online
                                // ModuleID; otherwise the slot holds a different module and is
                                // marked Unauthorized.
                                if (moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode.ModuleCode.ConvertHexStringToUInt16()
                                    != slotInfo.AhSlotBasicInformation.ModuleID)
                                {
                                    moduleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Unauthorized;
                                }
                                else
                                {
                                    // Any nonzero ModuleErrorCode counts as an error. With no
                                    // error the state is simply RUN or STOP from the slot status.
                                    int firstBitModuleErrorCode = slotInfo.AhSlotBasicInformation.ModuleErrorCode == 0 ? 0 : 1;
                                    // Bits 10 and 11 of the error code decide between recoverable
                                    // and other errors. For example, 0x0001 gives 0 here
                                    // (recoverable), while 0x0400 gives 1 (RUN_ERROR or
                                    // STOP_ERROR).
                                    int bit10BitInModuleErrorCode = (slotInfo.AhSlotBasicInformation.ModuleErrorCode >> 10) & 0x0003;

                                    // Each error level has a RUN variant and a stop variant,
                                    // chosen by the slot's reported ModuleStatus.
                                    if (firstBitModuleErrorCode == 0)
                                    {
                                        if (slotInfo.AhSlotBasicInformation.ModuleStatus == AhModuleStatus.RUN)
                                        {
                                            moduleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.RUN;
                                        }
                                        else
                                        {
                                            moduleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.STOP;
                                        }
                                    }
                                    else if (bit10BitInModuleErrorCode == 0)
                                    {
                                        if (slotInfo.AhSlotBasicInformation.ModuleStatus == AhModuleStatus.RUN)
                                        {
                                            moduleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Recoverable;
                                        }
                                        else
                                        {
                                            moduleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.RecoverableStop;
                                        }
                                    }
                                    else
                                    {
                                        if (slotInfo.AhSlotBasicInformation.ModuleStatus == AhModuleStatus.RUN)
                                        {
                                            moduleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.RUN_ERROR;
                                        }
                                        else
                                        {
                                            moduleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.STOP_ERROR;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // The controller reports the slot as empty. A Recovery placeholder there
                        // is deleted (a failure is logged with the rack BID), while a configured
                        // module is kept and marked Unauthorized.
                        ModuleBase moduleBase = this.GetModuleBaseBySlotIndex(rackId, slotIndex);
                        if (moduleBase != null)
                        {
                            if (moduleBase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Recovery)
                            {
                                if (!this.DeleteDevice(rackId, slotIndex).Result)
                                {
                                    Log.Write(Define.Enum.Level.Warning, Message.FailRecoveryOfflineSetting + "/r/nRack:" + (rackInfo.BID) + "SlotIndex: " + slotIndex);
                                }
                            }
                            else
                            {
                                moduleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Unauthorized;
                            }
                        }
                    }

                    // 如果超過configAhSeriesInfo.RackInfoList的長度應該標示遺缺的Module
                    if ((this._nodeInfo.GetEntityRackByRackId(rackId).SlotInfoList.Where(x => x.SupportModuleTypeList.Any(y => y != DetailModuleType.CPU && y != DetailModuleType.Power))).Count() > rackInfo.SlotInfoList.Count())
                    {
                        // When the layout has more I/O slot definitions than the controller
                        // reported, slots past the reported ones are marked Unauthorized without
                        // being deleted. This check runs inside the slot loop, once per reported
                        // slot.
                        int modeuleCountInPowerCPU = (this._nodeInfo.GetEntityRackByRackId(rackId).SlotInfoList.Where(x => x.SupportModuleTypeList.Any(y => y == DetailModuleType.CPU || y == DetailModuleType.Power))).Count();
                        // The range runs from power plus CPU slot count plus reported slot count
                        // up to the last layout index. For example, 2 power/CPU slots, 5 reported
                        // slots and 10 layout slots mark indexes 7 to 9.
                        for (int i = this._nodeInfo.GetEntityRackByRackId(rackId).SlotInfoList.Count(), missingSlotIndex = modeuleCountInPowerCPU + rackInfo.SlotInfoList.Count(); missingSlotIndex < i; missingSlotIndex++)
                        {
                            ModuleBase moduleBase = this.GetModuleBaseBySlotIndex(rackId, missingSlotIndex);
                            if (moduleBase != null)
                            {
                                /* [功能說明]
                                 * 找不到設備，不刪除而是設定狀態。
                                 */
                                moduleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Unauthorized;
                            }
                        }
                    }
                }

            }
            #endregion



            #region 處理RedundantRack的狀態、Module狀態(Power)、(除Power)Module的狀態
            // The redundant rack is processed only when redundant mode is explicitly true. Null or
            // false skips the whole block, and RedundantRackInfo is assumed to exist in redundant
            // mode.
            bool? isRedundantMode = this.IsEnableRedundantMode();
            if (isRedundantMode.HasValue && isRedundantMode.Value)
            {
                // With no slave rack reported, the redundant rack, its low ports and every
                // occupied slot are marked Unauthorized or disconnected.
                if (connectionAhSeriesInfo.SlaveRackInfoList.Count == 0)
                {
                    this._nodeInfo.RedundantRackInfo.RackState = RackState.Unauthorized;
                    this._nodeInfo.RedundantRackInfo.MainLowPortState = LowPortState.DisConnect;
                    this._nodeInfo.RedundantRackInfo.BackupLowPortState = LowPortState.DisConnect;

                    foreach (var item in this._nodeInfo.RedundantRackInfo.SlotInfoList)
                    {
                        if (item.ModuleInfo != null)
                        {
                            item.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Unauthorized;
                        }
                    }
                }
                else
                {
                    #region 處理RedundantRack的狀態
                    // Only the first reported slave rack is used as the redundant rack's online
                    // data.
                    AhSeriesRackInfo rackInfo = connectionAhSeriesInfo.SlaveRackInfoList[0];
                    // The redundant rack is always compared with the DDF main rack code, never the
                    // extension code. Unlike the main racks, a match sets Normal with no Recovery
                    // exception.
                    ushort enableBackplaneMainRackCode = this._nodeInfo.RedundantRackInfo.DdfInfo.UserDefine.PLC.MachineCode.MainRackCode.ConvertHexStringToUInt16();
                    if (rackInfo.RackId != enableBackplaneMainRackCode)
                    {
                        // 配置與線上的模式不同時，不允許上下線。
                        this._nodeInfo.RedundantRackInfo.RackState = RackState.Unauthorized;
                    }
                    else
                    {
                        this._nodeInfo.RedundantRackInfo.RackState = RackState.Normal;
                    }

                    // The redundant rack is treated as a main rack when deciding its backplane
                    // kind. Port states then follow the same P2/P4 rules as the main-rack pass.
                    bool isRedundantRack = MapAhSeries.IsRundantRack(true, enableBackplaneMainRackCode);
                    if (!isRedundantRack)
                    {
                        this._nodeInfo.RedundantRackInfo.MainLowPortState = rackInfo.IsLink ? LowPortState.Connect : LowPortState.DisConnect;
                    }
                    else
                    {
                        // 因為SlaveRack本身port2(Host口)預設是一起開啟的，所以如果port2(Host口)關閉port4也是關閉的
                        if (rackInfo.P2LowPortStatus != null)
                        {
                            if (rackInfo.P2LowPortStatus.IsLinkOn)
                            {
                                this._nodeInfo.RedundantRackInfo.MainLowPortState = LowPortState.Connect;
                            }
                            else
                            {
                                this._nodeInfo.RedundantRackInfo.MainLowPortState = LowPortState.DisConnect;
                            }
                        }
                        else
                        {
                            this._nodeInfo.RedundantRackInfo.MainLowPortState = rackInfo.IsLink ? LowPortState.Connect : LowPortState.DisConnect;
                        }

                        if (rackInfo.P4LowPortStatus != null)
                        {
                            if (rackInfo.P4LowPortStatus.IsLinkOn)
                            {
                                this._nodeInfo.RedundantRackInfo.BackupLowPortState = LowPortState.Connect;
                            }
                            else
                            {
                                this._nodeInfo.RedundantRackInfo.BackupLowPortState = LowPortState.DisConnect;
                            }
                        }
                        else
                        {
                            this._nodeInfo.RedundantRackInfo.BackupLowPortState = rackInfo.IsLink ? LowPortState.Connect : LowPortState.DisConnect;
                        }
                    }
                    #endregion

                    #region 處理Redundant Module的狀態(Power)

                    // Power modules of the redundant rack follow the main-rack rules, except that
                    // there is no Recovery override.
                    List<SlotInfo> powerSlotInfoList = this._nodeInfo.RedundantRackInfo.SlotInfoList.Where(x => x.SupportModuleTypeList.Any(y => y == DetailModuleType.Power)).ToList();
                    int powerSlotInfoListCount = powerSlotInfoList.Count();
                    for (int i = 0; i < powerSlotInfoListCount; i++)
                    {
                        SlotInfo slotInfo = powerSlotInfoList[i];
                        if (i >= rackInfo.PowerInfoList.Count())
                        {
                            slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Unauthorized;
                        }
                        else if (slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode.PowerCode.ConvertHexStringToUInt16() != rackInfo.PowerInfoList[i].PowerId)
                        {
                            slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Unauthorized;
                        }
                        else if (i < rackInfo.PowerInfoList.Count())
                        {
                            slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ModuleState = rackInfo.PowerInfoList[i].Status == 0 ? ModuleState.DcPowerOff : ModuleState.STOP;
                        }
                        else
                        {
                            slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.STOP;
                        }
                    }
                    #endregion

                    #region Redundant Module(CPU)的狀態

                    // The redundant CPU is assumed to sit right after the power slots, so its
                    // index equals the power slot count. With one power slot it is slot 1, and its
                    // state is always set to STOP.
                    this.GetModuleBaseBySlotIndex(this._nodeInfo.RedundantRackInfo.Id, powerSlotInfoListCount).FieldBus.HardwareConfiguration.ModuleState =
                       ModuleState.STOP;

                    #endregion

                    #region 處理Redundant Modulele(除Power)的狀態

                    // The redundant rack's I/O slots are rated with the same SID mapping,
                    // placeholder creation and error-bit rules as the main racks, but without the
                    // Recovery-rack override.
                    foreach (AhSeriesSlotInfo slotInfo in rackInfo.SlotInfoList)
                    {
                        int powerCount = this._nodeInfo.RedundantRackInfo.SlotInfoList.Where(x => x.SupportModuleTypeList.Any(y => y == DetailModuleType.Power)).Count();
                        int slotCount = this._nodeInfo.RedundantRackInfo.SlotInfoList.Where(x => x.SupportModuleTypeList.Any(y => y == DetailModuleType.CPU)).Count();
                        // Same mapping as the main racks: power count plus CPU count plus SID
                        // minus 1.
                        int slotIndex = powerCount + slotCount + slotInfo.SID - 1;
                        if (slotInfo.AhSlotBasicInformation.ModuleID != 0)
                        {
                            int endIndex = this._nodeInfo.RedundantRackInfo.SlotInfoList.Count() - 1;
                            if (slotIndex > endIndex)
                            {
                                continue;
                            }

                            ModuleBase moduleBase = this.GetModuleBaseBySlotIndex(this._nodeInfo.RedundantRackInfo.Id, slotIndex);
                            if (moduleBase == null)
                            {
                                long deviceId = DiaReader.GetDiaDeviceIdByMachineCode(slotInfo.AhSlotBasicInformation.ModuleID.ToString("X4"), "AH");
                                if (deviceId == -1)
                                {
                                    deviceId = DiaReader.GetDiaDeviceIdByMachineCode("0000", "AH");

                                    /* [功能說明]
                                     * AH-1009, 如果在AH Host 配置模式只能看到unknown device
                                     * 但控制器運作正常無異常，取得機架線上狀態資訊時，對於無法對應Host的slave模組，
                                     * 應該以unknow device標示其狀態，CPU
                                     * 會在診斷資訊提出異常訊號。
                                     */
                                    Log.Write(Define.Enum.Level.Warning, Message.UnknownDeviceType);
                                }

                                if (!this.AddModuleToSlot(this._nodeInfo.RedundantRackInfo.Id, slotIndex, (int)deviceId, true, true).Result)
                                {
                                    continue;
                                }

                                this.GetModuleBaseBySlotIndex(this._nodeInfo.RedundantRackInfo.Id, slotIndex).FieldBus.HardwareConfiguration.ModuleState = ModuleState.Recovery;
                            }
                            else
                            {
                                // Existing Recovery placeholders are left unchanged so live data
                                // does not rate them.
                                if (moduleBase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Recovery)
                                {
                                    continue;
                                }

                                if (moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode.ModuleCode.ConvertHexStringToUInt16()
                                    != slotInfo.AhSlotBasicInformation.ModuleID)
                                {
                                    moduleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Unauthorized;
                                }
                                else
                                {
                                    // Same error split as the main racks: any nonzero code is an
                                    // error, and bits 10 to 11 separate recoverable from other
                                    // errors.
                                    int firstBitModuleErrorCode = slotInfo.AhSlotBasicInformation.ModuleErrorCode == 0 ? 0 : 1;
                                    int bit10BitInModuleErrorCode = (slotInfo.AhSlotBasicInformation.ModuleErrorCode >> 10) & 0x0003;

                                    if (firstBitModuleErrorCode == 0)
                                    {
                                        if (slotInfo.AhSlotBasicInformation.ModuleStatus == AhModuleStatus.RUN)
                                        {
                                            moduleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.RUN;
                                        }
                                        else
                                        {
                                            moduleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.STOP;
                                        }
                                    }
                                    else if (bit10BitInModuleErrorCode == 0)
                                    {
                                        if (slotInfo.AhSlotBasicInformation.ModuleStatus == AhModuleStatus.RUN)
                                        {
                                            moduleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Recoverable;
                                        }
                                        else
                                        {
                                            moduleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.RecoverableStop;
                                        }
                                    }
                                    else
                                    {
                                        if (slotInfo.AhSlotBasicInformation.ModuleStatus == AhModuleStatus.RUN)
                                        {
                                            moduleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.RUN_ERROR;
                                        }
                                        else
                                        {
                                            moduleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.STOP_ERROR;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // An empty online slot deletes a Recovery placeholder; any other
                            // configured module there becomes Unauthorized.
                            ModuleBase moduleBase = this.GetModuleBaseBySlotIndex(this._nodeInfo.RedundantRackInfo.Id, slotIndex);
                            if (moduleBase != null)
                            {
                                if (moduleBase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Recovery)
                                {
                                    if (!this.DeleteDevice(this._nodeInfo.RedundantRackInfo.Id, slotIndex).Result)
                                    {
                                        Log.Write(Define.Enum.Level.Warning, Message.FailRecoveryOfflineSetting + "/r/nRack: Redundant SlotIndex: " + slotIndex);
                                    }
                                }
                                else
                                {
                                    moduleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Unauthorized;
                                }
                            }
                        }

                        // 如果超過configAhSeriesInfo.RackInfoList的長度應該標示遺缺的Module
                        if ((this._nodeInfo.RedundantRackInfo.SlotInfoList.Where(x => x.SupportModuleTypeList.Any(y => y != DetailModuleType.CPU && y != DetailModuleType.Power))).Count() > rackInfo.SlotInfoList.Count())
                        {
                            // Slots beyond the reported count on the redundant rack are marked
                            // Unauthorized rather than removed, using the same index range as the
                            // main racks.
                            int modeuleCountInPowerCPU = (this._nodeInfo.RedundantRackInfo.SlotInfoList.Where(x => x.SupportModuleTypeList.Any(y => y == DetailModuleType.CPU || y == DetailModuleType.Power))).Count();
                            for (int i = this._nodeInfo.RedundantRackInfo.SlotInfoList.Count(), missingSlotIndex = modeuleCountInPowerCPU + rackInfo.SlotInfoList.Count(); missingSlotIndex < i; missingSlotIndex++)
                            {
                                ModuleBase moduleBase = this.GetModuleBaseBySlotIndex(this._nodeInfo.RedundantRackInfo.Id, missingSlotIndex);
                                if (moduleBase != null)
                                {
                                    /* [功能說明]
                                     * 找不到設備，不刪除而是設定狀態。
                                     */
                                    moduleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Unauthorized;
                                }
                            }
                        }
                    }
                    #endregion
                }
            }
            #endregion
        }

        /// <summary>
        /// 交換兩個指定模組的位置。
        /// </summary>
        /// <param name="aRackId">A 機架的代號。</param>
        /// <param name="aSlotIndex">A 插槽索引，null 代表不指定此參數。</param>
        /// <param name="aModuleId">A 模組 ID。如果此值有意義就會忽略另外兩個參數。</param>
        /// <param name="bRackId">B 機架的代號。</param>
        /// <param name="bSlotIndex">B 插槽索引，null 代表不指定此參數。</param>
        /// <param name="bModuleId">B 模組 ID。如果此值有意義就會忽略另外兩個參數。</param>
        /// <param name="forReal">true 實際交換; false 只詢問可否交換 。</param>
        /// <returns>成功 Result.Result 為 true ; 失敗 Result.Result 為 false ， Result.ErrorMessage 表明原因。</returns>
        public MyResult SwapModule(Guid aRackId, int? aSlotIndex, Guid aModuleId, Guid bRackId, int? bSlotIndex, Guid bModuleId, bool forReal)
        {
            // When a module id is given, the matching rack and slot arguments are ignored, as the
            // parameter notes say.
            return this._nodeInfo.SwapModule(aRackId, aSlotIndex, aModuleId, bRackId, bSlotIndex, bModuleId, forReal);
        }

        /// <summary>
        /// 獲取當前暫存檔資訊。
        /// </summary>
        /// <returns>暫存檔資訊。</returns>
        public TemporaryFile GetTemporaryFile()
        {
            // Returns the node's TemporaryFile. Download uses its IsStopPlc flag and AccessCode
            // across the pre, main and post steps.
            return this._nodeInfo.TemporaryFile;
        }

        /// <summary>
        /// 將所有機架堆疊和下體中和模組自訂名稱設成預設值。
        /// </summary>
        /// <param name="tagType">名稱類型 取得類別 或 變數。</param>
        /// <param name="skipAlreadyExist">是否跳過已存在者 。</param>
        /// <returns>成功回傳 true 失敗回傳 false 。</returns>
        public override bool SetDefaultTagName(TagType tagType, bool skipAlreadyExist)
        {
            // Only Category and Variable tag types are handled. Any other value throws
            // NotImplementedException, and the handled types always return true.
            switch (tagType)
            {
                case TagType.Category:
                    foreach (var moduleBase in this.GetAllModuleBaseList())
                    {
                        this.GetModuleLocation(moduleBase, out int rackIndex, out int slotIndex);
                        var hwConfig = moduleBase.FieldBus.HardwareConfiguration;
                        // Category names follow "<DetailModuleType>_AH_<rackIndex>_<slotIndex>".
                        // For example, a module at rack index 1, slot index 3 gets
                        // "<type>_AH_1_3". skipAlreadyExist and the node's auto-correct setting
                        // are passed on.
                        var catName = $"{hwConfig.ProductInfo.DetailModuleType}_AH_{rackIndex}_{slotIndex}";
                        hwConfig.TagBehavior.SetDefaultName(catName, skipAlreadyExist, this._nodeInfo.AutoCorrectTagName);
                    }

                    break;

                case TagType.Variable:
                    foreach (var moduleBase in this.GetAllModuleBaseList())
                    {
                        var hwConfig = moduleBase.FieldBus.HardwareConfiguration;
                        GetModuleLocation(moduleBase, out int rackIndex, out int slotIndex);
                        // Variable names are only set for As04Sil modules. Other module types are
                        // visited but get no variable names.
                        if (hwConfig is As04Sil asHw)
                        {
                            foreach (var ioLinkModule in asHw.IoLinkMaster.DeviceList)
                            {
                                if (ioLinkModule is IIOLinkDeviceProcessData processDataDevice)
                                {
                                    // Each IO-Link device with process data gets the
                                    // category-style name plus its port id. For example, port 2 of
                                    // the module above gives "<type>_AH_1_3_2".
                                    var varName = $"{hwConfig.ProductInfo.DetailModuleType}_AH_{rackIndex}_{slotIndex}_{ioLinkModule.PortId}";
                                    ((ITagBehavior)processDataDevice).SetDefaultName(varName, skipAlreadyExist, this._nodeInfo.AutoCorrectTagName);
                                }
                            }
                        }
                    }

                    break;

                default:
                    throw new NotImplementedException();
            }

            return true;
        }

        /// <summary>
        /// 取得指定的主機架或擴充機架的版本資訊 (Host 功能)。
        /// </summary>
        /// <param name="rackId">機架 Guid。</param>
        /// <returns>成功為 CpuVersion, CpuDate 傳回。</returns>
        public async Task<MyResult<(string CpuVersion, string CpuDate)>> GetRackVersionAsync(Guid rackId)
        {
            // The blocking communication call runs on the thread pool, so awaiting it does not
            // hold the caller's thread.
            return await Task.Run(() =>
            {
                var ahSeries = this.GetAhSeriesBusinessLogic();
                var slaveAddress = (short)this.ConnectorSetting.SlaveID;
                // The rack must map to a BID. Otherwise a failure result is returned without
                // contacting the controller.
                MyResult<int> inBid = this.GetBidByRackId(rackId);
                string version = string.Empty;
                string date = string.Empty;
                if (!inBid.Result)
                {
                    return MyResult<(string CpuVersion, string CpuDate)>.Failure("cannot get BID by rack ID");
                }

                // The protocol call's bool becomes Result, and the version and date strings are
                // returned even when it fails. On failure they may still be empty.
                bool result = ahSeries.GetRackVersion(slaveAddress, inBid.ReturnValue, out version, out date);
                return new MyResult<(string CpuVersion, string CpuDate)> { Result = result, ReturnValue = (version, date) };
            });
        }

        /// <summary>
        /// 複製 或 剪下 指定 Rack 。
        /// </summary>
        /// <param name="isCut">是否剪下。</param>
        /// <param name="rackId">機架 ID。</param>
        /// <returns>成功 Result.Result 為 true ; 失敗 Result.Result 為 false ， Result.ErrorMessage 表明原因。</returns>
        private MyResult CopyCutRack(bool isCut, Guid rackId)
        {
            // Wraps NodeInfo_AH's bool in a MyResult, so a failed copy or cut carries no error
            // message.
            bool result = this._nodeInfo.CopyCutRack(isCut, rackId);
            return new MyResult { Result = result };
        }

        /// <summary>
        /// 將指定的模組 ModuleInfo 加入指定機架插槽。
        /// </summary>
        /// <param name="rackId">機架代碼。</param>
        /// <param name="slotIndex">插槽索引，null 代表不指定此參數。</param>
        /// <param name="moduleInfo">指定的模組 ModuleInfo 。</param>
        /// <returns>成功 Result.Result 為 true ， ReturnValue 模組的 ModuleId ; 失敗 Result.Result 為 false ， Result.ErrorMessage 表明原因。</returns>
        private MyResult<Guid> AddModuleToSlot(Guid rackId, int? slotIndex, ModuleInfo moduleInfo)
        {
            // This overload puts back an existing ModuleInfo object instead of creating one from a
            // device id. ReplaceModule uses it to restore the original module.
            return this._nodeInfo.AddModuleToSlot(rackId, slotIndex, moduleInfo, false);
        }

        /// <summary>
        /// 貼上當前在剪貼簿中的 Module ， MainModule 是特例可在 預先定義區 檢查語法。
        /// </summary>
        /// <param name="rackId">機架 ID。</param>
        /// <param name="slotIndex">插槽索引，null 代表不指定此參數。</param>
        /// <param name="forReal">如果為 false 則只詢問是否能貼上。</param>
        /// <returns>成功 Result.Result 為 true ， ReturnValue 為被貼入的第一組 BuildingBlock ; 失敗 Result.Result 為 false ， Result.ErrorMessage 表明原因。</returns>
        private MyResult<BuildingBlock> PasteModule(Guid rackId, int? slotIndex, bool forReal)
        {
            // A null clipboard is a failure with an empty message.
            CopyCutSource copyCutSource = this.GetCopyCutSource();
            if (copyCutSource == null)
            {
                return MyResult<BuildingBlock>.Failure(string.Empty);
            }

            /*
             * 貼上時把源的模組排除。否則: Exception! => File: Common\SolsaVel.Common.Interface\DeviceBase\ModuleInterface.cs
             * Access Denied => CheckStateBeforeHandlerProcess(eventHandler);
             * 參考 ElementDrawObject.Moved
             */
            ModuleBase sourceModuleBase = this.GetModuleBase(copyCutSource.Element.RackId, copyCutSource.Element.ModuleId);

            // 剪下簿釋放。
            void ClearState()
            {
                // Releasing a cut resets the source module to Unknow, clears IsCut on every
                // function card slot of its configuration and empties the clipboard. The
                // configuration is assumed to implement IFunctionCardBehavior.
                sourceModuleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Unknow;
                (sourceModuleBase.FieldBus.HardwareConfiguration as IFunctionCardBehavior)
                    .FunctionCardBox.FunctionCardSlotList.ForEach(x => x.IsCut = false);
                copyCutSource.Clear();
            }

            // The source module is resolved from the clipboard's rack and module ids. If it no
            // longer exists, the paste fails before any cut-state check.
            if (sourceModuleBase == null)
            {
                return MyResult<BuildingBlock>.Failure(string.Empty);
            }

            // A cut source and a copy source go to different NodeInfo_AH calls. slotIndex must
            // have a value on every path, since .Value is read.
            if (copyCutSource.IsCut)
            {
                // Pasting a cut module back into its own rack and slot is the special case handled
                // first.
                if (slotIndex.Value == copyCutSource.Element.SlotIndex.Value && rackId == copyCutSource.Element.RackId)
                {
                    if (forReal)
                    {
                        // A real paste onto the cut source's own slot releases the cut state and
                        // reports PasteCutModuleFail, so the module stays where it was.
                        ClearState();
                        return MyResult<BuildingBlock>.Failure(Message.PasteCutModuleFail);
                    }
                    else
                    {
                        // The probe for the same slot reports success with the source block, so
                        // that target is still offered.
                        return MyResult<BuildingBlock>.OK(new BuildingBlock { NodeId = copyCutSource.Element.NodeId, RackId = copyCutSource.Element.RackId, ModuleId = copyCutSource.Element.ModuleId });
                    }
                }
                else if (!forReal)
                {
                    // Other targets for a cut are either probed or pasted for real, depending on
                    // forReal.
                    return this._nodeInfo.CanPasteCutModule(rackId, slotIndex.Value);
                }
                else
                {
                    return this._nodeInfo.PasteCutModule(rackId, slotIndex.Value);
                }
            }
            else
            {
                // Copy pastes take forReal as an argument to a single call instead of being split
                // into probe and real calls.
                return this._nodeInfo.PasteCopyModule(rackId, slotIndex.Value, forReal);
            }
        }

        /// <summary>
        /// 將上傳的 CPU 參數依區域代碼寫入主模組。
        /// </summary>
        /// <param name="mainModuleBase">主 CPU 模組。</param>
        /// <param name="parameterInfoList">CPU 參數集合。</param>
        private static void SetCpuModuleParameterInfo(ModuleBase mainModuleBase, List<ParameterInfo> parameterInfoList)
        {
            // Each parameter block is written to the main module by area code. Area codes become
            // "0x" plus four uppercase hex digits, so area 0x12 becomes "0x0012".
            foreach (ParameterInfo parameterInfo in parameterInfoList)
            {
                string areaCode = "0x" + parameterInfo.AreaCode.ToString("X4");
                string data = string.Empty;
                foreach (ushort value in parameterInfo.DataList)
                {
                    // Data words are joined as four-digit hex without separators. For example,
                    // [0x0001, 0x00AB] becomes "000100AB".
                    data += value.ToString("X4");
                }

                (mainModuleBase.FieldBus.HardwareConfiguration as IAhCpuParameter).SetCpuParameterByAreaCode(areaCode, data);
            }
        }

        /// <inheritdoc/>
        public IHwCommunication GetHwCommunication()
        {
            // The operator itself implements IHwCommunication, so the communication interface is
            // this same object.
            return this;
        }

        /// <summary>
        /// Download runs up to three steps on one communication object: an optional pre-download,
        /// the hardware download, and an optional post-download. The first failure returns that
        /// object's LastErrorMessage and later steps are skipped.
        /// </summary>
        MyResult IHwCommunication.Download(Action<int> progressNotify, object downloadData, ReferenceBool isTaskCanceled, bool compareFirmwareAndDdfVersion, bool isNeedPreDownload, bool isNeedPostDownload)
        {
            var slaveAddress = (short)this.ConnectorSetting.SlaveID;
            // downloadData is expected to be the packet from AhPacketHWCONFIGDownload. Any other
            // type becomes null through the as-cast.
            AhSeriesInfo ahSeriesDownloadInfo = downloadData as AhSeriesInfo;
            ModuleBase mainModuleBase = this.GetMainModuleBase();
            AhStructureDownload ahStructureDownload = this.GetAhStructureDownload();
            SolsaVel.Communication.AhSeries.AhSeries ahSeries = this.GetAhSeriesBusinessLogic();
            TemporaryFile temporaryFile = this._nodeInfo.TemporaryFile;

            if (isNeedPreDownload)
            {
                // IsStopPlc is reset before the pre-step so that the post-step only acts on a stop
                // that this download's pre-step recorded.
                temporaryFile.IsStopPlc.Value = false;
                if (!ahSeries.PreHwDownload(slaveAddress, ahStructureDownload, ahSeriesDownloadInfo, progressNotify, isTaskCanceled, temporaryFile.IsStopPlc, temporaryFile.AccessCode, mainModuleBase.FieldBus.HardwareConfiguration.ProductInfo.ModuleVersionInfo.CompareFirmwareAndDdfVersion))
                {
                    return MyResult.Failure(ahSeries.LastErrorMessage);
                }
            }

            // The main transfer always runs, using the temporary file's access code, and reports
            // progress and watches for cancellation as it goes.
            if (!ahSeries.HwDownload(slaveAddress, ahStructureDownload, ahSeriesDownloadInfo, temporaryFile.AccessCode, progressNotify, isTaskCanceled))
            {
                return MyResult.Failure(ahSeries.LastErrorMessage);
            }

            // The post-step gets the same IsStopPlc flag and access code as the pre-step. It is
            // skipped when isNeedPostDownload is false.
            if (isNeedPostDownload && !ahSeries.PostHwDownload(slaveAddress, ahStructureDownload, ahSeriesDownloadInfo, temporaryFile.IsStopPlc, temporaryFile.AccessCode))
            {
                return MyResult.Failure(ahSeries.LastErrorMessage);
            }

            // 100 is reported only after every requested step has succeeded.
            progressNotify?.Invoke(100);
            return MyResult.OK();
        }

        /// <summary>
        /// Scan reads the controller now but changes the project only when the caller invokes
        /// implementResult. implementResult stays null whenever the scan fails.
        /// </summary>
        MyResult IHwCommunication.Scan(Action<int> progressNotify, out Func<bool> implementResult, ReferenceBool isTaskCanceled, bool compareControllerFwAndDdfVersion, bool setDefaultParameter)
        {
            implementResult = null;
            short slaveAddress = (short)this.ConnectorSetting.SlaveID;
            ModuleBase mainModuleBase = this.GetMainModuleBase();
            AhStructureGetDeviceDataAndCheck ahStructureGetDeviceDataAndCheck = this.GetAhStructureScan();

            SolsaVel.Communication.AhSeries.AhSeries ahSeries = this.GetAhSeriesBusinessLogic();
            // The controller scan fills ahSeriesScanInfo. The lambda below captures this result
            // and the main module for later use.
            bool scanResult = ahSeries.Scan(slaveAddress, ahStructureGetDeviceDataAndCheck, progressNotify, out AhSeriesInfo ahSeriesScanInfo, isTaskCanceled, compareControllerFwAndDdfVersion);
            if (!scanResult)
            {
                return MyResult.Failure(ahSeries.LastErrorMessage);
            }

            // The deferred rebuild clears every module, moves the main CPU to the DDF version
            // nearest the controller's, then rebuilds racks in report order. Any failure clears
            // all modules again and returns false.
            implementResult = () =>
            {
                // scanResult is always true by the time this lambda exists, since a failed scan
                // returned earlier, so this early return does not fire.
                if (!scanResult)
                {
                    return true;
                }

                //光是刪除設備，不去做其他通知的動作。
                this.ClearAllModule(false);

                // The CPU's DDF version comes from the last two bytes of the reported module
                // version. The main module switches to the most compatible DDF version. If the
                // major and minor parts still differ, the real version is written into its
                // comment.
                string ddfVersion = DataConvert.GetDdfVersionFromLast2Bytes((int)ahSeriesScanInfo.AhSystemData.CPUModuleVer);
                mainModuleBase.FieldBus.HardwareConfiguration.ChangeToMostCompatibleDdfVersion(ddfVersion);
                if (!IsFirmwareVersionMajorMinorEqualsToCurrentDdfVersionMajorMinor(mainModuleBase, ddfVersion))
                {
                    SetModuleFirmwareText(mainModuleBase, ddfVersion);
                }

                try
                {
                    // Change notifications are suspended during the rebuild and resumed in
                    // finally, even when an exception such as NotSupportedException leaves the
                    // loop.
                    GlobalMyEventHandlerNotify.SuspendNotify();
                    for (int rackIndex = 0; rackIndex < ahSeriesScanInfo.RackInfoList.Count; rackIndex++)
                    {
                        long dia_DeviceId = 0;
                        Guid rackId = Guid.Empty;
                        // BID 1 is the main rack, which already exists. Its backplane is swapped
                        // in place through ReplaceRackInfo, which may ask the user or refuse in
                        // redundant mode.
                        if (ahSeriesScanInfo.RackInfoList[rackIndex].BID == 1)
                        {
                            rackId = this.GetRackIdByBid(ahSeriesScanInfo.RackInfoList[rackIndex].BID);
                            if (rackId == Guid.Empty)
                            {
                                continue;
                            }

                            // The main backplane is found among the main-backplane entries by rack
                            // id in four hex digits. No match leaves the entry null, and reading
                            // ModuleID then throws.
                            var supportBackplaneItem = mainModuleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.SupportBackplaneList
                                .FirstOrDefault(x => x.IsMainBackplane && x.CommunicationRackId.Equals(ahSeriesScanInfo.RackInfoList[rackIndex].RackId.ToString("X4")));
                            MyResult<int> result = DiaReader.GetDiaDeviceIdByProdCode("0x" + supportBackplaneItem.ModuleID);
                            if (result.Result == false)
                            {
                                continue;
                            }

                            int deviceId = result.ReturnValue;
                            this.ReplaceRackInfo(rackId, deviceId);
                        }
                        else
                        {
                            // Every other BID is an extension rack, matched among non-main
                            // backplane entries and appended as a new rack. A failed device lookup
                            // skips that rack entirely.
                            var supportBackplaneItem = mainModuleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.SupportBackplaneList
                                .FirstOrDefault(x => !x.IsMainBackplane && x.CommunicationRackId.Equals(ahSeriesScanInfo.RackInfoList[rackIndex].RackId.ToString("X4")));
                            MyResult<int> result = DiaReader.GetDiaDeviceIdByProdCode("0x" + supportBackplaneItem.ModuleID);
                            if (result.Result == false)
                            {
                                continue;
                            }

                            int deviceId = result.ReturnValue;
                            rackId = this.AddRack(deviceId);
                        }

                        if (rackId == Guid.Empty)
                        {
                            continue;
                        }

                        // A rack with no reported slots is skipped before its power entries are
                        // processed, so its power modules stay as created.
                        if (!ahSeriesScanInfo.RackInfoList[rackIndex].SlotInfoList.Any())
                        {
                            continue;
                        }

                        // 增加模組中的Power模組
                        if (ahSeriesScanInfo.RackInfoList[rackIndex].PowerInfoList.Any())
                        {
                            // The power entry's position is used directly as the slot index, so
                            // power modules are taken to fill the first slots of the rack.
                            for (int slotIndex = 0; slotIndex < ahSeriesScanInfo.RackInfoList[rackIndex].PowerInfoList.Count; slotIndex++)
                            {
                                // AhXxEmc CPUs look up power devices by a fixed product-code
                                // prefix plus the PowerId in two hex digits. A failed lookup
                                // throws NotSupportedException, which leaves the deferred call
                                // with notifications resumed.
                                if (mainModuleBase.FieldBus.HardwareConfiguration is AhXxEmc)
                                {
                                    string addressPrefix = "0x0000000110";
                                    ushort hexPowerId = ahSeriesScanInfo.RackInfoList[rackIndex].PowerInfoList[slotIndex].PowerId;

                                    // AHxxEMC 不讀 EtherNet/IP 機架時，電池代碼會看不到。因此讀 Ethernet/IP 機架要用機架代碼分辨。
                                    MyResult<int> result = DiaReader.GetDiaDeviceIdByProdCode(addressPrefix + hexPowerId.ToString("X2"));
                                    if (result.Result == false)
                                    {
                                        throw new NotSupportedException();
                                    }

                                    dia_DeviceId = result.ReturnValue;
                                }
                                else
                                {
                                    ushort hexPowerId = ahSeriesScanInfo.RackInfoList[rackIndex].PowerInfoList[slotIndex].PowerId;
                                    // For other CPUs a PowerId of 0 keeps the existing power
                                    // module, and an unmapped code skips the slot.
                                    if (hexPowerId == 0)
                                    {
                                        continue;
                                    }

                                    dia_DeviceId = DiaReader.GetDiaDeviceIdByMachineCodePwr(hexPowerId.ToString("X4"), "AH");
                                    if (dia_DeviceId == -1)
                                    {
                                        // No DIA mapping shall skip this module.
                                        continue;
                                    }
                                }

                                // The module currently in the power slot is replaced through
                                // ReplaceModule with forReal true, which deletes it and installs
                                // the mapped device. The slot is assumed to hold a module.
                                ModuleBase moduleBase = this.GetSlotModuleBase(rackId, slotIndex);
                                var buildingBlock = new BuildingBlock { RackId = rackId, ModuleId = moduleBase.Id, SlotIndex = slotIndex };
                                // A failed power replacement aborts the scan apply, leaving an
                                // empty layout and a logged error.
                                MyResult<Guid> replaceControlCpu = this.ReplaceModule(buildingBlock, (int)dia_DeviceId, true);
                                if (!replaceControlCpu.Result)
                                {
                                    this.ClearAllModule(false);
                                    Log.Write(Define.Enum.Level.Error, replaceControlCpu.ErrorMessage);
                                    return false;
                                }
                            }
                        }

                        for (int moduleIndex = 0; moduleIndex < ahSeriesScanInfo.RackInfoList[rackIndex].SlotInfoList.Count; moduleIndex++)
                        {
                            // 增加模組中的非Power模組
                            var slotInfo = ahSeriesScanInfo.RackInfoList[rackIndex].SlotInfoList[moduleIndex];
                            if (slotInfo == null)
                            {
                                continue;
                            }

                            // A module id of 0 means an empty slot, and nothing is added.
                            int deviceMachineCode = slotInfo.AhSlotBasicInformation.ModuleID;
                            if (deviceMachineCode == 0)
                            {
                                continue;
                            }

                            // Unmapped module codes fall back to the "0000" device and are
                            // flagged, so their version is not checked.
                            dia_DeviceId = DiaReader.GetDiaDeviceIdByMachineCode(deviceMachineCode.ToString("X4"), "AH");
                            bool isNonDeterminedModule = false;
                            if (dia_DeviceId == -1)
                            {
                                // 未知裝置
                                dia_DeviceId = DiaReader.GetDiaDeviceIdByMachineCode("0000", "AH");
                                isNonDeterminedModule = true;
                            }

                            // The layout index is the power count plus the module's position. It
                            // is shifted by one when the rack already holds a main or group-master
                            // module. For example, 1 power module, a CPU and position 0 give slot
                            // 2.
                            int slotIndex = ahSeriesScanInfo.RackInfoList[rackIndex].PowerInfoList.Count + moduleIndex;
                            bool hasCpu = this.GetModuleBaseListByRack(rackId).FirstOrDefault(x => x.IsGroupMaster || x.IsMainModule) != null;
                            if (hasCpu)
                            {
                                slotIndex += 1;
                            }

                            // The module is force-added. Failure clears every module and ends the
                            // apply with false.
                            MyResult<Guid> replaceResult = this.AddModuleToSlot(rackId, slotIndex, (int)dia_DeviceId, true, true);
                            if (!replaceResult.Result)
                            {
                                this.ClearAllModule(false);
                                Log.Write(Define.Enum.Level.Error, replaceResult.ErrorMessage);
                                return false;
                            }

                            ModuleBase moduleBase = this.GetModuleBase(rackId, replaceResult.ReturnValue);
                            // For known modules, the DDF version is chosen from the slot's
                            // reported version. A firmware version older than that DDF writes a
                            // lost-function warning into the comment; a newer one differing only
                            // in major or minor writes the real version.
                            if (!isNonDeterminedModule)
                            {
                                string ddfVersionString = DataConvert.GetDdfVersionFromLast2Bytes((int)slotInfo.AhSlotBasicInformation.Version);
                                moduleBase.FieldBus.HardwareConfiguration.ChangeToMostCompatibleDdfVersion(ddfVersionString);
                                if (!IsFirmwareVersionGreaterThanOrEqualsToCurrentDdfVersion(moduleBase, ddfVersionString))
                                {
                                    SetModuleDdfVersionWarningText(moduleBase, ddfVersionString);
                                }
                                else if (!IsFirmwareVersionMajorMinorEqualsToCurrentDdfVersionMajorMinor(moduleBase, ddfVersionString))
                                {
                                    SetModuleFirmwareText(moduleBase, ddfVersionString);
                                }
                            }

                            // Controller configuration data is applied only when present and when
                            // default parameters were not requested. A rejected parameter set
                            // clears every module and fails the apply.
                            if (slotInfo.ConfigData.Any() && !setDefaultParameter)
                            {
                                /* [功能說明]
                                 * 掃描時，匯入設定檔的參數，而設定檔的參數和當前 Ddf 大小不對稱，
                                 * 就會發生錯誤，且當機。
                                 */
                                MyResult result = moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.SetModuleParameter(CommunicationAction.Scan, slotInfo.ConfigData, true);
                                if (!result.Result)
                                {
                                    this.ClearAllModule(false);
                                    Log.Write(Define.Enum.Level.Error, result.ErrorMessage);
                                    return false;
                                }
                            }
                        }
                    }

                    // Device ranges are rearranged and the hardware configuration is compiled only
                    // after all racks succeed; every early failure return skips both.
                    this._nodeInfo.RearrangeDeviceRange();
                    this._nodeInfo.CompileHardwareConfiguration();
                }
                finally
                {
                    GlobalMyEventHandlerNotify.ResumeNotify();
                }

                return true;
            };

            return MyResult.OK();
        }

        /// <summary>
        /// Upload works in two phases like Scan, but the controller read also takes a callback that
        /// adjusts the upload structure. implementResult stays null when the read fails.
        /// </summary>
        MyResult IHwCommunication.Upload(Action<int> progressNotify, out Func<bool> implementResult, ReferenceBool isTaskCanceled, bool compareControllerFwAndDdfVersion)
        {
            implementResult = null;
            ModuleBase mainModuleBase = this.GetMainModuleBase();
            short slaveAddress = (short)this.ConnectorSetting.SlaveID;
            AhStructureUpload ahStructureUpload = this.GetAhStructureUpload();
            SolsaVel.Communication.AhSeries.AhSeries ahSeries = this.GetAhSeriesBusinessLogic();

            AhSeriesInfo ahSeriesUploadInfo = null;
            // The lambda runs inside the protocol call once system data is known, before the slot
            // configuration is read.
            bool result = ahSeries.Upload(
                slaveAddress,
                ahStructureUpload,
                progressNotify,
                out ahSeriesUploadInfo,
                isTaskCanceled,
                compareControllerFwAndDdfVersion,
                (ahSystemData, structureUpload) =>
                   {
                       // A clone of the main configuration is moved to the controller's DDF
                       // version, so its parameter and data exchange lists match the controller
                       // without changing the live main module.
                       var ddfInfo = mainModuleBase.FieldBus.HardwareConfiguration.Clone();

                       // AH5x0 CPUs take the version from CPUModuleVer. Other CPUs use DDFVer and
                       // keep the current DDF when it is 0.
                       if (MapAhSeries.IsAh5x0(ahSystemData.CPUModuleNo))
                       {
                           var ddfVersion = DataConvert.GetDdfVersionFromLast2Bytes((int)ahSystemData.CPUModuleVer);
                           ddfInfo.ChangeToMostCompatibleDdfVersion(ddfVersion);
                       }
                       else
                       {
                           var arg = ahSystemData.DDFVer;
                           if (arg != 0)
                           {
                               var ddfVersion = DataConvert.GetDdfVersionFromLast2Bytes(arg);
                               ddfInfo.ChangeToMostCompatibleDdfVersion(ddfVersion);
                           }
                       }

                       // The three lists used for the slot read are replaced with the clone's,
                       // overriding those set by GetAhStructureUpload.
                       structureUpload.ParamRWList = ddfInfo.DdfInfo.UserDefine.PLC.ParamRWList;
                       structureUpload.DataExchangeList = ddfInfo.DdfInfo.UserDefine.PLC.DataExchangeList;
                       structureUpload.DdfParameterValueList = ddfInfo.ParameterBehavior.DdfParameterValueList;
                   });
            if (!result)
            {
                return MyResult.Failure(ahSeries.LastErrorMessage);
            }

            // The deferred apply clears modules, aligns the CPU DDF version, writes CPU parameters
            // and data exchange tables, then rebuilds racks and modules from the uploaded
            // configuration.
            implementResult = () =>
            {
                if (!result)
                {
                    return true;
                }

                // Unlike the Scan apply, ClearAllModule gets true here.
                this.ClearAllModule(true);

                // Same version source rule as the callback. The real firmware version goes into
                // the comment only when major and minor differ.
                if (MapAhSeries.IsAh5x0(ahSeriesUploadInfo.AhSystemData.CPUModuleNo))
                {
                    string ddfVersion = DataConvert.GetDdfVersionFromLast2Bytes((int)ahSeriesUploadInfo.AhSystemData.CPUModuleVer);
                    mainModuleBase.FieldBus.HardwareConfiguration.ChangeToMostCompatibleDdfVersion(ddfVersion);
                    if (!IsFirmwareVersionMajorMinorEqualsToCurrentDdfVersionMajorMinor(mainModuleBase, ddfVersion))
                    {
                        SetModuleFirmwareText(mainModuleBase, ddfVersion);
                    }
                }
                else
                {
                    var arg = ahSeriesUploadInfo.AhSystemData.DDFVer;
                    if (arg != 0)
                    {
                        string ddfVersion = DataConvert.GetDdfVersionFromLast2Bytes(arg);
                        mainModuleBase.FieldBus.HardwareConfiguration.ChangeToMostCompatibleDdfVersion(ddfVersion);
                        if (!IsFirmwareVersionMajorMinorEqualsToCurrentDdfVersionMajorMinor(mainModuleBase, ddfVersion))
                        {
                            SetModuleFirmwareText(mainModuleBase, ddfVersion);
                        }
                    }
                }

                // CPU parameters are written by area code before any rack is rebuilt.
                SetCpuModuleParameterInfo(mainModuleBase, ahSeriesUploadInfo.CpuSlotInfo.ParameterInfoList);

                // 注意, AH5X0 Log保持,不上傳
                if (!MapAhSeries.IsAh5x0(ahSeriesUploadInfo.AhSystemData.CPUModuleNo))
                {
                    // Non-AH5x0 CPUs load the standard data exchange table and the DNP3 table.
                    mainModuleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.SetDataExchangeTable(
                    ahSeriesUploadInfo.CpuSlotInfo.DataExchangeList);
                    mainModuleBase.FieldBus.HardwareConfiguration.OtherDataExchangeBehavior.SetDnp3DataExchangeTable(ahSeriesUploadInfo.CpuSlotInfo.Dnp3DataExchangeTableList);
                }
                else
                {
                    // AH5x0 CPUs load only their own data exchange list. The DNP3 table is not
                    // set.
                    mainModuleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.SetDataExchangeTable(
                    ahSeriesUploadInfo.CpuSlotInfo.Ah5x0DataExchangeList);
                }

                try
                {
                    GlobalMyEventHandlerNotify.SuspendNotify();
                    // Rack rebuilding follows the Scan rules: BID 1 replaces the main backplane,
                    // other BIDs append extension racks, and racks without reported slots are
                    // skipped.
                    for (int rackIndex = 0; rackIndex < ahSeriesUploadInfo.RackInfoList.Count; rackIndex++)
                    {
                        long dia_DeviceId = 0;
                        Guid rackId = Guid.Empty;
                        if (ahSeriesUploadInfo.RackInfoList[rackIndex].BID == 1)
                        {
                            rackId = this.GetRackIdByBid(ahSeriesUploadInfo.RackInfoList[rackIndex].BID);
                            if (rackId == Guid.Empty)
                            {
                                continue;
                            }

                            var supportBackplaneItem = mainModuleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.SupportBackplaneList
                                .FirstOrDefault(x => x.IsMainBackplane && x.CommunicationRackId.Equals(ahSeriesUploadInfo.RackInfoList[rackIndex].RackId.ToString("X4")));
                            MyResult<int> dia_result = DiaReader.GetDiaDeviceIdByProdCode("0x" + supportBackplaneItem.ModuleID);
                            if (dia_result.Result == false)
                            {
                                continue;
                            }

                            int dia_deviceId = dia_result.ReturnValue;
                            // ReplaceRackInfo may prompt the user and may refuse in redundant
                            // mode. The main rack is then kept as is and its modules are still
                            // rebuilt.
                            this.ReplaceRackInfo(rackId, dia_deviceId);
                        }
                        else
                        {
                            var supportBackplaneItem = mainModuleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.SupportBackplaneList
                                .FirstOrDefault(x => !x.IsMainBackplane && x.CommunicationRackId.Equals(ahSeriesUploadInfo.RackInfoList[rackIndex].RackId.ToString("X4")));
                            MyResult<int> dia_result = DiaReader.GetDiaDeviceIdByProdCode("0x" + supportBackplaneItem.ModuleID);
                            if (dia_result.Result == false)
                            {
                                continue;
                            }

                            int dia_deviceId = dia_result.ReturnValue;
                            // Each extension rack is appended in report order, so rack order in
                            // the project follows the controller's list.
                            rackId = this.AddRack(dia_deviceId);
                        }

                        if (rackId == Guid.Empty)
                        {
                            continue;
                        }

                        if (!ahSeriesUploadInfo.RackInfoList[rackIndex].SlotInfoList.Any())
                        {
                            continue;
                        }

                        // 增加模組中的Power模組
                        if (ahSeriesUploadInfo.RackInfoList[rackIndex].PowerInfoList.Any())
                        {
                            for (int slotIndex = 0; slotIndex < ahSeriesUploadInfo.RackInfoList[rackIndex].PowerInfoList.Count; slotIndex++)
                            {
                                // AhXxEmc power lookups here use a shorter prefix with the PowerId
                                // in four hex digits, and again throw NotSupportedException when
                                // no device maps.
                                if (mainModuleBase.FieldBus.HardwareConfiguration is AhXxEmc)
                                {
                                    string addressPrefix = "0x00000001";
                                    var hexPowerId = ahSeriesUploadInfo.RackInfoList[rackIndex].PowerInfoList[slotIndex].PowerId;

                                    // AHxxEMC 不讀 EtherNet/IP 機架時，電池代碼會看不到。因此讀 Ethernet/IP 機架要用機架代碼分辨。
                                    MyResult<int> result = DiaReader.GetDiaDeviceIdByProdCode(addressPrefix + hexPowerId.ToString("X4"));
                                    if (result.Result == false)
                                    {
                                        throw new NotSupportedException();
                                    }

                                    dia_DeviceId = result.ReturnValue;
                                }
                                else
                                {
                                    ushort hexPowerId = ahSeriesUploadInfo.RackInfoList[rackIndex].PowerInfoList[slotIndex].PowerId;
                                    // As in scan, a power id of 0 means no power module is
                                    // reported, so the slot keeps its current module. An unmapped
                                    // code is passed straight to ReplaceModule.
                                    if (hexPowerId == 0)
                                    {
                                        continue;
                                    }

                                    dia_DeviceId = DiaReader.GetDiaDeviceIdByMachineCodePwr(
                                        hexPowerId.ToString("X4"),
                                        "AH");
                                }

                                // As in Scan, the power entry's position is used as the slot
                                // index, and the module there is replaced for real.
                                ModuleBase moduleBase = this.GetSlotModuleBase(rackId, slotIndex);
                                var buildingBlock = new BuildingBlock { RackId = rackId, ModuleId = moduleBase.Id, SlotIndex = slotIndex };
                                MyResult<Guid> replaceControlCpu = this.ReplaceModule(buildingBlock, (int)dia_DeviceId, true);
                                if (!replaceControlCpu.Result)
                                {
                                    this.ClearAllModule(false);
                                    Log.Write(Define.Enum.Level.Error, replaceControlCpu.ErrorMessage);
                                    return false;
                                }
                            }
                        }

                        for (int moduleIndex = 0; moduleIndex < ahSeriesUploadInfo.RackInfoList[rackIndex].SlotInfoList.Count; moduleIndex++)
                        {
                            // 增加模組中的非Power模組
                            var slotInfo = ahSeriesUploadInfo.RackInfoList[rackIndex].SlotInfoList[moduleIndex];
                            if (slotInfo == null)
                            {
                                continue;
                            }

                            // Upload reads the module id and version from the configuration data
                            // rather than from the scan's basic information.
                            int deviceMachineCode = slotInfo.AhSlotConfigData.ModuleId;
                            if (deviceMachineCode == 0)
                            {
                                continue;
                            }

                            // The DDF version string is computed before the device lookup, so it
                            // is available even for the "0000" unknown-device fallback.
                            string ddfVersionString = DataConvert.GetDdfVersionFromLast2Bytes((int)slotInfo.AhSlotConfigData.Version);
                            dia_DeviceId = DiaReader.GetDiaDeviceIdByMachineCode(deviceMachineCode.ToString("X4"), "AH");
                            if (dia_DeviceId == -1)
                            {
                                // 未知裝置
                                dia_DeviceId = DiaReader.GetDiaDeviceIdByMachineCode("0000", "AH");

                                /* [功能說明]
                                 * AH-2031: 找不到 DDF 時用 0000 代替，並提示訊息。
                                 */
                                Log.Write(Define.Enum.Level.Warning, Message.UnknownDeviceType);
                            }

                            // 旁邊有多少 Power 類型的模組
                            int slotIndex = ahSeriesUploadInfo.RackInfoList[rackIndex].PowerInfoList.Count + moduleIndex;

                            // 旁邊有助力 CPU
                            bool hasCpu = this.GetModuleBaseListByRack(rackId).FirstOrDefault(x => x.IsGroupMaster || x.IsMainModule) != null;
                            if (hasCpu)
                            {
                                slotIndex += 1;
                            }

                            // Slot index follows the Scan rule: power count plus position, plus
                            // one when the rack already has a main or group-master module.
                            MyResult<Guid> replaceResult = this.AddModuleToSlot(rackId, slotIndex, (int)dia_DeviceId, true, true);
                            if (!replaceResult.Result)
                            {
                                this.ClearAllModule(false);
                                Log.Write(Define.Enum.Level.Error, replaceResult.ErrorMessage);
                                return false;
                            }

                            // The module then gets exactly the uploaded DDF version via
                            // ChangeDdfVersion rather than the most compatible one, so no firmware
                            // comparison is made here.
                            ModuleBase moduleBase = this.GetModuleBase(rackId, replaceResult.ReturnValue);

                            // + DDF 版本必須忽略,不需要比較 DDF ，因為可能最低只支援到 DDF 的某個版本
                            moduleBase.FieldBus.HardwareConfiguration.ChangeDdfVersion(ddfVersionString);

                            // 還要有所有參數，所有參數在 Add 的時候會取用裝置
                            MyResult paramResult = moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.SetModuleParameter(
                                CommunicationAction.Upload,
                                slotInfo.ConfigData,
                                true);
                            // A rejected parameter set clears every module and fails the apply,
                            // the same as a failed add.
                            if (!paramResult.Result)
                            {
                                this.ClearAllModule(false);
                                Log.Write(Define.Enum.Level.Error, paramResult.ErrorMessage);
                                return false;
                            }

                            // 已下來的參數 (ConfigData) 是依據 vendor mode 提供，且不止一個 RW 區。
                            // 下面 IDdfParameterValue 使用是依據 ReadDdf模式下 所有唯讀和可讀寫的參數位置，故不能呼叫 ParameterBehavior 的 SetParameterValue
                            // 因為此函數要依據 VendorMode 來填值。
                            // 再者: 由於有助力模式，也就是 slaveMode，所以所有的參數應該只有 Host 讀得到，傳遞通過 moudlebase.
                            DeviceRange.ResetDeviceRangeStartValue(
                                moduleBase.Id,
                                (DataType)slotInfo.AhSlotConfigData.InDeviceType,
                                (uint)slotInfo.AhSlotConfigData.InStartNo,
                                DeviceRangeInOut.Input);
                            // Input and output device ranges are reset to the controller's device
                            // types and start numbers, so addresses match the controller instead
                            // of the automatic layout.
                            DeviceRange.ResetDeviceRangeStartValue(
                                moduleBase.Id,
                                (DataType)slotInfo.AhSlotConfigData.OutDeviceType,
                                (uint)slotInfo.AhSlotConfigData.OutStartNo,
                                DeviceRangeInOut.Output);
                            // Each MS-to-D entry maps a module parameter onto a D register.
                            // MsNumber counts from 1, so MsNumber 5 selects the parameter with
                            // Param_N 4.
                            foreach (AhMsToDData ahMsToDData in slotInfo.AhMsToDDataList)
                            {
                                // 本來就-1。
                                uint paramN = ahMsToDData.MsNumber - 1;
                                // Entries without a matching parameter value are skipped.
                                IDdfParameterValue paramV = moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList
                                    .FirstOrDefault(x => x.Param_N == paramN);
                                if (paramV == null)
                                {
                                    continue;
                                }

                                // A mapping is dropped when D registers from DNumber over the
                                // parameter's size are not free. For example, a 2-word parameter
                                // at D100 needs D100 to D101 free.
                                if (!this.IsSpaceAvailable(DataType.D, ahMsToDData.DNumber, paramV.Size, null).Result)
                                {
                                    continue;
                                }

                                // The mapping records the parameter's description, its number, the
                                // D area, start address and size.
                                paramV.MappingInformation = new ParameterDeviceMappingInformation(ParameterDeviceMappingInformation.GetDescription(paramV), paramN, DataType.D, ahMsToDData.DNumber, paramV.Size);
                            }
                        }
                    }

                    // Only the compile step follows here; device ranges already hold the start
                    // values set from the upload.
                    this._nodeInfo.CompileHardwareConfiguration();
                }
                finally
                {
                    GlobalMyEventHandlerNotify.ResumeNotify();
                }

                return true;
            };

            // 100 is reported once the controller read has succeeded, before the caller invokes
            // implementResult.
            progressNotify?.Invoke(100);
            return MyResult.OK();
        }

        /// <summary>
        /// 移除所有主模組的強制On/Off限制。 (解決Cancel問題)
        /// </summary>
        /// <returns>成功回傳 true ，失敗回傳 false 。</returns>
        public virtual bool CleanAllModuleForceOnOffRestriction()
        {
            var ahSeriesComInterface = this.GetAhSeriesBusinessLogic();
            var slaveAddress = (short)this.ConnectorSetting.SlaveID;

            // A new communication object sends the cancel-all request to the configured slave
            // address, and the bool result is passed back.
            return ahSeriesComInterface.SetModuleStatusAllCancel(slaveAddress);
        }

        /// <summary>
        /// 韌體ddf版本是否高於等於目前ddf版本。
        /// </summary>
        /// <param name="moduleBase">模組。</param>
        /// <param name="firmwareDdfVersion">韌體ddf版本。</param>
        /// <returns>true/false。</returns>
        protected static bool IsFirmwareVersionGreaterThanOrEqualsToCurrentDdfVersion(ModuleBase moduleBase, string firmwareDdfVersion)
        {
            // Both versions must contain the "NN.NN.NN" pattern. If either lacks it, the answer is
            // false, which Scan treats as a firmware version older than the DDF.
            if (!Regex.IsMatch(moduleBase.FieldBus.HardwareConfiguration.CurrentDdfVersion, @"[0-9]{2}\.[0-9]{2}\.[0-9]{2}")
                || !Regex.IsMatch(firmwareDdfVersion, @"[0-9]{2}\.[0-9]{2}\.[0-9]{2}"))
            {
                return false;
            }

            // With equal-width two-digit fields, string comparison orders versions numerically.
            // For example, "01.02.00" against "01.01.05" compares as greater, so the result is
            // true.
            return string.Compare(firmwareDdfVersion, moduleBase.FieldBus.HardwareConfiguration.CurrentDdfVersion) >= 0;
        }

        /// <summary>
        /// 設定韌體ddf版本與目前ddf版本不符合的警告。
        /// </summary>
        /// <param name="moduleBase">模組。</param>
        /// <param name="firmwareDdfVersion">韌體ddf版本訊息。</param>
        /// <remarks>假如韌體版本0.01，DDF版本1.01，只能支援到DDF 0.01提供的功能。</remarks>
        protected static void SetModuleDdfVersionWarningText(ModuleBase moduleBase, string firmwareDdfVersion)
        {
            // The warning is both logged with the product name and stored as the module's comment,
            // replacing any earlier comment.
            string message = string.Format(Message.LostSomeFunctionBecauseFirmwareVersionIsOlderThanDdfVersion, firmwareDdfVersion);
            Log.Write(Define.Enum.Level.Warning, moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name + ": " + message);
            moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Comment = message;
        }

        /// <summary>
        /// 韌體ddf版本和目前ddf版本major及minor是否符合。
        /// </summary>
        /// <param name="moduleBase">模組。</param>
        /// <param name="firmwareDdfVersion">韌體ddf版本。</param>
        /// <returns>true/false。</returns>
        protected static bool IsFirmwareVersionMajorMinorEqualsToCurrentDdfVersionMajorMinor(ModuleBase moduleBase, string firmwareDdfVersion)
        {
            // The same pattern check as above applies; a malformed version counts as a mismatch.
            string currentDdfVersion = moduleBase.FieldBus.HardwareConfiguration.CurrentDdfVersion;
            if (!Regex.IsMatch(currentDdfVersion, @"[0-9]{2}\.[0-9]{2}\.[0-9]{2}")
                || !Regex.IsMatch(firmwareDdfVersion, @"[0-9]{2}\.[0-9]{2}\.[0-9]{2}"))
            {
                return false;
            }

            // The first five characters hold major and minor. For example, "02.01.03" and
            // "02.01.07" match on "02.01", while "02.02.00" does not.
            return currentDdfVersion.Substring(0, 5) == firmwareDdfVersion.Substring(0, 5);
        }

        /// <summary>
        /// 設定韌體版本。
        /// </summary>
        /// <param name="moduleBase">模組。</param>
        /// <param name="firmwareVersion">韌體ddf版本訊息。</param>
        /// <remarks>假如韌體版本2.02，DDF版本2.01，可正常使用。發警訊，提示版本不一致是否正常。</remarks>
        protected static void SetModuleFirmwareText(ModuleBase moduleBase, string firmwareVersion)
        {
            // The real firmware version is logged with the product name and overwrites the module
            // comment, just as the DDF warning does.
            string message = string.Format(Message.RealVersion_Format, firmwareVersion);
            Log.Write(Define.Enum.Level.Warning, moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name + ": " + message);
            moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Comment = message;
        }
    }
}
