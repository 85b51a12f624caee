/*
 * Builds the Assembly section object from the data in _edsIni in three stages. It reads the common
 * object-class fields first. Next, every key starting with one of the Assem, ProxyAssem,
 * ProxiedAssem, Variant, BitStringVariant or Array prefixes becomes an empty numbered item, with
 * duplicate checks. Only then is each item's value string parsed by its own entry parser, so each
 * parser gets lists that already hold every declared item, including those whose keys come later.
 * Passes run in a fixed order (assembly items, variants, bit-string variants, arrays), and any
 * failure stops at once with a message prefixed by the section and key.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.IO;
using SolsaVel.Common.Interface.DescriptionFile.EDS;
using SolsaVel.DescriptionFile.Structure.EDS;

namespace SolsaVel.DescriptionFile.Parser.EDS
{
    public static partial class EdsParser
    {
        /// <summary>
        /// Returns OK with a null value when the section has no keys, so callers must treat null as
        /// "no Assembly section" rather than as an error; a parse problem instead comes back as
        /// Failure carrying the message text built here.
        /// </summary>
        private static MyResult<SolsaVel.DescriptionFile.Structure.EDS.Assembly> GetAssembly(IParams edsInfoParams)
        {
            // The same name serves as the section for every read below and as the bracketed prefix
            // of every error message.
            string entryName = "Assembly";
            IList<string> keys = _edsIni.GetAllKeys(entryName);
            if (!keys.Any())
            {
                return MyResult<SolsaVel.DescriptionFile.Structure.EDS.Assembly>.OK(null);
            }

            SolsaVel.DescriptionFile.Structure.EDS.Assembly assemblyEntry = new SolsaVel.DescriptionFile.Structure.EDS.Assembly();

            // Fills the shared object-class fields on assemblyEntry from the same key list; a
            // failure is returned with its message passed through as is.
            MyResult commonResult = GetCommonObjectClassEntry<SolsaVel.DescriptionFile.Structure.EDS.Assembly>(assemblyEntry, entryName, keys);
            if (!commonResult.Result)
            {
                return MyResult<SolsaVel.DescriptionFile.Structure.EDS.Assembly>.Failure(commonResult.ErrorMessage);
            }

            // An unset Revision defaults to 2, while an explicit revision read by the common step
            // is kept.
            if (!assemblyEntry.Revision.HasValue)
            {
                assemblyEntry.Revision = (ushort?)2;
            }

            // Reused by every parse pass below to rebuild the key name from an item's type and
            // number, both to read the value and to prefix error messages.
            string keyName = null;
            // Items are appended in the order GetAllKeys yields the keys, and each later pass
            // parses them in that same order.
            List<AssemNBase> assemNList = new List<AssemNBase>();
            List<VariantNBase> variantNList = new List<VariantNBase>();
            List<BitStringVariantN> bsvNList = new List<BitStringVariantN>();
            List<ArrayN> arrayNList = new List<ArrayN>();

            // Keys matching none of the prefixes are skipped here. Branch order matters: "Assem"
            // also matches "AssemExa" and "Variant" also matches "VariantExa", so the Exa form is
            // told apart only by the inner StartsWith test. "ProxyAssem", "ProxiedAssem" and
            // "BitStringVariant" don't start with "Assem" or "Variant", so they reach their own
            // branches.
            foreach (string key in keys)
            {
                // Assem* entry
                if (key.StartsWith("Assem") || key.StartsWith("AssemExa") ||
                    key.StartsWith("ProxyAssem") || key.StartsWith("ProxyAssemExa") ||
                    key.StartsWith("ProxiedAssem") || key.StartsWith("ProxiedAssemExa") ||

                    // Variant* entry
                    key.StartsWith("Variant") || key.StartsWith("VariantExa") ||

                    // BitStringVariant* entry
                    key.StartsWith("BitStringVariant") ||

                    // Array* entry
                    key.StartsWith("Array"))
                {
                    // The number is every digit left after all other characters are stripped, e.g.
                    // "ProxyAssemExa12" gives "12" and so 12. It is then checked by
                    // EdsConvert.ToEdsUdint against the bounds 1 and UInt32.MaxValue, and a failed
                    // conversion aborts the whole section.
                    MyResult<uint> converter = EdsConvert.ToEdsUdint(Regex.Replace(key, "[^0-9]", string.Empty), 1, UInt32.MaxValue);
                    if (!converter.Result)
                    {
                        return MyResult<SolsaVel.DescriptionFile.Structure.EDS.Assembly>.Failure($"[{entryName}] - {key} - {converter.ErrorMessage}");
                    }
                    uint number = converter.ReturnValue;

                    // Assem or AssemExa entry
                    if (key.StartsWith("Assem"))
                    {
                        // The plain and Exa forms share one number space: for AssemExa3 arriving
                        // after Assem3, this check finds the AssemN with number 3 and fails with
                        // "Assem3 already exists. 3 is repeated."
                        if (assemNList.FirstOrDefault(x => x is AssemN && x.Number == number) != null)
                        {
                            return MyResult<SolsaVel.DescriptionFile.Structure.EDS.Assembly>.Failure($"[{entryName}] - {key} - Assem{number} already exists. {number} is repeated.");
                        }
                        if (assemNList.FirstOrDefault(x => x is AssemExaN && x.Number == number) != null)
                        {
                            return MyResult<SolsaVel.DescriptionFile.Structure.EDS.Assembly>.Failure($"[{entryName}] - {key} - AssemExa{number} already exists. {number} is repeated.");
                        }
                        // Only the number is stored now; the item's content is filled in by the
                        // parse pass that runs after all keys are classified.
                        if (key.StartsWith("AssemExa"))
                        {
                            AssemExaN assemExaNItem = new AssemExaN(number);
                            assemNList.Add(assemExaNItem);
                        }
                        else
                        {
                            AssemN assemNItem = new AssemN(number);
                            assemNList.Add(assemNItem);
                        }
                    }

                    // ProxyAssem or ProxyAssemExa entry
                    else if (key.StartsWith("ProxyAssem"))
                    {
                        // Same shared-number rule as the Assem branch, applied to the ProxyAssemN
                        // and ProxyAssemExaN types.
                        if (assemNList.FirstOrDefault(x => x is ProxyAssemN && x.Number == number) != null)
                        {
                            return MyResult<SolsaVel.DescriptionFile.Structure.EDS.Assembly>.Failure($"[{entryName}] - {key} - ProxyAssem{number} already exists. {number} is repeated.");
                        }
                        if (assemNList.FirstOrDefault(x => x is ProxyAssemExaN && x.Number == number) != null)
                        {
                            return MyResult<SolsaVel.DescriptionFile.Structure.EDS.Assembly>.Failure($"[{entryName}] - {key} - ProxyAssemExa{number} already exists. {number} is repeated.");
                        }
                        if (key.StartsWith("ProxyAssemExa"))
                        {
                            ProxyAssemExaN proxyAssemExaNItem = new ProxyAssemExaN(number);
                            assemNList.Add(proxyAssemExaNItem);
                        }
                        else
                        {
                            ProxyAssemN proxyAssemNItem = new ProxyAssemN(number);
                            assemNList.Add(proxyAssemNItem);
                        }
                    }

                    // ProxiedAssem or ProxiedAssemExa entry
                    else if (key.StartsWith("ProxiedAssem"))
                    {
                        // Same shared-number rule, applied to the ProxiedAssemN and
                        // ProxiedAssemExaN types.
                        if (assemNList.FirstOrDefault(x => x is ProxiedAssemN && x.Number == number) != null)
                        {
                            return MyResult<SolsaVel.DescriptionFile.Structure.EDS.Assembly>.Failure($"[{entryName}] - {key} - ProxiedAssem{number} already exists. {number} is repeated.");
                        }
                        if (assemNList.FirstOrDefault(x => x is ProxiedAssemExaN && x.Number == number) != null)
                        {
                            return MyResult<SolsaVel.DescriptionFile.Structure.EDS.Assembly>.Failure($"[{entryName}] - {key} - ProxiedAssemExa{number} already exists. {number} is repeated.");
                        }
                        if (key.StartsWith("ProxiedAssemExa"))
                        {
                            ProxiedAssemExaN proxiedAssemExaNItem = new ProxiedAssemExaN(number);
                            assemNList.Add(proxiedAssemExaNItem);
                        }
                        else
                        {
                            ProxiedAssemN proxiedAssemNItem = new ProxiedAssemN(number);
                            assemNList.Add(proxiedAssemNItem);
                        }
                    }

                    // Variant or VariantExa entry
                    else if (key.StartsWith("Variant"))
                    {
                        // Variant and VariantExa numbers are checked together in variantNList, the
                        // same way as the Assem family.
                        if (variantNList.FirstOrDefault(x => x is VariantN && x.Number == number) != null)
                        {
                            return MyResult<SolsaVel.DescriptionFile.Structure.EDS.Assembly>.Failure($"[{entryName}] - {key} - Variant{number} already exists. {number} is repeated.");
                        }
                        if (variantNList.FirstOrDefault(x => x is VariantExaN && x.Number == number) != null)
                        {
                            return MyResult<SolsaVel.DescriptionFile.Structure.EDS.Assembly>.Failure($"[{entryName}] - {key} - VariantExa{number} already exists. {number} is repeated.");
                        }
                        if (key.StartsWith("VariantExa"))
                        {
                            VariantExaN variantExaNItem = new VariantExaN(number);
                            variantNList.Add(variantExaNItem);
                        }
                        else
                        {
                            VariantN variantNItem = new VariantN(number);
                            variantNList.Add(variantNItem);
                        }
                    }

                    // BitStringVariant entry
                    else if (key.StartsWith("BitStringVariant"))
                    {
                        // BitStringVariant has no Exa form, so one check on the number alone is
                        // enough.
                        if (bsvNList.FirstOrDefault(x => x.Number == number) != null)
                        {
                            return MyResult<SolsaVel.DescriptionFile.Structure.EDS.Assembly>.Failure($"[{entryName}] - {key} - BitStringVariant{number} already exists. {number} is repeated.");
                        }
                        BitStringVariantN bitStringVariantNItem = new BitStringVariantN(number);
                        bsvNList.Add(bitStringVariantNItem);
                    }

                    // Array entry
                    else
                    {
                        // Reached only for keys starting with "Array", since the outer test admits
                        // no other prefix.
                        if (arrayNList.FirstOrDefault(x => x.Number == number) != null)
                        {
                            return MyResult<SolsaVel.DescriptionFile.Structure.EDS.Assembly>.Failure($"[{entryName}] - {key} - Array{number} already exists. {number} is repeated.");
                        }
                        ArrayN arrayNItem = new ArrayN(number);
                        arrayNList.Add(arrayNItem);
                    }
                }
            }

            // Assembly items are parsed first. At this point the variant, bit-string variant and
            // array items in the lists passed below have not yet had parsed fields copied into
            // them by their own passes.
            foreach (AssemNBase assemN in assemNList)
            {
                // Plain forms go to GetAssemblyAssemNEntry and Exa forms to
                // GetAssemblyAssemExaNEntry; the value is read with String.Empty passed as the
                // default.
                if (assemN is AssemN || assemN is ProxyAssemN || assemN is ProxiedAssemN)
                {
                    if (assemN is AssemN)
                    {
                        keyName = string.Format("Assem{0}", assemN.Number);
                    }
                    else if (assemN is ProxyAssemN)
                    {
                        keyName = string.Format("ProxyAssem{0}", assemN.Number);
                    }
                    else
                    {
                        keyName = string.Format("ProxiedAssem{0}", assemN.Number);
                    }

                    string itemValue = _edsIni.ReadString(entryName, keyName, String.Empty);
                    // The item object itself is passed in along with the full assembly list; a
                    // failure is prefixed with the section and rebuilt key, e.g. "[Assembly] -
                    // Assem3 - " followed by the parser's message.
                    MyResult<AssemNBase> assemNResult = GetAssemblyAssemNEntry(assemN, itemValue, edsInfoParams, assemNList);
                    if (!assemNResult.Result)
                    {
                        return MyResult<SolsaVel.DescriptionFile.Structure.EDS.Assembly>.Failure($"[{entryName}] - {keyName} - {assemNResult.ErrorMessage}");
                    }
                }
                else
                {
                    if (assemN is AssemExaN)
                    {
                        keyName = string.Format("AssemExa{0}", assemN.Number);
                    }
                    else if (assemN is ProxyAssemExaN)
                    {
                        keyName = string.Format("ProxyAssemExa{0}", assemN.Number);
                    }
                    else
                    {
                        keyName = string.Format("ProxiedAssemExa{0}", assemN.Number);
                    }

                    string itemValue = _edsIni.ReadString(entryName, keyName, String.Empty);
                    // Besides the assembly list, the Exa parser also receives the variant,
                    // bit-string variant and array lists. Every item reaching this branch is
                    // expected to be one of the three Exa types for the cast to AssemExaNBase to
                    // hold.
                    MyResult<AssemExaNBase> assemExaNResult = GetAssemblyAssemExaNEntry(assemN as AssemExaNBase, itemValue, edsInfoParams, assemNList, variantNList, bsvNList, arrayNList);
                    if (!assemExaNResult.Result)
                    {
                        return MyResult<SolsaVel.DescriptionFile.Structure.EDS.Assembly>.Failure($"[{entryName}] - {keyName} - {assemExaNResult.ErrorMessage}");
                    }
                }
            }

            // The parser returns a separate object whose fields are copied into the existing item,
            // so the instance already held in variantNList, which the array pass receives later,
            // carries the parsed data.
            foreach (VariantNBase variant in variantNList)
            {
                if (variant is VariantN)
                {
                    uint number = variant.Number;
                    keyName = "Variant" + number.ToString();

                    string itemValue = _edsIni.ReadString(entryName, keyName, String.Empty);
                    // Plain variants are parsed against the assembly list only; VariantExa entries
                    // below also receive arrayNList.
                    MyResult<VariantN> variantNResult = GetAssemblyVariantNEntry(number, itemValue, edsInfoParams, assemNList);
                    if (!variantNResult.Result)
                    {
                        return MyResult<SolsaVel.DescriptionFile.Structure.EDS.Assembly>.Failure($"[{entryName}] - {keyName} - {variantNResult.ErrorMessage}");
                    }

                    ((VariantN)variant).Name = variantNResult.ReturnValue.Name;
                    ((VariantN)variant).HelpString = variantNResult.ReturnValue.HelpString;
                    ((VariantN)variant).SwitchSelectorField = variantNResult.ReturnValue.SwitchSelectorField;
                    ((VariantN)variant).SwitchSelector = variantNResult.ReturnValue.SwitchSelector;
                    ((VariantN)variant).HaveBitOffset = variantNResult.ReturnValue.HaveBitOffset;
                    // BitOffset and BitOffsetNumber are copied only when the parsed variant
                    // reports a bit offset; otherwise the item keeps the values it already had.
                    if (((VariantN)variant).HaveBitOffset)
                    {
                        ((VariantN)variant).BitOffset = variantNResult.ReturnValue.BitOffset;
                        ((VariantN)variant).BitOffsetNumber = variantNResult.ReturnValue.BitOffsetNumber;
                    }
                    ((VariantN)variant).FirstSelectionValue = variantNResult.ReturnValue.FirstSelectionValue;
                    ((VariantN)variant).FirstSelectionEntry = variantNResult.ReturnValue.FirstSelectionEntry;
                    ((VariantN)variant).SecondSelectionValue = variantNResult.ReturnValue.SecondSelectionValue;
                    ((VariantN)variant).SecondSelectionEntry = variantNResult.ReturnValue.SecondSelectionEntry;
                    ((VariantN)variant).SubsequentSelectionList = variantNResult.ReturnValue.SubsequentSelectionList;
                }
                else
                {
                    uint number = ((VariantExaN)variant).Number;
                    keyName = "VariantExa" + number.ToString();

                    string itemValue = _edsIni.ReadString(entryName, keyName, String.Empty);
                    // Same copy-into-place approach as the plain variant, with the parser also
                    // given the array list.
                    MyResult<VariantExaN> variantExaNResult = GetAssemblyVariantExaNEntry(number, itemValue, edsInfoParams, assemNList, arrayNList);
                    if (!variantExaNResult.Result)
                    {
                        return MyResult<SolsaVel.DescriptionFile.Structure.EDS.Assembly>.Failure($"[{entryName}] - {keyName} - {variantExaNResult.ErrorMessage}");
                    }

                    ((VariantExaN)variant).Name = variantExaNResult.ReturnValue.Name;
                    ((VariantExaN)variant).HelpString = variantExaNResult.ReturnValue.HelpString;
                    ((VariantExaN)variant).SwitchSelectorField = variantExaNResult.ReturnValue.SwitchSelectorField;
                    ((VariantExaN)variant).SwitchSelector = variantExaNResult.ReturnValue.SwitchSelector;
                    ((VariantExaN)variant).HaveBitOffset = variantExaNResult.ReturnValue.HaveBitOffset;
                    // Same rule as for plain variants: bit-offset fields are copied only when
                    // HaveBitOffset is true.
                    if (((VariantExaN)variant).HaveBitOffset)
                    {
                        ((VariantExaN)variant).BitOffset = variantExaNResult.ReturnValue.BitOffset;
                        ((VariantExaN)variant).BitOffsetNumber = variantExaNResult.ReturnValue.BitOffsetNumber;
                    }
                    ((VariantExaN)variant).FirstSelectionValue = variantExaNResult.ReturnValue.FirstSelectionValue;
                    ((VariantExaN)variant).FirstSelectionEntry = variantExaNResult.ReturnValue.FirstSelectionEntry;
                    ((VariantExaN)variant).SecondSelectionValue = variantExaNResult.ReturnValue.SecondSelectionValue;
                    ((VariantExaN)variant).SecondSelectionEntry = variantExaNResult.ReturnValue.SecondSelectionEntry;
                    ((VariantExaN)variant).SubsequentSelectionList = variantExaNResult.ReturnValue.SubsequentSelectionList;
                }
            }

            // Bit-string variants are parsed against the assembly and array lists; by now assembly
            // items and variants have been parsed, while array items have not yet had parsed
            // fields copied in.
            foreach (BitStringVariantN bsvN in bsvNList)
            {
                uint number = bsvN.Number;
                keyName = "BitStringVariant" + number.ToString();

                string itemValue = _edsIni.ReadString(entryName, keyName, String.Empty);
                MyResult<BitStringVariantN> bitStringVariantNResult = GetAssemblyBitStringVariantNEntry(number, itemValue, edsInfoParams, assemNList, arrayNList);
                if (!bitStringVariantNResult.Result)
                {
                    return MyResult<SolsaVel.DescriptionFile.Structure.EDS.Assembly>.Failure($"[{entryName}] - {keyName} - {bitStringVariantNResult.ErrorMessage}");
                }

                // Copied field by field into the existing item, so the instance in bsvNList, which
                // the array pass receives, now holds the parsed data.
                bsvN.Name = bitStringVariantNResult.ReturnValue.Name;
                bsvN.HelpString = bitStringVariantNResult.ReturnValue.HelpString;
                bsvN.BitSwitchSelector = bitStringVariantNResult.ReturnValue.BitSwitchSelector;
                bsvN.BitSwitchSelectorField = bitStringVariantNResult.ReturnValue.BitSwitchSelectorField;
                bsvN.BitSelectionList = bitStringVariantNResult.ReturnValue.BitSelectionList;
            }

            // Arrays are parsed last, so the variant and bit-string variant lists they receive
            // have already had all parsed fields copied in.
            foreach (ArrayN arrayN in arrayNList)
            {
                uint number = arrayN.Number;
                keyName = "Array" + number.ToString();

                string itemValue = _edsIni.ReadString(entryName, keyName, String.Empty);
                MyResult<ArrayN> arrayNResult = GetAssemblyArrayNEntry(number, itemValue, edsInfoParams, assemNList, variantNList, bsvNList);
                if (!arrayNResult.Result)
                {
                    return MyResult<SolsaVel.DescriptionFile.Structure.EDS.Assembly>.Failure($"[{entryName}] - {keyName} - {arrayNResult.ErrorMessage}");
                }

                // Copied into the existing item rather than replacing it, so any list still
                // holding this instance sees the parsed values.
                arrayN.Name = arrayNResult.ReturnValue.Name;
                arrayN.Path = arrayNResult.ReturnValue.Path;
                arrayN.Descriptor = arrayNResult.ReturnValue.Descriptor;
                arrayN.HelpString = arrayNResult.ReturnValue.HelpString;
                arrayN.ArrayElementSize = arrayNResult.ReturnValue.ArrayElementSize;
                arrayN.ArrayElementType = arrayNResult.ReturnValue.ArrayElementType;
                arrayN.ArrayElementTypeField = arrayNResult.ReturnValue.ArrayElementTypeField;
                arrayN.NumberOfDimensions = arrayNResult.ReturnValue.NumberOfDimensions;
                arrayN.NumberOfDimensionElementsList = arrayNResult.ReturnValue.NumberOfDimensionElementsList;
            }

            // An empty category leaves its list property on the Assembly object unassigned rather
            // than setting an empty list.
            if (assemNList.Count != 0)
            {
                assemblyEntry.AssemList = assemNList;
            }
            if (variantNList.Count != 0)
            {
                assemblyEntry.VariantList = variantNList;
            }
            if (bsvNList.Count != 0)
            {
                assemblyEntry.BitStringVariantList = bsvNList;
            }
            if (arrayNList.Count != 0)
            {
                assemblyEntry.ArrayList = arrayNList;
            }

            // Reached only after every item in all four categories has parsed without error.
            return MyResult<SolsaVel.DescriptionFile.Structure.EDS.Assembly>.OK(assemblyEntry);
        }
    }
}
