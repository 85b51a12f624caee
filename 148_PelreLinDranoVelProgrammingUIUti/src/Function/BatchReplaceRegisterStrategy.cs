/*
 * Builds lists of find/replace register address pairs for a batch register replace, plus the
 * search settings used to apply each pair. For each batch, the private GetRegisterPairs parses
 * both start registers through the shared AddressManager and picks word or bit stepping with
 * IsBatchWordToWord. It then walks DevicePoint consecutive addresses on both sides at once.
 * Addresses that do not exist are skipped and made up by extending the walk past the batch end,
 * while an address beyond the device's upper bound stops the loop. GetReplaceAllTextStrategy turns
 * a pair into a whole-word, case-insensitive replace in the current document.
 */
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DIAStudio.Programming.Address;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Programming.UI.Utility.Function
{
    public class BatchReplaceRegisterStrategy
    {
        /// <summary>
        /// May be null; every ValidateAddressFormatInTag comparison then fails, so every batch
        /// yields no pairs.
        /// </summary>
        AddressManager addressManager;

        public BatchReplaceRegisterStrategy(AddressManager addressManager)
        {
            this.addressManager = addressManager;
        }

        #region 批次替換暫存器
        
        /// <summary>
        /// 取得全部替換後的字串
        /// </summary>
        public static IFindReplaceInfo GetReplaceAllTextStrategy(string oldText, string newText)
        {
            // Whole-word matching means oldText is replaced only where it stands as a complete
            // word, not inside a longer name that merely contains it.
            return new FindReplaceInfo()
            {
                IsCheckedMatchCase = false,
                IsCheckedMatchWholeWord = true,
                IsCheckedUserRegularExpressions = false,
                IsCheckedWildcards = false,
                SearchDirection = SearchDirection.Down,
                SearchDocumentMode = SearchDocumentMode.CurrentDocument,
                FindEditorValue = oldText,
                ReplaceEditorValue = newText
            };
        }

        /// <summary>
        /// 取得反轉的批次替換的暫存器對應對
        /// </summary>
        public List<Tuple<string, string>> GetReverseRegisterPairs(IEnumerable<IBatchInfo> batchList)
        {
            List<Tuple<string, string>> result = new List<Tuple<string, string>>();
            foreach (var batch in batchList)
            {
                result.AddRange(GetRegisterPairs(batch));
            }

            // The combined list is reversed, so the last pair of the last batch comes first:
            // [(D0,D10),(D1,D11)] becomes [(D1,D11),(D0,D10)].
            result.Reverse();
            return result;
        }

        /// <summary>
        /// 取得批次替換的暫存器對應對
        /// </summary>
        public List<Tuple<string, string>> GetRegisterPairs(IEnumerable<IBatchInfo> batchList)
        {
            List<Tuple<string, string>> result = new List<Tuple<string, string>>();
            // Pairs keep batch order, then address order within each batch, and each batch starts
            // at offset 0.
            foreach (var batch in batchList)
            {
                result.AddRange(GetRegisterPairs(batch));
            }

            return result;
        }

        /// <summary>
        /// Offset counts the addresses already stepped from the start registers; a recursive call
        /// passes the end of the previous walk.
        /// </summary>
        private List<Tuple<string, string>> GetRegisterPairs(IBatchInfo batch, int offset = 0)
        {
            List<Tuple<string, string>> registerPairs = new List<Tuple<string, string>>();
            BatchRegisterResult findResult = BatchRegisterResult.NotExisted;
            BatchRegisterResult replaceResult = BatchRegisterResult.NotExisted;
            Addressing findAddressing = null;
            Addressing replaceAddressing = null;
            // Both registers must parse and DevicePoint must be positive; otherwise the result is
            // an empty list.
            if (addressManager?.ValidateAddressFormatInTag(batch.FindRegister, out findAddressing) == true)
            {
                if (addressManager?.ValidateAddressFormatInTag(batch.ReplaceRegister, out replaceAddressing) == true && batch.DevicePoint > 0)
                {
                    string findRegister, replaceRegister;
                    // Word stepping adds the offset to the register number; bit stepping adds it
                    // to the bit index or, for bit devices, to the number in decimal or octal.
                    bool isWordToWord = IsBatchWordToWord(findAddressing, replaceAddressing);
                    int nextBatchDevicePoint = 0;
                    for (int i = offset; i < offset + batch.DevicePoint; i++)
                    {
                        if (isWordToWord)
                        {
                            findResult = TryGetAddressByWordOffset(findAddressing, i, out findRegister);
                            replaceResult = TryGetAddressByWordOffset(replaceAddressing, i, out replaceRegister);
                        }
                        else
                        {
                            findResult = TryGetAddressByBitOffset(findAddressing, i, out findRegister);
                            replaceResult = TryGetAddressByBitOffset(replaceAddressing, i, out replaceRegister);
                        }

                        // Both valid gives a pair. If either side is NotExisted, this offset is
                        // skipped and one more point is counted for a follow-up walk, even when
                        // the other side exceeded its bound. Otherwise the loop stops, but points
                        // skipped before that are still handed to the follow-up call below.
                        if (findResult == BatchRegisterResult.Valid && replaceResult == BatchRegisterResult.Valid)
                        {
                            registerPairs.Add(new Tuple<string, string>(findRegister, replaceRegister));
                        }
                        else if (findResult == BatchRegisterResult.NotExisted || replaceResult == BatchRegisterResult.NotExisted)
                        {
                            nextBatchDevicePoint++;
                        }
                        else
                        {
                            break;
                        }
                    }

                    // Example: DevicePoint 3 at offset 0, where offset 1 does not exist, gives
                    // pairs for offsets 0 and 2. A copy with DevicePoint 1 then walks offset 3,
                    // keeping the original start registers.
                    if (nextBatchDevicePoint > 0)
                    {
                        offset += batch.DevicePoint;
                        IBatchInfo nextBatch = batch.DeepCopy();
                        nextBatch.DevicePoint = nextBatchDevicePoint;
                        registerPairs.AddRange(GetRegisterPairs(nextBatch, offset));
                    }
                }
            }

            return registerPairs;
        }

        private BatchRegisterResult TryGetAddressByWordOffset(Addressing addressing, int offset, out string addressString)
        {
            addressString = string.Empty;
            // Length holds the numeric part of the register; if it does not parse, addressString
            // stays empty and the existence check below decides the result.
            bool isValid = int.TryParse(addressing.Length, out int length);
            AddressInfo addressInfo = null;
            if (addressManager?.TryGetAddressInfo(addressing.Location, out addressInfo) == true)
            {
                // The last range's UpperBound is the highest register number accepted; with no
                // ranges it is 0, so any positive number exceeds it.
                int upperBound = addressInfo.RangeCollection?.LastOrDefault()?.UpperBound ?? 0;
                if (isValid && offset >= 0)
                {
                    length += offset;
                    // Example: Location D, Length 100 and offset 5 give D105; if the last range
                    // ends at 104, ExceedUpperBound is returned before the existence check runs.
                    addressString = addressing.Location + length.ToString();
                    if (length > upperBound)
                    {
                        return BatchRegisterResult.ExceedUpperBound;
                    }
                }
            }

            // Runs only when the upper bound was not exceeded; an address the manager does not
            // accept as user-entered is reported as NotExisted.
            if (addressManager.IsValidUserKeyinVarAddressInCode(addressString) == false)
            {
                return BatchRegisterResult.NotExisted;
            }

            return BatchRegisterResult.Valid;
        }

        private BatchRegisterResult TryGetAddressByBitOffset(Addressing addressing, int offset, out string addressString)
        {
            addressString = string.Empty;
            bool isValid = int.TryParse(addressing.Length, out int length);
            bool isDotValid = int.TryParse(addressing.DecimalPlaceValue, out int decimalPlaceValue);
            AddressInfo addressInfo = null;
            if (addressManager?.TryGetAddressInfo(addressing.Location, out addressInfo) == true)
            {
                int upperBound = addressInfo.RangeCollection?.LastOrDefault()?.UpperBound ?? 0;
                // A W, D or L register written without a bit index, on a device that allows dot
                // notation, is treated as starting at bit 0, since the failed parse left
                // decimalPlaceValue at 0.
                if (string.IsNullOrWhiteSpace(addressing.DecimalPlaceValue) && CanSupportAddressingDecimalPlace(addressing) && addressInfo.CanDot)
                {
                    isDotValid = true;
                }

                if (isValid && offset >= 0)
                {
                    if (isDotValid)
                    {
                        decimalPlaceValue += offset;
                        // Bits carry into the word number in groups of 16: D10.14 with offset 3
                        // gives bit 17, so the address becomes D11.1.
                        if (decimalPlaceValue >= 16)
                        {
                            length += decimalPlaceValue / 16;
                            decimalPlaceValue = decimalPlaceValue % 16;
                        }

                        addressString = addressing.Location + length.ToString() + "." + decimalPlaceValue.ToString();
                    }
                    else
                    {
                        if (addressInfo.IsDeviceDisplayOct)
                        {
                            // On octal-displayed devices the start address and offset are added as octal values.
                            // For example, offset 10 from X0 gives X12.
                            int octalValue = Convert.ToInt32(length.ToString(), 8) + offset;
                            length = int.Parse(Convert.ToString(octalValue, 8));
                        }
                        else
                        {
                            // Decimal-displayed devices just add the offset to the number, so M10
                            // with offset 5 gives M15.
                            length += offset;
                        }

                        addressString = addressing.Location + length.ToString();
                    }

                    // Only the word or device number is compared with the bound, after any carry
                    // or octal conversion; the bit index is not checked.
                    if (length > upperBound)
                    {
                        return BatchRegisterResult.ExceedUpperBound;
                    }
                }
            }

            // The same existence check as the word path, applied to the built string, including
            // the dotted form.
            if (addressManager.IsValidUserKeyinVarAddressInCode(addressString) == false)
            {
                return BatchRegisterResult.NotExisted;
            }

            return BatchRegisterResult.Valid;
        }

        private bool IsBatchWordToWord(Addressing findRegister, Addressing replaceRegister)
        {
            bool isWordToWord = false;
            // If either side is null the result stays false, which sends the batch down the bit
            // path.
            if (findRegister != null && replaceRegister != null)
            {
                // When either side is a bit (X) or word (W) unit, only the absence of bit indexes
                // on both sides matters.
                if (CanSupportBitOrWord(findRegister) || CanSupportBitOrWord(replaceRegister))
                {
                    isWordToWord = string.IsNullOrEmpty(findRegister.DecimalPlaceValue) && string.IsNullOrEmpty(replaceRegister.DecimalPlaceValue);
                }
                else
                {
                    // Reached only when neither side is X or W, so this requires both sides to be
                    // D or L units without bit indexes.
                    isWordToWord = string.IsNullOrEmpty(findRegister.DecimalPlaceValue) &&
                    string.IsNullOrEmpty(replaceRegister.DecimalPlaceValue) &&
                    CanSupportAddressingDecimalPlace(findRegister) &&
                    CanSupportAddressingDecimalPlace(replaceRegister);
                }
            }

            return isWordToWord;
        }

        /// <summary>
        /// True for word, double-word and long-word units (INT, DINT and REAL, LINT). False for null.
        /// </summary>
        private bool CanSupportAddressingDecimalPlace(Addressing addressing)
        {
            return addressing != null && (addressing.SizeUnit == SizeUnit.W ||
                addressing.SizeUnit == SizeUnit.D ||
                addressing.SizeUnit == SizeUnit.L);
        }

        /// <summary>
        /// True only for bit (X) and word (W) size units; false for null.
        /// </summary>
        private bool CanSupportBitOrWord(Addressing addressing)
        {
            return addressing != null && (addressing.SizeUnit == SizeUnit.X ||
                addressing.SizeUnit == SizeUnit.W);
        }
        #endregion
    }
}
