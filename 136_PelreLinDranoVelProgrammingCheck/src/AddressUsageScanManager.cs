/*
 * Collects address-usage entries for one POU and rewrites each entry's ranges into concrete device
 * addresses. ScanUsingInfoInPOU drives the work. The variable worksheet scan writes straight into
 * the caller's args. Graphic and text code sheets, including SFC actions and transitions, fill a
 * separate per-POU args instead, and TryUpdateValidAddreesInScanUsage resolves and filters that
 * args before its lists are merged into the caller's. ScanZRST runs last over the merged
 * dictionary.
 */
using System;
using System.Collections.Generic;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Address.Usage;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Utility.SyntaxToken;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Checker.Usage;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.Checker
{
    public class AddressUsageScanManager
    {
        public AddressUsageManager AddressUsageManager;

        protected ProgrammingProject ProgrammingProject;

        protected AddressManager AddressManager;

        protected VarAddressManager VarAddressManager;

        /// <summary>
        /// Every call through this field uses ?., so when it is null, text code is left out of the
        /// scan without error.
        /// </summary>
        protected TextWorkSheetAddressUsageMgr textWorkSheetAddressUsageMgr;

        public AddressUsageScanManager()
        {
        }

        /// <summary>Sets the managers the scans read and the usage manager they fill (the device scan managers pass them).</summary>
        public AddressUsageScanManager(AddressUsageManager addressUsageManager, ProgrammingProject programmingProject, AddressManager addressManager,
            VarAddressManager varAddressManager, TextWorkSheetAddressUsageMgr textWorkSheetAddressUsageMgr)
        {
            this.AddressUsageManager = addressUsageManager;
            this.ProgrammingProject = programmingProject;
            this.AddressManager = addressManager;
            this.VarAddressManager = varAddressManager;
            this.textWorkSheetAddressUsageMgr = textWorkSheetAddressUsageMgr;
        }

        /// <summary>
        /// Appends one POU's usages to args.UsingInfoListDic, keyed by GUID. Any exception is
        /// caught and discarded without rethrowing, so entries already added to args before the
        /// throw stay there and the rest of this POU is skipped.
        /// </summary>
        protected void ScanUsingInfoInPOU(POU pou, ScanUsageEventArgs args)
        {
            try
            {
                // 先將POU Interface的Io Address掃到
                pou.GetVarWorkSheet().ScanUsingInfoEvent(pou, args);
                // Code-sheet usages go into a fresh dictionary so that only they, and not the
                // interface usages already in args, pass through the address resolution and
                // filtering below. The type-size callback is copied so this second args carries
                // the same one as the caller's.
                ScanUsageEventArgs argsOfPou = new ScanUsageEventArgs(new Dictionary<Guid, List<AddressUsingInfo>>(), this.AddressManager);
                argsOfPou.GetTypeSizeInWordsFunc = args.GetTypeSizeInWordsFunc;

                // The graphic scan runs first and the text scan second, and both write into
                // argsOfPou. The text scan covers either the POU's own text sheet or, for SFC, its
                // text-based actions and transitions.
                AddAddressUsageFromGraphicWorkSheet(pou, argsOfPou);
                AddAddressUsageFromTextWorkSheet(pou, argsOfPou);
                TryUpdateValidAddreesInScanUsage(argsOfPou, pou.GetVarWorkSheet());

                foreach (var item in argsOfPou.UsingInfoListDic)
                {
                    args.AddNewUsageList(item.Key, item.Value);
                }

                // ScanZRST receives the merged dictionary, so it sees both the interface usages
                // and the resolved code usages.
                var scanZRST = new ScanZRST(this.ProgrammingProject, pou);
                scanZRST.ScanAddressUsingInfoData(pou.CodeLanguage, args.UsingInfoListDic, pou.GlobalId, this.AddressManager);
                argsOfPou = null;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The code sheet scans itself through IAddressUsageFunction, and a sheet that does not
        /// implement it adds nothing. For SFC POUs, each action and transition sheet that
        /// implements IAddressUsageSFCMemberFunction is also scanned, with the member passed along.
        /// </summary>
        protected void AddAddressUsageFromGraphicWorkSheet(POU pou, ScanUsageEventArgs args)
        {
            // A POU marked SFC is expected to hold an SFCWorkSheet here. Otherwise the cast yields
            // null, and the resulting exception ends this POU's scan in the caller's catch.
            if (pou.CodeLanguage == ProgrammingLanguage.SFC)
            {
                (pou.CodeWorkSheet as SFCWorkSheet).GlobalId = pou.GlobalId;
            }

            (pou.CodeWorkSheet as IAddressUsageFunction)?.ScanUsingInfoEvent(pou, args);

            if (pou.CodeLanguage == ProgrammingLanguage.SFC)
            {
                var actionList = pou?.ActionManager?.ActionList;
                var transitionList = pou?.TransitionManager?.TransitionList;
                if (actionList != null)
                {
                    foreach (var item in actionList)
                    {
                        (item.CodeWorkSheet as IAddressUsageSFCMemberFunction)
                            ?.ScanUsingInfoEvent(pou, item, args);
                    }
                }

                if (transitionList != null)
                {
                    foreach (var item in transitionList)
                    {
                        (item.CodeWorkSheet as IAddressUsageSFCMemberFunction)
                            ?.ScanUsingInfoEvent(pou, item, args);
                    }
                }
            }
        }

        /// <summary>
        /// A POU whose own sheet is text is scanned as a whole. Otherwise only an SFC POU is
        /// examined, and each of its actions or transitions that has a text sheet is scanned with
        /// the matching member overload.
        /// </summary>
        protected void AddAddressUsageFromTextWorkSheet(POU pou, ScanUsageEventArgs args)
        {
            if (pou.CodeWorkSheet is TextWorkSheet)
            {
                textWorkSheetAddressUsageMgr?.ScanUsingInfoEvent(pou, args);
            }
            else
            {
                if (pou.CodeLanguage == ProgrammingLanguage.SFC)
                {
                    var actionList = pou?.ActionManager?.ActionList;
                    var transitionList = pou?.TransitionManager?.TransitionList;

                    if (actionList != null)
                    {
                        foreach (var item in actionList)
                        {
                            if (item.CodeWorkSheet is TextWorkSheet)
                            {
                                textWorkSheetAddressUsageMgr?.ScanUsingInfoEvent(item, args);
                            }
                        }
                    }

                    if (transitionList != null)
                    {
                        foreach (var item in transitionList)
                        {
                            if (item.CodeWorkSheet is TextWorkSheet)
                            {
                                textWorkSheetAddressUsageMgr?.ScanUsingInfoEvent(item, args);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rewrites every entry in args in place. Ranges of eligible entries are replaced by the
        /// addresses they resolve to, ranges that do not resolve are deleted, and entries left with
        /// no ranges are removed.
        /// </summary>
        protected int TryUpdateValidAddreesInScanUsage(ScanUsageEventArgs args, VarWorkSheet localVarWorkSheet)
        {
            int numberChanceToEdit = 0;
            foreach (KeyValuePair<Guid, List<AddressUsingInfo>> item in args.UsingInfoListDic)
            {
                List<AddressUsingInfo> usingInfoList = item.Value;
                // Index loops are used because both lists are edited while being walked. Each
                // removal steps the index back by one so the element that shifted into that slot
                // is visited next.
                for (int i = 0; i < usingInfoList.Count; i++)
                {
                    AddressUsingInfo usingInfo = usingInfoList[i];

                    for (int j = 0; j < usingInfo.RangeList.Count; j++)
                    {
                        var addrList = null as List<string>;

                        // Entries whose UsingObjectKey starts with one of these six prefixes keep
                        // their ranges as written. Every other entry, including one with a null or
                        // empty key, has each of its ranges resolved.
                        if (string.IsNullOrEmpty(usingInfo.UsingObjectKey) == true
                            || (usingInfo.UsingObjectKey.StartsWith("/") == false
                                && usingInfo.UsingObjectKey.StartsWith("D/") == false
                                && usingInfo.UsingObjectKey.StartsWith("BMOV") == false
                                && usingInfo.UsingObjectKey.StartsWith("DBMOV") == false
                                && usingInfo.UsingObjectKey.StartsWith("BK") == false
                                && usingInfo.UsingObjectKey.StartsWith("DBK") == false))
                        {
                            // TryGetAddress runs first and fills addrList. For a jump key (JMP,
                            // CJ, CJP, CJ_IEC) the test fails even when the lookup succeeds, so
                            // every range of that entry is deleted below and the entry itself is
                            // then removed.
                            if (TryGetAddress(args,
                                              localVarWorkSheet as LocalVarWorkSheet,
                                              usingInfo.RangeList[j],
                                              ref addrList)
                                && !IsJumpTypeApi(usingInfo.UsingObjectKey))
                            {
                                if (addrList.Count == 1)
                                {
                                    //還原：沒有修正到的地方會另外歸類至不符合清單
                                    //只替換：使用者輸入的地方不會影響清單
                                    usingInfo.RangeList[j] = addrList[0];
                                }
                                else
                                {
                                    //還原：沒有修正到的地方會另外歸類至不符合清單
                                    //只替換：使用者輸入的地方不會影響清單
                                    usingInfo.RangeList.RemoveAt(j);
                                    // Example: ranges [A, B] at j = 0 resolve to [X1, X2, X3].
                                    // RemoveAt gives [B] and j becomes -1. InsertRange at index 0
                                    // gives [X1, X2, X3, B] and j becomes 2. The loop increment
                                    // then moves to B, so the inserted addresses are not resolved
                                    // a second time.
                                    j--;

                                    usingInfo.RangeList.InsertRange(j + 1, addrList);
                                    j = j + addrList.Count;
                                }
                            }
                            else
                            {
                                // 如果沒有找到，從Scan Result移除
                                usingInfo.RangeList.RemoveAt(j);
                                j--;
                            }
                        }
                    }

                    // An entry emptied by the deletions above is dropped from its list, and i
                    // steps back for the same shifting reason as j.
                    if (usingInfo.RangeList.Count == 0)
                    {
                        usingInfoList.RemoveAt(i);
                        i--;
                    }
                }
            }

            return numberChanceToEdit;
        }

        /// <summary>
        /// 判斷是否是某些Code發生重新AutoMapping
        /// 1. AddressTable
        /// 2. 儲存(線上狀態沒有重新Mapping)
        /// 3. POU變數範圍
        /// </summary>
        private bool TryGetAddress(LocalVarWorkSheet localVarWorkSheet,
                                   string strValue,
                                   ref string address)
        {
            // First checks whether the text is already a valid address in code. If not, it tries a
            // variable lookup in local and global scope. When both fail, address keeps its
            // incoming value.
            bool isFindResult = false;
            if (this.AddressManager.IsValidUserKeyinVarAddressInCode(strValue))
            {
                address = strValue;
                isFindResult = true;
            }
            else
            {
                string newAddress;
                BaseType varType;
                if (this.VarAddressManager.TryGetVarAddressInLocalAndGlobalScope(localVarWorkSheet, strValue, out newAddress, out varType, false))
                {
                    address = newAddress;
                    isFindResult = true;
                }
            }

            return isFindResult;
        }

        /// <summary>
        /// 判斷是否是某些Code發生重新AutoMapping
        /// 1. AddressTable
        /// 2. 儲存(線上狀態沒有重新Mapping)
        /// 3. POU變數範圍
        /// </summary>
        private bool TryGetAddress(ScanUsageEventArgs args,
                                   LocalVarWorkSheet localVarWorkSheet,
                                   string strValue,
                                   ref List<string> addresses)
        {
            // Tries three things in order: the ISP-normalized text as a valid address, then the
            // raw text, then a variable lookup whose address and type TryGetRangeList expands into
            // possibly several addresses. The first success wins. On failure, addresses keeps its
            // incoming value and false is returned.
            bool isFindResult = false;
            string normalizedAddr;

            if (TryGetNormalizeAddress(strValue, out normalizedAddr))
            {
                addresses = new List<string> { normalizedAddr };
                isFindResult = true;
            }
            else if (this.AddressManager.IsValidUserKeyinVarAddressInCode(strValue))
            {
                addresses = new List<string> { strValue };
                isFindResult = true;
            }
            else
            {
                // 1. AddressTable
                // 2. 儲存(線上狀態沒有重新Mapping)
                // 3. POU變數範圍
                string newAddress;
                BaseType varType;
                List<string> rangeList;

                // Both steps must succeed; a variable that resolves but whose range cannot be
                // built counts as not found.
                if (VarAddressManager.TryGetVarAddressInLocalAndGlobalScope(localVarWorkSheet, strValue, out newAddress, out varType, false)
                 && AddressManager.TryGetRangeList(newAddress, varType, args, out rangeList))
                {
                    addresses = rangeList;
                    isFindResult = true;
                }
            }

            return isFindResult;
        }

        private bool TryGetNormalizeAddress(string text, out string normalizeAddr)
        {
            // On success normalizeAddr holds the normalized form, and on failure it holds the
            // original text, so it is usable either way.
            string normalized = NormalizeUtility.NormalizeIspAddress(text);
            bool normalizeResult = AddressManager.IsValidUserKeyinVarAddressInCode(normalized);

            normalizeAddr = normalizeResult ? normalized : text;

            return normalizeResult;
        }

        /// <summary>
        /// Uses an exact, case-sensitive match, so lower-case jmp is not treated as a jump. A null
        /// or empty name is not a jump either.
        /// </summary>
        private bool IsJumpTypeApi(string apiName)
        {
            if (string.IsNullOrEmpty(apiName))
            {
                return false;
            }
            return apiName.Equals("JMP")
                || apiName.Equals("CJ")
                || apiName.Equals("CJP")
                || apiName.Equals("CJ_IEC");
        }
    }
}
