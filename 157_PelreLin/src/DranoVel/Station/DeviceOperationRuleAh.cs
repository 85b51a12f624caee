/*
 * Checks the modules of an AH station's racks and returns one combined result. Each module other
 * than high-speed rack modules is checked for device range, parameter-to-D mapping, per-rack NIO
 * and EMC counts, install restrictions and, on the master rack in redundant mode, slot rules. Each
 * checked module gets its own result on its hardware configuration, and the node's device ranges
 * are refreshed afterwards. Compile then clears EtherCAT master module references whose module is
 * gone, and checks the DNP3 tables and data points of the main module.
 */
using PelreLin.DIAStudio.Station;
using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.DeviceRule.OperationInterface;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.DeviceBase.Protocols.HWCONFIG;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;

namespace PelreLin.DranoVel.Station
{
    partial class DeviceOperationRuleAh : IDeviceOperationBehavior
    {
        /// <summary>
        /// Per-rack limits. Counting resets for each rack, so the ninth NIO or EMC module on one
        /// rack fails even if other racks hold fewer.
        /// </summary>
        private static readonly int NIO_MAX_INSTALLATION_COUNT = 8;
        private static readonly int EMC_MAX_INSTALLATION_COUNT = 8;
        /// <summary>
        /// Station whose master node and networks every check reads and updates.
        /// </summary>
        private Station_AH _station;

        public DeviceOperationRuleAh(Station_AH station)
        {
            _station = station;
        }

