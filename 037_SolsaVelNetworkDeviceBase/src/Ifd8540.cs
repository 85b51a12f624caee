/*
 * Exchanges the module's CPU parameters as blocks of 16-bit words, one block per ParamRWList entry
 * from the DDF. GetCpuParameterInfoList turns each entry into a start address, a word count and
 * the packed words, laying out each parameter by the address gap to the next one.
 * SetCpuParameterByAddress goes the other way, slicing a hex string back into the entry's
 * parameters. Both directions consult IsParameterValueNeedWordSwapOnCommunication, which returns
 * false here. The module returns empty rectangles for its lights, does not support scanning and
 * reports the BluetoothGateway text as its type name.
 */
using RoughProductSeries = SolsaVel.Define.Enum.RoughProductSeries;
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Language;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Drawing;
using SolsaVel.DescriptionFile.DdfParameter;
using SolsaVel.DescriptionFile.Manager;

namespace SolsaVel.Network.DeviceBase
{
    public class Ifd8540 : HardwareConfigurationImp, IAsCpuParameter, IParameterBehavior
    {
        public Ifd8540(
            int deviceId,
            bool isMainModule,
            bool isGroupMaster,
            RoughProductSeries hostDevice
        ) : base(
            deviceId,
            isMainModule,
            isGroupMaster,
            hostDevice
        )
        {
        }
        /// <summary>
        /// Builds one ParameterInfo per ParamRWList entry whose first and last parameters both have
        /// an address. An entry lacking either is dropped, along with the words already gathered
        /// for it. Lookups match Param_N in ParameterBehavior.DdfParameterValueList.
        /// </summary>
        public List<ParameterInfo> GetCpuParameterInfoList()
        {
            var parameterInfoList = new List<ParameterInfo>();
            foreach (var paramRw in DdfInfo.UserDefine.PLC.ParamRWList)
            {
                var paramNoList = paramRw.ParamNo.SplitParamNoToList();
                ParameterInfo parameterInfo = new ParameterInfo();

                // Begin takes the first match for the first number and End the last match for the
                // last number; with a single number both can resolve to the same value.
                IDdfParameterValue ddfParameterValueBegin = ParameterBehavior.DdfParameterValueList
                    .FirstOrDefault(x => x.Param_N == paramNoList.FirstOrDefault());
                IDdfParameterValue ddfParameterValueEnd = ParameterBehavior.DdfParameterValueList
                    .LastOrDefault(x => x.Param_N == paramNoList.LastOrDefault());

                // A missing begin address gives 0 here, but such an entry is dropped below anyway.
                parameterInfo.BeginAddr = (string.IsNullOrWhiteSpace(ddfParameterValueBegin?.Address)) ? 0
                    : ddfParameterValueBegin.Address.ConvertHexStringToUInt32();

                for (int paramNo = 0; paramNo < paramNoList.Count; paramNo++)
                {
                    var ddfParameterValue = ParameterBehavior.DdfParameterValueList
                        .FirstOrDefault(x => x.Param_N == paramNoList[paramNo]) as DdfParameterValue;
                    if (ddfParameterValue != null)
                    {
                        // The last parameter has no next address to bound it, so all of its words
                        // are added.
                        if (paramNo == paramNoList.Count - 1)
                        {
                            var needWordSwap =
                                IsParameterValueNeedWordSwapOnCommunication(ddfParameterValue);
                            var words = ddfParameterValue
                                .GetCommunicationValue(needWordSwap)
                                .ConvertHexStringToWords();
                            parameterInfo.DataList.AddRange(words);
                        }
                        else
                        {
                            IDdfParameterValue nextParameter =
                                ParameterBehavior.DdfParameterValueList.FirstOrDefault(
                                    x => x.Param_N == paramNoList[paramNo + 1]
                                );
                            // When the next parameter is missing or either address is blank, this
                            // parameter adds no words.
                            if (
                                nextParameter != null
                                && !string.IsNullOrWhiteSpace(nextParameter.Address)
                                && !string.IsNullOrWhiteSpace(ddfParameterValue.Address)
                            )
                            {
                                // The slot size in words is the address gap to the next parameter;
                                // for example, 0x100 to 0x103 gives 3 words.
                                var words = new ushort[
                                    nextParameter.Address.ConvertHexStringToInt32()
                                    - ddfParameterValue.Address.ConvertHexStringToInt32()
                                ];
                                var needWordSwap =
                                    IsParameterValueNeedWordSwapOnCommunication(ddfParameterValue);
                                var value = ddfParameterValue
                                    .GetCommunicationValue(needWordSwap)
                                    .ConvertHexStringToWords();
                                // If the value is longer than the slot, a "u8" value keeps its
                                // first words and any other type keeps its last words. So a 4-word
                                // non-u8 value in a 2-word slot keeps words 3 and 4. A value of
                                // equal length is used as is. A shorter value is written at the
                                // front with the rest left zero, so 1 word in a 3-word slot gives
                                // [v, 0, 0].
                                if (value.Length > words.Length)
                                {
                                    if (ddfParameterValue.Type == "u8")
                                    {
                                        Array.Copy(value, 0, words, 0, words.Length);
                                    }
                                    else
                                    {
                                        Array.Copy(
                                            value,
                                            value.Length - words.Length,
                                            words,
                                            0,
                                            words.Length
                                        );
                                    }
                                }
                                else if (value.Length == words.Length)
                                {
                                    words = value;
                                }
                                else
                                {
                                    Array.Clear(words, 0, words.Length);
                                    Array.Copy(value, 0, words, 0, value.Length);
                                }
                                parameterInfo.DataList.AddRange(words);
                            }
                        }
                    }
                }
                if (
                    !string.IsNullOrWhiteSpace(ddfParameterValueEnd?.Address)
                    && !string.IsNullOrWhiteSpace(ddfParameterValueBegin?.Address)
                )
                {
                    // Spans from the first address to the end of the last parameter; for example,
                    // begin 0x100 and end 0x104 with Size 2 gives 6 words. The sum is cast to
                    // ushort.
                    parameterInfo.WordCount =
                        (ushort)(
                            ddfParameterValueEnd.Address.ConvertHexStringToUInt32()
                            + ddfParameterValueEnd.Size
                            - ddfParameterValueBegin.Address.ConvertHexStringToUInt32()
                        );
                    parameterInfo.Id = (int)paramRw.Id;
                    parameterInfoList.Add(parameterInfo);
                }
            }
            return parameterInfoList;
        }

