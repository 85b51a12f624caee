/*
 * Turns the text code of a POU, an SFC action or an SFC transition into address-usage entries.
 * Each public ScanUsingInfoEvent tokenizes the worksheet text, builds one AddressUsingInfo per
 * token and adds the list to args under the item's GlobalId. Only ST text is tokenized; other
 * languages and non-text sheets give an empty list. Tokens are resolved through the shared
 * AddressManager and VarAddressManager. POUs try a normalized direct address before a variable
 * lookup, while actions and transitions try the variable lookup first.
 */
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Address.Usage;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Utility.SyntaxToken;
using PelreLin.DranoVel.Tag.Type;
using System;
using System.Collections.Generic;
using PelreLin.DranoVel.Programming.Project;

#nullable enable

namespace PelreLin.DranoVel.Programming.Checker
{
	/// <summary>
	/// 文字編輯掃描工具
	/// </summary>
	public class TextWorkSheetAddressUsageMgr
	{
		private readonly PouManager pouManager;

		private readonly AddressManager addressManager;

		private readonly VarAddressManager varAddressManager;

        public TextWorkSheetAddressUsageMgr(PouManager pouManager, AddressManager addressManager, VarAddressManager varAddressManager)
        {
			this.addressManager = addressManager;

			this.pouManager = pouManager;

			this.varAddressManager = varAddressManager;
        }

        // 任務工作頁：掃描AddressUsingInfo
        public void ScanUsingInfoEvent(POU pou, ScanUsageEventArgs args)
		{
			List<StToken> tokenList = GetTokenList(pou.CodeWorkSheet);
			// Every token becomes an entry, even one that resolved to nothing, so the list has
			// exactly one entry per token.
			List<AddressUsingInfo> usingInfoList = GetAddressInfoList(pou, tokenList, args);

			// 加入最後結果
			args.AddNewUsageList(pou.GlobalId, usingInfoList);
		}

        // 轉換條件頁：ST
        public void ScanUsingInfoEvent(Transition transition, ScanUsageEventArgs args)
        {
			List<StToken> tokenList = GetTokenList(transition.CodeWorkSheet);
            // The list is stored under the transition's own GlobalId, while each entry's
            // ParentGuid is the GlobalId of the transition's Owner.
            List<AddressUsingInfo> usingInfoList = GetAddressInfoList(transition, tokenList, args);

            // 加入最後結果
            args.AddNewUsageList(transition.GlobalId, usingInfoList);
        }

        // 動作頁：ST
        public void ScanUsingInfoEvent(SfcAction sfcAction, ScanUsageEventArgs args)
        {
			List<StToken> tokenList = GetTokenList(sfcAction.CodeWorkSheet);
            // As with transitions, the list key is the action's GlobalId and each entry's
            // ParentGuid is its Owner's.
            List<AddressUsingInfo> usingInfoList = GetAddressInfoList(sfcAction, tokenList, args);

            // 加入最後結果
            args.AddNewUsageList(sfcAction.GlobalId, usingInfoList);
        }

		/// <summary>
		/// 判斷真正使用的暫存器Token
		/// </summary>
		private List<StToken> GetRegisterNameList(List<StToken> tokenList)
		{
			// Keeps, in order, only the tokens whose text is already a valid address as written,
			// with no normalization or variable lookup. A null list yields an empty result.
			List<StToken> result = new List<StToken>();

			if (tokenList == null)
			{
				return result;
			}

			foreach (var item in tokenList)
			{
                if (addressManager.IsValidUserKeyinVarAddressInCode(item.Text))
                {
					result.Add(item);
				}
            }
			return result;
		}

		private List<StToken> GetTokenList(ICodeWorkSheet codeWorkSheet)
		{
            // Starts with an empty list, so a non-text sheet, null or empty text, or a language
            // without a case below all return an empty, non-null list.
            string codeText = "";
            List<StToken> tokenList = new List<StToken>();

            if (codeWorkSheet is TextWorkSheet)
            {
                codeText = (codeWorkSheet as TextWorkSheet)?.Text;
            }

            if (!string.IsNullOrEmpty(codeText))
            {
                switch (codeWorkSheet.CodeLanguage)
                {
                    case ProgrammingLanguage.ST:
                            // ST is the only language whose text is turned into tokens. The
                            // converters below read each token's Text, Line, StartIndex and
                            // ApiName.
                            tokenList = GetStTokenListForRegister(codeText);

                        break;
                    case ProgrammingLanguage.IL:
                        tokenList = GetILTokenList(codeText);
                        break;
                    case ProgrammingLanguage.LUA:
                        tokenList = GetLuaTokenList(codeText);
                        break;
                    case ProgrammingLanguage.MSM:
                        tokenList = GetMsmTokenList(codeText);
                        break;
                }
            }

            return tokenList;
        }

