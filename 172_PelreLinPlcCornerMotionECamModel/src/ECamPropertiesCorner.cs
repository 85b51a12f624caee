/*
 * Describes what a Corner cam device supports: nine curve types, one edit mode, the visible table
 * columns, tappet types and compile-format limits. The constructor registers curves with ids 0 to
 * 8 that match ECamCurveCorner, so an id can be turned into an enum name and index 4 resolves to
 * polynomial_5. The Get methods return pairs of id and localized name for selection lists.
 * ToXmlElement describes the same capabilities as an XML Content element, while FromXmlElement
 * leaves the object as it is.
 */
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.Model.CurveAlgorithm;
using PelreLin.Component.Motion.ECam.Model.TappetPoint;
using PelreLin.Component.Common.Utils;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using System.Xml;

namespace PelreLin.Plc.Corner.Motion.ECam.Model
{
    public class ECamPropertiesCorner : ECamProperties, ITappetProperties
    {
        public ECamPropertiesCorner(string deviceName) : base(deviceName)
        {
            // Ids are given in ascending order from 0, and each equals the matching
            // ECamCurveCorner value. Keep them aligned when adding a curve, because ToXmlElement
            // and GetDefaultECamCurveIndex rely on that mapping. Only simple_harmonic passes true
            // as the last argument.
            var curveInfo = new CurveInfo(0, typeof(Line).FullName, "straight_line",false);
            Curves.AddCurve(curveInfo);
            curveInfo = new CurveInfo(1, typeof(DMarsParabola).FullName, "parabola", false);
            Curves.AddCurve(curveInfo);
            curveInfo = new CurveInfo(2, typeof(DMarsPolynomial3).FullName, "polynomial_3", false);
            Curves.AddCurve(curveInfo);
            curveInfo = new CurveInfo(3, typeof(DMarsPolynomial3_MM).FullName, "polynomial_3_mm", false);
            Curves.AddCurve(curveInfo);
            curveInfo = new CurveInfo(4, typeof(DMarsPolynomial5).FullName, "polynomial_5", false);
            Curves.AddCurve(curveInfo);
            curveInfo = new CurveInfo(5, typeof(DMarsPolynomial5_MM).FullName, "polynomial_5_mm", false);
            Curves.AddCurve(curveInfo);
            curveInfo = new CurveInfo(6, typeof(DMarsSimpleHamonic).FullName, "simple_harmonic", true);
            Curves.AddCurve(curveInfo);
            curveInfo = new CurveInfo(7, typeof(DMarsPolynomial7).FullName, "polynomial_7", false);
            Curves.AddCurve(curveInfo);
            curveInfo = new CurveInfo(8, typeof(DMarsPolynomial7_MM).FullName, "polynomial_7_mm", false);
            Curves.AddCurve(curveInfo);

            // Every listed column ends up visible. The jerk column is visible because the later
            // assignment overrides the earlier false.
            TableProperties.IsMasterPositionColumnVisible = true;
            TableProperties.IsSlavePositionColumnVisible = true;
            TableProperties.IsSlaveVelocityColumnVisible = true;
            TableProperties.IsSlaveAccelerationColumnVisible = true;
            TableProperties.IsCamCurveColumnVisible = true;
            TableProperties.IsSlaveJerkColumnVisible = false;

            TableProperties.IsSlaveJerkColumnVisible = true;

            TableProperties.IsSymmetryColumnVisible = true;
            // CompileFormatProp is created here with empty values, so ECamConfigurationCorner can
            // fill its limits when the device XML is parsed and ECamDataCorner can read them
            // afterwards.
            TappetCollection = new TappetTypeCollection();
            CompileFormatProp = new CompileFormatProperties();
            // Turns on the warning area in the cam editor settings inherited from the base
            // properties.
            _CamEditorSettingProperties.IsSupportWarningArea = true;
        }
        
        public TappetTypeCollection TappetCollection { get; }

