/*
 * Carries the data for an AH upload. Seven values go to the AhStructureGetDeviceDataAndCheck base,
 * and three sequences are kept here: parameter read/write entries, data exchanges and DDF
 * parameter values. The constructor stores the caller's sequence references as they are, with no
 * copy and no check, so later changes to those collections show through these properties.
 */
using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;

namespace SolsaVel.Common.Interface.Communication
{
    public class AhStructureUpload : AhStructureGetDeviceDataAndCheck
    {
        public AhStructureUpload(string cpuCode, string productInfoName, string currentDdfVersion,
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
        /// All three sequences are settable, so a caller can swap any of them after construction.
        /// </summary>
        public IEnumerable<IParamRW> ParamRWList { get; set; }
        public IEnumerable<IDataExchange> DataExchangeList { get; set; }
        public IEnumerable<IDdfParameterValue> DdfParameterValueList { get; set; }
    }
}
