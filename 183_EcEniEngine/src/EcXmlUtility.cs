using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using EcEniEngine.EniGenerator;
using System.Linq;
using System.Collections.Generic;
using EcEniEngine.Xml.Esi;

namespace EcEniEngine
{
    public static class EcXmlUtility
    {
        public enum EOsPlatform
        {
            EUnknown,
            EWindows,
            EUnix,
            EMac
        }


        public static string ToHexBinary(this byte[] data)
        {
            if (data == null)
            {
                return string.Empty;
            }

            string strData = string.Join("", data.Select(bin => bin.ToString("x2")).ToArray());

            return strData;
        }

        /// <summary>
        /// Converts a UInt32 to a string, which includes the hexadecimal number.
        ///  
        /// The number would be formatted like: #x0010
        /// </summary>
        /// <param name="val">Number ot convert to String</param>
        /// <returns>String with hexadecimal number</returns>
        public static string ToHexDec(this uint val)
        {
            string retStr = "#x" + val.ToString("x");
            return retStr;
        }

        /// <summary>
        /// Converts a UInt64 to a string, which includes the hexadecimal number.
        ///  
        /// The number would be formatted like: #x0010
        /// </summary>
        /// <param name="val">Number ot convert to String</param>
        /// <returns>String with hexadecimal number</returns>
        public static string ToHexDec(this ulong val)
        {
            string retStr = "#x" + val.ToString("x");
            return retStr;
        }



        public static void WriteOptionalBoolAttr(XmlWriter writer, string attrName, bool? attrValue)
        {
            if (writer != null && attrValue.HasValue && (attrValue.Value == true))
            {
                EcXmlUtility.WriteOptionalBoolAttr2(writer, attrName, true);
            }
        }

        public static void WriteOptionalBoolAttr2(XmlWriter writer, string attrName, bool? attrValue)
        {
            if ((writer != null) && attrValue.HasValue)
            {
                if((EcEniEngineDefaults.CompatibilityMode == EcEniEngineDefaults.ECompatibilityMode.ETwinCat2)
                    || (EcEniEngineDefaults.CompatibilityMode == EcEniEngineDefaults.ECompatibilityMode.ETwinCat3))
                    writer.WriteAttributeString(attrName, attrValue.Value ? "true" : "false");
                else 
                    writer.WriteAttributeString(attrName, attrValue.Value ? "1" : "0");
            }
        }

        public static void WriteOptionalIntAttr(XmlWriter writer, string attrName, uint? attrValue)
        {
            if ((writer != null) && attrValue.HasValue)
            {
                writer.WriteAttributeString(attrName, attrValue.ToString());
            }
        }

        public static void WriteOptionalIntAttr(XmlWriter writer, string attrName, int? attrValue)
        {
            if ((writer != null) && attrValue.HasValue)
            {
                writer.WriteAttributeString(attrName, attrValue.ToString());
            }
        }

        public static void WriteOptionalHexAttr(XmlWriter writer,
            string attrName,
            uint? attrValue)
        {
            if ((writer != null) && (attrValue.HasValue))
            {
                writer.WriteAttributeString(attrName, EcXmlUtility.ToHexDec(attrValue.Value));
            }
        }

        public static void WriteOptionalStringAttr(XmlWriter writer, string attrName, string attrValue)
        {
            if ((writer != null) && (attrValue != null))
            {
                writer.WriteAttributeString(attrName, attrValue);
            }
        }

        public static void WriteOptionalBoolValue(XmlWriter writer,
            string name,
            bool? value)
        {
            if ((writer != null) && value.HasValue)
            {
                if((EcEniEngineDefaults.CompatibilityMode == EcEniEngineDefaults.ECompatibilityMode.ETwinCat2)
                    || (EcEniEngineDefaults.CompatibilityMode == EcEniEngineDefaults.ECompatibilityMode.ETwinCat3))
                    writer.WriteElementString(name, value.Value ? "true" : "false");
                else
                    writer.WriteElementString(name, value.Value ? "1" : "0");
            }
        }

        public static void WriteXmlComment(XmlWriter writer, string comment)
        {
            if ((writer != null) && !String.IsNullOrEmpty(comment))
            {
                comment = comment.Replace("--", "-");
                writer.WriteComment(comment);
            }
        }
        
        public static void WriteMultiLangText(XmlWriter writer, string name, EcEsiText text)
        {
            if (text == null)
                return;
            foreach (var lang in text.Languages)
            {
                writer.WriteStartElement(name);
                if (lang.LcId > 0 && lang.LcId != 1033)
                    EcXmlUtility.WriteOptionalStringAttr(writer, "LcId", lang.LcId.ToString());
                writer.WriteValue(lang.Text);
                writer.WriteEndElement();
            }
        }

