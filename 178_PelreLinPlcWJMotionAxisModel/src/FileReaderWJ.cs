/*
 * Restores the axis pool of an AxisPoolManagerWJ from a saved project in either the XML source
 * code format or the INI format. Both paths first set MasterID, BaudRate, SyncProcuderTime and
 * WorkMode on the manager's AxisPropertiesWJ. They then create each axis through the manager, add
 * it to the pool, and fill it. The XML path hands each pool child element to the axis itself. The
 * INI path parses keys one by one into the axis name, cyclic communication entries and parameter
 * items.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;

using SolsaVel.Common.Utility.IO;

namespace PelreLin.Plc.WJ.Motion.Axis.Model {
    using SolsaVel.Common.Interface.DeviceBase;
    using PelreLin.Component.Motion.Axis.Model;
    using PelreLin.Component.Motion.Axis.Model.FileManager;

    internal class FileReaderWJ : FileReader {
        public FileReaderWJ(AxisPoolManagerWJ manager) : base(manager) { }

        /// <summary>
        /// A missing property attribute leaves the current value unchanged. An attribute that is
        /// present but unparsable sets 0, because TryParse outputs the default on failure.
        /// </summary>
        protected override void RestoreDataFromSourceCode(SourceCodeXmlFormatReader sourceCodeReader) {
            AxisPoolManagerWJ aPoolMgr = _manager as AxisPoolManagerWJ; // 儲放軸動作池管理者
            AxisPropertiesWJ aProps = aPoolMgr.Properties as AxisPropertiesWJ;

            // Properties 區域
            XmlElement propNode = sourceCodeReader.GetPropertiesNode();

            // MasterID
            if (propNode.HasAttribute("MasterID")) {
                ushort.TryParse(propNode.GetAttribute("MasterID"), out ushort v);
                aProps.MasterID = v;
            }

            // BaudRate
            if (propNode.HasAttribute("BaudRate")) {
                ushort.TryParse(propNode.GetAttribute("BaudRate"), out ushort v);
                aProps.BaudRate = v;
            }

            // SyncProcuderTime
            if (propNode.HasAttribute("SyncProcuderTime")) {
                uint.TryParse(propNode.GetAttribute("SyncProcuderTime"), out uint v);
                aProps.SyncProcuderTime = v;
            }

            // WorkMode
            if (propNode.HasAttribute("WorkMode")) {
                ushort.TryParse(propNode.GetAttribute("WorkMode"), out ushort v);
                aProps.WorkMode = v;
            }

            // Pool 區域
            XmlElement axisNode = sourceCodeReader.GetPoolNode();
            if (axisNode.HasChildNodes) {
                // One axis per child element of the pool node, created and added before
                // FromXmlElement fills it.
                foreach (XmlElement axis in axisNode.ChildNodes) {
                    // 建立'軸'
                    var tempAxis = _manager.CreateAxis() as AxisSettingWJ;
                    aPoolMgr.AddAxis(tempAxis);

                    tempAxis.FromXmlElement(axis);
                }
            }
        }

        /// <summary>
        /// In the INI text, the Axis Info section gives the axis count and properties. Axis Group
        /// maps Axis_0, Axis_1 and so on to the section that holds each axis.
        /// </summary>
        protected override void RestoreDataFromSourceCodeIniFormat(string iniData) {
            AxisPoolManagerWJ theMgr = _manager as AxisPoolManagerWJ;
            AxisPropertiesWJ theProps = theMgr.Properties as AxisPropertiesWJ;
            Ini ini;
            int nAxes, nCyclicCom;

            ini = Ini.LoadText(iniData).ReturnValue;

            // 供未來軟體維護版本時需要
            string ddfVer = ini.ReadString("Axis Info", "DDF_Version", "Default Value");

            // 共有幾軸
            nAxes = ini.ReadInteger("Axis Info", "Axis_Number", -1);

            // 設備名稱
            string deviceName = ini.ReadString("Axis Info", "DeviceName", "Default Value");

            // 本設備基本屬性設定
            theProps.MasterID = (ushort)ini.ReadAnyBasicType("Axis Info", "MasterID", (ushort)0);
            // As with MasterID, a missing property key falls back to 0.
            theProps.BaudRate = (ushort)ini.ReadAnyBasicType("Axis Info", "BaudRate", (ushort)0);
            theProps.SyncProcuderTime = (uint)ini.ReadAnyBasicType("Axis Info", "SyncProcuderTime", 0u);
            theProps.WorkMode = (ushort)ini.ReadAnyBasicType("Axis Info", "WorkMode", (ushort)0);

            // 逐軸數設定讀入
            for (int i = 0; i < nAxes; i++) {
                // A missing Axis_Number yields -1, so this loop does not run. An Axis_i key with
                // no section name creates no axis but does not stop the loop.
                string sIniSection;
                string tempS = "Axis_" + i.ToString();
                sIniSection = ini.ReadString("Axis Group", tempS, "Default Value");
                // 軸數值有對應到可配置區時
                if (!(sIniSection.Equals("Default Value"))) {
                    // 建立'軸'
                    var tempAxis = _manager.CreateAxis() as AxisSettingWJ;
                    theMgr.AddAxis(tempAxis);

                    // 讀取單軸內部組態設備
                    var keyList = ini.GetAllKeys(sIniSection);

                    string setValue;
                    string[] strArray;   // 檢查格式用陣列
                    // 軸管理
                    var target_cyclicComData = new List<CyclicComDataWJ>();

                    // Entries gathered from this axis's CheckBox keys. The list is handed to the
                    // cyclic communication group item only in the user-defined parameter branch.
                    foreach (var key in keyList)
                    {
                        setValue = ini.ReadString(sIniSection, key, "Default Value");
                        if (!setValue.Equals("Default Value"))
                        {
                            // Values are comma separated. The CheckBox keys expect at least five
                            // fields, with field 1 as the enable flag.
                            strArray = setValue.Split(',');

                            // 軸的名稱，單獨儲存在物件下，不放在組態管理者下
                            if (key.Equals("Axis_VariableName"))
                            {
                                tempAxis.IdentifierName.RString = setValue;
                            }

                            // 循環通訊參數輸入
                            else if (key.IndexOf("CheckBox:Velocity") == 0)
                            {
                                // A system entry is added only when the flag field is exactly 1.
                                bool enable = strArray.Length >= 5 && strArray[1] == "1";
                                if (enable)
                                    target_cyclicComData.Add(CyclicComDataWJ.GetSystemData(CyclicIndexType.Velocity));
                            }
                            else if (key.IndexOf("CheckBox:Torque") == 0)
                            {
                                bool enable = strArray.Length >= 5 && strArray[1] == "1";
                                if (enable)
                                    target_cyclicComData.Add(CyclicComDataWJ.GetSystemData(CyclicIndexType.Torque));
                            }
                            else if (key.IndexOf("CheckBox:Current") == 0)
                            {
                                bool enable = strArray.Length >= 5 && strArray[1] == "1";
                                if (enable)
                                    target_cyclicComData.Add(CyclicComDataWJ.GetSystemData(CyclicIndexType.Current));
                            }
                            else if (key.Equals("CheckBox:User-defined Parameter"))
                            {
                                bool enable = strArray.Length >= 5 && strArray[1] == "1";
                                // Fields 2 to 4 give index, subindex and length, and unparsable
                                // fields become 0. This entry is added whether or not it is
                                // enabled; the flag goes to SetData instead.
                                ushort.TryParse(strArray[2], out ushort wIndex);
                                ushort.TryParse(strArray[3], out ushort subIndex);
                                ushort.TryParse(strArray[4], out ushort wLength);
                                target_cyclicComData.Add(new CyclicComDataWJ(wIndex, subIndex, wLength));

                                // 傳回迴圈輸入，到list集合中(這個集合是governed by groupviewitem)
                                ((GroupItem_CyclicCommunicationData)tempAxis.GroupItemsMgr
                                    .GetGroupItemByPropName(nameof(GroupItem_CyclicCommunicationData)))
                                    .SetData(target_cyclicComData, enable);
                            }
                            // 參數組態項輸入
                            else
                            {
                                // Matches keys that start with Param2 followed by at least four
                                // digits. Greedy matching leaves the last two of those digits in
                                // pValue. Example: Param20105 gives pValue 05 and index 20005.
                                string regexPattern = @"^(Param" + @"2\d+" +
                                                      @"\d(?<pValue>\d\d))";
                                Match m = Regex.Match(key, regexPattern);

                                // 組態檔參數索引可直取parameterItem.WIndex值
                                if (m.Success) {
                                    uint.TryParse("200" + m.Groups["pValue"].Value, out uint wIndex);
                                    // A key whose index has no parameter item is ignored;
                                    // otherwise the first comma field becomes the item's value.
                                    IDdfParameterValue item = tempAxis.ParameterItemsMgr.GetParameterItemByIndex(wIndex);
                                    item?.SetValue(strArray[0]);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
