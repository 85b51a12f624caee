using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.Utils;
using SolsaVel.Common.Utility;
using System;
using System.Windows;

namespace PelreLin.Component.Motion.ECam.Model
{
    /// <summary>
    /// A control point of a cam as the editor table shows it: each value as display text that the
    /// user edits (checked against the cam's range, recorded for undo), and the same value as a
    /// number ("...Really").
    /// </summary>
    public class NodeControlPoint : PropertyObservable, IDisposable
    {
        private readonly ControlPoint _ControlPoint;
        private readonly ECamData _ECamData;
        private readonly ECamProperties _camProperties;
        private readonly NodeControlPointManager _Manager;
        private readonly string showDoubleFormat = "0.000";
        private readonly int CompareRoundNumberMasterPosition = 6;
        private readonly int CompareRoundNumberSlavePosition = 6;
        private int _Id;
        private object _MinSlavePosition = string.Empty;
        private object _MaxSlavePosition = string.Empty;

        public NodeControlPoint(ControlPoint controlPoint, ECamData ecamData, ECamProperties prop, NodeControlPointManager manager)
        {
            _ControlPoint = controlPoint;
            _ECamData = ecamData;
            _camProperties = prop;
            _Manager = manager;
            showDoubleFormat = prop.ValueDisplay.DisplayFormat;
            CompareRoundNumberMasterPosition = prop.ValueDisplay.CompareRoundNumberMasterPosition;
            CompareRoundNumberSlavePosition = prop.ValueDisplay.CompareRoundNumberSlavePosition;
        }

        public ControlPoint ControlPoint { get { return _ControlPoint; } }

        public NodeControlPointManager SuperManager { get { return _Manager; } }

        public int ID
        {
            get { return _Id; }
            set
            {
                _Id = value;
                OnPropertyChanged("ID");
            }
        }

        public object MasterPosition
        {
            get { return MasterPositionReally.ToString(showDoubleFormat); }
            set
            {
                DoubleRange range = new DoubleRange() { Minimum = _ECamData.MinMasterPosition, Maximum = _ECamData.MaxMasterPosition };
                double.TryParse(value.ToString(), out double dbValue);
                dbValue = Math.Round(dbValue, CompareRoundNumberMasterPosition, MidpointRounding.AwayFromZero);
                if (!range.ContainsValue(dbValue))
                {
                    DisplayTool.ShowDialogInputValueOutOfRangeError(value.ToString(), range.Minimum.ToString(), range.Maximum.ToString());
                    return;
                }
                _ECamData.UndoRedoManager.AddUndo(new CUndoCamControlPointMove(_ECamData, this));
                _Manager.MoveTo(this, new Vector(dbValue, SlavePositionReally));
            }
        }

        public double MasterPositionReally
        {
            get { return _ControlPoint.MasterPosition; }
            set
            {
                _ControlPoint.MasterPosition = value;
                OnPropertyChanged("MasterPosition");
            }
        }

        public object SlavePosition
        {
            get { return SlavePositionReally.ToString(showDoubleFormat); }
            set
            {
                DoubleRange range = new DoubleRange() { Minimum = _ECamData.MinSlavePosition, Maximum = _ECamData.MaxSlavePosition };
                double.TryParse(value.ToString(), out double dbValue);
                dbValue = Math.Round(dbValue, CompareRoundNumberSlavePosition, MidpointRounding.AwayFromZero);
                if (!range.ContainsValue(dbValue))
                {
                    DisplayTool.ShowDialogInputValueOutOfRangeError(value.ToString(), range.Minimum.ToString(), range.Maximum.ToString());
                    return;
                }
                _ECamData.UndoRedoManager.AddUndo(new CUndoCamControlPointMove(_ECamData, this));
                _Manager.MoveTo(this, new Vector(MasterPositionReally, dbValue));
            }
        }

        public double SlavePositionReally
        {
            get { return _ControlPoint.SlavePosition; }
            set
            {
                _ControlPoint.SlavePosition = value;
                OnPropertyChanged("SlavePosition");
            }
        }

        public object SlaveVelocity
        {
            get { return SlaveVelocityReally.ToString(showDoubleFormat); }
            set { EditValue(value, v => SlaveVelocityReally = v); }
        }

        public double SlaveVelocityReally
        {
            get { return _ControlPoint.SlaveVelocity; }
            set
            {
                _ControlPoint.SlaveVelocity = value;
                OnPropertyChanged("SlaveVelocity");
            }
        }

        public object SlaveAcceleration
        {
            get { return SlaveAccelerationReally.ToString(showDoubleFormat); }
            set { EditValue(value, v => SlaveAccelerationReally = v); }
        }

