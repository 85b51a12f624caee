namespace PelreLin.DranoVel.Network.EtherCAT.Communication
{
    /// <summary>
    /// Type of communication that is running or being stopped.
    /// </summary>
    public enum CommunicationType
    {
        None,
        Scan,
        ObjectDictionary,
        // Named by the EtherCAT communication classes (203) when a parameter upload/download stops.
        UploadDownload_Parameter
    }
}
