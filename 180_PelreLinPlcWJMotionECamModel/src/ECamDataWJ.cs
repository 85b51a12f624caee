using System.Collections.Generic;
using System.Xml;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.Model.FileManager;

namespace PelreLin.Plc.WJ.Motion.ECam.Model
{
    /// <summary>
    /// A cam of the WJ series. The checksums are those of the last download buffer built for it
    /// (ECamDataWJCommEncoder); FileWriterWJ puts them in the cam table.
    /// </summary>
    public class ECamDataWJ : ECamData
    {
        public uint HeaderCheckSum { get; internal set; }

        public uint RawDataCheck { get; internal set; }

        public ECamDataWJ(ECamManagerWJ eCamMgr) : base(eCamMgr)
        {
        }

        public override XmlElement ToXmlElement(XmlDocument document)
        {
            return new ECamDataWJFileWriter(this).ToXmlElement(document);
        }

        public override void FromXmlElement(XmlElement element)
        {
            new ECamDataWJFileReader(this).FromXmlElement(element);
        }

        /// <summary>
        /// The default cam goes from (0,0) to (360,360) with the default curve on its one segment.
        /// </summary>
        protected override void DoCreateDefaultControlPoints()
        {
            ControlPoint cp1 = new ControlPoint(0, 0);
            ControlPoint cp2 = new ControlPoint(360, 360);
            var properties = SuperManager.Properties as ECamProperties;
            cp1.CurveInfo = properties.Curves.GetCurveByIndex(properties.GetDefaultECamCurveIndex());
            ControlPointManager.AddControlPointRange(new List<ControlPoint>() { cp1, cp2 });
        }
    }

    class ECamDataWJFileReader : ECamDataFileReader
    {
        internal ECamDataWJFileReader(ECamDataWJ ecamData) : base(ecamData)
        {
        }

        protected override void FromXml()
        {
            base.RestoreCamIdentifierByDefault();
            base.RestoreCamIdByDefault();
            base.RestoreCamModeIdByDefault<ECamPropertiesWJ.ECamModeWJ>();
            base.RestoreCamMaxMinPositionByDefault();
            base.RestoreEcamEditorPropertiesByDefault();
            base.RestoreSecurityByDefault();
            base.RestoreControlPointNodesByDefault<ECamPropertiesWJ.ECamCurveWJ>();
        }
    }

    class ECamDataWJFileWriter : ECamDataFileWriter
    {
        internal ECamDataWJFileWriter(ECamDataWJ ecamData) : base(ecamData)
        {
        }

        protected override void ToXml()
        {
            base.AddCamIdentifierByDefault();
            base.AddCamIdByDefault();
            base.AddCamModeByDefault<ECamPropertiesWJ.ECamModeWJ>();
            base.AddCamMaxMinPositionByDefault();
            base.AddEcamEditorPropertiesByDefault();
            base.AddSecurityByDefault();
            base.AddControlPointNodesByDefault<ECamPropertiesWJ.ECamCurveWJ>();
        }
    }
}
