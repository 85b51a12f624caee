/*
 * Extends a building block, built from an existing one, with a network Guid set once at
 * construction.
 */
using SolsaVel.ProjectFile.V0008;
using System;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView
{
    public class BuildingBlockNetwork : BuildingBlock
    {
        public BuildingBlockNetwork(BuildingBlock b, Guid networkId) : base(b)
        {
            NetworkId = networkId;
        }
        /// <summary>
        /// Get-only, so only the constructor can assign it.
        /// </summary>
        public Guid NetworkId { get; }
    }
}
