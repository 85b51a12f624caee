/*
 * Describes a CPU model that can act as the main module or as a sub-module, and most of its
 * parameter handling branches on IsMainModule. GetParamRwList collects parameter numbers from the
 * ParamRW entries whose read function matches the role. GetCpuParameterInfoList packs the values
 * of entries with write function 0x4222 into ParameterInfo word blocks for communication. Word
 * order for each value comes from IsParameterValueNeedWordSwapOnCommunication, which picks the CPU
 * rule for a main module and the module rule otherwise.
 */
using RoughProductSeries = SolsaVel.Define.Enum.RoughProductSeries;
using SolsaVel.Common.Communication.Protocol.AH;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.DescriptionFile.DdfParameter;
using SolsaVel.Define;
using SolsaVel.Define.Project;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolsaVel.Network.DeviceBase
{
    public sealed class AhXxEmc : AhCpuBase, IDeviceRangeRule, IExternalBuilderSupport, IParameterBehavior
    {
        public AhXxEmc(AhXxEmc hardwareConfiguration) : base(hardwareConfiguration) { }

        public AhXxEmc(int deviceId, Boolean isMainModule, Boolean isGroupMaster, RoughProductSeries hostDevice) : base(deviceId, isMainModule, isGroupMaster, hostDevice) { }

        #region == DDF Memory (Conditionally defined by module type) ==
        /// <summary>
        /// Always false for this type, whichever role it has.
        /// </summary>
        public override bool SupportModuleParamMapping
        {
            get
            {
                return false;
            }
        }
        #endregion
        #region == Variable Device Address Area ==
        /// <summary>
        /// These range members are plain properties rather than overrides. D runs from 0 to 131072,
        /// and X and Y run from 0 to 1024.
        /// </summary>
        public uint START_DEVICERANGE_CPU_TYPE_D
        {
            get
            {
                return (0);
            }
        }

        public uint END_DEVICERANGE_CPU_TYPE_D
        {
            get
            {
                return (131072);
            }
        }

        public uint START_DEVICERANGE_CPU_TYPE_D_WRITE
        {
            get { return (0); }
        }

        public uint END_DEVICERANGE_CPU_TYPE_D_WRITE
        {
            get { return (0); }
        }

        public uint START_DEVICERANGE_TYPE_X
        {
            get { return (0); }
        }

        public uint END_DEVICERANGE_TYPE_X
        {
            get { return (1024); }
        }

        public uint START_DEVICERANGE_TYPE_Y
        {
            get { return (0); }
        }

        public uint END_DEVICERANGE_TYPE_Y
        {
            get { return (1024); }
        }

        public uint START_DEVICERANGE_RTU_TYPE_D
        {
            get { return (0); }
        }

        public uint END_DEVICERANGE_RTU_TYPE_D
        {
            get { return (0); }
        }

        public uint TYPE_XADDY_DEVICERANGE_COUNT
        {
            get { return 16 + 256; }
        }

        public uint DEVICERANGE_D_SIZE
        {
            get
            {
                return 0;
            }
        }
        #endregion
        /// <summary>
        /// EMC支援ECAT builder
        /// </summary>
        public Builder[] SupportBuilder
        {
            // Returns a new single-element array on every read; CurrentSupportBuilder hands back
            // the same content.
            get { return new Builder[] { AhCpuBase.ECAT_BUILDER }; }
        }
        /// <summary>
        /// 目前使用的builder
        /// </summary>
        public Builder[] CurrentSupportBuilder
        {
            get { return SupportBuilder; }
        }
        public override List<uint> GetParamRwList()
        {
            var list = new List<uint>();
            // Both branches replace this empty list, so it only serves as a typed starting value.
            IEnumerable<IParamRW> _paramRWList = new List<IParamRW>();
            if (this.IsMainModule)
            {
                // Main modules take the entries with read function 0x4221; any other role takes
                // 0x4258.
                _paramRWList = DdfInfo.UserDefine.PLC.ParamRWList.Where(x => x.ReadFunc == "0x4221").ToList();
            }
            else
            {
                _paramRWList = DdfInfo.UserDefine.PLC.ParamRWList.Where(x => x.ReadFunc == "0x4258").ToList();

            }
            // Parameter numbers are appended in entry order. A number listed in two entries
            // appears twice, because AddRange keeps duplicates.
            foreach (var item in _paramRWList)
            {
                list.AddRange(item.ParamNo.SplitParamNoToList());
            }
            return list;
        }
        /// <summary>
        /// Main modules offer three root group attributes; other roles offer only CPU_MIO.
        /// </summary>
        public override List<string> GetRootSupportGroupAttributeList()
        {
            var list = new List<string>();
            if (IsMainModule)
            {
                list.Add(GroupAttributeDefine.RESERVE_1);
                list.Add(GroupAttributeDefine.RESERVE_2);
                list.Add(GroupAttributeDefine.SUBGROUP);
            }
            else
            {
                list.Add(GroupAttributeDefine.CPU_MIO);
            }
            return list;
        }
        /// <summary>
        /// Builds one ParameterInfo for each ParamRW entry whose WriteFunc is exactly 0x4222, in
        /// list order. The string comparison is case-sensitive, so "0X4222" is skipped.
        /// </summary>
        public override List<ParameterInfo> GetCpuParameterInfoList()
        {
            var data = new List<ParameterInfo>();
            foreach (var item in DdfInfo.UserDefine.PLC.ParamRWList)
            {
                if (item.WriteFunc != "0x4222")
                    continue;
                ParameterInfo p = null;
                {
                    // Parameter numbers with no matching value in DdfParameterValueList add
                    // neither words nor data.
                    var paramNoList = item.ParamNo.SplitParamNoToList();
                    IEnumerable<IDdfParameterValue> ddfParameterValueList = ParameterBehavior.DdfParameterValueList;
                    // Counts words over every listed parameter that exists, the same parameters
                    // whose values are added below.
                    uint wordCount = ParameterOperator.GetWordSizeOfTotalParameters(ddfParameterValueList.Where(x => paramNoList.Any(y => y == x.Param_N)));
                    // AreaCode is converted from the entry's hex string, and WordCount is narrowed
                    // to UInt16.
                    p = new ParameterInfo { AreaCode = item.AreaCode.ConvertHexStringToUInt16(), WordCount = (UInt16)wordCount };
                    for (int i = 0; i < paramNoList.Count; i++)
                    {
                        var ddfparam = ddfParameterValueList.FirstOrDefault(x => x.Param_N == paramNoList[i]) as DdfParameterValue;
                        if (ddfparam != null)
                        {
                            // Swap is decided per parameter, so one block can mix swapped and
                            // unswapped values.
                            var swap = this.IsParameterValueNeedWordSwapOnCommunication(ddfparam);
                            // Every existing parameter is added, so the data fills the word count
                            // counted above.
                            var tmp = ddfparam.GetCommunicationValue(swap).ConvertHexStringToWords();
                            // Words follow the order of the entry's parameter numbers; for
                            // example, numbers 3 then 1 put parameter 3's words first.
                            p.DataList.AddRange(tmp);
                        }
                    }
                    p.Id = (Int32)item.Id;
                    data.Add(p);

                }
            }
            return data;
        }

        /// <summary>
        /// Main modules use the CPU word-swap rule; sub-modules use the rule for AH or AS series
        /// modules.
        /// </summary>
        public override bool IsParameterValueNeedWordSwapOnCommunication(IDdfParameterValue val)
        {
            if (this.IsMainModule)
                return IsParameterValueNeedWordSwapOnCommunicationForAhCpu(val);
            return IsParameterValueNeedWordSwapOnCommunicationForAhOrAsSeriesModule(val);
        }
    }
}
