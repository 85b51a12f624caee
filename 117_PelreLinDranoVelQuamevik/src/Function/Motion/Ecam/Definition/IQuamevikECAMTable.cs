/*
 * Declares a named ECAM table that links its cam data to a tree node and an adapter. Dispose is
 * redeclared with new, so one method serves both interfaces.
 */
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.DranoVel.ECAMComponentAdapter;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;

namespace PelreLin.DranoVel.Quamevik.Function.Motion.Ecam.Definition
{
    public interface IQuamevikECAMTable: IDisposable
    {
        string Name { get; }
        IECamData EcamData { get; }
        object NodeContentId { get; }
        ITreeNodeItem ECAMTableNode { get; }
        IECAMAdapter ECAMAdapter { get; }

        new void Dispose();
    }
}
