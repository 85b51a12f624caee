namespace SolsaVel.Common.Interface.Communication
{
    /// <summary>
    /// Parameter structure use in the parameter of reading Labelname.
    /// </summary>
    public interface IParamLabelName
    {
        /// <summary>
        /// 參數 PLC Label Name
        /// </summary>
        int PlcLabelParamN { get; set; }

        /// <summary>
        /// ParamAddress
        /// </summary>
        ushort ParamAddress { get; }

        /// <summary>
        /// ValueParamSize
        /// </summary>
        uint ValueParamSize { get; }
    }
}
