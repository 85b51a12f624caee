/*
 * Has the same shape as AhStructureUpload but derives from AsStructureGetDeviceDataAndCheck. The
 * seven shared values go to that base, and the three sequences are stored by reference, with no
 * copy and no validation, so changes the caller makes to those collections stay visible here.
 */
using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;

namespace SolsaVel.Common.Interface.Communication
{
    public class AsStructureUpload : AsStructureGetDeviceDataAndCheck
    {
        public AsStructureUpload(string cpuCode, string productInfoName, string currentDdfVersion,
            string configuredCpuLabelName, int plcLabelParamN, IParameterInfo param,
            IDdfParameterValue valueParam, IEnumerable<IParamRW> paramRWList, IEnumerable<IDataExchange> dataExchangeList,
            IEnumerable<IDdfParameterValue> ddfParameterValueList)
            : base(cpuCode, productInfoName, currentDdfVersion, configuredCpuLabelName, plcLabelParamN, param,
                valueParam)
        {
            ParamRWList = paramRWList;
            DataExchangeList = dataExchangeList;
            DdfParameterValueList = ddfParameterValueList;
        }
        /// <summary>
        /// The properties are settable, so the sequences passed to the constructor can be replaced
        /// later.
        /// </summary>
        public IEnumerable<IParamRW> ParamRWList { get; set; }
        public IEnumerable<IDataExchange> DataExchangeList { get; set; }
        public IEnumerable<IDdfParameterValue> DdfParameterValueList { get; set; }
    }
}
