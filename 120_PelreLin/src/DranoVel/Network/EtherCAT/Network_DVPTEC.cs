namespace PelreLin.DranoVel.Network.EtherCAT
{
    using System;

    using PelreLin.DranoVel.Network.EtherCAT;
    using PelreLin.DranoVel.Network.EtherCAT.Interface;

    /// <summary>
    /// Adds nothing to its base type apart from the base constructor, so its behaviour is all that
    /// of Network_ASFECAT.
    /// </summary>
    public class Network_DVPTEC : Network_ASFECAT
    {
        #region Constructors (2)

        /// <summary>
        /// Initializes a new instance of the Network_DVPTEC class.
        /// </summary>
        /// <param name="referenceModule">Parameter referenceModule of type IECATMasterModuleInfo</param>
        /// <param name="networkId">Parameter networkId of type Guid</param>
        /// <param name="masterNodeId">Parameter masterNodeId of type Guid</param>
        /// <param name="messageBoxService">Parameter messageBoxService of type IMessageBoxService</param>
        /// <param name="getStationDirectoryPath">Parameter getStationDirectoryPath of type Func&lt;bool, ValueTuple&lt;string, string&gt;&gt;</param>
        /// <param name="ioMappingResetMessageBox">Parameter ioMappingResetMessageBox of type IIoMappingResetMessageBox</param>
        public Network_DVPTEC(IECATMasterModuleInfo referenceModule, Guid networkId, Guid masterNodeId, SolsaVel.Common.Utility.IMessageBoxService messageBoxService, System.Func<bool, System.ValueTuple<string, string>> getStationDirectoryPath, IIoMappingResetMessageBox ioMappingResetMessageBox)
            : base(referenceModule, networkId, masterNodeId, messageBoxService, getStationDirectoryPath, ioMappingResetMessageBox)
        {

        }

        #endregion Constructors
    }
}
