/*
 * Reads a linker map file into a cached list of lines and scans it for one of two results: the
 * hexadecimal address of a named function in the code section, or the total size of global data.
 * ParsingAddressMap and GetInformationFromMapFile both fill MapFileContent, and
 * GetInformationFromMapFile reads the file only when that cache is null or empty. A later call
 * with another path therefore still scans the old lines until ClearAddressMap empties the cache.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PelreLin.DIAStudio.Programming.Compilation
{
    public class CRealAddressMapParser
    {
        /// <summary>
        /// Creates the dictionary on first read, so callers never get null, even after
        /// ClearAddressMap has set the field back to null.
        /// </summary>
        public Dictionary<string, string> AddressMapTable
        {
            get
            {
                if (this.CCodeFunctionName2AddressMap == null)
                {
                    this.CCodeFunctionName2AddressMap = new Dictionary<string, string>();
                }
                return this.CCodeFunctionName2AddressMap;
            }
        }

        /// <summary>
        /// Shared cache of the map file's lines, one entry per line; null until a file is loaded.
        /// </summary>
        public List<string> MapFileContent { get; set; }

        private Dictionary<string, string> CCodeFunctionName2AddressMap;

        #region 建構子
        public CRealAddressMapParser()
        {

        }

        #endregion

        /// <summary>函數進入點或全局變數實位址Map檔Parsing
        /// </summary>
        public List<string> ParsingAddressMap(string mapFilePath)
        {
            // If the file is missing, the cache is left as it is, so the return value may be an
            // earlier file's lines or null.
            if (File.Exists(mapFilePath))
            {
                string[] lines = File.ReadAllLines(mapFilePath);
                this.MapFileContent = new List<string>(lines);
            }

            return this.MapFileContent;
        }

        /// <summary>
        /// clear this struct's data
        /// </summary>
        public void ClearAddressMap()
        {
            if (this.MapFileContent != null)
            {
                this.MapFileContent.Clear();
            }
            // Both fields end as null rather than empty, so the next GetInformationFromMapFile
            // call reloads from disk.
            this.MapFileContent = null;
            if (this.CCodeFunctionName2AddressMap != null)
            {
                this.CCodeFunctionName2AddressMap.Clear();
            }
            this.CCodeFunctionName2AddressMap = null;
        }

        /// <summary>
        /// A non-empty FunctionName asks for that function's address, and the result is an empty
        /// string if it isn't found. An empty FunctionName asks for the summed data sizes, returned
        /// through GlobalVariableCount while the result stays empty. GlobalVariableCount is reset
        /// to 0 on every call.
        /// </summary>
        public string GetInformationFromMapFile(string MapFilePathName, string FunctionName, ref int GlobalVariableCount)
        {
            string line;
            string strTemp;
            string whereToBeFind;
            string strToBeFind;
            string searchStr;
            int strPos1;
            int strPos2;
            int variableCount;


            // A missing file with no cached lines returns early with an empty string and a count
            // of 0.
            if (this.MapFileContent == null || this.MapFileContent.Count <= 0)
            {
                if (File.Exists(MapFilePathName))
                {
                    string[] lines = File.ReadAllLines(MapFilePathName);
                    this.MapFileContent = new List<string>(lines);
                }
                else
                {
                    GlobalVariableCount = 0;
                    return string.Empty;
                }
            }

            whereToBeFind = "Non";
            // The leading space makes the match fall on a whole trailing word, so a name that only
            // ends with FunctionName is not matched.
            strToBeFind = " " + FunctionName;
            searchStr = "";
            strPos1 = 0;
            strPos2 = 0;
            GlobalVariableCount = 0;
            variableCount = 0;
            // whereToBeFind holds the last heading seen, and every following line is handled by
            // that heading's branch. The heading line itself goes through the branch in the same
            // pass.
            for (int i = 0; i < this.MapFileContent.Count; i++)
            {
                line = this.MapFileContent[i];
                if (line.Contains(@"Common symbol"))
                {
                    whereToBeFind = @"Common symbol";
                }
                else if (line.Contains(@"Memory Configuration"))
                {
                    whereToBeFind = @"Memory Configuration";
                }
                else if (line.Contains(@"*(.text*)"))
                {
                    whereToBeFind = @"*(.text*)";
                }
                else if (line.Contains(@"*(.data*)"))
                {
                    whereToBeFind = @"*(.data*)";
                }
                else if (line.Contains(@"*(.rdata*)"))
                {
                    whereToBeFind = @"*(.rdata*)";
                }
                else if (line.Contains(@"*(.bss*)"))
                {
                    whereToBeFind = @"*(.bss*)";
                }
                else if (line.Contains(@"*(COMMON)"))
                {
                    whereToBeFind = @"*(COMMON)";
                }

                if ((whereToBeFind == @"*(.text*)") && (FunctionName != string.Empty))
                {
                    strPos1 = line.IndexOf(strToBeFind);
                    // The symbol must end the line, and the "0x" address must come before it on
                    // that line.
                    if ((strPos1 >= 0) && (line.Length == strPos1 + strToBeFind.Length))
                    {
                        strPos2 = line.IndexOf("0x");
                        if ((strPos2 >= 0) && (strPos1 > strPos2))
                        {
                            // Takes the 8 hex digits after "0x", upper-cased. For example "
                            // 0x00401a20    main" with FunctionName "main" gives "00401A20".
                            searchStr = line.Substring(strPos2 + 2, 8).ToUpper();
                            break;
                        }
                    }
                }
                else if ((whereToBeFind == @"Common symbol") && (FunctionName == ""))
                {
                    strPos2 = line.IndexOf("0x");
                    if (strPos2 >= 0)
                    {
                        // The text after "0x" up to the next space is taken as the hex
                        // size. Any parse failure adds 0 instead of stopping the scan.
                        strTemp = line.Substring(strPos2 + 2, line.Length - strPos2 - 2);
                        strTemp = strTemp.Substring(0, strTemp.IndexOf(" "));
                        try
                        {
                            variableCount = Convert.ToInt32(strTemp, 16);
                        }
                        catch (Exception)
                        {
                            variableCount = 0;
                        }
                        GlobalVariableCount = GlobalVariableCount + variableCount;
                    }
                }
                else if ((whereToBeFind == @"*(.data*)") && (FunctionName == ""))
                {
                    strPos2 = line.IndexOf("0x");
                    // Only the section's summary line, which contains ".data " followed by a
                    // space, is counted.
                    if ((line.Contains(@".data ")) && (strPos2 >= 0))
                    {
                        // Skips "0x" plus the 8 address digits (10 characters), so the next "0x"
                        // found is the size. For example " .data  0x00402000  0x20 a.o" trims to
                        // "0x20 a.o". That yields "0x20", and Convert.ToInt32 with base 16 accepts
                        // the "0x" prefix, so 32 is added.
                        strTemp = line.Substring(strPos2 + 10, line.Length - strPos2 - 10);
                        strTemp = strTemp.Trim();
                        strPos2 = strTemp.IndexOf("0x");
                        if (strPos2 >= 0)
                        {
                            // The length covers the text from the "0x" through the character before
                            // the first space of the trimmed text. A value that cannot be parsed
                            // counts as 0.
                            strTemp = strTemp.Substring(strPos2, strTemp.IndexOf(" ") - strPos2);
                            try
                            {
                                variableCount = Convert.ToInt32(strTemp, 16);
                            }
                            catch (Exception)
                            {
                                variableCount = 0;
                            }
                            GlobalVariableCount = GlobalVariableCount + variableCount;
                        }
                    }
                }
                else if ((whereToBeFind == @"*(.rdata*)") && (FunctionName == ""))
                {
                    strPos2 = line.IndexOf("0x");
                    if ((line.Contains(@".rdata ")) && (strPos2 >= 0))
                    {
                        // Same address-skip and size extraction as the data branch, applied to
                        // ".rdata " summary lines.
                        strTemp = line.Substring(strPos2 + 10, line.Length - strPos2 - 10);
                        strTemp = strTemp.Trim();
                        strPos2 = strTemp.IndexOf("0x");
                        if (strPos2 >= 0)
                        {
                            strTemp = strTemp.Substring(strPos2, strTemp.IndexOf(" ") - strPos2);
                            try
                            {
                                variableCount = Convert.ToInt32(strTemp, 16);
                            }
                            catch (Exception)
                            {
                                variableCount = 0;
                            }
                            GlobalVariableCount = GlobalVariableCount + variableCount;
                        }
                    }
                }
                else if ((whereToBeFind == @"*(.bss*)") && (FunctionName == ""))
                {
                    strPos2 = line.IndexOf("0x");
                    if ((line.Contains(@".bss ")) && (strPos2 >= 0))
                    {
                        // Same address-skip and size extraction as the data branch, applied to
                        // ".bss " summary lines.
                        strTemp = line.Substring(strPos2 + 10, line.Length - strPos2 - 10);
                        strTemp = strTemp.Trim();
                        strPos2 = strTemp.IndexOf("0x");
                        if (strPos2 >= 0)
                        {
                            strTemp = strTemp.Substring(strPos2, strTemp.IndexOf(" ") - strPos2);
                            try
                            {
                                variableCount = Convert.ToInt32(strTemp, 16);
                            }
                            catch (Exception)
                            {
                                variableCount = 0;
                            }
                            GlobalVariableCount = GlobalVariableCount + variableCount;
                        }
                    }
                }
                else if ((whereToBeFind == @"*(COMMON)"))
                {
                    // Reaching the COMMON heading ends the scan in both modes, so no line after it
                    // is examined.
                    break;
                }
            }

            // searchStr holds the address only if the text-section match was found; otherwise it
            // stays empty.
            return searchStr;
        }
    }
}
