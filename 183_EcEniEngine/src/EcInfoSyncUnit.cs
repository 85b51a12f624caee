/*
 * Represents a slave's sync unit entries and converts lists of them between Su XML nodes and
 * XmlWriter output. DeserializeXml reads the optional attributes and the element text. It adds a
 * default unit whenever no node was read, so the list it returns is never empty. SerializeToXml
 * writes the same attributes and text back.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;

namespace EcEniEngine
{
    internal class EcInfoSyncUnit
    {
        internal EcInfoSlave InformationSlave { get; private set; }

        public bool? SeparateSu { get; set; }

        public bool? SeparateFrame { get; set; }

        /// <summary>
        /// Actual Su string.
        /// </summary>
        public string Content { get; set; }

        public uint CyclicTaskIdx { get; set; }

        private uint? _dependencyCyclicTaskIdx;
        /// <summary>
        /// Falls back to CyclicTaskIdx until a value is assigned. With CyclicTaskIdx 3 and nothing
        /// set, it returns 3; after 0 is assigned, it returns 0 whatever CyclicTaskIdx holds.
        /// </summary>
        public uint DependencyCyclicTaskIdx
        {
            get { return _dependencyCyclicTaskIdx ?? CyclicTaskIdx; }
            set { _dependencyCyclicTaskIdx = value; }
        }

        public bool IsDefaultSyncUnit { get; protected set; }

        internal EcInfoSyncUnit(EcInfoSlave slave)
        {
            this.InformationSlave = slave;
        }

        /// <summary>
        /// For example, Content SU1 with CyclicTaskIdx 0 gives SU1 (CyclicTask 0).
        /// </summary>
        public override string ToString()
        {
            return this.Content + " (CyclicTask " + this.CyclicTaskIdx + ")";
        }

        /// <summary>
        /// The default unit has empty Content and IsDefaultSyncUnit set to true; the setter is
        /// protected, so outside derived types only this factory and deserialization can set the
        /// flag.
        /// </summary>
        internal static EcInfoSyncUnit CreateDefaultSu(EcInfoSlave slave)
        {
            return new EcInfoSyncUnit(slave)
            {
                IsDefaultSyncUnit = true,
                Content = "",          
            };
        }

        internal static List<EcInfoSyncUnit> DeserializeXml(EcSerializationInfo serInfo, XPathNodeIterator suNodeIt, EcInfoSlave slave)
        {
            List<EcInfoSyncUnit> suList = new List<EcInfoSyncUnit>();

            if (suNodeIt != null)
            {
                while (suNodeIt.MoveNext())
                {
                    EcInfoSyncUnit su = new EcInfoSyncUnit(slave);
                    
                    string suSeparateSu = suNodeIt.Current.GetAttribute("SeparateSu", "");
                    if (suSeparateSu != string.Empty)
                    {
                        su.SeparateSu = EcXmlUtility.ParseBoolean(serInfo, suSeparateSu);
                    }

                    string suSeparateFrame = suNodeIt.Current.GetAttribute("SeparateFrame", "");
                    if (suSeparateFrame != string.Empty)
                    {
                        su.SeparateFrame = EcXmlUtility.ParseBoolean(serInfo, suSeparateFrame);
                    }

                    // CyclicTaskIdx is read only from ECustom files; units from other file types
                    // keep the uint default of 0.
                    if (serInfo.FileType == EcSerializationInfo.EFileType.ECustom)
                    {
                        string suCyclicTaskIdx = suNodeIt.Current.GetAttribute("CyclicTaskIdx", "");
                        if (suCyclicTaskIdx != string.Empty)
                        {
                            su.CyclicTaskIdx = EcXmlUtility.ParseUint(suCyclicTaskIdx, serInfo, null);
                        }
                    }

                    string suIsDefaultSyncUnit = suNodeIt.Current.GetAttribute("IsDefaultSyncUnit", "");
                    if (suIsDefaultSyncUnit != string.Empty)
                    {
                        su.IsDefaultSyncUnit = EcXmlUtility.ParseBoolean(serInfo, suIsDefaultSyncUnit);
                    }                    

                    su.Content = suNodeIt.Current.Value;

                    suList.Add(su);
                }
            }

            // A null iterator, or one with no Su nodes, still yields one default unit, so callers
            // get at least one entry.
            if (suList.Count == 0)
            {
                suList.Add(CreateDefaultSu(slave));
            }

            return suList;
        }

        internal static void SerializeToXml(XmlWriter writer, List<EcInfoSyncUnit> suList)
        {
            foreach (var su in suList)
            {
                su.SerializeToXml(writer);
            }
        }

        internal void SerializeToXml(XmlWriter writer)
        {
            writer.WriteStartElement("Su");

            EcXmlUtility.WriteOptionalBoolAttr(writer, "SeparateSu", this.SeparateSu);
            EcXmlUtility.WriteOptionalBoolAttr(writer, "SeparateFrame", this.SeparateFrame);
            // CyclicTaskIdx is written for every file type, although DeserializeXml reads it back
            // only from ECustom files.
            EcXmlUtility.WriteOptionalIntAttr(writer, "CyclicTaskIdx", this.CyclicTaskIdx);
            EcXmlUtility.WriteOptionalBoolAttr(writer, "IsDefaultSyncUnit", this.IsDefaultSyncUnit);

            // A null Content produces an Su element with attributes only and no text.
            if (this.Content != null)
            {
                writer.WriteValue(this.Content);
            }

            writer.WriteEndElement();
        }
    }
}
