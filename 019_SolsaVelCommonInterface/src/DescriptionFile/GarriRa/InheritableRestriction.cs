/*
 * Inherited flag plus an InheritPath of names, shared by IInfo, ISlaveDevice and
 * INumberRestriction.
 */
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.GarriRa
{
    public interface InheritableRestriction
    {
        bool Inherited { get; }
        IEnumerable<string> InheritPath { get; }
    }
}
