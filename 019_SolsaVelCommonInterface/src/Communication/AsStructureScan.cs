/*
 * Extends the AS device-data structure with a function card box type and an optional list of
 * function cards. Every base field is passed straight through to the base constructor.
 */
using SolsaVel.Define.Enum;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;

namespace SolsaVel.Common.Interface.Communication
{
    public class AsStructureScan : AsStructureGetDeviceDataAndCheck
    {
        public AsStructureScan(
            string cpuCode,
            string productInfoName,
            string currentDdfVersion,
            string configuredCpuLabelName,
            int plcLabelParamN,
            IParameterInfo param,
            IDdfParameterValue valueParam,
            FunctionCardBoxType functionCardBoxType,
            System.Collections.Generic.List<IFunctionCard> functionCardList = null
            ) : base(
                cpuCode,
                productInfoName,
                currentDdfVersion,
                configuredCpuLabelName,
                plcLabelParamN,
                param,
                valueParam)
        {
            this.FunctionCardBoxType = functionCardBoxType;
            // Stays null when functionCardList is omitted, so readers must test for null before
            // enumerating. The list is stored by reference, so later changes the caller makes to
            // it show here.
            this.FunctionCardList = functionCardList;
        }

        public FunctionCardBoxType FunctionCardBoxType { get; set; }

        public System.Collections.Generic.List<IFunctionCard> FunctionCardList { get; set; }
    }
}
