/*
 * Holds a device's receive and transmit PDO lists with their editability, raises Changed with the
 * sender and kind of change, and resets the lists to a mapping-type default.
 */
using System;
using System.Collections.ObjectModel;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility;
using SolsaVel.Network.Interface;

namespace SolsaVel.Network.EtherCAT.Pdo
{
    public interface IPdoMapping
    {
        event Action<object, WhatHappenToPdo> Changed;

        ObservableCollection<PdoInfo> RxPdos { get; }

        ObservableCollection<PdoInfo> TxPdos { get; }

        bool IsRxPdosEditable { get; }

        bool IsTxPdosEditable { get; }

        void ResetToDefault(PdoMappingType pdoMappingType, bool allowTriggerDetailedChanged);
    }
}
