/*
 * Holds the PLC and language settings the scope runs with, filled by TakeHostData from a host
 * reply. Assigning PlcMachineID also derives PlcMachineSeries through a switch, so the series
 * means something only after an ID has gone through that property. ScopeAppLang is recomputed from
 * IspLanguage on every read. DeviceTable hands out the one list this object owns, so callers fill
 * and read it in place.
 */
using System;
using System.Collections.Generic;

namespace OscilloscopeBase.Model.DataClass
{
    public class ConfigFromISP
    {
        #region field
        /// <summary>
        /// Set directly rather than through the setter, so plcMachineSeries keeps its own
        /// NotDefined default until PlcMachineID is first assigned.
        /// </summary>
        private PLC_MACHINE_ID plcMachineID = PLC_MACHINE_ID.NotDefined;
        
        /// <summary>
        /// Written only by the PlcMachineID setter, since PlcMachineSeries has no setter of its
        /// own.
        /// </summary>
        private PLC_MACHINE_SERIES plcMachineSeries = PLC_MACHINE_SERIES.NotDefined ;

        /// <summary>
        /// Holds the last culture worked out by ScopeAppLang; the en-US default is what a read
        /// returns while IspLanguage is still null.
        /// </summary>
        private string scopeAppLang = "en-US";

        /// <summary>
        /// Created once and never reassigned, so every read of DeviceTable returns the same
        /// instance.
        /// </summary>
        private List<DeviceTableData> table = new List<DeviceTableData>();
        #endregion

        public string DriverName { get; set; }

        public string DriverID { get; set; }

        public string PLC_IP { get; set; }

        /// <summary>
        /// Three-letter language code that ScopeAppLang maps to a culture name.
        /// </summary>
        public string IspLanguage { get; set; }
        
        public PLC_MACHINE_ID PlcMachineID
        {
            get
            {
                return plcMachineID;
            }

            set
            {
                plcMachineID = value;

                #region PLC_MACHINE_SERIES
                // Puts each listed model, together with its simulator entry, into one series. An
                // ID that no case matches, NotDefined among them, leaves plcMachineSeries at what
                // it held before, so moving from a known model to an unlisted one keeps the old
                // series.
                switch (plcMachineID)
                {
                    #region ES3Series

                    //ES3Series
                    case PLC_MACHINE_ID.DVP_SX3:
                    case PLC_MACHINE_ID.DVP_SV3:
                    case PLC_MACHINE_ID.DVP_EX3:
                    case PLC_MACHINE_ID.DVP_ES3:
                    case PLC_MACHINE_ID.ES3_Simulator:
                        plcMachineSeries = PLC_MACHINE_SERIES.ES3Series;
                        break;
                	#endregion
                    #region AS300Series

                    //AS300Series
                    case PLC_MACHINE_ID.AS332P:
                    case PLC_MACHINE_ID.AS332T:
                    case PLC_MACHINE_ID.AS324MT:
                    case PLC_MACHINE_ID.AS320P:
                    case PLC_MACHINE_ID.AS320T:
                    case PLC_MACHINE_ID.AS300N:
                    case PLC_MACHINE_ID.CDA_J:
                    case PLC_MACHINE_ID.AS300_Simulator:
                        plcMachineSeries = PLC_MACHINE_SERIES.AS300Series;
                        break;
                    #endregion
                    #region AS200Series

                    //AS200Series
                    case PLC_MACHINE_ID.AS228P:
                    case PLC_MACHINE_ID.AS228T:
                    case PLC_MACHINE_ID.AS228R:
                    case PLC_MACHINE_ID.AS218TX:
                    case PLC_MACHINE_ID.AS218PX:
                    case PLC_MACHINE_ID.AS218RX:
                    case PLC_MACHINE_ID.AS218RX_Z:
                    case PLC_MACHINE_ID.AS200_Simulator:
                        plcMachineSeries = PLC_MACHINE_SERIES.AS200Series;
                        break;
                    #endregion
                    #region AS100Series

                    //AS100Series
                    case PLC_MACHINE_ID.AS132T:
                    case PLC_MACHINE_ID.AS132P:
                    case PLC_MACHINE_ID.AS132R:
                    case PLC_MACHINE_ID.AS148T:
                    case PLC_MACHINE_ID.AS148P:
                    case PLC_MACHINE_ID.AS148R:
                    case PLC_MACHINE_ID.AS164T:
                    case PLC_MACHINE_ID.AS164P:
                    case PLC_MACHINE_ID.AS164R:
                    case PLC_MACHINE_ID.AS128TX:
                    case PLC_MACHINE_ID.AS128PX:
                    case PLC_MACHINE_ID.AS128RX:
                    case PLC_MACHINE_ID.AS100_Simulator:
                        plcMachineSeries = PLC_MACHINE_SERIES.AS100Series;
                        break;
                    #endregion

                    #region ASMotionSeries

                    //AS Motion
                    case PLC_MACHINE_ID.AS508E_A:
                    case PLC_MACHINE_ID.AS508E_B:
                        plcMachineSeries = PLC_MACHINE_SERIES.ASMotionSeries;
                        break;
                    #endregion

                    #region AHMotionSeries

                    //AH Motion
                    case PLC_MACHINE_ID.AH10EMC:
                    case PLC_MACHINE_ID.AH08EMC:
                    case PLC_MACHINE_ID.AH20EMC:
                    case PLC_MACHINE_ID.AH10EMC_Simulator:
                        plcMachineSeries = PLC_MACHINE_SERIES.AHMotionSeries;
                        break;
                    #endregion

                    #region AH5X1Series

                    //AH5X1 CPU
                    case PLC_MACHINE_ID.AHCPU501_RS2:
                    case PLC_MACHINE_ID.AHCPU511_RS2:

                    case PLC_MACHINE_ID.AHCPU501_EN:
                    case PLC_MACHINE_ID.AHCPU511_EN:
                    case PLC_MACHINE_ID.AHCPU521_EN:
                    case PLC_MACHINE_ID.AHCPU531_EN:
                    case PLC_MACHINE_ID.AHCPU560_EN2:

                    case PLC_MACHINE_ID.AHCPU521_RS2:
                    case PLC_MACHINE_ID.AHCPU531_RS2:
                    case PLC_MACHINE_ID.AH5X1_Simulator:
                        plcMachineSeries = PLC_MACHINE_SERIES.AH5X1Series;
                        break;
                    #endregion
                }
                #endregion
            }
        }

