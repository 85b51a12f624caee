using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using System;

namespace SolsaVel.Common.Interface.Communication
{
    /// <summary>
    /// Parameter structure use in the parameter of reading device Labelname.
    /// </summary>
    public class ParamLabelName : IParamLabelName
    {
        public ParamLabelName(
            int plcLabelParamN,
            IParameterInfo param,
            IDdfParameterValue valueParam)
        {
            this.PlcLabelParamN = plcLabelParamN;
            this.Param = param;
            this.ValueParam = valueParam;
        }

        /// <summary>
        /// The parameter of the PLC Label Name.
        /// </summary>
        public int PlcLabelParamN { get; set; }

        /// <summary>
        /// ParamAddress
        /// </summary>
        public ushort ParamAddress => Convert.ToUInt16(this.Param.Address,16);

        /// <summary>
        /// ValueParamSize
        /// </summary>
        public uint ValueParamSize => ValueParam.Size;

        /// <summary>
        /// IParameterInfo 
        /// </summary>
        public IParameterInfo Param { get; set; }

        /// <summary>
        /// IDdfParameterValue
        /// </summary>
        public IDdfParameterValue ValueParam { get; set; }
    }
}
