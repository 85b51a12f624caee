/*
 * A numbered class entry holding the classifications listed under it.
 */
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    public interface IClassN
    {
        uint Number { get; }

        /// <summary>
        /// Classification_1 --- N
        /// </summary>
        IReadOnlyList<IClassification> ClassificationList { get; }
    }
}
