/*
 * Collects the master, slave, cyclic-task and process-image models of one ENI document and
 * serializes them as an EtherCATConfig XML file. Save(filename) creates the file and hands its
 * stream to Save(stream), which picks encoding and indentation from EcEniEngineDefaults, runs
 * GenerateXml into a memory buffer and copies the finished bytes to the output. The master and
 * slave writers receive this instance so they can read CompatibleToEniSpecV100.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace EcEniEngine.Xml.Eni
{
    public class EcEniFile
    {
        public EcEniMaster Master { get; set; }
        public List<EcEniSlave> Slaves { get; set; }
        public List<EcEniCyclicTask> CyclicTasks { get; set; }
        public EcEniProcessImage ProcessImage { get; set; }

        public bool CompatibleToEniSpecV100 { get; set; }

        /// <summary>
        /// All four members start non-null, so GenerateXml can iterate and call them without null
        /// checks; an empty instance writes no slave or task elements.
        /// </summary>
        public EcEniFile()
        {
            Master = new EcEniMaster();
            Slaves = new List<EcEniSlave>();
            CyclicTasks = new List<EcEniCyclicTask>();
            ProcessImage = new EcEniProcessImage();
        }

        private void GenerateXml(XmlWriter writer)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(writer != null, "GenerateXml: writer is null!"))
                return;
            // start document generation
            writer.WriteStartDocument();
            if (EcEniEngineDefaults.WriteVersionStringToEni)
                writer.WriteComment(string.Format(" Created with EniEngine {0} ",
                                                  EcEniEngineDefaults.AssemblyVersionString));
            else
                writer.WriteComment(" Created with EniEngine ");
            writer.WriteStartElement("EtherCATConfig");
            // Passing the xsi prefix with the XML Schema instance namespace makes the writer
            // declare that namespace on the root element; Version stays 1.3 even when
            // CompatibleToEniSpecV100 is set.
            writer.WriteAttributeString("xsi", "noNamespaceSchemaLocation", "http://www.w3.org/2001/XMLSchema-instance",
                                        "EtherCATConfig.xsd");
            writer.WriteAttributeString("Version", "1.3");
            // Children of Config are emitted in a fixed order: master, each slave in list order,
            // each cyclic task in list order, then the process image.
            writer.WriteStartElement("Config");
            // write master
            Master.GenerateXml(this, writer);
            // write slaves
            foreach (EcEniSlave eniSlave in Slaves)
            {
                eniSlave.GenerateXml(this, writer);
            }
            // write cyclic tasks
            foreach (EcEniCyclicTask cyclicTask in CyclicTasks)
            {
                cyclicTask.GenerateXml(writer);
            }
            // write image
            ProcessImage.GenerateXml(writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Saves a file as ENI
        /// </summary>
        /// <param name="filename">Filename of ENI file.</param>
        /// <returns>Returns success status.</returns>
        public bool Save(String filename)
        {
            if (DraneZa.Logger.InternalError.AssertPathArgument(filename, "EcEniFile.Save: filename is null!"))
                return false;
            // File.Create replaces any existing file of that name, and the using block disposes
            // the stream after Save(stream) returns, whether or not it succeeded.
            using (FileStream fStream = File.Create(filename))
            {
                return Save(fStream);
            }
        }

        /// <summary>
        /// Saves a file as ENI
        /// </summary>
        /// <param name="outStream">Open stream for writing.</param>
        /// <returns>Returns success status.</returns>
        public bool Save(Stream outStream)
        {
            XmlTextWriter writer = null;
            // Generating into a MemoryStream first means an exception during generation leaves
            // outStream untouched, because bytes are copied only after GenerateXml finishes.
            try
            {
                // create temporary internal stream
                MemoryStream memStream = new MemoryStream();
                // create xml stream
                if (EcEniEngineDefaults.EnhancedUtf8Support)
                {
                    writer = new XmlTextWriter(memStream, Encoding.GetEncoding("UTF-8"));
                }
                else
                {
                    writer = new XmlTextWriter(memStream, Encoding.GetEncoding("ISO-8859-1"));
                }
                // setup output formatting
                if (EcEniEngineDefaults.IndentXmlFiles)
                {
                    writer.Formatting = Formatting.Indented;
                    writer.Indentation = 3;
                    writer.IndentChar = ' ';
                }
                // generate ENI into temporary XML writer
                GenerateXml(writer);
                // flush and Close() file
                writer.Close(); writer = null;
                // copy internal content to output stream in one block (most speed-effective)
                byte[] memBuffer = memStream.ToArray();
                // Closing the writer flushed its output into memStream, and ToArray still works on
                // a closed MemoryStream, so the whole document is available here.
                outStream.Write(memBuffer, 0, memBuffer.Length);
            }
            catch (Exception exc)
            {
                // Any exception, including a failing write to outStream, is logged and reported as
                // false instead of propagating.
                DraneZa.Logger.LogManager.GlobalLogger.LogException("EcEniFile.Save", exc);
                return false;
            }
            finally
            {
                // writer is null after a normal Close, so this closes it only when an exception
                // left it open.
                if (writer != null)
                    writer.Close();
            }
            return true;
        }
    }
}
