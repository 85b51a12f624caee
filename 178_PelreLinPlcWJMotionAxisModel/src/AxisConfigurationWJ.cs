/*
 * Reads device capability attributes from an XML string into the WJ axis properties, and can build
 * a file name from a device's hex identification codes. Parsing wraps any failure, including
 * malformed XML, in a new exception that carries the original's text.
 */
using System;
using System.Xml;
using PelreLin.Component.Motion.Axis.Model;

namespace PelreLin.Plc.WJ.Motion.Axis.Model
{
    public class AxisConfigurationWJ : AxisConfiguration
    {
        public AxisConfigurationWJ(IAxisProperties properties)
            : base(properties)
        {
        }

        public override void ParsingXmlStr(string xmlStr)
        {
            var properties = Properties as AxisPropertiesWJ;

            try
            {
                var xdoc = new XmlDocument();
                xdoc.LoadXml(xmlStr);

                var node = xdoc.DocumentElement;
                string str = string.Empty;

                // Only a root named DeviceInformation that has children is processed; any other
                // root leaves the properties unchanged and raises no error.
                if (node.Name == "DeviceInformation" && node.HasChildNodes)
                {
                    foreach (XmlNode child in node.ChildNodes)
                    {
                        // Text, comment and other non-element children are skipped.
                        XmlElement item = child as XmlElement;
                        if (item == null)
                            continue;
                        if (item.Name == "Properties")
                        {
                            if (item.HasAttribute("IsEtherCatMachine"))
                            {
                                str = item.GetAttribute("IsEtherCatMachine");
                                // Only the exact string "1" means true, so "true" and "0" both
                                // give false.
                                properties.IsEtherCatMachine = (str == "1");
                            }
                            if (item.HasAttribute("SupportMaxGroupNumber"))
                            {
                                str = item.GetAttribute("SupportMaxGroupNumber");
                                Int32 nVal;
                                // A value that fails to parse leaves nVal at 0, so
                                // SupportMaxGroupNumber="abc" stores 0.
                                Int32.TryParse(str, out nVal);
                                properties.SupportMaxGroupNumber = nVal;
                            }
                            if (item.HasAttribute("SupportMaxServoNumber"))
                            {
                                str = item.GetAttribute("SupportMaxServoNumber");
                                Int32 nVal;
                                Int32.TryParse(str, out nVal);
                                properties.SupportMaxServoNumber = nVal;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("DeviceConfiguration.ParsingXml() error!\n" + ex?.ToString());
            }
        }

        private string GetEdsFileName(DeviceObject obj)
        {
            // Each code is read as hexadecimal and rewritten as eight uppercase hex digits, so
            // "1a" becomes "0000001A". The four parts are joined into a 32-character name, and a
            // non-hex string makes Convert throw.
            int venderCode = System.Convert.ToInt32(obj.VenderCode, 16);
            int deviceType = System.Convert.ToInt32(obj.DeviceType, 16);
            int productCode = System.Convert.ToInt32(obj.ProductCode, 16);
            int productVersion = System.Convert.ToInt32(obj.ProductVersion, 16);

            string edsFileName = venderCode.ToString("X8") + deviceType.ToString("X8") + productCode.ToString("X8") + productVersion.ToString("X8");

            return edsFileName;
        }
    }
}
