/*
 * Holds the AH cam data. XML saving and loading go to the AH file writer and reader. When no
 * points exist yet, it seeds a default two-point profile. That profile takes its first curve from
 * the properties that ECamPropertiesAH fills in.
 */
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Plc.AH.Motion.ECam.Model.FileManager;
using System.Collections.Generic;
using System.Xml;

namespace PelreLin.Plc.AH.Motion.ECam.Model
{
    public class ECamDataAH : ECamData
    {
        public ECamDataAH(ECamManagerAH eCamMgr) : base(eCamMgr)
        {
        }

        public override XmlElement ToXmlElement(XmlDocument document)
        {
            return new ECamDataAHFileWriter(this).ToXmlElement(document);
        }

        public override void FromXmlElement(XmlElement element)
        {
            new ECamDataAHFileReader(this).FromXmlElement(element);
        }

        /// <summary>
        /// The default profile runs from (0, 0) to (360, 360), mapping one 360-unit master span to
        /// a 360-unit slave span.
        /// </summary>
        protected override void DoCreateDefaultControlPoints()
        {
            ControlPoint cp1 = new ControlPoint(0, 0);
            ControlPoint cp2 = new ControlPoint(360, 360);

            var properties = SuperManager.Properties as ECamProperties;

            // This needs SuperManager.Properties to be an ECamProperties with at least one curve
            // registered. For AH, index 0 is the Line algorithm. cp2 gets no curve.
            cp1.CurveInfo = properties.Curves.GetCurveByIndex(0);
            ControlPointManager.AddControlPointRange(new List<ControlPoint>() { cp1, cp2 });
        }
    }
}
