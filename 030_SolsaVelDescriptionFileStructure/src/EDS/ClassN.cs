/*
 * Numbered entry holding a list of classifications; the constructor rejects zero.
 */
using System;
using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.DescriptionFile.Structure.EDS
{
    public class ClassN : IClassN
    {
        public ClassN(uint number)
        {
            if (number == 0)
            {
                throw new ArgumentException("Except that 0 is not allowed.");
            }

            this.Number = number;
        }

        public uint Number
        {
            get;
        }
        /// <summary>
        /// The constructor does not set this, so it is null until a caller assigns it.
        /// </summary>
        public IReadOnlyList<IClassification> ClassificationList { get; set; }
    }
}
