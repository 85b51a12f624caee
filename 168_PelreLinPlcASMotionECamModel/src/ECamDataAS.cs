/*
 * Cam data model for this device family that owns a per-cam transfer configuration and delegates
 * persistence and encoding to helpers. XML goes through ECamDataASFileReader and
 * ECamDataASFileWriter. Each communication method builds a fresh ECamDataASCommEncoder or
 * ECamDataASCommDecoder bound to this instance, so no coding state carries over between calls.
 */
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Motion.ECam.Model.CurveAlgorithm;
using PelreLin.Component.Motion.ECam.Model.Interface;


namespace PelreLin.Plc.AS.Motion.ECam.Model
{
    public class ECamDataAS : ECamDataASBase, IECamDataPropertyCanEdit
    {
        public ECamDataAS(ECamManagerAS eCamMgr) : base(eCamMgr)
        {
            // Created once per cam and never replaced, as the property has no setter; it holds a
            // reference back to this cam.
            TransferConfig = new ECamTransferConfigAS(this);
        }

        public ECamTransferConfigAS TransferConfig { get; }

        public override void FromXmlElement(XmlElement element)
        {
            new ECamDataASFileReader(this).FromXmlElement(element);
        }

        public override XmlElement ToXmlElement(XmlDocument document)
        {
            return new ECamDataASFileWriter(this).ToXmlElement(document);
        }


        /// <summary>
        /// Create download communication data
        /// </summary>
        public byte[] CreateServoDownloadCommunicationDataFromObject()
        {
            var encoder = new ECamDataASCommEncoder(this);
            return encoder.CreateServoDownloadCommunicationDataFromObject();
        }


        public byte[] CreateServoUploadCommunicationDataFromObject()
        {
            var encoder = new ECamDataASCommEncoder(this);
            return encoder.CreateServoUploadCommunicationDataFromObject();
        }

        public byte[] CreateFRDownloadCommunicationDataFromObject(int count)
        {
            var encoder = new ECamDataASCommEncoder(this);
            // count goes straight to the encoder's CreateRawData.
            return encoder.CreateRawData(count);
        }

        /// <summary>
        /// Restore from PLC upload communication data
        /// </summary>
        /// <param name="commData"></param>
        public override void RestoreCommunicationDataToObject(byte[] commData)
        {
            // The decoder writes the id, name, slave limits and control points into this object.
            var decoder = new ECamDataASCommDecoder(this);
            decoder.RestoreCommunicationDataToObject(commData);
        }
    }
}
