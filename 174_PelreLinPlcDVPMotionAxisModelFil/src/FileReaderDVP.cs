/*
 * Loads the DVP axis pool from saved source code, either in XML form or in INI text form, and
 * replaces any axes already held by the manager. In both forms the manager is cleared first. Each
 * entry found then gets a new axis created, added and filled, and it is given a display ID from
 * GetTreeNodeShowID.
 */
using System;
using PelreLin.Component.Motion.Axis.Model;
using System.Xml;
using PelreLin.Component.Motion.Axis.Model.FileManager;
using SolsaVel.Common.Utility.IO;
using System.Text.RegularExpressions;

namespace PelreLin.Plc.DVP.Motion.Axis.Model.FileManager
{
    internal class FileReaderDVP : FileReader
    {
        public FileReaderDVP(AxisPoolManagerDVP manager)
            : base(manager)
        {
        }

        /// <summary>
        /// Each child of the pool node becomes one axis, in document order.
        /// </summary>
        protected override void RestoreDataFromSourceCode(SourceCodeXmlFormatReader sourceCodeReader)
        {
            AxisPoolManagerDVP manager = _manager as AxisPoolManagerDVP;
            AxisPropertiesDVP motherProperties = manager.Properties;

            
            XmlElement propertiesNode = sourceCodeReader.GetPropertiesNode();

            XmlElement targetNode = sourceCodeReader.GetPoolNode();

            // The pool is cleared before parsing, so an empty pool node leaves no axes.
            _manager.RemoveAxes();

            if (targetNode.HasChildNodes)
            {
                int newID = 0;
                foreach (XmlElement deviceNode in targetNode.ChildNodes)
                {
                    IAxisSetting axis = _manager.CreateAxis();
                    AxisSettingDVP dvpAxis = axis as AxisSettingDVP;
                    if (dvpAxis == null)
                    {
                        continue;
                    }
                    // The axis is added before its XML is applied.
                    manager.AddAxis(dvpAxis);
                    dvpAxis.FromXmlElement(deviceNode);
                    // The ID is assigned after FromXmlElement, so it follows the node's position
                    // among the accepted axes, counting from 0.
                    dvpAxis.Id.Value = manager.GetTreeNodeShowID(newID);
                    newID++;

                    
                }
            }
            
        }
        /// <summary>
        /// Axis_Number from the "Axis Info" section sets how many "Axis_&lt;n&gt;" entries are
        /// looked up in "Axis Group". Each entry names the section that holds that axis's
        /// parameters.
        /// </summary>
        protected override void RestoreDataFromSourceCodeIniFormat(string iniData)
        {
            AxisPoolManagerDVP manager = _manager as AxisPoolManagerDVP;
            AxisPropertiesDVP motherProperties = manager.Properties;

            var ini = Ini.LoadText(iniData).ReturnValue;
            // The DDF version is read, but its value is not used.
            ini.ReadString("Axis Info", "DDF_Version", "Default Value");
            // A missing count defaults to -1, so the loop does not run and the pool stays empty.
            Int32 maxAxisCount = ini.ReadInteger("Axis Info", "Axis_Number", -1);
            manager.RemoveAxes();
            string axisGroupString;
            for (int iter = 0; iter < maxAxisCount; iter++)
            {
                const string prefixAxisGroupName = "Axis_";
                axisGroupString = prefixAxisGroupName + iter.ToString();
                string tmpValueString = ini.ReadString("Axis Group", axisGroupString, "Default Value");
                // The string "Default Value" serves as the marker for a missing key, and such
                // entries are skipped.
                if (tmpValueString.Equals("Default Value"))
                    continue;
                string axisSectionName = tmpValueString;
                IAxisSetting axis = _manager.CreateAxis();
                AxisSettingDVP dvpAxis = axis as AxisSettingDVP;
                manager.AddAxis(dvpAxis);

                // The ID uses the slot number, not a running count, so a skipped slot leaves a gap
                // in the IDs.
                dvpAxis.Id.Value = manager.GetTreeNodeShowID(iter);

                foreach (string paramKey in ini.GetAllKeys(axisSectionName))
                {
                    tmpValueString = ini.ReadString(axisSectionName, paramKey, "Default Value");
                    if (tmpValueString.Equals("Default Value"))
                        continue;
                    // Only the first comma-separated field is applied to a parameter, while the
                    // variable name keeps the whole string.
                    string[] tmpValueArray = tmpValueString.Split(',');

                    if(paramKey.Equals("Axis_VariableName"))
                    {
                        dvpAxis.IdentifierName.RString = tmpValueString;
                        continue;
                    }
 
                    // The pattern needs at least four digits after "Param2", and pValue captures
                    // the last two of them. Example: "Param21005" gives "05", which becomes
                    // parameter code 20005.
                    string pattern = @"^(Param2\d+\d(?<pValue>\d\d))";
                    Match match = Regex.Match(paramKey, pattern);
                    if (match.Success)
                    {
                        uint param_code;
                        // If the parse fails, param_code stays 0 and the lookup is made with that
                        // code.
                        uint.TryParse("200" + match.Groups["pValue"].Value, out param_code);

                        var param = dvpAxis.ParameterItemsMgr.GetParameterItemByIndex(param_code);
                        if (param != null)
                        {
                            // Keys whose code has no matching parameter item are ignored.
                            param.SetValue(tmpValueArray[0]);
                        }
                    }
                }
                                 
                
            }
           

         }



    }
}