        public CompileFormatProperties CompileFormatProp { get; }
        /// <summary>
        /// Only GraphicMode is offered, as a single pair of value 0 and its localized name.
        /// </summary>
        public override IEnumerable<System.Tuple<int,string>> GetECamModes()
        {
            return new List<System.Tuple<int, string>>()
            {
                System.Tuple.Create((int)ECamModeCorner.GraphicMode,EnumHelper<ECamModeCorner>.GetDisplayValueWithCulture(ECamModeCorner.GraphicMode)),
            };
        }

        /// <summary>
        /// Returns the nine curves in enum order. Each is its int value paired with the display
        /// name from EnumHelper, for example 4 with the localized Polynomic_5.
        /// </summary>
        public override IEnumerable<System.Tuple<int, string>> GetECamCurvesNameWithCurture()
        {
            return new List<System.Tuple<int, string>>()
            {
                System.Tuple.Create((int)ECamCurveCorner.StraightLine,EnumHelper<ECamCurveCorner>.GetDisplayValueWithCulture(ECamCurveCorner.StraightLine)),
                System.Tuple.Create((int)ECamCurveCorner.Parabola,EnumHelper<ECamCurveCorner>.GetDisplayValueWithCulture(ECamCurveCorner.Parabola)),
                System.Tuple.Create((int)ECamCurveCorner.Polynomic_3,EnumHelper<ECamCurveCorner>.GetDisplayValueWithCulture(ECamCurveCorner.Polynomic_3)),
                System.Tuple.Create((int)ECamCurveCorner.Polynomic_3_MM,EnumHelper<ECamCurveCorner>.GetDisplayValueWithCulture(ECamCurveCorner.Polynomic_3_MM)),
                System.Tuple.Create((int)ECamCurveCorner.Polynomic_5,EnumHelper<ECamCurveCorner>.GetDisplayValueWithCulture(ECamCurveCorner.Polynomic_5)),
                System.Tuple.Create((int)ECamCurveCorner.Polynomic_5_MM,EnumHelper<ECamCurveCorner>.GetDisplayValueWithCulture(ECamCurveCorner.Polynomic_5_MM)),
                System.Tuple.Create((int)ECamCurveCorner.Simple_Hamonic,EnumHelper<ECamCurveCorner>.GetDisplayValueWithCulture(ECamCurveCorner.Simple_Hamonic)),
                System.Tuple.Create((int)ECamCurveCorner.Polynomic_7,EnumHelper<ECamCurveCorner>.GetDisplayValueWithCulture(ECamCurveCorner.Polynomic_7)),
                System.Tuple.Create((int)ECamCurveCorner.Polynomic_7_MM,EnumHelper<ECamCurveCorner>.GetDisplayValueWithCulture(ECamCurveCorner.Polynomic_7_MM)),
            };
        }

        /// <summary>
        /// The default curve is Polynomic_5, value 4, which is the same index
        /// DoCreateDefaultControlPoints in ECamDataCorner uses for the first point.
        /// </summary>
        public override int GetDefaultECamCurveIndex()
        {
            return (int)ECamCurveCorner.Polynomic_5;
        }

