/*
 * DVP property set for the ECam editor, with one mode (graphic) and two curve types, line and
 * fifth-order polynomial. The enum values serve as ids, and display names come from
 * ResourceECamDVP in the current culture. The constructor registers the curves and sets which
 * table columns and editor buttons show. The getters hand the same lists to the UI, and
 * ToXmlElement writes the supported modes and curves as XML.
 */
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Motion.ECam.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Xml;

namespace PelreLin.Plc.DVP.Motion.ECam.Model
{
    public class ECamPropertiesDVP : ECamProperties
    {
        /// <summary>
        /// Values become mode ids through the int cast; GraphicMode is 0.
        /// </summary>
        public enum ECamModeDVP
        {
            [Display(ResourceType = typeof(ResourceECamDVP), Name = nameof(ResourceECamDVP.GraphicMode))]
            [Description("Graphic Mode")]
            GraphicMode,
        }

        /// <summary>
        /// Values double as curve ids: Line is 0 and Polynomial5 is 1.
        /// </summary>
        public enum ECamCurveDVP
        {
            [Display(ResourceType = typeof(ResourceECamDVP), Name = nameof(ResourceECamDVP.Line))]
            [Description("Line")]
            Line,

            [Display(ResourceType = typeof(ResourceECamDVP), Name = nameof(ResourceECamDVP.Polynomial5))]
            [Description("Polynomial")]
            Polynomial5,
        }

        /// <summary>
        /// Curves are added in enum order. The third CurveInfo argument is what ToXmlElement writes
        /// as IsLine, and it is true only for the line curve.
        /// </summary>
        public ECamPropertiesDVP(string deviceName) : base(deviceName)
        {
            var line = new CurveInfo((int)ECamCurveDVP.Line, typeof(PelreLin.Component.Motion.ECam.Model.CurveAlgorithm.Polynomial5).FullName, true);
            Curves.AddCurve(line);
            var poly5 = new CurveInfo((int)ECamCurveDVP.Polynomial5, typeof(PelreLin.Component.Motion.ECam.Model.CurveAlgorithm.Polynomial5).FullName, false);
            Curves.AddCurve(poly5);

            this.TableProperties.IsMasterPositionColumnVisible = true;
            this.TableProperties.IsSlavePositionColumnVisible = true;
            this.TableProperties.IsSlaveVelocityColumnVisible = true;
            this.TableProperties.IsSlaveAccelerationColumnVisible = true;

            this.TableProperties.IsCamCurveColumnVisible = true;
            // The jerk button is hidden, in step with ECamDataDVP hiding the jerk chart, while the
            // warning area is enabled.
            this._CamEditorSettingProperties.IsJerkButtonVisible = false;
            this._CamEditorSettingProperties.IsSupportWarningArea = true;
        }

        public override IEnumerable<Tuple<int, string>> GetECamModes()
        {
            return new List<Tuple<int, string>>
            {
                Tuple.Create((int)ECamModeDVP.GraphicMode, EnumHelper<ECamModeDVP>.GetDisplayValueWithCulture(ECamModeDVP.GraphicMode))
            };
        }

        public override IEnumerable<Tuple<int, string>> GetECamCurvesNameWithCurture()
        {
            return new List<Tuple<int, string>>
            {
                Tuple.Create((int)ECamCurveDVP.Line, EnumHelper<ECamCurveDVP>.GetDisplayValueWithCulture(ECamCurveDVP.Line)),
                Tuple.Create((int)ECamCurveDVP.Polynomial5, EnumHelper<ECamCurveDVP>.GetDisplayValueWithCulture(ECamCurveDVP.Polynomial5))
            };
        }

        /// <summary>
        /// ECamDataDVP uses this value as a position in Curves when it seeds default points. Keep
        /// it aligned with the AddCurve order in the constructor.
        /// </summary>
        public override int GetDefaultECamCurveIndex()
        {
            return (int)ECamCurveDVP.Polynomial5;
        }
        /// <summary>
        /// Builds a Content element holding a SupportModes list of mode names and a SupportCurves
        /// list. Each curve item carries the enum name, the algorithm type name and the IsLine
        /// flag.
        /// </summary>
        public override XmlElement ToXmlElement(XmlDocument document)
        {
            System.Xml.XmlElement element = document.CreateElement("Content");

            XmlElement subElement = document.CreateElement("SupportModes");
            foreach (ECamModeDVP eCamMode in EnumHelper<ECamModeDVP>.GetValues())
            {
                XmlElement item = document.CreateElement("Item");
                item.SetAttribute("ModeName", eCamMode.ToString());
                subElement.AppendChild(item);
            }
            element.AppendChild(subElement);

            XmlElement e = document.CreateElement("SupportCurves");
            // Count is the number of registered curves.
            e.SetAttribute("Count", this.Curves.GetCurveCount().ToString());
            for (int index = 0; index < this.Curves.GetCurveCount(); index++)
            {
                var curve = this.Curves.GetCurveByIndex(index);
                XmlElement item = document.CreateElement("Item");
                // The numeric curve id is parsed back into ECamCurveDVP so the XML holds a name;
                // for example, id 1 is written as Polynomial5.
                var enumCurve = EnumHelper<ECamCurveDVP>.Parse(curve.Id.ToString());
                item.SetAttribute("Id", enumCurve.ToString());
                item.SetAttribute("FullName", curve.FullName);
                item.SetAttribute("IsLine", curve.IsLine.ToString());
                e.AppendChild(item);
            }

            element.AppendChild(e);
            return element;
        }
    }
}
