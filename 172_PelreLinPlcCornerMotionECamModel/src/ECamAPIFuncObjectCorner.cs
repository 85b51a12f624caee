/*
 * Gives an API caller access to a Corner cam. It reports the compile output style and builds
 * sample arrays from the cam's node control points through CurveCreator. Each method casts the
 * incoming IECamData to ECamDataCorner and reads its CompileOption. The arrays therefore depend on
 * the Element or Element2 value set on that data.
 */
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.Model.Interface;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PelreLin.Plc.Corner.Motion.ECam.Model
{
    public class ECamAPIFuncObjectCorner : ECamAPIFuncObject
    {
        internal ECamAPIFuncObjectCorner(ECamManagerCorner manager) : base(manager)
        {

        }

        public CompileOption.OutputStyle GetCompileOutputType(IECamData ecamData)
        {
            ECamDataCorner eCamDataCorner = ecamData as ECamDataCorner;
            // Data of any other type falls back to PolynomialStyle, value 0.
            if (eCamDataCorner != null)
                return eCamDataCorner.CompileOption.Output;
            return CompileOption.OutputStyle.PolynomialStyle;
        }

        public IEnumerable<double> GetOneDimensionaPointArray(IECamData ecamData)
        {
            ECamDataCorner eCamDataCorner = ecamData as ECamDataCorner;
            uint elment = eCamDataCorner.CompileOption.Element;
            // The one-dimensional form passes Element and keeps only each generated point's Y. The
            // two-dimensional form below passes Element2 and keeps the full vectors.
            return CurveCreator.GeneratePointsEquallySpace(eCamDataCorner.ControlPointManager.NodeControlPointList, elment).Select(p => p.Y).ToList();
        }

        public IEnumerable<Vector> GetTwoDimensionPointArray(IECamData ecamData)
        {
            ECamDataCorner eCamDataCorner = ecamData as ECamDataCorner;
            uint element = eCamDataCorner.CompileOption.Element2;
            return CurveCreator.GeneratePointsEquallySpace(eCamDataCorner.ControlPointManager.NodeControlPointList, element);
        }
    }
}
