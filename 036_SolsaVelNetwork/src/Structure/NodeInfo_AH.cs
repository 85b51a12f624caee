/*
 * Keeps the rack layout of one node: its list of racks, the modules in their slots, and the
 * cut/copy clipboard. Rack operations add, swap, move, remove and replace racks. Replacing can
 * also switch every CPU rack between paired product codes when rack types are mixed. Module
 * operations check install restrictions first. Many of them take a forReal flag, so the same path
 * serves as a dry run or does the real change. After each real change the code calls
 * SyncMasterRackAndRedundantRack and raises notify events so listeners can redraw. A static cache,
 * shared by every instance, stores per device id whether that device is allowed on the master rack
 * in redundant mode.
 */
using SolsaVel.Common.Communication.ConnectorSource;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.ProjectFile.V0008;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolsaVel.Network.Structure
{
   public partial class NodeInfo_AH : NodeInfoBase
   {
      /// <summary>
      /// Cache keyed by device id, shared by all instances, telling whether that device may go on
      /// the master rack when redundant mode is on. It is filled by CanAddRackIntallRestriction and
      /// CanAddModuleToRackForShowAvailable. Both read and write the same entries, and this code
      /// never removes any.
      /// </summary>
      private static readonly Dictionary<int, bool> _InstallRestrictionForMasterRackInRedundantMode = new Dictionary<int, bool>();

      public NodeInfo_AH(Guid selfId, int deviceId, IMessageBoxService messageBoxService, bool isMasterNode, RoughProductSeries hostDevice,
         ConnectorSetting masterNodeConnectorSetting) : base(selfId, deviceId, messageBoxService, isMasterNode, hostDevice, masterNodeConnectorSetting)
      {
         // The collections are created before Parser is called, so they exist whatever Parser does
         // with them.
         this.RackInfoList = new List<EntityRack>();
         this.TemporaryFile = new TemporaryFile();

         this.Parser(deviceId);
      }

      /// <summary>
      /// Copy constructor used only by Clone. It starts with fresh collections and lets
      /// CopyRackInfoList fill the new rack list from the source node's list.
      /// </summary>
      private NodeInfo_AH(NodeInfo_AH nodeInfo) : base(nodeInfo)
      {
         this.RackInfoList = new List<EntityRack>();
         this.TemporaryFile = new TemporaryFile();

         this.CopyRackInfoList(nodeInfo.RackInfoList, this.RackInfoList);
      }

      #region 属性           

      public List<EntityRack> RackInfoList { get; }

      public TemporaryFile TemporaryFile { get; }

      public EntityRack RedundantRackInfo { get; private set; }

      #endregion

      #region 方法

      /// <summary>
      /// Returns the live RackInfoList typed as RackInfo, so callers see later changes to it.
      /// </summary>
      public override IEnumerable<RackInfo> GetRackInfoList()
      {
         return RackInfoList;
      }

      public override NodeInfoBase Clone()
      {
         NodeInfo_AH nodeInfo = new NodeInfo_AH(this);
         return nodeInfo;
      }

      /// <summary>
      /// Clears the clipboard and, on request, resets the main module's parameters to defaults. It
      /// then strips each rack down to CPU and power modules and removes every rack it can.
      /// </summary>
      public override void ClearAllModule(bool isClearCpuParameter)
      {
         this.CopyCutSource = new CopyCutSource();
         if (isClearCpuParameter)
         {
            ModuleInfo mainModuleInfo = this.GetMainModuleInfo();
            if (mainModuleInfo.Modulebase.FieldBus.HardwareConfiguration != null)
            {
               mainModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ParameterBehavior.SetDefaultParameter();
            }
         }

         this.RackInfoList.ForEach(x => x.RemoveAllModuleWithoutCPUandPower());
         // Iterates a snapshot because RemoveRackInfo removes from RackInfoList. Racks that still
         // hold the main module are refused by RemoveRackInfo, so they stay.
         this.RackInfoList.ToList().ForEach(x => this.RemoveRackInfo(x.Id));
      }

      /// <summary>
      /// The limit comes from the MaxRack text in the main module's product info. A blank,
      /// non-numeric or non-positive value blocks adding.
      /// </summary>
      public bool CanAddRack()
      {
         string maxRack = this.GetMainModuleBase().FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.MaxRack;
         if (string.IsNullOrWhiteSpace(maxRack))
         {
            return false;
         }

         if (!int.TryParse(maxRack, out int maxRackValue))
         {
            return false;
         }

         if (maxRackValue <= 0)
         {
            return false;
         }

         // The count of ids must stay below MaxRack plus one. With MaxRack "7", counts 0 to 7
         // allow another rack and a count of 8 blocks it.
         if (this.GetAllRackId().Count() >= maxRackValue + 1)
         {
            return false;
         }

         return true;
      }

      /// <summary>
      /// Returns true only when some rack is in the Cut state and it is not the rack passed in. A
      /// default Guid skips the first test, so any cut rack counts.
      /// </summary>
      public bool HasCuttingRack(Guid rackId)
      {
         // 当前的Id正是Cut的
         if (rackId != default(Guid) && this.RackInfoList.FirstOrDefault(x => x.RackState == RackState.Cut && x.Id == rackId) != null)
         {
            return false;
         }

         // 没有找到Cut的
         if (this.RackInfoList.FirstOrDefault(x => x.RackState == RackState.Cut) == null)
         {
            return false;
         }

         return true;
      }

      /// <summary>
      /// Adds a rack through AddRackInfo after three gates: the rack limit, the double-power-rack
      /// rule in redundant mode, and user confirmation when rack types differ. A refusal at any
      /// gate returns Guid.Empty.
      /// </summary>
      public Guid AddRack(int deviceId, Guid insertRackId = default(Guid))
      {
         if (!this.CanAddRack())
         {
            return Guid.Empty;
         }

         bool? isRedundantModeEnable = this.IsRedundantModeEnabled();
         // A null result from IsRedundantModeEnabled is treated the same as disabled.
         if (isRedundantModeEnable != null && isRedundantModeEnable.Value)
         {
            // 如果不是双电源机架就不能被加到框架上
            if (!this.IsDoublePowerRack(deviceId))
            {
               Log.Write(Level.Error, Message.AddRackErrorInRedundantMode);
               return Guid.Empty;
            }
         }

         //如果出现框架中有大小框架（比如AH32就可以扩增AH64），检查扩增之后会不会有没有用到的槽，如果是，就要给提示
         if (!IsSkipRackSameTypeCheck() && !this.IsSameRackType(deviceId))
         {
            // The user may still accept a mixed rack type. A No answer cancels the add.
            if (this.MessageBoxService.AskYesNo(Message.ReplaceRackSure, Language.Common.Confirm))
            {
               return this.AddRackInfo(deviceId, insertRackId, true);
            }

            return Guid.Empty;
         }

         return this.AddRackInfo(deviceId, insertRackId, true);
      }

      /// <summary>
      /// 交换Rack
      /// </summary>
      /// <param name="rackId1"></param>
      /// <param name="rackId2"></param>
      /// <returns></returns>
      public bool SwapRack(Guid rackId1, Guid rackId2)
      {
         return this.SwapRack(this.RackInfoList, rackId1, rackId2);
      }

      /// <summary>
      /// 移动扩展Rack位置
      /// </summary>
      /// <param name="srcRackId"></param>
      /// <param name="dstRackId"></param>
      /// <returns></returns>
      public bool InsertRack(Guid srcRackId, Guid dstRackId)
      {
         // Moves the source rack to sit directly after the destination rack and reports both the
         // old and the new index to InsertedRackNotify.
         var srcRack = this.RackInfoList.FirstOrDefault(x => x.Id == srcRackId);
         var dstRack = this.RackInfoList.FirstOrDefault(x => x.Id == dstRackId);
         if (srcRack != null && dstRack != null)
         {
            int srcIndex = this.RackInfoList.IndexOf(srcRack);
            this.RackInfoList.Remove(srcRack);
            // The destination index is taken after the source has been removed. With [A,B,C,D],
            // moving A after C gives srcIndex 0, then [B,C,D], dstIndex 1, insert at 2, which
            // yields [B,C,A,D].
            int dstIndex = this.RackInfoList.IndexOf(dstRack);
            this.RackInfoList.Insert(dstIndex + 1, srcRack);

            this.InsertedRackNotify.Invoke(
               new InsertedRackEventArgs() { SrcRackId = srcRackId, SrcRackOriginalIndex = srcIndex, SrcRackChangedIndex = dstIndex + 1, DstRackId = dstRackId });
            return true;
         }

         return false;
      }

      /// <summary>
      /// 从数据中移除RackInfo
      /// </summary>
      /// <param name="rackId"></param>
      /// <returns></returns>
      public bool RemoveRackInfo(Guid rackId)
      {
         // An unknown id or a rack holding the main module returns false and leaves the list
         // unchanged.
         var rack = this.RackInfoList.FirstOrDefault(x => x.Id == rackId);
         if (rack == null)
         {
            return false;
         }

         // 检查下面是否有主模组
         if (rack.GetModuleInfoList().Any(x => x.IsMainModule))
         {
            return false;
         }

         bool success = this.RackInfoList.Remove(rack);
         // RemovedRackNotify is raised before the result of Remove is checked.
         this.RemovedRackNotify.Invoke(new RemovedRackEventArgs() { RackId = rackId });
         if (success)
         {
            return true;
         }

         return false;
      }

      /// <summary>
      /// 切换所有CPU机架的类型
      /// </summary>
      public void SwitchAllRack()
      {
         // Switches every CPU rack to its paired product code. 13001 and 13003 swap, and 13002 and
         // 13004 swap. Afterwards the first CPU rack is redrawn.
         if (this.IsSkipRackSameTypeCheck())
         {
            return;
         }

         string dstProductCode = string.Empty;
         // Iterates a snapshot so the list can change during switching without breaking
         // enumeration.
         foreach (var item in this.RackInfoList.ToList())
         {
            if (item.DdfInfo.Product.ProductInformation.ProdFuncName == DetailModuleType.CPURACK)
            {
               switch (item.DdfInfo.Basic.Device.ProdCode)
               {
                  case "0x000000013001":
                     dstProductCode = "0x000000013003";
                     break;
                  case "0x000000013002":
                     dstProductCode = "0x000000013004";
                     break;
                  case "0x000000013003":
                     dstProductCode = "0x000000013001";
                     break;
                  case "0x000000013004":
                     dstProductCode = "0x000000013002";
                     break;
                  default:
                     // Any CPU rack code outside the four handled ones throws, which stops the
                     // loop partway through.
                     throw new NotImplementedException();
               }

               this.SwitchExtensionRack(item.Id, dstProductCode);
            }
         }

         var mainRack = this.RackInfoList.FirstOrDefault(x => x.DdfInfo.Product.ProductInformation.ProdFuncName == DetailModuleType.CPURACK);
         if (mainRack != null)
         {
            this.RedrawRackNotify.Invoke(new RedrawRackEventArgs() { RackId = mainRack.Id });
         }
      }

      /// <summary>
      /// 切换冗余模式的情况下，将所有的EH机架替换为对应的双通道机架
      /// </summary>
      public void ConvertAllRackToRedundant()
      {
         // Moves CPU racks with codes 13001 and 13002 to 13003 and 13004. Racks already at 13003
         // or 13004 are skipped by continue, and any other code throws.
         if (this.IsSkipRackSameTypeCheck())
         {
            return;
         }

         string dstProductCode = string.Empty;
         foreach (var item in this.RackInfoList.ToList())
         {
            if (item.DdfInfo.Product.ProductInformation.ProdFuncName == DetailModuleType.CPURACK)
            {
               switch (item.DdfInfo.Basic.Device.ProdCode)
               {
                  case "0x000000013003":
                     continue;
                  case "0x000000013004":
                     continue;
                  case "0x000000013001":
                     dstProductCode = "0x000000013003";
                     break;
                  case "0x000000013002":
                     dstProductCode = "0x000000013004";
                     break;
                  default:
                     throw new NotImplementedException();
               }

               this.SwitchExtensionRack(item.Id, dstProductCode);
            }
         }

         var mainRack = this.RackInfoList.FirstOrDefault(x => x.DdfInfo.Product.ProductInformation.ProdFuncName == DetailModuleType.CPURACK);
         if (mainRack != null)
         {
            this.RedrawRackNotify.Invoke(new RedrawRackEventArgs() { RackId = mainRack.Id });
         }
      }

      /// <summary>
      /// 替换某个机架
      /// 1. 如果存在大小框架，那么其他的CPU机架需要切换为对应的机架
      /// </summary>
      /// <param name="rackId"></param>
      /// <param name="deviceId"></param>
      public void ReplaceRackInfo(Guid rackId, int deviceId)
      {
         // dstRackInfo is built only to read the new rack's product code. oldRackInfo must exist,
         // because its ProdFuncName is read without a null check.
         EntityRack dstRackInfo = new EntityRack(deviceId, this._AutoSyncId, false);
         EntityRack oldRackInfo = this.GetEntityRackByRackId(rackId);
         bool isSameRackType = this.IsSameRackType(deviceId);

         // 没有大小框架
         if (this.IsSkipRackSameTypeCheck() || isSameRackType || oldRackInfo.DdfInfo.Product.ProductInformation.ProdFuncName == DetailModuleType.EXPRACK)
         {
            this.ReplaceRack(rackId, deviceId);
         }
         else
         {
            // The new rack's code decides which group the other CPU racks must join. Group one is
            // 13001/13002 and group two is 13003/13004.
            string dstProductCode = dstRackInfo.DdfInfo.Product.ProductInformation.ProdCode;

            // 遍历每个Rack
            foreach (EntityRack scanRackInfo in this.RackInfoList.ToList())
            {
               if (scanRackInfo.DdfInfo.Product.ProductInformation.ProdFuncName == DetailModuleType.CPURACK)
               {
                  // 当下替换的是目标框架的话，不需要替换为扩展框架了
                  if (scanRackInfo.Id == rackId)
                  {
                     this.ReplaceRack(rackId, deviceId);
                  }
                  else
                  {
                     // 不同类型的机架，需要替换为对应的RACK
                     string oldProductCode = scanRackInfo.DdfInfo.Basic.Device.ProdCode;
                     string swapProductCode;
                     switch (oldProductCode)
                     {
                        case "0x000000013001":
                           if (dstProductCode == "0x000000013001" || dstProductCode == "0x000000013002")
                           {
                              // Trace: if the new code is 13003 and this rack is 13001, the codes
                              // are in different groups, so the rack switches to 13003. If this
                              // rack were 13004, it is already in the target's group, so continue
                              // leaves it as is.
                              continue;
                           }

                           swapProductCode = "0x000000013003";
                           break;
                        case "0x000000013002":
                           if (dstProductCode == "0x000000013001" || dstProductCode == "0x000000013002")
                           {
                              continue;
                           }

                           swapProductCode = "0x000000013004";
                           break;
                        case "0x000000013003":
                           if (dstProductCode == "0x000000013003" || dstProductCode == "0x000000013004")
                           {
                              continue;
                           }

                           swapProductCode = "0x000000013001";
                           break;
                        case "0x000000013004":
                           if (dstProductCode == "0x000000013003" || dstProductCode == "0x000000013004")
                           {
                              continue;
                           }

                           swapProductCode = "0x000000013002";
                           break;
                        default:
                           throw new NotImplementedException();
                     }

                     this.SwitchExtensionRack(scanRackInfo.Id, swapProductCode);
                  }
               }
            }
         }

         // Sync and redraw run on both branches, after all racks have been replaced or switched.
         this.SyncMasterRackAndRedundantRack();
         this.RedrawRackNotify.Invoke(new RedrawRackEventArgs() { RackId = rackId });
      }

      /// <summary>
      /// True only when a redundant rack is set and its id matches.
      /// </summary>
      public bool IsRedundantRackId(Guid rackId)
      {
         if (this.RedundantRackInfo != null)
         {
            if (this.RedundantRackInfo.Id == rackId)
            {
               return true;
            }

            return false;
         }

         return false;
      }

      /// <summary>
      /// 判断要扩展的机架类型是否和已有机架类型一致
      /// </summary>
      /// <returns></returns>
      public bool IsSameRackType(int deviceId)
      {
         // A temporary rack is built from the device id only to read its function type and name.
         EntityRack dstRackInfo = new EntityRack(deviceId, this._AutoSyncId, false);

         // 新机架是扩展机架，一定可以加入AH机架中
         if (dstRackInfo.DdfInfo.Product.ProductInformation.ProdFuncName == DetailModuleType.EXPRACK)
         {
            return true;
         }

         // Every existing CPU rack must share the new rack's name family: both names contain
         // "E1-5A", or both contain "ER1-5A". The first mismatch returns false. With no CPU racks
         // present, the result is true.
         foreach (EntityRack scanRackInfo in this.RackInfoList)
         {
            if (scanRackInfo.DdfInfo.Product.ProductInformation.ProdFuncName == DetailModuleType.CPURACK)
            {
               if (dstRackInfo.Name.Contains("E1-5A") && scanRackInfo.Name.Contains("E1-5A"))
               {
               }
               else if (dstRackInfo.Name.Contains("ER1-5A") && scanRackInfo.Name.Contains("ER1-5A"))
               {
               }
               else
               {
                  // 存在小的框架
                  return false;
               }
            }
         }

         return true;
      }

      /// <summary>
      /// 依据框架Id检查当前扩展框架中的新扩展框架的插槽数量是否少于旧的扩展框架的数量
      /// 如果是，就可以判定有一些模组不好处理
      /// </summary>
      /// <param name="rackId"></param>
      /// <param name="deviceId">新机架的Id</param>
      /// <returns></returns>
      public bool IsRackSlotLessThen(Guid rackId, int deviceId)
      {
         EntityRack oldRackInfo = this.GetEntityRackByRackId(rackId);

         EntityRack dstRackInfo = new EntityRack(deviceId, this._AutoSyncId, false);
         int newSlotCount = dstRackInfo.GetSlotSize();
         int oldSlotCount = oldRackInfo.GetSlotSize();

         bool isUnselectedSlot = false;
         if (newSlotCount < oldSlotCount)
         {
            // Scans the tail slots. For example, old 12 slots and new 8 slots checks indexes 8
            // through 11.
            for (int i = newSlotCount; i <= oldSlotCount - 1; i++)
            {
               if (oldRackInfo.SlotInfoList.ToList()[i].ModuleInfo != null)
               {
                  // 有模组存在
                  isUnselectedSlot = true;
                  break;
               }
            }
         }

         return isUnselectedSlot;
      }

      /// <summary>
      /// Restriction applies only in redundant mode to CPU racks. Product codes 13001 and 13002 are
      /// cached as not allowed, and all other codes are cached as allowed.
      /// </summary>
      public bool CanAddRackIntallRestriction(int deviceId, DetailModuleType detailModuleType)
      {
         bool? isRedundantModeEnable = this.IsRedundantModeEnabled();
         if (isRedundantModeEnable != null && isRedundantModeEnable.Value)
         {
            if (detailModuleType == DetailModuleType.CPURACK)
            {
               if (!_InstallRestrictionForMasterRackInRedundantMode.ContainsKey(deviceId))
               {
                  string productCode = DiaReader.GetProductCodeByDiaDeviceId(deviceId);
                  if (productCode == "0x000000013001" || productCode == "0x000000013002")
                  {
                     _InstallRestrictionForMasterRackInRedundantMode.Add(deviceId, false);
                     return false;
                  }
                  else
                  {
                     // The first lookup of an allowed device stores true and then falls through to
                     // the final return true.
                     _InstallRestrictionForMasterRackInRedundantMode.Add(deviceId, true);
                  }
               }
               else
               {
                  return _InstallRestrictionForMasterRackInRedundantMode[deviceId];
               }
            }
         }

         return true;
      }

      public MyResult DeleteModuleFromSlot(Guid rackId, int? slotIndex)
      {
         EntityRack entityRackInfo = this.GetEntityRackByRackId(rackId);
         // slotIndex must have a value and must be inside the rack's slot list, because both are
         // used without checks. An empty slot counts as success.
         SlotInfo slotInfo = entityRackInfo.SlotInfoList.ToList()[slotIndex.Value];
         var moduleInfo = slotInfo.ModuleInfo;

         if (moduleInfo == null)
         {
            return MyResult.OK();
         }

         if (!entityRackInfo.RemoveModuleByModuleId(moduleInfo.Id))
         {
            return MyResult.Failure(Message.RemoveModuleFail);
         }

         // If the clipboard points at the slot being emptied, the clipboard is cleared so a later
         // paste cannot refer to a removed module.
         if (this.CopyCutSource.Element.RackId == rackId && this.CopyCutSource.Element.SlotIndex == slotIndex)
         {
            this.CopyCutSource.Clear();
         }

         this.SyncMasterRackAndRedundantRack();
         return MyResult.OK();
      }

      /// <summary>
      /// 增加新的Module
      /// </summary>
      /// <param name="rackId"></param>
      /// <param name="slotIndex"></param>
      /// <returns></returns>
      public MyResult<Guid> AddModuleToSlot(Guid rackId, int? slotIndex, ModuleInfo moduleInfo, bool forceInstall = false)
      {
         EntityRack rackInfo = this.GetEntityRackByRackId(rackId);
         if (moduleInfo.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.PowerModule)
         {
            MyResult<Guid> result = this.AddPowerModuleToSlot(rackInfo, slotIndex.Value, moduleInfo);
            if (result.Result)
            {
               this.SyncMasterRackAndRedundantRack();
            }

            return result;
         }

         var restrictionResult = this.CheckModuleIntallRestriction(rackInfo, moduleInfo);
         if (!restrictionResult.Result)
         {
            return new MyResult<Guid>
            {
               Result = false,
               ReturnValue = Guid.Empty,
               ErrorMessage = restrictionResult.ErrorMessage,
            };
         }

         MyResult<Guid> addModuleResult = rackInfo.AddModuleToSlot(moduleInfo, slotIndex);
         if (addModuleResult.Result)
         {
            this.SyncMasterRackAndRedundantRack();
         }

         return addModuleResult;
      }

      /// <summary>
      /// Overload that builds the module from a device id. With forReal false it only checks
      /// whether the module can be added. With forceInstall true the install restriction check is
      /// skipped.
      /// </summary>
      public MyResult<Guid> AddModuleToSlot(Guid rackId, int? slotIndex, int deviceId, bool forReal, bool forceInstall = false)
      {
         // A missing rack returns a failure result here instead of throwing, unlike the other
         // overload.
         EntityRack rackInfo = this.GetEntityRackByRackId(rackId);
         if (rackInfo == null)
         {
            return new MyResult<Guid>
            {
               Result = false,
               ReturnValue = Guid.Empty,
               ErrorMessage = "EntityRack not found",
            };
         }

         // 安装限制必须在产品完全装载到模组之前去检查
         string prodType = DiaReader.GetDdfInfos(deviceId, true).FirstOrDefault()?.Product.ProductInformation.ProdType;
         ModuleInfo moduleInfo = this.CreateModuleInfo(deviceId, false, false, this.IsMaster, prodType);
         if (DiaReader.GetDetailModuleTypeByDiaDeviceId(deviceId, false) == DetailModuleType.PowerModule)
         {
            if (!forReal)
            {
               // A dry run for a power module reports success at once, without checking the slot.
               return new MyResult<Guid> { Result = true, ReturnValue = Guid.Empty };
            }

            var result = this.AddPowerModuleToSlot(rackInfo, slotIndex.Value, deviceId);
            if (result.Result)
            {
               this.SyncMasterRackAndRedundantRack();
            }

            return result;
         }

         // CheckDeviceRangeAndCanAppendModule
         MyResult deviceRangeResult = this.DeviceRangeRule?.SetCreateModule(moduleInfo.Modulebase);
         if (deviceRangeResult != null)
         {
            if (!deviceRangeResult.Result)
            {
               return new MyResult<Guid> { Result = false, ReturnValue = Guid.Empty, ErrorMessage = deviceRangeResult.ErrorMessage };
            }
         }

         if (!forceInstall)
         {
            var restrictionResult = this.CheckModuleIntallRestriction(rackInfo, moduleInfo, prodType);
            if (!restrictionResult.Result)
            {
               return new MyResult<Guid> { Result = false, ReturnValue = Guid.Empty, ErrorMessage = restrictionResult.ErrorMessage };
            }
         }

         MyResult<Guid> result1 = rackInfo.AddModuleToSlot(moduleInfo, slotIndex, forReal);
         if (result1.Result)
         {
            this.SyncMasterRackAndRedundantRack();
         }

         return result1;
      }

      /// <summary>
      /// Returns null when no DeviceOperationRule is set.
      /// </summary>
      public override MyResult CompileHardwareConfiguration()
      {
         return this.DeviceOperationRule?.Compile();
      }

      /// <summary>
      /// 仅仅检查当前Device的安装需求
      /// </summary>
      /// <param name="dstRackId"></param>
      /// <param name="deviceId"></param>
      /// <returns></returns>
      public MyResult CanAddModuleToRackForShowAvailable(Guid dstRackId, int deviceId)
      {
         IEnumerable<IInstallRestrictions> restrictions;
         // File-read restrictions are kept in the base class's static cache per device id. A null
         // read is cached too, so that device keeps failing without rereading the file.
         if (NodeInfoBase._InstallRestrictionsCache.ContainsKey(deviceId))
         {
            restrictions = NodeInfoBase._InstallRestrictionsCache[deviceId];
         }
         else
         {
            restrictions = DiaReader.GetInstallRestrictionsFromFile(deviceId);
            NodeInfoBase._InstallRestrictionsCache.Add(deviceId, restrictions);
         }

         if (restrictions == null)
         {
            return MyResult.Failure(Message.MoveModuleFail);
         }

         var dstRackInfo = this.GetEntityRackByRackId(dstRackId);
         foreach (var restriction in restrictions)
         {
            var result = dstRackInfo.CanAppendModuleByInstallRestriction(restriction);
            if (!result.Result)
            {
               return MyResult.Failure(Message.MoveModuleFail);
            }
         }

         // The extra redundant-mode rule applies only when the destination rack is the main
         // module's rack. The first answer for a device id is cached and returned as is. Later
         // calls return failure only when the cached value is false.
         if (this.IsMainModuleRack(dstRackId))
         {
            bool? isRedundantModeEnable = this.IsRedundantModeEnabled();
            if (isRedundantModeEnable != null && isRedundantModeEnable.Value)
            {
               if (_InstallRestrictionForMasterRackInRedundantMode.ContainsKey(deviceId))
               {
                  if (!_InstallRestrictionForMasterRackInRedundantMode[deviceId])
                  {
                     return MyResult.Failure(Message.AddModuleToMainRackInRedundantModeError);
                  }
               }
               else
               {
                  string productCode = DiaReader.GetProductCodeByDiaDeviceId(deviceId);
                  var result = dstRackInfo.CanAppendModuleInEnableRedundantMode(productCode, true);
                  _InstallRestrictionForMasterRackInRedundantMode.Add(deviceId, result.Result);
                  return result;
               }
            }
         }

         return MyResult.OK();
      }

      /// <summary>
      /// 移动模组
      /// </summary>
      /// <param name="srcRackId"></param>
      /// <param name="srcModuleId"></param>
      /// <param name="dstRackId"></param>
      /// <param name="dstSlotIndex"></param>
      /// <param name="forReal"></param>
      /// <returns></returns>
      public MyResult MoveModule(Guid srcRackId, Guid srcModuleId, Guid dstRackId, int? dstSlotIndex, bool forReal)
      {
         // Either rack missing fails. The module id must exist on the source rack, because
         // moduleInfo is used without a null check.
         EntityRack srcRackInfo = this.GetEntityRackByRackId(srcRackId);
         EntityRack dstRackInfo = this.GetEntityRackByRackId(dstRackId);
         if (srcRackInfo == null || dstRackInfo == null)
         {
            return MyResult.Failure("rack does not exist");
         }

         ModuleInfo moduleInfo = srcRackInfo.GetModuleInfoById(srcModuleId);

         // 功能模组取消Cut
         if (moduleInfo.Modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.ISCUT)
         {
            moduleInfo.Modulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.ONLINE;
            ((moduleInfo.Modulebase.FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox.FunctionCardSlotList).ForEach(x => x.IsCut = false);
            this.CopyCutSource.Clear();
         }

         if (!dstRackInfo.IsAvailableSlot(moduleInfo, dstSlotIndex))            
         {
            return MyResult.Failure(Message.SlotIsNotAvailable);
         }

         // 电源模组和CPU模组不允许挪动
         DetailModuleType detailModuleType = moduleInfo.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType;
         if (detailModuleType == DetailModuleType.CPU || detailModuleType == DetailModuleType.PowerModule)
         {
            return MyResult.Failure(Message.MoveModuleFail);
         }

         // Restrictions are checked only across racks, since a module already on its rack is taken
         // to meet that rack's rules.
         if (srcRackInfo != dstRackInfo)
         {
            // 检查安装限制
            var restrictionResult = this.CheckModuleIntallRestriction(dstRackInfo, moduleInfo);
            if (!restrictionResult.Result)
            {
               return restrictionResult;
            }
         }

         //检查安装限制直接return,最后才真正开始Move,forReal才是做真正的操作
         if (!forReal)
         {
            return MyResult.OK();
         }

         // The original slot index is saved before removal so a failed add can put the module back
         // where it was.
         int srcSlotIndex = srcRackInfo.SlotInfoList.ToList().FindIndex(x => x.ModuleInfo == moduleInfo);
         if (!srcRackInfo.RemoveModuleByModuleId(srcModuleId))
         {
            return MyResult.Failure(Message.RemoveModuleFail);
         }

         this.SyncMasterRackAndRedundantRack();
         // If the add fails, the module is returned to its source slot and sync runs again, so
         // both racks end up as they were.
         if (!dstRackInfo.AddModuleToSlot(moduleInfo, dstSlotIndex).Result)
         {
            srcRackInfo.AddModuleToSlot(moduleInfo, srcSlotIndex);
            this.SyncMasterRackAndRedundantRack();
            return MyResult.Failure(Message.AddModuleToSlotFail);
         }

         this.SyncMasterRackAndRedundantRack();
         return MyResult.OK();
      }

      /// <summary>
      /// 交换模组
      /// </summary>
      public MyResult SwapModule(Guid aRackId, int? aSlotIndex, Guid aModuleId, Guid bRackId, int? bSlotIndex, Guid bModuleId, bool forReal)
      {
         if (aRackId == bRackId && aModuleId == bModuleId)
         {
            return MyResult.OK();
         }

         EntityRack aRack = this.GetEntityRackByRackId(aRackId);
         EntityRack bRack = this.GetEntityRackByRackId(bRackId);
         ModuleInfo aModule = aRack.GetModuleInfoById(aModuleId);
         ModuleInfo bModule = bRack.GetModuleInfoById(bModuleId);
         if (aModule == null || bModule == null)
         {
            return MyResult.Failure(string.Empty);
         }

         // 电源模组和CPU模组不允许挪动
         DetailModuleType type = aModule.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType;
         if (type == DetailModuleType.CPU || type == DetailModuleType.PowerModule)
         {
            return MyResult.Failure(Message.MoveModuleFail);
         }

         type = bModule.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType;
         if (type == DetailModuleType.CPU || type == DetailModuleType.PowerModule)
         {
            return MyResult.Failure(Message.MoveModuleFail);
         }

         // 检查安装限制
         if (aRack != bRack)
         {
            // Restrictions are checked crosswise: B against A's rack and A against B's rack. This
            // happens only when the racks differ.
            var restrictionResultB = this.CheckModuleIntallRestriction(aRack, bModule);
            if (!restrictionResultB.Result)
            {
               return restrictionResultB;
            }

            var restrictionResultA = this.CheckModuleIntallRestriction(bRack, aModule);
            if (!restrictionResultA.Result)
            {
               return restrictionResultA;
            }
         }

         if (!forReal)
         {
            return MyResult.OK();
         }

         // Both modules are removed before either is added, so a swap within one rack never finds
         // its target slot occupied.
         aRack.RemoveModuleByModuleId(aModuleId);
         bRack.RemoveModuleByModuleId(bModuleId);

         // NOTE - 为该模组增加模组
         this.SyncMasterRackAndRedundantRack();
         bool bAdded = aRack.AddModuleToSlot(bModule, aSlotIndex).Result;
         bool aAdded = bRack.AddModuleToSlot(aModule, bSlotIndex).Result;
         // On partial failure, any module already placed is taken back out. Both modules are then
         // re-added to their original slots and synced.
         if (!bAdded || !aAdded)
         {
            if (bAdded)
            {
               aRack.RemoveModuleByModuleId(bModule.Id);
            }

            if (aAdded)
            {
               bRack.RemoveModuleByModuleId(aModule.Id);
            }

            aRack.AddModuleToSlot(aModule, aSlotIndex);
            bRack.AddModuleToSlot(bModule, bSlotIndex);
            this.SyncMasterRackAndRedundantRack();
            return MyResult.Failure(Message.AddModuleToSlotFail);
         }

         this.SyncMasterRackAndRedundantRack();
         return MyResult.OK();
      }

      /// <summary>
      /// Returns null when there is no index, no such rack, or an empty slot.
      /// </summary>
      public ModuleBase GetModuleBaseBySlotIndex(Guid rackId, int? slotIndex)
      {
         if (!slotIndex.HasValue)
         {
            return null;
         }

         EntityRack rackInfo = this.GetEntityRackByRackId(rackId);
         if (rackInfo == null)
         {
            return null;
         }

         // 指定的slotIndex位置上是否有已安装的模组
         return rackInfo.GetModuleInfoBySlotIndex(slotIndex.Value)?.Modulebase;
      }

      /// <summary>
      /// Dry-run paste. It lifts the clipboard module out of its source, tries a non-real add at
      /// the destination, and rolls everything back on every path. The returned BuildingBlock
      /// carries the id produced by the trial add.
      /// </summary>
      public MyResult<BuildingBlock> CanPasteCutModule(Guid dstRackId, int dstSlotIndex)
      {
         bool forReal = false;
         if (this.CopyCutSource.ModuleInfo == null)
         {
            return MyResult<BuildingBlock>.Failure("CopyCutSource is empty");
         }

         Guid clonedId = Guid.Empty;

         // 原末端信息，如果剪切所需的数据
         ModuleInfo srcModule = this.CopyCutSource.ModuleInfo;
         int oldSyncId = srcModule.SyncId.Value;
         Guid oldModuleId = srcModule.Id;

         // 暂时挂起提示，因为函数内会做大量的添加移除及还原，需要挂起
         GlobalMyEventHandlerNotify.SuspendNotify();
         EntityRack rackInfoSrc = this.GetEntityRackByRackId(this.CopyCutSource.Element.RackId);

         #region 恢复修改的状态

         // Puts the source module back in its original slot and restores its saved Id and SyncId.
         // It then calls CopyModule with the cut flag and the trial id, and recomputes the device
         // range. It runs on success too, so the node ends unchanged.
         void Rollback()
         {
            // 1. 将剪切的移动回去
            rackInfoSrc.AddModuleToSlot(srcModule, this.CopyCutSource.Element.SlotIndex);

            // 2. 将新加的恢复为初始状态
            srcModule.Id = oldModuleId;
            srcModule.SyncId.Value = oldSyncId;
            this.CopyModule(this.CopyCutSource.IsCut, dstRackId, clonedId);

            // 3. 清除原来的DeviceRange
            this.UpdateDeviceRange();
         }

         #endregion

         #region CopyAndCut的逻辑分开

         EntityRack rackInfoDst = this.GetEntityRackByRackId(dstRackId);

         if (rackInfoDst == null)
         {
            Rollback();
            GlobalMyEventHandlerNotify.ResumeNotify();
            return MyResult<BuildingBlock>.Failure(string.Empty);
         }

         if (rackInfoDst.GetModuleInfoBySlotIndex(dstSlotIndex) != null)
         {
            Rollback();
            GlobalMyEventHandlerNotify.ResumeNotify();
            return MyResult<BuildingBlock>.Failure(string.Empty);
         }

         var restrictionResult = this.CheckModuleIntallRestriction(rackInfoDst, srcModule);
         if (!restrictionResult.Result)
         {
            Rollback();
            GlobalMyEventHandlerNotify.ResumeNotify();
            return MyResult<BuildingBlock>.Failure(restrictionResult.ErrorMessage);
         }

         // The source module is removed before the trial add so it does not clash with itself, and
         // the device range is recomputed without it.
         if (!rackInfoSrc.RemoveModuleByModuleId(this.CopyCutSource.Element.ModuleId))
         {
            Rollback();
            GlobalMyEventHandlerNotify.ResumeNotify();
            return MyResult<BuildingBlock>.Failure("can not remove");
         }

         // 重新计算DeviceRange
         this.UpdateDeviceRange();

         // 尝试添加剪贴板的模组
         MyResult<Guid> addModuleResult = rackInfoDst.AddModuleToSlot(srcModule, dstSlotIndex, forReal);
         if (!addModuleResult.Result)
         {
            Rollback();
            GlobalMyEventHandlerNotify.ResumeNotify();
            return MyResult<BuildingBlock>.Failure(string.Empty);
         }

         clonedId = addModuleResult.ReturnValue;
         Rollback();

         #endregion

         GlobalMyEventHandlerNotify.ResumeNotify();
         return MyResult<BuildingBlock>.OK(new BuildingBlock()
         {
            NodeId = this.Id,
            RackId = dstRackId,
            ModuleId = clonedId,
         });
      }
      #endregion
   }
}
