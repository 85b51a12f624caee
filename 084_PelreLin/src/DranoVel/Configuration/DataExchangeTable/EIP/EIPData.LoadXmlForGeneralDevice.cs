/*
 * Copies one saved device element for a general or third-party device into this EIP row:
 * connection mode, I/O parameter settings, connection path, configuration data, and read/write
 * lengths and registers. Each enumerated setting is parsed by name and turned into an index into
 * its option list, falling back to index 0 when the text cannot be parsed or is not listed.
 * IsTagEnable splits the work: with it set, only tags and the shared settings are read; otherwise
 * instances, transport type, transfer formats and register strings are read as well. The option
 * lists, IsTagEnable, DisplayMode and GeneralDevice must already be set before this runs.
 */
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.EIP
{
    public partial class EIPData : CommonData, ICommonData, IEditableObject, ICloneable, INetworkFileInfo
    {
        /// <summary>
        /// stLoadXML 一般裝置、第三方裝置Xml的特性
        /// </summary>
        private void LoadXmlForGeneralorThirdPartyDevice(XElement subItem1)
        {
            // The Connection attribute is optional: if it is missing, SelectedConnectionMode keeps
            // its current value; if it is present but matches no entry, FirstOrDefault yields
            // null.
            string connMode = subItem1.Attribute(DataExchangeTableOpenXMLTag.Connection)?.Value;
            if (connMode != null)
            {
                this.SelectedConnectionMode = this.ConnectionModeList.FirstOrDefault(conn => conn.CurConnectionMode == connMode);
            }

            // The IO_ParameterSetting element is dereferenced below without a null check, so the
            // XML must contain it.
            XElement ioParameterSetting = subItem1.Element(DataExchangeTableOpenXMLTag.IO_ParameterSetting);
            // Convert.ToUInt32 turns a null string into 0, so a missing PRI attribute gives an RPI
            // of 0; non-numeric text throws, and nothing here catches it.
            this.SelectedRPI = Convert.ToUInt32(ioParameterSetting.Attribute(DataExchangeTableOpenXMLTag.PRI)?.Value);
            string multicast = ioParameterSetting.Attribute(DataExchangeTableOpenXMLTag.Multicast)?.Value;
            try
            {
                // Enum.Parse throws on null (attribute missing) and on an unknown name; the catch
                // turns both into index 0. A numeric string such as "7" parses even if 7 is not a
                // defined member, and then the lookup below finds nothing.
                Multicast multicast_enum = (Multicast)Enum.Parse(typeof(Multicast), multicast);
                // FindIndex returns -1 when no option carries the parsed value, which the next
                // check replaces with the first option.
                this.SelectedMulticastIndex = this.MulticastList.FindIndex(item => item.Value == multicast_enum);
                if (this.SelectedMulticastIndex < 0)
                {
                    this.SelectedMulticastIndex = 0; //可能是因為版本或International的關係，從xml匯入的沒有選項，那就先用第一個選項當作預設值
                }
            }
            catch (Exception)
            {
                this.SelectedMulticastIndex = 0; //可能是因為版本或International的關係，從xml匯入的沒有選項，那就先用第一個選項當作預設值
            }
            // The timeout is kept as raw text, and it becomes null when the attribute is missing.
            this.SelectedTimeOut = ioParameterSetting.Attribute(DataExchangeTableOpenXMLTag.TimeOut)?.Value;
            string triggerMode= ioParameterSetting.Attribute(DataExchangeTableOpenXMLTag.TriggerMode)?.Value;
            try
            {
                // Same parse-then-lookup fallback as the multicast setting: a failed parse or an
                // unlisted value both select option 0.
                TriggerMode triggerMode_enum = (TriggerMode)Enum.Parse(typeof(TriggerMode), triggerMode);
                this.SelectedTriggerModeIndex = this.TriggerModeList.FindIndex(item => item.Value == triggerMode_enum);
                if (this.SelectedTriggerModeIndex < 0)
                {
                    this.SelectedTriggerModeIndex = 0; //可能是因為版本或International的關係，從xml匯入的沒有選項，那就先用第一個選項當作預設值
                }
            }
            catch (Exception)
            {
                this.SelectedTriggerModeIndex = 0; //可能是因為版本或International的關係，從xml匯入的沒有選項，那就先用第一個選項當作預設值
            }

            string electronicKeying = ioParameterSetting.Attribute(DataExchangeTableOpenXMLTag.ElectronicKeying)?.Value;
            try
            {
                // Electronic keying follows the same pattern and falls back to option 0.
                ElectronicKeying electronicKeying_enum = (ElectronicKeying)Enum.Parse(typeof(ElectronicKeying), electronicKeying);
                this.SelectedElectronicKeyingIndex = this.ElectronicKeyingList.FindIndex(item => item.Value == electronicKeying_enum);
                if (this.SelectedElectronicKeyingIndex < 0)
                {
                    this.SelectedElectronicKeyingIndex = 0; //可能是因為版本或International的關係，從xml匯入的沒有選項，那就先用第一個選項當作預設值
                }
            }
            catch (Exception)
            {
                this.SelectedElectronicKeyingIndex = 0; //可能是因為版本或International的關係，從xml匯入的沒有選項，那就先用第一個選項當作預設值
            }           

            // In tag mode the transport type is not read, so SelectedTransportTypeIndex keeps
            // whatever value it already had.
            if (!this.IsTagEnable)
            {
                string transportType = ioParameterSetting.Attribute(DataExchangeTableOpenXMLTag.TransportType)?.Value;
                try
                {
                    TransportType transportType_enum = (TransportType)Enum.Parse(typeof(TransportType), transportType);
                    this.SelectedTransportTypeIndex = this.TransportTypeList.FindIndex(item => item.Value == transportType_enum);
                    if (this.SelectedTransportTypeIndex < 0)
                    {
                        this.SelectedTransportTypeIndex = 0; //可能是因為版本或International的關係，從xml匯入的沒有選項，那就先用第一個選項當作預設值
                    }
                }
                catch (Exception)
                {
                    this.SelectedTransportTypeIndex = 0; //可能是因為版本或International的關係，從xml匯入的沒有選項，那就先用第一個選項當作預設值
                }
            }

            // ConnectionPathParameter is dereferenced in both modes (the port segment read below),
            // so it must exist even when tags are enabled.
            XElement connectionPathParameter = subItem1.Element(DataExchangeTableOpenXMLTag.ConnectionPathParameter);
            if (!this.IsTagEnable)
            {
                // A missing instance attribute becomes 0 through Convert.ToInt32(null), which
                // overwrites any previous value.
                this.InputInstance = Convert.ToInt32(connectionPathParameter.Attribute(DataExchangeTableOpenXMLTag.InputInstance)?.Value);
                this.OutputInstance = Convert.ToInt32(connectionPathParameter.Attribute(DataExchangeTableOpenXMLTag.OutputInstance)?.Value);
                this.ConfigureInstance = Convert.ToInt32(connectionPathParameter.Attribute(DataExchangeTableOpenXMLTag.ConfigureInstance)?.Value);
            }
            // Port segment enable uses the same fallback to option 0 and is read whether or not
            // tags are enabled.
            string portSegmentStatus = connectionPathParameter.Attribute(DataExchangeTableOpenXMLTag.PortSegementEnable)?.Value;
            try
            {
                PortSegmentStatus portSegementEnable_enum = (PortSegmentStatus)Enum.Parse(typeof(PortSegmentStatus), portSegmentStatus);
                this.SelectedPortSegementEnableIndex = this.PortSegementEnableList.FindIndex(item => item.Value == portSegementEnable_enum);
                if (this.SelectedPortSegementEnableIndex < 0)
                {
                    this.SelectedPortSegementEnableIndex = 0; //可能是因為版本或International的關係，從xml匯入的沒有選項，那就先用第一個選項當作預設值
                }
            }
            catch (Exception)
            {
                this.SelectedPortSegementEnableIndex = 0; //可能是因為版本或International的關係，從xml匯入的沒有選項，那就先用第一個選項當作預設值
            }

            // Unlike the instances, PortNumber and LinkAddress are only written when their
            // attributes exist, so a file without them leaves the current values in place.
            if (connectionPathParameter.Attribute(DataExchangeTableOpenXMLTag.PortNumber)?.Value != null)
            {
                this.PortNumber = Convert.ToInt32(connectionPathParameter.Attribute(DataExchangeTableOpenXMLTag.PortNumber)?.Value);
            }

            if (connectionPathParameter.Attribute(DataExchangeTableOpenXMLTag.LinkAddress)?.Value != null)
            {
                this.LinkAddress = Convert.ToInt32(connectionPathParameter.Attribute(DataExchangeTableOpenXMLTag.LinkAddress)?.Value);
            }

            // The Configure element is optional; without it, or in tag mode, the configuration
            // rows are left untouched.
            XElement configure = subItem1.Element(DataExchangeTableOpenXMLTag.Configure);
            if (!this.IsTagEnable && configure != null)
            {
                if (this.DisplayMode == DisplayModeEnum.THIRD_PARTY_MODE)
                {
                    //第三方產品的位置依序匹配
                    List<XElement> cfgItemList = configure.Descendants(DataExchangeTableOpenXMLTag.Item).ToList();
                    // When the counts agree, XML items are applied to the existing rows by
                    // position. A failure on one item is swallowed so the remaining items still
                    // load.
                    if (this.ConfigDataList.Count == cfgItemList.Count)
                    {
                        for (int i = 0; i < this.ConfigDataList.Count; i++)
                        {
                            try
                            {
                                this.ConfigDataList[i].LoadXml(cfgItemList[i]);
                            }
                            catch {; }
                        }
                    }
                    else
                    {
                        //配置數量有增加，有可能是升版，那就用Key匹配
                        foreach (Configure newData in this.ConfigDataList)
                        {
                            try
                            {
                                // When the counts differ, each existing row looks for the first
                                // XML item with the same ConfigName. Rows with no match keep their
                                // current data, and XML items that match no row are ignored.
                                var xml = cfgItemList.FirstOrDefault(x => x.Attribute(DataExchangeTableOpenXMLTag.ConfigName)?.Value == newData.CfgName);
                                if (xml != null)
                                {
                                    newData.LoadXml(xml);
                                }
                            }
                            catch {; }
                        }
                    }
                }
                else
                {
                    // This value is replaced further down by the number of rows actually built, so
                    // it only holds while the list is being rebuilt.
                    this.ConfigureSize = Convert.ToInt32(configure.Attribute(DataExchangeTableOpenXMLTag.ConfigureSize)?.Value);
                    // The presence of ConfigureType decides below whether non-array items get
                    // their data type from this attribute.
                    string dataType = configure.Attribute(DataExchangeTableOpenXMLTag.ConfigureType)?.Value;
                    bool hasConfigDataType = false;
                    if (dataType != null)
                    {
                        hasConfigDataType = true;
                    }

                    // The existing rows are discarded and rebuilt from the XML, unlike the
                    // third-party branch, which updates rows in place.
                    ConfigDataList = new ObservableCollection<Configure>();
                    IEnumerable<XElement> cfgItems = configure.Descendants(DataExchangeTableOpenXMLTag.Item);
                    bool hasArrayConfig = false;
                    if (cfgItems != null)
                    {
                        var tmpList = cfgItems.ToList();
                        if (tmpList.Count > 0)
                        {
                            //檢查第一筆資料是不是陣列型態
                            Configure tmpData = new Configure()
                            {
                                CanEditCfgValue = true,
                                CfgDataTypeItemList = this.GeneralDevice.CfgDataTypeItemList,
                            };
                            // Only the first item is probed. If it has a name and a nonzero
                            // ByteNumber, every item in the loop below is treated as an array and
                            // expanded.
                            tmpData.LoadXml(tmpList.First());
                            if (!string.IsNullOrEmpty(tmpData.CfgName) && tmpData.ByteNumber != 0)
                            {
                                //符合陣列條件
                                hasArrayConfig = true;
                            }
                        }
                    }

                    foreach (XElement cfgXe in cfgItems)
                    {
                        // These defaults (1 byte, Byte type) remain for whatever LoadXml does not
                        // set from the item.
                        Configure cfgData = new Configure()
                        {
                            CanEditCfgValue = true,
                            ByteNumber = 1,
                            CfgDataTypeItemList = this.GeneralDevice.CfgDataTypeItemList,
                            CfgDataType = this.GeneralDevice.CfgDataTypeItemList.FirstOrDefault(x => x.CurDataType == ConfigureDataType.Byte),
                        };
                        // After LoadXml, the row takes one of three routes: expansion into byte
                        // rows, retyping from ConfigureType, or being added as loaded.
                        cfgData.LoadXml(cfgXe);
                        if (hasArrayConfig)
                        {
                            //可能是陣列
                            List<Configure> expandCfgList = Configure.ToByteArrayExpression(cfgData.GetDataTypeByByteNumber(), cfgData);
                            foreach (Configure tmpData in expandCfgList)
                            {
                                ConfigDataList.Add(tmpData);
                            }
                        }
                        else
                        {
                            // The XML-level data type applies to every non-array item and
                            // overrides the Byte default.
                            if (hasConfigDataType)
                            {
                                //夾在xml裡面的DataType是正確資訊
                                ConfigureDataType dataType_enum = (ConfigureDataType)Enum.Parse(typeof(ConfigureDataType), dataType);
                                cfgData.CfgDataType = cfgData.CfgDataTypeItemList.FirstOrDefault(x => x.CurDataType == dataType_enum);
                                // The byte count is recomputed from the chosen type so that
                                // ByteNumber and CfgDataType stay consistent.
                                cfgData.ByteNumber = cfgData.GetByteNumberByDataType();
                                ConfigDataList.Add(cfgData);
                            }
                            else
                            {
                                //沒夾DataType，配置值有沒有可能超過8bytes?若超過我也無法判斷DataType到底是string、UDINT、還其它型態
                                ConfigDataList.Add(cfgData);
                            }
                        }

                    }
                    //計算顯示的配置大小
                    this.ConfigureSize = ConfigDataList.Count;
                    // Row numbers are refreshed only for a non-empty list, but the total byte
                    // count below is updated even when no items were read.
                    if ((ConfigDataList?.Count > 0))
                    {
                        this.RefreshRowNumber(ConfigDataList);
                    }
                    this.UpdateConfigDataTotalBytes();
                }
            }

            XElement read = subItem1.Element(DataExchangeTableOpenXMLTag.Read);
            // The Read element is dereferenced in both modes and must exist; a missing Length
            // gives 0.
            this.ReadLength = Convert.ToUInt32(read.Attribute(DataExchangeTableOpenXMLTag.Length)?.Value);

            if (!this.IsTagEnable)
            {
                // The input transfer format is read only outside tag mode and falls back to option
                // 0 like the other lists.
                string inputTransferFormat = read.Attribute(DataExchangeTableOpenXMLTag.TransferFormat)?.Value;
                try
                {
                    TransferFormat inputTransferFormat_enum = (TransferFormat)Enum.Parse(typeof(TransferFormat), inputTransferFormat);
                    this.SelectedInputTransferFormatIndex = this.InputTransferFormatList.FindIndex(item => item.Value == inputTransferFormat_enum);
                    if (this.SelectedInputTransferFormatIndex < 0)
                    {
                        this.SelectedInputTransferFormatIndex = 0; //可能是因為版本或International的關係，從xml匯入的沒有選項，那就先用第一個選項當作預設值
                    }
                }
                catch (Exception)
                {
                    this.SelectedInputTransferFormatIndex = 0; //可能是因為版本或International的關係，從xml匯入的沒有選項，那就先用第一個選項當作預設值
                }
            }

            // The Write element is used only outside tag mode, so in tag mode a file without it
            // still loads.
            XElement write = subItem1.Element(DataExchangeTableOpenXMLTag.Write);
            if (!this.IsTagEnable)
            {
                // A missing Length becomes 0 here as well.
                this.WriteLength = Convert.ToUInt32(write.Attribute(DataExchangeTableOpenXMLTag.Length)?.Value);
                
                string outputTransferFormat = write.Attribute(DataExchangeTableOpenXMLTag.TransferFormat)?.Value;
                try
                {
                    // The output transfer format falls back to option 0 when it cannot be parsed
                    // or is not listed.
                    TransferFormat outputTransferFormat_enum = (TransferFormat)Enum.Parse(typeof(TransferFormat), outputTransferFormat);
                    this.SelectedOutputTransferFormatIndex = this.OutputTransferFormatList.FindIndex(item => item.Value == outputTransferFormat_enum);
                    if (this.SelectedOutputTransferFormatIndex < 0)
                    {
                        this.SelectedOutputTransferFormatIndex = 0; //可能是因為版本或International的關係，從xml匯入的沒有選項，那就先用第一個選項當作預設值
                    }
                }
                catch (Exception)
                {
                    this.SelectedOutputTransferFormatIndex = 0; //可能是因為版本或International的關係，從xml匯入的沒有選項，那就先用第一個選項當作預設值
                }
            }

            //讀取Local Register
            if (IsTagEnable)
            {
                // In tag mode the consumed tag comes from the LocalRegister Tag attribute; the
                // null-conditional chain gives null if the element or attribute is missing.
                this.SelectedConsumedTag = read.Element(DataExchangeTableOpenXMLTag.LocalRegister)?.Attribute(DataExchangeTableOpenXMLTag.Tag)?.Value;
            }
            else
            {
                // The register text is Name followed by Address, so "D" and "100" become "D100".
                // Because string concatenation treats null as empty, missing parts yield "" rather
                // than null.
                this.ReadLocalReg = read.Element(DataExchangeTableOpenXMLTag.LocalRegister)?.Attribute(DataExchangeTableOpenXMLTag.Name)?.Value
                    + read.Element(DataExchangeTableOpenXMLTag.LocalRegister)?.Attribute(DataExchangeTableOpenXMLTag.Address)?.Value;
            }

            //讀取Remote Register
            if (IsTagEnable)
            {
                // In tag mode the produced tag is read from the RemoteRegister element under Read.
                this.ProducedTag = read.Element(DataExchangeTableOpenXMLTag.RemoteRegister)?.Attribute(DataExchangeTableOpenXMLTag.Tag)?.Value;

            }
            else if (string.IsNullOrEmpty(this.ReadRemoteReg))
            {
                // Outside tag mode the remote register is not read from XML; it is filled from
                // ShowInput only while empty, so an existing value is kept.
                this.ReadRemoteReg = this.ShowInput;
            }

            //讀取Write Local Register
            if (!this.IsTagEnable)
            {
                // The write-side local register is built in the same Name-then-Address way as the
                // read side.
                this.WriteLocalReg = write.Element(DataExchangeTableOpenXMLTag.LocalRegister)?.Attribute(DataExchangeTableOpenXMLTag.Name)?.Value
                    + write.Element(DataExchangeTableOpenXMLTag.LocalRegister)?.Attribute(DataExchangeTableOpenXMLTag.Address)?.Value;
                //讀取Write Remote Register
                if (string.IsNullOrEmpty(this.WriteRemoteReg))
                {
                    // As on the read side, WriteRemoteReg is taken from ShowOutput only when it is
                    // empty.
                    this.WriteRemoteReg = this.ShowOutput;
                }
            }

            // This line is reached only if none of the uncaught conversions above threw, so a
            // partial load leaves the flag unchanged.
            this.IsDataFormatSupport = true;
        }
    }
}
