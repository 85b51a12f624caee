using PelreLin.DranoVel.Solradex.Function.Io;
using PelreLin.DranoVel.Solradex.Function.ECam;
using PelreLin.DranoVel.Solradex.Function.Pr;

namespace PelreLin.DranoVel.Solradex.Module
{
    /// <summary>
    /// ASD驅動器模組
    /// </summary>
    public class SolradexDriver : SolradexDriverBase
    {
        /// <summary>
        /// IO Control功能
        /// </summary>
        public SolradexIoControl IoControl
        {
            // Tools are stored in driverToolList under fixed string keys. The getter returns null
            // when the key is absent and throws InvalidCastException if another tool type sits
            // under the key.
            get { return this.driverToolList.ContainsKey("DigitalIOControl") ? (SolradexIoControl)this.driverToolList["DigitalIOControl"] : null; }
            internal set { this.driverToolList["DigitalIOControl"] = value; }
        }

        /// <summary>
        /// E-CAM功能
        /// </summary>
        public SolradexECam ECam
        {
            get { return this.driverToolList.ContainsKey("E-CAM") ? (SolradexECam)this.driverToolList["E-CAM"] : null; }
            internal set { this.driverToolList["E-CAM"] = value; }
        }

        /// <summary>
        /// Pr Mode功能
        /// </summary>
        public SolradexPr PrMode
        {
            get { return this.driverToolList.ContainsKey("Pr") ? (SolradexPr)this.driverToolList["Pr"] : null; }
            internal set { this.driverToolList["Pr"] = value; }
        }

        #region 建構式
        /// <summary>
        /// 建構式
        /// </summary>
        public SolradexDriver(ISolradexResource deviceResource)
            : base(deviceResource)
        {
            // Runs after the base constructor, so the list also holds SolradexTuning and Jogger.
            // Setting a key again replaces the earlier tool.
            this.IoControl = new SolradexIoControl(deviceResource);
            this.ECam = new SolradexECam(deviceResource);
            this.PrMode = new SolradexPr(deviceResource);
        }
        #endregion
    }
}
