/*
 * Holds one Corner cam. It extends the shared cam data with a CompileOption, seeds that option
 * from the device's compile-format defaults, and hands XML saving and loading to the Corner file
 * writer and reader. New cams get a green default tappet group and, when default control points
 * are requested, a 0-to-360 profile.
 */
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.Model.Interface;
using PelreLin.Component.Motion.ECam.Model.TappetPoint;
using PelreLin.Plc.Corner.Motion.ECam.Model;
using PelreLin.Plc.Corner.Motion.ECam.Model.FileManager;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;

namespace PelreLin.Plc.Corner.Motion.ECam.Model
{
    public class ECamDataCorner : ECamData, IECamDataPropertyCanEdit
    {
        private CompileOption _CompileOption;

        public ECamDataCorner(ECamManagerCorner eCamMgr) : base(eCamMgr)
        {
            TappetGroupManager.AddDefaultTappetGroup(Color.Green);
            _CompileOption = new CompileOption();
            
            // Without a manager the 128 initial values stay. With one, both are replaced by the
            // configured Default values, which are 0 if the configuration never set them.
            if (eCamMgr != null)
            {
                var mgr = eCamMgr;
                _CompileOption.Element = (mgr.Properties as ECamPropertiesCorner).CompileFormatProp.DefaultElement1.DefaultValue;
                _CompileOption.Element2 = (mgr.Properties as ECamPropertiesCorner).CompileFormatProp.DefaultElement2.DefaultValue;
            }
        }
        
        public CompileOption CompileOption => _CompileOption;


        public override XmlElement ToXmlElement(XmlDocument document)
        {
            return new ECamDataCornerFileWriter(this).ToXmlElement(document);
        }

        public override void FromXmlElement(XmlElement element)
        {
            new ECamDataCornerFileReader(this).FromXmlElement(element);
        }

        protected override void DoCreateDefaultControlPoints()
        {
            var controlPoint1 = new ControlPoint(0, 0);
            var controlPoint2 = new ControlPoint(360, 360);

            var properties = SuperManager.Properties as ECamProperties;
            // Only the first point gets a curve. Index 4 is polynomial_5 in the
            // ECamPropertiesCorner registration order.
            controlPoint1.CurveInfo = properties.Curves.GetCurveByIndex(4);

            ControlPointManager.AddControlPointRange(new List<ControlPoint>() { controlPoint1, controlPoint2 });
        }
    }
}
