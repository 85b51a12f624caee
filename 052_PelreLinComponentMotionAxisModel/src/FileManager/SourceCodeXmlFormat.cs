/*
 * Models the source-code XML that describes an axis pool. The root element holds an Information
 * element with source-code, product and properties children, plus an AxisPool element with one
 * element per axis. The base class keeps the document and references to these nodes. The writer
 * builds the empty skeleton on construction and sets attributes on it, while the reader parses a
 * string and finds the same nodes by name. ComponentAxisXmlKeyWords supplies every element and
 * attribute name, so both sides and any stored data depend on those exact strings.
 */
using PelreLin.Component.Common.Utils;
using System;
using System.Linq;
using System.Xml;

namespace PelreLin.Component.Motion.Axis.Model.FileManager
{
    public class SourceCodeXmlFormat
    {
        // Main Nodes
        protected XmlElement _ComponentAxisNode = null;
        protected XmlElement _InformaitonNode = null;
        protected XmlElement _SourceCodeInformationNode = null;
        protected XmlElement _ProductInformationNode = null;
        protected XmlElement _PropertiesNode = null;
        protected XmlElement _PoolNode = null;
        /// <summary>
        /// Each instance owns its own document; the node fields point into it and stay null until
        /// Create or LoadXml fills them.
        /// </summary>
        protected XmlDocument _Document = new XmlDocument();

        public SourceCodeXmlFormat()
        {
        }

        /// <summary>
        /// 回傳建立的 XmlDocument
        /// </summary>
        /// <returns>XmlElement</returns>
        public XmlDocument GetXmlDocument()
        {
            return _Document;
        }

        /// <summary>
        /// 回傳建立的 Properties Node
        /// </summary>
        /// <returns>XmlElement</returns>
        public XmlElement GetPropertiesNode()
        {
            // On a reader whose XML had no Properties element under Information, this returns
            // null.
            return _PropertiesNode;
        }

        /// <summary>
        /// 回傳建立的 Axis Pool Node
        /// </summary>
        /// <returns>XmlElement</returns>
        public XmlElement GetPoolNode()
        {
            // On a reader whose XML has no AxisPool directly under the root, this returns null.
            return _PoolNode;
        }
    }

    public class SourceCodeXmlFormatReader : SourceCodeXmlFormat
    {
        /// <summary>
        /// Parsing happens in the constructor, so malformed XML throws here from
        /// XmlDocument.LoadXml.
        /// </summary>
        public SourceCodeXmlFormatReader(string xml)
        {
            LoadXml(xml);
        }

        /// <summary>
        /// Each getter returns the attribute, or an empty string when the attribute is absent. Each
        /// one dereferences its node, so LoadXml must have found that node.
        /// </summary>
        public string GetSourceCodeVersion()
        {
            if (_SourceCodeInformationNode.HasAttribute(ComponentAxisXmlKeyWords.Key_SourceCodeFileVersion))
            {
               return _SourceCodeInformationNode.GetAttribute(ComponentAxisXmlKeyWords.Key_SourceCodeFileVersion);
            }

            return string.Empty;
        }

        public string GetDeviceName()
        {
            if (_ProductInformationNode.HasAttribute(ComponentAxisXmlKeyWords.Key_DeviceName))
            {
                return _ProductInformationNode.GetAttribute(ComponentAxisXmlKeyWords.Key_DeviceName);
            }

            return string.Empty;
        }

        public string GetDeviceProfile()
        {
            if (_ProductInformationNode.HasAttribute(ComponentAxisXmlKeyWords.Key_Profile))
            {
                return _ProductInformationNode.GetAttribute(ComponentAxisXmlKeyWords.Key_Profile);
            }

            return string.Empty;
        }

        public string GetDDFVersion()
        {
            if (_ProductInformationNode.HasAttribute(ComponentAxisXmlKeyWords.Key_DDFVersion))
            {
                return _ProductInformationNode.GetAttribute(ComponentAxisXmlKeyWords.Key_DDFVersion);
            }

            return string.Empty;
        }

        /// <summary>
        /// The Number attribute holds the axis count as text, as FileWriter writes it; when it is
        /// absent the result is an empty string, not zero.
        /// </summary>
        public string GetNumber()
        {
            if (_PoolNode.HasAttribute(ComponentAxisXmlKeyWords.Key_Number))
            {
                return _PoolNode.GetAttribute(ComponentAxisXmlKeyWords.Key_Number);
            }

            return string.Empty;
        }

        /// <summary>
        /// Only a root named Key_ComponentAxis is searched, and any other root leaves all node
        /// fields null. Children are cast to XmlElement in the loops, so these levels must contain
        /// only elements. If a name repeats, the last occurrence wins.
        /// </summary>
        public void LoadXml(string xml)
        {
            _Document.LoadXml(xml);
            XmlElement element = _Document.DocumentElement;
            if (element.Name == ComponentAxisXmlKeyWords.Key_ComponentAxis)
            {
                _ComponentAxisNode = element;
                if (_ComponentAxisNode.HasChildNodes)
                {
                    foreach (XmlElement childElement in _ComponentAxisNode.ChildNodes)
                    {
                        // Information and AxisPool are looked for only as direct children of the
                        // root, and the three information nodes only inside Information.
                        if (childElement.Name == ComponentAxisXmlKeyWords.Key_Information)
                        {
                            _InformaitonNode = childElement;
                            if (_InformaitonNode.HasChildNodes)
                            {
                                foreach (XmlElement secondElement in _InformaitonNode.ChildNodes)
                                {
                                    if (secondElement.Name == ComponentAxisXmlKeyWords.Key_SourceCodeInformation)
                                    {
                                        _SourceCodeInformationNode = secondElement;
                                    }
                                    else if (secondElement.Name == ComponentAxisXmlKeyWords.Key_ProductInformation)
                                    {
                                        _ProductInformationNode = secondElement;
                                    }
                                    else if (secondElement.Name == ComponentAxisXmlKeyWords.Key_Properties)
                                    {
                                        _PropertiesNode = secondElement;
                                    }
                                }
                            }
                        }

                        if (childElement.Name == ComponentAxisXmlKeyWords.Key_AxisPool)
                        {
                            _PoolNode = childElement;
                        }
                    }
                }
            }
        }
    }

