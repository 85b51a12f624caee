/*
 * Turns a monitor-table list from XML into MonitorTable objects with their MonitorItem rows.
 * ParsingMonitorTableList makes one table per child element, ParsingMonitorTable takes the table's
 * name and optional comment from attributes and one item per child, and ParsingMonitorItem builds
 * each item's source path, name, address, data type and display format. Every table and item gets
 * a fresh GlobalId, so parsing the same XML twice yields distinct identities.
 * SetDisplayBitAnsSizeUnitByDataType runs last and, for known data types, overrides the width and
 * size unit derived from the address.
 */
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Monitor.Model;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Tag.Type;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Tag;

namespace PelreLin.DranoVel.IspProgramming.Converter
{
    [Export(typeof(MonitorTableParser))]
    public class MonitorTableParser
    {
        #region field, ctor
        /// <summary>
        /// Worksheet name that both a bracketed "Global" owner and a bare "GlobalVar" object name
        /// are mapped to, so global items share one source prefix.
        /// </summary>
        public static string UniformGlobalVarWorkSheetName => "Global__Variables";
        public MonitorTableParser() { }
        #endregion

        #region main method

        public List<MonitorTable> ParsingMonitorTableList(XElement monitorTableListElement, ProgrammingProject project, AddressManager addressManager)
        {
            var monitorTableList = new List<MonitorTable>();

            foreach (XElement monitorTableElement in monitorTableListElement.Elements())
            {
                monitorTableList.Add(this.ParsingMonitorTable(monitorTableElement, project, addressManager));
            }

            return monitorTableList;
        }

        public MonitorTable ParsingMonitorTable(XElement monitorTableElement, ProgrammingProject project, AddressManager addressManager)
        {
            // GRP_NAME is required, since its Value is read without a null check; a missing SW_CMT
            // gives an empty comment.
            var monitorTable = new MonitorTable(project)
            {
                Name = monitorTableElement.Attribute("GRP_NAME").Value,
                Comment = monitorTableElement.Attribute("SW_CMT")?.Value ?? "",
                GlobalId = Guid.NewGuid(),
                IsHidden = false
            };

            foreach (XElement monitorItemElement in monitorTableElement.Elements())
            {
                monitorTable.MonitorItemList.Add(this.ParsingMonitorItem(monitorItemElement, project, addressManager));
            }

            return monitorTable;
        }

