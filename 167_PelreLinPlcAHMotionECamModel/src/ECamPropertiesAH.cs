/*
 * Sets up the AH motion ECam properties: two operating modes, seven registered curves and
 * visibility flags for the table and editor. The constructor registers curves whose ids 0–6 match
 * the ECamCurveAH values. The Get methods pair each enum value with its localized display name for
 * selection lists. ToXmlElement writes a Content element that lists every mode and every
 * registered curve. ECamDataAH relies on the curve at index 0 when it builds its default control
 * points.
 */
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.Model.CurveAlgorithm;
using System;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using System.Xml;

namespace PelreLin.Plc.AH.Motion.ECam.Model
{
    /// <summary>
    /// Mode values are cast to int and sent out as the keys in GetECamModes. Their names are
    /// written as ModeName in the XML.
    /// </summary>
    public enum ECamModeAH
    {
        [Display(Name = "GraphicMode", ResourceType = typeof(ResourceECamAH))]
        [System.ComponentModel.Description("Graphic Mode")]
        GraphicMode = 0,

        [Display(Name = "FileMode", ResourceType = typeof(ResourceECamAH))]
        [System.ComponentModel.Description("File Mode")]
        FileMode = 1
    }

    /// <summary>
    /// Values must stay equal to the curve ids registered in the constructor, because ToXmlElement
    /// turns each id back into one of these names.
    /// </summary>
    public enum ECamCurveAH
    {
        [Display(Name = "ConstSpeed", ResourceType = typeof(ResourceECamAH))]
        [System.ComponentModel.Description("ConstSpeed")]
        ConstSpeed = 0,

        [Display(Name = "ConstAcc", ResourceType = typeof(ResourceECamAH))]
        [System.ComponentModel.Description("ConstAcc")]
        ConstAcc = 1,

        [Display(Name = "SingleHypot", ResourceType = typeof(ResourceECamAH))]
        [System.ComponentModel.Description("SingleHypot")]
        SingleHypot = 2,

        [Display(Name = "Cycloid", ResourceType = typeof(ResourceECamAH))]
        [System.ComponentModel.Description("Cycloid")]
        Cycloid = 3,

        [Display(Name = "Polynomial", ResourceType = typeof(ResourceECamAH))]
        [System.ComponentModel.Description("Polynomial")]
        Polynomial = 4,

        [Display(Name = "PolynomialLine", ResourceType = typeof(ResourceECamAH))]
        [System.ComponentModel.Description("Line")]
        Polynomial_Line = 5,

        [Display(Name = "BSpline", ResourceType = typeof(ResourceECamAH))]
        [System.ComponentModel.Description("BSpline")]
        BSpline = 6,
    }

    public class ECamPropertiesAH : ECamProperties
    {
        public ECamPropertiesAH(string deviceName) : base(deviceName)
        {
            // Id 0 (ConstSpeed) uses the Line algorithm. ECamDataAH uses it as the curve on its
            // first default control point.
            CurveInfo cInfo = new CurveInfo(0, typeof(Line).FullName, false);
            Curves.AddCurve(cInfo);

            CurveInfo cInfo1 = new CurveInfo(1, typeof(ConstAcc).FullName, false);
            Curves.AddCurve(cInfo1);

            CurveInfo cInfo2 = new CurveInfo(2, typeof(SingleHypot).FullName, false);
            Curves.AddCurve(cInfo2);

            CurveInfo cInfo3 = new CurveInfo(3, typeof(Cycloid).FullName, false);
            Curves.AddCurve(cInfo3);

            CurveInfo cInfo4 = new CurveInfo(4, typeof(Polynomial5).FullName, false);
            Curves.AddCurve(cInfo4);

            // Ids 4, 5 and 6 all register Polynomial5. Only id 5 (Polynomial_Line) sets the IsLine
            // flag to true.
            CurveInfo cInfo5 = new CurveInfo(5, typeof(Polynomial5).FullName, true);
            Curves.AddCurve(cInfo5);

            CurveInfo cInfo6 = new CurveInfo(6, typeof(Polynomial5).FullName, false);
            Curves.AddCurve(cInfo6);

            // All five table columns are shown: master position, slave position, velocity,
            // acceleration and cam curve.
            TableProperties.IsMasterPositionColumnVisible = true;
            TableProperties.IsSlavePositionColumnVisible = true;
            TableProperties.IsSlaveVelocityColumnVisible = true;
            TableProperties.IsSlaveAccelerationColumnVisible = true;
            TableProperties.IsCamCurveColumnVisible = true;

            // The editor's jerk button is hidden for AH.
            _CamEditorSettingProperties.IsJerkButtonVisible = false;
        }

