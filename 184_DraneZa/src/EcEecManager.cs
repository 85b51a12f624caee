/*
 * Turns emergency errors reported by devices into readable messages. Load reads every file in the
 * EEC folder under the MelmeBexManager start directory and turns each "error" element into a
 * matching rule. GetErrorMessage then scans those rules in load order and formats the first usable
 * text with the error's fields. The constructor leaves the rule list empty, so Load has to run
 * before any lookup can succeed, and each Load call discards the rules from earlier calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using DraneZa.Language;
using DraneZa.Logger;

// ReSharper disable CheckNamespace
namespace DraneZa
// ReSharper restore CheckNamespace
{
    public class EcEecManager
    {
        /// <summary>
        /// One "error" element. A null VendorId, ProductCode or RevisionNo matches any device. A
        /// LangId above zero takes the text from MelmeBexManager instead of Text.
        /// </summary>
        private class EecFile
        {
            public ushort ErrorCode;
            public uint? VendorId;
            public uint? ProductCode;
            public uint? RevisionNo;
            public string Text;
            public int LangId;
        }

        /// <summary>
        /// One received emergency: the code and register to look up and format, up to five data
        /// bytes, the sending station, and the device identity checked against each rule's optional
        /// filters.
        /// </summary>
        public class EmergencyError
        {
            public ushort ErrorCode;
            public byte ErrorRegister;
            public byte[] Data;
            public ushort StationAddress;
            public uint VendorId;
            public uint ProductCode;
            public uint RevisionNo;
        }
        
        const string EmergencyErrorRelativePath = "EEC";
        private static EcEecManager _instance;

        private readonly List<EecFile> _eecFiles;

        public static EcEecManager Instance
        {
            // Created on first access, and Load is not called here, so a fresh instance answers
            // every lookup with null.
            get { return _instance ?? (_instance = new EcEecManager()); }
        }

        public static string EmergencyErrorPath
        {
            get { return MelmeBexManager.StartDirectory + @"\EEC\"; }
        }

        private EcEecManager()
        {
            _eecFiles = new List<EecFile>();
        }

        /// <summary>
        /// Gets a error message for a specific emergency error code in current language directory and current language.
        /// </summary>
        /// <param name="eec">EEC code.</param>
        /// <returns>EEC message. If description not found in file, it not return any message.</returns>
        public string GetErrorMessage(EmergencyError eec)
        {
            // Rules are tested in the order Load added them, with files in the order
            // Directory.GetFiles returned them, so the first rule that passes every filter and has
            // text wins.
            foreach (EecFile eecFile in _eecFiles)
            {
                if (eecFile.ErrorCode != eec.ErrorCode)
                {
                    continue;
                }
                // A rule without a vendor, product or revision filter accepts any value for that
                // field; a rule with only VendorId 2 matches every product and revision from
                // vendor 2.
                if (eecFile.VendorId != null && eec.VendorId != eecFile.VendorId)
                {
                    continue;
                }
                if (eecFile.ProductCode != null && eec.ProductCode != eecFile.ProductCode)
                {
                    continue;
                }
                if (eecFile.RevisionNo != null && eec.RevisionNo != eecFile.RevisionNo)
                {
                    continue;
                }
                // When LangId is above zero the text comes from MelmeBexManager, and the rule's
                // own text attribute is ignored.
                string text = eecFile.LangId > 0 ? MelmeBexManager.Instance[eecFile.LangId].Text : eecFile.Text;
                // A matching rule with null or empty text does not end the search; later rules for
                // the same code are still tried.
                if (!string.IsNullOrEmpty(text))
                {
                    // Padding to five bytes keeps placeholders {3} to {7} valid: Data {0x10, 0x20}
                    // becomes {0x10, 0x20, 0, 0, 0}, and any bytes past the fifth are dropped.
                    var data = new byte[5];
                    if (eec.Data != null)
                    {
                        for (int i = 0; i < eec.Data.Length && i < data.Length; i++)
                        {
                            data[i] = eec.Data[i];
                        }
                    }
                    // The placeholders are {0} station address, {1} error code, {2} error register
                    // and {3} to {7} the data bytes, so a text may use format specifiers such as
                    // {1:X4}.
                    return String.Format(text, eec.StationAddress, eec.ErrorCode, eec.ErrorRegister, data[0], data[1], data[2], data[3], data[4]);
                }
            }
            return null;
        }
        
        
        /// <summary>
        /// Loads all emergency error descriptions from the EEC directory.<p />
        /// Has to be called when all dependencies are set and the application is ready to use.
        /// </summary>
        /// <returns>True if success, otherwise false.</returns>
        public bool Load()
        {
            _eecFiles.Clear();
            // A missing folder does not count as a failure: the list stays empty and Load returns
            // true.
            if (Directory.Exists(EmergencyErrorPath))
            {
                IEnumerable<string> files = Directory.GetFiles(EmergencyErrorPath);
                foreach (string file in files)
                {
                    try
                    {
                        using (XmlReader reader = XmlReader.Create(file))
                        {
                            // Read after MoveToContent steps past the root element, so only the
                            // elements inside the root are examined.
                            reader.MoveToContent();
                            while (reader.Read())
                            {
                                if (reader.NodeType != XmlNodeType.Element || reader.Name != "error") continue;

                                var fileInstance = new EecFile();
                                string attrVendorId = reader.GetAttribute("vendorId");
                                if (!string.IsNullOrEmpty(attrVendorId))
                                {
                                    // Vendor, product and revision are decimal, and a missing or
                                    // empty attribute leaves that filter null.
                                    fileInstance.VendorId = uint.Parse(attrVendorId);
                                }
                                string attrProductCode = reader.GetAttribute("productCode");
                                if (!string.IsNullOrEmpty(attrProductCode))
                                {
                                    fileInstance.ProductCode = uint.Parse(attrProductCode);
                                }
                                string attrRevisionNo = reader.GetAttribute("revisionNo");
                                if (!string.IsNullOrEmpty(attrRevisionNo))
                                {
                                    fileInstance.RevisionNo = uint.Parse(attrRevisionNo);
                                }
                                string attrErrorCode = reader.GetAttribute("code");
                                if (!string.IsNullOrEmpty(attrErrorCode))
                                {
                                    // The code must be plain hexadecimal digits, so "1A" gives 26;
                                    // a missing code leaves 0.
                                    fileInstance.ErrorCode = ushort.Parse(attrErrorCode, NumberStyles.HexNumber);
                                }
                                fileInstance.Text = reader.GetAttribute("text");
                                string attrLangId = reader.GetAttribute("langid");
                                if (!string.IsNullOrEmpty(attrLangId))
                                {
                                    fileInstance.LangId = Int32.Parse(attrLangId);
                                }
                                _eecFiles.Add(fileInstance);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // I.e. XML-file with error descriptions is invalid.
                        LogManager.GlobalLogger.LogException("EcEecManager.Load()", ex);
                        // An unparsable number or malformed XML stops the whole load at that file.
                        // Rules added so far remain, and later files are not read.
                        return false;
                    }   
                }    
            }
            return true;
        }
    }
}
