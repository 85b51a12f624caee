/*
 * Contract for an electronic cam profile: an observable table of ECamData rows that can be turned
 * into curve segments, sampled into point lists at a given interval for position, velocity,
 * acceleration and jerk, and stored in files or XML elements.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Motion.Kinematics.Cam
{
    public interface IECam
    {
        ObservableCollection<ECamData> Table { get; }

        List<Curve.ICurve> CreateCurve();

        Curve.ICurve CreateCurve(int index);

        List<Point> GetDigitalCurvePoints(double interval, bool isLastPoint360 = false);

        Dictionary<PointsType, List<Point>> GetDigitalAllCurvePoints(double interval);

        Dictionary<PointsType, List<Point>> GetDigitalAllCurvePoints();

        void Save(string fullPath);

        /// <summary>
        /// read from file
        /// </summary>
        void Open(string fullPath);

        void AppendXml(XElement source);

        void ParserXml(XElement source);

    }

    public enum PointsType
    {
        Axis,
        Velocity,
        Acceleration,
        Jerk
    }


}
