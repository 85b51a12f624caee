/*
 * Static helpers around compile output. The save methods write IL text or executable bytes to
 * disk, most only when FileUtility.HasAutoTestToken supplies a folder; the user IL path also zips
 * the written file into a caller-given folder. Byte writes go through a named mutex shared by both
 * byte-saving methods, so they are serialized against each other across threads and processes
 * using the same name. Write failures inside their try blocks are logged and reported as false.
 * The rest builds warnings for POUs with no instance and formats localized messages with a
 * fallback to the key.
 */
using PelreLin.DranoVel.IO;
using Directory = System.IO.Directory;
using File = System.IO.File;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Security.Zip;
using Ionic.Zlib;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using System.IO;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using System;
using System.Threading;

namespace PelreLin.DranoVel.Programming.Compilation.Function.Compile
{
    public class CompileUtility 
    {
        /// <summary>
        /// Name of the system-wide named mutex; every process using this name waits on the same
        /// lock.
        /// </summary>
        private static readonly string mutextName = "CompileUtility";
        #region Auto Test Function

        #region TrySaveFileILCodeForAutoTest
        public static bool TrySaveFileILCodeForAutoTest(List<string> IlCode)
        {
            if (IlCode != null)
            {
                var autoTestPath = string.Empty;
                // No auto-test folder means nothing is written and the method returns false.
                if (FileUtility.HasAutoTestToken(out autoTestPath))
                {
                    var path = Path.Combine(autoTestPath, "Undefined.CC");

                    try
                    {
                        // Overwrites any earlier file of the same name, writing with
                        // Encoding.Default, the platform default encoding.
                        File.WriteAllLines(path, IlCode, Encoding.Default);
                        return true;
                    }
                    catch (Exception e)
                    {
                        LogService.Error(e.Message);
                    }
                }
            }
            return false;
        }
        public static bool TrySaveFileILCodeForUser(string tempFilePath,List<string> IlCode)
        {
            // Both the path and the code must be non-null; either one null returns false without
            // touching disk.
            if (IlCode != null && tempFilePath != null)
            {
                var autoTestPath = string.Empty;
                if (FileUtility.HasAutoTestToken(out autoTestPath))
                {                    
                    var path = Path.Combine(autoTestPath, "UndefinedForUser.CC");

                    try
                    {
                        File.WriteAllLines(path, IlCode, Encoding.Default);
                        // Runs only after the plain file is written, since the zip step needs that
                        // file; SaveTempUserILCode catches its own exceptions, so a zip failure is
                        // logged but this still returns true.
                        SaveTempUserILCode(tempFilePath, path);
                        return true;
                    }
                    catch (Exception e)
                    {
                        LogService.Error(e.Message);
                    }
                }
            }
            return false;
        }
        private static void SaveTempUserILCode(string tempFilePath,string fullPath)
        {
            try
            {
                var fileDirectoryPath = Path.GetDirectoryName(fullPath);                
                // CreateDirectory returns the folder whether it already existed or was just made,
                // creating missing parents too.
                var checkDirectory = Directory.CreateDirectory(tempFilePath);
                
                if (!checkDirectory.Exists)
                {
                    LogService.Warn("[CompileUtility][SaveTempUserILCode] Create directory: " + fileDirectoryPath + " is not exist");
                    return;
                }
                // The IL file written by the caller must exist, otherwise no archive is made.
                if (!File.Exists(fullPath))
                {
                    LogService.Warn("[CompileUtility][SaveTempUserILCode] Save file: " + fullPath + " is not exist");
                    return;
                }

                // Every call targets the same archive name inside tempFilePath.
                var zipFilePath = Path.Combine(tempFilePath, "TempCode.diail");
                
                // The archive holds just the one IL file, zipped with best compression.
                var zipConfig = ZipService.CreateZipConfig();
                zipConfig.ZipName = zipFilePath;
                zipConfig.Selection = fileDirectoryPath;
                zipConfig.ZipType = ZipType.Zip;
                zipConfig.ZipFiles.Add(fullPath);
                zipConfig.Password = "<zip-password>";
                zipConfig.CompressionLevel = CompressionLevel.BestCompression;
                ZipService.Zip(zipConfig);

            }
            catch(Exception e)
            {
                LogService.Error("[CompileUtility][SaveTempUserILCode] Exception occurs", e);
            }
        }
        #endregion
        #region TrySaveFileExeCodeForAutoTest
        public static bool TrySaveFileExeCodeForAutoTest(byte[] exeCode)
        {
            if (exeCode != null)
            {
                var autoTestPath = string.Empty;
                if (FileUtility.HasAutoTestToken(out autoTestPath))
                {
                    
                    var exePath = Path.Combine(autoTestPath, "Undefined.exe");

                    try
                    {
                        // Created and disposed per call; the name, not the object, is what links
                        // concurrent writers.
                        using (Mutex mutex = new Mutex(false, mutextName))
                        {
                            bool hasHandle = false;
                            try
                            {
                                // WaitOne with no timeout blocks until the lock is free.
                                hasHandle = mutex.WaitOne();
                                if (hasHandle)
                                    File.WriteAllBytes(exePath, exeCode);
                            }
                            finally
                            {
                                mutex.ReleaseMutex();
                            }
                        }
                        return true;
                    }
                    catch (Exception e)
                    {
                        LogService.Error(e.Message);
                    }
                }
            }
            return false;
        }
        #endregion
        #region SaveBufferToFile
        public static bool SaveBufferToFile(string fn, byte[] bf)
        {
            if (bf != null)
            {
                var path = string.Empty;
                // Unlike the auto-test savers, this one has no token gate: the folder comes from
                // FileUtility.GetPathOfFileName and fn is combined onto it.
                FileUtility.GetPathOfFileName(out path);

                var exePath = Path.Combine(path, fn);
                try
                {
                    // Shares the mutex name with TrySaveFileExeCodeForAutoTest, so writes from the
                    // two byte writers cannot overlap.
                    using (Mutex mutex = new Mutex(false, mutextName))
                    {
                        bool hasHandle = false;
                        try
                        {
                            hasHandle = mutex.WaitOne();
                            if (hasHandle)
                                File.WriteAllBytes(exePath, bf);
                        }
                        finally
                        {
                            mutex.ReleaseMutex();
                        }
                    }
                    return true;
                }
                catch (Exception e)
                {
                    LogService.Error(e.Message);
                }
            }
            return false;
        }
        #endregion
        #endregion

