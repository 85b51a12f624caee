/*
 * Describes one register block by its start address and data length.
 */
namespace PelreLin.DranoVel.LCWizard.Interface
{
    /// <summary>
    /// CR位址和資料長度
    /// </summary>
    public interface ICRInfo
    {
        int StartAddress { get; }
        int DataLength { get; }
    }
}
