/*
 * Common shape of one axis setting: identifier name, modified flag and a settable axis type, plus
 * IDisposable and ICompile.
 */
using PelreLin.Component.Common.Utils.Interface;
using SolsaVel.Common.Utility;
using System;

namespace PelreLin.Component.Motion.Axis.Model
{
    public interface IAxisSetting : IDisposable, ICompile
    {
        ReferenceString IdentifierName { get; }
        ReferenceBool IsModified { get; }
        ReferenceInt AxisType { get; set; }
    }
}
