/*
 * Holds one row of a cam table: a master position and a slave position, each rounded to three
 * decimals. It also holds an ECamCurveSetting and an ICurve that can be set only from inside the
 * assembly. Value changes inside the setting are re-raised as a change of CurveSetting, which
 * ECamCurveView listens for in order to redraw.
 */
using System;
using System.Windows;
using System.ComponentModel;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Motion.Kinematics.Curve;

namespace PelreLin.DranoVel.Motion.Kinematics.Cam
{
    public class ECamData : NotifyPropertyChangedModel
    {
        #region Properities
        public double MasterAxis
        {
            get { return masterAxis; }
            set
            {
                // Rounds half to even at three decimals, so 12.34567 is stored as 12.346.
                double roundValue = Math.Round(value, 3);
                this.SetProperty(ref masterAxis, roundValue, () => MasterAxis);
            }
        }
        public double SlaveAxis
        {
            get { return slaveAxis; }
            set
            {
                double roundValue = Math.Round(value, 3);
                this.SetProperty(ref slaveAxis, roundValue, () => SlaveAxis);
            }
        }
        public ECamCurveSetting CurveSetting
        {
            get { return curveSetting; }
            set 
            { 
                // Moves the forwarding handler from the old setting to the new one. value must not
                // be null, because the handler is attached to the field after assignment.
                if(curveSetting != null)
                    curveSetting.PropertyChanged -= CurveSetting_PropertyChanged;
                this.SetProperty(ref curveSetting, value, () => CurveSetting);
                curveSetting.PropertyChanged += CurveSetting_PropertyChanged;
            }
        }
        public ICurve Curve
        {
            get { return curve; }
            internal set
            {
                this.SetProperty(ref curve, value, () => this.Curve);
            }
        }
        #endregion
        #region Private

        private double masterAxis;
        private double slaveAxis;
        private ECamCurveSetting curveSetting;
        private ICurve curve;
        #endregion
        #region Constructor
        public ECamData(double master, double slave, CurveType curveType)
        {
            MasterAxis = master;
            SlaveAxis = slave;
            CurveSetting = new ECamCurveSetting(curveType);
        }

        public ECamData(double master, double slave, ECamCurveSetting curveSetting)
        {
            MasterAxis = master;
            SlaveAxis = slave;
            CurveSetting = curveSetting;
        }

        /// <summary>
        /// The finalizer and Dispose both detach from the current setting. After either runs,
        /// changes to that setting no longer raise CurveSetting here.
        /// </summary>
        ~ECamData()
        {
            Dispose();
        }
        #endregion
        #region PrivateMethod
        void CurveSetting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Forwards only these six value properties. The edit, visibility and user-defined
            // flags are not forwarded.
            if (e.PropertyName == "Type" || e.PropertyName == "ConnectVelocity" || e.PropertyName == "ConnectAcceleration"
                || e.PropertyName == "ConnectJerk" || e.PropertyName == "UnitInterval" || e.PropertyName == "Symmetry")
            {
                RaisePropertyChanged(() => CurveSetting);
            }
        }
        #endregion

        public void Dispose()
        {
            CurveSetting.PropertyChanged -= CurveSetting_PropertyChanged;
        }
    }
}