        /// <summary>
        /// Returns both modes as (int value, culture-specific display name) pairs, in order:
        /// GraphicMode 0, then FileMode 1.
        /// </summary>
        public override IEnumerable<Tuple<int, string>> GetECamModes()
        {
            return new List<Tuple<int, string>>
            {
                Tuple.Create<int, string>((int)ECamModeAH.GraphicMode, EnumHelper<ECamModeAH>.GetDisplayValueWithCulture(ECamModeAH.GraphicMode)),
                Tuple.Create<int, string>((int)ECamModeAH.FileMode, EnumHelper<ECamModeAH>.GetDisplayValueWithCulture(ECamModeAH.FileMode)),
            };
        }

        /// <summary>
        /// Lists six entries, ConstSpeed (0) through Polynomial_Line (5), as (value, localized
        /// name) pairs. The constructor, by contrast, registers seven curves.
        /// </summary>
        public override IEnumerable<Tuple<int, string>> GetECamCurvesNameWithCurture()
        {
            return new List<Tuple<int, string>>
            {
                Tuple.Create<int, string>((int)ECamCurveAH.ConstSpeed, EnumHelper<ECamCurveAH>.GetDisplayValueWithCulture(ECamCurveAH.ConstSpeed)),
                Tuple.Create<int, string>((int)ECamCurveAH.ConstAcc, EnumHelper<ECamCurveAH>.GetDisplayValueWithCulture(ECamCurveAH.ConstAcc)),
                Tuple.Create<int, string>((int)ECamCurveAH.SingleHypot, EnumHelper<ECamCurveAH>.GetDisplayValueWithCulture(ECamCurveAH.SingleHypot)),
                Tuple.Create<int, string>((int)ECamCurveAH.Cycloid, EnumHelper<ECamCurveAH>.GetDisplayValueWithCulture(ECamCurveAH.Cycloid)),
                Tuple.Create<int, string>((int)ECamCurveAH.Polynomial, EnumHelper<ECamCurveAH>.GetDisplayValueWithCulture(ECamCurveAH.Polynomial)),
                Tuple.Create<int, string>((int)ECamCurveAH.Polynomial_Line, EnumHelper<ECamCurveAH>.GetDisplayValueWithCulture(ECamCurveAH.Polynomial_Line))
            };
        }

        /// <summary>
        /// ConstSpeed is value 0, the same id as the Line curve registered first.
        /// </summary>
        public override int GetDefaultECamCurveIndex()
        {
            return (int)ECamCurveAH.ConstSpeed;
        }

        public override XmlElement ToXmlElement(XmlDocument document)
        {
            XmlElement elementConttent = document.CreateElement("Content");

            // ************************************
            // * 創造出 支援的運作模式 的 XMLElement
            // ************************************
            XmlElement elementSupportModes = document.CreateElement("SupportModes");

            // Every ECamModeAH value gets an Item, whether or not it appears in GetECamModes.
            ECamModeAH[] modes = EnumHelper<ECamModeAH>.GetValues();
            foreach (ECamModeAH mode in modes)
            {
                XmlElement elementItem = document.CreateElement("Item");

                // 將運作模式鍵名設成 ModeName 以便讀取
                elementItem.SetAttribute("ModeName", mode.ToString());
                elementSupportModes.AppendChild(elementItem);
            }
            elementConttent.AppendChild(elementSupportModes);


            // ****************************************
            // * 創造出 支援的同步曲線 的 XMLElement
            // ****************************************
            XmlElement elementSupportCurves = document.CreateElement("SupportCurves");
            // Count is the number of registered curves, which is seven after the constructor runs.
            // One Item follows for each curve, in index order.
            elementSupportCurves.SetAttribute("Count", Curves.GetCurveCount().ToString());

            for (int i = 0; i < Curves.GetCurveCount(); i++)
            {
                CurveInfo cInfo = Curves.GetCurveByIndex(i);

                XmlElement elementItem = document.CreateElement("Item");
                // The numeric id is parsed into ECamCurveAH, so the Id attribute holds the member
                // name rather than the number. For example, id 5 is written as
                // Id="Polynomial_Line".
                ECamCurveAH NameKind = EnumHelper<ECamCurveAH>.Parse(cInfo.Id.ToString());
                elementItem.SetAttribute("Id", NameKind.ToString());
                elementItem.SetAttribute("FullName", cInfo.FullName);
                // A bool's ToString gives "True" or "False". Id 5 writes IsLine="True" and every
                // other id writes "False".
                elementItem.SetAttribute("IsLine", cInfo.IsLine.ToString());
                elementSupportCurves.AppendChild(elementItem);
            }
            elementConttent.AppendChild(elementSupportCurves);

            return elementConttent;
        }
    }
}
