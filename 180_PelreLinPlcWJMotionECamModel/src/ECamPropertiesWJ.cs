using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.Model.CurveAlgorithm;

namespace PelreLin.Plc.WJ.Motion.ECam.Model
{
    /// <summary>
    /// What the WJ series supports: the graphic mode, the Line and Polynomial5 curves (ids equal
    /// their index), and the table columns shown.
    /// </summary>
    public class ECamPropertiesWJ : ECamProperties
    {
        public enum ECamModeWJ
        {
            [Description("Graphic Mode")]
            GraphicMode,
        }

        public enum ECamCurveWJ
        {
            [Description("Line")]
            Line,

            [Description("Polynomial")]
            Polynomial5,
        }

        public ECamPropertiesWJ(string deviceName) : base(deviceName)
        {
            Curves.AddCurve(new CurveInfo((int)ECamCurveWJ.Line, typeof(Line).FullName, true));
            Curves.AddCurve(new CurveInfo((int)ECamCurveWJ.Polynomial5, typeof(Polynomial5).FullName, false));

            TableProperties.IsMasterPositionColumnVisible = true;
            TableProperties.IsSlavePositionColumnVisible = true;
            TableProperties.IsSlaveVelocityColumnVisible = true;
            TableProperties.IsSlaveAccelerationColumnVisible = true;
            TableProperties.IsCamCurveColumnVisible = true;
            _CamEditorSettingProperties.IsJerkButtonVisible = false;
        }

        public override IEnumerable<Tuple<int, string>> GetECamModes()
        {
            return new List<Tuple<int, string>>
            {
                Tuple.Create((int)ECamModeWJ.GraphicMode, EnumHelper<ECamModeWJ>.GetDisplayValueWithCulture(ECamModeWJ.GraphicMode))
            };
        }

        public override IEnumerable<Tuple<int, string>> GetECamCurvesNameWithCurture()
        {
            return new List<Tuple<int, string>>
            {
                Tuple.Create((int)ECamCurveWJ.Line, EnumHelper<ECamCurveWJ>.GetDisplayValueWithCulture(ECamCurveWJ.Line)),
                Tuple.Create((int)ECamCurveWJ.Polynomial5, EnumHelper<ECamCurveWJ>.GetDisplayValueWithCulture(ECamCurveWJ.Polynomial5))
            };
        }

        public override int GetDefaultECamCurveIndex()
        {
            return (int)ECamCurveWJ.Polynomial5;
        }

        public override XmlElement ToXmlElement(XmlDocument document)
        {
            XmlElement content = document.CreateElement("Content");
            XmlElement modes = document.CreateElement("SupportModes");
            foreach (ECamModeWJ mode in EnumHelper<ECamModeWJ>.GetValues())
            {
                XmlElement item = document.CreateElement("Item");
                item.SetAttribute("ModeName", mode.ToString());
                modes.AppendChild(item);
            }
            content.AppendChild(modes);

            XmlElement curves = document.CreateElement("SupportCurves");
            curves.SetAttribute("Count", Curves.GetCurveCount().ToString());
            for (int i = 0; i < Curves.GetCurveCount(); i++)
            {
                CurveInfo info = Curves.GetCurveByIndex(i);
                XmlElement item = document.CreateElement("Item");
                item.SetAttribute("Id", EnumHelper<ECamCurveWJ>.Parse(info.Id.ToString()).ToString());
                item.SetAttribute("FullName", info.FullName);
                item.SetAttribute("IsLine", info.IsLine.ToString());
                curves.AppendChild(item);
            }
            content.AppendChild(curves);
            return content;
        }
    }
}
