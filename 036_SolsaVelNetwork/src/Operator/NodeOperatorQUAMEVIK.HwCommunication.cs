namespace SolsaVel.Network.Operator
{
    using System;
    using SolsaVel.Common.Utility;
    using SolsaVel.Network.Structure;

    // The scan, upload and download of a QUAMEVIK node stand nowhere in the tree; like the IFD
    // scan, they are refused.
    public partial class NodeOperatorQUAMEVIK
    {
        MyResult IHwCommunication.Scan(Action<int> progressNotify, out Func<bool> implementResult, ReferenceBool isTaskCanceled, bool compareControllerFwAndDdfVersion, bool setDefaultParameter)
        {
            throw new NotSupportedException();
        }

        MyResult IHwCommunication.Download(Action<int> progressNotify, object downloadData, ReferenceBool isTaskCanceled, bool compareFirmwareAndDdfVersion, bool isNeedPreDownload, bool isNeedPostDownload)
        {
            throw new NotSupportedException();
        }

        MyResult IHwCommunication.Upload(Action<int> progressNotify, out Func<bool> implementResult, ReferenceBool isTaskCanceled, bool compareControllerFwAndDdfVersion)
        {
            throw new NotSupportedException();
        }
    }
}
