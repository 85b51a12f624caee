/*
 * Callbacks raised during EtherCAT communication: scan status with the modules found, a stop
 * signal for each communication type, and per-item results of object dictionary transfers.
 */
using System.Collections.Generic;
using SolsaVel.Communication.EtherCAT;

namespace PelreLin.DranoVel.Network.EtherCAT.Communication
{
    public interface IEtherCATQuamevikCommunicationNotify
    {
        (int scanStatus, string lastCommuncationAction, IEnumerable<IScanInfo> scanedModuleInfos)
            RaiseNotify_ScanEvent();

        void RaiseNotify_StopCommunication(CommunicationType type);

        IEnumerable<ParameterCommunicationResult> RaiseNotify_ObjectDictionary(
            ObjectDictionaryArg objectDictionaryArg);
    }
}
