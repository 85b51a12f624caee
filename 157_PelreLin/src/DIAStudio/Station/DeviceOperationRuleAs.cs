/*
 * Validates edits to the racks of an AS station's nodes (append, insert, paste, move,
 * cut-and-paste, RTU count) and compiles the station's whole module layout into a list of error
 * messages. Each check casts the sender to NodeInfo_AS and applies a fixed sequence of rules.
 * First the target VirtualRack's capacity and install-restriction rules, then station-wide
 * module-count limits, then register-range overlap through the node's DeviceRangeRule, sometimes
 * with a confirmation dialog. The constructor subscribes to the station's Networks collection, and
 * each added network's Connections collection is then watched. When AS RTU slaves are connected,
 * they get their own device range rule and this object as their operation rule, and the station is
 * recompiled. Compile shares running module counters by ref across the master node and every AS
 * RTU slave, so the limits apply to the station as a whole.
 */
using PelreLin.DranoVel.Station;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;
using SolsaVel.DeviceRule.OperationInterface;
using SolsaVel.Network.Structure;
using SolsaVel.Define.Enum;
using SolsaVel.Common.Utility;
using SolsaVel.Define;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Language;
using SolsaVel.Define.Module;
using System.Windows.Forms;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.CustomUI;
using SolsaVel.Network.EtherNetIP;
using SolsaVel.Network.DeviceBase;
using SolsaVel.DeviceRule.DeviceRangeInterface;
using PelreLin.DIAStudio.Network.EtherCAT;
using SolsaVel.Network.EtherNetIP.Node;
using MoreLinq;
using Language = SolsaVel.Language;

namespace PelreLin.DIAStudio.Station
{
    using Network = SolsaVel.Network.EtherNetIP.Network;