        /// <summary>
        /// Builds Content with four children in this order: SupportModes, SupportCurves, and the
        /// positive and negative tappet pass directions. Mode and tappet items list every value of
        /// their enums by name, and curve items come from the registered curves.
        /// </summary>
        public override XmlElement ToXmlElement(XmlDocument document)
        {
            XmlElement content = document.CreateElement("Content");
            XmlElement supportModes = document.CreateElement("SupportModes");
            foreach (var value in EnumHelper<ECamModeCorner>.GetValues())
            {
                XmlElement item = document.CreateElement("Item");
                item.SetAttribute("ModeName", value.ToString());
                supportModes.AppendChild(item);
            }
            content.AppendChild(supportModes);

            XmlElement supportCurves = document.CreateElement("SupportCurves");
            // Count is the number of registered curves, and the loop writes one Item per index, so
            // the attribute and the item count agree.
            supportCurves.SetAttribute("Count", Curves.GetCurveCount().ToString());
            for (int i = 0; i < Curves.GetCurveCount(); ++i)
            {
                CurveInfo info = Curves.GetCurveByIndex(i);
                XmlElement item = document.CreateElement("Item");
                // The numeric id is parsed into ECamCurveCorner so the Id attribute holds the enum
                // name; for example, id 4 is written as Polynomic_5.
                var enumValue = EnumHelper<ECamCurveCorner>.Parse(info.Id.ToString());
                item.SetAttribute("Id", enumValue.ToString());
                item.SetAttribute("FullName", info.FullName);
                item.SetAttribute("IsLine", info.IsLine.ToString());
                supportCurves.AppendChild(item);
            }
            content.AppendChild(supportCurves);

            XmlElement tappetPassPositive = document.CreateElement("ECamTappetPassPositiveDirection");
            foreach (var value in EnumHelper<TappetTypeCollection.ECamTappetPassPositiveDirection>.GetValues())
            {
                XmlElement item = document.CreateElement("Item");
                item.SetAttribute("Id", value.ToString());
                tappetPassPositive.AppendChild(item);
            }
            content.AppendChild(tappetPassPositive);

            XmlElement tappetPassNegative = document.CreateElement("ECamTappetPassNegativeDirection");
            foreach (var value in EnumHelper<TappetTypeCollection.ECamTappetPassNegativeDirection>.GetValues())
            {
                XmlElement item = document.CreateElement("Item");
                item.SetAttribute("Id", value.ToString());
                tappetPassNegative.AppendChild(item);
            }
            content.AppendChild(tappetPassNegative);

            return content;
        }

        /// <summary>
        /// Nothing is read back, so the properties stay as the constructor and the configuration
        /// set them.
        /// </summary>
        public override void FromXmlElement(XmlElement element)
        {
            
        }

        /// <summary>
        /// These values must stay equal to the CurveInfo ids registered in the constructor. The
        /// Display name is a key into ResourceECamCorner for the localized text, while Description
        /// holds a plain label.
        /// </summary>
        public enum ECamCurveCorner
        {
            [Display(Name = "StraightLine", ResourceType = typeof(ResourceECamCorner))]
            [Description("StraightLine")]
            StraightLine = 0,

            [Display(Name = "Parabola", ResourceType = typeof(ResourceECamCorner))]
            [Description("Parabola")]
            Parabola = 1,

            [Display(Name = "Polynomic_3", ResourceType = typeof(ResourceECamCorner))]
            [Description("Polynomic_3")]
            Polynomic_3 = 2,

            [Display(Name = "Polynomic_3_MM", ResourceType = typeof(ResourceECamCorner))]
            [Description("Polynomic_3_MM")]
            Polynomic_3_MM = 3,

            [Display(Name = "Polynomic_5", ResourceType = typeof(ResourceECamCorner))]
            [Description("Polynomic_5")]
            Polynomic_5 = 4,

            [Display(Name = "Polynomic_5_MM", ResourceType = typeof(ResourceECamCorner))]
            [Description("Polynomic_5_MM")]
            Polynomic_5_MM = 5,

            [Display(Name = "Simple_Hamonic", ResourceType = typeof(ResourceECamCorner))]
            [Description("Simple_Hamonic")]
            Simple_Hamonic = 6,

            [Display(Name = "Polynomic_7", ResourceType = typeof(ResourceECamCorner))]
            [Description("Polynomic_7")]
            Polynomic_7 = 7,

            [Display(Name = "Polynomic_7_MM", ResourceType = typeof(ResourceECamCorner))]
            [Description("Polynomic_7_MM")]
            Polynomic_7_MM = 8
        }

        /// <summary>
        /// The only cam mode. Its value 0 is what GetECamModes reports and the type the file reader
        /// and writer pass for the mode.
        /// </summary>
        public enum ECamModeCorner
        {
            [Display(Name = "GraphicMode", ResourceType = typeof(ResourceECamCorner))]
            [Description("Edit Mode")]
            GraphicMode = 0
        }
    }
}
