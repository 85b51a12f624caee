namespace Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel
{
    /// <summary>
    /// The kind of communication a TaskItem stands for.
    /// </summary>
    public enum CommunicateType
    {
        AdapterScan,
        DataExchangeDownload,
        Datalink,
        DeviceScan,
        Download,
        DownloadPlc,
        EtherCAT,
        General,
        GeneralDownload,
        IOLink,
        Scan,
        Task,
        UpdateModuleStatus,
        Upload,
        XmlTransfer,
        // The EtherCAT upload and scan tasks (009).
        Upload_Universal_Scan,
        EtherCAT_Scan
    }
}
