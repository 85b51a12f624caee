/*
 * Keeps an observable list of data exchange tables, adding one per bus id and port number and
 * removing them by bus id.
 */
using SolsaVel.Common.Utility;
using System;
using System.Linq;

namespace SolsaVel.Network.EtherNetIP.Structure
{
    public class DataExchangeBehavior : IDataExchangeBehavior
    {
        public DataExchangeBehavior()
        {
            this.DataExchangeTableList = new ObservableCollectionEx<IDataExchangeTable>();
        }

        public ObservableCollectionEx<IDataExchangeTable> DataExchangeTableList { get; }

        public void AddDataExchangeTable(Guid busId, int portId)
        {
            var dataTable = new DataExchangeTable(busId, portId);
            this.DataExchangeTableList.Add(dataTable);
        }

        /// <summary>
        /// Removes only the first table with this BusId; when none matches, null is passed to
        /// Remove.
        /// </summary>
        public void RemoveDataExchangeTable(Guid busId)
        {
            var dataTable = this.DataExchangeTableList.FirstOrDefault(x => x.BusId.Equals(busId));
            this.DataExchangeTableList.Remove(dataTable);
        }
    }
}
