/*
 * Builds an in-memory catalogue of parameters from an EDS file read as an INI file.
 * LoadObjectsFromFile walks the MandatoryObjects and ManufacturerObjects sections. LoadParameter
 * reads each object's section and, recursively, its sub-entry sections. The results go into three
 * collections filled together: an ordered list and an index lookup of top-level objects, and a
 * name lookup that also holds sub-entries. The lookup and report methods only read these
 * collections, so they return nothing useful until a file is loaded.
 */
using DevExpress.XtraEditors;
using Utils;
using SolsaVel.Common.Utility.Extension;
using System.Collections.Generic;
using System.Windows.Forms;

namespace EdsParser
{
    public class EdsDataLoader
    {
        /// <summary>
        /// Top-level objects in file order; GetParaInformation reports from this list, so
        /// sub-entries never appear in its output.
        /// </summary>
        private List<ParameterExtend> _paraList = new List<ParameterExtend>();
        /// <summary>
        /// Keyed by object index only; sub-entries are reached through their parent's
        /// SubParameters.
        /// </summary>
        private Dictionary<ushort, ParameterExtend> _paramDictionary = new Dictionary<ushort, ParameterExtend>();
        /// <summary>
        /// Holds top-level objects and sub-entries by name; a top-level name already present makes
        /// Add throw, while a repeated sub-entry name keeps the first one stored.
        /// </summary>
        private Dictionary<string, ParameterExtend> _paramNameDictionary = new Dictionary<string, ParameterExtend>();

        /// <summary>
        /// Loads both sections into the same collections; loading the same file twice throws at the
        /// first repeated index, because Dictionary.Add rejects existing keys.
        /// </summary>
        public void LoadObjectsFromFile(string fileName)
        {
            IniFile ini = new IniFile(fileName);

            LoadSectionObjectsFromFile(ini, "MandatoryObjects");
            LoadSectionObjectsFromFile(ini, "ManufacturerObjects");
        }

