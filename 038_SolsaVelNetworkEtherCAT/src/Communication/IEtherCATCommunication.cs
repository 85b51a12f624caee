using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility;
using SolsaVel.Communication.EtherCAT;
using System;
using System.Collections.Generic;

namespace SolsaVel.Network.EtherCAT.Communication
{
    public interface IEtherCATCommunication
    {
        /// <summary>
        /// Scan for network slaves.Including the additional information throught parameters.
        /// </summary>
        /// <param name="progressNotify"> Notifies the total progress</param>
        /// <param name="isTaskCanceled"> To check if user has canceled this task</param>
        /// <returns></returns>
        MyResult<IEnumerable<Scan_VM>> ScanSlaves(Action<int> progressNotify, ReferenceBool isTaskCanceled);

        /// <summary>
        /// The returned MyResult covers the transfer only; the out delegate applies the result
        /// afterwards, so the caller decides when and whether to apply it.
        /// </summary>
        MyResult UploadUiProject(Action<int> progressNotify, out Func<MyResult> implementResult, ReferenceBool isTaskCanceled);

        MyResult DownloadProject(Action<int> progressNotify, out Func<MyResult> implementResult, ReferenceBool isTaskCanceled);

        /// <summary>
        /// nodeId picks the slave to work on. descriptionNotify reports step text and
        /// progressNotify reports the progress value.
        /// </summary>
        MyResult DownloadParameter(Guid nodeId, Action<string> descriptionNotify, Action<int> progressNotify, ReferenceBool isTaskCanceled);

        MyResult UploadParameter(Guid nodeId, Action<string> descriptionNotify, Action<int> progressNotify, ReferenceBool isTaskCanceled);
    }
}
