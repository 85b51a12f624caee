/*
 * Applies a saved module block's parameter values to a module's hardware configuration, and maps a
 * rough product series to a device type. LoadDdfParameterValue first switches the module's DDF
 * version to match the block. It then converts each accepted saved value into the text form its
 * field type expects, and passes the whole batch to ParameterBehavior in a single SetValues call.
 */
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Interface.ProjectConverter;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Network.DeviceBase;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Define.Enum;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SolsaVel.Network.Structure
{
    public partial class NodeInfo_AS : NodeInfoBase
    {
        private bool LoadDdfParameterValue(ModuleBase moduleBase, HwDlhwInfo hwDlhwInfo, string blockNumber, Func<IDdfParameterValue, bool> confirmReadParam)
        {
            // Block numbers are matched with Equals. When no block matches, nothing is changed and
            // the method still returns true, as it does on every path.
            var moduleBlock = hwDlhwInfo.ModuleBlockList.FirstOrDefault(x => x.BlockNumber.Equals(blockNumber));
            if (moduleBlock != null)
            {
                // The version is switched before the loop because the lookup below searches the
                // DdfParameterValueList of whichever DDF version is active afterwards. Main
                // modules take the closest version, and other modules take the most compatible
                // one.
                if (moduleBase.IsMainModule)
                {
                    moduleBase.FieldBus.HardwareConfiguration.ChangeToClosetDdfVersion(moduleBlock.Version.GetDdfVersionFromLast2Bytes(), false);
                }
                else
                {
                    moduleBase.FieldBus.HardwareConfiguration.ChangeToMostCompatibleDdfVersion(moduleBlock.Version.GetDdfVersionFromLast2Bytes());
                }
                List<(uint, string, bool)> paramList = new List<(uint, string, bool)>();
                foreach (var param in moduleBlock.ParamList)
                {
                    // A saved parameter is dropped when the active DDF has no matching Param_N or
                    // when the optional confirmReadParam callback rejects it. A null callback
                    // accepts every match.
                    var ddfParameter = moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == param.Param_N);
                    if (ddfParameter != null && (confirmReadParam == null || confirmReadParam(ddfParameter)))
                    {
                        // FTypeS text becomes the hex of its UTF-16 (Encoding.Unicode) bytes. The
                        // SS family below uses Encoding.Default bytes instead, so the same text
                        // gives different hex in the two groups.
                        if (ddfParameter.FieldType == Define.Enum.FieldType.FTypeS)
                        {
                            string hexValue = Encoding.Unicode.GetBytes(param.Value).ByteArrayToHexString();
                            paramList.Add((ddfParameter.Param_N, hexValue, false));
                        }
                        else if (ddfParameter.FieldType == Define.Enum.FieldType.FTypeSS || ddfParameter.FieldType == Define.Enum.FieldType.FTypeSS_W || ddfParameter.FieldType == Define.Enum.FieldType.FTypeSS2_W || ddfParameter.FieldType == Define.Enum.FieldType.FTypeSS3_W)
                        {
                            string hexValue = Encoding.Default.GetBytes(param.Value).ByteArrayToHexString();
                            paramList.Add((ddfParameter.Param_N, hexValue, false));
                        }
                        else if (ddfParameter.FieldType == Define.Enum.FieldType.FTypeCh || ddfParameter.FieldType == Define.Enum.FieldType.FTypeCm || ddfParameter.FieldType == Define.Enum.FieldType.FTypeCmY || ddfParameter.FieldType == Define.Enum.FieldType.FTypeCmY_Y || ddfParameter.FieldType == Define.Enum.FieldType.FTypeCmS)
                        {
                            // For the Ch/Cm family, decimal text becomes uppercase hex with a 0x
                            // prefix: "255" gives "0xFF" and "-1" gives "0xFFFFFFFF". The prefix
                            // check is case-sensitive, and text that is neither 0x-prefixed nor a
                            // valid int is passed on unchanged.
                            if (!param.Value.StartsWith("0x"))
                            {
                                if (!int.TryParse(param.Value, out int x))
                                {
                                    paramList.Add((ddfParameter.Param_N, param.Value, false));
                                    continue;
                                }
                                string hexValue = "0x" + x.ToString("X");
                                paramList.Add((ddfParameter.Param_N, hexValue, false));
                            }
                            else
                            {
                                paramList.Add((ddfParameter.Param_N, param.Value, false));
                            }
                        }
                        else
                        {
                            paramList.Add((ddfParameter.Param_N, param.Value, false));
                        }
                    }
                }
                // Every entry carries false as its third element. SetValues is called even when
                // the list is empty.
                moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.SetValues(paramList);
            }
            return true;
        }

        /// <summary>
        /// 取得相應的裝置類型
        /// </summary>
        /// <param name="prodSeries"></param>
        /// <returns></returns>
        private DeviceType RoughProductSeriesToDeviceTypeConverter(RoughProductSeries prodSeries)
        {
            // Only AS, AH and DVP are mapped, and any other series throws NotImplementedException.
            switch (prodSeries)
            {
                case RoughProductSeries.AS:
                    return DeviceType.AS300;

                case RoughProductSeries.AH:
                    return DeviceType.FieldBus;

                case RoughProductSeries.DVP:
                    return DeviceType.TextDisplay;

                default:
                    throw new NotImplementedException();
            }
        }
    }
}
