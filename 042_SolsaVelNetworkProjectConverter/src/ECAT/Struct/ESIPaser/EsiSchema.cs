/*
 * Pairs a version string with the XmlSchemaSet used for ESI data of that version; both are fixed
 * at construction.
 */
using System.Xml.Schema;

namespace SolsaVel.Network.ProjectConverter.ECAT.Struct.ESIPaser
{
    internal class EsiSchema
    {
        public EsiSchema(string version, XmlSchemaSet xmlSchemaSet)
        {
            Version = version;
            XmlSchemaSet = xmlSchemaSet;
        }

        public string Version { get; }

        public XmlSchemaSet XmlSchemaSet { get; }
    }
}
