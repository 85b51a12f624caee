/*
 * Gathers parameter items from several per-product lists into one list, finds items by Id, and
 * applies association rules between them. DoUpdateParameterSettingByAssocitionItem walks a source
 * parameter's association groups. For each group, UpdateParameterSettingByAssocitionItem asks
 * NeedUpdateParameterByAssociCondition whether the source's current value, as read by
 * GetBufferValueByFieldType, meets the group's condition. If it does,
 * UpdateParameterByAssociControl marks the destination items read-only or editable, hidden or
 * shown, or refreshed. Items are changed in place in the shared list built by the constructor.
 * Every lookup and rule step catches its own exceptions, so bad data gives null, false or zero
 * rather than an error.
 */
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.LCWizard.Interface;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.UIFramework.Helpers;
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.LCWizard.Function
{
    /// <summary>
    /// Parameter设置
    /// </summary>
    public class LCParameterSetting : ILCParameterSetting, IDisposable
    {
        /// <summary>
        /// Built once by the constructor and never null, because GetAllParameterList always returns
        /// a new list. The getter hands out this same instance, so changes a caller makes to it
        /// also change what later Id lookups find.
        /// </summary>
        private List<ILCParameterItem> allParameters;
        #region Property Set
        /// <summary>
        /// 所有Parameter
        /// </summary>
        public List<ILCParameterItem> AllParameters
        {
            get
            {
                return allParameters;
            }
        }
        #endregion Property   

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="allLCParameterDicts">Key为选中的ProductNoKeyValue</param>
        public LCParameterSetting(Dictionary<int, List<ILCParameterItem>> allLCParameterDicts)
        {
            // The input dictionary is only read here. Later changes to it do not reach
            // allParameters, although the item objects themselves are shared.
            allParameters = GetAllParameterList(allLCParameterDicts);
        }

        /// <summary>
        /// 获取所有Parameter列表
        /// </summary>
        private List<ILCParameterItem> GetAllParameterList(Dictionary<int, List<ILCParameterItem>> allLCParameterDicts)
        {
            List<ILCParameterItem> parameterList = new List<ILCParameterItem>();

            // A null or empty dictionary gives an empty list, so every later lookup returns null.
            if (allLCParameterDicts != null && allLCParameterDicts.Count > 0)
            {
                foreach (KeyValuePair<int, List<ILCParameterItem>> dictEntry in allLCParameterDicts)
                {
                    // Each value must be a non-null list, because AddRange throws on null and the
                    // constructor does not catch that. Items are appended in dictionary
                    // enumeration order and duplicates are kept, so when two products share an Id,
                    // lookups find the one enumerated first.
                    parameterList.AddRange(dictEntry.Value);
                }
            }

            return parameterList;
        }
        public ILCParameterItem GetParameterById(string parameterId, bool isDdfId = false)
        {
            // Description-file numbers are stored with a prefix. For example, "12" becomes
            // "Param-12", and a bit reference "12.3" becomes "Param-12.3".
            if (isDdfId)
            {
                parameterId = "Param-" + parameterId;
            }
            return GetParameterById(parameterId, allParameters);
        }
        /// <summary>
        /// 用Id查找Parameter
        /// </summary>
        public static ILCParameterItem GetParameterById(string parameterId, List<ILCParameterItem> totalParameter)
        {
            // Stays null when nothing matches, when the list is null or empty, or when an
            // exception happens before a match.
            ILCParameterItem targetParameter = null;

            try
            {
                if (totalParameter != null && totalParameter.Count > 0)
                {
                    foreach (ILCParameterItem detailParameter in totalParameter)
                    {
                        // The targetParameter == null test keeps the first match: the loop runs to
                        // the end but never replaces an earlier hit. Id comparison is ordinal and
                        // case-sensitive.
                        if (detailParameter.Id == parameterId && targetParameter == null)
                        {
                            targetParameter = detailParameter;
                        }
                    }
                }
            }
            catch (Exception)
            {

            }

            return targetParameter;
        }

        /// <summary>
        /// 依照此Parameter的Value去Update關聯Parameter的ReadOnly,InvisibleParameter數值
        /// </summary>
        public void DoUpdateParameterSettingByAssocitionItem(ILCParameterItem lcParameter, bool isSubItem = false)
        {
            // Recursion is one level deep. A top-level call passes isSubItem false and visits each
            // destination with isSubItem true. That nested call still applies the destination's
            // own groups but does not follow them further. A null item or an item with no groups
            // does nothing.
            if (lcParameter != null && lcParameter.AssociationItemsList != null && lcParameter.AssociationItemsList.Count > 0)
            {
                foreach (IAssociationGroup associationGroup in lcParameter.AssociationItemsList)
                {
                    // Disable and Enable groups are applied before the destinations are revisited.
                    // The nested pass therefore sees the new read-only state, while Show, Hide and
                    // Refresh wait until it has finished.
                    if (associationGroup.Control == AssociationControl.Disable || associationGroup.Control == AssociationControl.Enable)
                    {
                        UpdateParameterSettingByAssocitionItem(associationGroup, lcParameter, this);
                    }

                    if (!isSubItem)
                    {
                        foreach (IAssociationItem associationItem in associationGroup.AssociationItemsList)
                        {
                            // The destination is looked up with the "Param-" prefix and cast with
                            // as. An item that is not an LCParameterItem, or a missing Id, becomes
                            // null, and the recursive call then returns at once. Destinations are
                            // revisited for every group, whatever its control.
                            LCParameterItem lcParameterNext = this.GetParameterById(associationItem.DstParamNo, true) as LCParameterItem;
                            DoUpdateParameterSettingByAssocitionItem(lcParameterNext, true);
                        }
                    }


                    // These controls run after the nested pass. Visibility and refresh on the
                    // destinations are therefore set last and are not overwritten by the
                    // destinations' own groups in that pass.
                    if (associationGroup.Control == AssociationControl.Show || associationGroup.Control == AssociationControl.Hide || associationGroup.Control == AssociationControl.Refresh)
                    {
                        UpdateParameterSettingByAssocitionItem(associationGroup, lcParameter, this);
                    }
                }
            }
        }

        /// <summary>
        /// 依照srcParameter的值Update其他Parameters的Visible和Edit
        /// </summary>
        private void UpdateParameterSettingByAssocitionItem(IAssociationGroup associationGroup, ILCParameterItem srcParameterItem, LCParameterSetting parameterSetting)
        {
            try
            {
                // All inputs must be present and the group must list at least one item. Otherwise
                // nothing changes and no condition is evaluated.
                if (associationGroup != null && associationGroup.AssociationItemsList != null && associationGroup.AssociationItemsList.Count > 0 && srcParameterItem != null && parameterSetting != null)
                {
                    // The condition is tested once per group, not once per destination. Either
                    // every listed destination is updated or none is.
                    if (NeedUpdateParameterByAssociCondition(associationGroup, srcParameterItem))
                    {
                        foreach (IAssociationItem associationItem in associationGroup.AssociationItemsList)
                        {
                            if (associationItem != null)
                            {
                                // Without a bit number, the destination is the whole parameter.
                                // For example, DstParamNo "5" is looked up as "Param-5".
                                if (associationItem.DstParamNo != string.Empty && string.IsNullOrEmpty(associationItem.DstBitNo))
                                {
                                    ILCParameterItem dstParameter = parameterSetting.GetParameterById(associationItem.DstParamNo, true);
                                    UpdateParameterByAssociControl(associationGroup, dstParameter, parameterSetting);
                                }

                                // With a bit number, the single bit item is targeted. For example,
                                // DstParamNo "5" with DstBitNo "2" is looked up as "Param-5.2".
                                // Destinations that are not found come back as null, and
                                // UpdateParameterByAssociControl ignores them.
                                if (associationItem.DstParamNo != string.Empty && !string.IsNullOrEmpty(associationItem.DstBitNo))
                                {
                                    ILCParameterItem dstParameter = parameterSetting.GetParameterById(associationItem.DstParamNo + "." + associationItem.DstBitNo, true);
                                    UpdateParameterByAssociControl(associationGroup, dstParameter, parameterSetting);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 依照AssociationControl更改參數
        /// </summary>
        private void UpdateParameterByAssociControl(IAssociationGroup associationGroup, ILCParameterItem parameterItem, LCParameterSetting parameterSetting)
        {
            try
            {
                if (parameterItem != null)
                {
                    // A bit-table parameter is not changed itself. The control goes to its bit
                    // items instead, whose Ids are the parent Id plus ".0", ".1", and so on. The
                    // lookup passes isDdfId false because parameterItem.Id already carries the
                    // prefix.
                    if (parameterItem.FieldType == PelreLin.DranoVel.Product.DescriptionFile.FieldType.BITTABLEDWORD)
                    {
                        int nunbIndex = 0;
                        ILCParameterItem dstItem = parameterSetting.GetParameterById(parameterItem.Id + "." + nunbIndex.ToString());
                        // Bits are walked until the first index that is not found. For example,
                        // with items "Param-7.0", "Param-7.1" and "Param-7.3", only .0 and .1 are
                        // changed, because the missing .2 ends the loop.
                        while (dstItem != null)
                        {
                            switch (associationGroup.Control)
                            {
                                case AssociationControl.Refresh:
                                    // A non-empty DstValueText is written as the new buffer text.
                                    // Otherwise the read-only flag is flipped and then set back.
                                    // The end value is unchanged, and only what the IsReadOnly
                                    // setter does on each assignment takes effect.
                                    if (associationGroup.DstValueText != string.Empty)
                                    {
                                        dstItem.BufferValueText = associationGroup.DstValueText;
                                    }
                                    else
                                    {
                                        bool isReadOnly = dstItem.IsReadOnly;
                                        dstItem.IsReadOnly = !isReadOnly;
                                        dstItem.IsReadOnly = isReadOnly;
                                    }
                                    break;

                                case AssociationControl.Disable:
                                    dstItem.IsReadOnly = true;
                                    break;

                                case AssociationControl.Enable:
                                    dstItem.IsReadOnly = false;
                                    break;

                                case AssociationControl.Hide:
                                    dstItem.IsHiddenParameter = true;
                                    break;

                                case AssociationControl.Show:
                                    dstItem.IsHiddenParameter = false;
                                    break;
                            }
                            ++nunbIndex;
                            // The next index is looked up only after the current bit has been
                            // handled, so a null result ends the loop cleanly.
                            dstItem = parameterSetting.GetParameterById(parameterItem.Id + "." + nunbIndex.ToString());
                        }
                    }
                    else
                    {
                        // Any other field type takes the control directly on the item. The cases
                        // match the bit-table branch one for one.
                        switch (associationGroup.Control)
                        {
                            case AssociationControl.Refresh:
                                if (associationGroup.DstValueText != string.Empty)
                                {
                                    parameterItem.BufferValueText = associationGroup.DstValueText;
                                }
                                else
                                {
                                    // As in the bit branch, the IsReadOnly setter runs twice and
                                    // the item keeps its original read-only state.
                                    bool isReadOnly = parameterItem.IsReadOnly;
                                    parameterItem.IsReadOnly = !isReadOnly;
                                    parameterItem.IsReadOnly = isReadOnly;
                                }
                                break;

                            case AssociationControl.Disable:
                                parameterItem.IsReadOnly = true;
                                break;

                            case AssociationControl.Enable:
                                parameterItem.IsReadOnly = false;
                                break;

                            case AssociationControl.Hide:
                                parameterItem.IsHiddenParameter = true;
                                break;

                            case AssociationControl.Show:
                                parameterItem.IsHiddenParameter = false;
                                break;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 依據Condition判斷是否要去做相對AssociationControl
        /// </summary>
        private static bool NeedUpdateParameterByAssociCondition(IAssociationGroup associationGroup, ILCParameterItem srcParameterItem)
        {
            // Stays false for null inputs, for conditions outside the switch, and whenever parsing
            // or validation throws.
            bool canUpdate = false;
            try
            {
                if (associationGroup != null && srcParameterItem != null)
                {
                    string srcValueText1 = string.Empty;
                    string srcValueText2 = string.Empty;
                    double currentValue = 0;
                    double srcValue1 = 0;
                    double srcValue2 = 0;

                    srcValueText1 = associationGroup.SrcValueText1;
                    srcValueText2 = associationGroup.SrcValueText2;

                    // The source value is reduced to one double so that every condition can
                    // compare numbers. See GetBufferValueByFieldType for how each field type maps.
                    currentValue = GetBufferValueByFieldType(srcParameterItem);

                    if (srcParameterItem.FieldType == FieldType.IP)
                    {
                        // An empty threshold text leaves its value at 0. EqualTo with no
                        // SrcValueText1 therefore tests the source against zero.
                        if (srcValueText1 != string.Empty)
                        {
                            byte[] bytesNew1 = System.Net.IPAddress.Parse(srcValueText1).GetAddressBytes();
                            Array.Reverse(bytesNew1);
                            srcValue1 = BitConverter.ToUInt32(bytesNew1, 0);
                        }

                        if (srcValueText2 != string.Empty)
                        {
                            byte[] bytesNew2 = System.Net.IPAddress.Parse(srcValueText2).GetAddressBytes();
                            Array.Reverse(bytesNew2);
                            srcValue2 = BitConverter.ToUInt32(bytesNew2, 0);
                        }
                    }
                    else
                    {
                        if (srcValueText1 != string.Empty)
                        {
                            srcValue1 = Convert.ToDouble(srcValueText1);
                        }

                        if (srcValueText2 != string.Empty)
                        {
                            srcValue2 = Convert.ToDouble(srcValueText2);
                        }
                    }


                    switch (associationGroup.Condition)
                    {
                        case AssociationCondition.Between:
                            // Between holds when CheckValueRange returns null or empty text for
                            // the current value. The number from SrcValueText2 is passed before
                            // the one from SrcValueText1, and CheckValueRange decides what that
                            // order means as bounds.
                            if (string.IsNullOrEmpty(ValidateService.CheckValueRange(currentValue, srcValue2, srcValue1)))
                            {
                                canUpdate = true;
                            }
                            else
                            {
                                canUpdate = false;
                            }
                            break;

                        case AssociationCondition.NotBetween:

                            // NotBetween is the exact opposite of Between: it holds whenever
                            // CheckValueRange returns any message.
                            if (!string.IsNullOrEmpty(ValidateService.CheckValueRange(currentValue, srcValue2, srcValue1)))
                            {
                                canUpdate = true;
                            }
                            else
                            {
                                canUpdate = false;
                            }
                            break;

                        case AssociationCondition.EqualTo:
                            // From here on, each condition compares against SrcValueText1's number
                            // only, and SrcValueText2 plays no part. Equality is exact double
                            // equality, which works when both sides were parsed from the same
                            // decimal text.
                            if (currentValue == srcValue1)
                            {
                                canUpdate = true;
                            }
                            else
                            {
                                canUpdate = false;
                            }
                            break;

                        case AssociationCondition.NotEqualTo:
                            if (currentValue != srcValue1)
                            {
                                canUpdate = true;
                            }
                            else
                            {
                                canUpdate = false;
                            }
                            break;

                        case AssociationCondition.LargerThan:
                            if (currentValue > srcValue1)
                            {
                                canUpdate = true;
                            }
                            else
                            {
                                canUpdate = false;
                            }
                            break;

                        case AssociationCondition.SmallThan:
                            if (currentValue < srcValue1)
                            {
                                canUpdate = true;
                            }
                            else
                            {
                                canUpdate = false;
                            }
                            break;

                        case AssociationCondition.LargerThanOrEqualTo:
                            if (currentValue >= srcValue1)
                            {
                                canUpdate = true;
                            }
                            else
                            {
                                canUpdate = false;
                            }

                            break;

                        case AssociationCondition.SmallThanOrEqualTo:
                            if (currentValue <= srcValue1)
                            {
                                canUpdate = true;
                            }
                            else
                            {
                                canUpdate = false;
                            }
                            break;
                    }
                }
            }
            catch (Exception)
            {

            }
            // Only reached with a computed result or the default false. An exception part way
            // through never returns a partial true.
            return canUpdate;
        }

        /// <summary>
        /// 依照FieldType获得参数的Value
        /// </summary>
        private static double GetBufferValueByFieldType(ILCParameterItem parameterItem)
        {
            // Returns 0 for a null item, an unlisted field type, an unmatched choice text, or any
            // parse error. A condition can therefore match 0 even when the real text was invalid.
            double currentValue = 0;
            try
            {
                if (parameterItem != null)
                {
                    if (parameterItem.FieldType == FieldType.INTEGER ||
                        parameterItem.FieldType == FieldType.INTEGER2 ||
                        parameterItem.FieldType == FieldType.INTEGER4 ||
                        parameterItem.FieldType == FieldType.UINTEGER ||
                        parameterItem.FieldType == FieldType.UINTEGER2 ||
                        parameterItem.FieldType == FieldType.UINTEGER4 ||
                        parameterItem.FieldType == FieldType.YORN ||
                        parameterItem.FieldType == FieldType.INCRSIGN ||
                        parameterItem.FieldType == FieldType.HEXI2 ||
                        parameterItem.FieldType == FieldType.HEXI4 ||
                        parameterItem.FieldType == FieldType.BITTABLEDWORD)
                    {
                        // Text with an 'x' or 'X' anywhere is read as hex after skipping its first
                        // two characters. For example, "0x1F" becomes "1F", which is 31. Text
                        // without one is parsed as a decimal number. A null buffer text throws
                        // here and the result stays 0.
                        if (parameterItem.BufferValueText.ToUpper().IndexOf('X') < 0)
                        {
                            currentValue = Convert.ToDouble(parameterItem.BufferValueText);
                        }
                        else
                        {
                            currentValue = long.Parse(parameterItem.BufferValueText.Substring(2, parameterItem.BufferValueText.Length - 2), System.Globalization.NumberStyles.HexNumber);
                        }
                    }
                    else if (parameterItem.FieldType == FieldType.BYTE ||
                    parameterItem.FieldType == FieldType.WORD ||
                    parameterItem.FieldType == FieldType.DWORD ||
                    parameterItem.FieldType == FieldType.ANYBASE1 ||
                    parameterItem.FieldType == FieldType.RELATIVE ||
                    parameterItem.FieldType == FieldType.REPEATSTART)
                    {
                        // For these types the number compared is the length of the buffer text,
                        // not its value. For example, "ABCD" gives 4.
                        currentValue = Convert.ToDouble(parameterItem.BufferValueText.Length);
                    }
                    else if (parameterItem.FieldType == FieldType.ASCII ||
                        parameterItem.FieldType == FieldType.UTF8 ||
                        parameterItem.FieldType == FieldType.ANYBASECHOICE ||
                        parameterItem.FieldType == FieldType.CHOICE ||
                        parameterItem.FieldType == FieldType.TABLE)
                    {
                        // Choice-like types map the displayed text through ComboboxItem to its
                        // stored value. Text that is not a key leaves 0, and so does a null
                        // dictionary, through the caught exception.
                        if (parameterItem.ComboboxItem.ContainsKey(parameterItem.BufferValueText))
                        {
                            currentValue = Convert.ToDouble(parameterItem.ComboboxItem[parameterItem.BufferValueText]);
                        }
                    }
                    else if (parameterItem.FieldType == FieldType.IP)
                    {
                        // Uses the same byte reversal as the IP thresholds above, so both sides of
                        // an IP condition are on one numeric scale.
                        byte[] bytesNew = System.Net.IPAddress.Parse(parameterItem.BufferValueText).GetAddressBytes();
                        Array.Reverse(bytesNew);
                        currentValue = BitConverter.ToUInt32(bytesNew, 0);
                    }
                    else if (parameterItem.FieldType == FieldType.FLOAT)
                    {
                        // Parsed with the current culture, as the decimal thresholds are, so
                        // matching texts compare equal.
                        currentValue = Convert.ToDouble(parameterItem.BufferValueText);
                    }
                }
            }
            catch (Exception)
            {
            }
            return currentValue;
        }

        #region IDisposable Support
        /// <summary>
        /// Set by the first Dispose call so that later calls do nothing more.
        /// </summary>
        private bool disposedValue = false; // 要检测冗余调用

        /// <summary>
        /// Only records that disposal happened. The parameter list is not cleared, and the object
        /// stays usable afterwards.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        // 添加此代码以正确实现可处置模式。
        public void Dispose()
        {
            // 请勿更改此代码。将清理代码放入以上 Dispose(bool disposing) 中。
            Dispose(true);
        }
        #endregion
    }
}
