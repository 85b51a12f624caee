/*
 * Reads and writes SubDevice elements, each with an optional product code, revision number,
 * previous device and previous port number. The list overload walks an iterator and hands each
 * node to the single-node overload. The static SerializeToXml writes each entry in list order,
 * with no enclosing element. Every field is nullable, so attributes absent from the XML stay null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using System.Xml.XPath;

using DraneZa;

namespace EcEniEngine.Xml.Esi
{
    /// <summary>
    /// Note: This ESI specific class is NOT PRIVALIX ESI DEFINED SCHEMA 1.0!
    /// </summary>
    public class EcEsiInfoSubDevice
    {
        /// <summary>
        /// ProductCode and RevisionNo are read with the hex parser and written with the hex writer.
        /// PreviousDevice and PreviousPortNo use the plain unsigned parser and the integer writer.
        /// </summary>
        public UInt32? ProductCode { get; set; }
        public UInt32? RevisionNo { get; set; }
        public UInt32? PreviousDevice { get; set; }
        public UInt32? PreviousPortNo { get; set; }

        /// <returns>List of deserialized sub devices or NULL on error.
        /// If no sub devices were defined an empty list is returned.</returns>
        public static List<EcEsiInfoSubDevice> DeserializeXml(EcEsiSerializationInfo serInfo, XPathNodeIterator subDeviceNodeIt)
        {
            if (Logger.InternalError.AssertArgument(serInfo != null, "DeserializeXml: serInfo is null."))
                return null;

            if (Logger.InternalError.AssertArgument(subDeviceNodeIt != null, "DeserializeXml: subDeviceNodeIt is null."))
                return null;

            var result = new List<EcEsiInfoSubDevice>();
            // An iterator with no nodes gives an empty list; null comes only from a null argument.
            // MoveNext consumes the iterator, so a second call with the same iterator returns an
            // empty list.
            while (subDeviceNodeIt.MoveNext())
            {
                Debug.Assert(subDeviceNodeIt.Current != null, "subDevices.Current != null");
                // Added as returned; with both arguments non-null, the single-node overload always
                // returns an object.
                var subDevice = DeserializeXml(serInfo, subDeviceNodeIt.Current);

                result.Add(subDevice);
            }

            return result;
        }

        /// <returns>Deserialized sub device or null on error.</returns>
        public static EcEsiInfoSubDevice DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator subDeviceNode)
        {
            if (Logger.InternalError.AssertArgument(serInfo != null, "DeserializeXml: serInfo is null."))
                return null;

            if (Logger.InternalError.AssertArgument(subDeviceNode != null, "DeserializeXml: subDeviceNode is null."))
                return null;

            var result = new EcEsiInfoSubDevice();
            string productCodeAttr = subDeviceNode.GetAttribute("ProductCode", "");
            // IsNullOrEmpty is used, so an attribute present with empty text counts as absent and
            // leaves the field null.
            if (!string.IsNullOrEmpty(productCodeAttr))
            {
                result.ProductCode = EcXmlUtility.ParseHexInt(productCodeAttr, serInfo, null);
            }

            string revisionNoAttr = subDeviceNode.GetAttribute("RevisionNo", "");
            if (!string.IsNullOrEmpty(revisionNoAttr))
            {
                result.RevisionNo = EcXmlUtility.ParseHexInt(revisionNoAttr, serInfo, null);
            }

            string previousDeviceAttr = subDeviceNode.GetAttribute("PreviousDevice", "");
            if (!string.IsNullOrEmpty(previousDeviceAttr))
            {
                result.PreviousDevice = EcXmlUtility.ParseUint(previousDeviceAttr, serInfo, null);
            }

            string prevPortNoAttr = subDeviceNode.GetAttribute("PreviousPortNo", "");
            if (!string.IsNullOrEmpty(prevPortNoAttr))
            {
                result.PreviousPortNo = EcXmlUtility.ParseUint(prevPortNoAttr, serInfo, null);
            }

            return result;
        }

        /// <summary>
        /// Writes the entries one after another, so the caller must open and close any enclosing
        /// element. A null list throws on the foreach.
        /// </summary>
        internal static void SerializeToXml(XmlWriter writer, List<EcEsiInfoSubDevice> subDevices)
        {
            foreach (EcEsiInfoSubDevice subDevice in subDevices)
            {
                subDevice.SerializeToXml(writer);
            }
        }

        internal void SerializeToXml(XmlWriter writer)
        {
            writer.WriteStartElement("SubDevice");
            EcXmlUtility.WriteOptionalHexAttr(writer, "ProductCode", ProductCode);
            EcXmlUtility.WriteOptionalHexAttr(writer, "RevisionNo", RevisionNo);
            EcXmlUtility.WriteOptionalIntAttr(writer, "PreviousDevice", PreviousDevice);
            EcXmlUtility.WriteOptionalIntAttr(writer, "PreviousPortNo", PreviousPortNo);
            writer.WriteEndElement();
        }

    }
}
