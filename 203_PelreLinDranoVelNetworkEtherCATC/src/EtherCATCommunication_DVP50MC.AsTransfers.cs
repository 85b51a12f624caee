// 203's version of 039's EtherCATCommunication_DVP50MC (which works on 038's network), on 120's network types; its callers are 203's factory (157's station).
using SolsaVel.Common.Utility;
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Network.EtherCAT.Communication {
    // The other half of this partial class was not in the tree. The DVP50MC master speaks the same AS
    // EtherCAT transfers (project, ENI, CoE parameter table, scan area) as the AS master, so its
    // IEtherCATCommunication members run them through EtherCATCommunication_AS on the same connector.
    public partial class EtherCATCommunication_DVP50MC {
        private EtherCATCommunication_AS AsCommunication => new EtherCATCommunication_AS(SlaveID, _getConnector, _network, _isConnectorSettingVaild);

        public MyResult<IEnumerable<Scan_VM>> ScanSlaves(Action<int> progressNotify, ReferenceBool isTaskCanceled)
            => AsCommunication.ScanSlaves(progressNotify, isTaskCanceled);

        public MyResult UploadUiProject(Action<int> progressNotify, out Func<MyResult> implementResult, ReferenceBool isTaskCanceled)
            => AsCommunication.UploadUiProject(progressNotify, out implementResult, isTaskCanceled);

        public MyResult DownloadProject(Action<int> progressNotify, out Func<MyResult> implementResult, ReferenceBool isTaskCanceled)
            => AsCommunication.DownloadProject(progressNotify, out implementResult, isTaskCanceled);

        public MyResult DownloadParameter(Guid nodeId, Action<string> descriptionNotify, Action<int> progressNotify, ReferenceBool isTaskCanceled)
            => AsCommunication.DownloadParameter(nodeId, descriptionNotify, progressNotify, isTaskCanceled);

        public MyResult UploadParameter(Guid nodeId, Action<string> descriptionNotify, Action<int> progressNotify, ReferenceBool isTaskCanceled)
            => AsCommunication.UploadParameter(nodeId, descriptionNotify, progressNotify, isTaskCanceled);
    }
}