        /// <summary>
        /// Returns the series derived in the PlcMachineID setter; for example, after PlcMachineID =
        /// DVP_SV3 it returns ES3Series.
        /// </summary>
        public PLC_MACHINE_SERIES PlcMachineSeries
        {
            get
            {
                return plcMachineSeries;
            }
        }

        public string ScopeAppLang
        {
            get 
            {
                // With IspLanguage null the stored value comes back unchanged, so the last mapped
                // culture, or en-US if nothing was mapped yet, persists.
                if (IspLanguage != null)
                {
                    // Codes compare ignoring case, so "cht" and "CHT" both give zh-TW; any code
                    // not listed falls back to en-US.
                    if (IspLanguage.Equals("CHT", StringComparison.OrdinalIgnoreCase))
                        scopeAppLang = "zh-TW";
                    else if (IspLanguage.Equals("CHS", StringComparison.OrdinalIgnoreCase))
                        scopeAppLang = "zh-CN";
                    else if (IspLanguage.Equals("ENG", StringComparison.OrdinalIgnoreCase))
                        scopeAppLang = "en-US";
                    else if (IspLanguage.Equals("POL", StringComparison.OrdinalIgnoreCase))
                        scopeAppLang = "pl-PL";
                    else if (IspLanguage.Equals("SPN", StringComparison.OrdinalIgnoreCase))
                        scopeAppLang = "es-ES";
                    else
                        scopeAppLang = "en-US";
                }

                return scopeAppLang;
            }
        }

        /// <summary>
        /// Has no setter, so callers add and remove rows on the returned list itself.
        /// </summary>
        public List<DeviceTableData> DeviceTable
        {
            get
            {
                return table;
            }
        }

        /// <summary>
        /// The host's settings, asked over its named pipe, replace those read from the project's
        /// files; a reply that lacks any of them changes nothing.
        /// </summary>
        public void TakeHostData(ScopeIPC.ScopeIPCRespData hostData)
        {
            // Returning here keeps every current value, the language and machine ID included.
            if (!hostData.HasResp_ISPSoftData)
                return;
            DriverName = hostData.PLC_DriverName;
            DriverID = hostData.PLC_DriverID;
            PLC_IP = hostData.PLC_IP;
            IspLanguage = hostData.ISPSoft_Language;
            // The machine ID arrives as hex text, so "1A" becomes 26 before the cast to the enum.
            // Assigning through the property also updates the series. Text that isn't hex or
            // exceeds FFFF throws here, after the four strings above have already been replaced.
            PlcMachineID = (PLC_MACHINE_ID)Convert.ToUInt16(hostData.PLC_MachineID, 16);
        }
    }
}
