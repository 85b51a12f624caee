/*
 * Contract for communicating with an EtherCAT network: scanning slaves, uploading or downloading
 * the project, and transferring parameters for one node. Every method takes a progress callback
 * and a shared ReferenceBool that signals cancellation.
 */
using PelreLin.DranoVel.Network.EtherCAT.Communication;
using SolsaVel.Common.Utility;
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Network.EtherCAT.Communication
{
    public interface IEtherCATCommunication
    {
        MyResult<IEnumerable<Scan_VM>> ScanSlaves(Action<int> progressNotify , ReferenceBool isTaskCanceled);


        /// <summary>
        /// Besides its immediate MyResult, this returns a deferred step as an out delegate. The
        /// caller chooses when to invoke it and receives that step's own result.
        /// </summary>
        MyResult UploadUiProject(Action<int> progressNotify, out Func<MyResult> implementResult, ReferenceBool isTaskCanceled);


        MyResult DownloadProject(Action<int> progressNotify, out Func<MyResult> implementResult, ReferenceBool isTaskCanceled);


        MyResult DownloadParameter(Guid nodeId, Action<string> descriptionNotify, Action<int> progressNotify, ReferenceBool isTaskCanceled);


        MyResult UploadParameter(Guid nodeId, Action<string> descriptionNotify, Action<int> progressNotify, ReferenceBool isTaskCanceled);
    }
}
