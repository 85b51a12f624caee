/*
 * Cam data for this device. XML loading goes to ECamDataC2000FileReader, XML saving to
 * ECamDataC2000FileWriter, and restoring from a device buffer to ECamDataC2000CommDecoder. Each
 * call creates a new helper bound to this instance.
 */
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.Model.Interface;
using System.Xml;

namespace PelreLin.Plc.AS.Motion.ECam.Model
{
    public class ECamDataC2000
            : ECamDataASBase, IECamDataPropertyCanEdit

    {
        public ECamDataC2000(ECamManagerC2000 eCamMgr)
            : base(eCamMgr)
        { }

        public override void FromXmlElement(XmlElement element)
        {
            var reader = new ECamDataC2000FileReader(this);
            reader.FromXmlElement(element);
        }

        public override XmlElement ToXmlElement(XmlDocument document)
        {
            var writer = new ECamDataC2000FileWriter(this);
            return writer.ToXmlElement(document);
        }

        public override void RestoreCommunicationDataToObject(byte[] commData)
        {
            var manager = new ECamDataC2000CommDecoder(this);
            manager.RestoreCommunicationDataToObject(commData);
        }
    }
}
