/*
 * Collects connection-capacity limits and a list of numbered traffic specs. The limits are all
 * nullable, so an absent value stays distinct from 0.
 */
using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.DescriptionFile.Structure.EDS
{
    public class Capacity : ICapacity
    {
        public Capacity()
        {
            // The list starts empty, and its entries are TSpecN objects, each with a nonzero
            // number, exposed as ITSpecN.
            this.TrafficSpecList = new List<TSpecN>();
        }

        public IReadOnlyList<ITSpecN> TrafficSpecList { get; set; }
        public float? ConnOverhead { get; set; }
        public ushort? MaxCIPConnections { get; set; }
        public ushort? MaxIOConnections { get; set; }
        public ushort? MaxMsgConnections { get; set; }
        public ushort? MaxIOProducers { get; set; }
        public ushort? MaxIOConsumers { get; set; }
        public ushort? MaxIOProduceConsume { get; set; }
        public ushort? MaxIOMcastProducers { get; set; }
        public ushort? MaxIOMcastConsumers { get; set; }
        public ushort? MaxConsumersPerMcast { get; set; }
    }
}
