/*
 * Models the fixed XML tree of the ECam source code: a root element holding an Information element
 * with source-code, product and properties children, plus an ECamDataPool element. The base class
 * keeps the document and references to these elements. SourceCodeXmlFormatWriter builds the empty
 * tree in its constructor, so its setters and the inherited getters work at once.
 * SourceCodeXmlFormatReader loads a string and finds the same elements by name, leaving a
 * reference null when its element is absent.
 */
using System.Xml;

namespace PelreLin.Component.Motion.ECam.Model
{
    public class SourceCodeXmlFormat
    {
        /// <summary>
        /// In a reader these stay null until LoadXml finds the matching element; a writer sets all
        /// of them in Create.
        /// </summary>
        protected XmlElement _ComponentECamNode;
        protected XmlElement _InformaitonNode;
        protected XmlElement _SourceCodeInformationNode;
        protected XmlElement _ProductInformationNode;
        protected XmlElement _PropertiesNode;
        protected XmlElement _ECamDataPoolNode;

        protected XmlDocument _Document = new XmlDocument();

        public SourceCodeXmlFormat()
        { }

        public XmlDocument GetXmlDocument()
        { return _Document; }

        public XmlElement GetPropertiesNode()
        { return _PropertiesNode; }

        public XmlElement GetECamDataPoolNode()
        { return _ECamDataPoolNode; }

    }

    public class SourceCodeXmlFormatReader : SourceCodeXmlFormat
    {
        public SourceCodeXmlFormatReader(string xml)
        {
            LoadXml(xml);
        }

        /// <summary>
        /// A missing attribute gives an empty string, but a missing element leaves the field null,
        /// and then this and the other getters throw NullReferenceException.
        /// </summary>
        public string GetSourceCodeVersion()
        {
            if (_SourceCodeInformationNode.HasAttribute(ComponentECamXmlKeyWords.Key_SourceCodeFileVersion))
                return _SourceCodeInformationNode.GetAttribute(ComponentECamXmlKeyWords.Key_SourceCodeFileVersion);
            return (string.Empty);
        }

        public string GetDeviceName()
        {
            if (_ProductInformationNode.HasAttribute(ComponentECamXmlKeyWords.Key_DeviceName))
                return _ProductInformationNode.GetAttribute(ComponentECamXmlKeyWords.Key_DeviceName);
            return (string.Empty);
        }

        /// <summary>
        /// FileReader compares this text with the manager's profile, so an absent attribute takes
        /// part in that comparison as empty text.
        /// </summary>
        public string GetDeviceProfile()
        {
            if (_ProductInformationNode.HasAttribute(ComponentECamXmlKeyWords.Key_Profile))
                return _ProductInformationNode.GetAttribute(ComponentECamXmlKeyWords.Key_Profile);
            return (string.Empty);
        }

        public string GetECamNumber()
        {
            if (_ECamDataPoolNode.HasAttribute(ComponentECamXmlKeyWords.Key_ECamDataPoolNumber))
                return _ECamDataPoolNode.GetAttribute(ComponentECamXmlKeyWords.Key_ECamDataPoolNumber);
            return (string.Empty);
        }

        public void LoadXml(string xml)
        {
            // A null resolver keeps LoadXml from fetching any external DTD or entity the text
            // refers to.
            _Document.XmlResolver = null;
            _Document.LoadXml(xml);
            var rootNode = _Document.DocumentElement;
            // A root with another name is not an error: the document loads, but every element
            // reference stays null.
            if (rootNode.Name == ComponentECamXmlKeyWords.Key_ComponentECam)
            {
                _ComponentECamNode = rootNode;
                if (_ComponentECamNode.HasChildNodes == true)
                {
                    // Children are cast to XmlElement, so a comment or processing instruction
                    // among them throws InvalidCastException. When an element name repeats, the
                    // last one found wins.
                    foreach (XmlElement node in _ComponentECamNode.ChildNodes)
                    {
                        if (node.Name == ComponentECamXmlKeyWords.Key_Information)
                        {
                            _InformaitonNode = node;
                            if (_InformaitonNode.HasChildNodes == true)
                            {
                                foreach (XmlElement infoNode in _InformaitonNode.ChildNodes)
                                {
                                    if (infoNode.Name == ComponentECamXmlKeyWords.Key_SourceCodeInformation)
                                        _SourceCodeInformationNode = infoNode;
                                    else if (infoNode.Name == ComponentECamXmlKeyWords.Key_ProductInformation)
                                        _ProductInformationNode = infoNode;
                                    else if (infoNode.Name == ComponentECamXmlKeyWords.Key_Properties)
                                    { _PropertiesNode = infoNode; }
                                }
                            }
                        }
                        // This is tested apart from the Information branch, so the pool is found
                        // wherever it sits among the root's children.
                        if (node.Name == ComponentECamXmlKeyWords.Key_ECamDataPool)
                        {
                            _ECamDataPoolNode = node;
                        }
                    }
                }
            }
        }
    }

    public class SourceCodeXmlFormatWriter : SourceCodeXmlFormat
    {
        public SourceCodeXmlFormatWriter()
        { Create(); }

        /// <summary>
        /// SetAttribute replaces an existing attribute of the same name, so a second call
        /// overwrites the first value.
        /// </summary>
        public void SetSourceCodeVersion(string version)
        { _SourceCodeInformationNode.SetAttribute(ComponentECamXmlKeyWords.Key_SourceCodeFileVersion, version); }

        public void SetDeviceName(string deviceName)
        { _ProductInformationNode.SetAttribute(ComponentECamXmlKeyWords.Key_DeviceName, deviceName); }

        public void SetDeviceProfile(string deviceProfile)
        { _ProductInformationNode.SetAttribute(ComponentECamXmlKeyWords.Key_Profile, deviceProfile); }

        public void SetECamNumber(string num)
        { _ECamDataPoolNode.SetAttribute(ComponentECamXmlKeyWords.Key_ECamDataPoolNumber, num); }

        /// <summary>
        /// Creates the root, then Information with its three children, then the pool; FileWriter
        /// later appends the properties element and the cam elements under the references kept
        /// here.
        /// </summary>
        private void Create()
        {
            var document = _Document;
            _ComponentECamNode = document.CreateElement(ComponentECamXmlKeyWords.Key_ComponentECam);
            document.AppendChild(_ComponentECamNode);

            _InformaitonNode = document.CreateElement(ComponentECamXmlKeyWords.Key_Information);
            _ComponentECamNode.AppendChild(_InformaitonNode);

            if (_InformaitonNode != null)
            {
                _SourceCodeInformationNode = document.CreateElement(ComponentECamXmlKeyWords.Key_SourceCodeInformation);
                _InformaitonNode.AppendChild(_SourceCodeInformationNode);
                //
                _ProductInformationNode = document.CreateElement(ComponentECamXmlKeyWords.Key_ProductInformation);
                _InformaitonNode.AppendChild(_ProductInformationNode);
                //
                _PropertiesNode = document.CreateElement(ComponentECamXmlKeyWords.Key_Properties);
                _InformaitonNode.AppendChild(_PropertiesNode);
            }

            _ECamDataPoolNode = document.CreateElement(ComponentECamXmlKeyWords.Key_ECamDataPool);
            _ComponentECamNode.AppendChild(_ECamDataPoolNode);
        }
    }
}