        public double SlaveAccelerationReally
        {
            get { return _ControlPoint.SlaveAcceleration; }
            set
            {
                _ControlPoint.SlaveAcceleration = value;
                OnPropertyChanged("SlaveAcceleration");
            }
        }

        public object SlaveJerk
        {
            get { return SlaveJerkReally.ToString(showDoubleFormat); }
            set { EditValue(value, v => SlaveJerkReally = v); }
        }

        public double SlaveJerkReally
        {
            get { return _ControlPoint.SlaveJerk; }
            set
            {
                _ControlPoint.SlaveJerk = value;
                OnPropertyChanged("SlaveJerk");
            }
        }

        public object Symmetry
        {
            get { return SymmetryReally.ToString(showDoubleFormat); }
            set { EditValue(value, v => SymmetryReally = v); }
        }

        public double SymmetryReally
        {
            get { return _ControlPoint.Symmetry; }
            set
            {
                _ControlPoint.Symmetry = value;
                OnPropertyChanged("Symmetry");
            }
        }

        public object Resolution
        {
            get { return ResolutionReally.ToString(); }
            set { EditValue(value, v => ResolutionReally = (int)v); }
        }

        public int ResolutionReally
        {
            get { return _ControlPoint.Resolution; }
            set
            {
                _ControlPoint.Resolution = value;
                OnPropertyChanged("Resolution");
            }
        }

        public CurveInfo CurveInfoReally
        {
            get { return _ControlPoint.CurveInfo; }
            set
            {
                _ControlPoint.CurveInfo = value;
                OnPropertyChanged("CamCurve");
            }
        }

        /// <summary>
        /// The slave's lowest and highest position on the section that starts here; blank on the
        /// last point.
        /// </summary>
        public object MinSlavePosition
        {
            get { return _MinSlavePosition is double d ? d.ToString(showDoubleFormat) : _MinSlavePosition; }
            set
            {
                _MinSlavePosition = value;
                OnPropertyChanged("MinSlavePosition");
            }
        }

        public object MaxSlavePosition
        {
            get { return _MaxSlavePosition is double d ? d.ToString(showDoubleFormat) : _MaxSlavePosition; }
            set
            {
                _MaxSlavePosition = value;
                OnPropertyChanged("MaxSlavePosition");
            }
        }

        public void MoveTo(double masterPosition, double slavePosition)
        {
            MasterPositionReally = masterPosition;
            SlavePositionReally = slavePosition;
        }

        public void SetCurveToPolynomial5()
        {
            _ECamData.UndoRedoManager.AddUndo(new UndoRedoData.CUndoCamControlPointEditChanged(this));
            CurveInfoReally = _camProperties.Curves.GetPolynomial5();
        }

        public void SetCurveToPolynomial5Line()
        {
            _ECamData.UndoRedoManager.AddUndo(new UndoRedoData.CUndoCamControlPointEditChanged(this));
            CurveInfoReally = _camProperties.Curves.GetPolynomial5Line();
            UpdateSlaveVelocityForPolynomial5Line();
        }

        /// <summary>
        /// On a straight-line section (Polynomial5Line) both ends move with the slope of the line
        /// and without acceleration.
        /// </summary>
        public void UpdateSlaveVelocityForPolynomial5Line()
        {
            NodeControlPoint next = _Manager.NodeControlPointList.GetNext(this);
            if (next == null || !CurveController.IsCurvePolynomialLine(CurveInfoReally))
                return;
            double slope = (next.SlavePositionReally - SlavePositionReally) / (next.MasterPositionReally - MasterPositionReally);
            SlaveVelocityReally = slope;
            SlaveAccelerationReally = 0;
            next.SlaveVelocityReally = slope;
            next.SlaveAccelerationReally = 0;
        }

        /// <summary>
        /// Whether a segment next to the one this point starts (the one ending here, or the one the
        /// next point starts) is a straight line.
        /// </summary>
        public bool IsAdjacentNodeHasLineCurve()
        {
            NodeControlPoint previous = _Manager.NodeControlPointList.GetPrevious(this);
            NodeControlPoint next = _Manager.NodeControlPointList.GetNext(this);
            return CurveController.IsCurvePolynomialLine(previous?.CurveInfoReally)
                || CurveController.IsCurvePolynomialLine(next?.CurveInfoReally);
        }

        public void Dispose()
        {
        }

        private void EditValue(object value, Action<double> set)
        {
            if (!double.TryParse(value.ToString(), out double dbValue))
                return;
            _ECamData.UndoRedoManager.AddUndo(new UndoRedoData.CUndoCamControlPointEditChanged(this));
            set(dbValue);
            _Manager.UpdateAlgorithmForControlPoints();
        }
    }
}
