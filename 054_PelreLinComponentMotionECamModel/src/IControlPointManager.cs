/*
 * Exposes the managed control points as an enumerable sequence of read-only point views.
 */
using PelreLin.Component.Motion.ECam.Model.Curves;
using System.Collections.Generic;

namespace PelreLin.Component.Motion.ECam.Model
{
    public interface IControlPointManager
    {
        IEnumerable<IControlPoint> ControlPointData { get; }
    }
}
