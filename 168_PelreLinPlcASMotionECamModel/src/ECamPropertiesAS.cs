/*
 * Defines what the cam editor offers for this device: one polynomial curve with id 0, one
 * selectable mode, which table columns show, and a hidden jerk button. ToXmlElement writes the
 * supported modes and curves. FromXmlElement does nothing, so the constructor defaults always
 * stand.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Xml;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Motion.ECam.Model.CurveAlgorithm;

namespace PelreLin.Plc.AS.Motion.ECam.Model
{
    public class ECamPropertiesAS : ECamProperties
    {
        public ECamPropertiesAS(string deviceName) : base(deviceName)
        {
            //default cuve Id = 0
            var curveInfo = new CurveInfo(0, typeof(AsdaPolynomial3).FullName, false);
            // Added first, so it is the curve at index 0 that the communication decoder assigns to
            // uploaded points; its id 0 equals ECamCurveAS.Polynomial.
            Curves.AddCurve(curveInfo);

            //table column info
            TableProperties.IsMasterPositionColumnVisible = true;
            TableProperties.IsSlavePositionColumnVisible = true;
            TableProperties.IsSlaveVelocityColumnVisible = true;
            TableProperties.IsSlaveAccelerationColumnVisible = true;
            TableProperties.IsCamCurveColumnVisible = true;
            // Hides the jerk button; the table columns above are all shown.
            _CamEditorSettingProperties.IsJerkButtonVisible = false;
        }


        /// <summary>
        /// ASDAFileMode is implicitly 0; only it carries display attributes and is offered by
        /// GetECamModes.
        /// </summary>
        public enum ECamModeAS
        {
            [Display(Name = "ASDAFileMode", ResourceType = typeof(ResourceECamAS))]
            [Description("ASDA File Mode")]
            ASDAFileMode,

            // The mode of a legacy ISP cam file; FileReaderAS imports only this one, as ASDAFileMode.
            FixedPatternMode = 2,
        }

        /// <summary>
        /// Polynomial is implicitly 0, the id of the curve added in the constructor and the value
        /// GetDefaultECamCurveIndex returns.
        /// </summary>
        public enum ECamCurveAS
        {
            [Display(Name = "Polynomial", ResourceType = typeof(ResourceECamAS))]
            [Description("Polynomial")]
            Polynomial,

            // The curve id that a legacy ISP cam file gives every point after the first.
            PlcCurve = 4
        }

        public override IEnumerable<System.Tuple<int, string>> GetECamModes()
        {
            // Only ASDAFileMode is offered for selection, with its localized display name.
            var result = new List<System.Tuple<int, string>>
            {
                System.Tuple.Create((int) ECamModeAS.ASDAFileMode,
                    EnumHelper<ECamModeAS>.GetDisplayValueWithCulture(ECamModeAS.ASDAFileMode))
            };

            return result;
        }


        public override IEnumerable<System.Tuple<int, string>> GetECamCurvesNameWithCurture()
        {
            var result = new List<System.Tuple<int, string>>
            {
                System.Tuple.Create((int) ECamCurveAS.Polynomial,
                    EnumHelper<ECamCurveAS>.GetDisplayValueWithCulture(ECamCurveAS.Polynomial))
            };
            return result;
        }

        public override int GetDefaultECamCurveIndex()
        {
            return (int)ECamCurveAS.Polynomial;
        }

        public override XmlElement ToXmlElement(XmlDocument document)
        {
            var content = document.CreateElement("Content");

            //写入Mode
            var modeElement = document.CreateElement("SupportModes");
            // Writes whatever EnumHelper.GetValues yields for ECamModeAS, named by ToString rather
            // than by the localized display text.
            foreach (ECamModeAS mode in EnumHelper<ECamModeAS>.GetValues())
            {
                var itemElement = document.CreateElement("Item");
                itemElement.SetAttribute("ModeName", mode.ToString());
                modeElement.AppendChild(itemElement);
            }

            content.AppendChild(modeElement);

            //写入Curve
            var curvesElement = document.CreateElement("SupportCurves");
            curvesElement.SetAttribute("Count", Curves.GetCurveCount().ToString());
            for (var i = 0; i < Curves.GetCurveCount(); i++)
            {
                var curve = Curves.GetCurveByIndex(i);
                var itemElement = document.CreateElement("Item");
                // The numeric curve id is turned into its enum name; id 0 is written as
                // "Polynomial".
                var curveName = EnumHelper<ECamCurveAS>.Parse(curve.Id.ToString());
                itemElement.SetAttribute("Id", curveName.ToString());
                itemElement.SetAttribute("FullName", curve.FullName);
                itemElement.SetAttribute("IsLine", curve.IsLine.ToString());
                curvesElement.AppendChild(itemElement);
            }

            content.AppendChild(curvesElement);

            return content;
        }

        /// <summary>
        /// Empty, so nothing from XML overrides the constructor settings.
        /// </summary>
        public override void FromXmlElement(XmlElement element)
        {
        }

    }
}
