namespace PelreLin.Component.Common.Utils.Interface
{
    /// <summary>
    /// A component manager whose data is saved into and loaded from the project file.
    /// </summary>
    public interface IManagerFile
    {
        byte[] CreateSaveFileData();

        void LoadFileData(byte[] data);
    }

    /// <summary>
    /// One buffer of data sent to the controller.
    /// </summary>
    public interface ICommData
    {
        byte[] ProgramType { get; }

        byte[] CommBuffer { get; set; }
    }

    /// <summary>
    /// A component manager whose data is also kept in the controller's communication format.
    /// </summary>
    public interface ICommunicationData
    {
        byte[] CreateCommunicationDataFromObject();

        void RestoreCommunicationDataToObject(byte[] commData);

        /// <summary>
        /// The checksum of the axis data in the communication format, as the controller keeps it.
        /// </summary>
        uint GetAxisDataCheckSum { get; }
    }
}
