/*
 * Reads and writes SubDevice elements, each holding up to four optional numeric attributes. The
 * product code and revision number are parsed as hex; the previous device and port number are
 * parsed as plain unsigned values. The iterator overload runs the per-node overload over every
 * remaining node and collects the results in order. The static SerializeToXml walks a list the
 * same way, calling the instance writer for each entry.
 */
using System;
using System.Collections.Generic;
using System.Xml.XPath;

namespace EcEniEngine
{
    /// <summary>
    /// EcEniFile: Contains information about a sub device.
    /// </summary>
    /// <exclude />
    internal class EcInfoSubDevice
    {
        #region Properties

        /// <summary>
        /// Each property is null when its attribute is absent or empty.
        /// </summary>
        public uint? ProductCode { get; set; }
        public uint? RevisionNo { get; set; }
        public uint? PreviousDevice { get; set; }
        public uint? PreviousPortNo { get; set; }

        #endregion Properties

        /// <summary>
        /// Deserialize an ESI file into the SI representation data.
        /// </summary>
        /// <param name="serInfo">SI serInfo information.</param>
        /// <param name="subDeviceNodeIt">XML node iterator with sub device info.</param>
        public static List<EcInfoSubDevice> DeserializeXml(EcSerializationInfo serInfo, XPathNodeIterator subDeviceNodeIt)
        {
            List<EcInfoSubDevice> result = new List<EcInfoSubDevice>();

            // MoveNext consumes the iterator, so it is exhausted afterwards; an iterator with no
            // nodes yields an empty list, not null.
            while (subDeviceNodeIt.MoveNext())
            {
                EcInfoSubDevice subDevice = DeserializeXml(serInfo, subDeviceNodeIt.Current);
                result.Add(subDevice);
            }

            return result;
        }

        /// <summary>
        /// Deserialize an ESI file into the SI representation data.
        /// </summary>
        /// <param name="serInfo">SI serInfo information.</param>
        /// <param name="subDeviceNode">XML node with sub device info.</param>
        public static EcInfoSubDevice DeserializeXml(EcSerializationInfo serInfo, XPathNavigator subDeviceNode)
        {
            EcInfoSubDevice result = new EcInfoSubDevice();

            // ProductCode
            String productCode = subDeviceNode.GetAttribute("ProductCode", "");
            if (!String.IsNullOrEmpty(productCode))
            {
                // Unlike the slot readers, the result is not checked against uint.MaxValue and no
                // error is reported here; whatever the parser returns is stored.
                result.ProductCode = EcXmlUtility.ParseHexInt(productCode, serInfo, (XPathNavigator)null);
            }

            // RevisionNo
            String revisionNo = subDeviceNode.GetAttribute("RevisionNo", "");
            if (!String.IsNullOrEmpty(revisionNo))
            {
                result.RevisionNo = EcXmlUtility.ParseHexInt(revisionNo, serInfo, (XPathNavigator)null);
            }

            // PreviousDevice
            String previousDevice = subDeviceNode.GetAttribute("PreviousDevice", "");
            if (!String.IsNullOrEmpty(previousDevice))
            {
                // PreviousDevice and PreviousPortNo use the plain unsigned parser, not the hex
                // one.
                result.PreviousDevice = EcXmlUtility.ParseUint(previousDevice, serInfo, (XPathNavigator)null);
            }

            // PreviousPortNo
            String previousPortNo = subDeviceNode.GetAttribute("PreviousPortNo", "");
            if (!String.IsNullOrEmpty(previousPortNo))
            {
                result.PreviousPortNo = EcXmlUtility.ParseUint(previousPortNo, serInfo, (XPathNavigator)null);
            }

            return result;
        }

        /// <summary>
        /// Serialize as Xml.
        /// </summary>
        internal static void SerializeToXml(System.Xml.XmlWriter writer, List<EcInfoSubDevice> subDevices)
        {
            // An empty list writes nothing, and there is no enclosing element around the entries.
            foreach (EcInfoSubDevice subDevice in subDevices)
            {
                subDevice.SerializeToXml(writer);
            }
        }

        /// <summary>
        /// Serialize as Xml.
        /// </summary>
        internal void SerializeToXml(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("SubDevice");

            // Codes are written with the hex helper and the previous-device fields with the
            // integer helper, matching the parsers used for each.
            EcXmlUtility.WriteOptionalHexAttr(writer, "ProductCode", ProductCode);
            EcXmlUtility.WriteOptionalHexAttr(writer, "RevisionNo", RevisionNo);

            EcXmlUtility.WriteOptionalIntAttr(writer, "PreviousDevice", PreviousDevice);
            EcXmlUtility.WriteOptionalIntAttr(writer, "PreviousPortNo", PreviousPortNo);

            writer.WriteEndElement();
        }
    }
}
