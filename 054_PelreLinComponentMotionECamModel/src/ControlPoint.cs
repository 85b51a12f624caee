using PelreLin.Component.Motion.ECam.Model.CurveAlgorithm;
using System;
using System.Windows;

namespace PelreLin.Component.Motion.ECam.Model
{
    /// <summary>
    /// A key point of a cam: master and slave position, the slave's velocity, acceleration and jerk
    /// there, the symmetry, and the curve that runs from it to the next point.
    /// </summary>
    public class ControlPoint : IControlPoint, ICloneable
    {
        public ControlPoint(double masterPosition, double slavePosition)
        {
            MasterPosition = masterPosition;
            SlavePosition = slavePosition;
        }

        public ControlPoint(Vector location)
            : this(location.X, location.Y)
        {
        }

        public double MasterPosition { get; set; }

        public double SlavePosition { get; set; }

        public double SlaveVelocity { get; set; }

        public double SlaveAcceleration { get; set; }

        public double SlaveJerk { get; set; }

        public double Symmetry { get; set; } = 0.5;

        public CurveInfo CurveInfo { get; set; }

        /// <summary>
        /// The algorithm of the curve from this point to the next, with its coefficients set.
        /// </summary>
        public ICurve CurveAlgorithm { get; set; }

        /// <summary>
        /// The count of table entries the controller makes for the section from this point; -1 on
        /// the last point.
        /// </summary>
        public int Resolution { get; set; }

        public Vector RPoint
        {
            get { return new Vector(MasterPosition, SlavePosition); }
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