        internal static void ReportEsiError(EcConfigSlave slaveConfig, string msg)
        {
            ReportEsiError(new EcSerializationInfo { SlaveConfiguration = slaveConfig }, null, msg);
        }

        public static void ReportEsiError(IEcSerializationInfo serInfo, XPathNavigator dtNode, string msg)
        {
            string suffix = "";
            if (serInfo == null)
                return;
            if (serInfo.GetSlaveType() != null)
            {
                if (!string.IsNullOrEmpty(serInfo.GetSlaveType()))
                    suffix += string.Format("SlaveType={0}, ", serInfo.GetSlaveType());
            }
            if (!string.IsNullOrEmpty(serInfo.GetXmlSource()) && serInfo.GetXmlSource().ToLower().EndsWith(".xml"))
            {
                var fn = serInfo.GetXmlSource();
                if (serInfo.GetXmlSource().LastIndexOf(System.IO.Path.DirectorySeparatorChar) != -1)
                    fn = serInfo.GetXmlSource().Substring(serInfo.GetXmlSource().LastIndexOf(
                        System.IO.Path.DirectorySeparatorChar) + 1);

                suffix += string.Format("File={0}, ", fn);

                var lineInfo = dtNode as IXmlLineInfo;
                if (lineInfo != null)
                {
                    suffix += string.Format("Line={0}, Position={1}, ", lineInfo.LineNumber, lineInfo.LinePosition);
                }
            }
            suffix = suffix.Trim();
            suffix = suffix.TrimEnd(new[] { ',' });
            suffix = suffix.Trim();
            if (suffix.Length > 0)
                suffix = " (" + suffix + ")";

            serInfo.ReportError(msg, suffix);
        }


        private static string HexDecToCType(string str)
        {
            if (str.Length > 2 && (str[0] == '#' || str[0] == '0') && str[1] == 'x')
            {
                StringBuilder sb = new StringBuilder(str);
                sb.Remove(0, 2);
                return sb.ToString();
            }
            return null;
        }

        /// <summary>
        /// Parses a mulilanguage text node in the ESI
        /// </summary>
        /// <param name="serInfo">Serialization context</param>
        /// <param name="node">The XML structure</param>
        /// <param name="name">The node name</param>
        /// <returns></returns>
        public static string ParseMultiLangText(IEcSerializationInfo serInfo, XPathNavigator node, string name)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(serInfo != null, "ParseMultiLangText: serInfo is null"))
                return null;
            if (DraneZa.Logger.InternalError.AssertArgument(node != null, "ParseMultiLangText: node is null"))
                return null;
            if (DraneZa.Logger.InternalError.AssertArgument(name != null, "ParseMultiLangText: name is null"))
                return null;

