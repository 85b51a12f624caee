using PelreLin.Component.Motion.ECam.Model.CurveAlgorithm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace PelreLin.Component.Motion.ECam.Model
{
    /// <summary>
    /// What a controller series allows for its electronic cams: the curves it offers, the limits of
    /// points and tappets, the table columns and editor buttons shown. Each series sets these in
    /// its own subclass.
    /// </summary>
    public abstract class ECamProperties : IECamProperties
    {
        protected ECamEditorSetttingProperties _CamEditorSettingProperties = new ECamEditorSetttingProperties();

        public ECamProperties(string deviceName)
        {
            DeviceName = deviceName;
        }

        public string DeviceName { get; set; }

        public ECamEditorSetttingProperties CamEditorSettingProperties { get { return _CamEditorSettingProperties; } }

        public int MaxSupportECamNumber { get; set; }

        public bool IsCheckMaxSupportECamNumberWhenAdding { get; set; } = true;

        public bool IsEcamNameReadOnly { get; set; }

        public bool IsSupportSecurity { get; set; }

        public ECamCurveCollection Curves { get; } = new ECamCurveCollection();

        public ECamTableProperties TableProperties { get; } = new ECamTableProperties();

        public ECamControlPointProperties ControlPointProperties { get; } = new ECamControlPointProperties();

        public ECamDefalutSettings DefaultValueSettings { get; } = new ECamDefalutSettings();

        public ECamResolutionProperties ResolutionSetting { get; } = new ECamResolutionProperties();

        public ECamTappetGroupProperties TappetGroupProperties { get; } = new ECamTappetGroupProperties();

        public ECamTappetPointProperties TappetPointProperties { get; } = new ECamTappetPointProperties();

        public ECamValueDisplay ValueDisplay { get; } = new ECamValueDisplay();

        /// <summary>
        /// The cam modes of the series: value and display name.
        /// </summary>
        public abstract IEnumerable<Tuple<int, string>> GetECamModes();

        /// <summary>
        /// The curves of the series as the editor lists them: Id and display name.
        /// </summary>
        public abstract IEnumerable<Tuple<int, string>> GetECamCurvesNameWithCurture();

        /// <summary>
        /// The index in Curves of the curve that new points get.
        /// </summary>
        public virtual int GetDefaultECamCurveIndex()
        {
            return 0;
        }

        /// <summary>
        /// The series' settings as written into the cam source code.
        /// </summary>
        public abstract XmlElement ToXmlElement(XmlDocument document);

        public virtual void FromXmlElement(XmlElement element)
        {
        }
    }

    /// <summary>
    /// The curves that a series offers, in the order the series registers them.
    /// </summary>
    public class ECamCurveCollection
    {
        private readonly List<CurveInfo> _Curves = new List<CurveInfo>();

        public void AddCurve(CurveInfo curveInfo)
        {
            _Curves.Add(curveInfo);
        }

        public CurveInfo GetCurveByIndex(int index)
        {
            return index >= 0 && index < _Curves.Count ? _Curves[index] : null;
        }

        public int GetCurveCount()
        {
            return _Curves.Count;
        }

        /// <summary>
        /// The fifth-order polynomial curve that is not the straight-line form.
        /// </summary>
        public CurveInfo GetPolynomial5()
        {
            return _Curves.FirstOrDefault(c => c.FullName == typeof(Polynomial5).FullName && !c.IsLine);
        }

        /// <summary>
        /// The straight-line form of the fifth-order polynomial.
        /// </summary>
        public CurveInfo GetPolynomial5Line()
        {
            return _Curves.FirstOrDefault(c => c.IsLine);
        }
    }

    /// <summary>
    /// The columns that the cam table shows.
    /// </summary>
    public class ECamTableProperties
    {
        public bool IsMasterPositionColumnVisible { get; set; }

        public bool IsSlavePositionColumnVisible { get; set; }

        public bool IsSlaveVelocityColumnVisible { get; set; }

        public bool IsSlaveAccelerationColumnVisible { get; set; }

        public bool IsSlaveJerkColumnVisible { get; set; }

        public bool IsCamCurveColumnVisible { get; set; }

        public bool IsSymmetryColumnVisible { get; set; }

        public bool IsResolutionColumnVisible { get; set; }
    }
}
