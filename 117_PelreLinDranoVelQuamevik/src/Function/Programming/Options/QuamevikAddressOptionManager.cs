/*
 * Builds the controller's address areas from the register list in its device description, turning
 * each register unit into an AddressInfo. The constructor runs three steps in a fixed order: it
 * loads the register units, fills the dictionary keyed by location, then copies the dictionary
 * values into the list. The dictionary and the list hold the same AddressInfo objects. The list is
 * a snapshot, so InitAddressInfoList must be called again after the dictionary changes.
 */
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.Programming.Address;
using SizeUnit = PelreLin.DIAStudio.Programming.Address.SizeUnit;
using PelreLin.DranoVel.Programming.Address.Option;
using System;
using System.Collections.Generic;
using System.Linq;
using Type = PelreLin.DranoVel.Product.DDF.Parser.Type;

namespace PelreLin.DranoVel.Quamevik.Function.Programming.Options
{
    public class QuamevikAddressOptionManager : IAddressOptionManager
    {
        private IQuamevikControllerResource quamevikResource;

        /// <summary>
        /// Keys ignore case, so locations "DW" and "dw" are one entry.
        /// </summary>
        private Dictionary<string, AddressInfo> addressDictionary = new Dictionary<string, AddressInfo>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The AddressInfo list
        /// Just sequential sort whit the same as addressDictionary ,because it translated by the addressDictionary
        /// 
        /// precondition : Affter addressDictionary initialized ,sequential initialize this value
        /// </summary>
        private List<AddressInfo> addressInfoList = new List<AddressInfo>();

        /// <summary>
        /// Stays null until GetRegisterInfoFromDDF runs. InitialAddressInfo checks it and reloads
        /// it if it is still null.
        /// </summary>
        private List<RegisterUnit> registerUnitList;

        /// <summary>
        /// Defaults to true unless a caller sets it.
        /// </summary>
        public bool IsIecAddress
        {
            get;
            set;
        } = true;

        public QuamevikAddressOptionManager(IQuamevikControllerResource quamevikResource)
        {
            this.quamevikResource = quamevikResource;
            GetRegisterInfoFromDDF();
            InitialAddressInfo();
            InitAddressInfoList();
        }

        public Dictionary<string, AddressInfo> AddressDictionary
        {
            get
            {
                return addressDictionary;
            }
        }

        public List<AddressInfo> AddressInfoList
        {
            get
            {
                return addressInfoList;
            }
        }

        public bool CanRegCmtImpExport
        {
            get
            {
                return false;
            }
        }

        public bool? HasEIP_TAG_XYWEnable
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Get RegisterInfo From DDF
        /// </summary>
        private void GetRegisterInfoFromDDF()
        {
            DeviceDescription device = this.quamevikResource.DeviceDescription as DeviceDescription;
            this.registerUnitList = new List<RegisterUnit>();
            // The out parameter replaces the empty list assigned just above, so the field holds
            // whatever the parser returns for the current version.
            device.Parser.GetRegisterList(device.CurrentVersion, out registerUnitList);
        }

        /// <summary>
        /// Initial AddressInfo Data from DDF
        /// </summary>
        public void InitialAddressInfo()
        {
            // Any exception thrown while the entries are built is caught and discarded. Entries
            // added before the failure stay in the dictionary, and the registers after it are
            // skipped.
            try
            {
                if (this.registerUnitList == null)
                {
                    this.GetRegisterInfoFromDDF();
                }

                // An empty or null register list leaves the dictionary empty, with no error.
                if (this.registerUnitList != null && this.registerUnitList.Count > 0)
                {
                    foreach (RegisterUnit regUnit in this.registerUnitList)
                    {
                        // A register type not handled by the switch keeps the end index 0 and the
                        // size unit X.
                        int tempRegEndIndex = 0;
                        if (regUnit != null)
                        {
                            SizeUnit tempSizeUnit = SizeUnit.X;
                            switch (regUnit.Type)
                            {
                                case Type.BIT:
                                    tempSizeUnit = SizeUnit.X;
                                    // BIT and WORD registers use DeviceEnd as it is. The wider
                                    // types divide it by the element size in words: for a DWORD
                                    // register with DeviceEnd 99, (int)(99 / 2) gives an upper
                                    // bound of 49.
                                    tempRegEndIndex = (int)regUnit.DeviceEnd;
                                    break;

                                case Type.DWORD:
                                    tempSizeUnit = PelreLin.DIAStudio.Programming.Address.SizeUnit.D;
                                    tempRegEndIndex = (int)(regUnit.DeviceEnd / 2);
                                    break;

                                case Type.LWORD:
                                    tempSizeUnit = PelreLin.DIAStudio.Programming.Address.SizeUnit.L;
                                    tempRegEndIndex = (int)(regUnit.DeviceEnd / 4);
                                    break;

                                case Type.Qword:
                                    tempSizeUnit = PelreLin.DIAStudio.Programming.Address.SizeUnit.Q;
                                    tempRegEndIndex = (int)(regUnit.DeviceEnd / 8);
                                    break;

                                case Type.WORD:
                                    tempSizeUnit = PelreLin.DIAStudio.Programming.Address.SizeUnit.W;
                                    tempRegEndIndex = (int)regUnit.DeviceEnd;
                                    break;
                            }

                            // The location is the device name plus the size-unit letter. For
                            // example, device name "D" with a WORD register gives "DW".
                            AddressInfo quamevikAddressInfo = new AddressInfo()
                            {
                                Location = regUnit.DeviceName + tempSizeUnit.ToString(),
                                IsAllowDut = true,
                                VariableReferenceAddress = true,
                                UserAvailable = regUnit.Visible,
                                VarTableEditAvailable = regUnit.Visible,
                                SizeUnit = tempSizeUnit,
                                CommentAvailable = false,
                                CanEditComment = false,
                                EditAvailable = false,
                                IsReferenceAddressInEipTable = true,
                                RangeCollection = new List<Range>()
                                {
                                    new Range()
                                    {
                                        // Only the upper bound is scaled to the size unit. The
                                        // lower bound is DeviceStart unchanged.
                                        LowerBound = (int)regUnit.DeviceStart,
                                        UpperBound = Convert.ToInt32(tempRegEndIndex),
                                    },
                                },
                                DotRangeCollection = new List<Range>()
                                {
                                    new Range()
                                    {
                                        // The dot range is copied from the register unit's own
                                        // DotRange.
                                        LowerBound = regUnit.DotRange.LowerBound,
                                        UpperBound = regUnit.DotRange.UpperBound
                                    },
                                },
                                CanSetOnAndOff = true,
                                CanDot = regUnit.CanDot,
                                CanForceOnAndOff = true,
                                CanTrigger = true,
                            };

                            // Add throws if the dictionary already holds the same location,
                            // ignoring case. The catch below takes that exception, which also ends
                            // the loop.
                            this.addressDictionary.Add(quamevikAddressInfo.Location, quamevikAddressInfo);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public void InitAddressInfoList()
        {
            // Values are copied in the dictionary's enumeration order. Entries added to the
            // dictionary later are not in the list until this method runs again.
            this.addressInfoList = this.addressDictionary.Values.ToList();
        }
    }
}
