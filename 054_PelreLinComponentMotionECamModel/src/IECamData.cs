using SolsaVel.Common.Utility;
using PelreLin.Component.Common.Utils;
using System;

namespace PelreLin.Component.Motion.ECam.Model
{
    /// <summary>
    /// One cam with its key points, tappet groups and undo history; it owns disposable resources.
    /// </summary>
    public interface IECamData : IDisposable
    {
        ReferenceString IdentifierName { get; }
        ReferenceInt Id { get; set; }      //This Id is allowed to set because of some special case. Please see : ECamConfigurationWindow.xaml.cs -> LoadECamFromECamPageStatus2()
        ReferenceBool IsModified { get; }
        CSecurityManager SecurityMgr { get; }
        IControlPointManager ControlPointDataManager { get; }
        ITappetGroupManager TappetGroupDataManager { get; }
        CUndoRedoManager UndoRedoManager { get; }

        /// <summary>
        /// Import takes the byte layout that Export produces.
        /// </summary>
        void Import(byte[] data);
        byte[] Export();
    }
}
