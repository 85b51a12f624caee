/*
 * Holds one tappet point as a master/slave coordinate pair, plus its pass settings for the
 * positive and negative directions. It can produce a separate copy of itself.
 */
using System;
using System.Windows;
using static PelreLin.Component.Motion.ECam.Model.TappetPoint.TappetTypeCollection;
namespace PelreLin.Component.Motion.ECam.Model
{
    public class TappetData : ICloneable
    {
        //Master's pos is X, slave's pos is Y
        private Vector _rPoint = new Vector(0, 0);
        public TappetData(double masterPosition, double slavePosition)
        {
            // System.Windows.Vector is a value type, so setting X and Y on the field changes the
            // stored point in place.
            _rPoint.X = masterPosition;
            _rPoint.Y = slavePosition;
        }
        public TappetData(Vector location)
        {
            _rPoint.X = location.X;
            _rPoint.Y = location.Y;
        }

        /// <summary>
        /// The getter returns a copy of the vector. Change a coordinate through MasterPosition or
        /// SlavePosition, or assign a whole new Vector here.
        /// </summary>
        public Vector RPoint
        {
            get { return _rPoint; }
            set { _rPoint = value; }
        }

        public double MasterPosition { get => _rPoint.X; set => _rPoint.X = value; }
        public double SlavePosition { get => _rPoint.Y; set => _rPoint.Y = value; }

        public ECamTappetPassPositiveDirection PassInPositiveDirection { get; set; }
        public ECamTappetPassNegativeDirection PassInNegativeDirection { get; set; }
        #region Methods
        /// <summary>
        /// Builds a point at (0, 0), then copies both coordinates and both pass settings into it.
        /// </summary>
        public object Clone()
        {
            TappetData newPoint = new TappetData(0, 0);
            CopyTo(newPoint);
            return newPoint;
        }

        private void CopyTo(TappetData tp)
        {
            tp.MasterPosition = MasterPosition;
            tp.SlavePosition = SlavePosition;
            tp.PassInNegativeDirection = PassInNegativeDirection;
            tp.PassInPositiveDirection = PassInPositiveDirection;
        }

        #endregion
    }
}
