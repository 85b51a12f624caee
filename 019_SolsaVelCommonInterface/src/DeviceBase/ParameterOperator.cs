/*
 * Computes address spans and sizes from parameter values, converting each Address with
 * ConvertHexStringToInt32.
 */
using SolsaVel.Common.Utility.Extension;
using System.Collections.Generic;
using System.Linq;

namespace SolsaVel.Common.Interface.DeviceBase
{
    public static class ParameterOperator
    {
        public static uint GetAddressLengthBetweenParams(IDdfParameterValue beginParam, IDdfParameterValue endParam)
        {
            // Span from the start of beginParam to the end of endParam: addresses 16 and 20 with
            // an end size of 2 give 22 - 16 = 6.
            return (uint)((endParam.Address.ConvertHexStringToInt32() + endParam.Size) - beginParam.Address.ConvertHexStringToInt32());
        }

        public static uint GetAddressOffset(IDdfParameterValue newValue, IDdfParameterValue oldValue)
        {
            // Gap after oldValue ends: old value at 16 with size 2 and new value at 20 give 2.
            return (uint)(newValue.Address.ConvertHexStringToInt32() - oldValue.Address.ConvertHexStringToInt32() - oldValue.Size);
        }

        public static uint GetWordSizeOfTotalParameters(IEnumerable<IDdfParameterValue> parameters)
        {
            return (uint)parameters.Sum(x => x.Size);
        }
    }
}
