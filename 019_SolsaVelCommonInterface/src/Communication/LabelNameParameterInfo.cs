namespace SolsaVel.Common.Interface.Communication
{
    /// <summary>
    /// Parameter structure use in the parameter of reading device Labelname.
    /// </summary>
    public class LabelNameParameterInfo : IParamLabelName
    {
        /// <summary>
        /// Holds a fixed address and size, unlike ParamLabelName, which works them out from
        /// description-file objects.
        /// </summary>
        public LabelNameParameterInfo(
            int plcLabelParamN,
            ushort paramAddress,
            uint valueParamSize)
        {
            this.PlcLabelParamN = plcLabelParamN;
            this.ParamAddress = paramAddress;
            this.ValueParamSize = valueParamSize;
        }

        /// <summary>
        /// The parameter of the PLC Label Name.
        /// </summary>
        public int PlcLabelParamN { get; set; }

        /// <summary>
        /// ParamAddress
        /// </summary>
        public ushort ParamAddress { get; }

        /// <summary>
        /// ValueParamSize
        /// </summary>
        public uint ValueParamSize { get; }
    }
}
