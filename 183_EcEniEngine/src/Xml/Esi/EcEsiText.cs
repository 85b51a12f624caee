/*
 * Stores one text for each numeric language id. A lookup returns the text for the requested id, or
 * else the DefaultLanguage text (0x409, 1033 decimal), or else the first stored entry; string ids
 * go through ParseLcid.
 */
using System.Collections.Generic;
using System.Linq;

namespace EcEniEngine.Xml.Esi
{
	public class EcEsiText
	{
		public class Language
		{
			public int LcId { get; internal set; }
			public string Text { get; internal set; }

			public override string ToString()
			{
				return string.Format("{0} ({1})", Text ?? "-", LcId);
			}
		}

		public IEnumerable<Language> Languages
		{
			get { return _languages; }
		}

		private readonly List<Language> _languages = new List<Language>();
		public const int DefaultLanguage = 0x409;

		public EcEsiText()
		{

		}
		public EcEsiText(string text, string lcid)
		{
			Set(text, lcid);
		}

		public EcEsiText(string text, int lcid = DefaultLanguage)
		{
			Set(text, lcid);
		}
		public override string ToString()
		{
			return Get(DefaultLanguage);
		}

		public void Set(string text, string lcid = null)
		{
			Set(text, ParseLcid(lcid));
		}

		public void Set(string text, int lcid = DefaultLanguage)
		{
			// 0 is stored as DefaultLanguage, so Set(text, 0) replaces the default entry.
			if (lcid == 0)
				lcid = DefaultLanguage;

			Language pt = _languages.FirstOrDefault(l => l.LcId == lcid);
			if (pt != null)
			{
				pt.Text = text;
			}
			else
			{
				_languages.Add(new Language() { Text = text, LcId = lcid });
			}
		}

		public string Get(string lcid)
		{
			return Get(ParseLcid(lcid));
		}
		/// <summary>
		/// Returns null only when nothing is stored. Example: with entries for 1031 and 1040, a
		/// request for 1036 finds neither that id nor 1033, so it returns the 1031 text, which was
		/// added first.
		/// </summary>
		public string Get(int lcid = DefaultLanguage)
		{
			if (_languages.Count == 0)
				return null;
			Language pt = _languages.FirstOrDefault(l => l.LcId == lcid);
			if (pt != null)
				return pt.Text;
			// fallback 1033
			Language ptDefault = _languages.FirstOrDefault(l => l.LcId == DefaultLanguage);
			return (ptDefault != null) ? ptDefault.Text : _languages[0].Text;
		}

		public static string Get(IEcSerializationInfo serInfo, EcEsiText text)
		{
			if (text == null)
				return null;
			if (serInfo == null)
				return text.Get(DefaultLanguage);
			string lcid = serInfo.GetLanguageTag();
			if (string.IsNullOrEmpty(lcid))
				return text.Get(DefaultLanguage);
			// Unlike ParseLcid, int.Parse throws on a non-numeric language tag.
			return text.Get(int.Parse(lcid));
		}

		public static string Get(EcEsiText text)
		{
			return Get(null, text);
		}
		/// <summary>
		/// Empty or non-numeric ids map to DefaultLanguage instead of failing.
		/// </summary>
		public static int ParseLcid(string lcid)
		{
			if (string.IsNullOrEmpty(lcid)) return DefaultLanguage;
			int id;
			if (int.TryParse(lcid, out id))
				return id;
			return DefaultLanguage;
		}
	}
}
