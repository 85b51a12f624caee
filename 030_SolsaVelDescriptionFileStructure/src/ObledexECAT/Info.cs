using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Common.Interface.DescriptionFile.GarriRa;
using SolsaVel.DescriptionFile.Structure.ESI;

namespace SolsaVel.DescriptionFile.Structure.ObledexECAT
{
    /// <summary>
    /// Cycle time override for an ESI device: either the ESI's own setting, explicit cycle times,
    /// or a copy inherited from a base.
    /// </summary>
    public sealed class Info : IInfo, IEsiDeviceOverwritable
    {
        // First constructor for original settings from the esi file
        public Info(bool useOriginalSettingOfEsi)
        {
            // This constructor only represents the use-ESI case, so passing false throws.
            if (!useOriginalSettingOfEsi)
            {
                throw new ArgumentOutOfRangeException();
            }

            this.UseOriginalSettingOfEsi = useOriginalSettingOfEsi;
            this.CycleTimes = Enumerable.Empty<uint>();
            this.InheritPath = Enumerable.Empty<string>();
        }

        // Second constructor for overwritten settings
        public Info(IEnumerable<uint> cycleTimes)
        {
            this.UseOriginalSettingOfEsi = false;
            // The times are copied, so later changes to the caller's sequence do not show here.
            this.CycleTimes = new List<uint>(cycleTimes);
            this.InheritPath = Enumerable.Empty<string>();
        }

        // Third constructor for copies of previous
        public Info(IInfo info, string basePath)
        {
            Inherited = true;
            // The source must be an Info or an InheritableRestriction, or the cast throws
            // InvalidCastException. The new path is the source path plus basePath.
            var sourceInfo = info as Info;
            var list = sourceInfo != null
                ? sourceInfo.InheritPath.ToList()
                : info.InheritPath.ToList();
            list.Add(basePath);
            InheritPath = list; // reference

            // This cast likewise requires the source to implement IEsiDeviceOverwritable.
            UseOriginalSettingOfEsi = info.UseOriginalSettingOfEsi;
            CycleTimes = info.CycleTimes.ToList(); // copy
        }

        public bool Inherited { get; }
        public IEnumerable<string> InheritPath { get; }
        public bool UseOriginalSettingOfEsi { get; }
        public IEnumerable<uint> CycleTimes { get; }
    }
}
