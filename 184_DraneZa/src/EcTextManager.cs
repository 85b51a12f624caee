/*
 * Translates command codes and their symbolic names into language texts. Load reads the embedded
 * EcText.xml and records, for each element, a hexadecimal code with its MelmeBexManager index and
 * a text key with that code. TranslateMessage and TranslateArgument then replace a message with
 * the indexed text when a mapping exists, and otherwise leave it unchanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using DraneZa.Language;

namespace DraneZa
{
    /// <summary>
    /// Maps command codes to MelmeBexManager indexes, and text keys to command codes.
    /// </summary>
    public class EcTextManager
    {
        private static EcTextManager _instance;

        /// <summary>
        /// Key: CMD-code, e.g. 0x183b or 0x789<p />
        /// Value: Index in MelmeBexManager
        /// </summary>
        private readonly Dictionary<uint, int> _entries;

        /// <summary>
        /// Key: Text, i.e. SDOABORT<p />
        /// Value: CMD-code
        /// </summary>
        private readonly Dictionary<string, uint> _textEntries;

        private bool _isLoaded;

        public static EcTextManager Instance
        {
            get { return _instance ?? (_instance = new EcTextManager()); }
        }

        public bool IsLoaded
        {
            get { return _isLoaded; }
        }

        private EcTextManager()
        {
            _entries = new Dictionary<uint, int>();
            _textEntries = new Dictionary<string, uint>();
        }

        public void TranslateMessage(uint code, ref string msg)
        {
            // An unknown code leaves msg untouched.
            if (_entries.ContainsKey(code))
                msg = MelmeBexManager.Instance[_entries[code]].Text;
        }

        public void TranslateArgument(ref string msg)
        {
            // msg itself is the lookup key, such as SDOABORT, and is replaced by the text found
            // through its code.
            if (!_textEntries.ContainsKey(msg)) return;
            TranslateMessage(_textEntries[msg], ref msg);
        }

        public bool Load()
        {
            _entries.Clear();
            _textEntries.Clear();

            Stream resStream = DraneZaHelper.GetEmbeddedResourceStream("Others", "EcText.xml");
            if (resStream == null) return false;

            try
            {
                using (XmlReader reader = XmlReader.Create(resStream))
                {
                    reader.MoveToContent();
                    while (reader.Read())
                    {
                        if (reader.NodeType != XmlNodeType.Element) continue;
                        string attrId = reader.GetAttribute("Id");
                        string attrLangId = reader.GetAttribute("LangId");
                        string attrText = reader.GetAttribute("Text");

                        if (String.IsNullOrEmpty(attrId) || String.IsNullOrEmpty(attrLangId) ||
                            String.IsNullOrEmpty(attrText))
                            continue;

                        uint hId;
                        int id;
                        // Id may carry a 0x prefix, which is stripped before hex parsing, so
                        // "0x183b" gives 6203. Elements with an unparsable Id or LangId are
                        // skipped.
                        if (!uint.TryParse(attrId.Replace("0x", ""), NumberStyles.AllowHexSpecifier, null, out hId) ||
                            !int.TryParse(attrLangId, out id)) continue;
                        // The first element for a code wins and later duplicates add neither
                        // mapping, while a text key reused by another code ends up pointing to the
                        // last such code read.
                        if (_entries.ContainsKey(hId)) continue;

                        _entries[hId] = id;
                        _textEntries[attrText] = hId;
                    }
                }
            }
            catch (Exception)
            {
            }

            // Load returns true whenever the resource exists, even if parsing stopped early, and
            // keeps the entries read so far; IsLoaded tells whether any mapping was read.
            _isLoaded = _entries.Count > 0;
            return true;
        }
    }
}