        /// <summary>
        /// Returns an empty rectangle, so no error light area is given.
        /// </summary>
        public override RectangleF GetErrorLight()
        {
            return new RectangleF();
        }

        /// <summary>
        /// Returns an empty rectangle, so no run/stop light area is given.
        /// </summary>
        public override RectangleF GetRunStopLight()
        {
            return new RectangleF();
        }

        /// <summary>
        /// Writes a hex string into the parameters of the ParamRWList entry that contains the
        /// parameter at the given address. Returns false when no parameter has that address, no
        /// entry contains it, or the data is too short for a parameter. Parameters written before a
        /// length failure keep their new values.
        /// </summary>
        public bool SetCpuParameterByAddress(string address, string data, Func<IDdfParameterValue, bool> confirmLoadParam)
        {
            var ddfParameterValues = _parameterDataCreator.GetDdfParameterValuesList().Cast<DdfParameterValue>();
            // Addresses are compared as parsed hex numbers, not as text, and parameters with a
            // blank address are skipped.
            var ddfParameter = ddfParameterValues.FirstOrDefault(
                x => !string.IsNullOrWhiteSpace(x.Address) && x.Address.ConvertHexStringToInt32() == address.ConvertHexStringToInt32());

            if (ddfParameter == null)
            {
                return false;
            }

            var paramRwInfo = DdfInfo.UserDefine.PLC.ParamRWList.FirstOrDefault(
                x => x.ParamNo.SplitParamNoToList().Contains(ddfParameter.Param_N));

            if (paramRwInfo == null)
            {
                return false;
            }

            data = data.Replace("0x", string.Empty);
            var paramNoList = paramRwInfo.ParamNo.SplitParamNoToList();
            var tmpAddressIndex = 0u;

            // Slicing always starts at the entry's first parameter, not at the one found by
            // address, so data must cover the whole entry from its start.
            for (var i = 0; i < paramNoList.Count; i++)
            {
                var dataEdit = ddfParameterValues.FirstOrDefault(x => x.Param_N == paramNoList[i]);
                if (dataEdit == null)
                {
                    continue;
                }

                if (i == 0)
                {
                    // Each parameter takes Size × 4 hex characters, so a Size 2 parameter takes
                    // the first 8 characters.
                    var charSize = dataEdit.Size * 2;
                    if (data.Length < charSize * 2)
                    {
                        return false;
                    }

                    var dataSubStr = data.Substring(0, (int)charSize * 2);

                    var paraminfo = DdfInfo.Parameter.ParameterList.FirstOrDefault(x => x.Id == paramNoList[i]);
                    // A null callback loads every parameter; otherwise a parameter the callback
                    // rejects is skipped and the cursor still advances past it.
                    if (paraminfo == null || confirmLoadParam == null || confirmLoadParam(dataEdit))
                    {
                        // "u8" values are decoded as text and re-encoded to hex. When Field is
                        // "30", this uses UTF-16 through Encoding.Unicode; otherwise it uses the
                        // system default encoding through Encoding.Default.
                        if (paraminfo != null && paraminfo.Type == "u8")
                        {
                            if (paraminfo.Field == 30.ToString())
                            {
                                var tempData = dataSubStr.ConvertHexStringToUnicodeString();
                                var newsetData = System.Text.Encoding.Unicode.GetBytes(tempData).ByteArrayToHexString();
                                SetParamValueToParameterValueSource(dataEdit, newsetData);
                            }
                            else
                            {
                                var tempData = dataSubStr.ConvertHexStringToAnsiString();
                                var newsetData = System.Text.Encoding.Default.GetBytes(tempData).ByteArrayToHexString();
                                SetParamValueToParameterValueSource(dataEdit, newsetData);
                            }
                        }
                        else
                        {
                            SetParamValueToParameterValueSource(dataEdit, dataSubStr);
                        }
                    }
                    // The cursor moves past this parameter even when the callback skipped it, so
                    // later slices stay aligned.
                    tmpAddressIndex += charSize * 2;
                }
                else
                {
                    var paramValuePrev = ddfParameterValues.FirstOrDefault(x => x.Param_N == paramNoList[i - 1]);
                    var addressDiff = ParameterOperator.GetAddressOffset(dataEdit, paramValuePrev);
                    // Before reading, the cursor also moves by the offset GetAddressOffset returns
                    // for this and the previous parameter, scaled by four like the lengths.
                    tmpAddressIndex += (addressDiff * 2) * 2;

                    var charSize = dataEdit.Size * 2;
                    if (tmpAddressIndex + (charSize * 2) > data.Length)
                    {
                        return false;
                    }

                    var dataSubStr = data.Substring((int)tmpAddressIndex, (int)charSize * 2);

                    var paraminfo = DdfInfo.Parameter.ParameterList.FirstOrDefault(x => x.Id == paramNoList[i]);
                    if (paraminfo == null || confirmLoadParam == null || confirmLoadParam(dataEdit))
                    {
                        if (paraminfo != null && paraminfo.Type == "u8")
                        {
                            if (paraminfo.Field == 30.ToString())
                            {
                                var tempData = dataSubStr.ConvertHexStringToUnicodeString();
                                var newsetData = System.Text.Encoding.Unicode.GetBytes(tempData).ByteArrayToHexString();
                                SetParamValueToParameterValueSource(dataEdit, newsetData);
                            }
                            else
                            {
                                var tempData = dataSubStr.ConvertHexStringToAnsiString();
                                var newsetData = System.Text.Encoding.Default.GetBytes(tempData).ByteArrayToHexString();
                                SetParamValueToParameterValueSource(dataEdit, newsetData);
                            }
                        }
                        else
                        {
                            SetParamValueToParameterValueSource(dataEdit, dataSubStr);
                        }
                    }
                    tmpAddressIndex += (charSize * 2);
                }
            }
            return true;
        }
        /// <summary>
        /// Returns SetCommunicationValue's result; the cast expects the parameter to be a
        /// DdfParameterValue.
        /// </summary>
        private bool SetParamValueToParameterValueSource(IDdfParameterValue parameter, string value)
        {
            var needWordSwap = this.IsParameterValueNeedWordSwapOnCommunication(parameter);

            return (parameter as DdfParameterValue).SetCommunicationValue(value, needWordSwap);
        }
        /// <summary>
        /// False for this module, so values are read and written without word swapping in both
        /// directions.
        /// </summary>
        public override bool IsParameterValueNeedWordSwapOnCommunication(IDdfParameterValue val)
        {
            return false;
        }
        public override bool SupportScan
        {
            get { return false; }
        }
        public override string GetModuleTypeName()
        {
            return UserInterface.BluetoothGateway;
        }
    }
}
