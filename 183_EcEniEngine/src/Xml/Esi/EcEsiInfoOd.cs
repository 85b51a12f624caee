using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Linq;
using DraneZa;


namespace EcEniEngine.Xml.Esi
{
    /// <summary>
    /// Represents an object dictionary of a device as defined in the ESI device description.
    /// <para>
    /// An object dictionary defines all CoE objects accessible via CoE-SDO mailbox messages to
    /// configure and parameterize the device. The dictionary will be the class-wide default and the revision-specific
    /// dictionary will be added or overwrite class-wide objects.
    /// Attributes Physics and ObjectType are not supported and will be ignored.
    /// </para>
    /// </summary>
    public class EcEsiInfoOd
    {
        /// <summary>
        /// Represents data type section of the object dictionary.
        /// <para>
        /// The section describes all variable types that are supported by the object dictionary.
        /// </para>
        /// </summary>
        public EcEsiInfoOdDataTypeMap DataTypes { get; set; }
        /// <summary>
        /// Represents all objects of the dictionary.
        /// </summary>
        public EcEsiInfoOdItemMap Objects { get; set; }

        /// <summary>
        /// A new instance is internal. Use DeserializeXml() to get an instance.
        /// </summary>
        internal EcEsiInfoOd()
        {
            // Both maps start empty so a dictionary without DataTypes or Objects sections still
            // serializes and can be queried.
            DataTypes = new EcEsiInfoOdDataTypeMap();
            Objects = new EcEsiInfoOdItemMap();
        }

        /// <summary>
        /// Deserializes the object dictionary from Xml.
        /// </summary>
        /// <param name="serInfo">Meta information and error collection.</param>
        /// <param name="odNode">Xml object dictionary navigator.</param>
        private void InternalDeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator odNode)
        {
            // AssertArgument returns true on failure, leaving the dictionary empty but valid.
            if (Logger.InternalError.AssertArgument(serInfo != null && odNode != null, "DeserializeXml: serInfo or odNode is null!"))
                return;

            // Deserialize Registered DataTypes.
            XPathNodeIterator dtNodeIt = odNode.Select("DataTypes/DataType");

            while (dtNodeIt.MoveNext())
            {
                Debug.Assert(dtNodeIt.Current != null, "dtNodeIt.Current != null");
                // Data types are read before objects so their definitions are available when
                // objects are parsed.
                DeserializeDataType(serInfo, dtNodeIt.Current);
            }

            // Deserialize Objects.
            XPathNodeIterator objNodeIt = odNode.Select("Objects/Object");

            while(objNodeIt.MoveNext()) // Go through each Object Node and evaluate the attributes.
            {
                Debug.Assert(objNodeIt.Current != null, "objNodeIt.Current != null");

                // The object keeps a reference to this dictionary so it can resolve its TypeName
                // against DataTypes.
                EcEsiInfoOdObject newObject = new EcEsiInfoOdObject(this);

                newObject.DeserializeXml(serInfo, objNodeIt.Current);

                if (Objects.ContainsKey(newObject.Index))
                {
                    // On a duplicate index the first definition is kept and later ones are
                    // reported and dropped.
                    EcXmlUtility.ReportEsiError(serInfo, objNodeIt.Current, String.Format("Duplicate Index {0} in object dictionary", newObject.Index));
                }
                else
                    Objects.Add(newObject.Index, newObject);
            }
        }

        /// <summary>
        /// Deserializes the object dictionary section of an ESI device description.
        /// </summary>
        /// <param name="serInfo">Meta information and error collection.</param>
        /// <param name="odNode">Xml object dictionary navigator.</param>
        /// <returns>Deserialized object dictionary or null in case of errors.</returns>
        public static EcEsiInfoOd DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator odNode)
        {
            if (Logger.InternalError.AssertArgument(serInfo != null, "DeserializeXml: serInfo is null!"))
                return null;
            // A missing dictionary node is not an error; null signals that the description has no
            // dictionary.
            if (odNode == null)
                return null;
            EcEsiInfoOd od = new EcEsiInfoOd();
            // Deserialize into od.
            od.InternalDeserializeXml(serInfo, odNode);
            return od;
        }

        /// <summary>
        /// Deserializes a data type node from Xml.
        /// </summary>
        /// <param name="serInfo">Meta information and error collection.</param>
        /// <param name="dtNode">Xml navigator which points to the data type tag.</param>
        private void DeserializeDataType(EcEsiSerializationInfo serInfo, XPathNavigator dtNode)
        {
            EcEsiInfoOdDataType newDataType;
            XPathNodeIterator arrayInfo = dtNode.Select("ArrayInfo");
            XPathNodeIterator enumInfo = dtNode.Select("EnumInfo");
            XPathNodeIterator subItems = dtNode.Select("SubItem");

            // Which Datatype has to be used?
            if (0 != arrayInfo.Count)
            {
                newDataType = new EcEsiInfoOdDataTypeArray(this);
            }
            else if (0 != enumInfo.Count)
            {
                newDataType = new EcEsiInfoOdDataTypeEnum(this);
            }
            else if (0 != subItems.Count)
            {
                newDataType = new EcEsiInfoOdDataTypeComplex(this);
            }
            else
            {
                newDataType = new EcEsiInfoOdDataTypeSimple(this);
            }

            newDataType.DeserializeXml(serInfo, dtNode);

            // Check to see if an object of the same name is already in list.
            if (DataTypes.ContainsKey(newDataType.Name))
            {
                // On a duplicate name the first definition is kept and later ones are reported and
                // dropped.
                EcXmlUtility.ReportEsiError(serInfo, dtNode, String.Format("OD Builder: Datatype {0} already defined", newDataType.Name));
            }
            else
                DataTypes.Add(newDataType);
        }

        /// <summary>
        /// Serializes the object dictionary to Xml.
        /// </summary>
        /// <param name="writer">Xml writer.</param>
        public void SerializeToXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "SerializeToXml: writer is null!"))
                return;

            writer.WriteStartElement("Dictionary");

            // datatypes
            if (DataTypes.Count > 0)
            {
                writer.WriteStartElement("DataTypes");

                foreach (var dt in DataTypes.Entries)
                {
                    try
                    {
                        // A failing data type is logged and skipped so the rest of the dictionary
                        // is still written; the writer may be left with a partly written element.
                        dt.SerializeToXml(writer);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogManager.GlobalLogger.LogException(String.Format("EcEsiInfoOd.SerializeToXml(Invalid data type: '{0}')", dt.Name), ex);
                    }
                }

                writer.WriteEndElement();
            }

            // objects
            writer.WriteStartElement("Objects");

            // Objects are written in ascending index order because the map is sorted by key.
            foreach (KeyValuePair<UInt32,EcEsiInfoOdObject> kvPair in Objects)
            {
                try
                {
                    EcEsiInfoOdObject obj = kvPair.Value;
                    obj.SerializeToXml(writer);
                }
                catch (Exception ex)
                {
                    Logger.LogManager.GlobalLogger.LogException(String.Format("EcEsiInfoOd.SerializeToXml(Invalid object: '0x{0:X}')", kvPair.Key), ex);
                }
            }

            writer.WriteEndElement();

            writer.WriteEndElement(); // Dictionary
        }
    }
}