        public MonitorItem ParsingMonitorItem(XElement monitorItemElement, ProgrammingProject project, AddressManager addressManager)
        {


            string source, name;

            // OBJNAME of the form name[Owner] becomes Owner.name, e.g. "Main[Global]" gives
            // "Global__Variables.Main" and "Run[Task1]" gives "Task1.Run"; the last character
            // after '[' is dropped as the closing bracket.
            if (monitorItemElement.Attribute("OBJNAME").Value.Contains("["))
            {
                var sourceSpilt = monitorItemElement.Attribute("OBJNAME").Value.Split('[');

                if (sourceSpilt[1].Substring(0, sourceSpilt[1].Length-1) == "Global")
                {
                    source = UniformGlobalVarWorkSheetName + "." + sourceSpilt[0];
                }
                else
                {
                    source = sourceSpilt[1].Substring(0, sourceSpilt[1].Length - 1) + "." + sourceSpilt[0];
                }
            }
            else
            {
                // Without brackets the object name is used as is, except GlobalVar, which becomes
                // the uniform global worksheet name.
                var sourceTmp = monitorItemElement.Attribute("OBJNAME").Value;
                if (sourceTmp == "GlobalVar")
                {
                    sourceTmp = UniformGlobalVarWorkSheetName;
                }
                source = sourceTmp;
            }

            // A dotted VARNAME is split at its last dot: the part before it extends the source and
            // the last segment is the name, e.g. source "Main" with "st.sub.b" gives source
            // "Main.st.sub" and name "b".
            if (monitorItemElement.Attribute("VARNAME").Value.Contains("."))
            {
                var nameSpilt = monitorItemElement.Attribute("VARNAME").Value.Split('.');

                source = source + "." + monitorItemElement.Attribute("VARNAME").Value.Substring(0, monitorItemElement.Attribute("VARNAME").Value.Length - nameSpilt.Last().Length-1) ;
                name = nameSpilt.Last();
            }
            else
            {
                //Bit
                name = monitorItemElement.Attribute("VARNAME").Value;
            }

            var result = new MonitorItem(project, null)
            {
                Source = source,
                Name = name,
                Value = string.Empty,
                IsCheck = false,
                IsLock = false,
                Address = monitorItemElement.Attribute("DEVNAME")?.Value,
                GlobalId = Guid.NewGuid(),
                DateTypeIndex = 0,
                ImagePath = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Commission/unlock.png"
            };

            // WORD is the default width; it may become BOOL below and can be replaced again by the
            // data-type mapping at the end.
            result.DisplayBit = Programming.Utility.Conversion.DisplayBit.WORD;

            // SizeUnit is taken from the parsed address only when DEVNAME is present and
            // validates; otherwise it stays unset at this point.
            if (addressManager.ValidateAddressFormat(result.Address, out Addressing addressInfo))
            {
                result.SizeUnit = addressInfo?.SizeUnit.ToString();
            }

            if (!result.IsVariable)
            {
                // For items whose IsVariable is false, a plain X unit, or an XW or XD unit whose
                // address contains a dot, is shown as BOOL.
                if ((result.SizeUnit == "X") || (result.SizeUnit == "XW" && result.Address.Contains(".")) || (result.SizeUnit == "XD" && result.Address.Contains(".")))
                {
                    // 轉成bit
                    result.DisplayBit = Programming.Utility.Conversion.DisplayBit.BOOL;
                }
            }

            // DataType is set only when the project's VarTypeParser recognizes the DEVTYPE text;
            // DEVTYPE and DEVRAD must both be present, as their Value is read without a null
            // check.
            if (project.ProgrammingFactory.VarTypeParser.TryGetVariableTableType(monitorItemElement.Attribute("DEVTYPE").Value, out BaseType dataType))
            {
                result.DataType = dataType;
            }

            var devRad = monitorItemElement.Attribute("DEVRAD").Value;
            // DEVRAD names are matched through EqualsIgnoreCase; an empty or unrecognized value
            // leaves DisplayFormat as MonitorItem had it.
            if (!string.IsNullOrEmpty(devRad))
            {
                if (devRad.EqualsIgnoreCase("SignedDecimal"))
                {
                    result.DisplayFormat = Programming.Utility.Conversion.DisplayFormat.Decimal;
                }
                else if (devRad.EqualsIgnoreCase("UnsignedDecimal"))
                {
                    result.DisplayFormat = Programming.Utility.Conversion.DisplayFormat.UnsignDecimal;
                }
                else if (devRad.EqualsIgnoreCase("Hexadecimal"))
                {
                    result.DisplayFormat = Programming.Utility.Conversion.DisplayFormat.Hexadecimal;
                }
                else if (devRad.EqualsIgnoreCase("Binary"))
                {
                    result.DisplayFormat = Programming.Utility.Conversion.DisplayFormat.Binary;
                }
                else if (devRad.EqualsIgnoreCase("ASCII"))
                {
                    result.DisplayFormat = Programming.Utility.Conversion.DisplayFormat.ASCII;
                }
                else if (devRad.EqualsIgnoreCase("Automatically"))
                {
                    result.DisplayFormat = Programming.Utility.Conversion.DisplayFormat.Auto;
                }
            }

            // Runs after the address-based steps so a known data type wins: a DINT item ends with
            // DisplayBit DWORD and SizeUnit "D" whatever unit its address gave.
            SetDisplayBitAnsSizeUnitByDataType(result);

            return result;
        }

        private void SetDisplayBitAnsSizeUnitByDataType(MonitorItem monitorItem)
        {
            if(monitorItem.DataType == null)
            {
                return;
            }

            // Matching is on the exact ToString text; data types not listed keep the width and
            // unit set earlier.
            switch (monitorItem.DataType.ToString())
            {
                case "BOOL":
                    monitorItem.DisplayBit = Programming.Utility.Conversion.DisplayBit.BOOL;
                    monitorItem.SizeUnit = "X";
                    break;
                case "INT":
                case "WORD":
                    monitorItem.DisplayBit = Programming.Utility.Conversion.DisplayBit.WORD;
                    monitorItem.SizeUnit = "W";
                    break;
                case "DINT":
                case "DWORD":
                case "REAL":
                    monitorItem.DisplayBit = Programming.Utility.Conversion.DisplayBit.DWORD;
                    monitorItem.SizeUnit = "D";
                    break;
                case "LINT":
                case "LREAL":
                case "LWORD":
                    monitorItem.DisplayBit = Programming.Utility.Conversion.DisplayBit.LWORD;
                    monitorItem.SizeUnit = "L";
                    break;
            }
        }
        #endregion
    }
}