    public class SourceCodeXmlFormatWriter : SourceCodeXmlFormat
    {
        public SourceCodeXmlFormatWriter()
            :base()
        {
            // The skeleton exists at once, so the setters and GetPoolNode can be used right after
            // construction.
            Create();
        }

        /// <summary>
        /// Each setter overwrites any earlier value of the same attribute.
        /// </summary>
        public void SetSourceCodeVersion(string version)
        {
            _SourceCodeInformationNode.SetAttribute(ComponentAxisXmlKeyWords.Key_SourceCodeFileVersion, version);
        }

        public void SetDeviceName(string deviceName)
        {
            _ProductInformationNode.SetAttribute(ComponentAxisXmlKeyWords.Key_DeviceName, deviceName);
        }

        public void SetDeviceProfile(string deviceProfile)
        {
            _ProductInformationNode.SetAttribute(ComponentAxisXmlKeyWords.Key_Profile, deviceProfile);
        }

        public void SetDDFVersion(string version)
        {
            _ProductInformationNode.SetAttribute(ComponentAxisXmlKeyWords.Key_DDFVersion, version);
        }

        public void SetNumber(string num)
        {
            _PoolNode.SetAttribute(ComponentAxisXmlKeyWords.Key_Number, num);
        }

        /// <summary>
        /// Must run only once per instance: a second call would try to append a second root
        /// element, which XmlDocument rejects.
        /// </summary>
        public void Create()
        {
            XmlDocument document = _Document;
            _ComponentAxisNode = document.CreateElement(ComponentAxisXmlKeyWords.Key_ComponentAxis);
            document.AppendChild(_ComponentAxisNode);

            _InformaitonNode = document.CreateElement(ComponentAxisXmlKeyWords.Key_Information);
            _ComponentAxisNode.AppendChild(_InformaitonNode);

            if (_InformaitonNode != null)
            {
                _SourceCodeInformationNode = document.CreateElement(ComponentAxisXmlKeyWords.Key_SourceCodeInformation);
                _InformaitonNode.AppendChild(_SourceCodeInformationNode);

                _ProductInformationNode = document.CreateElement(ComponentAxisXmlKeyWords.Key_ProductInformation);
                _InformaitonNode.AppendChild(_ProductInformationNode);

                _PropertiesNode = document.CreateElement(ComponentAxisXmlKeyWords.Key_Properties);
                _InformaitonNode.AppendChild(_PropertiesNode);
            }

            // AxisPool is a sibling of Information, which is where LoadXml looks for it.
            _PoolNode = document.CreateElement(ComponentAxisXmlKeyWords.Key_AxisPool);
            _ComponentAxisNode.AppendChild(_PoolNode);
        }
    }

    public static class ComponentAxisXmlKeyWords
    {
        /// <summary>
        /// Returns true when the text mentions the axis-setting element name and the root name
        /// starts at index 1, that is, right after the opening '&lt;'. Output from
        /// GetSourceCodeXmlToString has no declaration and passes, while text that starts with an
        /// XML declaration or with whitespace does not.
        /// </summary>
        public static bool IsAxisSettingXmlFormat(string xmlStr)
        {
            if (xmlStr.Contains(Key_AxisSetting) && xmlStr.IndexOf(Key_ComponentAxis) == 1)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// These strings are the literal element and attribute names in stored XML; changing one
        /// breaks reading data written with the old value.
        /// </summary>
        public static string Key_ComponentAxis { get; } = "PelreLin_Component_Axis";
        public static string Key_Information { get; } = "Information";
        public static string Key_SourceCodeInformation { get; } = "SourceCodeInfomation";
        public static string Key_ProductInformation { get; } = "ProductInfomation";
        public static string Key_Properties { get; } = "Properties";
        public static string Key_SourceCodeFileVersion { get; } = "FileVersion";
        public static string Key_DeviceName { get; } = "DeviceName";
        public static string Key_Profile { get; } = "Profile";
        public static string Key_DDFVersion { get; } = "DDFVersion";
        public static string Key_Number { get; } = "Number";
        public static string Key_AxisPool { get; } = "AxisPool";
        public static string Key_AxisSetting { get; } = "AxisSetting";
        public static string Key_BindingDeviceGuid { get; } = "BindingDeviceGuid";
        public static string Key_EncoderIdentifierFullName { get; } = "EncoderIdentifierFullName";
        public static string Key_AxisSettingName { get; } = "Name";
        public static string Key_Param { get; } = "Param";
        public static string Key_ViewItems { get; } = "ViewItems";
        public static string Key_GroupItems { get; } = "GroupItems";
    }
}
