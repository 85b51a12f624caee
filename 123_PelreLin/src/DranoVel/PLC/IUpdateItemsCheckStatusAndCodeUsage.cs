namespace PelreLin.DranoVel.PLC
{
    /// <summary>
    /// A device that refreshes the check status and the code usage of its download items.
    /// </summary>
    public interface IUpdateItemsCheckStatusAndCodeUsage
    {
        void UpdateItemsCheckStatusAndCodeUsage(bool isInitDownload = false);
    }
}
