/*
 * Defines hardware scan, download and upload operations, each taking an integer progress callback
 * and a ReferenceBool cancellation flag and returning a MyResult, plus a call that clears module
 * force on/off restrictions.
 */
using SolsaVel.Common.Utility;
using System;

namespace SolsaVel.Network.Structure
{
    public interface IHwCommunication
    {
        MyResult Scan(Action<int> progressNotify, out Func<bool> implementResult, ReferenceBool isTaskCanceled, bool compareControllerFwAndDdfVersion, bool setDefaultParameter);

        MyResult Download(Action<int> progressNotify, object downloadData, ReferenceBool isTaskCanceled, bool compareFirmwareAndDdfVersion, bool isNeedPreDownload, bool isNeedPostDownload);

        MyResult Upload(Action<int> progressNotify, out Func<bool> implementResult, ReferenceBool isTaskCanceled, bool compareControllerFwAndDdfVersion);

        bool CleanAllModuleForceOnOffRestriction();
    }
}
