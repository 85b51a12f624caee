using SolsaVel.Define.Enum;

namespace SolsaVel.Network.DeviceBase
{
    /// <summary>
    /// Which function card box a card needs, and the one card a dedicated box holds.
    /// </summary>
    public static class FunctionCardMap
    {
        /// <summary>
        /// A card with a box of its own gets that box; every other card fits the two-card box.
        /// </summary>
        public static FunctionCardBoxType GetBoxFitsSlot(FunctionCardSlotType slotType)
        {
            switch (slotType)
            {
                case FunctionCardSlotType.AS_FEN02:
                    return FunctionCardBoxType.FEN02CardBox;
                case FunctionCardSlotType.AS_FPFN02:
                    return FunctionCardBoxType.FPFN02CardBox;
                default:
                    return FunctionCardBoxType.TwoCardBox;
            }
        }

        /// <summary>
        /// The card a dedicated box holds; None for a box that takes any card.
        /// </summary>
        public static FunctionCardSlotType GetDedicatedSlotByBox(FunctionCardBoxType boxType)
        {
            switch (boxType)
            {
                case FunctionCardBoxType.FEN02CardBox:
                case FunctionCardBoxType.AsFEN02:
                    return FunctionCardSlotType.AS_FEN02;
                case FunctionCardBoxType.FPFN02CardBox:
                case FunctionCardBoxType.AsFPFN02:
                    return FunctionCardSlotType.AS_FPFN02;
                default:
                    return FunctionCardSlotType.None;
            }
        }

        /// <summary>
        /// A card with a box of its own fills both slots of that box (a two-slot card).
        /// </summary>
        public static bool IsTwoSlotFunctionCard(FunctionCardSlotType slotType)
        {
            return GetBoxFitsSlot(slotType) != FunctionCardBoxType.TwoCardBox;
        }

        /// <summary>
        /// The same by the card's name as the product list shows it (for example "AS-FEN02").
        /// </summary>
        public static bool IsTwoSlotFunctionCard(string deviceName)
        {
            return System.Enum.TryParse((deviceName ?? string.Empty).Replace('-', '_'), out FunctionCardSlotType slotType)
                && IsTwoSlotFunctionCard(slotType);
        }

        /// <summary>
        /// The box a card needs, by the card's name as the product list shows it; None for another name.
        /// </summary>
        public static FunctionCardBoxType GetBoxTypeFromDeviceName(string deviceName)
        {
            return System.Enum.TryParse((deviceName ?? string.Empty).Replace('-', '_'), out FunctionCardSlotType slotType)
                ? GetBoxFitsSlot(slotType) : FunctionCardBoxType.None;
        }

        /// <summary>
        /// A box dedicated to one card holds a two-slot card.
        /// </summary>
        public static bool IsTwoSlotFunctionCard(FunctionCardBoxType boxType)
        {
            return GetDedicatedSlotByBox(boxType) != FunctionCardSlotType.None;
        }
    }
}
