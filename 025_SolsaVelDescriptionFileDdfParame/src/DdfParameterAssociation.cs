/*
 * Derives the visibility, enabled state and combo selections of a set of parameter values from
 * association rules. Each rule names a source parameter, a condition on its value and a control
 * action on one or more destination parameters. The constructor evaluates the rules once and then
 * subscribes to each parameter's PropertyChanged, so a later change to a source parameter's Value
 * runs AssociationChange again. A suspend flag blocks evaluation: AssociationChange sets it while
 * it works, and callers can bracket bulk updates with SuspendAssociationChange and
 * ResumeAssociationChange. Dispose unsubscribes and drops both lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;

namespace SolsaVel.DescriptionFile.DdfParameter
{
    public sealed class DdfParameterAssociation : IDisposable
    {
        #region Field
        /// <summary>
        /// Parameter values that the rules read and write; the same objects are subscribed to in
        /// the constructor and unsubscribed in Dispose.
        /// </summary>
        private IEnumerable<IDdfParameterValue> _ddfParameterValueList;
        /// <summary>
        /// Rules, evaluated in ascending Id order by AssociationChange.
        /// </summary>
        private IEnumerable<IAssocPar> _assocParList;
        /// <summary>
        /// When true, AssociationChange returns at once; it is also set during an evaluation, so
        /// property changes made by that evaluation do not start a nested one.
        /// </summary>
        private bool _isSuspendAssociationChangeNotify;
        #endregion Field

        #region Constructor
        /// <summary>
        /// No handlers are attached here, so rules assigned later through AssocParList are
        /// evaluated against an empty parameter list.
        /// </summary>
        public DdfParameterAssociation()
        {
            _ddfParameterValueList = new List<IDdfParameterValue>();
            _assocParList = new List<IAssocPar>();
        }

        public DdfParameterAssociation(IEnumerable<IDdfParameterValue> ddfParameterValueList, IEnumerable<IAssocPar> assocParList)
        {
            _ddfParameterValueList = ddfParameterValueList;
            _assocParList = assocParList;

            // Runs the rules before any handler is attached, so values set during this first pass
            // cannot call back into this object.
            AssociationChange();

            foreach (IDdfParameterValue ddfParameterValue in _ddfParameterValueList)
            {
                // Subscription happens once, so only the items enumerated at this point are
                // watched.
                ddfParameterValue.PropertyChanged += DdfParameterValue_PropertyChanged;
            }
        }
        #endregion Constructor

        #region Property
        public IEnumerable<IAssocPar> AssocParList
        {
            get
            {
                return _assocParList;
            }
            set
            {
                // The suspend and resume pair makes each assignment re-evaluate all rules once
                // against the new list.
                SuspendAssociationChange();
                _assocParList = value;
                ResumeAssociationChange();
            }
        }
        #endregion Property

        #region Public Method
        public void Dispose()
        {
            // With the flag set, any later handler call or AssociationChange call returns early
            // instead of touching the cleared lists.
            SuspendAssociationChange();

            foreach (IDdfParameterValue ddfParameterValue in _ddfParameterValueList)
            {
                ddfParameterValue.PropertyChanged -= DdfParameterValue_PropertyChanged;
            }

            _ddfParameterValueList = null;
            _assocParList = null;
        }

        /// <summary>
        /// Calls do not nest: a single ResumeAssociationChange clears the flag however many
        /// suspends came before it.
        /// </summary>
        public void SuspendAssociationChange()
        {
            _isSuspendAssociationChangeNotify = true;
        }

        public void ResumeAssociationChange()
        {
            _isSuspendAssociationChangeNotify = false;
            // Evaluates immediately, so changes made while suspended take effect now.
            AssociationChange();
        }

        /// <summary>
        /// Hide, Show, Disable and Enable results are collected in dictionaries, and a rule with a
        /// higher Id overwrites an earlier one for the same parameter; they are then applied once.
        /// COMBO rules change values immediately. Parameters that no matching rule touched are
        /// reset to visible and enabled.
        /// </summary>
        public void AssociationChange()
        {
            if (_isSuspendAssociationChangeNotify)
            {
                return;
            }

            try
            {
                // COMBO rules change values, which raises PropertyChanged; with the flag set, the
                // handler's nested AssociationChange call returns early instead of recursing.
                _isSuspendAssociationChangeNotify = true;

                Dictionary<IDdfParameterValue, bool> finallyVisible = new Dictionary<IDdfParameterValue, bool>();
                Dictionary<IDdfParameterValue, bool> finallyEnable = new Dictionary<IDdfParameterValue, bool>();

                foreach (IAssocPar assocPar in _assocParList.OrderBy(x => x.Id))
                {
                    // SrcParamNo must be decimal text; int.Parse throws otherwise, which ends this
                    // pass with earlier COMBO changes kept and no visibility or enabled results
                    // applied.
                    int srcParam_N = int.Parse(assocPar.SrcParamNo);
                    // A rule whose source parameter is not in the list is skipped.
                    IDdfParameterValue ddfParameterValueSource = _ddfParameterValueList.FirstOrDefault(x => x.Param_N == srcParam_N);

                    if (ddfParameterValueSource == null)
                    {
                        continue;
                    }

                    // DstParamNo is turned into a list of parameter numbers, and every parameter
                    // whose Param_N is in that list is a destination.
                    List<uint> dstParamList = assocPar.DstParamNo.SplitParamNoToList();
                    // With SrcBitNo set, the condition tests the sub-value that GetSetNValue
                    // returns for that bit number; otherwise it tests the whole Value.
                    string sourceValue = assocPar.SrcBitNo.HasValue ? ddfParameterValueSource.GetSetNValue(assocPar.SrcBitNo.Value) : ddfParameterValueSource.Value;
                    bool isMatchCondition = IsMatchCondition(assocPar, sourceValue);

                    if (isMatchCondition == false)
                    {
                        continue;
                    }

                    List<IDdfParameterValue> ddfParameterValueDestinationList = _ddfParameterValueList.Where(x => dstParamList.Contains(x.Param_N)).ToList();

                    // COMBO applies at once, so a later rule in the same pass whose source is one
                    // of these destinations sees the new value.
                    if (assocPar.Control == Control.COMBO)
                    {
                        NotifyAssociateParameter(assocPar, ddfParameterValueDestinationList);
                        continue;
                    }

                    if (assocPar.Control == Control.Hide)
                    {
                        // Example: if rule Id 1 hides parameter 5 and rule Id 2 shows it, and both
                        // match, rule 2 runs later and parameter 5 ends visible.
                        ddfParameterValueDestinationList.ForEach(x => finallyVisible[x] = false);
                        continue;
                    }

                    if (assocPar.Control == Control.Show)
                    {
                        ddfParameterValueDestinationList.ForEach(x => finallyVisible[x] = true);
                        continue;
                    }

                    if (assocPar.Control == Control.Disable)
                    {
                        ddfParameterValueDestinationList.ForEach(x => finallyEnable[x] = false);
                        continue;
                    }

                    if (assocPar.Control == Control.Enable)
                    {
                        ddfParameterValueDestinationList.ForEach(x => finallyEnable[x] = true);
                        continue;
                    }
                }

                // Applied only after all rules, so each parameter gets one final Visible
                // assignment per pass.
                foreach (KeyValuePair<IDdfParameterValue, bool> keyValuePair in finallyVisible)
                {
                    keyValuePair.Key.Visible = keyValuePair.Value;
                }

                foreach (KeyValuePair<IDdfParameterValue, bool> keyValuePair in finallyEnable)
                {
                    keyValuePair.Key.Enabled = keyValuePair.Value;
                }

                // Parameters not reached by any matching Hide or Show rule go back to visible, so
                // once a source value stops matching a Hide rule, its destinations reappear on the
                // next pass.
                foreach (IDdfParameterValue ddfParameterValueVisible in _ddfParameterValueList.Except(finallyVisible.Keys.ToList()))
                {
                    ddfParameterValueVisible.Visible = true;
                }

                foreach (IDdfParameterValue ddfParameterValueEnable in _ddfParameterValueList.Except(finallyEnable.Keys.ToList()))
                {
                    ddfParameterValueEnable.Enabled = true;
                }
            }
            finally
            {
                // Cleared in finally, so an exception during the pass does not leave the object
                // permanently suspended.
                _isSuspendAssociationChangeNotify = false;
            }
        }
        #endregion Public Method

        #region Private Method
        /// <summary>
        /// Check value match condition.
        /// </summary>
        private bool IsMatchCondition(IAssocPar assocPar, string value)
        {
            // The source text is converted by ConvertHexStringToInt32 and compared as an int with
            // SrcValue1 and, for range conditions, SrcValue2.
            int srcHexValue = value.ConvertHexStringToInt32();

            switch (assocPar.Condition)
            {
                case Condition.Between:
                    // Matches only when SrcValue1 <= value <= SrcValue2, the range whose outside
                    // NotBetween matches.
                    return srcHexValue >= assocPar.SrcValue1 && srcHexValue <= assocPar.SrcValue2;

                // Example with SrcValue1 2 and SrcValue2 5: values 1 and 6 match, while 2 and 5 do
                // not, because the bounds belong to the Between range.
                case Condition.NotBetween:
                    return srcHexValue < assocPar.SrcValue1 || srcHexValue > assocPar.SrcValue2;

                case Condition.Equal:
                    return srcHexValue == assocPar.SrcValue1;

                case Condition.NotEqual:
                    return srcHexValue != assocPar.SrcValue1;

                case Condition.Greater:
                    return srcHexValue > assocPar.SrcValue1;

                case Condition.Less:
                    return srcHexValue < assocPar.SrcValue1;

                case Condition.GreaterOrEqual:
                    return srcHexValue >= assocPar.SrcValue1;

                case Condition.LessOrEqual:
                    return srcHexValue <= assocPar.SrcValue1;

                default:
                    // An unknown condition throws, which ends the current AssociationChange pass.
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Notify associated parameter to set value or combo group number.
        /// </summary>
        private void NotifyAssociateParameter(IAssocPar assocPar, IEnumerable<IDdfParameterValue> parameterList)
        {
            // AssociationChange only sends COMBO rules here. The Disable, Enable, Hide and Show
            // branches set flags directly rather than through the deferred dictionaries.
            switch (assocPar.Control)
            {
                case Control.COMBO:
                    // Without a ComboGrpNo, DstValue is written directly, either to the sub-value
                    // at DstBitNo or to the whole value.
                    if (assocPar.ComboGrpNo == null)
                    {
                        if (assocPar.DstBitNo != null)
                        {
                            parameterList.ToList().ForEach(x => x.SetSetNValue(assocPar.DstBitNo.Value, assocPar.DstValue));
                        }
                        else
                        {
                            parameterList.ToList().ForEach(x => x.SetValue(assocPar.DstValue));
                        }
                    }
                    else
                    {
                        if (assocPar.DstBitNo != null)
                        {
                            // Records the required group for each destination in ComboGrpNoMap,
                            // keyed by DstBitNo as text, or by the empty-string key when the whole
                            // value is the target.
                            parameterList.ToList().ForEach(x => x.ComboGrpNoMap[assocPar.DstBitNo.ToString()] =
                            assocPar.ComboGrpNo.ToString());
                        }
                        else
                        {
                            parameterList.ToList().ForEach(x => x.ComboGrpNoMap[string.Empty] =
                            assocPar.ComboGrpNo.ToString());
                        }

                        if (assocPar.DstBitNo != null)
                        {
                            foreach (var ddfPara in parameterList)
                            {
                                // The current sub-value is converted with ConvertHexStringToInt32,
                                // and its decimal text is matched against each item's Index; for
                                // example, a result of 10 selects the item with Index "10".
                                string num = ddfPara.GetSetNValue(assocPar.DstBitNo.Value);

                                IItem item = ddfPara.Parameter.BitComboPar.ComboSets.FirstOrDefault(x => x.ComboSetId == assocPar.DstBitNo)
                                                       ?.Items.FirstOrDefault(x => x.Index == (num.ConvertHexStringToInt32()).ToString());

                                if (item != null)
                                {
                                    List<uint> intGrpNoList = item.ItemGrpNo.SplitParamNoToList();
                                    // If the current item is not in the required group, the first
                                    // item whose ItemGrpNo lists that group is chosen, and its
                                    // Index is written back as four uppercase hex digits (for
                                    // example, 10 becomes "000A").
                                    if (!intGrpNoList.Contains((uint)assocPar.ComboGrpNo))
                                    {
                                        int setPara = int.Parse(ddfPara.Parameter.BitComboPar.ComboSets.FirstOrDefault(x => x.ComboSetId == assocPar.DstBitNo)
                                                    // Find item contains ComboGrpNo
                                                    ?.Items.FirstOrDefault(x => x.ItemGrpNo.SplitParamNoToList().Contains((uint)assocPar.ComboGrpNo))?.Index);

                                        ddfPara.SetSetNValue(assocPar.DstBitNo.Value, setPara.ToString("X4"));
                                    }
                                }
                                else
                                {
                                    // An empty ComboSets ends the loop for all remaining
                                    // destinations, not just this one.
                                    if (!ddfPara.Parameter.BitComboPar.ComboSets.Any())
                                    {
                                        break;
                                    }
                                    // Find combo missed value.
                                    var itmemData = ddfPara.Parameter.BitComboPar.ComboSets.FirstOrDefault(x => x.ComboSetId == assocPar.DstBitNo)
                                                               .Items[(num.ConvertHexStringToInt32())];
                                    // Check item set ComboGrpNo or not
                                    List<uint> intDataList1 = itmemData.ItemGrpNo.SplitParamNoToList();
                                    // In this branch the converted value is used as a position in
                                    // Items, and the replacement written is the position (IndexOf)
                                    // of the first item in the group rather than its Index
                                    // property.
                                    if (!intDataList1.Contains((uint)assocPar.ComboGrpNo))
                                    {
                                        int setPara = ddfPara.Parameter.BitComboPar.ComboSets.FirstOrDefault(x => x.ComboSetId == assocPar.DstBitNo)
                                        // Find item contains ComboGrpNo
                                        .Items.IndexOf(ddfPara.Parameter.BitComboPar.ComboSets.FirstOrDefault(x => x.ComboSetId == assocPar.DstBitNo)
                                         ?.Items.FirstOrDefault(x => x.ItemGrpNo.SplitParamNoToList().Contains((uint)assocPar.ComboGrpNo)));

                                        ddfPara.SetSetNValue(assocPar.DstBitNo.Value, setPara.ToString("X4"));
                                    }
                                }
                            }
                        }
                        else
                        {
                            foreach (var para in parameterList)
                            {
                                // Same procedure as the bit-number branch, applied to the whole
                                // Value and the parameter's ComboParList.
                                var comboPar = para.Parameter.ComboParList.FirstOrDefault(x => x.Index == (para.Value.ConvertHexStringToInt32()).ToString());
                                if (comboPar != null)
                                {
                                    List<uint> StrItemGrpNoList = comboPar.ItemGrpNo.SplitParamNoToList();
                                    if (!StrItemGrpNoList.Contains((uint)assocPar.ComboGrpNo))
                                    {
                                        int setPara = int.Parse(para.Parameter.ComboParList.FirstOrDefault(x => x.ItemGrpNo.SplitParamNoToList()
                                                    .Contains((uint)assocPar.ComboGrpNo))?.Index);
                                        para.SetValue(setPara.ToString("X4"));
                                    }
                                }
                                else
                                {
                                    // break stops processing of all remaining destinations in the
                                    // list.
                                    if (!para.Parameter.ComboParList.Any())
                                    {
                                        break;
                                    }
                                    var itmemData = para.Parameter.ComboParList[para.Value.ConvertHexStringToInt32()];
                                    List<uint> intDataList1 = itmemData.ItemGrpNo.SplitParamNoToList();
                                    if (!intDataList1.Contains((uint)assocPar.ComboGrpNo))
                                    {
                                        // The replacement is the position of the first item in the
                                        // group, written as four hex digits.
                                        int setPara = para.Parameter.ComboParList.IndexOf(para.Parameter.ComboParList.FirstOrDefault(x => x.ItemGrpNo.SplitParamNoToList().Contains((uint)assocPar.ComboGrpNo)));
                                        para.SetValue(setPara.ToString("X4"));
                                    }
                                }
                            }
                        }
                    }

                    break;

                case Control.Disable:
                    parameterList.ToList().ForEach(x => x.Enabled = false);
                    break;

                case Control.Enable:
                    parameterList.ToList().ForEach(x => x.Enabled = true);
                    break;

                case Control.Hide:
                    parameterList.ToList().ForEach(x => x.Visible = false);
                    break;

                case Control.Show:
                    parameterList.ToList().ForEach(x => x.Visible = true);
                    break;

                default:
                    throw new NotImplementedException();
            }
        }
        #endregion Private Method

        #region Event Handle
        /// <summary>
        /// Re-evaluates only when Value changes on a parameter that is the source of at least one
        /// rule; Visible and Enabled changes, including those made by AssociationChange itself, are
        /// filtered out by the property name.
        /// </summary>
        private void DdfParameterValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            IDdfParameterValue ddfParameterValue = sender as IDdfParameterValue;

            if (ddfParameterValue == null)
            {
                return;
            }

            if (e.PropertyName != "Value")
            {
                return;
            }

            // Matches by comparing text: SrcParamNo must equal Param_N.ToString(), so "7" matches
            // parameter 7.
            if (!_assocParList.Where(x => x.SrcParamNo.Equals(ddfParameterValue.Param_N.ToString())).Any())
            {
                return;
            }

            AssociationChange();
        }
        #endregion Event Handle
    }
}
