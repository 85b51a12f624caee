/*
 * Holds the fixed description of an EtherCAT module: name, description, identification number,
 * image, class string and ESI profile type. Only Id can change after construction, and only from
 * inside this assembly.
 */
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using System;
using System.Drawing;

namespace SolsaVel.Network.EtherCAT
{
    public class Module
    {
        public Module(string name, string description, uint moduleIdent, Image image, IProfileType profileType, string moduleClass = "")
        {
            this.Id = Guid.NewGuid();
            this.Name = name;
            this.Description = description;
            this.Ident = moduleIdent;
            this.Image = image;
            this.ModuleClass = moduleClass;
            this.ProfileType = profileType;
        }

        private Module(Module module)
        {
            // A clone copies every descriptive value and shares the same Image and ProfileType
            // objects, but gets a fresh Id so that the original and the copy stay distinguishable.
            this.Id = Guid.NewGuid();
            this.Name = module.Name;
            this.Description = module.Description;
            this.Ident = module.Ident;
            this.Image = module.Image;
            this.ModuleClass = module.ModuleClass;
            this.ProfileType = module.ProfileType;
        }

        public Guid Id { get; internal set; }
        public string Name { get; }
        public string Description { get; }
        public uint Ident { get; }
        public string ModuleClass { get; }
        public Image Image { get; }
        public IProfileType ProfileType { get; }
        public Module Clone()
        {
            return new Module(this);
        }
    }
}
