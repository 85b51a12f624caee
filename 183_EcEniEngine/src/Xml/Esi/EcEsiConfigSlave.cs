/*
 * Holds one slave's ESI configuration (its Id and Information parts, tied to an owning device
 * configuration) and moves it to and from XML. Saving goes from file to stream to XmlWriter: the
 * file overload creates the file, the stream overload adds a UTF-8 document with an EsiDevice
 * root, and the writer overload writes Id and then Information. LoadConfiguration builds a fresh
 * slave, registers it on the serialization info, and then fills Id and Information from the child
 * nodes of the same names. On a bad argument, the save and load entry points return early or
 * return null, but the constructor throws.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;

//==============================================================================
namespace EcEniEngine.Xml.Esi
{
    /// <summary>Esi configuration slave. </summary>
    public class EcEsiConfigSlave
    {
        public EcEsiConfigSlaveId   Id { get; protected set; }
        public EcEsiInfoSlave       Information { get; protected set; }

        public EcEsiConfigDevice ConfigurationDevice { get; protected set; }

        // Properties

        /// <summary>EcEsiConfigSlave name. Equal to Type. </summary>
        public String Name
        {
            // Falls back to the literal "Slave" when either Information or its Type is null, so
            // ToString never yields null.
            get { return (Information != null && Information.Type != null) ? Information.Type : "Slave";}
        }

        //------------------------------------------------------------------
        public EcEsiConfigSlave(EcEsiConfigDevice cfg)
        {
            // Unlike the other entry points, a failed check here throws instead of returning, so
            // every instance has a device configuration.
            if (DraneZa.Logger.InternalError.AssertArgument(cfg != null, "EcEsiConfigSlave: cfg is null.")) throw new ArgumentNullException("cfg");
            ConfigurationDevice = cfg;
            Id          = new EcEsiConfigSlaveId();
            // Information receives this instance so it can reach back to its owning slave.
            Information = new EcEsiInfoSlave(this);
        }
        // conversion
        public override String ToString() { return Name; }

        //==============================================================================
        // Serialization
        internal void SaveConfiguration(string filename)
        {
            if (DraneZa.Logger.InternalError.AssertPathArgument(filename, "SaveConfiguration: filename is null!")) return;
            using (FileStream fileWriter = File.Create(filename)) { SaveConfiguration(fileWriter); }
        }
        internal void SaveConfiguration(Stream stream)
        {
            if (DraneZa.Logger.InternalError.AssertStreamArgument(stream, true, "SaveConfiguration: stream is null!")) return;
            // The writer is disposed at the end of the block, which flushes the document after the
            // EsiDevice root is closed.
            using (var xmlWriter = new XmlTextWriter(stream, System.Text.Encoding.UTF8))
            {
                xmlWriter.WriteStartDocument();
                xmlWriter.WriteStartElement("EsiDevice");
                SaveConfiguration(xmlWriter);
                xmlWriter.WriteEndElement();
            }//using;
        }
        internal void SaveConfiguration(XmlWriter writer)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(writer != null, "EcConfigSlave.SaveConfiguration: writer is null.")) return;
            // Id is written before Information; LoadConfiguration looks both up by element name,
            // so their order matters only to the output layout.
            Id.SerializeXml(writer);
            Information.SerializeXml(writer);
        }
        public void LoadEsiDefaults(string languageTag = "1033")
        {
            // The check goes through Information.Configuration, not through this instance, so
            // LoadEsiDefaults does nothing if Information has no configuration or no
            // Id.DeviceData.
            EcEsiConfigSlave cfgSlave = Information.Configuration;
            if (DraneZa.Logger.InternalError.AssertArgument(cfgSlave != null && cfgSlave.Id.DeviceData != null,
                "LoadEsiDefaults: cfg.Id.DeviceData is null!")) return;

            Information.LoadEsiDefaults(languageTag);
        }

        public void UpdateConfigDevice(EcEsiConfigDevice device)
        {
            // Replaces the device link without any check, so null is accepted here even though the
            // constructor rejects it.
            ConfigurationDevice = device;
        }

        internal static EcEsiConfigSlave LoadConfiguration(EcEsiSerializationInfo serInfo, XPathNavigator slaveNode)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(serInfo != null, "EcConfigSlave.LoadConfiguration: serInfo is null.")) return null;
            if (DraneZa.Logger.InternalError.AssertArgument(slaveNode != null, "EcConfigSlave.LoadConfiguration: slaveNode is null.")) return null;

            var cfgSlave = new EcEsiConfigSlave(serInfo.DeviceConfiguration);
            // The assignment must come before the two DeserializeXml calls so that they see this
            // new slave through serInfo.
            serInfo.SlaveConfiguration = cfgSlave; // required for updating includes with correct serInfo context
            // Id
            XPathNavigator idNode = slaveNode.SelectSingleNode("Id");
            // If there is no Id child, SelectSingleNode yields null and that null is handed to
            // DeserializeXml unchanged; the same holds for Information below.
            cfgSlave.Id.DeserializeXml(serInfo, idNode);
            // Information
            XPathNavigator infNode = slaveNode.SelectSingleNode("Information");
            cfgSlave.Information.DeserializeXml(serInfo, infNode);

            return cfgSlave;
        }
    }
}
