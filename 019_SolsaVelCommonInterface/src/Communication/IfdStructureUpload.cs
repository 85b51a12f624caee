/*
 * Carries the data for an IFD upload. The CPU code and product name are wrapped in a new
 * IfdStructureIsDeviceMatch. The DDF parameter values, parameter read/write entries and data
 * exchanges are stored by reference as given.
 */
using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility;

namespace SolsaVel.Common.Interface.Communication
{
    public class IfdStructureUpload
    {
        public IfdStructureUpload(string cpuCode, string productInfoName, IEnumerable<IDdfParameterValue> ddfParameterValueList, IEnumerable<IParamRW> paramRWList, IEnumerable<IDataExchange> dataExchangeList)
        {
            // The match object is created here, so it is set after construction unless a caller
            // later replaces it through the setter.
            this.IfdStructureIsDeviceMatch = new IfdStructureIsDeviceMatch(cpuCode, productInfoName);
            DdfParameterValueList = ddfParameterValueList;
            ParamRWList = paramRWList;
            DataExchangeList = dataExchangeList;
        }

        public IEnumerable<IDdfParameterValue> DdfParameterValueList { get; set; }
        public IEnumerable<IParamRW> ParamRWList { get; set; }

        public IfdStructureIsDeviceMatch IfdStructureIsDeviceMatch { get; set; }
        
        public IEnumerable<IDataExchange> DataExchangeList { get; set; }
    }
}
