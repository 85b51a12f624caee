/*
 * Implements cut, copy and paste of modules and racks within one node, rack lookup by id, and
 * export of the node's hardware layout to a DLHW file. A copy or cut first records its source in
 * CopyCutSource and marks it visually: a cut rack gets RackState.Cut, and a cut module's mark is
 * cleared by resetting it to ONLINE. A later paste reads that shared source, checks the
 * destination, and moves or clones the module or rack. A cut paste clears the source and its mark;
 * a copy paste leaves the source in place so it can be pasted again. SaveDlhwFile walks all racks
 * three times: once to build per-device records, once to build per-rack label and comment rows
 * from those records, and once to count repeater modules. It then hands the assembled HwDlhwInfo
 * to the converter.
 */
using MoreLinq;
using SolsaVel.Common.Interface;
using SolsaVel.Common.Interface.ProjectConverter;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Protocol.HWCONFIG;
using SolsaVel.Define.Protocol.HWCONFIG.Ddf;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.ProjectConverter.HWCONFIG;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DlhwRack = SolsaVel.Common.Interface.ProjectConverter.Rack;

namespace SolsaVel.Network.Structure
{
    public partial class NodeInfo_AH : NodeInfoBase
    {
        #region Cut or Copy
        /// <summary>
        /// Moves the recorded cut or copied module into slotIndex of rackId. Restriction checks run
        /// before the module leaves its source rack. After that, any failure calls Rollback, and a
        /// cut source also loses its cut mark and clipboard entry.
        /// </summary>
        public MyResult<BuildingBlock> PasteCutModule(Guid rackId, int slotIndex)
        {
            // Nothing can be pasted until a module has been recorded as the copy/cut source.
            if (CopyCutSource.ModuleInfo == null) return MyResult<BuildingBlock>.Failure("CopyCutSource is empty");

            // Starts as the default Guid and is only set once the add succeeds, so a Rollback
            // before that point passes the default id to CopyModule.
            Guid clonedId = new Guid();
            ModuleInfo srcModule = this.CopyCutSource.ModuleInfo;
            // The module's Id and SyncId are captured here so they can be written back both on
            // rollback and after a successful add.
            int oldSyncId = srcModule.SyncId.Value;
            Guid oldModuleId = srcModule.Id;
            EntityRack rackInfoSrc = GetEntityRackByRackId(CopyCutSource.Element.RackId);
            // Puts the module back at its recorded source slot and restores its captured ids. It
            // then removes what may already have been pasted at the target and recomputes device
            // ranges.
            void Rollback()
            {
                rackInfoSrc.AddModuleToSlot(srcModule, CopyCutSource.Element.SlotIndex, true); // Step 1. 先把 module 裝回去原有位置
                srcModule.Id = oldModuleId;
                srcModule.SyncId.Value = oldSyncId;
                CopyModule(CopyCutSource.IsCut, rackId, clonedId); // Step 2. 把 module 內已經貼出來的東西都拉掉
                UpdateDeviceRange();
            }

            // Undoes the visual cut mark: module state back to ONLINE and IsCut cleared on every
            // function card slot. It then empties the shared source, so no second paste can
            // follow.
            void CopyCutClear()
            {
                srcModule.Modulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.ONLINE;
                (srcModule.Modulebase.FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox.FunctionCardSlotList.ForEach(y => y.IsCut = false);
                CopyCutSource.Clear();
            }

            // Step 1. 嘗試取得目標 Rack info
            EntityRack e = GetEntityRackByRackId(rackId);
            // A missing target rack (including a default Guid, which the lookup maps to null)
            // rolls back, and for a cut also drops the clipboard.
            if (e == null)
            {
                Rollback();
                if (CopyCutSource.IsCut) CopyCutClear();
                return MyResult<BuildingBlock>.Failure(string.Empty);
            }

            // Step 1.5 檢查目標 Rack - Slot 的 Module 是否已存在
            if (e.GetModuleInfoBySlotIndex(slotIndex) != null)
            {
                return MyResult<BuildingBlock>.Failure(string.Empty);
            }

            // Step 2. 嘗試檢查限制
            MyResult result = CheckModuleIntallRestriction(e, srcModule);
            // Restriction failures roll back but keep the clipboard, so the same source can be
            // pasted into another rack.
            if (result.Result == false)
            {
                Rollback();
                return MyResult<BuildingBlock>.Failure(result.ErrorMessage);
            }

            // Step 3.1 把 Module 從原有位置移除
            if (rackInfoSrc.RemoveModuleByModuleId(CopyCutSource.Element.ModuleId) == false)
            {
                Rollback();
                if (CopyCutSource.IsCut) CopyCutClear();
                return MyResult<BuildingBlock>.Failure("can not remove");
            }

            // Step 3.2 把要目標位置
            MyResult<Guid> addModuleResult = e.AddModuleToSlot(srcModule, slotIndex, true);

            // Step 4. 重新裝置 module 
            if (addModuleResult.Result == false)
            {
                Rollback();
                if (CopyCutSource.IsCut) CopyCutClear();
                return MyResult<BuildingBlock>.Failure(string.Empty);
            }

            // The id returned by the add goes into the result, while the module object gets its
            // captured Id and SyncId written back.
            clonedId = addModuleResult.ReturnValue;
            srcModule.Id = oldModuleId;
            srcModule.SyncId.Value = oldSyncId;

            #region Clean Source Info

            // Only a cut consumes the clipboard. A copy source remains available for further
            // pastes.
            if (this.CopyCutSource.IsCut)
            {
                CopyCutClear();
            }
            #endregion

            // The master and redundant racks are synchronised only on the success path.
            SyncMasterRackAndRedundantRack();
            return MyResult<BuildingBlock>.OK(new BuildingBlock { NodeId = this.Id, RackId = rackId, ModuleId = clonedId });
        }

        /// <summary>
        /// Pastes a clone of the recorded module, so the clipboard entry itself is never placed and
        /// stays reusable. forReal is passed through to AddModuleToSlot and also gates the
        /// redundant-rack sync.
        /// </summary>
        public MyResult<BuildingBlock> PasteCopyModule(Guid dstRackId, int dstSlotIndex, bool forReal)
        {
            if (CopyCutSource.ModuleInfo == null) return MyResult<BuildingBlock>.Failure("CopyCutSource is empty");

            ModuleInfo srcModuleInfo = CopyCutSource.ModuleInfo.Clone();

            Guid retModuleId;
            EntityRack e = GetEntityRackByRackId(dstRackId);
            if (e == null) return MyResult<BuildingBlock>.Failure(string.Empty);

            // Step 2. 嘗試檢查限制
            MyResult result = CheckModuleIntallRestriction(e, srcModuleInfo);
            if (result.Result == false) return MyResult<BuildingBlock>.Failure(result.ErrorMessage);

            // 檢查 IOTP 的限制，有些產品不可以擺在主節點下面
            var ret = DeviceRangeRule?.SetCreateModule(srcModuleInfo.Modulebase);
            if (ret != null && ret.Result == false)
            {
                return MyResult<BuildingBlock>.Failure(ret.ErrorMessage);
            }

            MyResult<Guid> addModuleResult = e.AddModuleToSlot(srcModuleInfo, dstSlotIndex, forReal);
            if (addModuleResult.Result == false) return MyResult<BuildingBlock>.Failure(string.Empty);

            retModuleId = addModuleResult.ReturnValue;
            if (forReal) SyncMasterRackAndRedundantRack();
            return MyResult<BuildingBlock>.OK(new BuildingBlock { NodeId = this.Id, RackId = dstRackId, ModuleId = retModuleId });
        }
        #endregion

        #region Copy Cut Rack

        /// <summary>
        /// Records rackId as the new copy/cut source, after first removing the visual cut mark left
        /// by any previous source, whether that was a module or a rack. It always returns true.
        /// </summary>
        public bool CopyCutRack(bool isCut, Guid rackId)
        {
            // Step 6.2 把來源 Module 的剪下的顏色處理掉
            if (this.CopyCutSource.DataSourceFrom == Structure.CopyCutSource.SourceFrom.Module)
            {
                // A previous module source is looked up again by its element rather than through
                // the stored ModuleInfo, and its mark is only cleared if the lookup finds it.
                if (this.CopyCutSource.IsCut && this.CopyCutSource.ModuleInfo != null)
                {
                    ModuleInfo srcModule = GetModuleInfo(CopyCutSource.Element);
                    if (srcModule != null)
                    {
                        srcModule.Modulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.ONLINE;
                        (srcModule.Modulebase.FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox.FunctionCardSlotList.ForEach(x => x.IsCut = false);
                    }
                }
            }
            // Step 6.3 如果來源為 Rack 的話，要檢查一下產生了什義
            else if (this.CopyCutSource.DataSourceFrom == Structure.CopyCutSource.SourceFrom.Rack)
            {
                if (this.CopyCutSource.IsCut)
                {
                    EntityRack rackInfoSrc = GetEntityRackByRackId(CopyCutSource.Element.RackId);
                    if (rackInfoSrc != null) rackInfoSrc.RackState = RackState.Normal;
                }
            }

            // Step 6.4 把自己加上被剪下的顏色
            BuildingBlock tmpElement = new BuildingBlock { NodeId = this.Id, RackId = rackId };
            // SetCopyRack replaces the previous source, which is why the old mark has to be
            // cleared above first.
            SetCopyRack(isCut, tmpElement);

            // Only a cut changes the rack's state. A copied rack stays Normal.
            if (isCut)
            {
                GetEntityRackByRackId(rackId).RackState = RackState.Cut;
            }
            return true;
        }

        /// <summary>
        /// Pastes a recorded rack source at rackId. A cut moves the source rack within
        /// RackInfoList, and a copy creates a new rack and clones every module into the same slot
        /// numbers. With forReal false, both branches return OK(null) once their checks pass,
        /// before any change is made. Any unhandled case falls through to the final failure.
        /// </summary>
        public MyResult<BuildingBlock> PasteRack(Guid rackId, bool forReal, bool isAppend = false)
        {
            // Remove-then-insert, so newIndex refers to positions in the list after the item is
            // taken out.
            void MoveRackListItem(List<EntityRack> list, int oldIndex, int newIndex)
            {
                EntityRack old = list[oldIndex];
                list.RemoveAt(oldIndex);
                list.Insert(newIndex, old);
            }
            // Clears the cut mark on the source rack and empties the shared source.
            void CopyCutClear()
            {
                GetEntityRackByRackId(CopyCutSource.Element.RackId).RackState = RackState.Normal;
                CopyCutSource.Clear();
            }
            // 目前有使用到 Rack 的方法有三個，複製貼上、刪除、拖移
            // 拖移走的是 RackInfo 這個物件，不走 CopyOrCut 這邊
            // 目前會走這邊來貼上的要求只有剪下 Rack
            // 我們允許的行為只有在相同的一個主節點下搬移 rack，所以目標與原始 id 必須不同
            //    1. 目標是空的話就是不同 
            //    2. 目標是不空的話就要執行 Rack 貼上動作，把來源所有的 module 複製一份
            if (CopyCutSource.DataSourceFrom == Structure.CopyCutSource.SourceFrom.Rack)
            {
                // 檢查是不是剪下產生，檢查目的地
                if (rackId != new Guid())
                {
                    // 在原地就不需要做什麼事情，不可以貼到主站，檢查目標不可以整個拔掉
                    if (CopyCutSource.IsCut && CopyCutSource.Element.RackId == rackId && !isAppend) return MyResult<BuildingBlock>.Failure((string)null);
                    else if (IsMainModuleRack(rackId)) return MyResult<BuildingBlock>.Failure((string)null);
                    else if (CopyCutSource.Element.RackId != new Guid())
                    {
                        // Both indices are looked up before anything is moved, so they describe
                        // the list's current order.
                        Guid srcRackId = CopyCutSource.Element.RackId;

                        //要移動的機架位置
                        int oldIndex = GetRackIndexByRackId(srcRackId);
                        //該機架的貼上位置
                        int targetIndex = GetRackIndexByRackId(rackId);
                        // Step 1. 檢查是不是 cut，不是的話是貼上的 copy，範圍已檢查成不同的 rack
                        if (CopyCutSource.IsCut == true)
                        {
                            // The first rack (index 0) is never moved, and a negative index also
                            // fails here.
                            if (oldIndex <= 0) return MyResult<BuildingBlock>.Failure((string)null);
                            else if (targetIndex > oldIndex) targetIndex--;
                            // Append overrides the computed position with the last index. With 4
                            // racks, that is 3.
                            if (isAppend) targetIndex = GetAllRackId().Count() - 1;

                            if (forReal == false) return MyResult<BuildingBlock>.OK(null);

                            // The list is reordered in place; the rack keeps its id, which is why
                            // the result returns srcRackId.
                            MoveRackListItem(RackInfoList, oldIndex, targetIndex);
                            CopyCutClear();
                            // Subscribers get both the original and the new index of the moved
                            // rack, plus the id it was dropped on.
                            InsertedRackNotify.Invoke(new InsertedRackEventArgs()
                            {
                                SrcRackId = srcRackId,
                                SrcRackOriginalIndex = oldIndex,
                                SrcRackChangedIndex = targetIndex,
                                DstRackId = rackId
                            });

                            return MyResult<BuildingBlock>.OK(new BuildingBlock { RackId = srcRackId });
                        }
                        else // 目前走 copy and paste 會走到這邊
                        {
                            // 檢查是不是能新增
                            // === 把 Rack 複製到其他地方的要點 ===
                            // Step 1. 產生一個新的 Rack
                            // Step 2. 再複製 Rack 內的項目
                            // 來源 Rack
                            EntityRack srcRackInfo = GetEntityRackByRackId(srcRackId);
                            if (srcRackInfo == null) return MyResult<BuildingBlock>.Failure((string)null);

                            // 查詢一下 file id 方便 AddRackInfo
                            MyResult<int> result = DiaReader.GetDiaDeviceIdByProdCode(srcRackInfo.DdfInfo.Product.ProductInformation.ProdCode);

                            if (result.Result == true && CanAddRack())
                            {
                                if (forReal == false) return MyResult<BuildingBlock>.OK(null);

                                // 複製，先產生出一個空的 rack
                                targetIndex--;
                                Guid newRackId;
                                if (isAppend) newRackId = AddRackInfo(result.ReturnValue);
                                else newRackId = AddRackInfo(result.ReturnValue, GetRackIdByRackIndex(targetIndex));

                                // A default Guid from AddRackInfo means no rack was created, and
                                // the method ends in the failure below.
                                if (newRackId != new Guid())
                                {
                                    foreach (ModuleInfo item in srcRackInfo.GetModuleInfoList())
                                    {
                                        // Step 2.1 取得放的 Slot 的位置
                                        int? slotIndex = srcRackInfo.GetSlotIndex(item.Id);
                                        // Step 2.2 嘗試複製一個一模一樣的 item
                                        ModuleInfo resultItem = item.Clone();
                                        // Step 2.3 有些產品會發佈通知
                                        var ret = DeviceRangeRule?.SetCreateModule(resultItem.Modulebase);

                                        // Here a null rule result counts as refusal, unlike in
                                        // PasteCopyModule, and the first refused module ends the
                                        // method with failure.
                                        if (ret != null && ret.Result)
                                        {
                                            // The new rack is looked up again for every module
                                            // instead of being held in a variable across the
                                            // AddRackInfo call.
                                            EntityRack newRackInfo = GetEntityRackByRackId(newRackId); // 因為 AddRackInfo 會導致記憶體重新取得，所以重新取得一次
                                            newRackInfo.AddModuleToSlot(resultItem, slotIndex, true);
                                        }
                                        else
                                        {
                                            return MyResult<BuildingBlock>.Failure((string)null);
                                        }
                                    }
                                    return MyResult<BuildingBlock>.OK(new BuildingBlock { RackId = newRackId });
                                }
                            }
                        }
                    }
                }
            }
            // Reached for module sources, default rack ids, cut onto itself without append,
            // main-module racks, and failed rack creation.
            return MyResult<BuildingBlock>.Failure((string)null);
        }

        #endregion

        /// <summary>
        /// Returns the redundant rack whenever its id matches, whether or not redundant mode is
        /// enabled. Otherwise it searches the ordinary rack list, and a default Guid gives null.
        /// </summary>
        public override RackInfo GetRackInfoByRackId(Guid rackId)
        {
            if (rackId == new Guid()) return null;

            if (RedundantRackInfo != null && RedundantRackInfo.Id == rackId)
                return RedundantRackInfo;
            else return RackInfoList.FirstOrDefault(x => x.Id == rackId);
        }
        /// <summary>
        /// 包含冗餘的 rack
        /// </summary>
        /// <param name="rackId"></param>
        /// <returns></returns>
        public EntityRack GetEntityRackByRackId(Guid rackId)
        {
            // Unlike GetRackInfoByRackId, the redundant rack is only returned while redundant mode
            // is enabled. Otherwise its id gives the result of the ordinary list search.
            if (rackId == new Guid()) return null;

            if (IsRedundantModeEnabled() == true && RedundantRackInfo != null && RedundantRackInfo.Id == rackId)
                return RedundantRackInfo;
            return RackInfoList.FirstOrDefault(x => x.Id == rackId);
        }

        /// <summary>
        /// 匯出 DLHW 跟 HWCONFIG 目前比較重要的匯出是 DLHW
        /// </summary>
        /// <returns></returns>
        public override MyResult<bool> SaveDlhwFile(string path)
        {
            // The main module's product series decides the device type. Only AH500 continues, and
            // every other series, known or not, fails with WrongCpuValue.
            ModuleBase _module = GetMainModuleBase();
            DeviceType deviceType = DeviceType.Unknown;

            RoughProductSeries prodSeries = _module.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdSeries;
            if (prodSeries == RoughProductSeries.AH)
            {
                deviceType = DeviceType.AH500;
            }
            else if (prodSeries == RoughProductSeries.IFD)
            {
                deviceType = DeviceType.IFD_Series;
            }
            else if (prodSeries == RoughProductSeries.AS)
            {
                deviceType = DeviceType.AS_Series;
            }

            if (deviceType != DeviceType.AH500)
                return MyResult<bool>.Failure(Message.WrongCpuValue);

            // The machine module code is a hex string. For example, "1A" parses to 26, and the
            // result is mapped to the concrete device code written into the file.
            ushort u_mc_code = ushort.Parse(_module.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode.ModuleCode, NumberStyles.HexNumber);
            DeviceType deviceCode = DdfMappingTable.GetDeviceType(deviceType, u_mc_code);

            HwDlhwInfo hwDlhwInfo = new HwDlhwInfo
            {
                DeviceType = deviceCode,
                AhSeriesInfo = AhPacketHWCONFIGDownload(),
            };

            try
            {

                // First pass: every non-power module that yields a ModuleBlock is added to the
                // block list, in rack order.
                var rackIdList = GetAllRackId();
                foreach (var rackId in rackIdList)
                {
                    foreach (var item in GetAllModulebaseByRackId(rackId))
                    {
                        if (item.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType != DetailModuleType.PowerModule)
                        {
                            ModuleBlock moduleBlock = GetModuleBlockForDlhw(item);

                            if (moduleBlock != null) hwDlhwInfo.ModuleBlockList.Add(moduleBlock);
                        }
                    }
                }

                // Fixed check string written into the file as it stands.
                hwDlhwInfo.HW_Check = "OBLEDEX-TALMETOR";

                //第3行，儲存中繼器對應PLC序號
                string strRepeaterIndex = string.Empty;
                //第4行，每組Rack裡有幾個模組，70,70,70,70                
                string s_number = string.Empty;

                // id numbers devices consecutively across all racks. It only advances for devices
                // actually added, so skipped modules leave no gap.
                uint id = 0;
                int rackIndex = 0;
                foreach (var rackId in rackIdList)
                {
                    EntityRack e = GetEntityRackByRackId(rackId);
                    List<ModuleBase> moduleBaseList = e.GetModuleBaseList();
                    // Counts power modules seen in this rack. It only increases in the power
                    // branch, so after the first power module every later one is skipped.
                    uint slotIndex = 1;

                    foreach (var moduleBase in moduleBaseList)
                    {
                        Device device = new Device();

                        //第一slot位置為電源供應器
                        if (moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.PowerModule)
                        {
                            // Example: a rack with two power modules yields a single Main device.
                            // The second power module is dropped because slotIndex is already 2.
                            if (slotIndex > 1) continue;

                            device.PositionSide = ModulePosition.Main;
                            device.RackNo = (ushort)rackIndex;
                            device.SlotIndex = 0;
                            device.ModuleName = "AHPS05-5A";
                            // For one CPU type the power module id comes from the last seven hex
                            // characters of its product code. For all others it is fixed at 1.
                            if (_module.FieldBus.HardwareConfiguration is AhXxEmc)
                            {
                                string prodCode = moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdCode;
                                string moduleIdHex = prodCode.Substring(prodCode.Length - 7, 7);
                                if (!string.IsNullOrWhiteSpace(moduleIdHex)) device.ModuleId = Convert.ToInt32("0x" + moduleIdHex, 16);
                            }
                            else
                            {
                                device.ModuleId = 1;
                            }
                            device.ModuleVersion = 0;
                            device.ModuleLabel = "PWR_" + (rackIndex + 1);
                            device.SyncId = 0;
                            slotIndex++;
                        }
                        else
                        {
                            // A master-control or group-master module is written only for rack 0,
                            // as the Local device in slot 1. On other racks it is skipped.
                            if (moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.MasterControl || moduleBase.IsGroupMaster)
                            {
                                if (rackIndex != 0) continue;


                                device.PositionSide = ModulePosition.Local;
                                device.RackNo = 0;
                                device.SlotIndex = 1;
                                device.ModuleLabel = moduleBase.FieldBus.HardwareConfiguration.ProductInfo.GetModuleLabelName();
                            }
                            else
                            {
                                // Remote modules take their slot from the module's own location.
                                // When that location reports rack 1, the slot is shifted up by
                                // one.
                                GetModuleLocation(moduleBase, out int locationRackIndex, out int locationSlotIndex);
                                device.PositionSide = ModulePosition.Remote;
                                device.RackNo = (ushort)rackIndex;

                                if (locationRackIndex == 1)
                                {
                                    device.SlotIndex = (ushort)(locationSlotIndex + 1);
                                }
                                else
                                {
                                    device.SlotIndex = (ushort)(locationSlotIndex);
                                }
                                // Example: rackIndex 0 and locationSlotIndex 3 give the label
                                // "Dev1_2".
                                device.ModuleLabel = "Dev" + (rackIndex + 1) + "_" + (locationSlotIndex - 1);
                            }

                            device.ModuleName = moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name;
                            string prodCode = moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdCode;
                            // The module id is the last seven characters of the product code read
                            // as hex. For example, "00A1B2C" gives 0xA1B2C = 662316. A code
                            // shorter than seven characters throws, and the catch below turns that
                            // into a failure result.
                            string moduleIdHex = prodCode.Substring(prodCode.Length - 7, 7);
                            if (!string.IsNullOrWhiteSpace(moduleIdHex)) device.ModuleId = Convert.ToInt32("0x" + moduleIdHex, 16);
                            device.ModuleVersion = (int)DataConvert.GetDdfVersionFromString(moduleBase.FieldBus.HardwareConfiguration.CurrentDdfVersion);
                            device.SyncId = (uint)moduleBase.SyncId.Value;
                        }
                        device.Number = id + 1;
                        device.InputDataType = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType;
                        device.InputAddress = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.StartValue;
                        // Word counts are cast to ushort, so values above 65535 wrap.
                        device.InputLength = (ushort)moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.WordCountFillSize;

                        device.OutputDataType = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType;
                        device.OutputAddress = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.StartValue;
                        device.OutputLength = (ushort)moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.WordCountFillSize;

                        // Commas become periods because comments are later joined into
                        // comma-separated rack rows, where a comma would shift the fields.
                        device.Comment = moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Comment?.Replace(",", ".") ?? string.Empty;
                        hwDlhwInfo.DeviceList.Add(device);
                        id++;
                    }
                    rackIndex++;
                }

                rackIndex = 0;

                // Second pass: it builds one DlhwRack row per rack from the device list filled
                // above, matching devices by RackNo, side and slot.
                foreach (var rackId in rackIdList) //先跑完所有rack再去找非攜充模組產地詞句(session修正)
                {
                    EntityRack e = GetEntityRackByRackId(rackId);

                    DlhwRack rackOfDlhw = new DlhwRack
                    {
                        Number = (ushort)(rackIndex + 1)
                    };
                    if (rackIndex == 0)
                    {
                        // Rack 0 uses the main-rack code and every other rack uses the
                        // extension-rack code. Both are hex strings converted to UInt16.
                        rackOfDlhw.RackId = e.DdfInfo.UserDefine.PLC.MachineCode.MainRackCode.ConvertHexStringToUInt16();
                    }
                    else
                    {
                        rackOfDlhw.RackId = e.DdfInfo.UserDefine.PLC.MachineCode.ExtensionRackCode.ConvertHexStringToUInt16();
                    }

                    if (!string.IsNullOrEmpty(strRepeaterIndex))
                    {
                        strRepeaterIndex += ",";
                    }

                    // The rack ids accumulate as a comma list, for example "4660,4661" for two
                    // racks.
                    strRepeaterIndex += rackOfDlhw.RackId;

                    rackOfDlhw.AbbrName = "BP_" + (rackIndex + 1) + ",";
                    rackOfDlhw.Comment = string.Empty;

                    // If the rack has no Main device, a default "PWR_n" label and an empty comment
                    // field are written, so the row keeps its field positions.
                    Device powerModuleSlot1 = hwDlhwInfo.DeviceList.FirstOrDefault(x => x.RackNo == rackIndex && x.PositionSide == ModulePosition.Main);//找電源slot
                    if (null == powerModuleSlot1)
                    {
                        rackOfDlhw.AbbrName += "PWR_" + (rackIndex + 1) + ",";
                        rackOfDlhw.Comment += ",";
                    }
                    else
                    {
                        rackOfDlhw.AbbrName += powerModuleSlot1.ModuleLabel + ",";
                        rackOfDlhw.Comment += powerModuleSlot1.Comment + ",";
                    }

                    // Only rack 0 has the master field, filled from its Local device or left
                    // empty.
                    if (rackIndex == 0)
                    {
                        Device masterlSlot1 = hwDlhwInfo.DeviceList.FirstOrDefault(x => x.RackNo == rackIndex && x.PositionSide == ModulePosition.Local);
                        if (null == masterlSlot1)
                        {
                            rackOfDlhw.AbbrName += ",";
                            rackOfDlhw.Comment += ",";
                        }
                        else
                        {
                            rackOfDlhw.AbbrName += masterlSlot1.ModuleLabel + ",";
                            rackOfDlhw.Comment += masterlSlot1.Comment + ",";
                        }
                    }

                    // Module slots are numbered from 2 on rack 0, because slot 1 is the master,
                    // and from 1 elsewhere. These numbers are matched against the SlotIndex values
                    // given to Remote devices.
                    ushort slotIndex = (ushort)(rackIndex == 0 ? 2 : 1);
                    ushort moduleCountPerRack = 0;
                    foreach (SlotInfo item in e.SlotInfoList)
                    {
                        // Slots that accept power or master-control modules are left out. Every
                        // other slot adds one field, empty when the slot is unoccupied or no
                        // Remote device matches.
                        if (!item.SupportModuleTypeList.Any(x => x == DetailModuleType.PowerModule))
                        {
                            if (!item.SupportModuleTypeList.Any(x => x == DetailModuleType.MasterControl))
                            {
                                if (item.ModuleInfo == null)
                                {
                                    rackOfDlhw.AbbrName += ",";
                                    rackOfDlhw.Comment += ",";
                                }
                                else
                                {
                                    Device tempSlot = hwDlhwInfo.DeviceList.FirstOrDefault(x => x.RackNo == rackIndex && x.SlotIndex == slotIndex && x.PositionSide == ModulePosition.Remote);
                                    if (null == tempSlot)
                                    {
                                        rackOfDlhw.AbbrName += ",";
                                        rackOfDlhw.Comment += ",";
                                    }
                                    else
                                    {
                                        rackOfDlhw.AbbrName += tempSlot.ModuleLabel + ",";
                                        rackOfDlhw.Comment += tempSlot.Comment + ",";
                                    }
                                }
                                // Counts slots, not modules: empty slots are included. So a rack
                                // with eight module slots and three modules still reports 8.
                                moduleCountPerRack++;
                                slotIndex++;
                            }
                        }
                    }

                    if (!string.IsNullOrEmpty(s_number))
                    {
                        s_number += ",";
                    }

                    // Per-rack counts join as a comma list, for example "8,8" for two racks.
                    s_number += moduleCountPerRack.ToString();

                    hwDlhwInfo.RackList.Add(rackOfDlhw);
                    rackIndex++;
                }
                // For these two CPU families, both comma lists get a trailing comma.
                if (GetMainModuleBase().FieldBus.HardwareConfiguration is AhCpu5x0Base || GetMainModuleBase().FieldBus.HardwareConfiguration is AhCpu5x1Base)
                {
                    strRepeaterIndex += ",";
                    s_number += ",";
                }
                hwDlhwInfo.RackId = strRepeaterIndex;
                hwDlhwInfo.RackInfo = s_number;
                hwDlhwInfo.RackInst = hwDlhwInfo.RackList.Count();

                int nNIOCount = 0;
                // Third pass: it counts repeater modules across all racks, leaving out those whose
                // configuration is AhXxScm.
                foreach (var rackId in rackIdList)
                {
                    EntityRack e = GetEntityRackByRackId(rackId);
                    nNIOCount += e.GetModuleBaseList().Where(x => x.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.Repeater && !(x.FieldBus.HardwareConfiguration is AhXxScm)).Count();
                }

                hwDlhwInfo.NIOCount = nNIOCount;
                hwDlhwInfo.FileVersion = 3;
                // The IO table code is written as uppercase hex without a prefix, so 255 becomes
                // "FF".
                hwDlhwInfo.OnlineCode = hwDlhwInfo.AhSeriesInfo.IOTableCode.ToString("X");
                // The file's sync id is the largest device SyncId. Power devices contribute 0, and
                // an empty device list makes Max throw, which the catch turns into a failure.
                hwDlhwInfo.SynchId = (int)hwDlhwInfo.DeviceList.Max(x => x.SyncId);

                if (!string.IsNullOrWhiteSpace(Remark))
                {
                    // Remark is split into lines with carriage returns removed, and only a blank
                    // final line is dropped. For example, "a\r\nb\r\n" yields "a" and "b".
                    var list = Remark.Split('\n').ToList();
                    for (int i = 0; i < list.Count; i++)
                    {
                        string item = list[i].Replace("\r", string.Empty);
                        if (i == list.Count - 1 && string.IsNullOrWhiteSpace(item)) break;
                        hwDlhwInfo.SysCommentList.Add(item);
                    }
                }
                hwDlhwInfo.IsFromDUP = false;
                hwDlhwInfo.CPUVersion = 0;
                hwDlhwInfo.OnlineCodeForDup = 0;
                hwDlhwInfo.DDFVersion = 0;
            }
            catch (Exception ex)
            {
                // Any exception while building the data, such as a short product code or a missing
                // rack, becomes a failure carrying the exception text, and nothing is written.
                return MyResult<bool>.Failure(ex.ToString());
            }

            // Writing happens only after the whole structure has been built without error.
            return ProjectConverter.HWCONFIG.HwConfigConverter.SaveHwDlhw(hwDlhwInfo, path);
        }
    }
}
