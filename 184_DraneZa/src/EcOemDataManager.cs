/*
 * Holds OEM text items keyed by id and substitutes them into strings. Items come from OemData.xml
 * in the OEM folder under the start directory when that file exists, and otherwise from the
 * embedded resource of the same name. They are loaded once at construction for language tag 1033,
 * and again on each SetLanguage call. A lookup for a missing item returns its id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Linq;

namespace DraneZa
{
    public class EcOemDataManager
    {
        private static EcOemDataManager _instance;

        /// <summary>
        /// Key = Item ID, e.g. TITLE_MAIN<p />
        /// Value = Text in the current language.
        /// </summary>
        private Dictionary<string, string> _items = new Dictionary<string, string>();
        private string _languageTag;

        private EcOemDataManager()
        {
            _languageTag = "1033";
            LoadItems();
        }

        public static EcOemDataManager Instance
        {
            get { return _instance ?? (_instance = new EcOemDataManager()); }
        }

        public static string OemDirectory
        {
            get { return Language.MelmeBexManager.StartDirectory + Path.DirectorySeparatorChar + "OEM" + Path.DirectorySeparatorChar; }
        }

        public void SetLanguage(string languageTag)
        {
            _languageTag = languageTag;
            // A successful reload replaces the dictionary, which drops any values stored through
            // Set.
            LoadItems();
        }

        // Loads items from the OEM directory or the embedded resource.
        private void LoadItems()
        {
            if (Directory.Exists(OemDirectory) && File.Exists(OemDirectory + "OemData.xml"))
            {
                Stream stream = null;
                try
                {
                    // If opening fails, the exception is swallowed, the previous items stay in
                    // place, and the embedded resource is not tried.
                    stream = File.OpenRead(OemDirectory + "OemData.xml");
                    LoadItems(stream);
                }
                catch (Exception)
                {
                }
                finally
                {
                    if (stream != null)
                        stream.Close();
                }
            }
            else
            {
                Stream resStream = DraneZaHelper.GetEmbeddedResourceStream("Others", "OemData.xml");
                if (resStream != null) LoadItems(resStream);
            }
        }

        // Loads items from an input stream.
        private void LoadItems(Stream inStream)
        {
            // The dictionary is replaced before parsing, so a parse error keeps the items read up
            // to that point and nothing older.
            _items = new Dictionary<string, string>();

            try
            {
                using (XmlReader reader = XmlReader.Create(inStream))
                {
                    reader.MoveToContent();
                    while (reader.Read())
                    {
                        // Any element that has both an id and a text counts, whatever its name.
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            string itemId = reader.GetAttribute("id");
                            string itemText = reader.GetAttribute("text");
                            string langId = reader.GetAttribute("lcid");

                            if (!String.IsNullOrEmpty(itemId) && !String.IsNullOrEmpty(itemText))
                            {

                                // The first entry for an id is taken whatever its lcid, and a
                                // later entry replaces it only when its lcid equals the language
                                // tag. With tag 1031, an id listed as 1033 "Start" and then 1031
                                // "Starten" ends as "Starten", while an id with no 1031 entry
                                // keeps its first text.
                                if (!_items.ContainsKey(itemId))
                                    _items[itemId] = itemText;
                                else
                                {
                                    if (langId != null && _languageTag.Equals(langId))
                                        _items[itemId] = itemText;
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

        public string this[string id]
        {
            get { return Get(id); }
        }

        public string Get(string id)
        {
            // Null or empty ids come back unchanged, and an unknown id is returned as-is, so a
            // missing item still shows something.
            if (String.IsNullOrEmpty(id)) return id;
            return !_items.ContainsKey(id) ? id : _items[id];
        }

        public bool GetAsBool(string id)
        {
            // Only the exact, case-sensitive text True gives true; for a missing item the id
            // itself is compared.
            return Get(id).Equals("True");
        }

        public int GetAsInt(string id)
        {
            int value;
            // A missing or non-numeric item gives 0.
            return int.TryParse(Get(id), out value) ? value : 0;
        }

        public void Set(string id, string value)
        {
            if (String.IsNullOrEmpty(id)) return;

            if (!_items.ContainsKey(id))
            {
                _items.Add(id, value);
            }
            else _items[id] = value;
        }

        public string ReplaceVariables(string text)
        {
            // Text without @ is returned untouched. Otherwise each item is substituted as @id, so
            // an item NAME = Drive turns "@NAME ready" into "Drive ready".
            return string.IsNullOrEmpty(text) ? text : text.IndexOf('@') == -1 ? text : _items.Aggregate(text, (current, item) => current.Replace("@" + item.Key, item.Value));
        }
    }
}
