/*
 * Validates project names and directories for Windows-style paths. Each check returns either a
 * localized error string, fetched from ILanguageManager through Caliburn's IoC, or
 * CheckResult.Pass.ToString() when nothing fails. CheckFileName and
 * CheckFileNameWithOutCheckProjectExist share the same empty, length and invalid-character checks,
 * and CheckFileName also rejects a target folder that already exists. CheckDirectory checks the
 * drive root, the parent path and the last folder name through IsValidDirectory. Checks run in a
 * fixed order, and the first one that fails decides the returned text.
 */
using PelreLin.DranoVel.UIFramework.Globalization;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using Caliburn.Micro;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DIAStudio.UIFramework.Globalization;

namespace PelreLin.DIAStudio.DIAStudio.Common.IO
{
    public class SollaNiaPathChecker
    {
        /// <summary>
        /// Example: directory "C:\Proj" (7 chars) and name "Demo" (4) give a 12-character fullPath.
        /// That leaves 259 - 12 - 1 - 6 = 240, so the 4-byte name passes the length test.
        /// </summary>
        public static string CheckFileName(string directory, string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return IoC.Get<ILanguageManager>().GetString("BOP_ERROR_1_PROJECT_NULL");

            }

            // The name is part of fullPath here, so it counts once in the remaining length and
            // again through its own byte count.
            var fullPath = directory + "\\" + name;

            var remainLength = GetTotalFullPathRemainingLength(fullPath);
            if (IsNameLengthUnderLimit(name, remainLength))
            {
                return IoC.Get<ILanguageManager>().GetString("EPT_ERROR_1_PROJECT_FULLPATH_TO_LENGTH");
            }

            if (IsInValidNameWithSpecialCharacters(name))
            {
                return IoC.Get<ILanguageManager>().GetString("BOP_ERROR_1_PROJECT_SPECIAL_CHARACTERS");
            }

            // GetFullPath resolves a relative directory against the current working directory
            // before the existence test, and it can throw for a malformed path.
            string testDir = Path.Combine(Path.GetFullPath(directory), name);
            if (Directory.Exists(testDir))
            {
                return IoC.Get<ILanguageManager>().GetString("BOP_ERROR_1_PROJECT_EXIST");
            }

            // Success is reported as the enum's name, so a caller tells a pass from an error by
            // comparing with CheckResult.Pass.ToString().
            return CheckResult.Pass.ToString();
        }

        public static string CheckFileNameWithOutCheckProjectExist(string directory, string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return IoC.Get<ILanguageManager>().GetString("BOP_ERROR_1_PROJECT_NULL");

            }

            // Only the directory is measured here, so the name is compared against the space left
            // after the directory alone.
            var fullPath = directory;

            var remainLength = GetTotalFullPathRemainingLength(fullPath);
            if (IsNameLengthUnderLimit(name, remainLength))
            {
                return IoC.Get<ILanguageManager>().GetString("EPT_ERROR_1_PROJECT_FULLPATH_TO_LENGTH");
            }

            if (IsInValidNameWithSpecialCharacters(name))
            {
                return IoC.Get<ILanguageManager>().GetString("BOP_ERROR_1_PROJECT_SPECIAL_CHARACTERS");
            }

            return CheckResult.Pass.ToString();
        }

        public static string CheckDirectory(string directory)
        {
            if (string.IsNullOrWhiteSpace(directory))
            {
                return IoC.Get<ILanguageManager>().GetString("BOP_ERROR_1_PROJECT_DIRECTORY_NULL");
            }

            return IsValidDirectory(directory);
        }

        /// <summary>
        /// 取得目錄及檔案名長度能用最大字串長度
        /// <parameter>
        /// 備註 : 
        /// 檢查包含 檔名 + '.' + 副檔名[3 char] + '\0'[1 char]
        /// DirectoryName + "\\" + FileName 長度
        /// </parameter>
        /// </summary>
        /// <returns>總長度</returns>
        public static int GetTotalFullPathRemainingLength(string directory)
        {
            int maxTotalLength = 259;
            // Subtracts the directory length, one more character and a fixed 6 from 259; a
            // 50-character directory leaves 259 - 50 - 1 - 6 = 202. A directory longer than 252
            // characters gives a negative result, so every name then fails the length test.
            return maxTotalLength - directory.Length - 1 - 6;
        }

        public static bool IsNameLengthUnderLimit(string name, int limit)
        {
            // Returns true when the name is too long, that is, when its byte count under
            // Encoding.Default is greater than limit. A character that encodes to several bytes
            // counts several times.
            return Encoding.Default.GetByteCount(name) > limit;
        }

        #region Private
        /// <summary>
        /// 檢查 Directory 是否正確。
        /// </summary>
        /// <param name="directory">目錄欲檢查的檔案</param>
        /// <returns></returns>
        private static string IsValidDirectory(string directory)
        {
            try
            {
                // The DirectoryInfo constructor throws for a malformed path, and the catch below
                // turns that into the returned text.
                DirectoryInfo original = new DirectoryInfo(directory);

                if (original.Root.Exists != true)
                {
                    return IoC.Get<ILanguageManager>().GetString("BOP_ERROR_1_PROJECT_DIRECTORY_ROOT_PATH_IS_INCORRECT");
                }

                // For a root such as "C:\" Parent is null, so IsInValidDirectory gets null and
                // returns false, and the name check below is skipped as well.
                if (IsInValidDirectory(original.Parent?.FullName) == true)
                {
                    return IoC.Get<ILanguageManager>().GetString("BOP_ERROR_1_PROJECT_DIRECTORY_IS_INCORRECT");
                }

                if (original.Parent != null)
                {
                    if (IsInValidNameWithSpecialCharacters(original.Name) == true)
                    {
                        return IoC.Get<ILanguageManager>().GetString("BOP_ERROR_1_PROJECT_SPECIAL_CHARACTERS");
                    }
                }
                
                return CheckResult.Pass.ToString();
            }
            catch (Exception ex)
            {
                // The exception's message is returned as the result, in place of a localized
                // string.
                return ex.Message;
            }
        }

        /// <summary>
        /// 檢查 Project 的目錄是否正確。
        /// </summary>
        /// <param name="directory">目錄欲檢查的檔案</param>
        /// <returns></returns>
        private static bool IsInValidDirectory(string directory)
        {
            // A null or empty path has nothing to test and counts as valid.
            if (string.IsNullOrEmpty(directory) == true)
            {
                return false;
            }

            char[] p_invalid_chars = Path.GetInvalidPathChars();

            foreach (char c in p_invalid_chars)
            {
                if (directory.Contains(c.ToString()))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 檢查文字是否有特殊字元。
        /// </summary>
        /// <param name="name">文字</param>
        /// <returns></returns>
        public static bool IsInValidNameWithSpecialCharacters(string name)
        {
            // The invalid file-name set includes the path separators, so a name such as "a\b" is
            // rejected.
            char[] p_invalid_chars = Path.GetInvalidFileNameChars();

            foreach (char c in p_invalid_chars)
            {
                if (name.Contains(c.ToString()))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary> 
        /// Returns whether a string is empty or contains characters other than letters, digits and underscores 
        /// </summary> 
        public static bool NotAlphaNumeric(string InputString)
        {
            // Example: "Proj_1" has no character outside the class and gives false, while "" and
            // "Proj-1" give true.
            if (InputString != string.Empty && !Regex.IsMatch(InputString, "[^a-zA-Z0-9_]"))
            {
                return false;
            }

            return true;
        }
        #endregion
    }
}
