/*
 * Holds per-product-code master settings: a whitelist station-address range, a third-party
 * station-address range, and a list of supported devices given as vendor, product code and
 * revision triples. A static constructor fills fixed product-code lists and two device lists, then
 * builds one entry per code into CANopenBuilderEcatMasterInformation. Every built entry references
 * the same device list instance. Instances are immutable after construction because every property
 * is get-only and set once in the constructor.
 */
using System.Collections.Generic;
using SolsaVel.DescriptionFile.Structure.ESI;
using SolsaVel.Common.Interface.DescriptionFile.ESI;

namespace PelreLin.DranoVel.Network.EtherCAT
{
    /// <summary>
    /// 針對需要特殊對待 Ecat Master 內的資訊進行設定(whitelist & prodCodes)
    /// 例如 CANopen Builder 系列, 或是舊版本的 AS5XXE 系列
    /// </summary>
    public class SpecailApiSupportEcatMasterInformation
    {
        /// <summary>
        /// Ten entries, one for each code in PROD_CODES_CANOPEN_BUILDER and in the same order;
        /// finding the entry for a given ProdCode is left to callers.
        /// </summary>
        public static readonly IReadOnlyCollection<SpecailApiSupportEcatMasterInformation> CANopenBuilderEcatMasterInformation;

        /// <summary>
        /// Six devices, all with vendor 477 and revision 0; only the product code differs between
        /// them.
        /// </summary>
        public static readonly IReadOnlyCollection<IEsiDevice> CANopenBuilderBasicSupportApiDevice;

        /// <summary>
        /// Eight devices: the same six values as CANopenBuilderBasicSupportApiDevice, held as
        /// separate objects, plus 0x1040_01F0 and 0x1040_0200. No entry built in this class
        /// references this list.
        /// </summary>
        public static readonly IReadOnlyCollection<IEsiDevice> AsFecatBasicSupportApiDevice;

        /// <summary>
        /// Equals PROD_CODES_50MC followed by PROD_CODES_AS5XXE, but it is a separate literal, so
        /// editing either of those lists does not update this one.
        /// </summary>
        public static readonly IReadOnlyCollection<uint> PROD_CODES_CANOPEN_BUILDER;

        public static readonly IReadOnlyCollection<uint> PROD_CODES_50MC;

        public static readonly IReadOnlyCollection<uint> PROD_CODES_AS5XXE;

