/*
 * Translates between the engine's ESI information objects and the schema-generated classes that
 * XmlSerializer reads and writes. Most conversions come as overload pairs, one per direction, so
 * the rest of EcEsiFile can call the same method name whether it is loading or saving. The pairs
 * cover module classes, tree-view and transition enums, port kinds, EtherCAT P load types, EEPROM
 * contents with their categories, distributed-clock operation modes with their sync managers and
 * PDOs, and mailbox init commands. The helpers keep no state of their own. Enum and string
 * switches map values they do not know to a fixed fallback rather than throwing, so unexpected
 * input still produces a usable result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using EcEniEngine.Xml.Esi;
using EcEniEngine.Xsd.Generated;

namespace EcEniEngine.Xsd.Esi
{
    /// <summary>
    /// A ESI xml file. 
    /// </summary>
    public partial class EcEsiFile
    {
        /// <summary>
        /// Builds an object array in which each element is a SlotTypeModuleClass boxed as object,
        /// kept in the same order as the input list. The list is enumerated directly, so a null
        /// list throws rather than yielding null.
        /// </summary>
        private object[] ConvertModuleClasses(List<EcEsiInfoModuleClass> moduleClasses)
        {
            var result = new List<object>();

            foreach (EcEsiInfoModuleClass moduleClass in moduleClasses)
            {
                var m = new SlotTypeModuleClass {Name = ConvertNameType(moduleClass.Name), Item = moduleClass.ImageData16X14};
                // A null VendorId stays null so that no attribute value is produced. Otherwise the
                // number is written as its decimal text, for example 2 becomes "2".
                m.VendorId = moduleClass.VendorId == null ? null:moduleClass.VendorId.ToString();
                m.Class = moduleClass.Class;
                var mm = m as object;

                result.Add(mm);
            }

            return result.ToArray();
        }

        /// <summary>
        /// Reads module classes back from a mixed object array. Entries that are not
        /// SlotTypeModuleClass are skipped silently, so the result can be shorter than the input.
        /// </summary>
        private List<EcEsiInfoModuleClass> ConvertModuleClasses(object[] p)
        {
            var result = new List<EcEsiInfoModuleClass>();

            foreach (object o in p)
            {
                // The 'as' cast yields null for foreign element types, and the check below uses
                // that to skip them instead of throwing.
                var mcl = o as SlotTypeModuleClass;
                if (mcl == null)
                {
                    continue;
                }

                var moduleClass = new EcEsiInfoModuleClass
                                      {
                                          Name =
                                              ConvertNameType(mcl.Name),
                                              ImageData16X14 = mcl.Item
                                      };

                // Convert.ToUInt32 parses the text as a decimal number, so "2" becomes 2. Text
                // that is not numeric throws FormatException, and a value above uint.MaxValue
                // throws OverflowException.
                moduleClass.VendorId = mcl.VendorId == null ? null : Convert.ToUInt32(mcl.VendorId);
                moduleClass.Class = mcl.Class;

                result.Add(moduleClass);
            }

            return result;
        }

        /// <summary>
        /// Maps the engine's tree-view enum to the schema enum. Any value outside the three known
        /// cases falls back to SLOTGROUP.
        /// </summary>
        private SlotTypeTreeView ConvertTreeView(EEsiTreeviewType treeviewType)
        {
            switch (treeviewType)
            {
                case EEsiTreeviewType.EPdo:
                    return SlotTypeTreeView.PDO;
                case EEsiTreeviewType.ESlot:
                    return SlotTypeTreeView.SLOT;
                case EEsiTreeviewType.ESlotgroup:
                    return SlotTypeTreeView.SLOTGROUP;
                default:
                    return SlotTypeTreeView.SLOTGROUP;
            }
        }

        /// <summary>
        /// Reverse of the overload above. An unknown schema value also falls back to the slot-group
        /// setting, so the two directions agree on their default.
        /// </summary>
        private EEsiTreeviewType ConvertTreeView(SlotTypeTreeView treeviewType)
        {
            switch (treeviewType)
            {
                case SlotTypeTreeView.PDO:
                    return EEsiTreeviewType.EPdo;
                case SlotTypeTreeView.SLOT:
                    return EEsiTreeviewType.ESlot;
                case SlotTypeTreeView.SLOTGROUP:
                    return EEsiTreeviewType.ESlotgroup;
                default:
                    return EEsiTreeviewType.ESlotgroup;
            }
        }

        /// <summary>
        /// Produces the short text code for a download transition. Anything other than the three
        /// known transitions, including EUndef, becomes "undef".
        /// </summary>
        private string ConvertDownloadTransition(EcEsiTransitionType transition)
        {
            switch (transition)
            {
                case EcEsiTransitionType.EIp:
                    return "Ip";
                case EcEsiTransitionType.ESp:
                    return "Sp";
                case EcEsiTransitionType.ESo:
                    return "So";
                default:
                    return "undef";
            }
        }

        /// <summary>
        /// The comparison is exact and case-sensitive, so "ip" or " Ip" yields EUndef. Because
        /// "undef" also lands in the default case, an EUndef value round-trips through both
        /// overloads.
        /// </summary>
        private EcEsiTransitionType ConvertDownloadTransition(string transition)
        {
            switch (transition)
            {
                case "Ip":
                    return EcEsiTransitionType.EIp;
                case "Sp":
                    return EcEsiTransitionType.ESp;
                case "So":
                    return EcEsiTransitionType.ESo;
                default:
                    return EcEsiTransitionType.EUndef;
            }
        }

        /// <summary>
        /// Copies the EtherCAT P power figures for the two supply rails, Up and Us, into their
        /// schema sub-elements. Each current and resistance value is cast to float to match the
        /// generated property types.
        /// </summary>
        private InfoTypePortEtherCATp ConvertPortEtherCatP(EcEsiInfoSlave.Port port)
        {
            var info = new InfoTypePortEtherCATp
                           {
                               Up = new InfoTypePortEtherCATpUP { MaxCurrent = (float) port.MaxCurrentUp, Resistance = (float) port.ResistanceUp },
                               Us = new InfoTypePortEtherCATpUS{MaxCurrent=(float)port.MaxCurrentUs, Resistance = (float)port.ResistanceUs}
                           };

            return info;
        }

        /// <summary>
        /// Matching is exact and case-sensitive. Any string other than "MII" or "EBUS", including
        /// null, gives NONE.
        /// </summary>
        private InfoTypePortType ConvertPorts(string port)
        {
            switch (port)
            {
                case "MII":
                    return InfoTypePortType.MII;
                case "EBUS":
                    return InfoTypePortType.EBUS;
                default:
                    return InfoTypePortType.NONE;
            }
        }

        /// <summary>
        /// NONE and any unlisted enum value both produce the text "NONE", so reading that text back
        /// with the overload above yields NONE again.
        /// </summary>
        private string ConvertPorts(InfoTypePortType port)
        {
            switch (port)
            {
                case InfoTypePortType.MII:
                    return "MII";
                case InfoTypePortType.EBUS:
                    return "EBUS";
                default:
                    return "NONE";
            }
        }

        /// <summary>
        /// Maps the schema load type to the slave's current type. Values outside the three known
        /// ones are treated as a switching regulator.
        /// </summary>
        private EcEsiInfoSlave.CurrentTypes ConvertCurrentType(EtherCATPLoadType currentTypes)
        {
            switch (currentTypes)                  
            {
                case EtherCATPLoadType.LowDropoutRegulator:
                    return EcEsiInfoSlave.CurrentTypes.ELdo;
                case EtherCATPLoadType.Resistor:
                    return EcEsiInfoSlave.CurrentTypes.EResistor;
                case EtherCATPLoadType.SwitchingRegulator:
                    return EcEsiInfoSlave.CurrentTypes.ESwRegulator;
                default:
                    return EcEsiInfoSlave.CurrentTypes.ESwRegulator;
            }
        }

        /// <summary>
        /// Reverse mapping with the same fallback, so an unknown value in either direction ends up
        /// as the switching-regulator case.
        /// </summary>
        private EtherCATPLoadType ConvertCurrentType(EcEsiInfoSlave.CurrentTypes currentTypes)
        {
            switch (currentTypes)
            {
                case EcEsiInfoSlave.CurrentTypes.ELdo:
                    return EtherCATPLoadType.LowDropoutRegulator;
                case EcEsiInfoSlave.CurrentTypes.EResistor:
                    return EtherCATPLoadType.Resistor;
                case EcEsiInfoSlave.CurrentTypes.ESwRegulator:
                    return EtherCATPLoadType.SwitchingRegulator;
                default:
                    return EtherCATPLoadType.SwitchingRegulator;
            }
        }

        /// <summary>
        /// Builds two parallel arrays for the XmlSerializer choice pattern: ItemsElementName[i]
        /// names the element under which Items[i] is written. Both lists must grow in step, so
        /// every Add to one list is paired with an Add to the other.
        /// </summary>
        private DeviceTypeEeprom ConvertEeprom(EcEsiInfoEeprom eeprom)
        {
            var res = new DeviceTypeEeprom {AssignToPdi = eeprom.AssignToPdi};

            var resItemsElementName = new List<ItemsChoiceType2>();
            var resItems = new List<Object>();

            // The optional Data, ConfigData and BootStrap blobs are emitted only when present. The
            // order used here (Data, ByteSize, ConfigData, BootStrap, then categories) sets the
            // element order in the output.
            if (eeprom.Data != null)
            {
                resItemsElementName.Add(ItemsChoiceType2.Data);
                resItems.Add(eeprom.Data);
            }

            // ByteSize is written unconditionally and boxed as int. For example, a ByteSize of
            // 2048u is stored as the boxed int 2048.
            resItemsElementName.Add(ItemsChoiceType2.ByteSize);
            resItems.Add((int) eeprom.ByteSize);

  
            if (eeprom.ConfigData != null)
            {
                resItemsElementName.Add(ItemsChoiceType2.ConfigData);
                resItems.Add(eeprom.ConfigData);
            }

            if (eeprom.BootStrap != null)
            {
                resItemsElementName.Add(ItemsChoiceType2.BootStrap);
                resItems.Add(eeprom.BootStrap);
            }

            // Each category is appended in list order. If the list is empty, no category elements
            // are written.
            foreach (EcEsiInfoEeprom.Category eepromCategory in eeprom.Categories)
            {
                resItemsElementName.Add(ItemsChoiceType2.Category);
                resItems.Add(ConvertEepromCat(eepromCategory));
            }

            // The two arrays are assigned together so that their indices still correspond when the
            // serializer pairs them.
            res.Items = resItems.ToArray();
            res.ItemsElementName = resItemsElementName.ToArray();

            return res;
        }


        /// <summary>
        /// Rebuilds the engine EEPROM from the serializer's parallel choice arrays. The slave
        /// passed in is given to the EcEsiInfoEeprom constructor.
        /// </summary>
        private EcEsiInfoEeprom ConvertEeprom(DeviceTypeEeprom eeprom, EcEsiInfoSlave slave)
        {
            var res = new EcEsiInfoEeprom(slave) {AssignToPdi = eeprom.AssignToPdi};

            // An EEPROM element with no children deserializes with Items set to null. In that case
            // only AssignToPdi is carried over.
            if (eeprom.Items == null)
            {
                return res;
            }

            var resCats = new List<EcEsiInfoEeprom.Category>();

            // Walks Items and uses ItemsElementName at the same index to decide how to cast each
            // entry. Element names without a case here are ignored.
            for (int i = 0; i < eeprom.Items.Length; i++)
            {
                switch (eeprom.ItemsElementName[i])
                {
                    case ItemsChoiceType2.BootStrap:
                        res.BootStrap = (byte[])eeprom.Items[i];
                        break;
                    // Unboxing needs the exact boxed type, so a uint is unboxed directly and
                    // anything else is unboxed as int and then converted. For example, the boxed
                    // int 2048 that ConvertEeprom writes comes back as 2048u.
                    case ItemsChoiceType2.ByteSize:
                        if (eeprom.Items[i] is uint)
                            res.ByteSize = (uint)eeprom.Items[i];
                        else
                            res.ByteSize = (uint)(int)eeprom.Items[i];
                        break;
                    // Categories are gathered in document order and appended in a single step
                    // after the loop.
                    case ItemsChoiceType2.Category:
                        resCats.Add(ConvertEepromCat((EepromTypeCategory)eeprom.Items[i]));
                        break;
                    case ItemsChoiceType2.ConfigData:
                        res.ConfigData = (byte[])eeprom.Items[i];
                        break;
                    case ItemsChoiceType2.Data:
                        res.Data = (byte[])eeprom.Items[i];
                        break;
                }
            }

            // AddRange appends to whatever Categories already contains, keeping the order in which
            // the categories were read.
            res.Categories.AddRange(resCats);

            return res;
        }

        /// <summary>
        /// Converts a single schema category. CatNo.Value is read without a null check, and its int
        /// value is cast to uint.
        /// </summary>
        private EcEsiInfoEeprom.Category ConvertEepromCat(EepromTypeCategory category)
        {
            var res = new EcEsiInfoEeprom.Category {CatNo = (uint) category.CatNo.Value};

            // Item carries at most one payload, and ItemElementName says which kind it is. When
            // Item is null, every payload field stays unset.
            if (category.Item != null)
            {
                switch (category.ItemElementName)
                {
                    case ItemChoiceType5.Data:
                        // Each cast must match the boxed runtime type. Data is unboxed as byte[],
                        // DataUDINT as uint and DataUINT as ushort, while the string case uses
                        // ToString.
                        res.Data = (byte[]) category.Item;
                        break;
                    case ItemChoiceType5.DataString:
                        res.DataString = category.Item.ToString();
                        break;
                    case ItemChoiceType5.DataUDINT:
                        res.DataUdint = (uint) category.Item;
                        break;
                    case ItemChoiceType5.DataUINT:
                        res.DataUint = (ushort) category.Item;
                        break;
                }
            }

            return res;
        }

        /// <summary>
        /// Converts an engine category back to the schema choice form. Only one payload can be
        /// written, and the first non-null field in the order Data, DataString, DataUdint, DataUint
        /// is chosen.
        /// </summary>
        private EepromTypeCategory ConvertEepromCat(EcEsiInfoEeprom.Category category)
        {
            var res = new EepromTypeCategory {CatNo = new EepromTypeCategoryCatNo {Value = (int) category.CatNo}};

            // If every payload field is null, none of the branches below runs and the element name
            // remains Data.
            ItemChoiceType5 itemChoiceType=ItemChoiceType5.Data;
            Object item = new Object();


            // The order of these checks sets precedence. A category with both Data and DataString
            // set is written as Data only, and the string is dropped.
            if (category.Data != null)
            {
                itemChoiceType = ItemChoiceType5.Data;
                item = category.Data;
            }
            else if (category.DataString != null)
            {
                itemChoiceType = ItemChoiceType5.DataString;
                item = category.DataString;
            }
            else if (category.DataUdint !=null)
            {
                itemChoiceType = ItemChoiceType5.DataUDINT;
                item = category.DataUdint;
            }
            else if (category.DataUint != null)
            {
                itemChoiceType = ItemChoiceType5.DataUINT;
                item = category.DataUint;
            }

            res.ItemElementName = itemChoiceType;
            res.Item = item;
            
            return res;
        }

        /// <summary>
        /// A null list returns null, so the operation-mode element is left out entirely rather than
        /// written empty.
        /// </summary>
        private DeviceTypeDCOpMode[] ConvertOpModes(List<EcEsiInfoDcOpMode> opModes)
        {
            if (opModes == null)
                return null;

            var res = new List<DeviceTypeDCOpMode>();

            foreach (var opMode in opModes)
            {
                // AssignActivate packs RegSyncControl into the high byte and RegLatch into the low
                // byte before formatting. For example, RegSyncControl 0x03 with RegLatch 0x00
                // gives 0x0300.
                var gottenOpMode = new DeviceTypeDCOpMode
                                       {
                                           Name = opMode.Name,
                                           Desc = opMode.Desc,
                                           Sm = ConvertDcSm(opMode.SmList),
                                           AssignActivate = EcXmlUtility.ToHexDec(((((uint)opMode.RegSyncControl) << 8) | opMode.RegLatch))
                                       };

                // Each sync timing element is created only when its value is present.
                // FactorSpecified follows the nullable factor so that the serializer writes Factor
                // only when it was set, and otherwise the default of 0 goes unused.
                if (opMode.CycleTimeSync0.HasValue)
                {
                    // The uint cycle time is cast to the int the schema property uses.
                    gottenOpMode.CycleTimeSync0 = new DeviceTypeDCOpModeCycleTimeSync0
                                                      {
                                                          FactorSpecified = opMode.FactorCycleTimeSync0.HasValue,
                                                          Factor = opMode.FactorCycleTimeSync0.GetValueOrDefault(),
                                                          Value = (int) opMode.CycleTimeSync0.Value
                                                      };
                }
                if (opMode.CycleTimeSync1.HasValue)
                {
                    gottenOpMode.CycleTimeSync1 = new DeviceTypeDCOpModeCycleTimeSync1
                                                      {
                                                          FactorSpecified = opMode.FactorCycleTimeSync1.HasValue,
                                                          Factor = opMode.FactorCycleTimeSync1.GetValueOrDefault(),
                                                          Value = (int) opMode.CycleTimeSync1.Value
                                                      };
                }

                // The shift-time elements also carry the Input flag, which is copied whether or
                // not a factor is present.
                if (opMode.ShiftTimeSync0.HasValue)
                {
                    gottenOpMode.ShiftTimeSync0 = new DeviceTypeDCOpModeShiftTimeSync0
                                                      {
                                                          FactorSpecified = opMode.FactorShiftTimeSync0.HasValue,
                                                          Factor = opMode.FactorShiftTimeSync0.GetValueOrDefault(),
                                                          Value = opMode.ShiftTimeSync0.GetValueOrDefault(),
                                                          Input = opMode.InputShiftTimeSync0
                                                      };
                }
                if (opMode.ShiftTimeSync1.HasValue)
                {
                    gottenOpMode.ShiftTimeSync1 = new DeviceTypeDCOpModeShiftTimeSync1
                                                      {
                                                          FactorSpecified = opMode.FactorShiftTimeSync1.HasValue,
                                                          Factor = opMode.FactorShiftTimeSync1.GetValueOrDefault(),
                                                          Value = opMode.ShiftTimeSync1.GetValueOrDefault(),
                                                          Input = opMode.InputShiftTimeSync1
                                                      };
                }
                res.Add(gottenOpMode);
            }

            return res.ToArray();
        }


        /// <summary>
        /// Reads operation modes back, and the parent DC object is passed to each EcEsiInfoDcOpMode
        /// constructor. A null array gives null, matching the writer.
        /// </summary>
        private  List<EcEsiInfoDcOpMode> ConvertOpModes(DeviceTypeDCOpMode[] opModes, EcEsiInfoDc dc)
        {
            if (opModes == null)
                return null;

            var res = new List<EcEsiInfoDcOpMode>();

            foreach (var opMode in opModes)
            {
                // The hex AssignActivate text is parsed twice. The byte cast keeps the low 8 bits
                // as RegLatch, and shifting right by 8 first gives RegSyncControl. For example,
                // 0x0300 splits into RegLatch 0x00 and RegSyncControl 0x03, and any bits above 16
                // are discarded.
                var gottenOpMode = new EcEsiInfoDcOpMode(dc) {
                                               Name = opMode.Name,
                                               Desc = opMode.Desc,
                                               SmList = ConvertDcSm(opMode.Sm),
                                               RegLatch = (byte) EcXmlUtility.ParseHexUInt32(opMode.AssignActivate),
                                               RegSyncControl = (byte) (EcXmlUtility.ParseHexUInt32(opMode.AssignActivate) >> 8)
                                           };

                // A missing element leaves the engine's timing value unset. A present element with
                // FactorSpecified false gives a null factor, so 'no factor' survives the round
                // trip.
                if (opMode.CycleTimeSync0 != null)
                {
                    gottenOpMode.CycleTimeSync0 = (uint)opMode.CycleTimeSync0.Value;
                    gottenOpMode.FactorCycleTimeSync0 = !opMode.CycleTimeSync0.FactorSpecified ? null : opMode.CycleTimeSync0.Factor;
                }

                if (opMode.CycleTimeSync1 != null)
                {
                    gottenOpMode.CycleTimeSync1 = (uint)opMode.CycleTimeSync1.Value;
                    gottenOpMode.FactorCycleTimeSync1 = !opMode.CycleTimeSync1.FactorSpecified ? null : opMode.CycleTimeSync1.Factor;
                }

                // Shift times are copied together with their Input flag, and the factor is null
                // when it was not specified.
                if (opMode.ShiftTimeSync0 != null)
                {
                    gottenOpMode.ShiftTimeSync0 = opMode.ShiftTimeSync0.Value;
                    gottenOpMode.FactorShiftTimeSync0 = !opMode.ShiftTimeSync0.FactorSpecified ? null : opMode.ShiftTimeSync0.Factor;
                    gottenOpMode.InputShiftTimeSync0 = opMode.ShiftTimeSync0.Input;
                }

                if (opMode.ShiftTimeSync1 != null)
                {
                    gottenOpMode.ShiftTimeSync1 = opMode.ShiftTimeSync1.Value;
                    gottenOpMode.FactorShiftTimeSync1 = !opMode.ShiftTimeSync1.FactorSpecified ? null : opMode.ShiftTimeSync1.Factor;
                    gottenOpMode.InputShiftTimeSync1 = opMode.ShiftTimeSync1.Input;
                }

                res.Add(gottenOpMode);
            }

            return res;
        }

        /// <summary>
        /// Converts the sync-manager list and returns null for null input. Each Sm receives its
        /// PDOs through AddRange on the Pdos collection the Sm provides.
        /// </summary>
        private List<EcEsiInfoDcOpMode.Sm> ConvertDcSm(DeviceTypeDCOpModeSM[] smList)
        {
            if (smList == null)
                return null;

            var res = new List<EcEsiInfoDcOpMode.Sm>();

            foreach (var sm in smList)
            {
                var ss = new EcEsiInfoDcOpMode.Sm
                             {
                                 No = sm.No
                             };

                // The PDO reader returns an empty sequence for a null array, so a sync manager
                // with no Pdo elements still works with AddRange.
                ss.Pdos.AddRange(ConvertDcSmPdo(sm.Pdo));

                res.Add(ss);
            }

            return res;
        }

        /// <summary>
        /// Writer counterpart. Null gives null, and otherwise each sync manager keeps its number
        /// and its PDO list in order.
        /// </summary>
        private DeviceTypeDCOpModeSM[] ConvertDcSm(List<EcEsiInfoDcOpMode.Sm> smList)
        {
            if (smList == null)
                return null;

            var res = new List<DeviceTypeDCOpModeSM>();

            foreach (var sm in smList)
            {
                var ss = new DeviceTypeDCOpModeSM
                {
                    No = sm.No,
                    Pdo = ConvertDcSmPdo(sm.Pdos)
                };

                res.Add(ss);
            }

            return res.ToArray();
        }

        /// <summary>
        /// Writes each PDO index as the text produced by Index.ToString(). OSFacSpecified follows
        /// the nullable OsFac, so the factor attribute is written only when OsFac has a value.
        /// </summary>
        private DeviceTypeDCOpModeSMPdo[] ConvertDcSmPdo(List<EcEsiInfoDcOpMode.Sm.Pdo> pdos)
        {
            if (pdos == null)
                return null;

            var res = new List<DeviceTypeDCOpModeSMPdo>();

            foreach (var pdo in pdos)
            {
                var pp = new DeviceTypeDCOpModeSMPdo
                             {
                                 Value = pdo.Index.ToString(),
                                 OSFac = pdo.OsFac.GetValueOrDefault(),
                                 OSFacSpecified = pdo.OsFac.HasValue
                             };

                res.Add(pp);
            }

            return res.ToArray();
        }

        /// <summary>
        /// Unlike the other readers, a null array gives an empty sequence here rather than null,
        /// which the AddRange caller relies on.
        /// </summary>
        private IEnumerable<EcEsiInfoDcOpMode.Sm.Pdo> ConvertDcSmPdo(DeviceTypeDCOpModeSMPdo[] pdos)
        {
            var res = new List<EcEsiInfoDcOpMode.Sm.Pdo>();
            if (pdos == null)
                return res;

            foreach (DeviceTypeDCOpModeSMPdo pdo in pdos)
            {
                // The Value text is parsed as hexadecimal through EcXmlUtility, and an unspecified
                // OSFac becomes null instead of the default 0.
                var result = new EcEsiInfoDcOpMode.Sm.Pdo
                                 {
                                    Index= EcXmlUtility.ParseHexUInt32(pdo.Value),
                                    OsFac = !pdo.OSFacSpecified ? null : pdo.OSFac
                                 };
                res.Add(result);
            }

            return res.ToArray();

        }

        /// <summary>
        /// Writes SoE init commands in list order and returns null for a null list. Channel and IDN
        /// are cast to int for the schema, and the transition is converted by ConvertTransitionSoe.
        /// </summary>
        private DeviceTypeMailboxSoEInitCmd[] ConvertSoeInitCmds(List<EcEsiInfoSoeInitCommand> initCmds)
        {
            if (initCmds == null)
                return null;

            var res = new List<DeviceTypeMailboxSoEInitCmd>();
            foreach (EcEsiInfoSoeInitCommand initCmd in initCmds)
            {
                var cmd = new DeviceTypeMailboxSoEInitCmd
                              {
                                  Comment = initCmd.Comment,
                                  Data = initCmd.Data,
                                  Chn = (int) initCmd.Chn,
                                  IDN = (int) initCmd.Idn,
                                  Transition = ConvertTransitionSoe(initCmd.Transition)
                              };

                res.Add(cmd);
            }

            return res.ToArray();
        }

        /// <summary>
        /// Writes AoE init commands. Only the comment, data and transition are carried over, and a
        /// null list gives null.
        /// </summary>
        private DeviceTypeMailboxAoEInitCmd[] ConvertAoeInitCmds(List<EcEsiInfoAoeInitCommand> initCmds)
        {
            if (initCmds == null)
                return null;

            var res = new List<DeviceTypeMailboxAoEInitCmd>();
            foreach (EcEsiInfoAoeInitCommand initCmd in initCmds)
            {
                var cmd = new DeviceTypeMailboxAoEInitCmd
                              {
                                  Comment = initCmd.Comment,
                                  Data = initCmd.Data,
                                  Transition = ConvertTransitionAoe(initCmd.Transition)
                              };

                res.Add(cmd);
            }

            return res.ToArray();
        }

        /// <summary>
        /// Writes EoE init commands. The frame-type enum is stored as its underlying integer in
        /// Type, and a null list gives null.
        /// </summary>
        private DeviceTypeMailboxEoEInitCmd[] ConvertEoeInitCmds(List<EcEsiInfoEoeInitCommand> initCmds)
        {
            if (initCmds == null)
                return null;

            var res = new List<DeviceTypeMailboxEoEInitCmd>();
            foreach (EcEsiInfoEoeInitCommand initCmd in initCmds)
            {
                var cmd = new DeviceTypeMailboxEoEInitCmd
                              {
                                  Comment = initCmd.Comment,
                                  Data = initCmd.Data,
                                  Type = (int) initCmd.EsiEoeFrameType,
                                  Transition = ConvertTransitionEoe(initCmd.Transition)
                              };

                res.Add(cmd);
            }

            return res.ToArray();
        }


        /// <summary>
        /// Writes CoE init commands. The index goes through EcXmlUtility.ToHexDec, the subindex is
        /// written as its ToString text, and the raw data is wrapped in the schema's Data element.
        /// </summary>
        private DeviceTypeMailboxCoEInitCmd[] ConvertCoeInitCmds(List<EcEsiInfoCoeInitCommand> initCmds)
        {
            if (initCmds == null)
                return null;

            var res = new List<DeviceTypeMailboxCoEInitCmd>();
            foreach (EcEsiInfoCoeInitCommand initCmd in initCmds)
            {
                var cmd = new DeviceTypeMailboxCoEInitCmd
                              {
                                  Index = EcXmlUtility.ToHexDec(initCmd.Index),
                                  SubIndex = initCmd.SubIndex.ToString(),
                                  CompleteAccess = initCmd.CompleteAccess,
                                  Comment = initCmd.Comment,
                                  Data = new DeviceTypeMailboxCoEInitCmdData
                                             {Value = initCmd.Data},
                                  Fixed = initCmd.Fixed,
                                  Transition = ConvertTransitionCoe(initCmd.Transition)
                              };

                res.Add(cmd);
            }

            return res.ToArray();
        }

        /// <summary>
        /// Reads AoE init commands back in array order, using the same three fields as the writer.
        /// A null array gives null, so a missing element stays absent on the engine side.
        /// </summary>
        private List<EcEsiInfoAoeInitCommand> ConvertAoeInitCmds(DeviceTypeMailboxAoEInitCmd[] initCmds)
        {
            if (initCmds == null)
                return null;

            var res = new List<EcEsiInfoAoeInitCommand>();

            foreach (DeviceTypeMailboxAoEInitCmd initCmd in initCmds)
            {
                var cmd = new EcEsiInfoAoeInitCommand
                              {
                                  Comment = initCmd.Comment,
                                  Data = initCmd.Data,
                                  Transition = ConvertTransitionAoe(initCmd.Transition)
                              };

                res.Add(cmd);
            }

            return res;
        }
    }
}
