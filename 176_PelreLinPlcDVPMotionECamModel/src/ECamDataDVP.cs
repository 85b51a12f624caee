/*
 * DVP ECam profile. XML load and save go through the DVP file reader and writer, and ISP text is
 * imported through FileReaderDVP. A new profile is seeded with a default two-point curve, and the
 * jerk chart is hidden from construction on.
 */
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.Model.Interface;
using PelreLin.Component.Motion.ECam.Model.IspParser;
using PelreLin.Plc.DVP.Motion.ECam.Model.FileManager;
using System.Xml;

namespace PelreLin.Plc.DVP.Motion.ECam.Model
{
    public class ECamDataDVP : ECamData, IECamDataPropertyCanEdit
    {
        public ECamDataDVP(ECamManagerDVP eCamMgr) : base(eCamMgr)
        {
            CamEditorProp.JerkChartProp.IsShow = false;
        }

        public override void FromXmlElement(XmlElement element)
        {
            var fileReader = new ECamDataDvpFileReader(this);
            fileReader.FromXmlElement(element);
        }

        public override XmlElement ToXmlElement(XmlDocument document)
        {
            var fileWriter = new ECamDataDvpFileWriter(this);
            return fileWriter.ToXmlElement(document);
        }

        /// <summary>
        /// Parses the text into an ECam node and forces it onto this profile (isForceRestore true).
        /// The profile is then flagged as modified.
        /// </summary>
        public void RestoreIspImportFile(string texts)
        {
            var ispECamImportFileParser = new IspECamImportFileParser();
            var ecamNode = ispECamImportFileParser.Create(texts);
            FileReaderDVP fileReader = new FileReaderDVP(SuperManager as ECamManagerDVP);
            fileReader.ResotreECamData(this, ecamNode, isForceRestore: true);
            SetModified(true);
        }
        /// <summary>
        /// Seeds points at (0,0) and (360,360). Only the first point gets MaxResolution and the
        /// default curve, index 1 from ECamPropertiesDVP, which the constructor there registers as
        /// Polynomial5.
        /// </summary>
        protected override void DoCreateDefaultControlPoints()
        {
            ControlPoint firstPoint = new ControlPoint(0, 0);
            firstPoint.Resolution = this.MaxResolution;
            ControlPoint secondPoint = new ControlPoint(360, 360);

            var prop = SuperManager.Properties as ECamProperties;
            var index = prop.GetDefaultECamCurveIndex();
            firstPoint.CurveInfo = prop.Curves.GetCurveByIndex(index);
            ControlPointManager.AddControlPointRange(new System.Collections.Generic.List<ControlPoint> { firstPoint, secondPoint });
        }
    }
}