		private List<StToken> GetStTokenListForRegister(string text)
		{
			var stScanner = new StScanner();

            return stScanner.ScanAddVariableCandiate(text);//從比對後結果抓出Token
        }

        private List<StToken> GetILTokenList(string text)
        {                       
            return new List<StToken>();
        }

        private List<StToken> GetLuaTokenList(string text)
        {
            // 尚未有 Lua 的掃描
            return new List<StToken>();
        }

        private List<StToken> GetMsmTokenList(string text)
        {
            return new List<StToken>();
        }

        private List<AddressUsingInfo> GetAddressInfoList(POU pou, List<StToken> tokenList, ScanUsageEventArgs args)
        {
	        // A null token list gives an empty result; otherwise there is one entry per token, in
	        // token order.
	        var result = new List<AddressUsingInfo>();
	        if (tokenList == null)
	        {
		        return result;
	        }

	        foreach (var token in tokenList)
	        {
                AddressUsingInfo info = GetAddressUsingInfo(pou, token, args);

		        result.Add(info);
	        }

	        return result;
        }

        private AddressUsingInfo GetAddressUsingInfo(POU pou, StToken token, ScanUsageEventArgs args)
        {
	        // Starts from an empty entry. With a null POU or token, that empty entry is returned
	        // untouched. A token that is neither an address nor a resolvable variable still yields
	        // an entry, carrying only its UsingObjectKey.
	        AddressUsingInfo result = new AddressUsingInfo();

	        if (pou is not null && token is not null)
	        {
		        string originText = token.Text;

                //因為額外新增normalize的流程,因此不使用現有的方法
                //原因是寫在ScanUsageEventArgs中的normalize方法如果是外參的話，手把會寫0x
                //如果是手把寫0x才符合iSP但是再寫入textedit時會有問題
                //因為手把會在拿到基底時除以10(再normalize)變成了二進制
                //最後使用的時候會使用到'0x0C'...等不是真正的address
                //normalize內的IsValidUserKeyinVarAddressInCode只做一次Normalize，因此不需要額外做trim、移除"0X"的動作
                string normalizeText = NormalizeUtility.NormalizeIspAddress(originText);

                // On the direct-address path, the range is the normalized text in upper case.
                // UsingObjectName and TextLength keep the text as typed, so the location spans the
                // original token.
                if (addressManager.IsValidUserKeyinVarAddressInCode(normalizeText))
		        {
			        var tokenLocation = new ProgramLocation(pou.Name, string.Empty, token.Line, Guid.Empty)
                    {
                        TextOffset = token.StartIndex,
                        TextLength = originText.Length,
                        StartLocation = 1,
                        LocationShowingKey = "BOP_Line"
                    };

                    result = this.GetSingleAddressUsingInfo(pou.GlobalId, originText, new List<string>() { normalizeText.ToUpper() }, tokenLocation, System.Guid.Empty);
		        }
                else
                {
                    // Otherwise the token is treated as a variable of this POU, looked up by POU
                    // name. Its address and type go through TryGetRangeList, which may expand to
                    // several addresses. If either step fails, the entry stays as created above.
                    var varAddress = string.Empty;
                    BaseType varType;
                    if (this.varAddressManager.TryGetRegisterUsageAddressAndType(pou.Name, originText, out varAddress, out varType) &&
                        addressManager.TryGetRangeList(varAddress, varType, args, out List<string> rangeList))
                    {
                        var tokenLocation = new ProgramLocation(pou.Name, string.Empty, token.Line, Guid.Empty)
                        {
                            TextOffset = token.StartIndex,
                            TextLength = originText.Length,
                            StartLocation = 1,
                            LocationShowingKey = "BOP_Line"
                        };

                        result = this.GetSingleAddressUsingInfo(pou.GlobalId, originText, rangeList, tokenLocation, System.Guid.Empty);
                    }
                }

				// 紀錄api名字用來區別是否為跳轉指令
				result.UsingObjectKey = token.ApiName;
            }

            return result;
        }
       
        private AddressUsingInfo GetSingleAddressUsingInfo(Guid parentID,
		        string varName,
		        List<string> rangeList,
		        ProgramLocation location,
		        Guid usingItemID)
        {
	        // Every caller in this class passes Guid.Empty as usingItemID. For parentID it passes
	        // the GlobalId of the POU or of the member's Owner.
	        return new AddressUsingInfo()
	        {
		        RangeList = rangeList,
		        ParentGuid = parentID,
                UsingItemGuid = usingItemID,
		        UsingObjectName = varName,
		        Location = location
            };
        }

        private List<AddressUsingInfo> GetAddressInfoList(Transition transition, List<StToken> tokenList, ScanUsageEventArgs args)
        {
            var result = new List<AddressUsingInfo>();
            if (tokenList == null)
            {
                return result;
            }

            foreach (var token in tokenList)
            {
                AddressUsingInfo info = GetAddressUsingInfo(transition, token, args);

                result.Add(info);
            }

            return result;
        }

