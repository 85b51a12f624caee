/*
 * Bundles a label parameter number with a parameter and its value description; the derived address
 * and size are recomputed on each read.
 */
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using System;

namespace SolsaVel.Common.Interface.Communication
{
    public class AhStructureGetLabelName : IParamLabelName
    {
        public AhStructureGetLabelName(int plcLabelParamN, IParameterInfo param, IDdfParameterValue valueParam)
        {
            this.PlcLabelParamN = plcLabelParamN;
            this.Param = param;
            this.ValueParam = valueParam;
        }

        public int PlcLabelParamN { get; set; }

        /// <summary>
        /// Parsed as base 16, so "1A" gives 26; text above FFFF throws OverflowException.
        /// </summary>
        public ushort ParamAddress => Convert.ToUInt16(this.Param.Address, 16);

        public uint ValueParamSize => ValueParam.Size;

        public IParameterInfo Param { get; set; }

        public IDdfParameterValue ValueParam { get; set; }
    }
}
