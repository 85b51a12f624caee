/*
 * Holds a configuration made of an Info part, a Master part and a list of slaves, and writes it
 * out as indented XML either to a string or to a file. Both writers first run CheckContent, which
 * asks each part to validate itself, and refuse to write when any part fails. The output has a
 * Config root holding Info, then Master, then a Slaves element with each slave in list order. Any
 * exception while writing is logged and reported as false instead of being thrown. AddSlave
 * records the upstream link of a slave before appending it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using SolsaVel.Common.Logger;
using SolsaVel.Define.Enum;

namespace PelreLin.DranoVel.Network.EtherCAT.Eni
{
    internal class Configuration
    {
        /// <summary>
        /// Starts with empty parts so the object can be filled in step by step before CreateXml or
        /// CheckContent reads them.
        /// </summary>
        public Configuration()
        {
            Info = new Info();
            Master = new Master();
            Slaves = new List<Slave>();
        }

        public Info Info { get; set; }
        public Master Master { get; set; }
        public List<Slave> Slaves { get; set; }

        /// <summary>Create the XML code from current settings</summary>
        /// <returns> True on success, else false</returns>
        public bool CreateXml(out string generatedXml)
        {
            // The out value must be set on every path, so failure leaves the caller with an empty
            // string.
            generatedXml = string.Empty;
            if (!CheckContent())
            {
                return false;
            }

            try
            {
                using (var stringWriter = new StringWriter())
                {
                    using (var xmlWriter = new XmlTextWriter(stringWriter) { Formatting = Formatting.Indented })
                    {
                        xmlWriter.WriteStartDocument();
                        xmlWriter.WriteStartElement("Config");
                        Info.CreateXml(xmlWriter);
                        Master.CreateXml(xmlWriter);
                        // The Slaves element is written even when the list is empty, giving an
                        // empty element.
                        xmlWriter.WriteStartElement("Slaves");
                        foreach (var slave in Slaves)
                        {
                            slave.CreateXml(xmlWriter);
                        }
                        // The first call closes Slaves and the second closes Config; swapping or
                        // dropping one breaks the nesting.
                        xmlWriter.WriteEndElement();
                        xmlWriter.WriteEndElement();
                        xmlWriter.WriteEndDocument();

                        generatedXml = stringWriter.ToString(); ;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // Logged at Info level only; the caller sees just false, and generatedXml keeps
                // whatever value it had at that point.
                Log.Write(Level.Info, ex.ToString());
                return false;
            }
        }

        /// <summary>Create the XML code from current settings</summary>
        /// <returns> True on success, else false</returns>
        public bool CreateXml(string fileName)
        {
            if (!CheckContent())
            {
                return false;
            }

            try
            {
                // A null encoding makes XmlTextWriter write UTF-8 and leave the encoding attribute
                // out of the XML declaration; an existing file is overwritten.
                using (var xmlWriter = new XmlTextWriter(fileName, null) { Formatting = Formatting.Indented })
                {
                    xmlWriter.WriteStartDocument();
                    xmlWriter.WriteStartElement("Config");
                    Info.CreateXml(xmlWriter);
                    Master.CreateXml(xmlWriter);
                    xmlWriter.WriteStartElement("Slaves");
                    foreach (var slave in Slaves)
                    {
                        slave.CreateXml(xmlWriter);
                    }
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndDocument();
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.Write(Level.Info, ex.ToString());
                return false;
            }
        }

        /// <summary>Check stored content for plausibility</summary>
        /// <returns> True on success, else false</returns>
        public bool CheckContent()
        {
            // Checks run in order Info, Master, then each slave, stopping at the first failure.
            if (!Info.CheckContent()) { return false; }
            if (!Master.CheckContent()) { return false; }
            foreach (var slave in Slaves) { if (!slave.CheckContent()) { return false; } }
            return true;
        }

        /// <summary>Add a slave</summary>
        /// <param name="isConnectMaster"> True if the slave is connected directly to the master</param>
        /// <param name="slave"> Slave to add</param>
        /// <param name="previousPhyAddress"> Physical address of the preceding slave</param>
        /// <param name="previousPort"> Port of the preceding slave</param>
        public bool AddSlave(bool isConnectMaster, Slave slave,uint previousPhyAddress,string previousPort)
        {
            // For a slave wired straight to the master, previousPhyAddress and previousPort are
            // ignored and PreviousPort is left untouched.
            if (!isConnectMaster)
            { 
                slave.PreviousPort = new Slave.SlavePreviousPort();
                slave.PreviousPort.PhysAddr = previousPhyAddress;
                slave.PreviousPort.Port = previousPort;
            }
            // No duplicate check is made and the method always returns true.
            Slaves.Add(slave);
            return true;
        }
    }
}
