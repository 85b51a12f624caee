/*
 * Defines the firmware-update contract: load an image file, run an upgrade or a verify, and report
 * progress through settable properties.
 */
namespace Obledex.Solradex.Dfu
{
    public enum DfuConnectorType {
        Comport,
        UsbBulk
    }

    public interface IDfu {
        int ProgressValue { get; set; }
        string ProgressItemName { get; set; }
        DfuComm Comm { get; }

        uint LoadImgFile(string filePath);
        void StartUpgrade(object o = null);
        bool StartVerify();
    }
}
