using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Motion.Kinematics.Cam;

namespace PelreLin.DranoVel.Motion.Kinematics.Curve
{
    /// <summary>
    /// Natural cubic spline through the points of an E-CAM table (the servo drive's E-CAM). It
    /// reads the table as it stands at each call, so every segment follows the edit of any point.
    /// </summary>
    public class CubicSpline : ICurve
    {
        private readonly IList<ECamData> table;

        public CubicSpline(IList<ECamData> table)
        {
            this.table = table;
        }

        public bool SupportsDifferentiation => true;

        public bool SupportsIntegration => false;

        public bool IsBoundaryVelocityEdit => false;

        public bool IsBoundaryAccelerationEdit => false;

        public bool IsBoundaryJerkEdit => false;

        public bool IsSymmetryEdit => false;

        public double GetY(double x) => this.Evaluate(x, 0);

        public double Differentiate(double x) => this.Evaluate(x, 1);

        public double Differentiate2(double x) => this.Evaluate(x, 2);

        public double Differentiate3(double x) => this.Evaluate(x, 3);

        public double Integrate(double x)
        {
            throw new NotImplementedException();
        }

        private double Evaluate(double x, int order)
        {
            int n = this.table.Count;
            double[] xs = this.table.Select(p => p.MasterAxis).ToArray();
            double[] ys = this.table.Select(p => p.SlaveAxis).ToArray();
            // Second derivatives at the points, zero at both ends: the tridiagonal system solved
            // forward, then back.
            double[] m = new double[n], c = new double[n], d = new double[n];
            for (int i = 1; i < n - 1; i++)
            {
                double h0 = xs[i] - xs[i - 1], h1 = xs[i + 1] - xs[i];
                double diagonal = 2 * (h0 + h1) - h0 * c[i - 1];
                c[i] = h1 / diagonal;
                d[i] = (6 * ((ys[i + 1] - ys[i]) / h1 - (ys[i] - ys[i - 1]) / h0) - h0 * d[i - 1]) / diagonal;
            }
            for (int i = n - 2; i > 0; i--)
            {
                m[i] = d[i] - c[i] * m[i + 1];
            }

            int k = Math.Max(0, Math.Min(n - 2, ECam.FindIndexInTwoItemMasterAxis(this.table, x)));
            double h = xs[k + 1] - xs[k], a = xs[k + 1] - x, b = x - xs[k];
            double ca = ys[k] / h - m[k] * h / 6, cb = ys[k + 1] / h - m[k + 1] * h / 6;
            switch (order)
            {
                case 0: return (m[k] * a * a * a + m[k + 1] * b * b * b) / (6 * h) + ca * a + cb * b;
                case 1: return (m[k + 1] * b * b - m[k] * a * a) / (2 * h) - ca + cb;
                case 2: return (m[k] * a + m[k + 1] * b) / h;
                default: return (m[k + 1] - m[k]) / h;
            }
        }
    }
}
