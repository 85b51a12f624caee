using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Communication.EtherCAT;
using EcatAdapter = PelreLin.DranoVel.EtherCATComponentAdapter;
using Comm = PelreLin.DranoVel.Network.EtherCAT.Communication;

namespace PelreLin.DIAStudio.Diagram.ECAT.NetworkView.Adapter
{
    using Network = PelreLin.DranoVel.Network.EtherCAT.Network;

    /// <summary>
    /// The adapter's communication for the host: the network's scan and object dictionary requests are raised to the
    /// host as events (the host talks to the controller), and a download writes the network's ENI file.
    /// </summary>
    internal class EtherCATCommunication : EcatAdapter.IEtherCATCommunication, Comm.IEtherCATQuamevikCommunicationNotify, IDisposable
    {
        private readonly Network _network;

        public EtherCATCommunication(Network network)
        {
            _network = network;
        }

        public event Func<EcatAdapter.ScanResult> ScanEvent;

        public event Func<EcatAdapter.ObjectDictionaryArg, IEnumerable<EcatAdapter.ParameterCommunicationResult>> ObjectDictionaryCommuncation;

        public event Action<EcatAdapter.CommunicationType> StopCommunication;

        /// <summary>
        /// Lets go of the host's handlers.
        /// </summary>
        public void Dispose()
        {
            ScanEvent = null;
            ObjectDictionaryCommuncation = null;
            StopCommunication = null;
        }

        /// <summary>
        /// Writes the files that the host downloads to the controller into its folder: the network's ENI (eni.xml) and
        /// the packed project (proj.ecatproj), the names the hosts read back from that folder.
        /// </summary>
        public PelreLin.DranoVel.Common.Utility.MyResult Download(string path)
        {
            var result = _network.OutputEniToFile(System.IO.Path.Combine(path, "eni.xml"));
            if (!result.Result)
                return PelreLin.DranoVel.Common.Utility.MyResult.Failure(result.ErrorMessage);
            var project = _network.GetCompressedProjectNetwork(System.IO.Path.Combine(path, "proj.ecatproj"));
            if (!project.Result)
                return PelreLin.DranoVel.Common.Utility.MyResult.Failure(project.ErrorMessage);
            System.IO.File.WriteAllBytes(System.IO.Path.Combine(path, "proj.ecatproj"), project.ReturnValue);
            return PelreLin.DranoVel.Common.Utility.MyResult.OK();
        }

        /// <summary>
        /// Asks the host to scan; status 1 with the slaves read from the scan result file it names, else 0 with its message.
        /// </summary>
        public (int scanStatus, string lastCommuncationAction, IEnumerable<IScanInfo> scanedModuleInfos) RaiseNotify_ScanEvent()
        {
            var scanResult = ScanEvent?.Invoke();
            if (scanResult == null || scanResult.CommuncationResult != PelreLin.DranoVel.CommonComponentAdapter.CommuncationResult.Success)
                return (0, scanResult?.Message, Enumerable.Empty<IScanInfo>());
            var infos = ScanResultStructConverter.ConvertScanStuct(scanResult.FilePath);
            if (!infos.Result)
                return (0, infos.ErrorMessage, Enumerable.Empty<IScanInfo>());
            return (1, scanResult.Message, infos.ReturnValue);
        }

        public void RaiseNotify_StopCommunication(Comm.CommunicationType type)
        {
            StopCommunication?.Invoke((EcatAdapter.CommunicationType)Enum.Parse(typeof(EcatAdapter.CommunicationType), type == Comm.CommunicationType.UploadDownload_Parameter ? nameof(EcatAdapter.CommunicationType.ObjectDictionary) : type.ToString()));
        }

        public IEnumerable<Comm.ParameterCommunicationResult> RaiseNotify_ObjectDictionary(Comm.ObjectDictionaryArg objectDictionaryArg)
        {
            var arg = new EcatAdapter.ObjectDictionaryArg
            {
                Id = objectDictionaryArg.Id,
                CommuncationAction = (EcatAdapter.ParameterAction)Enum.Parse(typeof(EcatAdapter.ParameterAction), objectDictionaryArg.CommuncationAction.ToString()),
                ObjectDictionaryItems = objectDictionaryArg.ObjectDictionaryItems?.Select(x => new EcatAdapter.ObjectDictionary
                {
                    Name = x.Name,
                    Index = x.Index,
                    SubIndex = x.SubIndex,
                    BitSize = x.BitSize,
                    Data = x.Data as byte[]
                }).ToList()
            };
            var results = ObjectDictionaryCommuncation?.Invoke(arg) ?? Enumerable.Empty<EcatAdapter.ParameterCommunicationResult>();
            return results.Select(x => new Comm.ParameterCommunicationResult
            {
                ObjectDictionaryItem = x.ObjectDictionaryItem == null ? null : new Comm.ObjectDictionary
                {
                    Name = x.ObjectDictionaryItem.Name,
                    Index = x.ObjectDictionaryItem.Index,
                    SubIndex = x.ObjectDictionaryItem.SubIndex,
                    BitSize = x.ObjectDictionaryItem.BitSize,
                    Data = x.ObjectDictionaryItem.Data
                },
                CommuncationResult = (Comm.CommuncationResult)Enum.Parse(typeof(Comm.CommuncationResult), x.CommuncationResult.ToString())
            }).ToList();
        }
    }
}
