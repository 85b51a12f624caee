/*
 * Turns the DUT_NODE children of an XML element into DataType entries and skips any other
 * children. Each node's text is read line by line as key=value pairs, giving a name, a type code
 * and the content lines. The content lines become the type's CodeSection, joined with CRLF. The
 * type code picks a struct, a union or, for any other value, an enum.
 */
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility;

namespace PelreLin.DranoVel.Programming.Converter.ISP
{
    [Export(typeof(DUTParser))]
    public class DUTParser
    {
        public DUTParser()
        {
        }

        public List<DataType> ParsingDUTInfo(XElement dutInfoElement)
        {
            List<DataType> lstDataType = new List<Tag.DataType>();

            foreach (var item in dutInfoElement.Elements())
            {
                if (item.Name == "DUT_NODE")
                {
                    lstDataType.Add(ParsingDUTNode(item));
                }
            }
            return lstDataType;
        }

        private Tuple<string, string, List<string>> ParsingISPDUTInfo(XElement dutNode)
        {
            string nodeName = string.Empty;
            string nodeType = string.Empty;
            List<string> dutElement = null;
            // Lines are matched with Contains and tested in this order, so a line holding both
            // DutName and DutType is taken as the name. A later matching line overwrites an
            // earlier one.
            foreach (var lines in dutNode.Value.Split(new char[] { '\n' }))
            {
                if (lines.Contains("DutName"))
                {
                    // Only the text between the first and second '=' is kept, so "DutName=Motor"
                    // gives "Motor".
                    nodeName = lines.Split(new char[] { '=' })[1];
                }
                else if (lines.Contains("DutType"))
                {
                    nodeType = lines.Split(new char[] { '=' })[1];
                }
                else if (lines.Contains("DutContent"))
                {
                    // Eleven characters is the length of "DutContent=", so the rest of the line is
                    // the content, which is split into lines at a fixed separator token.
                    var line = lines.Substring(11, lines.Length - 11);
                    dutElement = line.Split(new[] { "PLCnnnnnnnewLineAndSubstitudeeeeeeePLC" }, StringSplitOptions.None).ToList();
                }
            }
            
            return Tuple.Create(nodeName, nodeType, dutElement);
        }

        private DataType ParsingDUTNode(XElement dutNode)
        {
            var dut = ParsingISPDUTInfo(dutNode);
            string nodeName = dut.Item1;
            string nodeType = dut.Item2;
            List<string> dutElement = dut.Item3;

            if (nodeType == "0")
            {
                var structType = new StructType();
                return new DataType(nodeName, structType, AccessSpecifier.PUBLIC, false)
                {
                    CodeSection = string.Join("\r\n", dutElement),
                };
            }
            if(nodeType == "2")
            {
                var unionType = new UnionType();

                return new DataType(nodeName, unionType, AccessSpecifier.PUBLIC, false)
                {
                    CodeSection = string.Join("\r\n", dutElement),
                };
            }
            // Any type code other than "0" or "2", including an empty one, yields an enum type.
            var enumType = new EnumType();
            return new DataType(nodeName, enumType, AccessSpecifier.PUBLIC, false)
            {
                CodeSection = string.Join("\r\n", dutElement),
            };
        }
    }
}
