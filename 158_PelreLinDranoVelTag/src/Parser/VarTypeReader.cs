/*
 * Turns a PLCopen XML type element into the matching BaseType object. ReadVariableType picks a
 * reader by the element's name, and the array reader calls it again for the element type, so
 * nested arrays are read recursively. Struct and union members are read by the imported
 * VariableReader, which MEF must set before such types are met. The class is exported as a shared
 * part, so one container gives out a single instance. Numeric attributes are parsed with
 * Convert.ToInt32, so a missing attribute or a non-numeric value throws instead of being skipped.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Tag.Parser
{
    /// <summary>
    /// 讀取變數類型
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(VarTypeReader))]
    public class VarTypeReader
    {
        #region Instance
        /// <summary>
        /// MEF builds the part through this parameterless constructor and fills the [Import]
        /// property afterwards, so VariableReader is still null inside the constructor.
        /// </summary>
        public VarTypeReader()
        {
        }

        #endregion

        /// <summary>
        /// Gets or sets imported VariableReader instance.
        /// </summary>
        [Import]
        public VariableReader VariableReader { get; set; }

        /// <summary>
        /// 讀取變數類型
        /// </summary>
        /// <param name="typeNode">類型XML描述ElementNode</param>
        /// <returns>回傳BaseType</returns>
        public BaseType ReadVariableType(XElement typeNode)
        {
            BaseType type = null;

            // Names are compared exactly against the PLCopenXMLTag constants. Any name not listed
            // here, including unknown ones, falls through to the elementary reader.
            if (typeNode.Name == PLCopenXMLTag.Array)
            {
                type = this.ReadArrayType(typeNode);
            }
            else if (typeNode.Name == PLCopenXMLTag.Struct)
            {
                type = this.ReadStructType(typeNode);
            }
            else if (typeNode.Name == PLCopenXMLTag.Union)
            {
                type = this.ReadUnionType(typeNode);
            }
            else if (typeNode.Name == PLCopenXMLTag.Enum)
            {
                type = this.ReadEnumType(typeNode);
            }
            else if (typeNode.Name == PLCopenXMLTag.Derived)
            {
                type = this.ReadDerivedType(typeNode);
            }
            else if (typeNode.Name == PLCopenXMLTag.String || typeNode.Name == PLCopenXMLTag.WString)
            {
                type = this.ReadStringType(typeNode);
            }
            else
            {
                type = this.ReadElementaryType(typeNode);
            }

            return type;
        }

        /// <summary>
        /// 讀取基礎類型
        /// </summary>
        /// <param name="typeNode">ElementNode</param>
        /// <returns>回傳ElementaryType</returns>
        private ElementaryType ReadElementaryType(XElement typeNode)
        {
            ElementaryDataType enumTag;

            // Enum.TryParse is case-sensitive here and its result is ignored. A name that matches
            // no member leaves enumTag at its default, BOOL (value 0). For example, "INT" gives
            // INT but "Int" gives BOOL.
            System.Enum.TryParse(typeNode.Name.ToString(), out enumTag);

            return new ElementaryType(enumTag);
        }

        /// <summary>
        /// 讀取Derived類型
        /// </summary>
        /// <param name="typeNode">ElementNode</param>
        /// <returns>回傳 DerivedType</returns>
        private DerivedType ReadDerivedType(XElement typeNode)
        {
            return new DerivedType(typeNode.Attribute(PLCopenXMLTag.Name).Value);
        }

        /// <summary>
        /// 讀取陣列類型
        /// </summary>
        /// <param name="typeNode">ElementNode</param>
        /// <returns>回傳 ArrayType</returns>
        private ArrayType ReadArrayType(XElement typeNode)
        {
            List<Dimension> dimensionListObject = this.ReadDimensionList(typeNode);
            // Descendants() walks in document order, so First() is the base-type node's direct
            // child type element. A missing or empty base-type node throws here.
            BaseType baseVariableType = this.ReadVariableType(typeNode.Element(PLCopenXMLTag.BaseType).Descendants().First());

            return new ArrayType(dimensionListObject, baseVariableType);
        }

        /// <summary>
        /// 讀取陣列類型下"dimensions"的<dimensionList>..</dimensionList>
        /// </summary>
        /// <param name="typeNode">Dimensions ElementNode</param>
        /// <returns>回傳 Dimension 類別清單</returns>
        private List<Dimension> ReadDimensionList(XElement typeNode)
        {
            // Only direct children with the dimension tag are read, in document order, giving one
            // Dimension per array axis.
            IEnumerable<XElement> dimensionNodes = typeNode.Elements(PLCopenXMLTag.Dimension);
            List<Dimension> dimensionObjectList = new List<Dimension>();

            foreach (XElement dimensionNode in dimensionNodes)
            {
                dimensionObjectList.Add(this.ReadDimension(dimensionNode));
            }

            return dimensionObjectList;
        }

        /// <summary>
        /// 讀取單一的dimension element node
        /// </summary>
        /// <param name="dimensionNode">dimension element node</param>
        /// <returns>回傳 Dimension 類別</returns>
        private Dimension ReadDimension(XElement dimensionNode)
        {
            // The bounds come from the lower and upper attributes. For example, lower="0" and
            // upper="9" give Dimension(0, 9).
            int lower = System.Convert.ToInt32(dimensionNode.Attribute(PLCopenXMLTag.Lower).Value);
            int upper = System.Convert.ToInt32(dimensionNode.Attribute(PLCopenXMLTag.Upper).Value);

            return new Dimension(lower, upper);
        }

        /// <summary>
        /// 讀取Struct類型
        /// </summary>
        /// <param name="typeNode">ElementNode</param>
        /// <returns>回傳 StructType</returns>
        private StructType ReadStructType(XElement typeNode)
        {
            StructType structTypeobj = new StructType();

            IEnumerable<XElement> varNodes = typeNode.Elements(PLCopenXMLTag.Variable);

            foreach (XElement varNode in varNodes)
            {
                // Each member node goes through VariableReader.ReadVariable, and that property is
                // null until MEF fills the import.
                structTypeobj.AddVariable(this.VariableReader.ReadVariable(varNode));
            }

            return structTypeobj;
        }

        /// <summary>
        /// 讀取Union類型
        /// </summary>
        /// <param name="typeNode">ElementNode</param>
        /// <returns>回傳 UnionType</returns>
        private UnionType ReadUnionType(XElement typeNode)
        {
            UnionType unionTypeObj = new UnionType();

            IEnumerable<XElement> varNodes = typeNode.Elements(PLCopenXMLTag.Variable);

            foreach (XElement varNode in varNodes)
            {
                unionTypeObj.AddVariable(this.VariableReader.ReadVariable(varNode));
            }

            return unionTypeObj;
        }

        /// <summary>
        /// 讀取Enum類型
        /// </summary>
        /// <param name="typeNode">ElementNode</param>
        /// <returns>回傳 EnumType</returns>
        private EnumType ReadEnumType(XElement typeNode)
        {
            EnumType enumTypeObj = new EnumType();

            // Descendants finds value elements at any depth below the enum node, and their
            // document order becomes the order of the enum values.
            IEnumerable<XElement> valueNodes = typeNode.Descendants(PLCopenXMLTag.Value);

            foreach (XElement valueNode in valueNodes)
            {
                enumTypeObj.AddValue(this.ReadEnumValue(valueNode));
            }

            return enumTypeObj;
        }

        /// <summary>
        /// 讀取Enum Member的值
        /// </summary>
        /// <param name="valueNode">Value ElementNode</param>
        /// <returns>EnumItem</returns>
        private EnumValue ReadEnumValue(XElement valueNode)
        {
            var enumValue = new EnumValue(valueNode.Attribute(PLCopenXMLTag.Name).Value);
            
            // The value attribute is optional. Without it, ItemValue keeps whatever the EnumValue
            // constructor gave it.
            if (valueNode.Attribute(PLCopenXMLTag.Value) != null)
            {
                enumValue.ItemValue = System.Convert.ToInt32(valueNode.Attribute(PLCopenXMLTag.Value).Value);
            }

            return enumValue;
        }

        /// <summary>
        /// 讀取字串類型
        /// </summary>
        /// <param name="stringTypeElement">字串類型XML描述ElementNode</param>
        /// <returns>字串類型</returns>
        private StringType ReadStringType(XElement stringTypeElement)
        {
            // The length attribute is required for both string kinds.
            int maxStringLength = System.Convert.ToInt32(
                    stringTypeElement.Attribute(PLCopenXMLTag.Length).Value);
            // Only String and WString elements reach this method, so anything other than String is
            // treated as WSTRING.
            if (stringTypeElement.Name == PLCopenXMLTag.String)
            {
                return new StringType(maxStringLength, StringUnit.STRING);
            }
            else
            {
                return new StringType(maxStringLength, StringUnit.WSTRING);
            }
        }
    }
}
