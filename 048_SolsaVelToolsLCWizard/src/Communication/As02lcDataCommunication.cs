/*
 * Turns wizard operations for the As02lc module into word transfers through As02lcCommunication. A
 * parameter group's Sub1 Id is used as its DataSource. Download packs each DDF parameter value
 * into 16-bit words in the group's order, and upload reads a block back and unpacks it through a
 * queue in that same order. Status reads return floats or raw words depending on the status kind.
 * The device check and version read built on them decide whether ParameterSettingDownloadAll sends
 * the Blocker 4257 override before a full download.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Language;
using SolsaVel.Network.Operator;
using SolsaVel.Tools.LCWizard.Common;

namespace SolsaVel.Tools.LCWizard.Communication
{
    internal class As02lcDataCommunication : DataCommunication
    {
        public As02lcDataCommunication(IEnumerable<IDdfParameterValue> ddfParameterValueList, As02lcCommunication as02lcCommunication, NodeOperatorAS nodeOperator)
          : base(ddfParameterValueList, (ModuleCommunication)as02lcCommunication, nodeOperator)
        {
        }

        public override MyResult GetModuleStatus(object command, out List<object> dataList)
        {
            dataList = new List<object>();
            // The is test also rejects null; any other command type returns null rather than a
            // failed MyResult, with dataList left empty.
            if (command != null && command is As02LcModuleStatus)
            {
                As02LcModuleStatus command2 = (As02LcModuleStatus)command;
                // Word counts: ChannelOutput and ChannelTareWeight read 4 words (two 32-bit
                // values), ModuleVersion reads 2 words and every other status reads 1 word.
                int dataLength = 1;
                if (command2 == As02LcModuleStatus.ChannelOutput || command2 == As02LcModuleStatus.ChannelTareWeight)
                    dataLength = 4;
                else if (command2 == As02LcModuleStatus.ModuleVersion)
                    dataLength = 2;
                MyResult moduleStatus = ((As02lcCommunication)MyModuleCommunication).GetModuleStatus(command2, dataLength, out List<ushort> dataList1);
                if (moduleStatus.Result)
                {
                    if (command2 == As02LcModuleStatus.ChannelOutput || command2 == As02LcModuleStatus.ChannelTareWeight)
                    {
                        // Words w0..w3 become two floats, from the pairs (w1, w0) and (w3, w2);
                        // the later word of each pair is passed first, the same order
                        // ParameterSettingUpload uses for fl32.
                        for (int index = 0; index < 2; ++index)
                            dataList.Add((object)Tool.ConvertUshortToFloat(dataList1[index * 2 + 1], dataList1[index * 2]));
                    }
                    else if (command2 == As02LcModuleStatus.ModuleVersion)
                    {
                        // Version words are passed on raw; GetModuleVersion in the base class
                        // turns them into a number.
                        dataList.Add((object)dataList1[0]);
                        dataList.Add((object)dataList1[1]);
                    }
                    else
                    {
                        dataList.Add((object)dataList1[0]);
                    }
                }
                return moduleStatus;
            }
            return (MyResult)null;
        }

        /// <summary>
        /// Word counts read by ParameterSettingUpload: 18 for a channel parameter block and 41 for
        /// a calibration parameter block; the channel block is followed by a separately read
        /// decimal-point word.
        /// </summary>
        private static readonly int MODULE_PARAMETER_SETTING_LENGTH = 18;
        private static readonly int MODULE_CALIBRATION_PARAMETER_SETTING_LENGTH = 41;

        public override MyResult GetModuleParameterSettingCommandDecimalPoint(DataSource dataSource, out List<ushort> dataList)
        {
            return ((As02lcCommunication)MyModuleCommunication).GetModuleParameterSettingCommandDecimalPoint(dataSource, out dataList);
        }

        protected override MyResult SetUserCommand(object command, DataSource dataSource)
        {
            // A null or non-enum command leaves the base code at 0.
            ushort num = 0;
            if (command != null && command is As02LcCalibrationCR201Command)
                num = (ushort)(As02LcCalibrationCR201Command)command;
            // Channel 1 and all other sources send the enum value as is. On the three channel 2
            // sources, calibration start and finish and the flash write keep their code, the three
            // tare-weight commands add 3 and every other command adds 20, so a command with value
            // N goes out as N + 20.
            switch (dataSource)
            {
                case DataSource.CalibrationParameterSettingChannel2:
                case DataSource.CalibrationProcessChannel2:
                case DataSource.ParameterSettingChannel2:
                    switch ((As02LcCalibrationCR201Command)command)
                    {
                        case As02LcCalibrationCR201Command.StartCalibration:
                        case As02LcCalibrationCR201Command.FinishCalibration:
                        case As02LcCalibrationCR201Command.WriteFlashSettingFunction:
                            break;
                        case As02LcCalibrationCR201Command.StartTareWeightAdjustment:
                        case As02LcCalibrationCR201Command.FinishTareWeightAdjustment:
                        case As02LcCalibrationCR201Command.CancelTareWeightAdjustment:
                            num += 3;
                            break;
                        default:
                            num += 20;
                            break;
                    }
                    break;
            }
            return ((As02lcCommunication)MyModuleCommunication).SetUserCommand(num);
        }

        protected override MyResult ParameterSettingDownload(IGroupBase group)
        {
            // The group's Id is taken directly as the DataSource, so group Ids must match
            // DataSource values.
            ushort num1 = ((ISub1Group)group).Id;
            DataSource currentDataSource = (DataSource)num1;
            currentDataSource = (DataSource)num1;
            List<ushort> dataList = new List<ushort>();
            ushort num2 = 0;
            // Words are appended in the order of the group's parameter list, and
            // ParameterSettingUpload unpacks them in that same order.
            foreach (uint paramNo in ((IGroupBase)((ISub1Group)group)).ParamNo.SplitParamNoToList())
            {
                uint itemParamNo = paramNo;
                IDdfParameterValue ddfParameterValue = this.DdfParameterValueList.FirstOrDefault<IDdfParameterValue>((Func<IDdfParameterValue, bool>)(x => (int)x.Param_N == (int)itemParamNo));
                if (ddfParameterValue.Type == "s16" || ddfParameterValue.Type == "u16")
                {
                    // s16 text is parsed as a signed value and reinterpreted bit for bit, so -1
                    // becomes 0xFFFF; u16 text outside 0..65535 makes Convert.ToUInt16 throw
                    // OverflowException.
                    ushort num3 = ddfParameterValue.Type == "s16" ? unchecked((ushort)Convert.ToInt16(ddfParameterValue.GetValue())) : Convert.ToUInt16(ddfParameterValue.GetValue());
                    // Parameters 68 and 69 are held back from the block as the decimal-point word;
                    // if both appear the later one wins, and if neither appears it stays 0.
                    if (itemParamNo == 68U || itemParamNo == 69U)
                        num2 = num3;
                    else
                        dataList.Add(num3);
                }
                else if (ddfParameterValue.Type == "u32" || ddfParameterValue.Type == "fl32")
                {
                    // u32 is sent as an unsigned integer and fl32 as IEEE 754 words, both low word
                    // first.
                    byte[] bytes = ddfParameterValue.Type == "u32" ? BitConverter.GetBytes(Convert.ToUInt32(ddfParameterValue.GetValue())) : BitConverter.GetBytes(float.Parse(ddfParameterValue.GetValue(), (IFormatProvider)CultureInfo.InvariantCulture.NumberFormat));
                    // On a little-endian host 0x12345678 gives the bytes 78 56 34 12, so the words
                    // sent are 0x5678 and then 0x1234.
                    dataList.Add((ushort)((int)bytes[1] << 8 | (int)bytes[0]));
                    dataList.Add((ushort)((int)bytes[3] << 8 | (int)bytes[2]));
                }
                else
                {
                    // Any other DDF type aborts the whole group before anything is written.
                    throw new NotImplementedException();
                }
            }
            // On channel 1 or 2 parameter settings the decimal point is written only after a
            // successful block write; a failed block write returns its own result.
            MyResult result = ((As02lcCommunication)MyModuleCommunication).SetModuleParameterSettingCommand(currentDataSource, dataList);
            dataList.Clear();
            if (result.Result && (currentDataSource == DataSource.ParameterSettingChannel1 || currentDataSource == DataSource.ParameterSettingChannel2))
            {
                dataList.Add(num2);
                MyResult myResult = ((As02lcCommunication)MyModuleCommunication).SetModuleSettingCommandDecimalPoint(currentDataSource, dataList);
                dataList.Clear();
                return myResult;
            }
            return result;
        }

        protected override MyResult ParameterSettingUpload(IGroupBase group)
        {
            ushort num1 = ((ISub1Group)group).Id;
            DataSource currentDataSource = (DataSource)num1;
            currentDataSource = (DataSource)num1;
            int dataLength = 0;
            // Read length by source: 1 word for AlarmAlarmSetting, 18 for the channel blocks, 41
            // for the calibration blocks and 0 for any other source.
            if (currentDataSource == DataSource.AlarmAlarmSetting)
                dataLength = 1;
            else if (currentDataSource == DataSource.ParameterSettingChannel1 || currentDataSource == DataSource.ParameterSettingChannel2)
                dataLength = As02lcDataCommunication.MODULE_PARAMETER_SETTING_LENGTH;
            else if (currentDataSource == DataSource.CalibrationParameterSettingChannel1 || currentDataSource == DataSource.CalibrationParameterSettingChannel2)
                dataLength = As02lcDataCommunication.MODULE_CALIBRATION_PARAMETER_SETTING_LENGTH;
            MyResult parameterSettingCommand = ((As02lcCommunication)MyModuleCommunication).GetModuleParameterSettingCommand(currentDataSource, dataLength, out List<ushort> dataList);
            if (parameterSettingCommand.Result)
            {
                if (currentDataSource == DataSource.ParameterSettingChannel1 || currentDataSource == DataSource.ParameterSettingChannel2)
                {
                    // The decimal-point word is appended only when its read succeeds and returns
                    // data; a failed decimal-point read does not fail the upload.
                    if (((As02lcCommunication)MyModuleCommunication).GetModuleParameterSettingCommandDecimalPoint(currentDataSource, out List<ushort> dataList1).Result && dataList1.Count > 0)
                        dataList?.Add(dataList1[0]);
                }
                // Words are consumed strictly in the group's parameter order, so the appended
                // decimal-point word goes to the last parameter in the list. Download pulls 68 or
                // 69 out of the block, so for both directions to agree that parameter must come
                // last. If the group needs more words than were read, Dequeue throws
                // InvalidOperationException.
                Queue<ushort> temp = new Queue<ushort>((IEnumerable<ushort>)dataList);
                foreach (uint paramNo in ((IGroupBase)((ISub1Group)group)).ParamNo.SplitParamNoToList())
                {
                    uint itemParamNo = paramNo;
                    IDdfParameterValue ddfParameterValue = this.DdfParameterValueList.FirstOrDefault<IDdfParameterValue>((Func<IDdfParameterValue, bool>)(x => (int)x.Param_N == (int)itemParamNo));
                    if (ddfParameterValue.Type == "s16")
                    {
                        // The word is reinterpreted as signed, so values above 32767 read as negative.
                        short result = unchecked((short)temp.Dequeue());
                        // Hex formatting keeps the 16-bit width, so -1 is stored as FFFF.
                        ddfParameterValue.SetValue(result.ToString("X"));
                    }
                    else if (ddfParameterValue.Type == "u16")
                    {
                        // Parsing the word's own text always succeeds; the value is stored as hex,
                        // so 255 becomes FF.
                        if (ushort.TryParse(temp.Dequeue().ToString(), out ushort result))
                            ddfParameterValue.SetValue(result.ToString("X"));
                    }
                    else if (ddfParameterValue.Type == "u32")
                    {
                        ushort num2 = temp.Dequeue();
                        // The first word is the low half: words 0x5678 and 0x1234 give 0x12345678,
                        // stored as 12345678.
                        uint num3 = (uint)((int)temp.Dequeue() << 16 | (int)num2);
                        ddfParameterValue.SetValue(num3.ToString("X"));
                    }
                    else if (ddfParameterValue.Type == "fl32")
                    {
                        ushort num4 = temp.Dequeue();
                        float num5 = Tool.ConvertUshortToFloat(temp.Dequeue(), num4);
                        ddfParameterValue.SetValue(num5.ToIEEE754HexString());
                    }
                    else
                    {
                        throw new NotImplementedException();
                    }
                }
            }
            return parameterSettingCommand;
        }

        protected override MyResult IsCorrectDevice()
        {
            MyResult myResult1 = new MyResult();
            MyResult moduleStatus = this.GetModuleStatus((object)As02LcModuleStatus.ModuleSeries, out List<object> dataList);
            if (moduleStatus.Result)
            {
                // A series word of 800 is the only value accepted; any other value returns a new
                // MyResult with Result left at its default.
                MyResult myResult2 = !((ushort)dataList[0] == (ushort)800) ? new MyResult() : new MyResult()
                {
                    Result = true
                };
                return myResult2;
            }
            return moduleStatus;
        }

        protected override MyResult ParameterSettingDownloadAll()
        {
            // Both checks fail before any module traffic, and an invalid connector setting reports
            // UserInterface.ErrorMessage rather than the tuple's text.
            if (this.MyNodeOperator == null)
                return MyResult.Failure("NodeOperator is null");
            (bool, string) valueTuple = ((NodeOperator)this.MyNodeOperator).ConnectorSetting.IsSettingValid();
            if (!valueTuple.Item1)
                return MyResult.Failure(UserInterface.ErrorMessage);
            // Entries with Id 0 to 3 in the hardware-configuration download info are flagged for
            // download; Ids with no entry are skipped.
            for (int id = 0; id < 4; ++id)
            {
                ParameterInfo parameterInfo = Enumerable.FirstOrDefault<ParameterInfo>((IEnumerable<ParameterInfo>)this.MyNodeOperator.AsPacketHWCONFIGDownload().CpuSlotInfo.ParameterInfoList, (Func<ParameterInfo, bool>)(x => (int)x.Id == id));
                if (parameterInfo != null)
                    parameterInfo.IsDownload = true;
            }
            AsStructureGetDeviceDataAndCheck AsStructureGetDeviceDataAndCheck = this.MyNodeOperator.GetAsStructureDeviceDataAndCheck(((NodeOperator)this.MyNodeOperator).GetMainModuleBase());
            SolsaVel.Common.Utility.ReferenceBool IsCanceled = new SolsaVel.Common.Utility.ReferenceBool()
            {
                Value = false
            };
            SolsaVel.Common.Communication.Protocol.AS.AsSeriesInfo asSeriesInfo = this.MyNodeOperator.AsPacketHWCONFIGDownload();
            // The device check does not compare CPU firmware and DDF versions, and its isStopPlc
            // output is passed on to the download.
            MyResult result1 = this.MyModuleCommunication.CheckDeviceAndGetDataForLC(AsStructureGetDeviceDataAndCheck, asSeriesInfo, false, out bool isStopPlc);
            if (!result1.Result)
                return result1;
            // On a matching device with version 1.04 or later the Blocker 4257 override is sent
            // first. Its result is not checked, and a failed device or version read just skips it.
            if (this.IsCorrectDevice().Result)
            {
                MyResult<double> moduleVersion = this.GetModuleVersion();
                if (moduleVersion.Result && moduleVersion.ReturnValue >= 1.04)
                    this.SetBlocker4257Command(Blocker4257StatusCommand.Override);
            }
            bool? nullable = new bool?(isStopPlc);
            return this.MyModuleCommunication.DownloadAllParameter(AsStructureGetDeviceDataAndCheck, asSeriesInfo, IsCanceled, nullable);
        }

        protected override MyResult SetBlocker4257Command(Blocker4257StatusCommand command)
        {
            return ((As02lcCommunication)MyModuleCommunication).Set4257BlockCommand((ushort)command);
        }
    }
}