    internal class DeviceOperationRuleAs : IDeviceOperationBehavior
    {
        /// <summary>
        /// Limit on AS RTU racks. CheckSetRtu compares a single-rack node's requested count with
        /// it, and Compile uses it for the number of AS RTU slaves and formats it into the warning
        /// text.
        /// </summary>
        private readonly int MAX_RTU_RACK_COUNT = 15;
        /// <summary>
        /// Station-wide cap on AIO modules. Compile flags the 17th counted AIO module, while
        /// CheckAllModuleCount refuses to add one once 16 already exist.
        /// </summary>
        private readonly int MAX_AIO_MODULE_COUNT = 16;
        /// <summary>
        /// Station-wide cap on PIO modules, enforced the same way as the AIO cap.
        /// </summary>
        private readonly int MAX_PIO_MODULE_COUNT = 8;
        /// <summary>
        /// Station-wide cap on NIO modules. Main modules and group masters are not counted toward
        /// it.
        /// </summary>
        private readonly int MAX_NIO_MODULE_COUNT = 4;
        /// <summary>
        /// Station whose networks, master node and full module list every check and compile reads.
        /// </summary>
        private Station_AS _station;
        public DeviceOperationRuleAs(Station_AS station)
        {
            // The station must be assigned before SubscribeEvent, because the handler is attached
            // to _station.Networks.
            _station = station;
            SubscribeEvent();
        }
        #region public method
        /// <summary>
        /// 檢查是否禁止"移動裝置"到其他機架
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public MyResult CheckMoveModuleCrossRackEvent(object sender, CheckMoveModuleCrossRackEventArgs args)
        {
            // Precondition: sender is the NodeInfo_AS that owns the destination rack. The as-cast
            // yields null for any other type.
            NodeInfo_AS nodeInfoAs = sender as NodeInfo_AS;

            // 若裝置沒有安裝限制，就不檢查
            if (args.ModuleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.InstallRestrictions == null)
            {
                // A module with no install restrictions skips the rack-capacity check as well, so
                // only restricted modules are checked on a cross-rack move.
                return new MyResult { Result = true };
            }

            // Checks capacity and install side together for the destination rack in the requested
            // direction. A failure is returned unchanged, so its message reaches the caller.
            MyResult myResult = nodeInfoAs.GetRackInfoByRackId(args.DstRackId).CanAppendModuleByRackLimitAndInstallRestriction(args.AppendDirection, args.ModuleBase);
            if (!myResult.Result)
            {
                return myResult;
            }

            return new MyResult { Result = true };
        }
        public MyResult CheckAppendModuleForPreAddModule(object sender, Guid rackId, AppendDirection direction)
        {
            NodeInfo_AS node = sender as NodeInfo_AS;
            // Only rack capacity in the given direction is checked here. Install restrictions,
            // station-wide counts and register ranges are not checked.
            return node.GetRackInfoByRackId(rackId).CanAppendModuleByRackLimit(direction);
        }
        public MyResult CheckAppendModule(object sender, Guid rackId, int deviceId, AppendDirection direction)
        {
            NodeInfo_AS nodeInfo = sender as NodeInfo_AS;
            // Identifies the module by deviceId rather than by a ModuleBase. No station-wide count
            // or register-range check follows.
            MyResult checkResult = nodeInfo.GetRackInfoByRackId(rackId).CanAppendModuleByRackLimitAndInstallRestriction(direction, deviceId);
            if (!checkResult.Result)
            {
                return checkResult;
            }
            return new MyResult { Result = true };
        }
        public MyResult CheckAppendModuleEvent(object sender, CheckAppendModuleEventArgs args)
        {
            NodeInfo_AS nodeInfo = sender as NodeInfo_AS;

            // Read but not used by the steps below.
            SolsaVel.Common.Interface.DescriptionFile.IInstallRestrictions insRestriction = args.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.InstallRestrictions;

            // The module type comes from the DDF product function name. Insert and paste use
            // ProductInfo.DetailModuleType instead.
            DetailModuleType moduleType = args.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdFuncName;

            // 加入 Module 前, 檢查
            VirtualRack rackInfo = nodeInfo.GetRackInfoByRackId(args.DstRackId);
            // A missing destination rack fails with no error message.
            if (rackInfo == null)
            {
                return new MyResult { Result = false };
            }
            // Rack-level check first, so a capacity or install-side failure is reported before any
            // station-wide count.
            MyResult checkResult = rackInfo.CanAppendModuleByRackLimitAndInstallRestriction(args.AppendDirection, args.ModuleInfo.Modulebase);
            if (!checkResult.Result)
            {
                return checkResult;
            }

            // Station-wide limits are checked against the module list as it is before the
            // addition.
            MyResult checkRet = CheckAllModuleCount(moduleType);
            if (!checkRet.Result)
            {
                return checkRet;
            }

            // The IsIgnoreEipRtuRegisterOverlapping delegate is passed along. It shows an
            // OK/Cancel warning for a given message and returns true only on OK.
            MyResult<string> ipOveralappingCheckResult = nodeInfo.DeviceRangeRule.CheckIfCreateModule(
                args.DstRackId, 
                args.ModuleInfo.Modulebase, 
                this.IsIgnoreEipRtuRegisterOverlapping // 同 #2011 為 EIP RTU 做特別處理
                );

            // 若在暫存器位址的范圍檢查發生錯誤時，不允許設定

            if (ipOveralappingCheckResult is not null && !ipOveralappingCheckResult.Result)
                return MyResult.Failure(ipOveralappingCheckResult.ErrorMessage);

            // A non-blank ReturnValue is a message that needs confirmation. A blank one means
            // nothing further to ask.
            var msg = ipOveralappingCheckResult.ReturnValue; // 取得回傳訊息

            // Any answer other than Yes cancels the append with Result false and no error message,
            // so the caller has nothing to display.
            if (!string.IsNullOrWhiteSpace(msg) &&
                MyRestrictMessageBox.ShowDialog(msg, Language.Common.Confirm,
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button1) != DialogResult.Yes)
            {
                return new MyResult
                {
                    Result = false
                };
            }

            // Reached when every check passed and either no message was returned or the user
            // answered Yes.
            return MyResult.OK();
        }
        /// <summary>
        /// Insert counterpart of CheckAppendModuleEvent: the source module is placed next to
        /// DstModule in args.Direction. The rack check, station counts, register check and
        /// confirmation run in the same order.
        /// </summary>
        public MyResult CheckInsertModule(object sender, CheckInsertModuleEventArgs args)
        {
            NodeInfo_AS nodeInfo = sender as NodeInfo_AS;

            // Unlike the append path, the rack is not tested for null before use.
            MyResult checkResult = nodeInfo.GetRackInfoByRackId(args.DstRackId).CanInsertModuleByRackLimitAndInstallRestriction(args.SrcModule, args.DstModule, args.Direction);
            if (!checkResult.Result)
            {
                return checkResult;
            }

            // Counts are checked by the source module's DetailModuleType, against the list that
            // does not yet contain the insertion.
            MyResult checkRet = CheckAllModuleCount(args.SrcModule.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType);
            if (!checkRet.Result)
            {
                return checkRet;
            }

            MyResult<string> ipOveralappingCheckResult = nodeInfo.DeviceRangeRule.CheckIfCreateModule(
                args.DstRackId,
                args.SrcModule.Modulebase,
                this.IsIgnoreEipRtuRegisterOverlapping // 同 #2011 為 EIP RTU 做特別處理
                );

            // 若在暫存器位址的范圍檢查發生錯誤時，不允許設定

            if (ipOveralappingCheckResult is not null && !ipOveralappingCheckResult.Result)
                return MyResult.Failure(ipOveralappingCheckResult.ErrorMessage);

            // Same confirmation step as on append: a blank message passes, and any answer but Yes
            // rejects silently.
            var msg = ipOveralappingCheckResult.ReturnValue; // 取得回傳訊息

            if (!string.IsNullOrWhiteSpace(msg) &&
                MyRestrictMessageBox.ShowDialog(msg, Language.Common.Confirm,
                    MessageBoxButtons.YesNo, 
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button1) != DialogResult.Yes)
            {
                return new MyResult
                {
                    Result = false
                };
            }

            return new MyResult { Result = true };
        }
        /// <summary>
        /// Paste variant of CheckInsertModule. It differs only in the register step, which gets a
        /// null delegate and ignores the ReturnValue message, so no dialog is shown.
        /// </summary>
        public MyResult CheckPasteModule(object sender, CheckInsertModuleEventArgs args)
        {
            NodeInfo_AS nodeInfo = sender as NodeInfo_AS;

            MyResult checkResult = nodeInfo.GetRackInfoByRackId(args.DstRackId).CanInsertModuleByRackLimitAndInstallRestriction(args.SrcModule, args.DstModule, args.Direction);
            if (!checkResult.Result)
                return checkResult;

            // Station-wide limits apply to the pasted module's type exactly as for an insert.
            var checkRet = CheckAllModuleCount(args.SrcModule.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType);
            if (!checkRet.Result)
            {
                return checkRet;
            }

            // 貼上 Module 前, 檢查是否存在 Ip Address 重複
            var ipOveralappingCheckResult = nodeInfo.DeviceRangeRule.CheckIfCreateModule(
                args.DstRackId,
                args.SrcModule.Modulebase,
                null
                );

            // 若在暫存器位址的范圍檢查發生錯誤時，不允許設定
            if (ipOveralappingCheckResult is not null && !ipOveralappingCheckResult.Result)
                return MyResult.Failure(ipOveralappingCheckResult.ErrorMessage);

            // Success means the rack, the counts and the register range all allowed the paste.
            return new MyResult() { Result = true };
        }
        /// <summary>
        /// Wraps CheckSetRtu(sender, count) and, on failure, builds a localized message. The
        /// message says the device range is exceeded and tells the user to keep D registers below
        /// START_DEVICERANGE_RTU_TYPE_D - 1.
        /// </summary>
        public bool CheckSetRtu(object sender, uint count, out string errorMessage)
        {
            var nodeInfo = sender as NodeInfo_AS;
            // Cleared first so the out parameter is always assigned, including on success.
            errorMessage = string.Empty;
            if (!CheckSetRtu(nodeInfo, count))
            {
                // The main module's hardware configuration must implement IDeviceRangeRule;
                // otherwise InvalidOperationException is thrown.
                var drRuleDev = nodeInfo.GetMainModuleBase().FieldBus.HardwareConfiguration as IDeviceRangeRule;
                if (drRuleDev == null)
                    throw new InvalidOperationException();
                // The message always names the D register type, since only the D range is tested
                // by the overload.
                var type = "D";
                errorMessage = Language.Message.ExceedsTheDeviceRange + Environment.NewLine +
                               Language.Message.PleaseModifyTheDeviceAddress + Environment.NewLine +
                               $"{string.Format(Language.Message.TypeRegister, type)} < {drRuleDev.START_DEVICERANGE_RTU_TYPE_D - 1}";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Decides whether count RTU racks fit the D register range of the node's PLC. The result
        /// is true with no racks, and with one rack it is true when count is at most
        /// MAX_RTU_RACK_COUNT.
        /// </summary>
        public bool CheckSetRtu(object sender, uint count)
        {
            var nodeInfo = sender as NodeInfo_AS;
            var racks = nodeInfo.RackInfoList;
            // 不存在 Racks, 則不需要檢查
            if (!racks.Any())
                return true;

            // With a single rack the register range is not consulted. For example, count 15 passes
            // and count 16 fails.
            if (racks.Count == 1)
            {
                if (count > MAX_RTU_RACK_COUNT)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            // With several racks, a count below the last rack's index is accepted outright. For
            // example, 4 racks give lastIndex 3, so count 2 returns true.
            var lastIndex = racks.Count - 1;
            if (lastIndex > count)
            {
                return true;
            }
            // Otherwise the end of the range is projected from the last rack: its group master's
            // input start plus one D block per module in that rack.
            var lastRack = racks.LastOrDefault();
            var moduleBaseList = lastRack.GetModuleBaseList();
            var lastMasterModulebase = lastRack.GetGroupMasterModuleInfo().Modulebase;
            
            var dvDrr = nodeInfo.GetMainModuleBase().FieldBus.HardwareConfiguration as IDeviceRangeRule;
            // Same requirement as the message overload: the main module must implement
            // IDeviceRangeRule.
            if (dvDrr == null)
                throw new InvalidOperationException();

            // 檢查總使用點數是否超過PLC限制
            var masterEndOfUsedPoint = lastMasterModulebase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.StartValue;
            // Worked example: start 100, 3 modules in the last rack and a D size of 2 give 100 +
            // 3*2 - 1 = 105, the last used point.
            var lastModuleEndOfUsedPoint = masterEndOfUsedPoint
                      + (moduleBaseList.Count) * dvDrr.DEVICERANGE_D_SIZE
                      - 1; // device size significant figure == 1, relative allocation(lastModuleEndOfUsedPoint + 1)
            // Each requested rack beyond lastIndex adds one more D block. Continuing the example
            // with 3 racks (lastIndex 2) and count 5 gives 105 + (5-2)*2 = 111.
            var selectRackEfficientEndOfUsedPoint = lastModuleEndOfUsedPoint + (count - lastIndex) * dvDrr.DEVICERANGE_D_SIZE;// already contain efficient point, relative allocation is not needs

            // Reaching END_DEVICERANGE_RTU_TYPE_D or beyond rejects the count. In the example, an
            // end of 111 fails and an end of 112 would pass.
            if (selectRackEfficientEndOfUsedPoint >= dvDrr.END_DEVICERANGE_RTU_TYPE_D)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates dragging the module srcModuleId next to dstModuleId in direction. The steps
        /// run in order: both racks must exist, the modules must differ, the cut state is cleared,
        /// no-op drops are rejected, moving out is checked, and then moving in is checked.
        /// </summary>
        public MyResult CheckMoveModule(object sender, Guid srcRackId, Guid srcModuleId, Guid dstRackId, Guid dstModuleId, AppendDirection direction)
        {
            NodeInfo_AS nodeInfo = sender as NodeInfo_AS;

            VirtualRack srcRackInfo = nodeInfo.GetRackInfoByRackId(srcRackId);
            VirtualRack dstRackInfo = nodeInfo.GetRackInfoByRackId(dstRackId);

            // Either rack missing fails with an empty message.
            if (srcRackInfo == null || dstRackInfo == null)
            {
                return MyResult.Failure(string.Empty);
            }

            ModuleInfo srcModuleInfo = srcRackInfo.GetModuleInfoById(srcModuleId);
            ModuleInfo dstModuleInfo = dstRackInfo.GetModuleInfoById(dstModuleId);
            // Dropping a module onto itself fails with an empty message.
            if (srcModuleInfo == dstModuleInfo)
            {
                return MyResult.Failure(string.Empty);
            }

            // A module marked ISCUT is returned to ONLINE, its function-card slots lose IsCut and
            // CopyCutSource is cleared. This happens before the remaining checks, so it also
            // happens when the move is later rejected.
            if (srcModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.ISCUT)
            {
                srcModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.ONLINE;
                (srcModuleInfo.Modulebase.FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox.FunctionCardSlotList
                    .ForEach(x => x.IsCut = false);
                nodeInfo.CopyCutSource.Clear();
            }

            // Only Left and Right are accepted. Dropping on the side where the source already sits
            // would change nothing and is rejected.
            switch (direction)
            {
                case AppendDirection.Left:
                    if (dstModuleInfo.Left == srcModuleInfo)
                    {
                        return MyResult.Failure(string.Empty);
                    }
                    break;
                case AppendDirection.Right:
                    if (dstModuleInfo.Right == srcModuleInfo)
                    {
                        return MyResult.Failure(string.Empty);
                    }
                    break;
                default:
                    return MyResult.Failure(string.Empty);
            }

            /* 搬離檢查 */
            MyResult myResult = nodeInfo.DeviceRangeRule.CheckIfMoveModule(srcRackId, dstRackId, srcModuleInfo.Modulebase);
            // Checks whether the register range allows the module to leave the source rack for the
            // destination rack. Its message is prefixed with MoveModuleFail.
            if (!myResult.Result)
            {
                return MyResult.Failure(Language.Message.MoveModuleFail + ": " + myResult.ErrorMessage);
            }

            /* 搬入檢查 */
            var dstDir = direction;
            // 將機架最右側模組拖曳至該機架尾端補空處，方向設為InFront
            // 將機架最左側模組拖曳至該機架首端補空處，方向設為Behind
            if (!dstModuleInfo.Modulebase.IsMainModule && !dstModuleInfo.Modulebase.IsGroupMaster)
            {
                // When the drop target is an ordinary module (neither main module nor group
                // master), the direction follows that module's install position: Right stays Right
                // and any other position becomes Left.
                if (dstModuleInfo.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.InstallRestrictions.Position == ModulePosition.Right)
                {
                    dstDir = AppendDirection.Right;
                }
                else
                {
                    dstDir = AppendDirection.Left;
                }
            }

            // Within one rack the module count does not change, so only the install restriction is
            // checked.
            if (srcRackId == dstRackId)
            {
                myResult = dstRackInfo.CanAppendModuleByInstallRestriction(dstDir, srcModuleInfo.Modulebase);
                if (!myResult.Result)
                {
                    return MyResult.Failure(Language.Message.MoveModuleFail);
                }
            }
            else
            {
                // Both branches perform the same capacity and install-side check. The branch only
                // separates pasting back into the cut source rack from pasting into another rack.
                if (srcRackId == nodeInfo.CopyCutSource.Element.RackId)
                {
                    // 將裝置又貼回剪下來源機架
                    myResult = dstRackInfo.CanAppendModuleByRackLimitAndInstallRestriction(dstDir, srcModuleInfo.Modulebase);
                }
                else
                {
                    // 貼到不同機架，進行機架容量 & 安裝方向檢查
                    myResult = dstRackInfo.CanAppendModuleByRackLimitAndInstallRestriction(dstDir, srcModuleInfo.Modulebase);
                }
                // Either cross-rack failure is reported with the generic MoveModuleFail text only.
                if (!myResult.Result)
                {
                    return MyResult.Failure(Language.Message.MoveModuleFail);
                }
            }

            return MyResult.OK();
        }

        /// <summary>
        /// Trial-pastes the cut module into the destination and returns the new module's id. The
        /// module is removed from its source rack, checked and inserted at the destination, and
        /// then Rollback always runs, even after a successful insert.
        /// </summary>
        public MyResult<BuildingBlock> CheckPasteCutModule(object sender, Guid dstRackId, Guid dstModuleId, AppendDirection direction)
        {
            NodeInfo_AS nodeInfo = sender as NodeInfo_AS;
            #region paste 1
            // Always false for the insert into the destination. Rollback passes true for the
            // reinsert into the source rack.
            var pasteModInForDstRackId = false;
            if (nodeInfo.CopyCutSource.ModuleInfo == null)
            {
                // Returns before notifications are suspended, so no ResumeNotify is needed on this
                // path.
                return MyResult<BuildingBlock>.Failure("CopyCutSource is empty");
            }

            // newId keeps this initial value unless the destination insert succeeds. That is also
            // the ModuleId returned when dstModuleId is default.
            var newId = new Guid();
            var srcModule = nodeInfo.CopyCutSource.ModuleInfo;

            // The original SyncId and Id are saved so Rollback can restore them after the trial
            // insert.
            var oldSyncId = srcModule.SyncId.Value;
            var oldModuleId = srcModule.Id;
            // From here every return path calls Rollback and then ResumeNotify, so notifications
            // are never left suspended.
            GlobalMyEventHandlerNotify.SuspendNotify();
            // 先試著找到前一個裝置, 用來 Rollback
            var prvModult = nodeInfo.CopyCutSource.ModuleInfo.Left;
            if (prvModult == null)
            {
                prvModult = nodeInfo.CopyCutSource.ModuleInfo.Right;
            }
            var rackInfoSrc = nodeInfo.GetRackInfoByRackId(nodeInfo.CopyCutSource.Element.RackId);
            // Reinserts the module beside the anchor, trying Right and then Left, and restores its
            // Id and SyncId. It then calls CopyModule with the cut flag, the destination rack and
            // newId, and recomputes device ranges.
            void Rollback()
            {
                if (!(rackInfoSrc.InsertModule(srcModule, prvModult, AppendDirection.Right, true)).Result)
                {
                    rackInfoSrc.InsertModule(srcModule, prvModult, AppendDirection.Left, true);
                }
                srcModule.Id = oldModuleId;
                srcModule.SyncId.Value = oldSyncId;
                // #2282 不重新Compile，但模組地址會受到貼上狀態影響
                nodeInfo.CopyModule(nodeInfo.CopyCutSource.IsCut, dstRackId, newId, null);
                nodeInfo.UpdateDeviceRange();
            }

            // A failed removal from the source rack rolls back at once.
            if (!rackInfoSrc.RemoveModuleByModuleId(nodeInfo.CopyCutSource.Element.ModuleId))
            {
                Rollback();
                GlobalMyEventHandlerNotify.ResumeNotify();
                return MyResult<BuildingBlock>.Failure("can not remove");
            }
            // Device ranges are recomputed after the removal, so the checks below see the range
            // the cut module freed.
            nodeInfo.UpdateDeviceRange();
            var rackInfoDst = nodeInfo.GetRackInfoByRackId(dstRackId);
            // With a default dstModuleId no insertion is tried, and the method still reports
            // success after Rollback.
            if (dstModuleId != default(Guid))
            {
                var dstModule = rackInfoDst.GetModuleInfoById(dstModuleId);
                // An id not found in the destination rack falls back to that rack's last module in
                // direction.
                if (dstModule == null)
                {
                    dstModule = rackInfoDst.GetLastModule(direction);
                }

                // Reuses the full insert check, including its confirmation dialogs, with the cut
                // module as the source.
                MyResult checkResult = CheckInsertModule(nodeInfo,
                    new CheckInsertModuleEventArgs
                    {
                        DstRackId = dstRackId,
                        SrcModule = srcModule,
                        DstModule = dstModule,
                        Direction = direction
                    });
                if (!checkResult.Result)
                {
                    Rollback();
                    GlobalMyEventHandlerNotify.ResumeNotify();
                    return MyResult<BuildingBlock>.Failure(checkResult.ErrorMessage);
                }

                // The insert result's ReturnValue carries the id assigned to the pasted module.
                var insertResult = rackInfoDst.InsertModule(srcModule, dstModule, direction, pasteModInForDstRackId);

                if (!insertResult.Result)
                {
                    Rollback();
                    GlobalMyEventHandlerNotify.ResumeNotify();
                    return MyResult<BuildingBlock>.Failure(insertResult.ErrorMessage);
                }
                newId = insertResult.ReturnValue;
            }
            // Runs on the success path too, so the source rack regains the module after the trial.
            Rollback();
            GlobalMyEventHandlerNotify.ResumeNotify();
            #endregion
            return MyResult<BuildingBlock>.OK(new BuildingBlock { NodeId = nodeInfo.Id, RackId = dstRackId, ModuleId = newId });

        }

        /// <summary>
        /// Full compile with no separately supplied AS RTU nodes.
        /// </summary>
        public MyResult Compile()
        {
            return Compile(new List<NodeInfo_AS>());
        }
        #endregion private method
        /// <summary>
        /// nodeInfo_ASList holds AS RTU nodes that are compiled after the networked ones and are
        /// skipped inside the network loops. The four counters are shared by ref through every
        /// node, so the module limits apply station-wide.
        /// </summary>
        private MyResult Compile(List<NodeInfo_AS> nodeInfo_ASList)
        {
            // 總數量
            int sumOfModules = 0;
            // 網路模組數量
            int sumOfNIO = 0;

            int sumOfAIO = 0;
            int sumOfPIO = 0;
            List<string> errorMsg;
            // The master node is compiled first, so its modules consume the shared limits before
            // any RTU slave does.
            errorMsg = Compile(_station.MasterNode as NodeInfo_AS, ref sumOfModules, ref sumOfNIO, ref sumOfAIO, ref sumOfPIO);
            // Built once so CompileAsRtu can add it only once, however many slaves exceed the
            // limit.
            string rtuReachesLimitWarning = string.Format(Language.Message.Eip_AsEipRtuGoesBeyondLimit, MAX_RTU_RACK_COUNT);
            uint sumOfAsRtu = 0;
            // A master with more than one rack makes every AS RTU slave a coexistence error in
            // CompileAsRtu.
            bool isUsedAsHwRtu = _station.MasterNode.GetRackInfoList().Count() > 1;
            foreach (var network in _station.Networks.OfType<Network>())
            {
                foreach (var asRtuNode in network.GetConnectedToMasterNodeAsRtuSlaves().Select(x => x.NodeInfoShell))
                {
                    // Nodes from the argument list are skipped here and compiled afterwards, so
                    // none is counted twice.
                    if (!nodeInfo_ASList.Any(x => x == asRtuNode as NodeInfo_AS))
                    {
                        CompileAsRtu(asRtuNode, ref sumOfAsRtu, isUsedAsHwRtu, rtuReachesLimitWarning, ref errorMsg, ref sumOfModules, ref sumOfNIO, ref sumOfAIO, ref sumOfPIO);
                    }
                }
            }
            foreach (var item in nodeInfo_ASList)
            {
                // Listed nodes are compiled last, continuing the same counters and RTU count.
                CompileAsRtu(item, ref sumOfAsRtu, isUsedAsHwRtu, rtuReachesLimitWarning, ref errorMsg, ref sumOfModules, ref sumOfNIO, ref sumOfAIO, ref sumOfPIO);
            }

            // The master's device range is updated and compiled after all module compiles, and its
            // messages are appended.
            _station.MasterNode.DeviceRangeRule.Update();
            List<string> temp = _station.MasterNode.DeviceRangeRule.Compile();
            if (temp.Any())
            {
                errorMsg.AddRange(temp);
            }
            #region Update and compile deviceRangeRule for AS-RTU slave
            foreach (var network in _station.Networks.OfType<Network>())
            {
                foreach (var asRtuNode in network.GetConnectedToMasterNodeAsRtuSlaves().Select(x => x.NodeInfoShell))
                {
                    // If current as-rtu is assigned to be the argument (NodeInfo_AS nodeInfo_AS), just ignore it.
                    if (nodeInfo_ASList.Any(x => x == asRtuNode as NodeInfo_AS))
                    {
                        continue;
                    }
                    // Only slaves whose main module passed the module compile get a device range
                    // compile. Slaves flagged by CompileAsRtu for coexistence or the RTU limit are
                    // therefore skipped.
                    if ((asRtuNode as NodeInfo_AS).GetMainModuleBase().FieldBus.HardwareConfiguration.Compile.Result)
                    {
                        (asRtuNode as NodeInfo_AS).DeviceRangeRule.Update();
                        temp = (asRtuNode as NodeInfo_AS).DeviceRangeRule.Compile();
                        if (temp.Any())
                        {
                            errorMsg.AddRange(temp);
                        }
                    }
                }
            }

            // Listed nodes always get a device range Update, but are compiled only when their main
            // module passed.
            foreach (var item in nodeInfo_ASList)
            {
                item.DeviceRangeRule.Update();
                if (item.GetMainModuleBase().FieldBus.HardwareConfiguration.Compile.Result)
                {
                    temp = item.DeviceRangeRule.Compile();
                    if (temp.Any())
                    {
                        errorMsg.AddRange(temp);
                    }
                }
            }

            #endregion

            #region Compile for Ethernet/IP network

            // Every master module with an EtherNet/IP data exchange behavior has each table's
            // local start address compiled for its device type.
            foreach (var network in _station.Networks.OfType<Network>())
            {
                foreach (var moduleBase in network.MasterNode.AllModuleBaseList)
                {
                    if (moduleBase != null && moduleBase.FieldBus.EtherNetIp != null && moduleBase.FieldBus.EtherNetIp.DataExchangeBehavior != null)
                    {
                        foreach (var eipDxTable in moduleBase.FieldBus.EtherNetIp.DataExchangeBehavior.DataExchangeTableList)
                        {
                            var msg = eipDxTable.CompileLocalStartAddress(moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DeviceType);
                            if (msg.Any())
                            {
                                errorMsg.AddRange(msg);
                            }
                        }
                    }
                }
            }
            #endregion

            #region 下列情況, 單一 Station 檢查不能有重複 IP Address( #709 檢查規格 )

            // ● EIP 通訊模組 - EIP Port#1 - IP
            // ● EIP 通訊模組 - EIP Port#2 - IP
            // ● as-rtu slave - static ip

            foreach (var network in _station.Networks.OfType<Network>())
            {
                // The duplicate-IP check covers EtherNet/IP networks only.
                if (network.Protocol == ProtocolType.EtherNetIp)
                {
                    //[工作][#5125][20200915][RD-2] 在AS系統，修正 Master IP 比較和錯誤訊息提示
                    var etherNetIpSetting = new HashSet<string>();
                    // The master IP is taken from the first port of the master's main module.
                    var masterIp = (network.MasterNode.NodeInfoBase as NodeInfo_AS)
                                                     .GetMainModuleBase()
                                                     .FieldBus
                                                     .EtherNetIp
                                                     .PortList
                                                     .FirstOrDefault()
                                                     .IpAddress
                                                     .ToIpAddressString();
                    etherNetIpSetting.Add(masterIp);

                    // First pass: the IPs of slaves other than AS RTU, on the port of each
                    // connection, are added. A duplicate among these is dropped without an error.
                    foreach (var connectionInfo in network.GetConnectedToMasterSlaveNodes())
                    {
                        var slaveNode = network.Nodes
                                               .OfType<NodeInfo_EIP_Slave>()
                                               .FirstOrDefault(x => x.Id == connectionInfo.BuildingBlock.NodeId);
                        if (!(slaveNode is NodeInfo_EIP_AsRtu))
                        {
                            var ipAddressOfport = slaveNode.GetCommunicationIpAddress(connectionInfo.BuildingBlock.PortId.Value);
                            if (!etherNetIpSetting.Contains(ipAddressOfport))
                            {
                                etherNetIpSetting.Add(ipAddressOfport);
                            }
                        }
                    }
                    foreach (var connectionInfo in network.GetConnectedToMasterSlaveNodes())
                    {
                        var slaveNode = network.Nodes
                                               .OfType<NodeInfo_EIP_Slave>()
                                               .FirstOrDefault(x => x.Id == connectionInfo.BuildingBlock.NodeId);

                        // Second pass: each AS RTU slave in static-IP mode is checked against the
                        // master, the other slaves and earlier AS RTU slaves. Slaves not in static
                        // mode are not checked.
                        if (slaveNode is NodeInfo_EIP_AsRtu asRtu)
                        {
                            //[工作][#5125]修正AS-EIP RTU Slave未被檢查是否有重複IP的問題
                            var ipAddressForSlave = asRtu.GetDdfIpAddress();
                            if (asRtu.IsDdfStaticIpMode())
                            {
                                if (!etherNetIpSetting.Contains(ipAddressForSlave))
                                {
                                    etherNetIpSetting.Add(ipAddressForSlave);
                                }
                                else
                                {
                                    // The error names the slave by the user-defined EtherNet/IP
                                    // name of its first communication module.
                                    var userDefinedNameForEip = asRtu.CommunicationModuleBaseList.FirstOrDefault().FieldBus.EtherNetIp.UserDefineName;
                                    errorMsg.Add(userDefinedNameForEip + " " + string.Format(Language.Message.EtherNetPortBasicSettingIpConflict, ipAddressForSlave));
                                }
                            }
                        }
                    }
                }
            }

            #endregion

            #region EtherCAT
            // Each EtherCAT network's datagram is built from its layout with protocol headers, and
            // one exceeding the upper limit adds an error with its byte count.
            foreach (var net in _station.Networks.OfType<PelreLin.DranoVel.Network.EtherCAT.Network>())
            {
                var datagram = new PelreLin.DranoVel.Network.EtherCAT.Eni.Datagram(net, net.LayoutWithProtocolHeaders);
                if (datagram.ExceedUpperLimit)
                {
                    errorMsg.Add(Message_EtherCAT.ErrorDatagramExceedLimit1536 + $" ({datagram.Bytes} Bytes)");
                }
            }

            #endregion

            if (errorMsg.Any())
            {
                // All collected messages are joined into one failure, one per line.
                return MyResult.Failure(string.Join(Environment.NewLine, errorMsg));
            }

            return MyResult.OK();
        }

        /// <summary>
        /// Compiles one node rack by rack and writes a MyResult into each module's
        /// HardwareConfiguration.Compile. Later checks overwrite earlier ones, so a module keeps
        /// only the last failure found. Error messages from failing modules are returned.
        /// </summary>
        private List<string> Compile(NodeInfo_AS nodeInfo_AS, ref int sumOfModules, ref int sumOfNIO, ref int sumOfAIO, ref int sumOfPIO)
        {
            // The total-module limit comes from this node's own main module, while the counters it
            // is compared with span the station.
            var maxModuleCount = nodeInfo_AS.GetMainModuleBase().FieldBus.HardwareConfiguration.GetMaxSupportModuleCount();
            var errorMsg = new List<string>();
            foreach (var rack in nodeInfo_AS.RackInfoList)
            {
                // Reset for each rack, because the right-side slot limit applies per rack.
                var rightModuleCount = 0;
                // Master 可能來自不同機架，直接從機架中取得 Master
                var masterInfo = nodeInfo_AS.GetRackMainModuleBase(rack.Id);
                var moduleBaseList = rack.GetModuleBaseList();
                foreach (var item in moduleBaseList)
                {
                    var myResult = MyResult.OK();

                    nodeInfo_AS.GetModuleLocation(item, out var row, out var column);

                    var moduleName = item.FieldBus.HardwareConfiguration.ProductInfo.Name;
                    // An Unknown type fails but still falls through to the count checks below,
                    // which may overwrite the message.
                    if (item.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.Unknown)
                    {
                        myResult = MyResult.Failure(string.Format(Language.Message.UnknownDeviceFound, nodeInfo_AS.GetRackName(rack.Id)));
                        myResult.ErrorInfo1 = CompileFailedState.Unknow;
                    }
                    // Blank devices, main modules and group masters are not counted toward any
                    // limit.
                    if (item.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType != DetailModuleType.AS_BlankDevice)
                    {
                        if (!item.IsMainModule && !item.IsGroupMaster)
                        {
                            sumOfModules++;
                            rightModuleCount++;

                            switch (item.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType)
                            {
                                case DetailModuleType.AIO:
                                    sumOfAIO++;
                                    // The shared counter makes this station-wide. With 16 AIO on
                                    // the master, the first AIO on an RTU slave fails.
                                    if (sumOfAIO > MAX_AIO_MODULE_COUNT)
                                    {
                                        myResult = MyResult.Failure(moduleName + "：" + string.Format(Language.Message.TheNumberOfAnalogModuleIsOutOfLimit, MAX_AIO_MODULE_COUNT));
                                        myResult.ErrorInfo1 = CompileFailedState.Unknow;
                                    }
                                    break;
                                case DetailModuleType.PIO:
                                    sumOfPIO++;
                                    if (sumOfPIO > MAX_PIO_MODULE_COUNT)
                                    {
                                        myResult = MyResult.Failure(moduleName + "：" + string.Format(Language.Message.TheNumberOfPulseModuleIsOutOfLimit, MAX_PIO_MODULE_COUNT));
                                        myResult.ErrorInfo1 = CompileFailedState.Unknow;
                                    }
                                    break;
                                //[20200923][RD-2] 修正AS系統對網路模組的判斷問題
                                case DetailModuleType.NIO:
                                    sumOfNIO++;

                                    if (sumOfNIO > MAX_NIO_MODULE_COUNT)
                                    {
                                        myResult = MyResult.Failure(moduleName + "：" + string.Format(Language.Message.TheNumberOfNetworkModuleIsOutOfLimit, MAX_NIO_MODULE_COUNT));
                                        myResult.ErrorInfo1 = CompileFailedState.Unknow;
                                    }
                                    break;
                            }
                        }
                    }
                    // Checked for every module, blanks included. Once the total passes the
                    // maximum, every later module in the node also carries this error.
                    if (sumOfModules > maxModuleCount)
                    {
                        myResult = MyResult.Failure(moduleName + "：" + string.Format(Language.Message.TheTotalNumberOfModulesIsOutOfLimit, maxModuleCount));
                        myResult.ErrorInfo1 = CompileFailedState.Unknow;
                    }

                    // For example, an RSlotCount of 8 flags the 9th counted module in this rack
                    // and every later one.
                    var rSlotCount = (int)masterInfo.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.InstallRestrictionsForCPU.RSlotCount;
                    if (rightModuleCount > rSlotCount)
                    {
                        myResult = MyResult.Failure(moduleName + "：" + string.Format(Language.Message.TheRightSideNumberOfModulesIsOutOfLimit, rSlotCount));
                        myResult.ErrorInfo1 = CompileFailedState.Unknow;
                    }

                    /* 安裝檢查 */
                    if (item.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType != DetailModuleType.Unknown
                        && item.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType != DetailModuleType.AS_BlankDevice
                        && !item.IsMainModule && !item.IsGroupMaster)
                    {
                        // 確認裝置安裝限制
                        var master = masterInfo.FieldBus.HardwareConfiguration as IProductCatalog;
                        if (master != null && !master.GetProductListByInstallRestriction(ModulePosition.Right).Any(x =>
                                x.ProductType == item.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType &&
                                x.ProductName == item.FieldBus.HardwareConfiguration.ProductInfo.Name))
                        {
                            myResult = MyResult.Failure(string.Format(Language.Message.InvalidModuleInstallRestriction, moduleName, nodeInfo_AS.GetRackName(rack.Id)));
                            myResult.ErrorInfo1 = CompileFailedState.Unknow;
                        }
                    }

                    // The stored result is read later: Compile uses the main module's result to
                    // decide whether to compile its device range.
                    item.FieldBus.HardwareConfiguration.Compile = myResult;
                    if (!myResult.Result)
                    {
                        errorMsg.Add(myResult.ErrorMessage);
                    }
                }
            }
            return errorMsg;
        }

        /// <summary>
        /// Pre-add check against the current station-wide module list. The new module is not in
        /// that list yet, so &gt;= is used. For example, 16 existing AIO reject a 17th, matching
        /// Compile's &gt; test after counting.
        /// </summary>
        private MyResult CheckAllModuleCount(DetailModuleType moduleType)
        {
            // Blank Device 不需要檢查
            if (moduleType == DetailModuleType.AS_BlankDevice)
                return MyResult.OK();

            IEnumerable<ModuleBase> allModuleBaseList = _station.GetAllModuleBaseList();
            // Total count excludes blanks, main modules and group masters, the same exclusions
            // Compile uses.
            int allModuleCount = allModuleBaseList.Where(x => x.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType != DetailModuleType.AS_BlankDevice && !x.IsMainModule && !x.IsGroupMaster).Count();
            int maxSupportModuleCount = _station.MasterNode.GetMainModuleBase().FieldBus.HardwareConfiguration.GetMaxSupportModuleCount();
            if (allModuleCount >= maxSupportModuleCount)
            {
                return MyResult.Failure(string.Format(Language.Message.TheTotalNumberOfModulesIsOutOfLimit, maxSupportModuleCount));
            }
            
            switch (moduleType)
            {
                case DetailModuleType.AIO:
                    // The AIO and PIO counts here do not exclude main modules or group masters,
                    // while the NIO count below does.
                    if (allModuleBaseList.Where(x => x.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.AIO).Count() >= MAX_AIO_MODULE_COUNT)
                    {
                        return MyResult.Failure(string.Format(Language.Message.TheNumberOfAnalogModuleIsOutOfLimit, MAX_AIO_MODULE_COUNT));
                    }
                    break;
                case DetailModuleType.PIO:
                    if (allModuleBaseList.Where(x => x.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.PIO).Count() >= MAX_PIO_MODULE_COUNT)
                    {
                        return MyResult.Failure(string.Format(Language.Message.TheNumberOfPulseModuleIsOutOfLimit, MAX_PIO_MODULE_COUNT));
                    }
                    break;
                case DetailModuleType.NIO:
                    if (allModuleBaseList.Where(x => x.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.NIO && !x.IsGroupMaster && !x.IsMainModule).Count() >= MAX_NIO_MODULE_COUNT)
                    {
                        return MyResult.Failure(string.Format(Language.Message.TheNumberOfNetworkModuleIsOutOfLimit, MAX_NIO_MODULE_COUNT));
                    }
                    break;
                default:
                    // Types other than AIO, PIO and NIO only need to pass the total check above.
                    return MyResult.OK();
            }

            return MyResult.OK();
        }

        private void Networks_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are handled. On Add the handler is attached to each new
            // EtherNet/IP network's Connections, and on Remove it is detached.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (Network network in e.NewItems.OfType<Network>())
                    {
                        network.Connections.CollectionChanged += Connections_CollectionChanged;
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (Network network in e.OldItems.OfType<Network>())
                    {
                        network.Connections.CollectionChanged -= Connections_CollectionChanged;
                    }
                    break;
            }
        }

        private void Connections_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The changed collection is matched back to its network by reference.
            Network net = _station.Networks.OfType<Network>().FirstOrDefault(x => x.Connections == sender);
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    List<NodeInfo_AS> asRtuList = new List<NodeInfo_AS>();
                    IEnumerable<NodeInfo_EIP_AsRtu> connectedToMasterNodeAsRtuSlaves = net.GetConnectedToMasterNodeAsRtuSlaves();
                    // A new connection to the master node re-initialises every AS RTU slave
                    // connected to the master. In this branch asRtuList stays empty, so the
                    // Compile below covers all of them through the network loop.
                    if (e.NewItems.OfType<ConnectionInfo>().Any(x => x.BuildingBlock.NodeId == _station.MasterNodeId))
                    {
                        foreach (var rtuNode in connectedToMasterNodeAsRtuSlaves)
                        {
                            (rtuNode.NodeInfoShell as NodeInfo_AS).GetAllModuleInfoList().ForEach(x =>
                            {
                                // First pass: notifications are suspended and every slave module
                                // is marked failed with an empty message before any rule is
                                // replaced.
                                x.Modulebase.FieldBus.HardwareConfiguration.NotifyEvent.ImageModeChangeNotify.SuspendNotify();
                                x.Modulebase.FieldBus.HardwareConfiguration.Compile = MyResult.Failure(string.Empty);
                            });
                        }

                        foreach (var rtuNode in connectedToMasterNodeAsRtuSlaves)
                        {
                            // Each slave gets a new DeviceRangeRuleAs300VariantForAsRtu bound to
                            // its id and this object as its operation rule. Its modules are reset
                            // to OK and notifications resume.
                            var dvRule = new DeviceRangeRuleAs300VariantForAsRtu(rtuNode.Id, _station);
                            var rtuNodeInfo = rtuNode.NodeInfoShell as NodeInfo_AS;
                            rtuNodeInfo.GetAllModuleInfoList().ForEach(x => 
                            { 
                                x.Modulebase.FieldBus.HardwareConfiguration.Compile = MyResult.OK();
                                x.Modulebase.FieldBus.HardwareConfiguration.NotifyEvent.ImageModeChangeNotify.ResumeNotify();
                            });
                            rtuNodeInfo.SetDeviceRangeRule(dvRule);
                            rtuNodeInfo.SetDeviceOperationRule(this);
                            // Device ranges are rearranged under the new rule, then the DDF IP
                            // address is set from the slave's communication IP.
                            rtuNodeInfo.RearrangeDeviceRange();
                            rtuNode.SetDdfIpAddress(rtuNode.GetCommunicationIpAddress());
                        }

                    }
                    else
                    {
                        // Otherwise only newly connected nodes that are AS RTU slaves connected to
                        // the master are set up. They are passed to Compile so they are compiled
                        // after the others.
                        foreach (ConnectionInfo connection in e.NewItems)
                        {
                            NodeInfo_EIP_AsRtu asRtu = connectedToMasterNodeAsRtuSlaves.FirstOrDefault(x => x.Id == connection.BuildingBlock.NodeId);
                            if (asRtu != null)
                            {
                                var dvRule = new DeviceRangeRuleAs300VariantForAsRtu(asRtu.Id, _station);
                                var rtuNodeInfo = asRtu.NodeInfoShell as NodeInfo_AS;
                                rtuNodeInfo.SetDeviceRangeRule(dvRule);
                                rtuNodeInfo.SetDeviceOperationRule(this);
                                rtuNodeInfo.RearrangeDeviceRange();
                                asRtuList.Add(rtuNodeInfo);
                                asRtu.SetDdfIpAddress(asRtu.GetCommunicationIpAddress());
                            }
                        }
                    }
                    // The return value is not used; the outcome is carried by each module's stored
                    // Compile result.
                    Compile(asRtuList);
                    break;
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Replace:
                    // For Replace only the old items are processed. The modules of each
                    // disconnected AS RTU node are reset to OK before the full recompile.
                    foreach (ConnectionInfo connection in e.OldItems)
                    {
                        NodeInfo_EIP_AsRtu node = net.Nodes.OfType<NodeInfo_EIP_AsRtu>().FirstOrDefault(x => x.Id == connection.BuildingBlock.NodeId);
                        if (node != null)
                        {
                            (node.NodeInfoShell as NodeInfo_AS).GetAllModuleInfoList().ForEach(x =>
                            {
                                x.Modulebase.FieldBus.HardwareConfiguration.Compile = MyResult.OK();
                            });
                        }
                    }

                    // Full recompile of the station after a removal or replacement.
                    Compile();
                    break;
            }
        }

        #region Event from Station
        private void SubscribeEvent()
        {
            // Connections of networks already in the collection at this point are not hooked by
            // this handler, since it acts only on later Add actions.
            _station.Networks.CollectionChanged += Networks_CollectionChanged;
        }
        #endregion

        #region 將只有被 EIP RTU 時, 做特別檢查, 暫時處理

        // 將只有被 EIP RTU 時, 做特別檢查, 暫時處理

        // 增加一個特別的判斷, 忽略錯誤訊息
        bool IsIgnoreEipRtuRegisterOverlapping(string message)
        {

            // Shows the message as an OK/Cancel warning and returns true only when the user
            // chooses OK.
            return MyRestrictMessageBox.ShowDialog(message, Language.Common.Warning,
                    MessageBoxButtons.OKCancel,
                    MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button1) == DialogResult.OK;
        }
        #endregion
        /// <summary>
        /// Compiles one AS RTU slave within the station compile. It is counted first and then falls
        /// into one of three cases: the master uses several racks, the RTU limit is exceeded, or
        /// the slave is compiled normally with the shared counters.
        /// </summary>
        private void CompileAsRtu(NodeInfoShell asRtuNode, ref uint sumOfAsRtu, bool isUsedAsHwRtu, string rtuReachesLimitWarning
                                                            , ref List<string> errorMsg, ref int sumOfModules, ref int sumOfNIO, ref int sumOfAIO, ref int sumOfPIO)
        {
            // Counted before the checks, so with a limit of 15 the 16th and every later slave hit
            // the limit branch.
            sumOfAsRtu++;
            if (isUsedAsHwRtu)
            {
                var rackInUsedByAsRtuWarning = Language.Message.Eip_CanRtuAndEipRtuCannotCoexist;
                // Every module of the slave gets the coexistence failure, with an Error-type
                // CheckMessage in ErrorInfo2.
                foreach (var item in (asRtuNode as NodeInfo_AS).GetAllModuleInfoList().Select(x => x.Modulebase))
                {
                    item.FieldBus.HardwareConfiguration.Compile = MyResult
                        .Failure(Language.Message.Eip_CanRtuAndEipRtuCannotCoexist);
                    item.FieldBus.HardwareConfiguration.Compile.ErrorInfo2 =
                        new List<CheckMessage> { new CheckMessage(CheckMessageType.Error, rackInUsedByAsRtuWarning) };
                }

                // The coexistence message is added to the list only once, however many slaves
                // fail.
                if (!errorMsg.Any(x => x == Language.Message.Eip_CanRtuAndEipRtuCannotCoexist))
                {
                    errorMsg.Add(Language.Message.Eip_CanRtuAndEipRtuCannotCoexist);
                }
            }
            else if (sumOfAsRtu > MAX_RTU_RACK_COUNT)
            {
                foreach (var item in (asRtuNode as NodeInfo_AS).GetAllModuleInfoList().Select(x => x.Modulebase))
                {
                    // Over the limit, the modules fail but carry a Warning-type CheckMessage, and
                    // the warning text is added once.
                    item.FieldBus.HardwareConfiguration.Compile = MyResult.Failure(rtuReachesLimitWarning);
                    item.FieldBus.HardwareConfiguration.Compile.ErrorInfo2 =
                        new List<CheckMessage> { new CheckMessage(CheckMessageType.Warning, rtuReachesLimitWarning) };
                }

                if (!errorMsg.Any(x => x == rtuReachesLimitWarning))
                {
                    errorMsg.Add(rtuReachesLimitWarning);
                }
            }
            else
            {
                // A slave within the limit is compiled like the master, continuing the shared
                // station-wide counters.
                var temp = Compile(asRtuNode as NodeInfo_AS, ref sumOfModules, ref sumOfNIO, ref sumOfAIO, ref sumOfPIO);
                errorMsg.AddRange(temp);
            }
        }
    }
}
