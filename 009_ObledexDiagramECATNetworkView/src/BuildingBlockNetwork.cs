/*
 * Extends a BuildingBlock, built by passing an existing block to the base constructor, with a
 * network Guid.
 */
using SolsaVel.ProjectFile.V0008;
using System;

namespace Obledex.Diagram.ECAT.NetworkView
{
    public class BuildingBlockNetwork : BuildingBlock
    {
        public BuildingBlockNetwork(BuildingBlock b, Guid networkId) : base(b)
        {
            NetworkId = networkId;
        }

        /// <summary>
        /// Set once in the constructor and read-only afterwards.
        /// </summary>
        public Guid NetworkId { get; }
    }
}
