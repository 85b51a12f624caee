/*
 * Provides one shared instance that turns source text into a token list according to language.
 * Only ST text is scanned, through StScanner.ScanAddVariableCandiate; IL, LUA and MSM return new
 * empty lists.
 */
using System;
using System.Collections.Generic;

using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Utility.SyntaxToken;

namespace PelreLin.DranoVel.Programming.Model
{
	public class TextSyntaxTokenUtility
	{
		#region Private Member

		/// <summary>
		/// Declared volatile so that a thread reading instance outside the lock sees a fully
		/// constructed object.
		/// </summary>
		private static volatile TextSyntaxTokenUtility instance;
		private static object lockHelper = new Object();

		private TextSyntaxTokenUtility()
		{
		}

		#endregion

		#region Public Property

		/// <summary>
		/// Double-checked locking: the unlocked test skips the lock once the instance exists, and
		/// the second test inside the lock stops two threads that both saw null from creating two
		/// instances.
		/// </summary>
		public static TextSyntaxTokenUtility Instance()
		{
			if (instance == null)
			{
				lock (lockHelper)
				{
					if (instance == null)
					{
						instance = new TextSyntaxTokenUtility();
					}
				}
			}

			return instance;
		}

		#endregion

		#region Public Method

		public List<StToken> GetTokenList(ProgrammingLanguage codeLanguage, string text)
		{
			var tempStr = text;
			List<StToken> lastTokenList = new List<StToken>();
			// Null or empty text, or a language not listed below, yields an empty list rather than
			// null.
			if (!string.IsNullOrEmpty(tempStr))
			{
				switch (codeLanguage)
				{
					case ProgrammingLanguage.ST:
						lastTokenList = GetStTokenListForRegister(tempStr);
						break;
					case ProgrammingLanguage.IL:
						lastTokenList = GetILTokenList(tempStr);
						break;
					case ProgrammingLanguage.LUA:
						lastTokenList = GetLuaTokenList(tempStr);
						break;
					case ProgrammingLanguage.MSM:
						lastTokenList = GetMsmTokenList(tempStr);
						break;
				}
			}

			return lastTokenList;
		}

		public List<StToken> GetStTokenListForRegister(string text)
		{
			// A new scanner is created on each call, so calls share no scanner state.
			StScanner stScanner = new StScanner();
			return stScanner.ScanAddVariableCandiate(text);
		}

		public List<StToken> GetILTokenList(string text)
		{
			List<StToken> tokenList = new List<StToken>();
			return tokenList;
		}

		public List<StToken> GetLuaTokenList(string text)
		{
			List<StToken> tokenList = new List<StToken>();
			return tokenList;
		}

		public List<StToken> GetMsmTokenList(string text)
		{
			List<StToken> tokenList = new List<StToken>();
			return tokenList;
		}
		#endregion
	}
}
