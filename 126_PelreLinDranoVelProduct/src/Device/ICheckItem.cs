/*
 * Item from IDevice.GetCheckItemsBeforeClose: message text, its CheckItemType, and whether it has
 * run.
 */
namespace PelreLin.DranoVel.Product.Device
{
    public interface ICheckItem
    {
        string Message { get; }
        CheckItemType CheckItemType { get; }
        bool IsFinishedExecution { get; }
    }
}
