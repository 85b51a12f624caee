/*
 * Same shape as the AH label structure: holds a label parameter number, a parameter and its value
 * description, and derives address and size from them whenever they are read.
 */
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using System;

namespace SolsaVel.Common.Interface.Communication
{
    public class AsStructureGetLabelName : IParamLabelName
    {
        public AsStructureGetLabelName(int plcLabelParamN, IParameterInfo param, IDdfParameterValue valueParam)
        {
            this.PlcLabelParamN = plcLabelParamN;
            this.Param = param;
            this.ValueParam = valueParam;
        }

        public int PlcLabelParamN { get; set; }

        /// <summary>
        /// Base-16 parse, so "100" yields 256; a null Param throws here.
        /// </summary>
        public ushort ParamAddress => Convert.ToUInt16(this.Param.Address, 16);

        public uint ValueParamSize => ValueParam.Size;

        public IParameterInfo Param { get; set; }

        public IDdfParameterValue ValueParam { get; set; }
    }
}
