using System.Collections.Generic;
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.Network.EtherCAT.InitCommand
{
    public class InitCommandEnum : InitCommand
    {
        #region constructor

        public InitCommandEnum(uint index, uint subIndex, string dataType, string defaultValue, ModifySymbol symbol, uint? dependingSlot, List<(string, string)> enumList) : base(index, subIndex, dataType, defaultValue, symbol, dependingSlot)
        {
            EnumList = enumList;
        }

        public InitCommandEnum(InitCommandEnum initCommandEnum) : base(initCommandEnum)
        {
            // The copy shares the same list instance as the source, so editing one command's
            // entries changes the other's.
            EnumList = initCommandEnum.EnumList;
        }

        #endregion

        #region public property
        public List<(string, string)> EnumList { get; set; }
        #endregion

        /// <summary>
        /// Returns the label whose key equals Value, first match winning; an unmatched value yields
        /// an empty string.
        /// </summary>
        public override string GetDisplayValue()
        {
            foreach (var item in EnumList)
            {
                if (item.Item1.ToString() == this.Value)
                    return item.Item2;
            }

            return string.Empty;
        }
    }
}
