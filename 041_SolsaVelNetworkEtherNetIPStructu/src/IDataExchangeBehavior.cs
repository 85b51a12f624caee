/*
 * Contract for an owner of data exchange tables, each added for a bus id and a port id but removed
 * by bus id alone.
 */
using SolsaVel.Common.Utility;
using System;

namespace SolsaVel.Network.EtherNetIP.Structure
{
    public interface IDataExchangeBehavior
    {
        ObservableCollectionEx<IDataExchangeTable> DataExchangeTableList { get; }

        void AddDataExchangeTable(Guid busId, int portId);

        void RemoveDataExchangeTable(Guid busId);
    }
}
