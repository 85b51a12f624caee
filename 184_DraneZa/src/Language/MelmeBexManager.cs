/*
 * Loads localized texts from XML files in a "Languages" folder beside the executing assembly and
 * serves them by integer id. Init reads Languages.xml into the Languages list and activates its
 * first entry. Setting ActiveLanguageKey reads the matching files in the subfolder named after
 * that language's key into TextDictionary. It also reads the fallback language's files, if one is
 * named, into FallbackTextDictionary. The indexer and GetText look in the active dictionary first,
 * then the fallback, then use a default. The single instance is created on first access to
 * Instance.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Xml;
using DraneZa.Logger;

namespace DraneZa.Language
{
    public class MelmeBexManager
    {
        /// <summary>
        /// Each language's files live in a subfolder of this folder named by the language's numeric
        /// key, e.g. key 7 gives Languages\7\.
        /// </summary>
        private const string LanguageRelativePath = "Languages";
        private const string LanguagesFileName = "Languages.xml";
        private static MelmeBexManager _instance;
        private MelmeBexItem _activeLanguageKey;
        /// <summary>
        /// Set at the end of Init, so later calls to Init return at once.
        /// </summary>
        private bool _initialized;

        /// <summary>
        /// Replaced by null and then by a new dictionary on each language load; the indexer also
        /// adds placeholder items to it.
        /// </summary>
        public Dictionary<int, MelmeBexTextItem> TextDictionary { get; private set; }
        /// <summary>
        /// Stays null unless the active language has a non-zero FallBack key and that fallback
        /// loads.
        /// </summary>
        private Dictionary<int, MelmeBexTextItem> FallbackTextDictionary { get; set; }
        /// <summary>
        /// Filled in the order the language elements appear in Languages.xml; Init activates index
        /// 0.
        /// </summary>
        public Collection<MelmeBexItem> Languages { get; private set; }
        #region Properties
        /// <summary>
        /// E.g. a StartDirectory of D:\App on Windows gives D:\App\Languages\.
        /// </summary>
        public static string LanguagePath { get { return StartDirectory + Path.DirectorySeparatorChar + LanguageRelativePath + Path.DirectorySeparatorChar; } }
        public static string StartDirectory
        {
            get
            {
                // When InternalError.PexMode is set, a fixed folder is returned instead of the
                // assembly's location.
                if (InternalError.PexMode)
                {
                    return @"C:\Temp\";
                }
                // CodeBase is a file URI. UriBuilder.Path yields its path with escapes such as
                // %20, UnescapeDataString restores them, and GetDirectoryName strips the assembly
                // file name.
                string codeBase = Assembly.GetExecutingAssembly().CodeBase;
                UriBuilder uri = new UriBuilder(codeBase);
                string path = Uri.UnescapeDataString(uri.Path);
                return Path.GetDirectoryName(path);
            }
        }

        public MelmeBexItem ActiveLanguageKey
        {
            set
            {
                // Reassigning the current item does nothing, so the language is not reloaded.
                // Assigning null keeps the previous language's dictionaries.
                if (value != _activeLanguageKey)
                {
                    _activeLanguageKey = value;
                    if (value != null)
                    {
                        // The bool result is ignored. If the primary load fails, both dictionaries
                        // stay null and every lookup falls through to default text.
                        LoadLanguage(value);
                    }
                }
            }
            get { return _activeLanguageKey; }
        }

        /// <summary>
        /// Get the text with the specified id.
        /// </summary>
        public MelmeBexTextItem this[int id]
        {
            get
            {
                if ((TextDictionary != null)
                    && (TextDictionary.ContainsKey(id)))
                {
                    return TextDictionary[id];
                }

                if ((FallbackTextDictionary != null)
                    && (FallbackTextDictionary.ContainsKey(id)))
                {
                    return FallbackTextDictionary[id];
                }

                // no text found, but create item anyway
                MelmeBexTextItem item = new MelmeBexTextItem
                                                     {
                                                         Text = GetText(id)
                                                     };
                // Both dictionaries missed, so GetText(id) yields the bracketed default, e.g.
                // "Text[42]". Caching the item makes later lookups return the same object. When
                // TextDictionary is null nothing is cached and each call builds a new item.
                if (TextDictionary != null)
                {
                    TextDictionary.Add(id, item);
                }
                return item;
            }
        }

        public static MelmeBexManager Instance
        {
            get
            {
                return _instance ?? (_instance = new MelmeBexManager());
            }
        }
        #endregion

        private MelmeBexManager()
        {
        }

        /// <summary>
        /// Until Init or a direct ActiveLanguageKey assignment runs, both dictionaries are null and
        /// every lookup yields the default text.
        /// </summary>
        public void Init()
        {
            if (_initialized)
            {
                return;
            }
            // If Languages.xml is missing or fails partway, Languages is empty or partly filled; a
            // partly filled list still activates its first entry.
            LoadLanguages();
            if (Languages != null
                && Languages.Count > 0)
            {
                ActiveLanguageKey = Languages[0];
            }
            // Set even when no language was found, so a failed read of Languages.xml is not
            // retried by later Init calls.
            _initialized = true;
        }

        /// <summary>
        /// Needs LoadLanguages to have run, because Languages is null until then. The search is
        /// linear and returns the first match; with no match the active item, possibly null, is
        /// returned.
        /// </summary>
        public MelmeBexItem FindItemById(uint langId)
        {
            foreach (MelmeBexItem item in Languages)
            {
                if (item.Key == langId)
                {
                    return item;
                }
            }
            return ActiveLanguageKey;
        }


        /// <summary>
        /// Gets the text with the specified id (not thread safe).
        /// </summary>
        /// <return>The text with the specified id.</return>
        public string GetText(int id)
        {
            // The default is the id in brackets, e.g. id 42 gives "Text[42]".
            return this.GetText(id, "Text[" + id.ToString() + "]");
        }

        /// <summary>
        /// Gets the text with the specified id (not thread safe)).
        /// Returns defaultText if the text with the given id could not be found.
        /// </summary>
        /// <return>The text with the specified id.</return>
        public string GetText(int id, string defaultText)
        {
            string text;

            // Unlike the indexer, this never adds entries to TextDictionary.
            if ((TextDictionary != null)
                && (TextDictionary.ContainsKey(id)))
            {
                text = TextDictionary[id].Text;
            }
            else if ((FallbackTextDictionary != null)
                && (FallbackTextDictionary.ContainsKey(id)))
            {
                text = FallbackTextDictionary[id].Text;
            }
            else
            {
                text = defaultText;
            }

            return text;
        }

        #region Private methods.
        /// <summary>
        /// Loads the list of available languages.
        /// </summary>
        protected bool LoadLanguages()
        {
            // A new empty collection replaces the old list before the file check, so a missing
            // file leaves Languages empty.
            Languages = new Collection<MelmeBexItem>();

            var filePath = LanguagePath + LanguagesFileName;
            if (!File.Exists(filePath))
            {
                LogManager.GlobalLogger.LogMsg(LogMsg.EErrFileNotFound, filePath);
                return false;
            }

            FileStream inFileStream = null;
            try
            {
                inFileStream = File.OpenRead(filePath);
                // Any exception while parsing stops the read, including a non-numeric fallback
                // attribute; entries added before it stay in Languages.
                LoadLanguages(inFileStream);
            }
            catch (Exception err)
            {
                LogManager.GlobalLogger.LogException("MelmeBexManager.LoadLanguages()", err);
                return false;
            }
            finally
            {
                // Closing in finally releases the file on both the success and the failure path.
                if (inFileStream != null)
                {
                    inFileStream.Close();
                }
            }

            return true;
        }

        private void LoadLanguages(Stream fileInStream)
        {
            XmlReader reader = XmlReader.Create(fileInStream);
            // MoveToContent positions the reader on the root element; the Read loop then visits
            // the following nodes in document order.
            reader.MoveToContent();

            while (reader.Read())
            {
                // Only elements named "language" are used, at any depth.
                if ((reader.NodeType != XmlNodeType.Element)
                    || (reader.Name != "language")) continue;

                var keyStr = reader.GetAttribute("key");
                var name = reader.GetAttribute("name");
                var imagePath = reader.GetAttribute("image");
                var fallbackStr = reader.GetAttribute("fallback");
                var fileFilter = reader.GetAttribute("fileFilter");
                
                // Without a fileFilter attribute, every file in the language folder is read.
                fileFilter = (fileFilter == null) ? "*.*" : fileFilter;

                // 0 means no fallback, which LoadLanguage tests. This parse is not guarded here,
                // so a bad value throws to the caller.
                uint fallback = 0;
                if (fallbackStr != null)
                {
                    fallback = uint.Parse(fallbackStr);
                }

                // Entries with a missing or empty key are skipped with a warning.
                if(!string.IsNullOrEmpty(keyStr))
                {
                    try
                    {
                        // A key that is not a valid uint is logged and only that entry is skipped.
                        // Duplicate keys are all added, and FindItemById returns the first.
                        Languages.Add(new MelmeBexItem
                                          {
                                              Key = uint.Parse(keyStr),
                                              Name = name, 
                                              Image = imagePath, 
                                              FallBack = fallback,
                                              FileFilter = fileFilter
                                          });
                    }
                    catch (Exception err)
                    {
                        LogManager.GlobalLogger.LogException("MelmeBexManager.LoadLanguagesFromStream()", err);
                    }
                }
                else
                {
                    LogManager.GlobalLogger.LogMsg(LogMsg.EWrnLangManInvalidKey);
                }
            }
            reader.Close();
        }

        /// <summary>
        /// Loads the given language.
        /// </summary>
        protected virtual bool LoadLanguage(MelmeBexItem languageItem)
        {
            // Cleared first so a failed load never leaves the previous language's texts in place.
            this.TextDictionary = null;
            this.FallbackTextDictionary = null;

            Dictionary<int, MelmeBexTextItem> dict;
            if (!LoadLanguage(languageItem.Key, languageItem.FileFilter, out dict))
            {
                return false;
            }
            this.TextDictionary = dict;
            
            // load fallback if there is one
            if (languageItem.FallBack != 0)
            {
                // The fallback is read with the active language's FileFilter, not the fallback
                // entry's own filter. If it fails, false is returned but the primary
                // TextDictionary stays set.
                Dictionary<int, MelmeBexTextItem> fallbackDict;
                if (!LoadLanguage(languageItem.FallBack, languageItem.FileFilter, out fallbackDict))
                {
                    return false;
                }
                this.FallbackTextDictionary = fallbackDict;
            }
            return true;
        }

        /// <summary>
        /// Loads the language with the given language id and puts the entries in the dictionary.
        /// </summary>
        protected virtual bool LoadLanguage(uint languageId, string fileFilterPattern, out Dictionary<int, MelmeBexTextItem> dict)
        {
            // Assigned up front because an out parameter must be set on every return path,
            // including failures.
            dict = new Dictionary<int, MelmeBexTextItem>();

            // Each language can consist of a number of files
            string[] files;
            try
            {
                // The folder is LanguagePath plus the decimal key, e.g. "...Languages\7". A
                // missing folder throws, is logged and gives false. All matching files fill one
                // dictionary.
                files = Directory.GetFiles(LanguagePath + languageId, fileFilterPattern);
            }
            catch (Exception err)
            {
                LogManager.GlobalLogger.LogException("MelmeBexManager.LoadLanguage(" + languageId + ")", err);
                return false;
            }

            foreach(string fname in files)
            {
                FileStream inFileStream = null;
                
                try
                {
                    inFileStream = File.OpenRead(fname);
                    // One failing file aborts the whole language. The partly filled dict is then
                    // discarded, because the caller only uses it on true.
                    LoadLanguage(inFileStream, languageId, ref dict);
                }
                catch (Exception err)
                {
                    LogManager.GlobalLogger.LogException("MelmeBexManager.LoadLanguage(" + languageId + ")", err);
                    
                    // abort
                    return false;
                }
                finally
                {
                    if (inFileStream != null)
                    {
                        inFileStream.Close();
                    }
                }
            }
            
            // success
            return true;
        }

        private void LoadLanguage(Stream fileInStream, uint languageId, ref Dictionary<int, MelmeBexTextItem> dict)
        {
            XmlReader reader = XmlReader.Create(fileInStream);
            reader.MoveToContent();
            
            // The reader is on the root element, so its "key" attribute is compared. A mismatch
            // only logs a warning and the file still loads.
            var keyValue = reader.GetAttribute("key");
            if(keyValue != null)
            {
                try
                {
                    var key = uint.Parse(keyValue);
                    if(key != languageId)
                    {
                        LogManager.GlobalLogger.LogMsg(LogMsg.EWrnLangManDifferentIDs, key, languageId);
                    }
                }
                catch (Exception err)
                {
                    LogManager.GlobalLogger.LogException("MelmeBexManager.LoadLanguageFromStream(languageId=" + languageId + ")", err);
                }
            }

            while (reader.Read())
            {
                if ((reader.NodeType != XmlNodeType.Element)
                    || (reader.Name != "item")) continue;
                
                var id         = reader.GetAttribute("id");           // e.g. id="2002"
                var text       = reader.GetAttribute("text");         // e.g. text="Can not find node '%s' in XML file."
                // Items lacking a non-empty id or text are skipped without logging.
                if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(text))
                    continue;

                var tooltip    = reader.GetAttribute("tooltip");
                var tooltipCap = reader.GetAttribute("tooltipCaption");

                // A missing tooltipCaption becomes an empty string, unlike tooltip, which becomes
                // null.
                tooltipCap = (tooltipCap == null) ? string.Empty : tooltipCap;

                //Insert line break
                text = text.Replace("\\n", "\n");
                // Literal backslash-n pairs in the attributes become real newlines, e.g. "A\nB"
                // becomes two lines.
                if (!string.IsNullOrEmpty(tooltip))
                {
                    tooltip = tooltip.Replace("\\n", "\n");
                }
                else
                {
                    tooltip = null; // avoid empty string tooltips; force no tooltip = null instead
                }
                
                // Handle variables
                text       = EcOemDataManager.Instance.ReplaceVariables(text);
                // Tooltip may be null at this point and is passed on as is.
                tooltip    = EcOemDataManager.Instance.ReplaceVariables(tooltip);
                tooltipCap = EcOemDataManager.Instance.ReplaceVariables(tooltipCap);
                
                if (!string.IsNullOrEmpty(id))
                {
                    try
                    {
                        var intId = int.Parse(id);
                        // A non-numeric id, or an id already in dict from this or an earlier file,
                        // makes the parse or Add throw. The error is logged and the earlier text
                        // for that id is kept.
                        dict.Add(intId, new MelmeBexTextItem { Id = intId, Text = text, Tooltip = tooltip, TooltipCaption = tooltipCap });
                    }
                    catch (Exception err)
                    {
                        LogManager.GlobalLogger.LogException("MelmeBexManager.LoadLanguageFromStream(id=" + id + ")", err);
                    }
                }
                else
                {
                    LogManager.GlobalLogger.LogMsg(LogMsg.EWrnLangManInvalidTextId, id);
                }
            }

            // The reader is closed here, and LoadLanguage(uint, ...) closes the underlying stream
            // in its finally block.
            reader.Close();
        }
        #endregion
    }
}
