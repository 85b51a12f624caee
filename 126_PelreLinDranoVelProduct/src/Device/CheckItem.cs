/*
 * Holds one check entry: a type, an optional message and a completion flag that callers set; the
 * constructor fills only the type and message.
 */
namespace PelreLin.DranoVel.Product.Device
{
    public class CheckItem : ICheckItem
    {
        public string Message { get; set; }

        public CheckItemType CheckItemType { get; set; }

        public bool IsFinishedExecution { get; set; }

        public CheckItem(CheckItemType checkItemType = CheckItemType.None, string msg = null)
        {
            CheckItemType = checkItemType;
            Message = msg;
        }
    }
}
