/*
 * Carries per-module override settings: the module ident, a name, a visibility flag, and overwrite
 * objects for init commands and for Rx and Tx PDOs. All values are fixed at construction, and
 * Clone builds a new instance through the copying constructor.
 */
using System;
using SolsaVel.Common.Interface.DescriptionFile.GarriRa;
using SolsaVel.DescriptionFile.Structure.ESI;

namespace SolsaVel.DescriptionFile.Structure.ObledexECAT
{
    public sealed class ModuleCustomizedSetting : IModuleCustomizedSetting
    {
        public ModuleCustomizedSetting(uint moduleIdent, string name, IOverwritePdos overwriteRxPdos, IOverwritePdos overwriteTxPdos,
            IOverwriteInitCmds initCmds, bool isCANopenBuilderMotionVisibleDevice)
        {
            this.ModuleIdent = moduleIdent;
            this.Name = name;
            this.IsCANopenBuilderMotionVisibleDevice = isCANopenBuilderMotionVisibleDevice;
            // Settings built through this public constructor always start with ShouldOverwrite
            // false. Only the copying constructor carries over another value.
            this.ShouldOverwrite = false;
            this.OverwriteInitCmds = initCmds;
            this.OverwriteRxPdos = overwriteRxPdos;
            this.OverwriteTxPdos = overwriteTxPdos;
        }
        
        internal ModuleCustomizedSetting(IModuleCustomizedSetting setting)
        {
            this.ModuleIdent = setting.ModuleIdent;
            this.Name = setting.Name;
            this.IsCANopenBuilderMotionVisibleDevice = setting.IsCANopenBuilderMotionVisibleDevice;
            this.ShouldOverwrite = setting.ShouldOverwrite;
            // Clone is called on each of the three overwrite objects, so none of them may be null,
            // and the copy stores the returned objects rather than the source's properties.
            this.OverwriteInitCmds = (IOverwriteInitCmds)setting.OverwriteInitCmds.Clone();
            this.OverwriteRxPdos = (IOverwritePdos)setting.OverwriteRxPdos.Clone();
            this.OverwriteTxPdos = (IOverwritePdos)setting.OverwriteTxPdos.Clone();
        }

        public bool IsCANopenBuilderMotionVisibleDevice { get; }
        public bool ShouldOverwrite { get; }
        public IOverwriteInitCmds OverwriteInitCmds { get; }
        public IOverwritePdos OverwriteRxPdos { get; }
        public IOverwritePdos OverwriteTxPdos { get; }
        public uint ModuleIdent { get; }
        public string Name { get; }

        public IModuleCustomizedSetting Clone()
        {
            return new ModuleCustomizedSetting(this);
        }
    }
}
