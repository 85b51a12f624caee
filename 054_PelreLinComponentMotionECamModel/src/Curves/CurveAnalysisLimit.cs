/*
 * Splits a sampled curve into runs of consecutive points whose Y lies outside the given limits.
 * The constructor does all the work once, and WarningCurveArea returns the stored list of runs in
 * curve order.
 */
using System.Collections.Generic;
using System.Windows;

namespace PelreLin.Component.Motion.ECam.Model.Curves
{
    public class CurveAnalysisLimit
    {
        List<List<Vector>> warningCurves = new List<List<Vector>>();

        public CurveAnalysisLimit(double lowerLimit,double upperLimit,IEnumerable<Vector> curve)
        {
            FindWarningArea(lowerLimit, upperLimit, curve);
        }


        public IEnumerable<IEnumerable<Vector>> WarningCurveArea
        {
            get
            {
                return warningCurves;
            }
        }

        private void FindWarningArea(double lowerLimit, double upperLimit, IEnumerable<Vector> curve)
        {
            List<Vector> _LocalCurveList = null;

            foreach (var vector in curve)
            {
                // A value equal to a limit counts as inside. For Y values 0, 5, 6, 1, 7 with
                // limits 0 and 4, the runs are [5, 6] and [7].
                if (vector.Y < lowerLimit || vector.Y > upperLimit)
                {
                    if (_LocalCurveList == null)
                    {
                        _LocalCurveList = new List<Vector>();
                    }
                    _LocalCurveList.Add(vector);
                }
                else
                {
                    if (_LocalCurveList != null && _LocalCurveList.Count > 0)
                    {
                        warningCurves.Add(_LocalCurveList);
                        _LocalCurveList = null;
                    }
                }
            }

            // A run still open when the points end is kept here, so a curve that ends out of range
            // does not lose its last run.
            if (_LocalCurveList != null && _LocalCurveList.Count > 0)
            {
                warningCurves.Add(_LocalCurveList);
                _LocalCurveList = null;
            }
        }
    }
}
