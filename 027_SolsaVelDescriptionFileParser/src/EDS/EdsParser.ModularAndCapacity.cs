/*
 * Reads the Modular and Capacity sections of an EDS file through the shared _edsIni reader and
 * turns them into Modular and Capacity structures wrapped in MyResult. Each method returns
 * OK(null) when its section has no keys, so callers must handle a null value on success. Otherwise
 * each stops at the first bad key and returns a Failure whose message names the section and the
 * key. GetModular decides between a chassis and a module by which key is present, and resolves
 * SlotDisplayRule against the parameter list the caller passes in. GetCapacity first gathers every
 * TSpec entry by key pattern, then reads a fixed set of optional numeric limits one by one.
 */
using SolsaVel.Common.Interface.DescriptionFile.EDS;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.IO;
using SolsaVel.DescriptionFile.Structure.EDS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace SolsaVel.DescriptionFile.Parser.EDS
{
    public static partial class EdsParser
    {
        #region Class Functions

        #region Modular

        /// <summary>
        /// Builds a Modular of type Chassis when DefineSlotsInRack exists, or of type Module when
        /// Width exists; edsInfoParams is consulted only for a non-blank SlotDisplayRule on a
        /// chassis.
        /// </summary>
        private static MyResult<Modular> GetModular(IParams edsInfoParams)
        {
            #region Parameter Check

            string sectionName = "Modular";
            var keyNameList = _edsIni.GetAllKeys(sectionName);
            // A missing or empty Modular section is not an error; the result is OK with a null
            // Modular.
            if (!keyNameList.Any())
            {
                return MyResult<Modular>.OK(null);
            }

            #endregion

            #region Setup Modular

            Modular ret = null;
            string keyName = null;

            #region Chassis

            // DefineSlotsInRack is checked first, so a section holding both it and Width is parsed
            // as a chassis and the Width and Rack keys are never read.
            if (keyNameList.Contains("DefineSlotsInRack"))
            {
                // EDS Keywords - Chassis
                ret = new Modular(ModularType.Chassis);

                // DefineSlotsInRack
                keyName = "DefineSlotsInRack";
                var tmpVal = _edsIni.ReadString(sectionName, keyName, string.Empty);
                // The slot count must fall in 0..65535 even though it is stored as a uint.
                var uintRet = EdsConvert.ToEdsUint(tmpVal, 0, ushort.MaxValue);
                if (!uintRet.Result)
                {
                    return MyResult<Modular>.Failure($"[{sectionName}] - {keyName} - {uintRet.ErrorMessage}");
                }
                ret.DefineSlotsInRack = uintRet.ReturnValue;

                // SlotDisplayRule
                /// Optional
                keyName = "SlotDisplayRule";
                if (keyNameList.Contains(keyName))
                {
                    // The null-conditional makes a null edsInfoParams and a null ParameterList
                    // fail the same way, and only when SlotDisplayRule is present.
                    var edsInfoParamList = edsInfoParams?.ParameterList;
                    if (edsInfoParamList == null)
                    {
                        return MyResult<Modular>.Failure($"[{sectionName}] - {keyName} - Not any Param entry.");
                    }
                    tmpVal = _edsIni.ReadString(sectionName, keyName, string.Empty);
                    // A blank SlotDisplayRule value leaves the property unset and is not treated
                    // as an error.
                    if (!string.IsNullOrWhiteSpace(tmpVal))
                    {
                        ///Param1
                        var regexRet = Regex.Match(tmpVal, @"Param([\d]+)");
                        // The pattern is not anchored, so "xParam12y" yields 12 and only the first
                        // occurrence counts; with one capture group a successful match always has
                        // exactly two groups.
                        if (!regexRet.Success || regexRet.Groups.Count != 2)
                        {
                            return MyResult<Modular>.Failure($"Incorrect input string format.");
                        }

                        // The regex guarantees digits, but a number above uint.MaxValue makes
                        // uint.Parse throw rather than return a Failure.
                        var paramNumber = uint.Parse(regexRet.Groups[1].Value);
                        // If several parameters share the number, the first one in the list wins.
                        var paramN = edsInfoParamList.FirstOrDefault(x => x.Number == paramNumber);
                        if (paramN == null)
                        {
                            return MyResult<Modular>.Failure($"[{sectionName}] - {keyName} - No matching Params{paramNumber} found!");
                        }

                        ret.SlotDisplayRule = paramN;
                    }
                }
            }

            #endregion

            #region Module

            else if (keyNameList.Contains("Width"))
            {
                // EDS Keywords - Module
                ret = new Modular(ModularType.Module);

                // Width
                keyName = "Width";
                // Width is required to have at least one field; the first is the consumed slot
                // count.
                var tmpList = EdsConvert.GetFieldList(_edsIni.ReadString(sectionName, keyName, string.Empty));
                if (!tmpList.Any())
                {
                    return MyResult<Modular>.Failure($"[{sectionName}] - {keyName} - This required field is empty.");
                }

                var uintRet = EdsConvert.ToEdsUint(tmpList[0], 0, ushort.MaxValue);
                if (!uintRet.Result)
                {
                    return MyResult<Modular>.Failure($"[{sectionName}] - {keyName} - {uintRet.ErrorMessage}");
                }

                var width = new Structure.EDS.Width
                {
                    ConsumedSlot = uintRet.ReturnValue
                };

                // The second field is optional and fills ConnectSlot; with fields 2 and 1,
                // ConsumedSlot is 2 and ConnectSlot is 1, and any fields after the second are
                // ignored.
                if (tmpList.Count >= 2)
                {
                    uintRet = EdsConvert.ToEdsUint(tmpList[1], 0, ushort.MaxValue);
                    if (!uintRet.Result)
                    {
                        return MyResult<Modular>.Failure($"[{sectionName}] - {keyName} - {uintRet.ErrorMessage}");
                    }

                    width.ConnectSlot = uintRet.ReturnValue;
                }

                ret.Width = width;

                // RackN
                uint rackN = 1;
                // Rack keys are read in consecutive order starting at Rack1, so a gap stops the
                // scan: with Rack1 and Rack3 present, only Rack1 is read.
                keyName = $"Rack{rackN}";

                while (keyNameList.Contains(keyName))
                {
                    var rack = new RackN(rackN);

                    tmpList = EdsConvert.GetFieldList(_edsIni.ReadString(sectionName, keyName, string.Empty));
                    // Fields 0 to 4 hold the rack identity, fields 5 to 7 are not read, and
                    // everything from index 8 onward is a legal slot, which is why at least nine
                    // fields are needed.
                    if (tmpList.Count < 9)
                    {
                        return MyResult<Modular>.Failure($"[{sectionName}] - {keyName} - This required field size is less than 9.");
                    }

                    uintRet = EdsConvert.ToEdsUint(tmpList[0], 0, ushort.MaxValue);
                    if (!uintRet.Result)
                    {
                        return MyResult<Modular>.Failure($"[{sectionName}] - {keyName} - {uintRet.ErrorMessage}");
                    }
                    rack.VendorID = uintRet.ReturnValue;

                    uintRet = EdsConvert.ToEdsUint(tmpList[1], 0, ushort.MaxValue);
                    if (!uintRet.Result)
                    {
                        return MyResult<Modular>.Failure($"[{sectionName}] - {keyName} - {uintRet.ErrorMessage}");
                    }
                    rack.ProductType = uintRet.ReturnValue;

                    uintRet = EdsConvert.ToEdsUint(tmpList[2], 0, ushort.MaxValue);
                    if (!uintRet.Result)
                    {
                        return MyResult<Modular>.Failure($"[{sectionName}] - {keyName} - {uintRet.ErrorMessage}");
                    }
                    rack.ProductCode = uintRet.ReturnValue;

                    uintRet = EdsConvert.ToEdsUint(tmpList[3], 0, ushort.MaxValue);
                    if (!uintRet.Result)
                    {
                        return MyResult<Modular>.Failure($"[{sectionName}] - {keyName} - {uintRet.ErrorMessage}");
                    }
                    rack.MajorRevision = uintRet.ReturnValue;

                    uintRet = EdsConvert.ToEdsUint(tmpList[4], 0, ushort.MaxValue);
                    if (!uintRet.Result)
                    {
                        return MyResult<Modular>.Failure($"[{sectionName}] - {keyName} - {uintRet.ErrorMessage}");
                    }
                    rack.MinorRevision = uintRet.ReturnValue;

                    // With ten fields, LegalSlot receives the values at index 8 and 9; with
                    // exactly nine, it receives one value.
                    for (int i = 8; i < tmpList.Count; i++)
                    {
                        uintRet = EdsConvert.ToEdsUint(tmpList[i], 0, ushort.MaxValue);
                        if (!uintRet.Result)
                        {
                            return MyResult<Modular>.Failure($"[{sectionName}] - {keyName} - {uintRet.ErrorMessage}");
                        }
                        rack.LegalSlot.Add(uintRet.ReturnValue);
                    }

                    ret.RackList.Add(rack);

                    // Pre-increment advances rackN before the next name is built, so Rack1 is
                    // followed by Rack2 and the loop ends at the first missing number.
                    keyName = $"Rack{++rackN}";
                }

                _edsIni.ReadString(sectionName, keyName, string.Empty);
            }

            #endregion

            else
            {
                // A section that has keys but neither DefineSlotsInRack nor Width fails instead of
                // returning null.
                return MyResult<Modular>.Failure($"[{sectionName}] - The device seems to be neither a Chassis nor a Module.");
            }

            #endregion

            return MyResult<Modular>.OK(ret);
        }

        #endregion

        #region Capacity

        /// <summary>
        /// Needs no parameters because every value comes from the Capacity section of _edsIni; a
        /// missing or empty section yields OK with a null Capacity.
        /// </summary>
        private static MyResult<Capacity> GetCapacity()
        {
            #region Parameter Check

            string sectionName = "Capacity";
            var keyNameList = _edsIni.GetAllKeys(sectionName);
            if (!keyNameList.Any())
            {
                return MyResult<Capacity>.OK(null);
            }

            #endregion

            #region Setup Capacity

            var ret = new Capacity();

            string keyName = null;

            #region TrafficSpecN

            // Keys that start with TSpec followed by digits are kept, and only those digits are
            // taken; the key name is later rebuilt from the parsed number, so "TSpec02" is read
            // under the name "TSpec2".
            var tmpStrList = keyNameList.Where(x =>
            {
                var match = Regex.Match(x, @"^TSpec([\d]+)");
                return match.Success && match.Groups.Count == 2;
            }).Select(y =>
            {
                var match = Regex.Match(y, @"^TSpec([\d]+)");
                return match.Groups[1].Value;
            }).ToList();

            // Entries are added in the order the keys are returned, without sorting, and two keys
            // that parse to the same number produce two entries.
            var trafficSpecList = new List<TSpecN>();
            foreach (var tmpStr in tmpStrList)
            {
                var n = uint.Parse(tmpStr);
                keyName = $"TSpec{n}";
                var retList = EdsConvert.GetFieldList(_edsIni.ReadString(sectionName, keyName, string.Empty));
                // At least three fields are required, for direction, connection size and packet
                // rate; any further fields are ignored.
                if (retList.Count < 3)
                {
                    return MyResult<Capacity>.Failure($"[{sectionName}] - {keyName} - This required field size is less than 3.");
                }

                // The first field is converted to the traffic direction; a conversion failure
                // stops the whole Capacity parse.
                var txRxRet = EdsConvert.ToTrafficSpecTxRx(retList[0]);
                if (!txRxRet.Result)
                {
                    return MyResult<Capacity>.Failure($"[{sectionName}] - {keyName} - {txRxRet.ErrorMessage}");
                }

                var trafficSpec = new TSpecN(n)
                {
                    TxRx = txRxRet.ReturnValue
                };

                // Connection size is limited to 0..65535.
                var retUint = EdsConvert.ToEdsUint(retList[1], 0, ushort.MaxValue);
                if (!retUint.Result)
                {
                    return MyResult<Capacity>.Failure($"[{sectionName}] - {keyName} - {retUint.ErrorMessage}");
                }
                trafficSpec.ConnSize = retUint.ReturnValue;

                // The packet rate takes the full 32-bit unsigned range, unlike the 16-bit limits
                // used elsewhere in this section.
                var packetsRet = EdsConvert.ToEdsUdint(retList[2], 0u, uint.MaxValue);
                if (!packetsRet.Result)
                {
                    return MyResult<Capacity>.Failure($"[{sectionName}] - {keyName} - {packetsRet.ErrorMessage}");
                }
                trafficSpec.PacketsPerSecond = packetsRet.ReturnValue;

                trafficSpecList.Add(trafficSpec);
            }

            // The list is assigned even when no TSpec keys exist, so TrafficSpecList is then empty
            // rather than null.
            ret.TrafficSpecList = trafficSpecList;

            #endregion

            #region Capacities

            // ConnOverhead
            keyName = "ConnOverhead";
            // The capacity keys are each optional; an absent key leaves the property at whatever
            // value a new Capacity holds.
            if (keyNameList.Contains(keyName))
            {
                // ConnOverhead accepts any finite float between float.MinValue and float.MaxValue,
                // negatives included.
                var floatRet = EdsConvert.ToEdsReal(_edsIni.ReadString(sectionName, keyName, string.Empty), float.MinValue, float.MaxValue);
                if (!floatRet.Result)
                {
                    return MyResult<Capacity>.Failure($"[{sectionName}] - {keyName} - {floatRet.ErrorMessage}");
                }

                ret.ConnOverhead = floatRet.ReturnValue;
            }

            // MaxCIPConnections
            keyName = "MaxCIPConnections";
            if (keyNameList.Contains(keyName))
            {
                // Like every limit that follows, this value must fit in 0..65535 but is stored as
                // a uint.
                var uintRet = EdsConvert.ToEdsUint(_edsIni.ReadString(sectionName, keyName, string.Empty), 0, ushort.MaxValue);
                if (!uintRet.Result)
                {
                    return MyResult<Capacity>.Failure($"[{sectionName}] - {keyName} - {uintRet.ErrorMessage}");
                }

                ret.MaxCIPConnections = uintRet.ReturnValue;
            }

            // MaxIOConnections
            keyName = "MaxIOConnections";
            if (keyNameList.Contains(keyName))
            {
                var uintRet = EdsConvert.ToEdsUint(_edsIni.ReadString(sectionName, keyName, string.Empty), 0, ushort.MaxValue);
                if (!uintRet.Result)
                {
                    return MyResult<Capacity>.Failure($"[{sectionName}] - {keyName} - {uintRet.ErrorMessage}");
                }

                ret.MaxIOConnections = uintRet.ReturnValue;
            }

            // MaxMsgConnections
            keyName = "MaxMsgConnections";
            if (keyNameList.Contains(keyName))
            {
                var uintRet = EdsConvert.ToEdsUint(_edsIni.ReadString(sectionName, keyName, string.Empty), 0, ushort.MaxValue);
                if (!uintRet.Result)
                {
                    return MyResult<Capacity>.Failure($"[{sectionName}] - {keyName} - {uintRet.ErrorMessage}");
                }

                ret.MaxMsgConnections = uintRet.ReturnValue;
            }

            // MaxIOProducers
            keyName = "MaxIOProducers";
            if (keyNameList.Contains(keyName))
            {
                var uintRet = EdsConvert.ToEdsUint(_edsIni.ReadString(sectionName, keyName, string.Empty), 0, ushort.MaxValue);
                if (!uintRet.Result)
                {
                    return MyResult<Capacity>.Failure($"[{sectionName}] - {keyName} - {uintRet.ErrorMessage}");
                }

                ret.MaxIOProducers = uintRet.ReturnValue;
            }

            // MaxIOConsumers
            keyName = "MaxIOConsumers";
            if (keyNameList.Contains(keyName))
            {
                var uintRet = EdsConvert.ToEdsUint(_edsIni.ReadString(sectionName, keyName, string.Empty), 0, ushort.MaxValue);
                if (!uintRet.Result)
                {
                    return MyResult<Capacity>.Failure($"[{sectionName}] - {keyName} - {uintRet.ErrorMessage}");
                }

                ret.MaxIOConsumers = uintRet.ReturnValue;
            }

            // MaxIOProduceConsume
            keyName = "MaxIOProduceConsume";
            if (keyNameList.Contains(keyName))
            {
                var uintRet = EdsConvert.ToEdsUint(_edsIni.ReadString(sectionName, keyName, string.Empty), 0, ushort.MaxValue);
                if (!uintRet.Result)
                {
                    return MyResult<Capacity>.Failure($"[{sectionName}] - {keyName} - {uintRet.ErrorMessage}");
                }

                ret.MaxIOProduceConsume = uintRet.ReturnValue;
            }

            // MaxIOMcastProducers
            keyName = "MaxIOMcastProducers";
            if (keyNameList.Contains(keyName))
            {
                var uintRet = EdsConvert.ToEdsUint(_edsIni.ReadString(sectionName, keyName, string.Empty), 0, ushort.MaxValue);
                if (!uintRet.Result)
                {
                    return MyResult<Capacity>.Failure($"[{sectionName}] - {keyName} - {uintRet.ErrorMessage}");
                }

                ret.MaxIOMcastProducers = uintRet.ReturnValue;
            }

            // MaxIOMcastConsumers
            keyName = "MaxIOMcastConsumers";
            if (keyNameList.Contains(keyName))
            {
                var uintRet = EdsConvert.ToEdsUint(_edsIni.ReadString(sectionName, keyName, string.Empty), 0, ushort.MaxValue);
                if (!uintRet.Result)
                {
                    return MyResult<Capacity>.Failure($"[{sectionName}] - {keyName} - {uintRet.ErrorMessage}");
                }

                ret.MaxIOMcastConsumers = uintRet.ReturnValue;
            }

            // MaxConsumersPerMcast
            keyName = "MaxConsumersPerMcast";
            if (keyNameList.Contains(keyName))
            {
                var uintRet = EdsConvert.ToEdsUint(_edsIni.ReadString(sectionName, keyName, string.Empty), 0, ushort.MaxValue);
                if (!uintRet.Result)
                {
                    return MyResult<Capacity>.Failure($"[{sectionName}] - {keyName} - {uintRet.ErrorMessage}");
                }

                ret.MaxConsumersPerMcast = uintRet.ReturnValue;
            }

            #endregion

            #endregion

            // Reaching this point means every TSpec entry and every capacity key that was present
            // converted successfully.
            return MyResult<Capacity>.OK(ret);
        }

        #endregion

        #endregion
    }
}
