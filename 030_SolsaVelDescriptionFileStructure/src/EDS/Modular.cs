/*
 * Holds modular layout settings whose shape depends on the modular type given at construction.
 */
using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.DescriptionFile.Structure.EDS
{
    public class Modular : IModular
    {
        public Modular(ModularType modularType)
        {
            this.ModularType = modularType;

            // Only the Chassis type gets a Width and an empty rack list; other types leave both
            // null until they are set.
            if (this.ModularType == ModularType.Chassis)
            {
                this.Width = new Width();
                this.RackList = new List<IRackN>();
            }
        }

        public ModularType ModularType { get; }
        public IWidth Width { get; set; }
        public List<IRackN> RackList { get; set; }

        public ushort DefineSlotsInRack { get; set; }

        public IParamNBase SlotDisplayRule { get; set; }
    }
}
