namespace PelreLin.DIAStudio.Programming.UI.Utility.Device
{
    /// <summary>
    /// 各機種共通設定
    /// </summary>
    public class DeviceOption
    {
        /// <summary>
        /// The numbers are implicit except for 5 through 9, so E_AS is 0, EXTERNAL is 10 and
        /// MOTION_CONTROLLER is 23. E_UNKNOW (4) and UNKNOWN (21) are distinct values.
        /// </summary>
        public enum E_FW_PLATFORM
        {
            E_AS,
            E_VFD,
            E_CORNER,
            E_DVP,
            E_UNKNOW,
            // Platforms the variable table tests for (alias rules on EIP sheets); GetFwPlatform
            // returns neither yet.
            CODESYS = 5,
            TestFW = 6,
            // Platforms the text editor tests for (referenced-FB import on paste, read-only library
            // FBs); GetFwPlatform returns neither yet.
            App43 = 7,
            POWER = 8,
            COMPACT = 9,
            EXTERNAL,
            FW2,
            FWNONE,
            FWPLATFORMC,
            FWPLAT_705,
            MBD,
            MC_TB,
            MHDD,
            MTPP,
            Runtime,
            STANDARD,
            UNKNOWN,
            // The PLC platform the new-POU dialog sorts tasks for; GetFwPlatform returns it not yet.
            isPLC,
            // the motion controller platform the PLC task manager sorts tasks for (123)
            MOTION_CONTROLLER
        }

        /// <summary>
        /// 產品型號
        /// </summary>
        internal enum ProductSeries
        {
            /// <summary>
            /// GetMachineTypeIndex and GetProductSuffix compare these member names as strings, so
            /// renaming a member changes which inputs match.
            /// </summary>
            AS100,
            AS200,
            AS300,
            AS,
            DVP,
            SOLRADEX_A2,
            SOLRADEX_A3,
            SOLRADEX_B2,
            SOLRADEX_B3,
            SOLRADEX_QUAMEVIK,
            C2000Family,
            M300Family,
            VFD_EFamily,
            VFD_ELFamily,
            V3000Family,
            Industry_specific,
            MCS_QUAMEVIK,
            MCS_MK,
            DTA,
            DTB,
            DTC,
            DTE,
            DT3,
            DTK,
            DTM,
            Unknown
        };

        /// <summary>
        /// Values overlap across the numbering families: PLC_ES, ODM_ELCB_PB and PLC67_EH are all
        /// 4. GetMachineType uses the members only as int case labels, so an incoming code matches
        /// by number whatever family it came from.
        /// </summary>
        private enum MachineType
        {
            /// <summary>
            /// PLC_ES is 4. Value 5 has no name here and is matched in GetMachineType as PLC_ES +
            /// 1.
            /// </summary>
            PLC_EX = 3,
            PLC_ES = PLC_EX + 1,

            /// <summary>
            /// The members after PLC_SS count up from 6 (ESEC 7, ES2 8, up to EH3L 27). PLC_ES2_E
            /// then jumps to 29.
            /// </summary>
            PLC_SS = 6,
            PLC_ESEC,
            PLC_ES2,
            PLC_EX2,
            PLC_EP,
            PLC_EPPLUS,
            PLC_SA,
            PLC_SAPLUS,
            PLC_SX,
            PLC_SS2,
            PLC_SX2,
            PLC_SA2,
            PLC_MC,
            PLC_SE,
            PLC_EH,
            PLC_EH2,
            PLC_SC,
            PLC_SV,
            PLC_EH2L,
            PLC_EH3,
            PLC_SV2,
            PLC_EH3L,
            PLC_ES2_E = 29,