        /// <summary>
        /// Matches the product code by exact, case-sensitive string comparison against a fixed set
        /// of codes; any other spelling counts as not EMC.
        /// </summary>
        private bool IsEmcModule(string productCode)
        {
            if (productCode == "0x0000000060C3" ||
                productCode == "0x0000000060C4" ||
                productCode == "0x0000000060C5")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Modules matched here are NIO typed but are left out of the NIO count in CompileHardware.
        /// </summary>
        private bool IsScmModule(string productCode)
        {
            if (productCode == "0x000000005841" ||
                productCode == "0x000000005842")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs the hardware, network and DNP3 steps as local functions that share allResult, so
        /// each step can see and keep the earlier outcome.
        /// </summary>
        public MyResult Compile()
        {
            MyResult allResult = MyResult.OK();

            // Failure messages are collected per module and joined only once, after all racks are
            // done, so the caller sees every failing module.
            void CompileHardware()
            {
                List<string> allErrorMessages = new List<string>();
                NodeInfo_AH nodeInfo = _station.MasterNode as NodeInfo_AH;
                bool isEnableRedundantMode = false;
                // A null status is treated the same as disabled.
                var redundantModeStatus = nodeInfo.IsRedundantModeEnabled();
                if (redundantModeStatus.HasValue && redundantModeStatus.Value)
                {
                    isEnableRedundantMode = true;
                }

                foreach (var rack in nodeInfo.RackInfoList)
                {
                    int nioInstaincetionCount = 0;
                    int emcInstaincetionCount = 0;

                    foreach (ModuleInfo module in rack.GetModuleInfoList())
                    {
                        MyResult allResultLocal = MyResult.OK();
                        // Modules of both high-speed rack types are skipped entirely; their stored
                        // compile result is not touched.
                        if (module.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType != DetailModuleType.HIGH_SPEED_RACK &&
                            module.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType != DetailModuleType.REDUNDANT_HIGH_SPEED_RACK)
                        {
                            if (module.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.Unknown)
                            {
                                allResultLocal = MyResult.Failure(string.Format(SolsaVel.Language.Message.UnknownDeviceFound, nodeInfo.GetRackName(rack.Id)));
                                allResultLocal.ErrorInfo1 = CompileFailedState.UNKNOWN_DEVICE_FOUND;
                            }

                            // Each failing check below replaces allResultLocal, so when several
                            // checks fail for one module, only the last one's message is stored
                            // and reported.
                            var checkDeviceRangeResult = CompileDeviceRange(nodeInfo, module);
                            if (!checkDeviceRangeResult.Result)
                            {
                                allResultLocal = checkDeviceRangeResult;
                            }

                            var checkDMappingLimitationResult = CheckDMappingLimitation(nodeInfo, module);
                            if (!checkDMappingLimitationResult.Result)
                            {
                                allResultLocal = checkDMappingLimitationResult;
                            }

                            if (module.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.NIO && 
                                !IsScmModule(module.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Basic.Device.ProdCode))
                            {
                                nioInstaincetionCount++;
                                // The count is checked as it grows: with a limit of 8, the ninth
                                // NIO module and every one after it on the same rack fail, while
                                // the first eight pass.
                                if (nioInstaincetionCount > NIO_MAX_INSTALLATION_COUNT)
                                {
                                    allResultLocal = MyResult.Failure(string.Format(SolsaVel.Language.Message.LimitRackNioModuleQuantity, NIO_MAX_INSTALLATION_COUNT));
                                    allResultLocal.ErrorInfo1 = CompileFailedState.UNKNOWN_DEVICE_FOUND;
                                }
                            }

                            if (IsEmcModule(module.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Basic.Device.ProdCode))
                            {
                                emcInstaincetionCount++;
                                if (emcInstaincetionCount > EMC_MAX_INSTALLATION_COUNT)
                                {
                                    allResultLocal = MyResult.Failure(string.Format(SolsaVel.Language.Message.LimitRackEmcModuleQuantity, EMC_MAX_INSTALLATION_COUNT));
                                    allResultLocal.ErrorInfo1 = CompileFailedState.UNKNOWN_DEVICE_FOUND;
                                }
                            }

                            // Checked for every module on every rack, independent of redundant
                            // mode.
                            var checkInstallRestrictionAbilityResult = rack.CanAppendModuleByInstallRestriction(module.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.InstallRestrictions, module.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdType);
                            if (!checkInstallRestrictionAbilityResult.Result)
                            {
                                allResultLocal = MyResult.Failure(checkInstallRestrictionAbilityResult.ErrorMessage);
                                allResultLocal.ErrorInfo1 = CompileFailedState.UNKNOWN_DEVICE_FOUND;
                            }
                            
                            // Redundant-mode slot rules apply only to modules on the master rack.
                            if (isEnableRedundantMode && nodeInfo.GetMasterRack().Id == rack.Id)
                            {
                                var checkInstallAbilityResult = rack.CanAppendModuleInEnableRedundantMode(module.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Basic.Device.ProdCode, true);
                                if (!checkInstallAbilityResult.Result)
                                {
                                    allResultLocal = checkInstallAbilityResult;
                                    allResultLocal.ErrorInfo1 = CompileFailedState.UNKNOWN_DEVICE_FOUND;

                                    var slotIndex = rack.GetSlotIndex(module.Id).Value;
                                    // The failure is also stored on the module in the same slot of
                                    // the redundant rack, so the mirrored module shows the same
                                    // result.
                                    var redundantModuleInfo = nodeInfo.RedundantRackInfo.GetModuleInfoBySlotIndex(slotIndex);
                                    if (redundantModuleInfo != null)
                                    {
                                        redundantModuleInfo.Modulebase.FieldBus.HardwareConfiguration.Compile = checkInstallAbilityResult;
                                    }
                                }
                            }

                            // Assigned for every checked module, so a module that passes has any
                            // earlier failure cleared.
                            module.Modulebase.FieldBus.HardwareConfiguration.Compile = allResultLocal;
                            // The overall result stays true only while every module has passed.
                            allResult.Result = allResult.Result && allResultLocal.Result;
                            if (!allResultLocal.Result)
                            {
                                allErrorMessages.Add(allResultLocal.ErrorMessage);
                            }
                        }
                    }
                }

                if (!allResult.Result)
                {
                    allResult.ErrorMessage = string.Join(Environment.NewLine, allErrorMessages);
                }
                // Runs after the checks whether or not they passed.
                nodeInfo.UpdateDeviceRange();
            }

            void CompileDNP3()
            {
                // Only the main module is examined; other modules are not checked for DNP3 here.
                ModuleBase moduleBase = (_station.MasterNode as NodeInfo_AH).GetMainModuleBase();
                AhCpu521Dnp dnp3BehaviorModule = moduleBase.FieldBus.HardwareConfiguration as AhCpu521Dnp;
                if (dnp3BehaviorModule != null)
                {
                    foreach (IDataExchangeTable item in dnp3BehaviorModule.OtherDataExchangeBehavior.DataExchangeList)
                    {
                        IDnp3DataExchangeTable dt = item as IDnp3DataExchangeTable;
                        if (dt != null)
                        {
                            var tableResult = dt.CheckAllRemoteDeviceRangeLegal();
                            if (!tableResult.Result)
                            {
                                // The first failing table ends the whole DNP3 step, so data points
                                // are not checked and later tables are not reported.
                                if (allResult.Result)
                                    allResult = tableResult;
                                return;
                            }
                        }
                    }
                }

                IDnp3DataPoint dataPointBehavior = moduleBase.FieldBus.HardwareConfiguration as IDnp3DataPoint;
                if (dataPointBehavior != null)
                {
                    var dataPointResult = dataPointBehavior.CheckAllDataPointRangeLegal(false);
                    // The data point result replaces allResult only while it still holds success,
                    // as with the tables above.
                    if (allResult.Result)
                        allResult = dataPointResult;
                }
            }

            void CompileNetwork()
            {
                foreach (PelreLin.DranoVel.Network.EtherCAT.Network network in _station.Networks.OfType<PelreLin.DranoVel.Network.EtherCAT.Network>())
                {
                    var allModules = _station.MasterNode.GetAllModuleInfoList();
                    // True only when the reference reports a master module and some module
                    // anywhere in the station has its ID; otherwise the reference is cleared
                    // below.
                    network.MasterNode.IsMasterModuleExists = allModules.Any(x => network.MasterNode.ReferenceModule.IsMasterModuleExist && x.Id == network.MasterNode.ReferenceModule.ModuleId);
                    if (!network.MasterNode.IsMasterModuleExists)
                    {
                        network.MasterNode.ReferenceModule.RemoveMasterModule();
                    }
                }
            }

            // Order matters. CompileDNP3 assigns allResult only while it still holds success, so a
            // hardware failure and its joined messages are kept.
            CompileHardware();
            CompileNetwork();
            CompileDNP3();
            return allResult;
        }


        /// <summary>
        /// 組譯模組Dv設定值範圍
        /// </summary>
        /// <param name="nodeInfoBase"></param>
        /// <param name="moduleInfo"></param>
        /// <returns></returns>
        private MyResult CompileDeviceRange(NodeInfoBase nodeInfoBase, ModuleInfo moduleInfo)
        {
            // Limits come from the main CPU module's rule, while the range being checked belongs
            // to the module passed in.
            IDeviceRangeRule deviceRangeRule = nodeInfoBase.GetMainModuleBase().FieldBus.HardwareConfiguration as IDeviceRangeRule;
            DeviceRange deviceRange = moduleInfo.Modulebase.FieldBus.HardwareConfiguration.Register.DeviceRange;
            // The failure is built in advance, and each end value is shown minus one as the last
            // usable address; the same message is returned for input and output overflow.
            MyResult result = MyResult.Failure(string.Format(SolsaVel.Language.Message.CompileDeviceRangeFailed, deviceRangeRule.START_DEVICERANGE_TYPE_X, deviceRangeRule.END_DEVICERANGE_TYPE_X - 1, deviceRangeRule.START_DEVICERANGE_TYPE_Y, deviceRangeRule.END_DEVICERANGE_TYPE_Y - 1, deviceRangeRule.START_DEVICERANGE_CPU_TYPE_D, deviceRangeRule.END_DEVICERANGE_CPU_TYPE_D - 1));
            result.ErrorInfo1 = CompileFailedState.CPU_DEVICERANGE_EXCEED_MAXIMUM;

            // A data type equal to ushort.MaxValue marks an unused range, so that side is skipped.
            if (deviceRange.Input.DataType != (DataType)ushort.MaxValue)
            {
                uint inputMaxValue = 0;
                if (deviceRange.Input.DataType == DataType.X)
                {
                    inputMaxValue = deviceRangeRule.END_DEVICERANGE_TYPE_X;
                }
                else if (deviceRange.Input.DataType == DataType.D)
                {
                    inputMaxValue = deviceRangeRule.END_DEVICERANGE_CPU_TYPE_D;
                }

                // The end is exclusive: with an end of 1024, a start of 1000 plus a fill size of
                // 24 gives 1024 and fails, while a fill size of 23 passes. For a data type other
                // than X or D the limit stays 0, and the unsigned sum is at least 0, so the method
                // returns the failure.
                if (deviceRange.Input.StartValue + deviceRange.Input.WordCountFillSize >= inputMaxValue)
                {
                    return result;
                }
            }

            if (deviceRange.Output.DataType != (DataType)ushort.MaxValue)
            {
                uint outputMaxValue = 0;
                if (deviceRange.Output.DataType == DataType.Y)
                {
                    outputMaxValue = deviceRangeRule.END_DEVICERANGE_TYPE_Y;
                }
                else if (deviceRange.Output.DataType == DataType.D)
                {
                    outputMaxValue = deviceRangeRule.END_DEVICERANGE_CPU_TYPE_D;
                }

                // Same exclusive-end test for outputs, with Y or D limits; any other type leaves
                // the limit at 0.
                if (deviceRange.Output.StartValue + deviceRange.Output.WordCountFillSize >= outputMaxValue)
                {
                    return result;
                }
            }

            return MyResult.OK();
        }

        /// <summary>
        /// 檢查模組映射限制(CPU和EMC)
        /// </summary>
        /// <param name="nodeInfoBase"></param>
        /// <param name="moduleInfo"></param>
        /// <returns></returns>
        private MyResult CheckDMappingLimitation(NodeInfoBase nodeInfoBase, ModuleInfo moduleInfo)
        {
            ModuleBase module = moduleInfo.Modulebase;

            //獲取到將參數映射到D的參數清單。
            IEnumerable<

                IParameterDeviceMappingInformation> hasParameterMappingDparameters = module.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.Select(f => f.MappingInformation).Where(f => f != null);

            // Modules with no mapped parameters pass without reading CPU support or the limit.
            if(!hasParameterMappingDparameters.Any())
                return MyResult.OK();

            //檢查CPU是否支持將Parameter映射到D
            if (!nodeInfoBase.GetMainModuleBase().FieldBus.HardwareConfiguration.ProductInfo.SupportModuleParamMapping)
            {
                if (hasParameterMappingDparameters.Any())
                    return MyResult.Failure("CPU does not support D mapping, but module has parameter set D mapping.");
            }

            //檢查CPU映射到D的數量是否超過限制,規則:若description file沒有定義，則預設0
            long max;
            // A missing or non-numeric MaxParamToD gives a limit of 0, so any mapped parameter
            // then fails.
            if (!int.TryParse(module.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.MaxParamToD, out int maxParamToD))
            {
                max = 0;
            }
            else
            {
                max = maxParamToD;
            }
            // Counts the mapped parameters. For example, a limit of 4 with 5 mapped parameters
            // gives "maximum is 4, now 5".
            var mappingToDPamramQuantity = hasParameterMappingDparameters.Count();
            if (mappingToDPamramQuantity > max)
            {
                return MyResult.Failure($"D mapped parameters exceeds maximum quantity (maximum is {max}, now {mappingToDPamramQuantity})");
            }
            return MyResult.OK();
        }
    }
}
