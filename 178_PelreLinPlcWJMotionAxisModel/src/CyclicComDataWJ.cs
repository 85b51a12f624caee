/*
 * Holds one cyclic communication entry as index, subindex and byte length, the three fields Create
 * writes for each entry. GetSystemData builds entries for the built-in velocity, torque and
 * current signals.
 */
using PelreLin.Component.Motion.Axis.Model;

namespace PelreLin.Plc.WJ.Motion.Axis.Model {
    public sealed class CyclicComDataWJ {
        public ushort Index;
        public ushort Subindex;
        public ushort Length;

        public CyclicComDataWJ(ushort idx, ushort subIdx, ushort length) {
            Index = idx;
            Subindex = subIdx;
            Length = length;
        }

        /// <summary>
        /// Returns null for any type whose length is zero. Otherwise the entry uses the enum value
        /// as its index, with subindex 0.
        /// </summary>
        public static CyclicComDataWJ GetSystemData(CyclicIndexType sysIdx) {
            ushort length = GetSystemDataLength(sysIdx);
            if (length <= 0) {
                return null;
            }

            return new CyclicComDataWJ((ushort)sysIdx, 0, length);
        }

        public static ushort GetSystemDataLength(CyclicIndexType sysIdx) {
            switch (sysIdx) {
                case CyclicIndexType.Velocity:
                    return 4;
                case CyclicIndexType.Torque:
                case CyclicIndexType.Current:
                    return 2;
                default:
                    return 0;
            }
        }
    }
}