            /// <summary>
            /// The drive codes run from 30 to 35 in declaration order (E, C2000, C200, CP2000,
            /// MS300, MH300).
            /// </summary>
            PLC_VFD_E = 30,
            PLC_VFD_C2000,
            PLC_VFD_C200,
            PLC_VFD_CP2000,
            PLC_VFD_MS300,
            PLC_VFD_MH300,
            /// <summary>
            /// Decimal 103, whereas PLC67_TP04P further down is hex 0x103 (259).
            /// </summary>
            PLC_TP04P = 103,
            PLC_TP70P,
            PLC_TP70P_RM,

            SOLSAVEL = 0x0001,
            DELTA_VFD = 0x0002,
            #region AH
            /// <summary>
            /// 0x03E8 is 1000, so this block runs from 1000 to PLC_AH5X1END at 1017.
            /// </summary>
            PLC_AH500 = 0x03E8,
            PLC_AH500H,
            PLC_AH500R,
            PLC_AH500N,
            PLC_AH510R,
            PLC_AH510N,
            PLC_AH520R,
            PLC_AH520N,
            PLC_AH501RS2,
            PLC_AH511R,
            PLC_AH501EN,
            PLC_AH511E,
            PLC_AH521E,
            PLC_AH531E,
            PLC_AH561E2,
            PLC_AH521RS2,
            PLC_AH531RS2,
            PLC_AH5X1END,
            #endregion

            #region AS3
            /// <summary>
            /// 0x0BB8 is 3000. The AS300 models take 3000 to 3005 and PLC_AS300_END is 3006; the
            /// AS200 block restarts at 0x0BC2 (3010).
            /// </summary>
            PLC_AS332T = 0x0BB8,
            PLC_AS332P,
            PLC_AS324MT,
            PLC_AS320T,
            PLC_AS320P,
            PLC_AS300N,
            PLC_AS300_END,
            PLC_AS228T = 0x0BC2,
            PLC_AS228P,
            PLC_AS228R,
            PLC_AS218TX,
            PLC_AS218PX,
            PLC_AS218RX,
            PLC_AS200_END,

            /// <summary>
            /// 0x0BCC is 3020. GetMachineType has no case for any code in this block, so these
            /// codes return -1.
            /// </summary>
            PLC_AS132T = 0x0BCC,
            PLC_AS132P,
            PLC_AS132R,
            PLC_AS148T,
            PLC_AS148P,
            PLC_AS148R,
            PLC_AS164T,
            PLC_AS164P,
            PLC_AS164R,
            PLC_AS128TX,
            PLC_AS128PX,
            PLC_AS128RX,
            PLC_AS100_END,

            PLC_AS508E_A = 0x0C1C,
            PLC_AS508E_B,
            PLC_ASMC_END,

            PLC_AS524C_A = 0x0C26,
            PLC_AS524C_B,
            PLC_AS532EST,
            PLC_AS564EST,
            #endregion

            #region AH
            PLC_AH10EMC = 0x0DAC,
            PLC_AH08EMC,
            PLC_AH20EMC,
            #endregion

            #region DVPMC
            /// <summary>
            /// 0x0E74 is 3700, so the six MC models take 3700 to 3705.
            /// </summary>
            PLC_15MC = 0x0E74,
            PLC_50MC,
            PLC_15MC_06,
            PLC_50MC_06,
            PLC_50MC_04S,
            PLC_50MC_16S,
            /// <summary>
            /// PLC_DVPMCEND (0x0E7A) is one past the last MC model.
            /// </summary>
            PLC_DVPMCEND = 0x0E7A,
            #region DVP-ES3
            PLC_ES3 = 0x0ED8,
            #endregion
            #endregion


            /// <summary>
            /// 0x1F41 is 8001 and PLC_AS300_SIM is 8002. GetMachineType has no case for either.
            /// </summary>
            PLC_AH5x1_SIM = 0x1F41,
            PLC_AS300_SIM,

            /// <summary>
            /// These re-use low numbers already held by PLC_ members, e.g. ODM_ELC_PB and PLC_SS
            /// are both 6.
            /// </summary>
            ODM_ELCB_PB = 4,
            ODM_ELC_PB = 6,

