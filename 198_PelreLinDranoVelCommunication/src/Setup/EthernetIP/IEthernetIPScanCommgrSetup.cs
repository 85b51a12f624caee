namespace PelreLin.DranoVel.Communication.Setup.EthernetIP
{
    using System;
    using PelreLin.DranoVel.Communication.Application;
    using PelreLin.DranoVel.Communication.Commgr;

    /// <summary>
    /// The EtherNet/IP scan through the network adapter of a communication manager driver.
    /// </summary>
    public interface IEthernetIPScanCommgrSetup
    {
        ICommgrHelper CommgrHelper { get; }
        string DriverName { get; set; }
        EthernetIPScan EipScan { get; }
        event Action<IEthernetIPScanCommgrSetup, EthernetIPScan> Applied;
        void ReloadData();
        bool ValidateDriver(string driverName);
        bool Apply();
        // whether the driver was changed since the last Apply (093)
        bool HasChanged();
    }
}
