using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility;
using System.Collections.Generic;

namespace SolsaVel.Network.DeviceBase.Protocols.HWCONFIG
{
    /// <summary>
    /// Validates DNP3 data point address ranges and gives the address, count and type parameters
    /// for each point.
    /// </summary>
    public interface IDnp3DataPoint
    {
        /// <summary>
        /// Determines whether the section (startValue and length) is legal for dataPointIdx
        /// (eg. If startValue + length > EndValue or < StartValue, return false).
        /// </summary>
        /// <param name="startValue">The start value.</param>
        /// <param name="length">The length.</param>
        /// <param name="myType">My type.</param>
        /// <param name="dataPointStartIdx">The data point start idx.</param>
        /// <param name="checkUnabled">if set to <c> true </c> [check unabled].</param>
        /// <returns> <c> true </c> if [is legal section] [the specified start value]; otherwise, <c> false </c>. </returns>
        bool IsLegalSection(uint startValue, uint length, int myType, int dataPointStartIdx, bool checkUnabled);

        /// <summary>
        /// Checks setValue as the new value of parameter param_n for the data point at
        /// dataPointIdx.
        /// </summary>
        bool IsLegalSection(string setValue, uint param_n, int dataPointIdx, bool checkUnabled);

        /// <summary>
        /// Returns false when param_n belongs to no data point; otherwise dataPointIdx is set.
        /// </summary>
        bool GetDataPointIndex(uint param_n, out int dataPointIdx);

        /// <summary>
        /// Gets the section that overlap to the specific dataPointIdx section.
        /// </summary>
        /// <param name="startValue">The start value.</param>
        /// <param name="length">The length.</param>
        /// <param name="myType">My type.</param>
        /// <param name="dataPointStartIdx">The data point start idx.</param>
        /// <param name="checkUnabled">if set to <c> true </c> [check unabled].</param>
        /// <returns> The IEnumerable, contain overlap infor. </returns>
        IEnumerable<(int index, RangeUtility.Section overlapInfo)> GetOverlapingDataPoints(uint startValue, uint length, int myType, int dataPointStartIdx, bool checkUnabled);

        /// <summary>
        /// Checks all all data point range are legal?
        /// </summary>
        /// <param name="checkUnabled">if set to <c> true </c> is value disable check.</param>
        /// <returns> the result of all data point range are legal or not. </returns>
        MyResult CheckAllDataPointRangeLegal(bool checkUnabled);

        /// <summary>
        /// Parameters holding the address, count and type of the data point at dataPointIdx.
        /// </summary>
        IDdfParameterValue GetAddressDdfParameterValue(int dataPointIdx);

        IDdfParameterValue GetCountDdfParameterValue(int dataPointIdx);

        IDdfParameterValue GetTypeDdfParameterValue(int dataPointIdx);
    }
}