        /// <summary>
        /// Runs once, before the first use of the type. The device lists must be assigned before
        /// CANopenBuilderEcatMasterInformation is built, because each entry captures the field's
        /// current reference; if that order were reversed, the entries would capture null.
        /// </summary>
        static SpecailApiSupportEcatMasterInformation()
        {
            // Each list is created as List<uint> and exposed only through IReadOnlyCollection, so
            // no caller changes it through the field's type.
            PROD_CODES_CANOPEN_BUILDER = new List<uint>() { 0x0100_0031u, 0x0100_0033u, 0x0100_0035u, 0x0100_0036u, 0x0100_0034u, 0x0100_0037u, 0x3102u, 0x3104u, 0x3105u, 0x3106u };
         
            PROD_CODES_50MC = new List<uint>() { 0x0100_0031u, 0x0100_0033u, 0x0100_0035u, 0x0100_0036u, 0x0100_0034u, 0x0100_0037u };

            PROD_CODES_AS5XXE = new List<uint>() { 0x3102u, 0x3104u, 0x3105u, 0x3106u };

            CANopenBuilderBasicSupportApiDevice = new List<IEsiDevice>() {
                new EsiDevice() {
                    VendorId = 477u,
                    ProductCode = 0x1030_5070u,
                    RevisionNo = 0x0000_0000u,
                },

                new EsiDevice() {
                    VendorId = 477u,
                    ProductCode = 0x0000_6010u,
                    RevisionNo = 0x0000_0000u,
                },

                new EsiDevice() {
                    VendorId = 477u,
                    ProductCode = 0x0000_6080u,
                    RevisionNo = 0x0000_0000u,
                },

                new EsiDevice() {
                    VendorId = 477u,
                    ProductCode = 0x1030_6081u,
                    RevisionNo = 0x0000_0000u,
                },

                new EsiDevice() {
                    VendorId = 477u,
                    ProductCode = 0x1040_0140u,
                    RevisionNo = 0x0000_0000u,
                },

                new EsiDevice() {
                    VendorId = 477u,
                    ProductCode = 0x1040_0160u,
                    RevisionNo = 0x0000_0000u,
                },
            };

            // Built here but not passed to any constructor call in this class.
            AsFecatBasicSupportApiDevice = new List<IEsiDevice>() {
                new EsiDevice() {
                    VendorId = 477u,
                    ProductCode = 0x1030_5070u,
                    RevisionNo = 0x0000_0000u,
                },

                new EsiDevice() {
                    VendorId = 477u,
                    ProductCode = 0x0000_6010u,
                    RevisionNo = 0x0000_0000u,
                },

                new EsiDevice() {
                    VendorId = 477u,
                    ProductCode = 0x0000_6080u,
                    RevisionNo = 0x0000_0000u,
                },

                new EsiDevice() {
                    VendorId = 477u,
                    ProductCode = 0x1030_6081u,
                    RevisionNo = 0x0000_0000u,
                },

                new EsiDevice() {
                    VendorId = 477u,
                    ProductCode = 0x1040_0140u,
                    RevisionNo = 0x0000_0000u,
                },

                new EsiDevice() {
                    VendorId = 477u,
                    ProductCode = 0x1040_0160u,
                    RevisionNo = 0x0000_0000u,
                },

                new EsiDevice() {
                    VendorId = 477u,
                    ProductCode = 0x1040_01F0u,
                    RevisionNo = 0x0000_0000u,
                },

                new EsiDevice() {
                    VendorId = 477u,
                    ProductCode = 0x1040_0200u,
                    RevisionNo = 0x0000_0000u,
                },
            };

            // Each entry's whitelist starts at 1, and its maximum depends on the code. For
            // example, 0x0100_0033 allows up to 6 and 0x0100_0034 allows up to 0x40 (64). The
            // third-party range is 0x41 to 0x48 (65 to 72) in every entry. It starts just above
            // the largest whitelist maximum of 0x40, so the two ranges never overlap. 0x0000_3102
            // and the other 0x3xxx codes have the same values as in PROD_CODES_AS5XXE.
            CANopenBuilderEcatMasterInformation = new List<SpecailApiSupportEcatMasterInformation>()
            {
                new SpecailApiSupportEcatMasterInformation(prodCode: 0x0100_0031u, whiteListSlaveMinimumStationAddress: 0x0000_0001u,whiteListSlaveMaximumStationAddress: 0x0000_0020u, thirdPartySlaveMinimumStationAddress: 0x0000_0041u, thirdPartySlaveMaximumStationAddress: 0x0000_0048u, supportApiDevices: CANopenBuilderBasicSupportApiDevice),
                new SpecailApiSupportEcatMasterInformation(prodCode: 0x0100_0033u, whiteListSlaveMinimumStationAddress: 0x0000_0001u,whiteListSlaveMaximumStationAddress: 0x0000_0006u, thirdPartySlaveMinimumStationAddress: 0x0000_0041u, thirdPartySlaveMaximumStationAddress: 0x0000_0048u, supportApiDevices: CANopenBuilderBasicSupportApiDevice),
                new SpecailApiSupportEcatMasterInformation(prodCode: 0x0100_0035u, whiteListSlaveMinimumStationAddress: 0x0000_0001u,whiteListSlaveMaximumStationAddress: 0x0000_0004u, thirdPartySlaveMinimumStationAddress: 0x0000_0041u, thirdPartySlaveMaximumStationAddress: 0x0000_0048u, supportApiDevices: CANopenBuilderBasicSupportApiDevice),
                new SpecailApiSupportEcatMasterInformation(prodCode: 0x0100_0036u, whiteListSlaveMinimumStationAddress: 0x0000_0001u,whiteListSlaveMaximumStationAddress: 0x0000_0010u, thirdPartySlaveMinimumStationAddress: 0x0000_0041u, thirdPartySlaveMaximumStationAddress: 0x0000_0048u, supportApiDevices: CANopenBuilderBasicSupportApiDevice),
                new SpecailApiSupportEcatMasterInformation(prodCode: 0x0100_0034u, whiteListSlaveMinimumStationAddress: 0x0000_0001u,whiteListSlaveMaximumStationAddress: 0x0000_0040u, thirdPartySlaveMinimumStationAddress: 0x0000_0041u, thirdPartySlaveMaximumStationAddress: 0x0000_0048u, supportApiDevices: CANopenBuilderBasicSupportApiDevice),
                new SpecailApiSupportEcatMasterInformation(prodCode: 0x0100_0037u, whiteListSlaveMinimumStationAddress: 0x0000_0001u,whiteListSlaveMaximumStationAddress: 0x0000_0008u, thirdPartySlaveMinimumStationAddress: 0x0000_0041u, thirdPartySlaveMaximumStationAddress: 0x0000_0048u, supportApiDevices: CANopenBuilderBasicSupportApiDevice),
                new SpecailApiSupportEcatMasterInformation(prodCode: 0x0000_3102u, whiteListSlaveMinimumStationAddress: 0x0000_0001u,whiteListSlaveMaximumStationAddress: 0x0000_0010u, thirdPartySlaveMinimumStationAddress: 0x0000_0041u, thirdPartySlaveMaximumStationAddress: 0x0000_0048u, supportApiDevices: CANopenBuilderBasicSupportApiDevice),
                new SpecailApiSupportEcatMasterInformation(prodCode: 0x0000_3104u, whiteListSlaveMinimumStationAddress: 0x0000_0001u,whiteListSlaveMaximumStationAddress: 0x0000_0040u, thirdPartySlaveMinimumStationAddress: 0x0000_0041u, thirdPartySlaveMaximumStationAddress: 0x0000_0048u, supportApiDevices: CANopenBuilderBasicSupportApiDevice),
                new SpecailApiSupportEcatMasterInformation(prodCode: 0x0000_3105u, whiteListSlaveMinimumStationAddress: 0x0000_0001u,whiteListSlaveMaximumStationAddress: 0x0000_0020u, thirdPartySlaveMinimumStationAddress: 0x0000_0041u, thirdPartySlaveMaximumStationAddress: 0x0000_0048u, supportApiDevices: CANopenBuilderBasicSupportApiDevice),
                new SpecailApiSupportEcatMasterInformation(prodCode: 0x0000_3106u, whiteListSlaveMinimumStationAddress: 0x0000_0001u,whiteListSlaveMaximumStationAddress: 0x0000_0040u, thirdPartySlaveMinimumStationAddress: 0x0000_0041u, thirdPartySlaveMaximumStationAddress: 0x0000_0048u, supportApiDevices: CANopenBuilderBasicSupportApiDevice)
            };
        }

