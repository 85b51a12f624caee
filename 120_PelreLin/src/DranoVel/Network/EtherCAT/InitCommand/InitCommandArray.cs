// 120's version of 038's InitCommandArray, on 120's own types.
using System.Collections.Generic;
using SolsaVel.ProjectFile.V0008;

namespace PelreLin.DranoVel.Network.EtherCAT.InitCommand
{
    /// <summary>
    /// An init command whose value is an array: ArrayValue holds the items in order (the ENI
    /// writes them joined), ArrayBaseType the data type of one item.
    /// </summary>
    public class InitCommandArray : InitCommand
    {
        public InitCommandArray(uint index, uint subIndex, string dataType, string defaultValue, ModifySymbol symbol, uint? dependingSlot, List<string> arrayValue, string arrayBaseType = null)
            : base(index, subIndex, dataType, defaultValue, symbol, dependingSlot)
        {
            ArrayValue = arrayValue;
            ArrayBaseType = arrayBaseType;
        }

        /// <summary>
        /// The copy gets its own list of items.
        /// </summary>
        public InitCommandArray(InitCommandArray initCommandArray)
            : base(initCommandArray)
        {
            ArrayValue = new List<string>(initCommandArray.ArrayValue);
            ArrayBaseType = initCommandArray.ArrayBaseType;
        }

        public List<string> ArrayValue { get; set; }

        public string ArrayBaseType { get; }
    }
}
