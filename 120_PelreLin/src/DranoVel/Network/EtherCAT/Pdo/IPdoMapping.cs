/*
 * Receive and transmit PDO lists of a device, each with its own editability flag. The interface
 * can reset to, or return, the ESI defaults for a mapping type. A Changed event reports a
 * WhatHappenToPdo value together with the sender.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.ProjectFile.V0008;

namespace PelreLin.DranoVel.Network.EtherCAT.Pdo
{
    public interface IPdoMapping
    {
        event Action<object, WhatHappenToPdo> Changed;

        ObservableCollection<PdoInfo> RxPdos { get; }

        ObservableCollection<PdoInfo> TxPdos { get; }

        bool IsRxPdosEditable { get; }

        bool IsTxPdosEditable { get; }

        void ResetToDefault(PdoMappingType pdoMappingType);

        IEnumerable<PdoInfo> GetEsiDefaultPdoMappings(PdoMappingType pdoMappingType);
    }
}