            return ParseMultiLangText(node, name, serInfo.GetLanguageTag());
        }

        /// <summary>
        /// Parses a mulilanguage text node in the ESI
        /// </summary>
        /// <param name="node">The XML structure</param>
        /// <param name="name">The node name</param>
        /// <param name="langTag">Language</param>
        /// <returns></returns>
        public static string ParseMultiLangText(XPathNavigator node, string name, string langTag)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(node != null, "ParseMultiLangText: node is null"))
                return null;
            if (DraneZa.Logger.InternalError.AssertArgument(name != null, "ParseMultiLangText: name is null"))
                return null;
            if (DraneZa.Logger.InternalError.AssertArgument(langTag != null, "ParseMultiLangText: langTag is null"))
                return null;
            var t= ParseMultiLangText(node, name);
            if (t == null)
                return null;
            return t.Get(langTag) ?? t.Get(1033);
        }

        /// <summary>
        /// Parses a mulilanguage text node in the ESI
        /// </summary>
        /// <param name="node">The XML structure</param>
        /// <param name="name">The node name</param>
        /// <returns></returns>
        public static EcEsiText ParseMultiLangText(XPathNavigator node, string name)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(node != null, "ParseMultiLangText: node is null"))
                return null;
            if (DraneZa.Logger.InternalError.AssertArgument(name != null, "ParseMultiLangText: name is null"))
                return null;
            if (!node.MoveToFirstChild())
                return null;

            EcEsiText ret = null;
            do
            {
                if (node.Name.Equals(name))
                {
                    var ci = node.GetAttribute("LcId", string.Empty);
                    var text = node.Value;

                    if (ret == null)
                        ret = new EcEsiText();
                    ret.Set(text, ci);
                }
            } while (node.MoveToNext());

            node.MoveToParent(); // go back to parent

            return ret;
        }

        /// <summary>
        /// Parse hexadecimal number string into uint
        /// </summary>
        /// <param name="serInfo">Serialization context</param>
        /// <param name="node">Serialized xml data</param>
        /// <returns>The parsed number or 0 if an exception occured</returns>
        public static uint ParseHexInt(IEcSerializationInfo serInfo, XPathNavigator node)
        {
            if (node == null)
                return 0;
            return ParseHexUInt32(node.Value, serInfo, node);
        }

        /// <summary>
        /// Parse hexadecimal number string into uint
        /// </summary>
        /// <param name="serInfo">Serialization context</param>
        /// <param name="node">Serialized xml data</param>
        /// <returns>The parsed number or null if an exception occured</returns>
        public static uint? ParseHexIntB(IEcSerializationInfo serInfo, XPathNavigator node)
        {
            if (node == null)
                return 0;
            return ParseHexUInt32B(node.Value, serInfo, node);
        }

        /// <summary>
        /// Parse hexadecimal number string into uint
        /// </summary>
        /// <param name="str">The string to determine the uint from</param>
        /// <param name="serInfo">Serialization context (optional)</param>
        /// <param name="node">Serialized xml data (optional)</param>
        /// <returns></returns>
        public static uint ParseHexInt(string str, IEcSerializationInfo serInfo = null, XPathNavigator node = null)
        {
            return ParseHexUInt32(str, serInfo, node);
        }

        /// <summary>
        /// Parse hexadecimal number string into uint
        /// </summary>
        /// <param name="str">The string to determine the uint from</param>
        /// <param name="serInfo">Serialization context (optional)</param>
        /// <param name="node">Serialized xml data (optional)</param>
        /// <returns>The parsed number or null if an exception occured</returns>
        public static uint? ParseHexIntB(string str, IEcSerializationInfo serInfo = null, XPathNavigator node = null)
        {
            return ParseHexUInt32B(str, serInfo, node);
        }


        /// <summary>
        /// Parse hexadecimal number string into UInt32
        /// </summary>
        /// <param name="serInfo">Serialization context</param>
        /// <param name="node">Serialized xml data</param>
        /// <returns>The parsed number or UInt32.MaxValue if an exception occured</returns>
        public static uint ParseHexUInt32(IEcSerializationInfo serInfo, XPathNavigator node)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(node != null && node.Value != null, "ParseHexUInt32: node is null"))
                return uint.MaxValue;
            return ParseHexUInt32(node.Value, serInfo, node);
        }

        /// <summary>
        /// Parse hexadecimal number string into UInt32.
        /// The string can have the format #x" which is the hexadecimal format from decimal documents,
        /// or 0x" which is the C hexadecimal format, or "0" for plain integerer. 
        /// </summary>
        /// <param name="str">String to parse</param>
        /// <param name="serInfo">Serialization context (optional)</param>
        /// <param name="node">Serialized xml data (optional)</param>
        /// <returns>The parsed number or UInt32.MaxValue if an exception occured</returns>
        public static uint ParseHexUInt32(string str, IEcSerializationInfo serInfo = null, XPathNavigator node = null)
        {
            var b = ParseHexUInt32B(str, serInfo, node);
            if (!b.HasValue)
                return uint.MaxValue;
            return b.Value;
        }

        /// <summary>
        /// Parse hexadecimal number string into uint
        /// </summary>
        /// <param name="str">String to parse</param>
        /// <param name="serInfo">Serialization context (optional)</param>
        /// <param name="node">Serialized xml data (optional)</param>
        /// <returns>The parsed number or null if an exception occured</returns>
        public static uint? ParseHexUInt32B(string str, IEcSerializationInfo serInfo = null, XPathNavigator node = null)
        {
            if (str == null)
                return null;
            try
            {
                string hexDec = HexDecToCType(str);
                return (hexDec != null) ? Convert.ToUInt32(hexDec, 16) : Convert.ToUInt32(str, 10);
            }
            catch (Exception ex)
            {
                ReportEsiError(serInfo, node, "Converting string " + str + " to hexint failed");
                return null;
            }
        }

        /// <summary>
        /// Parse hexadecimal number string into Int32. 
        /// </summary>
        /// <param name="serInfo">Serialization context</param>
        /// <param name="node">Serialized xml data</param>
        /// <returns>The parsed number or Int32.MaxValue if an exception occured</returns>
        public static Int32 ParseHexInt32(IEcSerializationInfo serInfo, XPathNavigator node)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(node != null && node.Value != null, "ParseHexInt32: node is null"))
                return Int32.MaxValue;
            return ParseHexInt32(node.Value, serInfo, node);
        }

        /// <summary>
        /// Parse hexadecimal number string into Int32. 
        /// The string can have the format #x" which is the hexadecimal format from decimal documents,
        /// or 0x" which is the C hexadecimal format, or "0" for plain integerer. 
        /// </summary>
        /// <param name="serInfo">Serialization context (optional)</param>
        /// <returns>The parsed number or Int32.MaxValue if an exception occured</returns>
        public static Int32 ParseHexInt32(string str, IEcSerializationInfo serInfo, XPathNavigator node = null)
        {
            if (str == null)
                return Int32.MaxValue;
            try
            {
                string hexDec = HexDecToCType(str);
                return (hexDec != null) ? Convert.ToInt32(hexDec, 16) : Convert.ToInt32(str, 10);
            }
            catch (Exception ex)
            {
                ReportEsiError(serInfo, node, "Converting string " + str + " to hexint failed");
                return Int32.MaxValue;
            }
        }

        /// <summary>
        /// Parse hexadecimal number string into Int64. 
        /// </summary>
        /// <param name="serInfo">Serialization context</param>
        /// <param name="node">Serialized xml data</param>
        /// <returns>The parsed number or Int64.MaxValue if an exception occured</returns>
        public static Int64 ParseHexInt64(IEcSerializationInfo serInfo, XPathNavigator node)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(node != null && node.Value != null, "ParseHexInt64: node is null"))
                return Int64.MaxValue;
            return ParseHexInt64(node.Value, serInfo, node);
        }

        /// <summary>
        /// Parse hexadecimal number string into Int64.
        /// The string can have the format #x" which is the hexadecimal format from decimal documents,
        /// or 0x" which is the C hexadecimal format, or "0" for plain integerer. 
        /// </summary>
        /// <param name="serInfo">Serialization context (optional)</param>
        /// <returns>The parsed number or Int64.MaxValue if an exception occured</returns>
        public static Int64 ParseHexInt64(string str, IEcSerializationInfo serInfo, XPathNavigator node = null)
        {
            if (str == null)
                return Int64.MaxValue;
            try
            {
                string hexDec = HexDecToCType(str);
                return (hexDec != null) ? Convert.ToInt64(hexDec, 16) : Convert.ToInt64(str, 10);
            }
            catch (Exception ex)
            {
                ReportEsiError(serInfo, node, "Converting string " + str + " to hexint failed");
                return Int64.MaxValue;
            }
        }

        /// <summary>
        /// Parse hexadecimal string into UInt64.
        /// </summary>
        /// <param name="serInfo">Serialization context</param>
        /// <param name="node">Serialized xml data</param>
        /// <returns>The parsed number or UInt64.MaxValue if an exception occured</returns>
        public static UInt64 ParseHexUInt64(IEcSerializationInfo serInfo, XPathNavigator node)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(node != null && node.Value != null, "ParseHexUInt64: node is null"))
                return UInt64.MaxValue;
            return ParseHexUInt64(node.Value, serInfo, node);
        }

        /// <summary>
        /// Parse hexadecimal number string into UInt64.
        /// The string can have the format #x" which is the hexadecimal format from decimal documents,
        /// or 0x" which is the C hexadecimal format, or "0" for plain integerer. 
        /// </summary>
        /// <param name="serInfo">Serialization context (optional)</param>
        /// <returns>The parsed number or UInt64.MaxValue if an exception occured</returns>
        public static UInt64 ParseHexUInt64(string str, IEcSerializationInfo serInfo = null, XPathNavigator node = null)
        {
            if (str == null)
                return UInt64.MaxValue;
            try
            {
                string hexDec = HexDecToCType(str);
                return (hexDec != null) ? Convert.ToUInt64(hexDec, 16) : Convert.ToUInt64(str, 10);
            }
            catch (Exception ex)
            {
                ReportEsiError(serInfo, node, "Converting string " + str + " to hexint failed");
                return UInt64.MaxValue;
            }
        }

        /// <summary>
        /// Converts the node value (a string) into a uint. The serialization context is used for diagnostics. On errors the ESI logger is triggerred.
        /// </summary>
        /// <param name="serInfo">Serialization context</param>
        /// <param name="node">XML node with a value to convert</param>
        /// <returns>The parsed UInt32</returns>
        public static uint ParseUint(IEcSerializationInfo serInfo, XPathNavigator node)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(node != null && node.Value != null, "ParseUint: node is null"))
                return uint.MaxValue;
            return ParseUint(node.Value, serInfo, node);
        }

        /// <summary>
        /// Converts the string into a uint. Should use when no XPathNavigator is available.
        /// The serialization context is used for diagnostics. On errors the ESI logger is triggerred.
        /// </summary>
        /// <param name="str">String to convert</param>
        /// <param name="serInfo">Serialization context</param>
        /// <returns>The parsed UInt32</returns>
        public static uint ParseUint(string str, IEcSerializationInfo serInfo = null, XPathNavigator node = null)
        {
            uint ret;
            if (UInt32.TryParse(str, out ret))
            {
                return ret;
            }
            ReportEsiError(serInfo, node, "Converting string " + str + " to uint failed");
            return UInt32.MaxValue;
        }

        /// <summary>
        /// Converts the node value (a string) into a int. The serialization context is used for diagnostics. On errors the ESI logger is triggerred.
        /// </summary>
        /// <param name="serInfo">Serialization context</param>
        /// <param name="node">XML node with a value to convert</param>
        /// <returns>The parsed UInt32 or Int32.MaxValue if the node is null</returns>
        public static int ParseInt(IEcSerializationInfo serInfo, XPathNavigator node)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(node != null && node.Value != null, "ParseInt: node is null"))
                return int.MaxValue;
            return ParseInt(node.Value, serInfo, node);
        }

        /// <summary>
        /// Converts the string into a int. The serialization context is used for diagnostics. On errors the ESI logger is triggerred.
        /// </summary>
        /// <param name="str">String to convert</param>
        /// <param name="serInfo">Serialization context</param>
        /// <returns>The parsed Int32 or Int32.MaxValue if conversion fails</returns>
        public static int ParseInt(string str, IEcSerializationInfo serInfo = null, XPathNavigator node = null)
        {
            var r = ParseIntB(str, serInfo, node);
            return r ?? int.MaxValue;
        }

        /// <summary>
        /// Converts the string into a int. The serialization context is used for diagnostics. On errors the ESI logger is triggerred.
        /// </summary>
        /// <param name="str">String to convert</param>
        /// <param name="serInfo">Serialization context</param>
        /// <returns>The parsed Int32 or null if conversion fails</returns>
        public static int? ParseIntB(string str, IEcSerializationInfo serInfo = null, XPathNavigator node = null)
        {
            if (string.IsNullOrEmpty(str))
                return null;
            Int32 ret;
            if (Int32.TryParse(str, out ret))
            {
                return ret;
            }
            ReportEsiError(serInfo, node, "Converting string " + str + " to int failed");
            return null;
        }

        /// <summary>
        /// Will parse a string representing a hexadecimal array into a byte array
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static byte[] ParseHexBinary(string str)
        {
            return ParseHexBinary(null, str);
        }

        /// <summary>
        /// Will parse a string representing a hexadecimal array into a byte array
        /// </summary>
        /// <param name="serInfo">Serialization context (optional)</param>
        /// <param name="str"></param>
        /// <returns></returns>
        public static byte[] ParseHexBinary(IEcSerializationInfo serInfo, string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return null;
            }

            str = str.Trim();
            if ((str.Length % 2) != 0)
            {
                str = str.Substring(0, str.Length - 1);
            }

            try
            {
                byte[] ret = new byte[str.Length / 2];
                int s = 0;
                for (int i = 0; i < ret.Length; i++)
                {
                    var strB = new string(new char[] { str[s], str[s + 1] });
                    ret[i] = (byte)Convert.ToInt32(strB, 16);
                    s += 2;
                }
                return ret;
            }
            catch (Exception ex)
            {
                ReportEsiError(serInfo, null, "Converting string " + str + " to byte array failed");
            }
            return null;
        }

        /// <summary>
        /// Parses a string representing a boolean to a boolean type
        /// </summary>
        /// <param name="str">The boolean as string ("1", "0", "true", "false"</param>
        /// <returns>The parsed boolean</returns>
        public static bool ParseBoolean(string str)
        {
            return ParseBoolean(null, str);
        }

        /// <summary>
        /// Parses a string representing a boolean to a boolean type
        /// </summary>
        /// <param name="serInfo">Serialization info (optional)</param>
        /// <param name="str">The boolean as string ("1", "0", "true", "false"</param>
        /// <returns>The parsed boolean</returns>
        public static bool ParseBoolean(IEcSerializationInfo serInfo, string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return false;
            }
            if (str.Equals("True") || str.Equals("true") || str.Equals("1"))
            {
                return true;
            }
            if (str.Equals("False") || str.Equals("false") || str.Equals("0"))
            {
                return false;
            }
            ReportEsiError(serInfo, null, "Converting string " + str + " to boolean failed");
            return false;
        }

        /// <summary>
        /// Converts a string to a double type
        /// </summary>
        public static double ParseDouble(IEcSerializationInfo serInfo, string str, XPathNavigator node = null)
        {
            if (string.IsNullOrEmpty(str))
            {
                return 0.0;
            }
            try
            {
                var nfi = new System.Globalization.NumberFormatInfo() { NumberDecimalSeparator = "." };
                return Double.Parse(str, nfi);
            }
            catch (Exception ex)
            {
                ReportEsiError(serInfo, node, "Converting string " + str + " to double failed");
                return 0.0;
            }
        }

        /// <summary>
        /// Converts a double to a string
        /// </summary>
        public static string ParseDoubleToString(double value)
        {
            var nfi = new System.Globalization.NumberFormatInfo() { NumberDecimalSeparator = "." };
            return value.ToString(nfi);
        }

        /// <summary>
        /// Parses the XML image data
        /// </summary>
        /// <param name="serInfo">Serialization info (optional)</param>
        /// <param name="parentNode">The containing XML structure for the image</param>
        /// <param name="referrerXml">The containing file name (needed for relative file names) (optional)</param>
        /// <returns>Icon data which can be used to display the icon</returns>
        public static byte[] ParseImage(IEcSerializationInfo serInfo, XPathNavigator parentNode, string referrerXml = null)
        {
            XPathNavigator iconNode;
            byte[] dat = null;

            if (parentNode == null)
            {
                return null;
            }

            if ((iconNode = parentNode.SelectSingleNode("Image16x14")) != null)
            {
                dat = EncodeImage(serInfo, iconNode.Value);
            }
            else if ((iconNode = parentNode.SelectSingleNode("ImageFile16x14")) != null)
            {
                dat = LoadImageFromFile(serInfo, iconNode.Value, referrerXml);
            }
            else if ((iconNode = parentNode.SelectSingleNode("ImageData16x14")) != null)
            {
                dat = EncodeImage(serInfo, iconNode.Value);
            }
            return dat;
        }

        /// <summary>
        /// Parses the XML image data
        /// </summary>
        /// <param name="name">Specifies the type of image (Image16x14, ImageData16x14, ImageFile16x14)</param>
        /// <param name="imageData">Image data or the filename of a file containing the image data</param>
        /// <param name="imgSearchPath">Base search path, to search for images (optional)</param>
        /// <returns>Icon data which can be used to display the icon</returns>
        public static byte[] ParseImage(string name, string imageData, string imgSearchPath = null)
        {
            return ParseImage(null, name, imageData, imgSearchPath);
        }

        /// <summary>
        /// Parses the XML image data
        /// </summary>
        /// <param name="serInfo">Serialization info (optional)</param>
        /// <param name="name">Specifies the type of image (Image16x14, ImageData16x14, ImageFile16x14)</param>
        /// <param name="imageData">Image data or the filename of a file containing the image data</param>
        /// <param name="imgSearchPath">Base search path, to search for images (optional)</param>
        /// <returns>Icon data which can be used to display the icon</returns>
        public static byte[] ParseImage(IEcSerializationInfo serInfo, string name, string imageData, string imgSearchPath = null)
        {
            if (name == null || imageData == null)
            { return null; }

            byte[] dat = null;
            switch (name)
            {
                case "Image16x14":
                    {
                        break;
                    }
                case "ImageData16x14":
                    {
                        dat = EncodeImage(serInfo, imageData);
                        break;
                    }
                case "ImageFile16x14":
                    {
                        dat = LoadImageFromFile(serInfo, imageData, imgSearchPath);
                        break;
                    }
            }
            return dat;
        }

        /// <summary>
        /// Load an image file from disk
        /// </summary>
        /// <returns>The file content as byte array</returns>
        public static byte[] LoadImageFromFile(IEcSerializationInfo serInfo, string filename, string referrerXml)
        {
            Stream rs = null;
            try
            {
                rs = EcEniFile.GlobalIoManager.GetReadRelativeFileStream(filename, referrerXml);
                if (rs == null)
                {
                    throw new FileNotFoundException();
                }
                var b = new byte[rs.Length];
                int len = rs.Read(b, 0, b.Length);
                if (len != b.Length)
                {
                    throw new FileNotFoundException();
                }
                return b;
            }
            catch (Exception ex)
            {
                ReportEsiError(serInfo, null, "Loading image from file " + filename + " failed");
            }
            finally
            {
                if (rs != null)
                    rs.Close();
            }
            return null;
        }

        /// <summary>
        /// Encodes a hexadecimal string representing image data to a byte array (image data, could also include BMP header)
        /// </summary>
        /// <param name="imageData">Image (bitmap) data as string</param>
        /// <returns>Bitmap data of the image</returns>
        public static byte[] EncodeImage(string imageData)
        {
            return EncodeImage(null, imageData);
        }

        /// <summary>
        /// Encodes a hexadecimal string representing image data to a byte array (image data , could also include BMP header)
        /// </summary>
        /// <param name="serInfo">Serialization implementation (optional)</param>
        /// <param name="imageData">Image (bitmap) data as string</param>
        /// <returns>Bitmap data of the image</returns>
        public static byte[] EncodeImage(IEcSerializationInfo serInfo, string imageData)
        {
            try
            {
                return GetIconData(serInfo, imageData);
            }
            catch (Exception ex)
            {
                ReportEsiError(serInfo, null, "Encoding image data " + imageData + " failed");
            }
            return null;
        }

        static byte[] GetIconData(IEcSerializationInfo serInfo, string hexImgData)
        {
            if (string.IsNullOrEmpty(hexImgData) || (hexImgData.Length < 2))
            {
                return null;
            }

            hexImgData = hexImgData.Trim(new[] { '\n', '\r', '\t', ' ' });
            if (hexImgData.Length < 10)
            {
                return null;
            }

            byte[] iconData = new byte[hexImgData.Length / 2];
            int iconIndex = 0;
            for (int i = 0; i < hexImgData.Length; i += 2)
            {
                try
                {
                    iconData[iconIndex++] = Convert.ToByte(hexImgData.Substring(i, 2), 16);
                }
                catch (Exception ex)
                {
                    ReportEsiError(serInfo, null, "Converting string " + hexImgData + " to icon data failed");
                    return null;
                }
            }

            if (IsInvalidBitmap(iconData))
                return null;
            return iconData;
        }


        private static bool IsInvalidBitmap(byte[] bytes)
        {
            if (bytes == null || bytes.Length < 10)
                return false;
            //begin bitmap header: see http://en.wikipedia.org/wiki/BMP_file_format#File_layout
            if (bytes[0] != 'B' || bytes[1] != 'M') //is bitmap?
                return false;

            uint reportedLen = BitConverter.ToUInt32(bytes, 2); //size of bitmap data
            if (bytes.Length < reportedLen)
                return true;

            return false;
        }


        /// <summary>
        /// Replaces ./ or .\ by an empty string
        /// </summary>
        public static string FixPlatformPath(string path)
        {
            if (path == null)
                return null;
            if (path.StartsWith(".\\") || path.StartsWith("./"))
                path = path.Substring(2);
            path = path.Replace('/', Path.DirectorySeparatorChar);
            path = path.Replace('\\', Path.DirectorySeparatorChar);
            return path;
        }

        /// <summary>
        /// Copy the content of source stream to target stream
        /// </summary>
        public static void CopyStream(Stream source, Stream target)
        {
            if (DraneZa.Logger.InternalError.AssertStreamArgument(source, false, "EcXmlUtility:CopyStream(): source is null!"))
                return;
            if (DraneZa.Logger.InternalError.AssertStreamArgument(target, true, "EcXmlUtility:CopyStream(): target is null!"))
                return;

            try
            {
                const int fileReadBufferSize = 4096;

                var buffer = new byte[fileReadBufferSize];
                int count;
                while ((count = source.Read(buffer, 0, fileReadBufferSize)) > 0)
                    target.Write(buffer, 0, count);
            }
            catch (Exception ex)
            {
                if (DraneZa.Logger.InternalError.PexMode)
                    DraneZa.Logger.LogManager.GlobalLogger.LogException("EcXmlUtility.CopyStream", ex);
                else throw;
            }
        }

        /// <summary>
        /// Tests whether the given stream is gzip compressed (checks magic numbers)
        /// </summary>
        public static bool IsStreamGzipCompressed(Stream file)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(file != null && file.CanRead, "IsStreamGzipCompressed: file is null."))
                return false;

            return IsStreamCompressed(file, new byte[] { 0x1f, 0x8b, 0x08 });
        }

        /// <summary>
        /// Tests whether the given data seems to be gzip compressed (checks magic numbers)
        /// </summary>
        /// <param name="fs">Stream to read from</param>
        /// <param name="expectedSignature">Expected magic number if the given data is compressed</param>
        /// <returns>True if the given data seems to be compressed</returns>
        private static bool IsStreamCompressed(Stream fs, byte[] expectedSignature)
        {
            if (fs.Length < expectedSignature.Length)
                return false;

            var signature = new byte[expectedSignature.Length];
            int toRead = expectedSignature.Length;
            int pos = 0;
            while (toRead > 0)
            {
                int actuallyRead = fs.Read(signature, pos, toRead);
                if (actuallyRead == 0)
                    return false;
                toRead -= actuallyRead;
                pos += actuallyRead;
            }

            fs.Position = 0;
            return signature.SequenceEqual(expectedSignature);
        }

        /// <summary>
        /// Uncompress a stream (gzip only)
        /// </summary>
        public static bool UncompressStream(Stream inStream, Stream outStream)
        {
            try
            {
                inStream.Position = 0;
                using (var zipStream = new GZipStream(inStream, CompressionMode.Decompress))
                {
                    CopyStream(zipStream, outStream);
                    return true;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the XML of the input stream indented to the output stream
        /// </summary>
        public static bool IndentXmlStream(Stream inStream, Stream outStream)
        {
            try
            {
                inStream.Position = 0;

                XmlReader reader = XmlReader.Create(inStream);
                XmlTextWriter writer = new XmlTextWriter(outStream, Encoding.UTF8);
                writer.Formatting = Formatting.Indented;
                writer.Indentation = 3;
                writer.IndentChar = ' ';

                writer.WriteNode(reader, true); 

                writer.Close();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }            
        }

        /// <summary>
        /// Tests whether the given string contains only ascii chars (that means in the range 0 - 127).
        /// Strings that only contain ascii chars do not have any encoding issues
        /// </summary>
        public static bool StringContainsOnlyAsciiChars(string str)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(str != null, "EcXmlUtility:StringContainsOnlyAsciiChars(): str is null!"))
                return false;

            // Test string contains only 127-bit ascii characters - if yes we don't have to warn about character encoding

            const string asciiCharEncoding = "iso-8859-1"; // iso-8859-1 ("Western Alphabet")
            var encoding = Encoding.GetEncoding(asciiCharEncoding);

            var ascii_encoded_Bytes = encoding.GetBytes(str);

            /* decode UTF-8 encoded string:
             * - encode each char of the string into one byte
             * - then decode
             */ 
            int charsCnt = str.Length;
            byte[] encoded = new byte[charsCnt];
            for (int ii = 0; ii < charsCnt; ii++)
            {
                encoded[ii] = (byte)str[ii];
            }
            var utf8_decoded_String = Encoding.UTF8.GetString(encoded, 0, encoded.Length);

            var ascii_decoded_String = encoding.GetString(ascii_encoded_Bytes);
            if ((utf8_decoded_String == str) || (ascii_decoded_String == str))
                return true;
            return false;
        }


        /// <summary>
        /// Writes the given message to the system console with current timestamp
        /// </summary>
        public static void LogConsole(string msg)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(msg != null, "EcXmlUtility:LogConsole(): msg is null!"))
                return;

            string timestamp = DateTime.Now.ToString("HH:mm:ss:FFF");
            Console.WriteLine(timestamp + ": " + msg);
        }

        /// <summary>
        /// Will return the current operating system
        /// </summary>
        /// <returns>The current open system</returns>
        public static EOsPlatform GetOsPlatform()
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                return EOsPlatform.EUnix;
            else if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                return EOsPlatform.EWindows;
            else if (Environment.OSVersion.Platform == PlatformID.MacOSX)
                return EOsPlatform.EMac;
            else
                return EOsPlatform.EUnknown;
        }

        /// <summary>
        /// Check if the given command line parameter is active, i.e. "--paramName" or similar
        /// </summary>
        public static bool CmdLineIsParamSet(string[] args, string param)
        {
            var test = CmdLineGetParamValue(args, param);
            return test.Length > 0;
        }

        /// <summary>
        /// Retrieve any command line parameter value for a given parameter, i.e. "--paramName=4" could return "4"
        /// </summary>
        public static string CmdLineGetParamValue(string[] args, string param)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(param != null, "CmdLineGetParamValue: param is null!"))
                return "";
            if (args == null || args.Length == 0) return "";
            string[] arrCheck = new string[] { "/", "--", "-" };

            foreach (var s in args)
            {
                if (s == null)
                {
                    continue;
                }
                foreach (var ss in arrCheck)
                {
                    if (s.ToUpper().Equals(ss + param))
                        return "True";
                    if (s.ToUpper().StartsWith(ss + param + "="))
                        return s.Substring(ss.Length + param.Length + 1);
                }
            }

            return "";
        }
    }
}