            ODM_ELCM_PH = 8,
            ODM_ELCM_PA,
            ODM_ELC_PC = 12,
            ODM_ELC_PA = 14,
            ODM_ELC2_PB,
            ODM_ELC2_PA,
            ODM_ELC2_PH,
            ODM_ELC_PH = 22,
            ODM_ELC_PV,

            PLC67_ES = 0x00,
            PLC67_EX = 0x01,
            PLC67_SS = 0x02,
            PLC67_EC = 0x03,
            PLC67_EH = 0x04,
            PLC67_EP = 0x05,
            PLC67_SA = 0x06,
            PLC67_SC = 0x07,
            PLC67_SX = 0x08,
            PLC67_SV = 0x09,
            PLC67_EH2L = 0x0A,
            PLC67_EH2 = 0x0B,
            PLC67_ES2 = 0x0C,
            PLC67_EX2 = 0x0D,
            PLC67_SS2 = 0x0E,
            PLC67_SX2 = 0x0F,
            PLC67_SV2 = 0x10,
            PLC67_EH3L = 0x11,
            PLC67_EH3 = 0x12,
            PLC67_SA2 = 0x13,
            PLC67_MC = 0x14,
            PLC67_SE = 0x15,
            PLC67_ES2_E = 0x17,
            PLC67_TP04P = 0x103,
            PLC67_TP70P,
            PLC67_TP70P_RM,
            PLC67_SIM = 0x50,
            PLC67_SIM_EH3 = 0x51,
            PLC67_SIM_ES2,
            PLC67_SIM_SE,
            PLC67_SIM_SS2,
            /// <summary>
            /// VFD67_E shares 0x07 with PLC67_SC and PLC_ESEC; the following VFD67 values collide
            /// with PLC67_SX and onward.
            /// </summary>
            VFD67_E = 0x07,
            VFD67_C2000 = 0x08,
            VFD67_C200,
            VFD67_CP2000,
            VFD67_MS300,
            VFD67_MH300,
            ELC_PB = 0x8000,
            ELC_PC,
            ELC_PA,
            ELC_PH,
            ELC_SV,
            ELCB_PB,

            ELC2_PB = 0x8010,
            ELC2_PH,
            ELC2_PA,
            ELC2_PE,
            ELCM_PH = 0x8015,
            ELCM_PA,
            ELCM_SIM = 0x8050,


            CPLC67_ES2 = 0xA001,
            CPLC67_SE,
            CPLC67_SA2,
            CPLC67_EH3,
            CPLC67_EH3L,
            CPLC67_TP04P = 0xA101,
        }
        /// <summary>
        /// Order matters: the Corner test runs first so that VH3000, which IsVfdDevice would
        /// otherwise reject only inside "V3000 Family", and MCS-QUAMEVIK never reach the VFD or DVP
        /// checks. Anything unrecognised, including null or empty strings, ends up as E_AS.
        /// </summary>
        public static E_FW_PLATFORM GetFwPlatform(string productType, string productSeries)
        {
            // Exact, case-sensitive comparisons: VH3000 qualifies whatever its series, and
            // MCS-QUAMEVIK qualifies whatever its type.
            if(productType == "VH3000" || productSeries == "MCS-QUAMEVIK")
            {
                return E_FW_PLATFORM.E_CORNER;
            }
            else if (IsVfdDevice(productType, productSeries))
            {
                return E_FW_PLATFORM.E_VFD;
            }
            else if (IsDvpDevice(productType, productSeries))
            {
                return E_FW_PLATFORM.E_DVP;
            }
            else
            {
                return E_FW_PLATFORM.E_AS;
            }
        }