        #region GetUnassignedPOUWarningItem
        /// <summary>
        /// 取得尚未建立實體的POU產生的警告訊息條目
        /// </summary>
        /// <param name="programmingProjectFunction"></param>
        /// <returns></returns>
        public static IEnumerable<ErrorMessage> GetUnassignedPOUWarningItem(ProgrammingProjectFunction programmingProjectFunction)
        {
            // An iterator: nothing is read until enumeration, and each enumeration reads the task
            // manager's current unassigned list again.
            foreach (UnassignedPOU unassignedPOU in programmingProjectFunction.ProgrammingProject.TaskManager.UnassignedPOUList)
            {
                // Entries already assigned are skipped, so only POUs still without an instance
                // yield a warning, one each.
                if (unassignedPOU.IsAssigned == false)
                {
                    // The localized template receives the POU name as its only argument.
                    string errorMessage = string.Format(UIFrameworkManager.LanguageManager.GetString("PRG_Compile_SkipUnassignedPOU"), unassignedPOU.POUBase.Name);

                    yield return new ErrorMessage()
                    {
                        Source = unassignedPOU.POUBase.Name,
                        SourceType = SourceType.Pou,
                        ErrorCode = null,
                        ItemType = ErrorListItemType.Warning,
                        Description = errorMessage
                    };
                }
            }
        }
        #endregion

        #region 5.1 Public Method

        #region static string StringFormat(string format, object arg0)
        /// <summary>
        /// Looks up format as a language key, then formats it; any exception, such as a template
        /// referring to {1} when only one argument is given, makes the method return the key itself
        /// unformatted.
        /// </summary>
        public static string StringFormat(string format, object arg0)
        {
            try
            {
                return string.Format(UIFrameworkManager.LanguageManager.GetString(format), arg0);
            }
            catch
            {
                return format;
            }
        }

        public static string StringFormat(string format, object arg0, object arg1)
        {
            try
            {
                return string.Format(UIFrameworkManager.LanguageManager.GetString(format), arg0, arg1);
            }
            catch
            {
                return format;
            }
        }
        public static string StringFormat(string format, object arg0, object arg1, object arg2)
        {
            try
            {
                return string.Format(UIFrameworkManager.LanguageManager.GetString(format), arg0, arg1, arg2);
            }
            catch
            {
                return format;
            }
        }

        /// <summary>
        /// Same fallback as the fixed-arity overloads; those are picked first for one to three
        /// arguments, and this one handles any other count.
        /// </summary>
        public static string StringFormat(string format, params object[] args)
        {
            try
            {
                return string.Format(UIFrameworkManager.LanguageManager.GetString(format), args);
            }
            catch
            {
                return format;
            }
        }
        
        #endregion
        #endregion       
    }
}