        private AddressUsingInfo GetAddressUsingInfo(Transition transition, StToken token, ScanUsageEventArgs args)
        {
            AddressUsingInfo result = new AddressUsingInfo();

            // The lookup order is the reverse of the POU overload. The name is first resolved as a
            // variable in the owner's local worksheet and global scope, and only if that fails is
            // the raw, unnormalized text checked as a direct address. A variable whose range list
            // cannot be built yields an empty entry, with no fallback to the direct check.
            if (transition is not null && token is not null)
            {
                // This is null when the owner, its interface or its worksheet is missing, or when
                // the worksheet is not a LocalVarWorkSheet; the lookup receives it either way.
                var localVarWorkSheet = transition.Owner?.PouInterface?.GetVarWorkSheet() as LocalVarWorkSheet;
                string strName = token.Text;
                string strAddress = "";

                if (this.varAddressManager.TryGetVarAddressInLocalAndGlobalScope(localVarWorkSheet, strName, out strAddress, out BaseType varType, true))
                {
                    if (this.addressManager.TryGetRangeList(strAddress, varType, args, out List<string> rangeList))
                    {
                        // The location names both the owning POU and the transition, so the usage
                        // points into the member's own text.
                        var tokenLocation = new ProgramLocation(transition.Owner.Name, transition.Name, token.Line, Guid.Empty)
                        {
                            TextOffset = token.StartIndex,
                            TextLength = strName.Length,
                            LocationShowingKey = "BOP_Line",
                            StartLocation = 1
                        };

                        result = this.GetSingleAddressUsingInfo(transition.Owner.GlobalId, strName, rangeList, tokenLocation, System.Guid.Empty);
                    }
                }
                else if (this.addressManager.IsValidUserKeyinVarAddressInCode(strName))
                {
                    var tokenLocation = new ProgramLocation(transition.Owner.Name, transition.Name, token.Line, Guid.Empty)
                    {
                        TextOffset = token.StartIndex,
                        TextLength = strName.Length,
                        LocationShowingKey = "BOP_Line",
                        StartLocation = 1
                    };

                    // Here the range is the token text as written, without normalization or
                    // upper-casing. UsingObjectKey is never set on these member entries, so the
                    // scan manager treats them as having no key and resolves their ranges.
                    result = this.GetSingleAddressUsingInfo(transition.Owner.GlobalId, strName, new List<string>() { strName }, tokenLocation, System.Guid.Empty);
                }
            }

            return result;
        }

        private List<AddressUsingInfo> GetAddressInfoList(SfcAction sfcAction, List<StToken> tokenList, ScanUsageEventArgs args)
        {
            var result = new List<AddressUsingInfo>();
            if (tokenList == null)
            {
                return result;
            }

            foreach (var token in tokenList)
            {
                AddressUsingInfo info = GetAddressUsingInfo(sfcAction, token, args);

                result.Add(info);
            }
            return result;
        }

        private AddressUsingInfo GetAddressUsingInfo(SfcAction sfcAction, StToken token, ScanUsageEventArgs args)
        {
            // Uses the same resolution order and the same fallbacks as the transition overload,
            // taking the action's Owner and Name instead.
            AddressUsingInfo result = new AddressUsingInfo();

            if (sfcAction is not null && token is not null)
            {
                var localVarWorkSheet = sfcAction.Owner?.PouInterface?.GetVarWorkSheet() as LocalVarWorkSheet;
                string strName = token.Text;
                string strAddress = "";

                if (this.varAddressManager.TryGetVarAddressInLocalAndGlobalScope(localVarWorkSheet, strName, out strAddress, out BaseType varType, true))
                {
                    if (this.addressManager.TryGetRangeList(strAddress, varType, args, out List<string> rangeList))
                    {
                        var tokenLocation = new ProgramLocation(sfcAction.Owner.Name, sfcAction.Name, token.Line, Guid.Empty)
                        {
                            TextOffset = token.StartIndex,
                            TextLength = strName.Length,
                            LocationShowingKey = "BOP_Line",
                            StartLocation = 1
                        };

                        result = this.GetSingleAddressUsingInfo(sfcAction.Owner.GlobalId, strName, rangeList, tokenLocation, System.Guid.Empty);
                    }
                }
                else if (this.addressManager.IsValidUserKeyinVarAddressInCode(strName))
                {
                    var tokenLocation = new ProgramLocation(sfcAction.Owner.Name, sfcAction.Name, token.Line, Guid.Empty)
                    {
                        TextOffset = token.StartIndex,
                        TextLength = strName.Length,
                        LocationShowingKey = "BOP_Line",
                        StartLocation = 1
                    };

                    result = this.GetSingleAddressUsingInfo(sfcAction.Owner.GlobalId, strName, new List<string>() { strName }, tokenLocation, System.Guid.Empty);
                }
            }

            return result;
        }
    }
}
