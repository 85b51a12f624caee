using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Common.Interface.DescriptionFile.GarriRa;
using SolsaVel.Common.Utility;

namespace SolsaVel.DescriptionFile.Structure.ObledexECAT
{
    /// <summary>
    /// An EtherCAT master and the restriction that applies from each of its firmware versions on.
    /// </summary>
    public sealed class MasterDevice : IMasterDevice
    {
        public MasterDevice(uint prodCode, string name, IDictionary<Version, IRestriction> restrictionsByFWVer)
        {
            ProdCode = prodCode;
            Name = name;
            RestrictionsByFWVer = restrictionsByFWVer;
        }

        public uint ProdCode { get; }

        public string Name { get; }

        public IDictionary<Version, IRestriction> RestrictionsByFWVer { get; }

        /// <summary>
        /// The restriction of the greatest firmware version that is not above the one given.
        /// </summary>
        public MyResult<IRestriction> GetOverwritingInfoForNearestPreviousFWVer(string fWVer)
        {
            if (!Version.TryParse(fWVer, out var version))
            {
                return MyResult<IRestriction>.Failure($"Wrong firmware version: {fWVer}");
            }
            var nearest = RestrictionsByFWVer.Keys.Where(x => x <= version).OrderByDescending(x => x).FirstOrDefault();
            return nearest == null
                ? MyResult<IRestriction>.Failure($"{Name} has no rule for firmware version {fWVer} or before.")
                : MyResult<IRestriction>.OK(RestrictionsByFWVer[nearest]);
        }
    }
}