        /// <summary>
        /// Stores the arguments as given without range or null checks, so minimum ≤ maximum holds
        /// only as far as the passed values keep it.
        /// </summary>
        public SpecailApiSupportEcatMasterInformation(uint prodCode, uint whiteListSlaveMinimumStationAddress, uint whiteListSlaveMaximumStationAddress, uint thirdPartySlaveMinimumStationAddress, uint thirdPartySlaveMaximumStationAddress, IReadOnlyCollection<IEsiDevice> supportApiDevices)
        {
            // Stores the reference, not a copy, so the ten built entries share one device list.
            this.SupportApiDevices = supportApiDevices;
            this.ProdCode = prodCode;
            this.WhiteListSlaveMinimumStationAddress = whiteListSlaveMinimumStationAddress;
            this.WhiteListSlaveMaximumStationAddress = whiteListSlaveMaximumStationAddress;
            this.ThirdPartySlaveMinimumStationAddress = thirdPartySlaveMinimumStationAddress;
            this.ThirdPartySlaveMaximumStationAddress = thirdPartySlaveMaximumStationAddress;
        }

        /// <summary>
        /// In every entry built in this class, this is CANopenBuilderBasicSupportApiDevice.
        /// </summary>
        public IReadOnlyCollection<IEsiDevice> SupportApiDevices { get; }

        public uint ProdCode { get; }

        /// <summary>
        /// In every built entry this is 1.
        /// </summary>
        public uint WhiteListSlaveMinimumStationAddress { get; }

        /// <summary>
        /// In the built entries this ranges from 4 to 0x40, depending on ProdCode.
        /// </summary>
        public uint WhiteListSlaveMaximumStationAddress { get; }

        /// <summary>
        /// In every built entry this is 0x41, one above the largest whitelist maximum.
        /// </summary>
        public uint ThirdPartySlaveMinimumStationAddress { get; }

        /// <summary>
        /// In every built entry this is 0x48, which gives eight third-party addresses counting from
        /// 0x41.
        /// </summary>
        public uint ThirdPartySlaveMaximumStationAddress { get; }
    }
}
