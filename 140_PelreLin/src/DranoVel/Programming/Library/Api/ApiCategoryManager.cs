/*
 * Loads lists of API names from text files under the program folder once, when Instance is first
 * read, and answers three lookups against them: whether a name may be used in ST, whether it is a
 * pulse API, and whether it is FB-only. The constructor fills the raw lists through ReadFile and
 * ReadFbOnlyApiFile and then copies them into case-insensitive hash sets, which every query reads.
 * The pulse file is also one of the files that feed the ST-invalid list, so every pulse API name
 * is reported as not valid in ST.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace PelreLin.DranoVel.Programming.Library.Api
{
    /// <summary>
    /// Process-wide singleton of instruction lists read from text files under the program
    /// folder.
    /// </summary>
    public  class ApiCategoryManager
    {
        #region 檔案路徑
        /// <summary>
        /// fileNames holds this same string, and ReadFile tells the pulse file apart by comparing
        /// each entry with it, so the two must stay equal.
        /// </summary>
        private static string pulseApiFilePath = "\\Resource\\PulseAPI\\PulseInstruction.txt";
        /// <summary>
        /// Read only by ReadFbOnlyApiFile; it is not in fileNames, so FB-only names do not make an
        /// API invalid in ST.
        /// </summary>
        private static string fbOnlyApiFilePath = "\\Resource\\FbOnlyAPI\\AH_API\\FbOnlyInstruction.txt";
        #endregion

        #region 成員
        /// <summary>
        /// Raw token lists filled during construction; they are only used to build the hash sets
        /// below.
        /// </summary>
        private List<string> stInvalidApiNames;
        private List<string> pulseApiNames;
        private List<string> fbOnlyApiNames;
        #endregion

        #region singleton instance
        /// <summary>
        /// Created lazily by Instance; the second null check inside the lock stops two threads that
        /// both passed the first check from building two managers.
        /// </summary>
        private static ApiCategoryManager instance = null;
        private static readonly object lockObj = new object();
        public static ApiCategoryManager Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new ApiCategoryManager();
                        }
                    }
                }
                return instance;
            }
        }

        #endregion

        /// <summary>
        /// Built with OrdinalIgnoreCase, so "plsr" and "PLSR" match the same entry.
        /// </summary>
        HashSet<string> stInvalidApiHashSet;
        HashSet<string> pulseApiHashSet;
        HashSet<string> fbOnlyApiHashSet;

        /// <summary>
        /// Every file listed here feeds the ST-invalid list, and a file that does not exist is
        /// skipped without error. Each path starts with a backslash and is appended to the program
        /// folder.
        /// </summary>
        private readonly List<string> fileNames = new List<string>
        {
            pulseApiFilePath,
            "\\Resource\\ST_Invalid_API\\AH_API\\Arithmetic_API.txt",
            "\\Resource\\ST_Invalid_API\\AH_API\\Logical_Operation_API.txt",
            "\\Resource\\ST_Invalid_API\\AH_API\\Other_API.txt",
            "\\Resource\\ST_Invalid_API\\AH_API\\Structure_Creation_API .txt"
        };
        ApiCategoryManager()
        {
            ReadFile();
            ReadFbOnlyApiFile();
            // The sets are built after both reads because they copy the lists those methods
            // assign.
            stInvalidApiHashSet = new HashSet<string>(this.stInvalidApiNames, StringComparer.OrdinalIgnoreCase);
            pulseApiHashSet = new HashSet<string>(this.pulseApiNames, StringComparer.OrdinalIgnoreCase);
            fbOnlyApiHashSet = new HashSet<string>(this.fbOnlyApiNames, StringComparer.OrdinalIgnoreCase);
        }
        [System.Diagnostics.Conditional("DEBUG")]
        private void PrintPulseApiHashSet() {
            var pulseApiList = this.pulseApiHashSet.ToList();
        }

        /// <summary>
        /// 此api 名稱在ST 語法下是否合法
        /// </summary>
        /// <param name="apiName"></param>
        /// <returns></returns>
        public bool IsStValidApi(string apiName)
        {
           
            // Rejects null or empty names, names found in any fileNames file, and names containing
            // an operator character. For example, "D+" fails on '+', while a name that is in none
            // of the files and has none of those characters passes.
            if (string.IsNullOrEmpty(apiName)
                || stInvalidApiHashSet.Contains(apiName)
                || stInvalidApiChars.Any(x=> apiName.Contains(x)))
            {
                return false;
            }

            return true;
        }
        static char[] stInvalidApiChars = { '<', '>', '=', '+', '-', '*', '/' };

        /// <summary>
        /// Returns the set itself, not a copy, so any change a caller makes also affects
        /// IsPulseApi.
        /// </summary>
        public HashSet<String> GetPulseApiList()
        {
            return this.pulseApiHashSet;
        }

        /// <summary>
        /// 此api 在ST 下是否為pulse api
        /// <para>
        /// 例如 PLSR,SINGLE,FALL,RISE ..etc 
        /// 在ST 語法下，不能用 api = True 的方式執行，會觸發編譯錯誤
        /// </para>
        /// </summary>
        /// <param name="apiName"></param>
        /// <returns></returns>
        public bool IsPulseApi(string apiName)
        {

            // Only names from the pulse file count, matched ignoring case.
            if (string.IsNullOrEmpty(apiName) || !pulseApiHashSet.Contains(apiName))
            {
                return false;
            }

            return true;
        }
        
        public bool IsFbOnlyApi(string apiName) {
            if (fbOnlyApiHashSet.Contains(apiName)) {
                return true;
            }

            return false;
        }

        private void ReadFile()
        {
            // fileNameStr collects every file for the ST-invalid list, while pulseApiBuilder
            // collects only the pulse file.
            StringBuilder fileNameStr = new StringBuilder();
            StringBuilder pulseApiBuilder = new StringBuilder();
            // Paths are joined to the program folder, so the start folder does not matter.
            string currentDirectory = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');
            string fileName = "";
            try
            {
                foreach (var readFileName in this.fileNames)
                {
                    // The separator was trimmed from the base folder, so the path's leading
                    // backslash leaves exactly one between them.
                    fileName = currentDirectory + readFileName;
                    //讀取檔案並分割成陣列
                    if (System.IO.File.Exists(fileName))
                    {
                        using (System.IO.StreamReader sr = new System.IO.StreamReader(fileName))
                        {
                            var aaa = sr.ReadToEnd();
                            // A line break goes before each file's text so the last name of one
                            // file cannot join the first name of the next into one token.
                            fileNameStr.Append("\r\n");
                            fileNameStr.Append(aaa);

                            if (readFileName.Equals(pulseApiFilePath))
                            {
                                pulseApiBuilder.Append("\r\n");
                                pulseApiBuilder.Append(aaa);
                            }
                        }

                    }
                }
                // Splitting on runs of whitespace gives one token per name, and the leading line
                // break adds an empty first token that is removed below. For example,
                // "\r\nPLSR\r\nRISE\r\n" splits to "", "PLSR", "RISE", "" and keeps PLSR and RISE.
                this.stInvalidApiNames = Regex.Split(fileNameStr.ToString(), "\\s+").ToList();
                this.pulseApiNames = Regex.Split(pulseApiBuilder.ToString(), "\\s+").ToList();
                this.stInvalidApiNames.RemoveAll(x => string.IsNullOrWhiteSpace(x));
                this.pulseApiNames.RemoveAll(x => string.IsNullOrWhiteSpace(x));
            }
            catch (Exception)
            {
                return;
            }
        }
        private void ReadFbOnlyApiFile()
        {
            StringBuilder fileNameStr = new StringBuilder();
            string currentDirectory = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');
            string fileName = "";
            try
            {
                fileName = currentDirectory + fbOnlyApiFilePath;
                
                // A missing FB-only file leaves the buffer empty; that splits to a single empty
                // token and ends as an empty list.
                if (System.IO.File.Exists(fileName))
                {
                    using (System.IO.StreamReader sr = new System.IO.StreamReader(fileName))
                    {
                        var aaa = sr.ReadToEnd();
                        fileNameStr.Append("\r\n");
                        fileNameStr.Append(aaa);
                    
                    }
                }
                this.fbOnlyApiNames = Regex.Split(fileNameStr.ToString(), "\\s+").ToList();
                this.fbOnlyApiNames.RemoveAll(x => string.IsNullOrWhiteSpace(x));
            }
            catch (Exception)
            {
                return;
            }
        }

    }
}
