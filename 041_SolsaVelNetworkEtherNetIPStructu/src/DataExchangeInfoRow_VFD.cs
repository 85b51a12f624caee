/*
 * Builds one remote-axis data-exchange row from a flat list of configuration entries, or copies an
 * existing row. The first constructor takes the slice of entries for the row's direction and
 * splits it into a first half of name entries and a second half of value entries. It then sets the
 * base Quantity to a byte count, taken from assembly member sizes or from the value entries'
 * parameter sizes. The copy constructor rebuilds every entry as a new ConfigData, so the copy
 * shares no entries with its source. GetRemoteAddress reads only the first name entry.
 */
using System;
using System.Linq;

using SolsaVel.Common.Utility;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.Network.EtherNetIP.Structure
{
    public class DataExchangeInfoRow_VFD : DataExchangeInfoRowBase, IDataExchangeInfoRow_VFD
    {
        public override DataExchangeRemoteRowType RemoteRowType => DataExchangeRemoteRowType.RemoteAxisRow;
        public bool IsReadOnly { get; private set; }
        public BindingListEx<ConfigData> ConfigNameList { get; }
        public BindingListEx<ConfigData> ConfigValueList { get; }

        public DataExchangeInfoRow_VFD(
            bool isReadOnly, 
            decimal tToOsize,
            decimal oToTsize,
            BindingListEx<ConfigData> configDataList, 
            DataExchangeInfoRowTypeOptions rowType,
            IConnectionNBase connectionNBase,
            Action<string, string, string, string> showMessageNotify) : base(rowType, connectionNBase, showMessageNotify)
        {
            IsReadOnly = isReadOnly;
            var tempConfigDataList = new BindingListEx<ConfigData>();

            // Output rows take the leading tToOsize entries. Other rows take the oToTsize entries
            // that follow, starting at index tToOsize, or at 0 when tToOsize is zero. For example,
            // an input row with tToOsize 4 and oToTsize 6 takes indices 4 to 9, so configDataList
            // must hold at least tToOsize + oToTsize entries.
            if (rowType == DataExchangeInfoRowTypeOptions.Output)
            {
                if (tToOsize != 0)
                {
                    for (int i = 0; i < tToOsize; i++)
                    {
                        tempConfigDataList.Add(configDataList[i]);
                    }
                }
            }
            else
            {
                if (tToOsize == 0)
                {
                    // Convert.ToInt32 on a decimal rounds to the nearest integer rather than
                    // truncating, so fractional sizes move the slice bounds.
                    for (int i = Convert.ToInt32(tToOsize); i < Convert.ToInt32(oToTsize); i++)
                    {
                        tempConfigDataList.Add(configDataList[i]);
                    }
                }
                else
                {
                    if (tToOsize != 0)
                    {
                        for (int i = Convert.ToInt32(tToOsize); i < (Convert.ToInt32(tToOsize) + Convert.ToInt32(oToTsize)); i++)
                        {
                            tempConfigDataList.Add(configDataList[i]);
                        }
                    }
                }
            }
      
            // Every entry of configDataList gets its current Value passed as all three arguments
            // of UpdateValueAndRange, not only the entries kept in the slice, so entries of the
            // other direction change as well.
            if (isReadOnly)
            {
                foreach (ConfigData cd in configDataList)
                {
                    cd.UpdateValueAndRange(cd.Value, cd.Value, cd.Value);
                }
            }
            
            Int32 constNum = tempConfigDataList.Count;

            ConfigNameList = new BindingListEx<ConfigData>();
            ConfigValueList = new BindingListEx<ConfigData>();
            // With an odd count the extra entry goes to the value list: 5 entries give names at 0
            // and 1 and values at 2, 3 and 4.
            for (int i = 0; i < (constNum / 2); i++)
            {
                ConfigNameList.Add(tempConfigDataList[i]);
            }

            for (int i = constNum / 2; i < constNum; i++)
            {
                ConfigValueList.Add(tempConfigDataList[i]);
            }

            int totalBit = 0;
            // In AssemN format the member sizes of this direction's assembly are summed as bits
            // and turned into whole bytes by integer division, so 20 bits give 2. When the format
            // object is not an IAssemN, the total stays 0.
            if (connectionNBase.TargetConfigFormatField == ConnectionManager_ConnectionN_Format.AssemN)
            {
                if (rowType == DataExchangeInfoRowTypeOptions.Output)
                {
                    if (connectionNBase.TtoOFormat is IAssemN TtoO)
                    {
                        foreach (IAssemNMember assemMember in TtoO.MemberList)
                        {
                            totalBit += assemMember.Size.Value;
                        }
                    }
                }
                else
                {
                    if (connectionNBase.OtoTFormat is IAssemN OtoT)
                    {
                        foreach (IAssemNMember assemMember in OtoT.MemberList)
                        {
                            totalBit += assemMember.Size.Value;
                        }                        
                    }
                }

                totalBit /= 8;
            }
            else
            {
                // Outside AssemN format only value-half entries that carry a parameter add their
                // DataSize; name entries and entries without a parameter add nothing.
                for (int i = constNum / 2; i < constNum; i++)
                {
                    if (tempConfigDataList[i].IParamN != null)
                    {
                        totalBit += tempConfigDataList[i].IParamN.DataSize;
                    }
                }
            }
            Quantity.UpdateValueAndRange(totalBit, totalBit, totalBit);
        }

        public DataExchangeInfoRow_VFD(IDataExchangeInfoRow_VFD dataExchangeInfoRow) : base(dataExchangeInfoRow)
        {
            IsReadOnly = dataExchangeInfoRow.IsReadOnly;
            ConfigNameList = new BindingListEx<ConfigData>();
            ConfigValueList = new BindingListEx<ConfigData>();
            // Each source entry becomes a new IntegralType ConfigData. Entries without a parameter
            // are built from their Value, Max and Min, entries with one are built from the
            // parameter, and Value is then assigned from the source in both cases.
            foreach (var item in dataExchangeInfoRow.ConfigNameList)
            {
                ConfigData temp = null;
                if (item.IParamN == null)
                {
                    temp = new ConfigData(ConfigDataType.IntegralType, item.Value, item.Max, item.Min, ShowMessageNotify)
                    {
                        Value = item.Value
                    };
                }
                else
                {
                    temp = new ConfigData(ConfigDataType.IntegralType, item.IParamN, ShowMessageNotify)
                    {
                        Value = item.Value
                    };
                }
                ConfigNameList.Add(temp);
            }

            foreach (var item in dataExchangeInfoRow.ConfigValueList)
            {
                ConfigData temp = null;
                if (item.IParamN == null)
                {
                    temp = new ConfigData(ConfigDataType.IntegralType, item.Value, item.Max, item.Min, ShowMessageNotify)
                    {
                        Value = item.Value
                    };
                }
                else
                {
                    temp = new ConfigData(ConfigDataType.IntegralType, item.IParamN, ShowMessageNotify)
                    {
                        Value = item.Value
                    };
                }

                ConfigValueList.Add(temp);
            }

            // The read-only treatment is applied again to the newly built entries, because they
            // are fresh objects and not the source's entries.
            if (IsReadOnly)
            {
                foreach (ConfigData cd in ConfigNameList)
                {
                    cd.UpdateValueAndRange(cd.Value, cd.Value, cd.Value);
                }

                foreach (ConfigData cd in ConfigValueList)
                {
                    cd.UpdateValueAndRange(cd.Value, cd.Value, cd.Value);
                }
            }
        }

        public override string GetRemoteAddress()
        {
            // 單一設定(非AssemblyN)與 AssemblyN 的格式不同，得多考慮這個。
            if (ConfigNameList.Count == 0)
            {
                return string.Empty;
            }

            // The fallback order is: the raw value as text when there is no parameter, else the
            // first enum Content when the parameter has a non-empty enum list, else the parameter
            // name.
            if (ConfigNameList.First().IParamN == null)
            {
                return ConfigNameList.First().Value.ToString();
            }
            else
            {
                if (ConfigNameList.First().IParamN.EnumN == null)
                {
                    return ConfigNameList.First().IParamN.ParameterName;
                }
                else
                {
                    if (ConfigNameList.First().IParamN.EnumN.EnumList.Any())
                    {
                        return ConfigNameList.First().IParamN.EnumN.EnumList.First().Content;
                    }
                    else
                    {
                        return ConfigNameList.First().IParamN.ParameterName;
                    }
                }
            }
        }

        /// <summary>
        /// This class owns nothing to release here, and the base Dispose is not called.
        /// </summary>
        public override void Dispose()
        {
            
        }
    }
}
