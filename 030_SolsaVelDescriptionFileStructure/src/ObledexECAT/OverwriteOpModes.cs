/*
 * Holds an operation mode override: either an explicit mode list or a flag to keep the original
 * Esi setting, plus a default mode, with cloning done through the copying constructor.
 */
using SolsaVel.Common.Interface.DescriptionFile.GarriRa;
using System.Collections.Generic;
using System.Linq;

namespace SolsaVel.DescriptionFile.Structure.ObledexECAT
{
    public sealed class OverwriteOpModes : IOverwriteOpModes
    {
        private readonly IOverwriteOpModes opModes;
        public OverwriteOpModes(IEnumerable<string> opModes, string defaultOpMode)
        {
            OpModes = opModes;
            DefaultOpMode = defaultOpMode;
        }

        /// <summary>
        /// OpModes starts empty whichever flag is given.
        /// </summary>
        public OverwriteOpModes(bool useOriginalSettingOfEsi, string defaultOpMode)
        {
            UseOriginalSettingOfEsi = useOriginalSettingOfEsi;
            OpModes = Enumerable.Empty<string>();
            DefaultOpMode = defaultOpMode;
        }

        public OverwriteOpModes(IOverwriteOpModes opModes)
        {
            this.opModes = opModes;
            UseOriginalSettingOfEsi = opModes.UseOriginalSettingOfEsi;
            DefaultOpMode = opModes.DefaultOpMode;
            // A source that keeps the original setting gives an empty list; otherwise its modes
            // are copied into a new list, so later changes to the source's sequence do not show
            // here.
            if (!opModes.UseOriginalSettingOfEsi)
            {
                OpModes = opModes.OpModes.ToList();
            }
            else
            {
                OpModes = Enumerable.Empty<string>();
            }
        }

        public IEnumerable<string> OpModes { get; set; }

        public string DefaultOpMode { get; }

        public bool UseOriginalSettingOfEsi { get; }

        /// <summary>
        /// Cloning goes through the copying constructor, so the clone gets its own mode list.
        /// </summary>
        public object Clone()
        {
            return new OverwriteOpModes(this);
        }
    }
}
