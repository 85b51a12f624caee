using PelreLin.Component.Motion.ECam.Model.CurveAlgorithm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PelreLin.Component.Motion.ECam.Model
{
    /// <summary>
    /// Creates the curve algorithm of each section of a cam and fits it to the section's two
    /// control points.
    /// </summary>
    public static class CurveController
    {
        public static bool IsCurvePolynomialLine(CurveInfo curveInfo)
        {
            return curveInfo != null && curveInfo.IsLine;
        }

        /// <summary>
        /// A new algorithm object of the class with the given full name (see CurveAlgorithm).
        /// </summary>
        public static ICurve CreateCurve(string fullName)
        {
            Type type = typeof(CurveController).Assembly.GetType(fullName);
            return type == null ? null : Activator.CreateInstance(type) as ICurve;
        }

        /// <summary>
        /// Fits the curve of every section from its start point to the next point. Where the
        /// curve computes velocity, acceleration or jerk itself, the points take them from it.
        /// </summary>
        public static void UpdateAlgorithmForControlPoints(IEnumerable<ControlPoint> controlPoints)
        {
            List<ControlPoint> points = controlPoints.ToList();
            for (int i = 0; i < points.Count - 1; i++)
            {
                ControlPoint cp = points[i];
                ControlPoint next = points[i + 1];
                ICurve curve = cp.CurveInfo == null ? null : CreateCurve(cp.CurveInfo.FullName);
                cp.CurveAlgorithm = curve;
                if (curve == null)
                    continue;
                Vector p1 = cp.RPoint;
                Vector p2 = next.RPoint;
                if (curve is ICoefficients2Point c2)
                    c2.CalculateCoefficients(p1, p2);
                else if (curve is ICoefficients2PointWithSymmetry cs)
                    cs.CalculateCoefficients(p1, p2, cp.Symmetry);
                else if (curve is ICoefficients2PointWithVelocity cv)
                    cv.CalculateCoefficients(p1, cp.SlaveVelocity, p2, next.SlaveVelocity);
                else if (curve is ICoefficients2PointWithVelocityAcceration cva)
                    cva.CalculateCoefficients(p1, cp.SlaveVelocity, cp.SlaveAcceleration, p2, next.SlaveVelocity, next.SlaveAcceleration);
                else if (curve is ICoefficients2PointWithVelocityAccerationJerk cvaj)
                    cvaj.CalculateCoefficients(p1, cp.SlaveVelocity, cp.SlaveAcceleration, cp.SlaveJerk, p2, next.SlaveVelocity, next.SlaveAcceleration, next.SlaveJerk);
                else if (curve is ICoefficientsNPoint cn)
                    cn.CalculateCoefficients(points.Select(p => p.RPoint));

                if (curve.CurveProp.IsAutoCalculateVelocity)
                {
                    cp.SlaveVelocity = curve.GetdY(p1.X);
                    next.SlaveVelocity = curve.GetdY(p2.X);
                }
                if (curve.CurveProp.IsAutoCalculateAcceleration)
                {
                    cp.SlaveAcceleration = curve.GetddY(p1.X);
                    next.SlaveAcceleration = curve.GetddY(p2.X);
                }
                if (curve.CurveProp.IsAutoCalculateJerk)
                {
                    cp.SlaveJerk = curve.GetJerk(p1.X);
                    next.SlaveJerk = curve.GetJerk(p2.X);
                }
            }
            if (points.Count > 0)
                points[points.Count - 1].CurveAlgorithm = null;
        }

        /// <summary>
        /// Makes the section from the first node to the second a straight line.
        /// </summary>
        public static void MakePolynomial5LineBetween2ControlPoints(NodeControlPoint startNode, NodeControlPoint endNode)
        {
            if (startNode == null || endNode == null)
                return;
            startNode.SetCurveToPolynomial5Line();
        }
    }

    public static class NodeControlpointsUtils
    {
        /// <summary>
        /// The node that starts the section holding the location's master position: the last node
        /// at or before it (the last node of the cam beyond its end); null before the first node.
        /// </summary>
        public static NodeControlPoint FindPreNodeControlPointFromLocation(IList<NodeControlPoint> nodes, Vector location)
        {
            NodeControlPoint found = null;
            for (int i = 0; i < nodes.Count; i++)
            {
                if (nodes[i].MasterPositionReally <= location.X)
                    found = nodes[i];
                else
                    break;
            }
            return found;
        }
    }

    /// <summary>
    /// Samples a cam's curve for drawing and for the section limits.
    /// </summary>
    public static class CurveCreator
    {
        public enum CalculateType
        {
            Displacement,
            Velocity,
            Acceleration,
            Jerk
        }

        private const int SamplesPerSection = 100;

        /// <summary>
        /// Points of the chosen quantity over each section, from its start to its end
        /// (both included when includeEnds is set).
        /// </summary>
        public static IEnumerable<Vector> GetPointsByControlPoints(IEnumerable<ControlPoint> controlPoints, CalculateType type, bool includeEnds)
        {
            var result = new List<Vector>();
            List<ControlPoint> points = controlPoints.ToList();
            for (int i = 0; i < points.Count - 1; i++)
            {
                ICurve curve = points[i].CurveAlgorithm;
                if (curve == null)
                    continue;
                double x1 = points[i].MasterPosition;
                double x2 = points[i + 1].MasterPosition;
                int first = includeEnds || i == 0 ? 0 : 1;
                for (int n = first; n <= SamplesPerSection; n++)
                {
                    if (!includeEnds && n == SamplesPerSection && i < points.Count - 2)
                        continue;
                    double x = x1 + (x2 - x1) * n / SamplesPerSection;
                    result.Add(new Vector(x, GetValue(curve, type, x)));
                }
            }
            return result;
        }

        /// <summary>
        /// The slave positions at count master positions spread evenly from the first node to the
        /// last.
        /// </summary>
        public static IEnumerable<Vector> GeneratePointsEquallySpace(IList<NodeControlPoint> nodes, uint count)
        {
            var result = new List<Vector>();
            if (nodes.Count < 2 || count == 0)
                return result;
            double first = nodes[0].MasterPositionReally;
            double last = nodes[nodes.Count - 1].MasterPositionReally;
            for (uint n = 0; n < count; n++)
            {
                double x = count == 1 ? first : first + (last - first) * n / (count - 1);
                NodeControlPoint node = NodeControlpointsUtils.FindPreNodeControlPointFromLocation(nodes, new Vector(x, 0));
                ICurve curve = node?.ControlPoint.CurveAlgorithm;
                result.Add(new Vector(x, curve == null ? 0 : curve.GetY(x)));
            }
            return result;
        }

        private static double GetValue(ICurve curve, CalculateType type, double x)
        {
            switch (type)
            {
                case CalculateType.Velocity:
                    return curve.GetdY(x);
                case CalculateType.Acceleration:
                    return curve.GetddY(x);
                case CalculateType.Jerk:
                    return curve.GetJerk(x);
                default:
                    return curve.GetY(x);
            }
        }
    }
}
