using System.Collections.Generic;

namespace PelreLin.DranoVel.Tag
{
    /// <summary>
    /// it is ISimulationDevice interface.
    /// </summary>
    public interface ISimulationDevice
    {
        /// <summary>
        /// Gets element id.
        /// </summary>
        object ID { get; }

        /// <summary>
        /// Get or set name of <see cref="ISimulationDevice"/>.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets <see cref="List{IVariable}"/>.
        /// </summary>
        List<Variable> SimulationTags { get; }
    }
}
