/*
 * Reads a corner XML element into typed settings: two trimmed path attributes, a list of variable
 * kinds with their var types and counts, and a map from kind to var type for axis settings. All
 * parsing happens once in the constructor. The collections are created empty before any XML is
 * read, so a null or partial element still leaves them usable. Items whose type or count fails to
 * parse are dropped without any error.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;


namespace PelreLin.DranoVel.Product.DDF.Parser
{
    /// <summary>
    /// Type by corner
    /// </summary>
    public enum TypeByCornerVariable
    {
        Module,
        BuildInAxis,
        RealAxis,
        VirtualAxis,
        EncoderAxis,
        None,
        // added for 117 (motion controller)
        大變數, 陣列變數
    }

    /// <summary>
    /// For Corner XML content
    /// </summary>
    public class CornerContent
    {
        /// <summary>
        /// Parallel lists filled in step, so index i of each describes the same ITEM element;
        /// VariableList exposes these same instances.
        /// </summary>
        List<TypeByCornerVariable> typeList;
        List<string> varTypeList;
        List<int> numList;

        /// <summary>
        /// required library path
        /// </summary>
        public string RequiredLibPath { get; private set; }

        /// <summary>
        /// compiler configuration path
        /// </summary>
        public string CompilerConfigPath { get; private set; }

        /// <summary>
        /// variable types and number
        /// </summary>
        public Tuple<List<TypeByCornerVariable>, List<string>, List<int>> VariableList;

        /// <summary>
        /// axis setting for variable
        /// </summary>
        public Dictionary<TypeByCornerVariable, string> AxisSettingVariableList;

        public CornerContent(XElement cornerXml)
        {
            typeList = new List<TypeByCornerVariable>();
            varTypeList = new List<string>();
            numList = new List<int>();

            // The tuple wraps the list objects themselves, so items added further down show up
            // through VariableList.
            VariableList = new Tuple<List<TypeByCornerVariable>, List<string>, List<int>>(typeList, varTypeList, numList);
            AxisSettingVariableList = new Dictionary<TypeByCornerVariable, string>();

            // A null element leaves both paths null and both collections empty rather than null.
            if (cornerXml != null)
            {
                RequiredLibPath = cornerXml?.Element(DDFDefine.REQUIREDLIB)?.Attribute(DDFDefine.DEPENDENCYPATH)?.Value?.Trim();
                CompilerConfigPath = cornerXml?.Element(DDFDefine.COMPILER)?.Attribute(DDFDefine.CONFIGPATH)?.Value?.Trim();
                var variableList = cornerXml?.Element(DDFDefine.VARIABLETYPE)?.Elements(DDFDefine.ITEM);

                if (variableList != null && variableList.Any())
                {
                    for (int i = 0; i < variableList.Count(); i++)
                    {
                        string typeStr = variableList.ElementAt(i).Attribute(DDFDefine.TYPE)?.Value?.Trim();
                        string varTypeStr = variableList.ElementAt(i).Attribute(DDFDefine.VARTYPE)?.Value?.Trim();
                        string num = variableList.ElementAt(i).Attribute(DDFDefine.NUMBER)?.Value?.Trim();

                        TypeByCornerVariable typeEnum = TypeByCornerVariable.None;
                        int intNum = 0;

                        // An ITEM is kept only when Type names a member (Enum.TryParse also
                        // accepts a number) and Number is an integer, while VarType may be null.
                        // For example, Type "RealAxis" with Number "4" appends RealAxis, its
                        // VarType and 4 at one shared index.
                        if (Enum.TryParse(typeStr, out typeEnum) && int.TryParse(num, out intNum))
                        {
                            typeList.Add(typeEnum);
                            varTypeList.Add(varTypeStr);
                            numList.Add(intNum);
                        }
                    }
                }

                // Only the first AXISSETTING child of the variable-type element is read; any
                // others are ignored.
                var axisSettingList = cornerXml?.Element(DDFDefine.VARIABLETYPE)?.Elements(DDFDefine.AXISSETTING)?.
                                                 FirstOrDefault()?.Elements(DDFDefine.ITEM);

                if (axisSettingList != null && axisSettingList.Any())
                {
                    for (int i = 0; i < axisSettingList.Count(); i++)
                    {
                        string typeStr = axisSettingList.ElementAt(i).Attribute(DDFDefine.TYPE)?.Value?.Trim();
                        string varTypeStr = axisSettingList.ElementAt(i).Attribute(DDFDefine.VARTYPE)?.Value?.Trim();
                        TypeByCornerVariable typeEnum = TypeByCornerVariable.None;

                        if (Enum.TryParse(typeStr, out typeEnum))
                        {
                            // Dictionary.Add throws ArgumentException when two ITEMs parse to the
                            // same type, so a repeated Type ends construction with an exception.
                            AxisSettingVariableList.Add(typeEnum, varTypeStr);
                        }
                    }
                }
            }
        }


    }
}
