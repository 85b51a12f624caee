/*
 * Holds distributed-clock settings for one ENI node and writes them as a DC XML element.
 * GenerateXml receives the shared EcEniFile so that the output follows its CompatibleToEniSpecV100
 * flag. When DC is unsupported or disabled, only a reduced element is written for the newer format
 * and nothing at all for V1.0; otherwise the full element is written.
 */
using System.Xml;

namespace EcEniEngine.Xml.Eni
{
    public class EcEniDc
    {
        #region generation data

        public bool DcSupported { get; set; }
        public bool DcEnabled { get; set; }
        public bool PotentialReferenceClock { get; set; }
        public bool ReferenceClock { get; set; }
        public uint CycleTime0 { get; set; }
        public int CycleTime1 { get; set; }
        public int ShiftTime { get; set; }

        #endregion

        public void GenerateXml(EcEniFile eniFile, XmlWriter writer)
        {
            // internal consistency check
            if (DraneZa.Logger.InternalError.AssertArgument(eniFile != null, "GenerateXml: eniFile is null!"))
                return;
            if (DraneZa.Logger.InternalError.AssertArgument(writer != null, "GenerateXml: writer is null!"))
                return;
            // Both flags must be set for the full element; e.g. DcSupported true and DcEnabled
            // false writes <DC><PotentialReferenceClock>0</PotentialReferenceClock></DC> in V1.1
            // mode and nothing in V1.0 mode.
            if (!DcSupported || !DcEnabled)
            {
                if (!eniFile.CompatibleToEniSpecV100)
                {
                    // generate empty "DC" element (only for ENI spec V1.1)
                    writer.WriteStartElement("DC");
                    writer.WriteElementString("PotentialReferenceClock",
                        PotentialReferenceClock ? "1" : "0");
                    writer.WriteEndElement();
                }
            }
            else
            {
                writer.WriteStartElement("DC");
                if (!eniFile.CompatibleToEniSpecV100)
                {
                    // not supported in old ENI spec V1.0
                    writer.WriteElementString("PotentialReferenceClock",
                        PotentialReferenceClock ? "1" : "0");
                }
                // Booleans are written as 1 or 0, and the cycle and shift values as plain decimal
                // numbers.
                writer.WriteElementString("ReferenceClock", ReferenceClock ? "1" : "0");
                writer.WriteElementString("CycleTime0", CycleTime0.ToString());
                writer.WriteElementString("CycleTime1", CycleTime1.ToString());
                // setting ShiftTime explicitly also for 0 is mandatory
                writer.WriteElementString("ShiftTime", ShiftTime.ToString());
                writer.WriteEndElement();
            }
        }
    }
}