        /// <summary>
        /// Decides by the series string alone except for "V3000 Family", where the type also
        /// counts. Matching is exact and case-sensitive, and a null series falls to default.
        /// Example: ("VH3000", "V3000 Family") gives false, while ("X", "V3000 Family") gives true.
        /// </summary>
        public static bool IsVfdDevice(string productType, string productSeries)
        {
            bool bIs = false;

            switch (productSeries)
            {
                case "VFD":
                case "C2000 Family":
                case "Industry-specific":
                case "M300 Family":
                case "VFD-EL Family":
                    bIs = true;
                    break;
                case "V3000 Family":
                    bIs = productType != "VH3000";
                    break;
                default:
                    break;
            }

            return bIs;
        }

        public static bool IsDvpDevice(string productType, string productSeries)
        {
            bool bIs = false;

            // The type is ignored; only the exact series "DVP" counts.
            if (productSeries == "DVP")
            {
                bIs = true;
            }

            return bIs;
        }

        /// <summary>
        /// 是否為DVP ES3 系列
        /// </summary>
        /// <param name="productType"></param>
        /// <returns></returns>
        public static bool IsDvpEs3Series(string productType)
        {
            // Exact, case-sensitive match against five type names, including the "(TEC)" variant
            // of DVP-ES3. Null or any other spelling gives false.
            return productType == "DVP-ES3" || productType == "DVP-ES3(TEC)" || productType == "DVP-EX3" || productType == "DVP-SV3" || productType == "DVP-SX3";
        }

        public static bool IsDvpEs3Series(string productType, string productSeries)
        {
            // Both must hold. Example: ("DVP-SX3", "DVP") gives true, but ("DVP-SX3", "AS") gives
            // false because the series check fails.
            return IsDvpDevice(productType, productSeries) && IsDvpEs3Series(productType);
        }

