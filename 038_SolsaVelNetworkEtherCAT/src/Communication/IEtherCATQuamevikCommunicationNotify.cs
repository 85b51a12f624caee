using SolsaVel.Communication.EtherCAT;
using System.Collections.Generic;

namespace SolsaVel.Network.EtherCAT.Communication
{
    public enum ParameterAction
    {
        None,
        Read,
        Write
    }
    /// <summary>
    /// Calls that go out to the native communication layer.
    /// </summary>
    public interface IEtherCATQuamevikCommunicationNotify
    {
        /// <summary>
        /// Notifying Native to scan slave.Returned value will contain the relative information.
        /// </summary>
        /// <returns>It will return a tuple that contain 3 items:
        /// int:the error code,
        /// string: the error message,
        /// List<IScanInfo>: the informations relative to the scan slave.
        /// </returns>
        (int, string, IEnumerable<IScanInfo>) RaiseNotify_ScanEvent();

        /// <summary>
        /// Notify that stopping to monitor.
        /// </summary>
        void RaiseNotify_StopCommunication(CommunicationType type);

        /// <summary>
        /// Notify the informations which are for the dictionary file.
        /// </summary>
        /// <param name="objectDictionaryArg">
        /// Id: Slave id
        ///ObjectDictionaryList: Contains index, subindex, bitsize and data</param>
        /// <returns></returns>
        IEnumerable<ParameterCommunicationResult> RaiseNotify_ObjectDictionary(ObjectDictionaryArg objectDictionaryArg);
    }
}
