/*
 * Plain name-and-value record, with the value defaulting to "0", through which address values are
 * loaded, saved and handed to edits.
 */
using PelreLin.DranoVel.Programming.Utility.Xml;

namespace PelreLin.DranoVel.Programming.Address.Edit
{
    /// <summary>
    /// 是為了轉換EDT xml成<see cref="AddressEdit"/>用的實體，不具有Hash等頁面操作方法。
    /// </summary>
    public class AddressEditLight
    {
        public string AddressName { get; set; }
        public string ActualValue { get; set; } = "0";
    }
}