        public static bool IsForceOnOffWordDotBit(string productType, string productSeries)
        {
            // Only the VFD platform gives false. Corner, DVP and AS devices, including
            // unrecognised inputs that GetFwPlatform sends to E_AS, all get true.
            if (E_FW_PLATFORM.E_VFD == DeviceOption.GetFwPlatform(productType, productSeries))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 某些裝置DISP 顯示模式使用OCT
        /// </summary>
        /// <returns></returns>
        public static bool IsDeviceDisplayOct(string productType, string productSeries)
        {
            // Octal display therefore applies only when the series is "DVP" and the type is one of
            // the five ES3-family names.
            return IsDvpEs3Series(productType, productSeries);
        }

        /// <summary>
        /// 確認當前的Lib是否可以使用於該產品型號
        /// </summary>
        /// <param name="productType"></param>
        /// <param name="productSeries"></param>
        /// <param name="libSeriesName"></param>
        /// <returns></returns>
        public static bool libraryCompatiableCheck(string productType, string productSeries, string libSeriesName)
        {
            //VFD系列設定指令時，由於系列名稱為*VFD*，則指令目錄不為DVP或空。
            //ex.
            //VFD-VJ 需顯示所有VFD系列指令
            if (DeviceOption.GetFwPlatform(productType, productSeries) == DeviceOption.E_FW_PLATFORM.E_VFD &&
            libSeriesName == "VFD") //VFD_Lib需掛在VFD-VJ
                return true;
            //AS300與一起系列下的目錄位置
            else if (DeviceOption.GetFwPlatform(productType, productSeries) == DeviceOption.E_FW_PLATFORM.E_AS &&
                DeviceOption.GetFwPlatform("", libSeriesName) == DeviceOption.E_FW_PLATFORM.E_AS)
                return true;

            //Corner與VH3000系列下的目錄位置
            else if (DeviceOption.GetFwPlatform(productType, productSeries) == DeviceOption.E_FW_PLATFORM.E_CORNER &&
                DeviceOption.GetFwPlatform("", libSeriesName) == DeviceOption.E_FW_PLATFORM.E_CORNER)
                return true;

            else if (DeviceOption.GetFwPlatform(productType, productSeries) == DeviceOption.E_FW_PLATFORM.E_DVP &&
                DeviceOption.GetFwPlatform("", libSeriesName) == DeviceOption.E_FW_PLATFORM.E_DVP)
                return true;
            else
                return false;
        }

        public static bool IsSupportNameSpace(string ProductType, string ProductSeries)
        {
            // Namespace support is limited to the Corner platform, i.e. type VH3000 or series
            // MCS-QUAMEVIK.
            if (DeviceOption.GetFwPlatform(ProductType, ProductSeries) == DeviceOption.E_FW_PLATFORM.E_CORNER)
                return true;

            return false;
        }

        public static bool IsInstructionWizardContainLibNode(string ProductType, string ProductSeries)
        {
            // As with namespaces, only Corner devices get library nodes in the instruction wizard.
            if(GetFwPlatform(ProductType, ProductSeries) == E_FW_PLATFORM.E_CORNER)
            {
                return true;
            }

            return false;
        }

        public static bool IsSupportFunction(string ProductType, string ProductSeries)
        {
            // Only the Corner platform reports function support; VFD, DVP and AS devices get
            // false.
            if (DeviceOption.GetFwPlatform(ProductType, ProductSeries) == DeviceOption.E_FW_PLATFORM.E_CORNER)
                return true;

            return false;
        }
        /// <summary>
        /// Both arguments are ignored, so even null inputs give true.
        /// </summary>
        public static bool IsSupportDUT(string ProductType, string ProductSeries)
        {
            //所有面平臺都支援
            return true;
        }

        public static bool IsSupportOOP(string ProductType, string ProductSeries)
        {
            // Object-oriented features follow the same Corner-only rule as namespaces and
            // functions.
            if (DeviceOption.GetFwPlatform(ProductType, ProductSeries) == DeviceOption.E_FW_PLATFORM.E_CORNER)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each member except None and All is a single bit, so values can be combined with | and
        /// tested with HasFlag. All (7) equals MonitorTable | DataTracer | DataLogger.
        /// </summary>
        [System.Flags]
        public enum QuickWatchSupportType
        {
            None = 0,
            MonitorTable = 1,
            DataTracer = 2,
            DataLogger = 4,
            All = 7
        }

        /// <summary>
        /// 快速監控在各平臺支援的功能不同
        /// </summary>
        /// <param name="ProductType"></param>
        /// <param name="ProductSeries"></param>
        /// <returns></returns>
        public static QuickWatchSupportType GetQuickWatchSupportType(string ProductType, string ProductSeries)
        {
            // The device is classified once, and the platform is then mapped to a feature set.
            var platform = GetFwPlatform(ProductType, ProductSeries);

            if(platform == E_FW_PLATFORM.E_AS || platform == E_FW_PLATFORM.E_DVP)
            {
                // AS and DVP devices get monitor table, data tracer and data logger.
                return QuickWatchSupportType.All;
            }

            if(platform == E_FW_PLATFORM.E_CORNER || platform == E_FW_PLATFORM.E_VFD)
            {
                // Corner and VFD devices get the monitor table only, without tracer or logger.
                return QuickWatchSupportType.MonitorTable;
            }

            // Returned for any platform value other than the four tested above.
            return QuickWatchSupportType.None;
        }

        /// <summary>
        /// Turns enum-style names into hyphenated ones, e.g. "VFD_EFamily" becomes "VFD-EFamily".
        /// It is called only with ProductSeries names, which are never null.
        /// </summary>
        private static string convertOperator(string ProductSeries)
        {
            string retSeries;

            retSeries = ProductSeries.Replace('_', '-');

            return retSeries;
        }

        /// <summary>
        /// Matches MachineName exactly against ProductSeries member names. Branches that also call
        /// convertOperator accept the hyphen spelling too. The numbers are the same group codes
        /// GetMachineType returns for matching models, e.g. "AS200" gives 600, the code for AS228T.
        /// A null or unmatched name returns -1, because string.Equals with null is false.
        /// </summary>
        public static int GetMachineTypeIndex(string MachineName)
        {
            int index = -1;

            //AS200
            if (ProductSeries.AS200.ToString().Equals(MachineName))
            {
                // 600 is the code GetMachineType gives for the AS228x/AS218x models.
                index = 600;
            }
            else if (ProductSeries.AS300.ToString().Equals(MachineName))
            {
                // 300 matches the code GetMachineType gives for AS332T through AS300N.
                index = 300;
            }
            else if (ProductSeries.AS100.ToString().Equals(MachineName))
            {
                // AS100 shares 300 with AS300 here, although GetMachineType returns -1 for every
                // AS100-range code.
                index = 300;
            }
            else if (ProductSeries.AS.ToString().Equals(MachineName))
            {
            }
            else if (ProductSeries.DVP.ToString().Equals(MachineName))
            {
                // 800 is the code GetMachineType gives for PLC_ES3.
                index = 800;
            }
            else if ((ProductSeries.SOLRADEX_A2.ToString().Equals(MachineName)) || (convertOperator(ProductSeries.SOLRADEX_A2.ToString()).Equals(MachineName)))
            {

            }
            else if ((ProductSeries.SOLRADEX_A3.ToString().Equals(MachineName)) || (convertOperator(ProductSeries.SOLRADEX_A3.ToString()).Equals(MachineName)))
            {

            }
            else if ((ProductSeries.SOLRADEX_B2.ToString().Equals(MachineName)) || (convertOperator(ProductSeries.SOLRADEX_B2.ToString()).Equals(MachineName)))
            {

            }
            else if ((ProductSeries.SOLRADEX_B3.ToString().Equals(MachineName)) || (convertOperator(ProductSeries.SOLRADEX_B3.ToString()).Equals(MachineName)))
            {

            }
            else if ((ProductSeries.SOLRADEX_QUAMEVIK.ToString().ToString().Equals(MachineName)) || (convertOperator(ProductSeries.SOLRADEX_QUAMEVIK.ToString()).Equals(MachineName)))
            {

            }
            else if (ProductSeries.C2000Family.ToString().Equals(MachineName))
            {
                // 6 is the code GetMachineType gives for PLC_VFD_C2000.
                index = 6;
            }
            else if (ProductSeries.M300Family.ToString().Equals(MachineName))
            {
                // 12 is the code GetMachineType gives for PLC_VFD_MS300.
                index = 12;
            }
            else if (ProductSeries.V3000Family.ToString().Equals(MachineName))
            {
                index = 6;
            }
            else if ((ProductSeries.VFD_EFamily.ToString().Equals(MachineName)) || (convertOperator(ProductSeries.VFD_EFamily.ToString()).Equals(MachineName)))
            {
                // Both "VFD_EFamily" and "VFD-EFamily" reach this branch; 3 is the code for
                // PLC_VFD_E.
                index = 3;
            }
            else if ((ProductSeries.VFD_ELFamily.ToString().Equals(MachineName)) || (convertOperator(ProductSeries.VFD_ELFamily.ToString()).Equals(MachineName)))
            {
                index = 3;
            }
            else if ((ProductSeries.Industry_specific.ToString().Equals(MachineName)) || (convertOperator(ProductSeries.Industry_specific.ToString()).Equals(MachineName)))
            {
                index = 6;
            }
            else if ((ProductSeries.MCS_QUAMEVIK.ToString().Equals(MachineName)) || (convertOperator(ProductSeries.MCS_QUAMEVIK.ToString()).Equals(MachineName)))
            {

            }
            else if ((ProductSeries.MCS_MK.ToString().Equals(MachineName)) || (convertOperator(ProductSeries.MCS_MK.ToString()).Equals(MachineName)))
            {

            }
            else if (ProductSeries.DT3.ToString().Equals(MachineName))
            {

            }
            else if (ProductSeries.DTA.ToString().Equals(MachineName))
            {

            }
            else if (ProductSeries.DTB.ToString().Equals(MachineName))
            {

            }
            else if (ProductSeries.DTC.ToString().Equals(MachineName))
            {

            }
            else if (ProductSeries.DTE.ToString().Equals(MachineName))
            {

            }
            else if (ProductSeries.DTK.ToString().Equals(MachineName))
            {

            }
            else if (ProductSeries.DTM.ToString().Equals(MachineName))
            {

            }

            return index;
        }

        /// <summary>
        /// Reduces a product type to a family prefix by its leading characters. Examples: "AS332T"
        /// gives "AS", "VP3000" gives "VFD", "DVP-ES3" gives "AS", and "DVP-SX2" gives "DVP". Any
        /// other non-empty type is returned trimmed but otherwise unchanged.
        /// </summary>
        public static string GetProductSuffix(string productType)
        {
            // A null type stays null through ?. and is returned as null. A whitespace-only type
            // becomes an empty string and is returned as is.
            string prefix = productType?.Trim();
            if (!string.IsNullOrEmpty(prefix))
            {
                // Tested first, so any type starting with "AS" collapses to "AS" before the VFD or
                // DVP prefixes are checked.
                if (prefix.StartsWith(ProductSeries.AS.ToString()))
                {
                    prefix = ProductSeries.AS.ToString();
                }
                else if (prefix.StartsWith("VFD") || prefix.StartsWith("MPD") || prefix.StartsWith("VP3000"))
                {
                    // Types starting with VFD, MPD or VP3000 all share the "VFD" prefix.
                    prefix = "VFD";
                }
                else if (prefix.StartsWith(ProductSeries.DVP.ToString()))
                {
                    // ES3-family DVP models are grouped with AS rather than DVP.
                    if (IsDvpEs3Series(productType))
                    {
                        prefix = ProductSeries.AS.ToString();
                    }
                    else
                    {
                        prefix = ProductSeries.DVP.ToString();
                    }
                }
            }
            return prefix;
        }

        public static int GetMachineType(int? iMachineName)
        {
            // Switches on the raw int, so a code from another numbering family that shares a value
            // gets the same group, e.g. PLC67_EH (4) gives 0 like PLC_ES. A null argument matches
            // no case and returns -1.
            switch (iMachineName)
            {
                case (int)MachineType.PLC_EX:
                case (int)MachineType.PLC_ES:
                // PLC_ES + 1 is 5, a code with no member name, and it joins group 0 with EX, ES,
                // SS and ESEC.
                case (int)MachineType.PLC_ES + 1:
                case (int)MachineType.PLC_SS:
                case (int)MachineType.PLC_ESEC:
                    return 0;
                case (int)MachineType.PLC_EP:
                case (int)MachineType.PLC_EPPLUS:
                case (int)MachineType.PLC_SA:
                case (int)MachineType.PLC_SAPLUS:
                case (int)MachineType.PLC_SX:
                // PLC_SC (22) is numbered among the EH codes but belongs to group 1.
                case (int)MachineType.PLC_SC:
                    return 1;
                case (int)MachineType.PLC_EH:
                case (int)MachineType.PLC_EH2:
                case (int)MachineType.PLC_SV:
                case (int)MachineType.PLC_EH2L:
                    return 2;
                case (int)MachineType.PLC_ES2:
                case (int)MachineType.PLC_EX2:
                case (int)MachineType.PLC_SX2:
                case (int)MachineType.PLC_SA2:
                case (int)MachineType.PLC_MC:
                    return 4;
                // Code 29 is the only one mapped to 14.
                case (int)MachineType.PLC_ES2_E:
                    return 14;
                case (int)MachineType.PLC_SS2:
                    return 5;
                case (int)MachineType.PLC_TP04P:
                case (int)MachineType.PLC_TP70P:
                case (int)MachineType.PLC_TP70P_RM:
                    return 11;
                case (int)MachineType.PLC_EH3:
                case (int)MachineType.PLC_SV2:
                case (int)MachineType.PLC_EH3L:
                    return 7;
                #region VFD
                // The drive results (3, 6, 8, 9, 12 and 13) are the numbers GetMachineTypeIndex
                // also returns for drive series names.
                case (int)MachineType.PLC_VFD_C200:
                    return 8;
                case (int)MachineType.PLC_VFD_MS300:
                    return 12;
                case (int)MachineType.PLC_VFD_MH300:
                    return 13;
                case (int)MachineType.PLC_VFD_CP2000:
                    return 9;
                case (int)MachineType.PLC_VFD_C2000:
                    return 6;
                case (int)MachineType.PLC_VFD_E:
                    return 3;
                #endregion
                case (int)MachineType.PLC_SE:
                    return 10;
                #region AH5X1
                // AH500 to AH520N (codes 1000 to 1007) map in pairs to 100 through 103.
                case (int)MachineType.PLC_AH500:
                case (int)MachineType.PLC_AH500H:
                    return 100;
                case (int)MachineType.PLC_AH500R:
                case (int)MachineType.PLC_AH500N:
                    return 101;
                case (int)MachineType.PLC_AH510R:
                case (int)MachineType.PLC_AH510N:
                    return 102;
                case (int)MachineType.PLC_AH520R:
                case (int)MachineType.PLC_AH520N:
                    return 103;
                // The AH5x1 models pair by number rather than enum order, e.g. AH531E (1013) and
                // AH531RS2 (1016) both give 200.
                case (int)MachineType.PLC_AH531E:
                case (int)MachineType.PLC_AH531RS2:
                    return 200;
                case (int)MachineType.PLC_AH521E:
                case (int)MachineType.PLC_AH521RS2:
                    return 203;
                case (int)MachineType.PLC_AH511E:
                case (int)MachineType.PLC_AH511R:
                    return 202;
                case (int)MachineType.PLC_AH501EN:
                case (int)MachineType.PLC_AH501RS2:
                    return 201;
                case (int)MachineType.PLC_AH561E2:
                    return 204;
                #endregion
                #region DVPMC
                // Only PLC_15MC (3700) has a case; the other MC codes, 3701 to 3705, fall to -1.
                case (int)MachineType.PLC_15MC:
                    return 500;
                #endregion
                #region AS300
                // Codes 3000 to 3005 give 300; PLC_AS300_END (3006) is not included.
                case (int)MachineType.PLC_AS332T:
                case (int)MachineType.PLC_AS332P:
                case (int)MachineType.PLC_AS324MT:
                case (int)MachineType.PLC_AS320T:
                case (int)MachineType.PLC_AS320P:
                case (int)MachineType.PLC_AS300N:
                    return 300;
                #endregion
                #region AH10EMC
                case (int)MachineType.PLC_AH08EMC:
                case (int)MachineType.PLC_AH10EMC:
                case (int)MachineType.PLC_AH20EMC:
                    return 400;
                #endregion
                #region AS200
                case (int)MachineType.PLC_AS228T:
                case (int)MachineType.PLC_AS228P:
                case (int)MachineType.PLC_AS228R:
                case (int)MachineType.PLC_AS218TX:
                case (int)MachineType.PLC_AS218PX:
                case (int)MachineType.PLC_AS218RX:
                    return 600;
                #endregion
                #region AS500
                case (int)MachineType.PLC_AS508E_A:
                case (int)MachineType.PLC_AS508E_B:
                    return 700;
                #endregion
                #region DVP-ES3
                case (int)MachineType.PLC_ES3:
                    return 800;
                #endregion
                // Also returned for AS100-range codes, simulator codes and the ELC/CPLC67 ranges.
                default:
                    return -1;
            }
        }


        /// <summary>
        /// Holds no state; since every method is static, callers do not need an instance.
        /// </summary>
        public DeviceOption()
        {
        }
    }
}
