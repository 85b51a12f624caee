/*
 * Declares the abstract contract a device upgrader implements: image loading, upgrade and
 * verification, FPGA and ERTEC200P programming, and progress text published through
 * property-change notification; DfuException carries upgrade failure messages.
 */
namespace Obledex.Solradex.Dfu
{
    using Obledex.Solradex;
    using Obledex.Data;
    using System;

    public abstract class DfuModel : NotifyPropertyChangedModel, IDfu
    {
        public abstract DfuComm Comm { get; }
        public abstract string ProgressItemName { get; set; }
        public abstract int ProgressValue { get; set; }
        public abstract string DetailText { get; set; }
        public abstract string OpenFileFilter { get; }
        /// <summary>
        /// Returns a value computed from the loaded image; UpgraderBandingMachine folds an MD5 of
        /// the decrypted XML into it.
        /// </summary>
        public abstract uint LoadImgFile(string filePath);
        public abstract void StartUpgrade(object o = null);
        public abstract bool StartVerify();
        public abstract bool IsImgModelMatch(string model);
        public abstract string Name { get; }
        public abstract int DriveDSPType { get; set; }
        public abstract void ProgramFpga(uint stampAddr);
        public abstract void ProgramERTEC200P();
        public abstract ushort ChkFPGAType();
    }

    public class DfuException : Exception
    {
        public DfuException(string message) : base(message) { }
    }
}
