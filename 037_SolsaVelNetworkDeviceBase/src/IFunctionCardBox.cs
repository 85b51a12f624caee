using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using System.Collections.Generic;
using System.Drawing;

namespace SolsaVel.Network.DeviceBase
{
    /// <summary>
    /// Slots, box type and image of one function card box.
    /// </summary>
    public interface IFunctionCardBox
    {
        IEnumerable<FunctionCardSlot> FunctionCardSlotList { get; }

        FunctionCardBoxType Type { get; }
        /// <summary>
        /// Raised when a slot in this box changes.
        /// </summary>
        MyEventHandler<SlotChangedEventArgs> SlotChangedNotify { get; }

        /// <summary>Gets the image.</summary>
        /// <value>The image.</value>
        Bitmap Image { get; }

        /// <summary>Gets the as ffTp 01.</summary>
        /// <value>The as ffTp 01.</value>
        AsFFTP01 AsFFTP01 { get; }

        /// <summary>Gets the function card port identifier.</summary>
        /// <param name="functionCardBoxSlot">The function card box slot.</param>
        /// <returns>The function card port identifier.</returns>
        int? GetFunctionCardPortId(FunctionCardBoxSlot functionCardBoxSlot);

        /// <summary>Gets the function card no.</summary>
        /// <param name="functionCardBoxSlot">The function card box slot.</param>
        /// <returns>The function card no.</returns>
        ushort? GetFunctionCardNo(FunctionCardBoxSlot functionCardBoxSlot);
    }
}
