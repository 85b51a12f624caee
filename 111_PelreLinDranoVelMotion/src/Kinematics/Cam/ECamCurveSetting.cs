/*
 * Holds the settings for one ECamData row: a curve type, connection velocity, acceleration and
 * jerk, a symmetry, a unit interval, and flags for which fields are editable, visible or
 * user-defined. Each setter stores its value through SetProperty of NotifyPropertyChangedModel.
 * The numeric setters normalize input first: the three connection values are rounded to three
 * decimals, and symmetry is clamped into 0.01..0.99. The constructor assigns through these
 * setters, so its defaults pass the same rules. ECamData listens to PropertyChanged on its
 * instance and re-raises value changes as a change of its own CurveSetting property.
 */
using System;
using PelreLin.DranoVel.Motion.Kinematics.Curve;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Motion.Kinematics.Cam
{
    public class ECamCurveSetting : NotifyPropertyChangedModel
    {
        public CurveType Type
        {
            get { return type; }
            set
            {
                this.SetProperty(ref type, value, () => Type);
            }
        }

        public double ConnectVelocity
        {
            get { return connectVelocity; }
            set
            {
                // Math.Round with two arguments rounds half to even at three decimals. For
                // example, 1.23449 is stored as 1.234 and 0.12351 as 0.124, so the getter returns
                // the rounded number rather than the input.
                double roundValue = Math.Round(value, 3);
                this.SetProperty(ref connectVelocity, roundValue, () => ConnectVelocity);
            }
        }

        public double ConnectAcceleration
        {
            get { return connectAcceleration; }
            set
            {
                // Uses the same three-decimal rounding as ConnectVelocity.
                double roundValue = Math.Round(value, 3);
                this.SetProperty(ref connectAcceleration, roundValue, () => ConnectAcceleration);
            }
        }

        public double ConnectJerk
        {
            get { return connectJerk; }
            set
            {
                double roundValue = Math.Round(value, 3);
                this.SetProperty(ref connectJerk, roundValue, () => ConnectJerk);
            }
        }

        public double Symmetry
        {
            get { return symmetry; }
            set
            {
                // Clamps rather than rejects. An input of 0 becomes 0.01, 1.5 becomes 0.99, and
                // 0.3 is kept, so the stored value stays strictly between 0 and 1.
                double tmp = value;
                if (value < 0.01)
                {
                    tmp = 0.01;
                }
                if (value > 0.99)
                {
                    tmp = 0.99;
                }
                this.SetProperty(ref symmetry, tmp, () => Symmetry);
            }
        }

        /// <summary>
        /// Stored as given, with no rounding or range check, unlike the other numeric settings.
        /// </summary>
        public double UnitInterval
        {
            get
            {
                return unitInterval;
            }
            set
            {
                this.SetProperty(ref unitInterval, value, () => UnitInterval);
            }
        }

        /// <summary>
        /// The edit, visibility and user-defined flags are only stored and reported, and no logic
        /// in this class depends on them. ECamData does not forward their changes, so toggling them
        /// does not redraw ECamCurveView.
        /// </summary>
        public bool IsVelocityEdit
        {
            get { return isVelocityEdit; }
            set 
            {
                this.SetProperty(ref isVelocityEdit, value, () => IsVelocityEdit);
            }
        }

        public bool IsAccelerationEdit
        {
            get { return isAccelerationEdit; }
            set 
            {
                this.SetProperty(ref isAccelerationEdit, value, () => IsAccelerationEdit);
            }
        }

        public bool IsJerkEdit
        {
            get { return isJerkEdit; }
            set 
            {
                this.SetProperty(ref isJerkEdit, value, () => IsJerkEdit);
            }
        }

        public bool IsSymmetryEdit
        {
            get { return isSymmetryEdit; }
            set 
            {
                this.SetProperty(ref isSymmetryEdit, value, () => IsSymmetryEdit);
            }
        }

        public bool IsCurveTypeVisible
        {
            get { return isCurveTypeVisible; }
            set
            {
                this.SetProperty(ref isCurveTypeVisible, value, () => IsCurveTypeVisible);
            }
        }

        public bool IsSymmetryEditVisible
        {
            get { return isSymmetryEditVisible; }
            set
            {
                this.SetProperty(ref isSymmetryEditVisible, value, () => IsSymmetryEditVisible);
            }
        }

        public bool IsUnitIntervalEditVisible
        {
            get { return isUnitIntervalEditVisible; }
            set
            {
                this.SetProperty(ref isUnitIntervalEditVisible, value, () => IsUnitIntervalEditVisible);
            }
        }

        public bool IsVelUserDefine 
        {
            get { return isVelUserDefine; }
            set 
            {
                this.SetProperty(ref isVelUserDefine, value, () => IsVelUserDefine);
            }
        }

        public bool IsAccUserDefine
        {
            get { return isAccUserDefine; }
            set
            {
                this.SetProperty(ref isAccUserDefine, value, () => IsAccUserDefine);
            }
        }

        public bool IsJerkUserDefine
        {
            get { return isJerkUserDefine; }
            set
            {
                this.SetProperty(ref isJerkUserDefine, value, () => IsJerkUserDefine);
            }
        }

        public bool IsSymmetryUserDefine
        {
            get { return isSymmetryUserDefine; }
            set
            {
                this.SetProperty(ref isSymmetryUserDefine, value, () => IsSymmetryUserDefine);
            }
        }

        #region Private
        private CurveType type;
        private double connectVelocity;
        private double connectAcceleration;
        private double connectJerk;
        private double symmetry;
        /// <summary>
        /// Starts at 0.001, the same value the constructor assigns again.
        /// </summary>
        private double unitInterval = 0.001;
        private bool isVelocityEdit;
        private bool isAccelerationEdit;
        private bool isJerkEdit;
        private bool isSymmetryEdit;
        /// <summary>
        /// The three visibility flags start true, so curve type, symmetry and unit interval are
        /// shown by default. The edit and user-defined flags start false.
        /// </summary>
        private bool isCurveTypeVisible = true;
        private bool isSymmetryEditVisible = true;
        private bool isUnitIntervalEditVisible = true;
        private bool isVelUserDefine;
        private bool isAccUserDefine;
        private bool isJerkUserDefine;
        private bool isSymmetryUserDefine;
        #endregion

        #region Constructor
        public ECamCurveSetting(CurveType curveType)
        {
            // Assigning through the properties rather than the fields applies the rounding and
            // clamping. Symmetry 0.5 lies inside 0.01..0.99 and is kept as is.
            this.Type = curveType;
            this.ConnectVelocity = 0.0;
            this.ConnectAcceleration = 0.0;
            this.ConnectJerk = 0.0;
            this.Symmetry = 0.5;
            this.UnitInterval = 0.001;
        }
        #endregion
    }
}
