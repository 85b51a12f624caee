/*
 * Decides a license status either from an OEM data file or from a list of typed restriction
 * entries, and builds a command-line version banner from that status. It also turns notification
 * codes from ESI parsing into the engine's own codes and raises them through an event.
 * EcEsiReferenceList is a case-insensitive map from reference paths to streams; it treats slashes
 * and backslashes alike and can find an entry by the tail of its path. EcSchemaErrorHandler
 * collects schema validation errors in arrival order and returns the first one.
 * GetCmdLineVersionInfo depends on CheckRestrictions, and HandleEsiEngineNotification passes each
 * code through ConvertEsiEngineNotification before Notify raises NotificationEvent.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using EcEniEngine.EniGenerator;

namespace EcEniEngine
{


    /// <summary>
    /// Implements the ESI file error-handler interface; HandleEsiEngineNotification receives the
    /// ESI codes and re-raises the mapped ones through NotificationEvent.
    /// </summary>
    public class EcEniEngineApp: EcEniEngine.Xml.Esi.EcEsiFile.IErrorHandler {
        #region Nested classes, types and enums
        /// <summary>
        /// Restriction defines a possible restriction to the license,
        /// the EniGenerator DLL refers to.
        /// </summary>
        public class Restriction
        {

            /// <summary>
            /// Defines the restriction types.
            /// </summary>
            public enum EType
            {

                /// <summary>
                /// No restriction.
                /// </summary>
                ENone,



                /// <summary>
                /// Maximum slaves count.
                /// </summary>
                EMaxSlaveCount,



                /// <summary>
                /// Restriction by a date.
                /// </summary>
                EDate,



                /// <summary>
                /// Restriction by process name.
                /// </summary>
                EProcessNames,



                /// <summary>
                /// Restriction by file name.
                /// </summary>
                EFileNames,



                /// <summary>
                /// OEM
                /// </summary>
                EOem,




                /// <summary>
                /// Dongle
                /// </summary>
                EDongle
            };




            /// <summary>
            /// Defines the status after applying the license.
            /// </summary>
            public enum EStatus
            {

                /// <summary>
                /// Any kind of error caused by Status=Invalid.
                /// </summary>
                EInvalid,



                /// <summary>
                /// Eval licensed expired caused by Type=EDate.
                /// </summary>
                EExpired,




                /// <summary>
                /// Data expired caused by Type=EMaxSlaveCount.
                /// </summary>
                EExpiredMaxSlaveCount,



                /// <summary>
                /// Eval license only valid less 7 days caused by Type=EDate.
                /// </summary>
                EValidLess7Days,


                /// <summary>
                /// Eval license valid until x days caused by Type=EDate.
                /// </summary>
                EValidUntil,




                /// <summary>
                /// OEM customized license valid.
                /// </summary>
                EValidOem,
                
                
                /// <summary>
                /// Commercial license valid.
                /// </summary>
                EValid
            };




            /// <summary>
            /// Defines the data depending on the restriction type.
            /// </summary>
            public EType Type { get; set; }



            /// <summary>
            /// Defines data.
            /// 
            /// Types:   Type      Data
            ///          ------    ----------
            ///          ENone     null
            ///          EDate     DateTime
            ///          EFileName ';'-separated string list containing filename with exists flag
            /// 
            /// </summary>
            public object Data { get; set; }

            /// <summary>
            /// Builds a platform-specific library file name from a bare name: "Foo" gives "Foo.dll"
            /// on Windows and "libFoo.so" on any other platform that EcXmlUtility reports.
            /// </summary>
            internal static string GetLibFileName(string name)
            {
                if (EcXmlUtility.GetOsPlatform() == EcXmlUtility.EOsPlatform.EWindows)
                    return name + ".dll";
                return "lib" + name + ".so";
            }

        };
        #endregion // Nested classes, types and enums

        #region Methods
        public EcEniEngineApp()
        {
        }


        #region Functions

        /// <summary>
        /// Subscribers receive the translated codes; with no subscriber the field is null, which
        /// Notify checks for.
        /// </summary>
        internal event NotificationHandler NotificationEvent;

        /// <summary>
        /// Passes args through unchanged; the null check means raising with no subscriber is a
        /// silent no-op instead of a NullReferenceException.
        /// </summary>
        public void Notify(EcEniEngineCode code, params object[] args)
        {
            if (NotificationEvent != null)
            {
                NotificationEvent.Invoke(code, args);
            }
        }


        /// <summary>
        /// Gets/sets the OEM-DAT file name (optional).
        /// 
        /// This method overrules any kind of license
        /// applicated, except the value is null or empty.
        /// </summary>
        public static string OemDatFile { get; set; }


        /// <summary>
        /// OEM Data supercedes the Restrictions list.
        /// </summary>
        private static List<Restriction> Restrictions
        {
            // Each read builds a new list, so nothing stored in a returned list is seen by the
            // next read, and the loop in CheckRestrictions sees only what this getter adds.
            get
            {

                List<Restriction> restrictions = new List<Restriction>();
                return restrictions;
            }
        }
        #endregion // Functions

        /// <summary>
        /// Checks the license restrictions.
        /// </summary>
        /// <param name="slaveCount">Number of slaves to check (optional).</param>
        /// <param name="data">Output data depending on license (non public).</param>
        /// <returns>License status. Maybe later warnings may be sent about this state.</returns>
        public static Restriction.EStatus CheckRestrictions(uint? slaveCount, out object data)
        {
            // The out parameter must be set on every path; the cases that return without setting
            // it leave data null.
            data = null;

            // A non-empty OemDatFile takes precedence: the OEM check decides the status, and the
            // restriction list is not read at all.
            if (!string.IsNullOrEmpty(OemDatFile))
            {
                return EcEniEngineOem.CheckOemLicense(OemDatFile, slaveCount, uint.MaxValue, out data);
            }

            // Any exception thrown inside this block, such as a failed cast of restriction.Data or
            // a directory read error, is caught and ends in the "Corrupt installation (4)." result
            // below.
            try 
            {

                /* 
                 * Check restrictions.
                 */
                foreach (Restriction restriction in Restrictions)
                {
                    switch (restriction.Type)
                    {
                    
                    /* 
                     * No restrictions
                     */ 
                    case Restriction.EType.ENone:
                        break;




                     /* 
                     * Number of slaves.
                     */ 
                     case Restriction.EType.EMaxSlaveCount:
                        // Data must hold a boxed int; anything else, including a boxed uint,
                        // throws InvalidCastException and falls through to the catch. Example:
                        // with a maximum of 10, slaveCount 12 returns EExpiredMaxSlaveCount with
                        // data 10; slaveCount null skips the test.
                        int maxSlaveCount = (int)restriction.Data;

                        if ((slaveCount != null) && (slaveCount > maxSlaveCount))
                        {
                            data = maxSlaveCount;
                            return Restriction.EStatus.EExpiredMaxSlaveCount;
                        }
                        break;




                    /*
                     * Date.
                     */
                    case Restriction.EType.EDate:
                    {
                        // Every branch of this case returns, so entries after a date entry are
                        // never examined.
                        DateTime licDate = (DateTime)restriction.Data;
                        DateTime lic7Days = licDate.Subtract(new TimeSpan(7, 0, 0, 0));
                        // Example with the license date on day 10 of a month: lic7Days is day 3,
                        // so today on days 4 to 10 gives EValidLess7Days, day 11 or later gives
                        // EExpired, and day 3 or earlier gives EValidUntil with data set to the
                        // license date.
                        if ((DateTime.Today > lic7Days) && (DateTime.Today <= licDate))
                        {
                            return Restriction.EStatus.EValidLess7Days;
                        }
                        else if (DateTime.Today > licDate)
                        {
                            data = "Eval date expired.";
                            return Restriction.EStatus.EExpired;
                        }
                        else
                        {
                            data = licDate;
                            return Restriction.EStatus.EValidUntil;
                        }
                    }


                    /* 
                     * Process names.
                     */ 
                    case Restriction.EType.EProcessNames:
                        // Removes ".vshost" and appends ".exe", so a host process named
                        // "tool.vshost" is compared as "tool.exe".
                        string curProcessName = Process.GetCurrentProcess().ProcessName.Replace(".vshost", "") + ".exe";
                        string[] processNames = ((string)(restriction).Data).Split(';');

                        // Compares case-insensitively against each ';'-separated name; if no name
                        // matches, the result is EInvalid with a debug log entry, and a match
                        // moves on to the next restriction.
                        if (!processNames.Any(processName => curProcessName.ToLower().Equals(processName.ToLower()))) {
                            data = "Corrupt installation (1).";
                            DraneZa.Logger.LogManager.GlobalLogger.LogDebug(string.Format("Corrupt installation: '{0}'", curProcessName));
                            return Restriction.EStatus.EInvalid;
                        }
                        break;




                    /*  
                     * File names.
                     */
                    case Restriction.EType.EFileNames:
                        // Only files directly in the install directory are listed, because
                        // Directory.GetFiles is called without a search option.
                        var installDir = EcDefaultFileIo.GetInstallDir();
                        string[] fileNamesInDir = Directory.GetFiles(installDir).ToArray();
                        string[] fileNames = ((string)(restriction).Data).Split(';');
                        foreach (string fileName in fileNames)
                        {
                            // Each entry must have the form "name:True" or "name:False"; an entry
                            // without exactly one colon is skipped instead of failing the check.
                            string[] fileNameParts = fileName.Split(':');
                            if (fileNameParts.Length != 2)
                            {
                                continue;
                            }

                            // Check if the file exists.
                            bool ciExits = fileNamesInDir.Select(Path.GetFileName).Where(fname => !string.IsNullOrEmpty(fname)).
                                Any(fname => fname.ToLower().Equals(fileNameParts[0].ToLower()));
                            // A name flagged "True" must exist, otherwise the result is code (2);
                            // the flag is compared case-sensitively with Boolean.TrueString, so
                            // "true" checks nothing.
                            if ((ciExits == false) && fileNameParts[1].Equals(Boolean.TrueString))
                            {
                                data = "Corrupt installation (2).";
                                return Restriction.EStatus.EInvalid;
                            }
                            // A name flagged "False" must be absent, otherwise the result is code
                            // (3).
                            if ((ciExits) && fileNameParts[1].Equals(Boolean.FalseString))
                            {
                                data = "Corrupt installation (3).";
                                return Restriction.EStatus.EInvalid;
                            }
                        }
                        break;




                    /*
                     * OEM.
                     */
                    case Restriction.EType.EOem:
                        {
                            // The OEM check always ends the loop here; "EcOem.dat" is appended
                            // directly to the install directory string with no separator added.
                            return EcEniEngineOem.CheckOemLicense(EcDefaultFileIo.GetInstallDir() + "EcOem.dat", slaveCount, restriction.Data, out data);
                        }




                    /*
                     * Dongle.
                     */
                    case Restriction.EType.EDongle:
                        {
                            // A valid state returns EValid; otherwise the result is EInvalid with
                            // data left null.
                            if (EcEniEngineApp.Dongle.Instance.IsValid())
                            {
                                string licExpDateString = "unlimited";

                                DateTime? expDate = EcEniEngineApp.Dongle.Instance.GetExpirationDate();
                                if (expDate.HasValue)
                                {
                                    licExpDateString = "Dongle maintenance expires at " + expDate.Value.ToString("dd.MM.yyyy");
                                }

                                // ProductDetails2 is rewritten only while it still equals exactly
                                // "{0}". A feature map of 1 with no expiry gives "{0}
                                // (0x00000001)", and adding an expiry date appends ", Dongle
                                // maintenance expires at dd.MM.yyyy" inside the parentheses. A
                                // zero map with an expiry shows only the date text, and a zero map
                                // without an expiry leaves the value unchanged.
                                if (EcEniEngineApp.Dongle.Instance.GetFeatureMap() > 0 && !expDate.HasValue && DraneZa.EcOemDataManager.Instance["ProductDetails2"].Equals("{0}"))
                                    DraneZa.EcOemDataManager.Instance.Set("ProductDetails2", "{0} (0x" + EcEniEngineApp.Dongle.Instance.GetFeatureMap().ToString("X8") + ")");
                                else if (EcEniEngineApp.Dongle.Instance.GetFeatureMap() > 0 && expDate.HasValue && DraneZa.EcOemDataManager.Instance["ProductDetails2"].Equals("{0}"))
                                    DraneZa.EcOemDataManager.Instance.Set("ProductDetails2", "{0} (0x" + EcEniEngineApp.Dongle.Instance.GetFeatureMap().ToString("X8") + ", " + licExpDateString + ")");
                                else if (EcEniEngineApp.Dongle.Instance.GetFeatureMap() == 0 && expDate.HasValue && DraneZa.EcOemDataManager.Instance["ProductDetails2"].Equals("{0}"))
                                    DraneZa.EcOemDataManager.Instance.Set("ProductDetails2", "{0} (" + licExpDateString + ")");

                                // Copies the gateway-master feature bit into the global defaults
                                // as a side effect of the license check.
                                bool enableGwMasters = EcEniEngineApp.Dongle.Instance.IsFeatureSet(EcEniEngineApp.Dongle.EFeature.ESupportGatewayMasters);
                                EcEniEngineDefaults.EnableGatewayMasters = enableGwMasters;

                                return Restriction.EStatus.EValid;
                            }

                            return Restriction.EStatus.EInvalid;
                        }
                    default:
                        break;
                    }
                }

                // We have no expiration, so it is valid
                return Restriction.EStatus.EValid;
            }
            catch (Exception) { /* Invalid file or wrong format. */ }
            

            // If we get here we have a problem
            data = "Corrupt installation (4).";
            // Reached only through the catch block, because the try block returns on every path
            // that completes.
            return Restriction.EStatus.EInvalid;
        }




        /// <summary>
        /// Get product version data for console apps and help test project.
        /// </summary>
        /// <param name="dataToCompare">Data to compare the key has to be longer then 14 characters and not null or empty.</param>
        /// <returns>Product version data</returns>
        public static string GetProductVersionData(string dataToCompare)
        {
            // Delegates unchanged to EcEniEngineOem; the key requirements described in the
            // parameter note are enforced there, not here.
            return EcEniEngineOem.GetProductVersionData(dataToCompare);
        }

 


        public static string GetCmdLineVersionInfo(string productName)
        {
            string version = "Version";
            string signature = "";

            object data;
            Restriction.EStatus status = CheckRestrictions(null, out data);

            if (status == Restriction.EStatus.EExpiredMaxSlaveCount)
            {
                version = "Eval version";
            }

            // For an OEM status, data is expected to be a string dictionary; a missing key or a
            // non-numeric value makes Parse throw, and this method does not catch it.
            if (status == Restriction.EStatus.EValidOem)
            {
                Dictionary<string, string> oemProps = (Dictionary<string, string>)data;

                // A nonzero eval slave limit takes priority over an OEM key, so a file with both
                // is labelled "Eval version" and gets no signature.
                if (UInt32.Parse(oemProps["EvalMaxSlaveCount"]) != 0)
                {
                    version = "Eval version";
                }
                else if (UInt64.Parse(oemProps["OemCalcKey"]) != 0)
                {
                    version = "OEM version";
                    // Example: OemCalcSignature "43981" formats as " (Signature: 0x0000ABCD)"; X8
                    // pads to at least eight hex digits.
                    signature = string.Format(" (Signature: 0x{0:X8})", UInt64.Parse(oemProps["OemCalcSignature"]));
                }
            }

            return string.Format(
                "{0} [{1} {2}]{3}\n" +
                "Copyright (c) valvovia technologies GmbH.\n",
                productName,
                version,
                EcEniEngineDefaults.AssemblyVersionString,
                signature);

        }

        #endregion // Methods



        /// <summary>
        /// A lazily created single instance; the first read of Instance runs the constructor, which
        /// calls CheckLicense once, and later reads reuse the same object.
        /// </summary>
        private class Dongle
        {
            private static Dongle _instance;
            public static Dongle Instance
            {
                get
                {
                    return _instance ?? (_instance = new Dongle());
                }
            }

            /// <summary>
            /// Bit flags, so a feature map can combine several features.
            /// </summary>
            [Flags]
            public enum EFeature
            {
                EDefault = 0,
                ESupportGatewayMasters = 1
            }

            /// <summary>
            /// These defaults, invalid with no features and no expiry, hold until CheckLicense
            /// changes them.
            /// </summary>
            private bool _isValid = false;
            private int _featureMap = 0;
            private DateTime? _expirationDate = null;

            private readonly Random _rnd = new Random();

            private Dongle()
            {
                CheckLicense();
            }
            
            /// <summary>
            /// Tests one bit of the map: a map of 3 and ESupportGatewayMasters (1) give true.
            /// Asking for EDefault (0) is always false, because AND with zero is zero.
            /// </summary>
            public bool IsFeatureSet(EFeature feature)
            {
                if (_featureMap == 0)
                    return false;

                return (_featureMap & (int)feature) != 0;
            }

            public int GetFeatureMap()
            {
                return _featureMap;
            }

            public DateTime? GetExpirationDate()
            {
                return _expirationDate;
            }

            public bool IsValid()
            {
                return _isValid;
            }


            private void CheckLicense()
            {
            }
        }

        /// <summary>
        /// Signature shared by NotificationEvent and Notify; args carry whatever values the
        /// original notification had.
        /// </summary>
        public delegate void NotificationHandler(EcEniEngineCode code, params object[] args);

        /// <summary>
        /// Codes that have no mapping come back as EUnknown and are dropped, so subscribers never
        /// see them.
        /// </summary>
        public void HandleEsiEngineNotification(EcEniEngine.Xml.Esi.EcEsiEngineCode code, params object[] args)
        {
            EcEniEngineCode myCode = ConvertEsiEngineNotification(code);
            if (myCode == EcEniEngineCode.EUnknown)
                return;
            Notify(myCode, args);
        }

	    /// <summary>
	    /// Maps eight ESI codes one to one to the engine code of the same name; any other value
	    /// gives EUnknown.
	    /// </summary>
	    private static EcEniEngineCode ConvertEsiEngineNotification(EcEniEngine.Xml.Esi.EcEsiEngineCode code)
	    {
            switch(code)
            {
                case Xml.Esi.EcEsiEngineCode.EInfUnableToHandleOdObject:
                    return EcEniEngineCode.EInfUnableToHandleOdObject;
                case Xml.Esi.EcEsiEngineCode.EInfDatatypeNotFound:
                    return EcEniEngineCode.EInfDatatypeNotFound;
                case Xml.Esi.EcEsiEngineCode.EWrnProcessingExtModuleFailed:
                    return EcEniEngineCode.EWrnProcessingExtModuleFailed;
                case Xml.Esi.EcEsiEngineCode.EWrnParsingEsiFileFailed:
                    return EcEniEngineCode.EWrnParsingEsiFileFailed;
                case Xml.Esi.EcEsiEngineCode.EWrnOdDatatypeIsNotDeclared:
                    return EcEniEngineCode.EWrnOdDatatypeIsNotDeclared;
                case Xml.Esi.EcEsiEngineCode.EWrnOdBaseTypeNameIsNotDeclared:
                    return EcEniEngineCode.EWrnOdBaseTypeNameIsNotDeclared;
                case Xml.Esi.EcEsiEngineCode.EWrnParsingExtModuleFailed:
                    return EcEniEngineCode.EWrnParsingExtModuleFailed;
                case Xml.Esi.EcEsiEngineCode.EErrReadingEsiFileFailed:
                    return EcEniEngineCode.EErrReadingEsiFileFailed;
            }
            return EcEniEngineCode.EUnknown;

	    }


        /// <summary>
        /// Each call creates a new device and passes this instance to it.
        /// </summary>
        internal EcConfigDevice CreateDevice()
        {
            return new EcConfigDevice(this);
        }
}




    /// <summary>
    /// Keys are stored with backslashes and compared case-insensitively, so "A/b.xml" and "a\B.xml"
    /// count as the same key.
    /// </summary>
    public class EcEsiReferenceList
    {
        #region Members

        /// <summary>
        /// The exact-key comparer uses the current culture, while the suffix searches in the
        /// indexer and ContainsKey use the invariant culture.
        /// </summary>
        private readonly Dictionary<string, Stream> _references = new Dictionary<string, Stream>(StringComparer.CurrentCultureIgnoreCase);

        #endregion // Members




        #region Methods

        /// <summary>
        /// Converts forward slashes to backslashes, so "esi/dev.xml" becomes "esi\dev.xml"; a
        /// string with no slash is returned as is.
        /// </summary>
        private string NormalizeReference(string infoReference)
        {
            if (infoReference.IndexOf('/') != -1)
            {
                return infoReference.Replace("/", "\\");
            }

            return infoReference;
        }

        #endregion // Methods


        public Stream this[string id]
        {
            get
            {
                // A true result from AssertArgument for a null id ends the lookup with null.
                if (DraneZa.Logger.InternalError.AssertArgument(id != null,
                        "EsiReferenceList: id is null"))
                    return null;
                id = NormalizeReference(id);
                // An exact key wins; otherwise a key ending with a backslash and the id is
                // preferred, so "b.xml" finds the stream stored under "dir\b.xml", then the first
                // key that ends with id.
                if (_references.ContainsKey(id))
                    return _references[id];

                // FirstOrDefault follows dictionary enumeration order, so when several keys share
                // a suffix, which one is chosen is not fixed by key content; the fallback also
                // matches partial names, so "b.xml" can find "ab.xml".
                string fullId = _references.Keys.FirstOrDefault(k => k.EndsWith("\\" + id, StringComparison.InvariantCultureIgnoreCase))
                    ?? _references.Keys.FirstOrDefault(k => k.EndsWith(id, StringComparison.InvariantCultureIgnoreCase));
                if (fullId != null)
                    return _references[fullId];

                return null;
            }
        }

        public string[] Keys
        {
            get
            {
                // Returns a snapshot array of the normalized keys; later Add calls do not change
                // an array already returned.
                return _references.Keys.ToArray();
            }
        }

        public bool ContainsKey(string id)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(id != null,
                "EsiReferenceList.ContainsKey: id is null"))
                return false;

            id = NormalizeReference(id);
            // The answer is the same in either order, because an exact key also ends with itself.
            if (_references.ContainsKey(id))
                return true;

            // Only the plain suffix test is used here, without the backslash preference of the
            // indexer, so "b.xml" is reported present when only "ab.xml" is stored.
            string fullId = _references.Keys.FirstOrDefault(k => k.EndsWith(id, StringComparison.InvariantCultureIgnoreCase));
            if (fullId != null)
                return true;

            return false;
        }




        public void Add(string key, Stream value)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(key != null, "Add: key is null"))
                return;
            if (DraneZa.Logger.InternalError.AssertArgument(value != null, "Add: value is null"))
                return;
            // The key is normalized before insertion; adding a key that normalizes to an existing
            // one makes Dictionary.Add throw ArgumentException.
            _references.Add(NormalizeReference(key), value);
        }
    }
    
    
    
    /// <summary>
    /// schema validation error handler.
    /// </summary>
    internal class EcSchemaErrorHandler
    {
        #region Nested classes

        /// <summary>
        /// Single error entry.
        /// </summary>
        private class Entry
        {
            /// <summary>
            /// Position of the reported error as the caller gave it; no range check is applied.
            /// </summary>
            public int Line { get; set; }
            public int Pos { get; set; }
            public Exception Exception { get; set; }
        }

        #endregion // Nested classes




        #region Members
        /// <summary>
        /// <para>List of entries</para>
        /// </summary>
        private readonly List<Entry> _entries = new List<Entry>();

        #endregion // Members




        #region Methods

        /// <summary>
        /// Appends in arrival order, so index 0 stays the earliest error until Clear.
        /// </summary>
        public void Add(int line, int pos, Exception e)
        {
            _entries.Add(new Entry { Line = line, Pos = pos, Exception = e });
        }




        /// <summary>
        /// Gets the first Error entry.
        /// </summary>
        public void Get(out int line, out int pos, out Exception e)
        {
            // Reads index 0 without a count check, so calling this on an empty list throws
            // ArgumentOutOfRangeException.
            line = _entries[0].Line;
            pos = _entries[0].Pos;
            e = _entries[0].Exception;
        }




        /// <summary>
        /// Empties the list; a later Get fails until a new error is added.
        /// </summary>
        public void Clear()
        {
            _entries.Clear();
        }

        #endregion // Methods
    }    
}
