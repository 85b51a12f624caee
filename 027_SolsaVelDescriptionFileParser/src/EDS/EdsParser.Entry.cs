using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using SolsaVel.Common.Interface.DescriptionFile.EDS;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Structure.EDS;

namespace SolsaVel.DescriptionFile.Parser.EDS
{
    public static partial class EdsParser
    {
        /// <summary>
        /// The Array entry that a reference such as "Array3" names.
        /// </summary>
        private static MyResult<ArrayN> FindArrayEntry(string entryName, List<ArrayN> arrayList)
        {
            var match = Regex.Match(entryName.Trim(), @"^Array(\d+)$");
            if (!match.Success)
            {
                return MyResult<ArrayN>.Failure("Format is wrong.");
            }
            var number = match.Groups[1].Value.ToEdsUdint(1);
            if (!number.Result)
            {
                return MyResult<ArrayN>.Failure(number.ErrorMessage);
            }
            var array = arrayList?.FirstOrDefault(x => x.Number == number.ReturnValue);
            return array == null
                ? MyResult<ArrayN>.Failure($"No matching Array{number.ReturnValue} found!")
                : MyResult<ArrayN>.OK(array);
        }

        /// <summary>
        /// One bit selection of a bit-string variant: the bit value and the entries (Param, Assem,
        /// AssemExa or Array) that are used when the bit is set and when it is reset.
        /// </summary>
        private static MyResult<BitStringVariantN.BitSelection> GetBitSelection(string valueField, string setField, string resetField,
            IParams edsInfoParams, List<AssemNBase> assemList, List<ArrayN> arrayList)
        {
            var value = valueField.ToEdsUint();
            if (!value.Result)
            {
                return MyResult<BitStringVariantN.BitSelection>.Failure($"Bit selection value ({valueField}): {value.ErrorMessage}");
            }
            var set = GetBitSelectionEntry(setField, edsInfoParams, assemList, arrayList);
            if (!set.Result)
            {
                return MyResult<BitStringVariantN.BitSelection>.Failure($"Bit selection set entry ({setField}): {set.ErrorMessage}");
            }
            var reset = GetBitSelectionEntry(resetField, edsInfoParams, assemList, arrayList);
            if (!reset.Result)
            {
                return MyResult<BitStringVariantN.BitSelection>.Failure($"Bit selection reset entry ({resetField}): {reset.ErrorMessage}");
            }
            return MyResult<BitStringVariantN.BitSelection>.OK(new BitStringVariantN.BitSelection
            {
                Value = value.ReturnValue,
                SetEntry = set.ReturnValue.Item1,
                SetEntryField = set.ReturnValue.Item2,
                ResetEntry = reset.ReturnValue.Item1,
                ResetEntryField = reset.ReturnValue.Item2
            });
        }

        private static MyResult<(object, Assembly_BitStringVariant_BitSelectionEntry)> GetBitSelectionEntry(string field,
            IParams edsInfoParams, List<AssemNBase> assemList, List<ArrayN> arrayList)
        {
            field = field.Trim();
            if (string.IsNullOrEmpty(field))
            {
                return MyResult<(object, Assembly_BitStringVariant_BitSelectionEntry)>.OK((null, Assembly_BitStringVariant_BitSelectionEntry.Empty));
            }
            if (field.StartsWith("Param"))
            {
                var param = FindParamEntry(field, ParamType.ParamN, edsInfoParams);
                return param.Result
                    ? MyResult<(object, Assembly_BitStringVariant_BitSelectionEntry)>.OK((param.ReturnValue, Assembly_BitStringVariant_BitSelectionEntry.ParamN))
                    : MyResult<(object, Assembly_BitStringVariant_BitSelectionEntry)>.Failure(param.ErrorMessage);
            }
            if (field.StartsWith("Array"))
            {
                var array = FindArrayEntry(field, arrayList);
                return array.Result
                    ? MyResult<(object, Assembly_BitStringVariant_BitSelectionEntry)>.OK((array.ReturnValue, Assembly_BitStringVariant_BitSelectionEntry.ArrayN))
                    : MyResult<(object, Assembly_BitStringVariant_BitSelectionEntry)>.Failure(array.ErrorMessage);
            }
            var assem = Regex.Match(field, @"^(AssemExa|Assem)(\d+)$");
            if (assem.Success)
            {
                var isExa = assem.Groups[1].Value == "AssemExa";
                var number = uint.Parse(assem.Groups[2].Value);
                var entry = assemList?.FirstOrDefault(x => x.Number == number && (x is AssemExaNBase) == isExa);
                return entry == null
                    ? MyResult<(object, Assembly_BitStringVariant_BitSelectionEntry)>.Failure($"No matching {field} found!")
                    : MyResult<(object, Assembly_BitStringVariant_BitSelectionEntry)>.OK((entry, isExa ? Assembly_BitStringVariant_BitSelectionEntry.AssemExaN : Assembly_BitStringVariant_BitSelectionEntry.AssemN));
            }
            return MyResult<(object, Assembly_BitStringVariant_BitSelectionEntry)>.Failure("Format is wrong.");
        }
    }
}
