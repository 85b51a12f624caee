/*
 * Reads corner-device limits from a device description XML string into the corner properties
 * object. The root element must be named DeviceInformation and have children. Each Properties
 * element among those children may set SupportMaxGroupNumber and SupportMaxServoNumber. Any
 * failure while loading or reading is rethrown as a plain Exception that carries the original
 * exception's text.
 */
using System;
using PelreLin.Component.Common.Utils;
using System.Xml;
using PelreLin.Component.Motion.Axis.Model;

namespace PelreLin.Plc.Corner.Motion.Axis.Model
{
    public class AxisConfigurationCorner : Component.Motion.Axis.Model.AxisConfiguration
    {
        public AxisConfigurationCorner(IAxisProperties properties)
            : base(properties)
        {
        }

        public override void ParsingXmlStr(string xmlStr)
        {
            // Cast with as: if Properties is not an AxisPropertiesCorner, this is null, and the
            // first matching attribute assignment fails inside the try and is rethrown.
            AxisPropertiesCorner cornerProperties = Properties as AxisPropertiesCorner;

            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                // With the resolver cleared, external resources referenced by the XML string are
                // not fetched while loading.
                xmlDocument.XmlResolver = null;
                xmlDocument.LoadXml(xmlStr);

                XmlNode devInfoNode = xmlDocument.DocumentElement;

                // Any other root name, or a root with no children, leaves the properties unchanged
                // without raising an error.
                if (devInfoNode.Name == "DeviceInformation" && devInfoNode.HasChildNodes)
                {
                    // Elements other than "Properties" are ignored, and so are comment or text
                    // nodes among the children.
                    foreach (XmlNode node in devInfoNode.ChildNodes)
                    {
                        XmlElement element = node as XmlElement;
                        if (element == null)
                            continue;
                        switch (element.Name)
                        {
                            // If several Properties elements are present, each is applied in
                            // document order, so values from a later element overwrite earlier
                            // ones.
                            case "Properties":
                                #region Parsing properties

                                if (element.HasAttribute("SupportMaxGroupNumber"))
                                {
                                    int count = 0;
                                    // When the attribute is present but not numeric, TryParse
                                    // yields 0; for example SupportMaxGroupNumber="abc" sets the
                                    // limit to 0 instead of keeping the previous value.
                                    int.TryParse(element.GetAttribute("SupportMaxGroupNumber"), out count);

                                    cornerProperties.SupportMaxGroupNumber = count;
                                }

                                if (element.HasAttribute("SupportMaxServoNumber"))
                                {
                                    int count = 0;
                                    int.TryParse(element.GetAttribute("SupportMaxServoNumber"), out count);

                                    cornerProperties.SupportMaxServoNumber = count;
                                }

                                #endregion
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("DeviceConfiguration.ParsingXml() error!\n" + ex);
            }
        }
    }
}