        public void LoadSectionObjectsFromFile(IniFile ini, string sectionName)
        {
            string tempStr = string.Empty;
            string supportedObjects = ini.IniReadValue(sectionName, "SupportedObjects");

            uint supportedObjectsNum = 0;
            // A missing or non-numeric SupportedObjects value leaves the count at 0, so the
            // section adds nothing.
            uint.TryParse(supportedObjects, out supportedObjectsNum);

            // Entries are numbered from 1 up to the count, e.g. a count of 3 reads the keys "1",
            // "2" and "3".
            for (uint j = 1; j <= supportedObjectsNum; j++)
            {
                string mandatoryIndex = string.Empty;
                string mandatoryContent = ini.IniReadValue(sectionName, j.ToString());
                int i = mandatoryContent.IndexOf("0x");
                // The text after "0x" is the object's section name, e.g. "0x6040" gives "6040".
                mandatoryIndex = mandatoryContent.Substring(i + 2);

                ParameterExtend pr = LoadParameter(ini, mandatoryIndex);
                _paraList.Add(pr);
                _paramDictionary.Add(pr.Index, pr);
                _paramNameDictionary.Add(pr.ParameterName, pr);

                // Only objects with sub-entries have SubParameters; leaf objects leave it null.
                if (pr.SubParameters != null)
                {
                    foreach (ParameterExtend subPara in pr.SubParameters)
                    {
                        // Sub-entries can share names across objects, so repeated names are
                        // skipped rather than added.
                        if (subPara != null && !_paramNameDictionary.ContainsKey(subPara.ParameterName))
                        {
                            _paramNameDictionary.Add(subPara.ParameterName, subPara);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the sub-entry at position subIndex when the object has sub-entries. A subIndex
        /// of 0xFF, a subIndex past the last sub-entry, or a leaf object returns the object itself,
        /// and an unknown index returns null. E.g. index 0x1018 with subIndex 1 returns the entry
        /// loaded from section "1018sub1".
        /// </summary>
        public ParameterExtend GetParameterByIndex(ushort index, byte subIndex)
        {
            ParameterExtend param = null;

            _paramDictionary.TryGetValue(index, out param);

            if (param != null && param.SubParameters != null)
            {
                if (subIndex != 0xFF && subIndex < param.SubParameters.Count)
                {
                    return (ParameterExtend) param.SubParameters[subIndex];
                }
            }

            return param;
        }

        public ParameterExtend GetParameterByParameterName(string paraName)
        {
            ParameterExtend param = null;
            _paramNameDictionary.TryGetValue(paraName, out param);

            return param;
        }

        /// <summary>
        /// Writes one INI-style block per top-level object, with the index in lowercase hex and no
        /// prefix, e.g. 0x6040 as "[6040]"; sub-entries are not listed, and objects with
        /// sub-entries print their unread fields as empty.
        /// </summary>
        public string GetParaInformation()
        {
            string tempStr = string.Empty;
            for (int i = 0; i < _paraList.Count; i++)
            {
                ParameterExtend para = _paraList[i];

                tempStr += "[" + para.Index.ToString("x") + "]";
                tempStr += "\n";

                tempStr += "ParameterName= " + para.ParameterName;
                tempStr += "\n";

                tempStr += "ObjectType= " + para.ObjectType;
                tempStr += "\n";

                tempStr += "DataType= " + para.DataType;
                tempStr += "\n";

                tempStr += "LowLimit= " + para.LowLimit;
                tempStr += "\n";
                tempStr += "HighLimit= " + para.HighLimit;
                tempStr += "\n";
                tempStr += "AccessType= " + para.AccessType;
                tempStr += "\n";
                tempStr += "DefaultValue= " + para.DefaultValue;
                tempStr += "\n";
                tempStr += "PDOMapping= " + para.PDOMapping;
                tempStr += "\n";
                tempStr += "ObjFlags= " + para.ObjFlags;
                tempStr += "\n";
            }

            return tempStr;
        }

        /// <summary>
        /// Reads one section into a parameter and recurses into a "&lt;section&gt;sub&lt;n&gt;"
        /// section for each sub-entry; the section name, less any sub suffix, is parsed as the hex
        /// object index.
        /// </summary>
        private ParameterExtend LoadParameter(IniFile ini, string sectionName)
        {
            string tempStr = string.Empty;
            ParameterExtend para = new ParameterExtend();

            para.ParameterName = ini.IniReadValue(sectionName, "ParameterName");

            // For a sub-entry section such as "1018sub2", the text before "sub" gives the index,
            // so the sub-entry carries its parent's index 0x1018.
            if (sectionName.IndexOf("sub") > 0)
            {
                string temp = sectionName.Substring(0, sectionName.IndexOf("sub"));
                para.Index = System.Convert.ToUInt16(temp, 16);
            }
            else
            {
                para.Index = System.Convert.ToUInt16(sectionName, 16);
            }
            para.ObjectType = ini.IniReadValue(sectionName, "ObjectType");
            byte subNumber;
            // A missing or invalid SubNumber leaves 0, which treats the object as a leaf.
            byte.TryParse(ini.IniReadValue(sectionName, "SubNumber"), out subNumber);
            para.SubNumber = subNumber;

            if (para.SubNumber == 0)
            {
                para.SubIndex = 0;
                para.DataType = ini.IniReadValue(sectionName, "DataType");
                para.LowLimit = ini.IniReadValue(sectionName, "LowLimit");
                para.HighLimit = ini.IniReadValue(sectionName, "HighLimit");
                para.AccessType = ini.IniReadValue(sectionName, "AccessType");
                para.DefaultValue = ini.IniReadValue(sectionName, "DefaultValue");
                para.PDOMapping = ini.IniReadValue(sectionName, "PDOMapping");
                para.ObjFlags = ini.IniReadValue(sectionName, "ObjFlags");
                // Only leaf entries get an EdsType, built from the DataType code converted by
                // ConvertHexStringToUInt16; objects with sub-entries leave EdsType unset.
                ushort dataType = para.DataType.ConvertHexStringToUInt16();
                para.EdsType = new EdsDataType(dataType);
            }
            else
            {
                para.SubParameters = new List<Parameter>();
                for (byte i = 0; i < para.SubNumber; i++)
                {
                    string subSectionName = sectionName + "sub" + i.ToString();
                    ParameterExtend subPara = LoadParameter(ini, subSectionName);
                    // Overwrites the 0 that the recursive call set for a leaf, so sub-entries get
                    // their positions 0 to SubNumber-1.
                    subPara.SubIndex = i;
                    para.SubParameters.Add(subPara);
                }
            }

            return para;
        }

        /// <summary>
        /// Resolves the names in the given order and leaves out names that are not loaded; when
        /// Debugger.DebugFlag is set, each missing name is shown in a warning box.
        /// </summary>
        public List<ParameterExtend> GetParameterList(List<string> parameterNames)
        {
            List<ParameterExtend> paras = new List<ParameterExtend>();
            foreach (string item in parameterNames)
            {
                ParameterExtend para = null;
                para = GetParameterByParameterName(item);
                if (para != null)
                {
                    paras.Add(para);
                }
                else
                {
                    if (Debugger.DebugFlag)
                        XtraMessageBox.Show(item, UtilsResource.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }

            return paras;
        }
    }
}
