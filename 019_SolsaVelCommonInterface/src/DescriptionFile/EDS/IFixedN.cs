using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// The FFix{N] keyword defines whether a parameter is fixed during the COM request.
    /// </summary>
    public interface IFixedN
    {
        /// <summary>
        /// One entry per fixed bit, in the order the file lists them.
        /// </summary>
        List<IFixed> FixedList { get; }
    }
}
