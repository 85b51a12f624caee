/*
 * Restores one EIP VFD exchange entry of the partial EIPData class from a project XML element.
 * LoadXmlForVFD reads, in order, the connection mode, the IO parameter block, the connection path
 * instances, and the read and write blocks. Enum-valued attributes that fail to parse fall back to
 * list index 0. Remote register items are handed, by position, to the entries already present in
 * ReadParaDataList and WriteParaDataList, so those lists must be built before this runs.
 */
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework.Helpers;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.EIP
{
    public partial class EIPData : CommonData
    {






        private void LoadXmlForVFD(XElement subItem1)
        {


            // The mode is only changed when the attribute exists. A value with no matching entry
            // sets SelectedConnectionMode to null through FirstOrDefault.
            if (subItem1.Attribute(DataExchangeTableOpenXMLTag.Connection)?.Value is string connMode)
            {
                this.SelectedConnectionMode = this.ConnectionModeList.FirstOrDefault(conn => conn.CurConnectionMode == connMode);
            }

            var ioParameterSetting = subItem1.Element(DataExchangeTableOpenXMLTag.IO_ParameterSetting);
            // Convert.ToUInt32 of a null string returns 0, so a missing PRI attribute gives an RPI
            // of 0, while non-numeric text throws.
            this.SelectedRPI = Convert.ToUInt32(ioParameterSetting.Attribute(DataExchangeTableOpenXMLTag.PRI)?.Value);

            string multicastStr = ioParameterSetting.Attribute(DataExchangeTableOpenXMLTag.Multicast)?.Value;
            try
            {
                // Enum.Parse throws on a null or unknown name, and the catch then selects index 0.
                // A name that parses but is absent from MulticastList makes FindIndex return -1
                // instead.
                Multicast multicast_enum = (Multicast)Enum.Parse(typeof(Multicast), multicastStr);
                SelectedMulticastIndex = MulticastList.FindIndex(item => item.Value == multicast_enum);
            }
            catch (Exception)
            {
                SelectedMulticastIndex = 0;
            }

            this.SelectedTimeOut = ioParameterSetting.Attribute(DataExchangeTableOpenXMLTag.TimeOut)?.Value;

            string triggerModeStr = ioParameterSetting.Attribute(DataExchangeTableOpenXMLTag.TriggerMode)?.Value;

            try
            {
                // Same parse-or-zero pattern as multicast; a valid name not in TriggerModeList
                // yields index -1.
                TriggerMode triggerMode_enum = (TriggerMode)Enum.Parse(typeof(TriggerMode), triggerModeStr);
                SelectedTriggerModeIndex = TriggerModeList.FindIndex(item => item.Value == triggerMode_enum);
            }
            catch (Exception)
            {
                SelectedTriggerModeIndex = 0;
            }

            string electronicKeyingStr = ioParameterSetting.Attribute(DataExchangeTableOpenXMLTag.ElectronicKeying)?.Value;

            try
            {
                // Same parse-or-zero pattern; a valid name not in ElectronicKeyingList yields
                // index -1.
                ElectronicKeying electronicKeying_enum = (ElectronicKeying)Enum.Parse(typeof(ElectronicKeying), electronicKeyingStr);
                SelectedElectronicKeyingIndex = ElectronicKeyingList.FindIndex(item => item.Value == electronicKeying_enum);
            }
            catch (Exception)
            {
                SelectedElectronicKeyingIndex = 0;
            }
            

            var connectionPathParameter = subItem1.Element(DataExchangeTableOpenXMLTag.ConnectionPathParameter);

            // Each missing instance attribute converts to 0 rather than throwing.
            this.InputInstance = Convert.ToInt32(connectionPathParameter.Attribute(DataExchangeTableOpenXMLTag.InputInstance)?.Value);
            this.OutputInstance = Convert.ToInt32(connectionPathParameter.Attribute(DataExchangeTableOpenXMLTag.OutputInstance)?.Value);
            this.ConfigureInstance = Convert.ToInt32(connectionPathParameter.Attribute(DataExchangeTableOpenXMLTag.ConfigureInstance)?.Value);

            var read = subItem1.Element(DataExchangeTableOpenXMLTag.Read);
            this.ReadLength = Convert.ToUInt32(read.Attribute(DataExchangeTableOpenXMLTag.Length)?.Value);

            var write = subItem1.Element(DataExchangeTableOpenXMLTag.Write);
            this.WriteLength = Convert.ToUInt32(write.Attribute(DataExchangeTableOpenXMLTag.Length)?.Value);

            // Joins the local register name and address, for example "D" and "100" give "D100". A
            // missing element or attribute concatenates as empty text.
            this.ReadLocalReg = read.Element(DataExchangeTableOpenXMLTag.LocalRegister)?.Attribute(DataExchangeTableOpenXMLTag.Name)?.Value +
                                                     read.Element(DataExchangeTableOpenXMLTag.LocalRegister)?.Attribute(DataExchangeTableOpenXMLTag.Address)?.Value;

            var readRemote = read.Element(DataExchangeTableOpenXMLTag.RemoteRegister)?.Descendants(DataExchangeTableOpenXMLTag.Item)?.ToList();

            // The loop is bounded by the existing list, so extra XML items are ignored. Fewer
            // items leave the remaining entries unchanged.
            for (int i = 0; i < ReadParaDataList.Count; i++)
            {
                if (readRemote == null || i >= readRemote.Count)
                    break;

                var item = readRemote[i];

                ReadParaDataList[i].LoadXml(item);
            }

            // With no parameter entries, the remote register shows the ShowInput text instead.
            if (ReadParaDataList.Count == 0)
            {
                ReadRemoteReg = ShowInput;
            }

            this.WriteLocalReg = write.Element(DataExchangeTableOpenXMLTag.LocalRegister)?.Attribute(DataExchangeTableOpenXMLTag.Name)?.Value +
                                                     write.Element(DataExchangeTableOpenXMLTag.LocalRegister)?.Attribute(DataExchangeTableOpenXMLTag.Address)?.Value;

            var writeRemote = write.Element(DataExchangeTableOpenXMLTag.RemoteRegister)?.Descendants(DataExchangeTableOpenXMLTag.Item)?.ToList();

            // Same positional matching as the read side, bounded by WriteParaDataList.
            for (int i = 0; i < WriteParaDataList.Count; i++)
            {
                if (writeRemote == null || i >= writeRemote.Count)
                    break;

                var item = writeRemote[i];

                WriteParaDataList[i].LoadXml(item);
            }

            // With no write parameter entries, the remote register falls back to the ShowOutput
            // text.
            if (WriteParaDataList.Count == 0)
            {
                WriteRemoteReg = ShowOutput;
            }

            // Set unconditionally once every earlier step has completed without throwing.
            this.IsDataFormatSupport = true;
        }


    }
}
