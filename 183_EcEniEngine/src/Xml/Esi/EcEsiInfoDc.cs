/*
 * Holds the distributed-clock settings of one slave, read from an ESI Dc element, and writes them
 * back as XML. DeserializeXml reads the optional boolean attributes. It then builds one
 * EcEsiInfoDcOpMode per OpMode child and passes itself as the owner. Each op mode calls back into
 * Update whenever one of its properties is set. SerializeToXml picks a short or a full form
 * depending on the owning slave's DcSupported flag.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;

namespace EcEniEngine.Xml.Esi
{
    public class EcEsiInfoDc
    {
        public EcEsiInfoSlave InformationSlave { get; set; }
        public bool UnknownFrmw { get; set; }
        public bool Unknown64Bit { get; set; }
        public bool ExternalRefClock { get; set; }

        /// <summary>
        /// Nullable, unlike the three flags above, so an absent attribute stays null and can be
        /// told apart from an explicit false.
        /// </summary>
        public bool? TimeLoopControlOnly { get; set; }
        public bool? PotentialRefClock { get; set; }
        public bool ActivatedAsPotentialRefClock { get; set; }

        /// <summary>
        /// Assigned only by DeserializeXml; the constructor leaves it null, and the DC-supported
        /// branch of SerializeToXml enumerates it, so it must be set before that branch runs.
        /// </summary>
        public List<EcEsiInfoDcOpMode> OpModes { get; set; }

        public EcEsiInfoDc(EcEsiInfoSlave slave)
        {
            InformationSlave = slave;
        }

        /// <summary>
        /// Called by every property setter of the owned op modes; with an empty body those calls
        /// have no effect here.
        /// </summary>
        public void Update()
        {
        }

        public static EcEsiInfoDc DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator dcNode, EcEsiInfoSlave slave)
        {
            if (dcNode == null) return null;

            var dc = new EcEsiInfoDc(slave);

            // GetAttribute yields an empty string for a missing attribute, so each check below
            // leaves its property at the default: false for the plain flags, null for the nullable
            // ones.
            var unknownFrmwAttr = dcNode.GetAttribute("UnknownFRMW", "");

            if (unknownFrmwAttr != string.Empty)
            {
                dc.UnknownFrmw = EcXmlUtility.ParseBoolean(serInfo, unknownFrmwAttr);
            }
            var unknown64BitAttr = dcNode.GetAttribute("Unknown64Bit", "");
            if (unknown64BitAttr != string.Empty)
            {
                dc.Unknown64Bit = EcXmlUtility.ParseBoolean(serInfo, unknown64BitAttr);
            }

            var externalRefClockAttr = dcNode.GetAttribute("ExternalRefClock", "");
            if (externalRefClockAttr != string.Empty)
            {
                dc.ExternalRefClock = EcXmlUtility.ParseBoolean(serInfo, externalRefClockAttr);
            }
            var timeLoopControlOnlyAttr = dcNode.GetAttribute("TimeLoopControlOnly", "");
            if (timeLoopControlOnlyAttr != string.Empty)
            {
                dc.TimeLoopControlOnly = EcXmlUtility.ParseBoolean(serInfo, timeLoopControlOnlyAttr);
            }
            var potRefClockAttr = dcNode.GetAttribute("PotentialReferenceClock", "");
            if (potRefClockAttr != string.Empty)
            {
                dc.PotentialRefClock = EcXmlUtility.ParseBoolean(serInfo, potRefClockAttr);
            }

            // Created even when no OpMode child exists, so a deserialized instance has a non-null,
            // possibly empty list in document order.
            dc.OpModes = new List<EcEsiInfoDcOpMode>();

            var opModeNodeIterator = dcNode.Select("OpMode");
            while (opModeNodeIterator.MoveNext())
            {
                var opMode = EcEsiInfoDcOpMode.DeserializeXml(serInfo, opModeNodeIterator.Current, dc);
                dc.OpModes.Add(opMode);

            }

            return dc;
        }

        public void SerializeToXml(XmlWriter writer)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(writer != null, "SerializeToXml: writer is null!")) return;

            // For a slave without DC support only PotentialReferenceClock is written; the other
            // flags and all op modes are left out of the output.
            if (!InformationSlave.DcSupported)
            {
                writer.WriteStartElement("Dc");
                EcXmlUtility.WriteOptionalBoolAttr(writer, "PotentialReferenceClock", PotentialRefClock);
                writer.WriteEndElement();
            }
            else
            {
                writer.WriteStartElement("Dc");
                EcXmlUtility.WriteOptionalBoolAttr(writer, "UnknownFRMW", UnknownFrmw);
                EcXmlUtility.WriteOptionalBoolAttr(writer, "Unknown64Bit", Unknown64Bit);
                EcXmlUtility.WriteOptionalBoolAttr(writer, "ExternalRefClock", ExternalRefClock);
                EcXmlUtility.WriteOptionalBoolAttr(writer, "PotentialReferenceClock", PotentialRefClock);
                EcXmlUtility.WriteOptionalBoolAttr2(writer, "TimeLoopControlOnly", TimeLoopControlOnly);

                foreach (var opMode in OpModes)
                {
                    opMode.SerializeToXml(writer);
                }
                writer.WriteEndElement();
            }
        }

    }
}
