/*
 * Resolves and creates the application's folders under the per-user and machine-wide application
 * data roots. It wraps directory and file deletion so that failure comes back as false instead of
 * an exception, and it reads test switches from files kept in a version-named logs folder. The
 * token and option checks all use one folder: RegitryInfo's local path, then "logs", then
 * RegitryInfo.Version, which is filled from the executing assembly's file version on first use and
 * reused after that. GetResourceFileContent uses GetResourceFile and CopyStream to copy an
 * embedded archive out of a DLL, unzips it through ZipService and returns the text of one
 * extracted file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Caliburn.Micro;
using PelreLin.DranoVel.Security.Zip;
using PelreLin.DIAStudio.Interface;
using PelreLin.DIAStudio.RegInfo;
using Ionic.Zip;

namespace PelreLin.DranoVel.Programming.Utility.Function
{
    public static class FileUtility
    {
        /// <summary>
        /// Folder name shared by every ProgramData-based getter below, so changing it moves the
        /// Temp, Library, reserve and BribeLor folders together.
        /// </summary>
        private const string DeltaProgramDataPath = "Northwind Works";

        /// <summary>
        /// Create directory
        /// </summary>
        /// <param name="dirPath">Directory path</param>
        /// <returns>Result</returns>
        public static Boolean CreateDirectory(String dirPath)
        {
            // An existing directory counts as success without touching it;
            // Directory.CreateDirectory also creates any missing parent folders.
            if (!Directory.Exists(dirPath))
            {
                try
                {
                    Directory.CreateDirectory(dirPath);

                    return true;
                }
                catch
                {
                    // Every exception, such as access denied or an invalid path, is swallowed, so
                    // callers only ever see false.
                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Delete directory
        /// </summary>
        /// <param name="dirPath">Directory path</param>
        /// <returns>Result</returns>
        public static Boolean DeleteDirectory(string dirPath)
        {
            if (Directory.Exists(dirPath))
            {
                try
                {
                    // Recursive delete, so a folder that still has files and subfolders is removed
                    // as well; failures end up as false below.
                    Directory.Delete(dirPath, true);

                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Deletes the file or, when the path is a folder, the folder with its content; a missing path
        /// counts as success, a failure returns false (used by the PLC device, 123).
        /// </summary>
        public static bool TryDeleteFile(string path)
        {
            try
            {
                // A file is checked first, so a path naming a file is never passed to
                // Directory.Delete.
                if (File.Exists(path))
                    File.Delete(path);
                else if (Directory.Exists(path))
                    Directory.Delete(path, true);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The text of a project file (UTF-8 unless the file marks another encoding); empty when the
        /// file does not exist (used by the PLC device, 123).
        /// </summary>
        public static string ReadProjectString(string path)
        {
            return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
        }

        /// <summary>
        /// Get User File Directory Path
        /// </summary>
        /// <returns>User File Directory Path</returns>
        public static String GetUserFileDirPath()
        {
            // The second segment already contains a backslash, so two nested folders are made
            // under the roaming application data root. Unlike the helpers above, a failure while
            // creating the folder is not caught here.
            var dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Northwind Works\\DranoVel");

            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            return dir;
        }

       

        /// <summary>
        /// Get temp file solution path
        /// </summary>
        /// <returns>Local system file path</returns>
        public static string GetTempFilePath()
        {
            var programDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // Resolves to
            // CommonApplicationData\DeltaProgramDataPath\DranoVel\BribeLor\Programming\Temp and is
            // created on demand, so callers can write into it at once.
            var dir = Path.Combine(new string[] { programDataPath, DeltaProgramDataPath, "DranoVel", "BribeLor", "Programming", "Temp" });

            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            return dir;
        }

      

        /// <summary>
        /// Get system repository path
        /// </summary>
        /// <returns>System repository path</returns>
        public static string GetSysRepositoryFolderPath()
        {
            var programDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            var dir = Path.Combine(new string[] { programDataPath, DeltaProgramDataPath, "DranoVel", "BribeLor", "Programming", "Library" });
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            return dir;
        }
        
        /// <summary>
        /// Get system repository reserve path
        /// </summary>
        /// <returns>System repository reserve path</returns>
        public static string GetSysRepositoryReserveFolderPath()
        {
            var programDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // Sits directly under DranoVel, not under BribeLor\Programming like the Library folder
            // above.
            var dir = Path.Combine(new string[] { programDataPath, DeltaProgramDataPath, "DranoVel", "Library" });
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            return dir;
        }

        /// <summary>
        ///  Get delta program data path
        /// </summary>
        /// <returns>program data path</returns>
        public static string GetDeltaIndustrialAutomationProgramDataPath()
        {
            var programDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // Only the shared top-level folder; the other ProgramData getters build their paths
            // beneath this same root.
            var dir = Path.Combine(programDataPath, DeltaProgramDataPath);

            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            return dir;
        }
        /// <summary>
        /// Get our Program data path
        /// </summary>
        /// <returns> our Program data path </returns>
        public static string GetProgramDataPath()
        {
            var programDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            var dir = Path.Combine(new string[] { programDataPath, DeltaProgramDataPath, "DranoVel", "BribeLor" });

            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            return dir;
        }

        public static bool HasAutoTestToken(out string tokenPath)
        {
            var validTest = false;
            // The token folder is logs\<version>, so a token file only takes effect for the build
            // whose version matches the folder name.
            var logsDir = Path.Combine(RegitryInfo.GetDeltaDesignerDirLocalPath(), "logs");
            if (string.IsNullOrEmpty(RegitryInfo.Version))
            {
                // Caches the file version in the shared RegitryInfo.Version, so every later call
                // and the other token checks reuse it.
                RegitryInfo.Version = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
            }

            tokenPath = Path.Combine(logsDir, RegitryInfo.Version);
            if (!Directory.Exists(tokenPath))
            {
                // Creation sits outside the try block, so a failure here reaches the caller
                // instead of being logged.
                PelreLin.DranoVel.IO.Directory.CreateDirectory(tokenPath);
            }

            try
            {
                var file = Path.Combine(tokenPath, "ForDeltaAutoTest.txt");
                if (File.Exists(file))
                {
                    var tokenStr = File.ReadAllText(file);
                    // Leading and trailing whitespace or a trailing newline in the file is
                    // ignored, but the rest must match exactly, with ordinal, case-sensitive
                    // comparison.
                    if (tokenStr.Trim().Equals("<AUTO_TEST_TOKEN>"))
                    {
                        validTest = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // A read error is logged and the method returns false; tokenPath stays set either
                // way.
                IO.LogService.Error(ex.Message);
            }

            return validTest;
        }

        /// <summary>
        /// Same folder logic as HasAutoTestToken, but it looks for a different file and a different
        /// token text.
        /// </summary>
        public static bool HasDrcTestToken(out string tokenPath)
        {
            var hasDrc = false;
            var logsDir = Path.Combine(RegitryInfo.GetDeltaDesignerDirLocalPath(), "logs");
            if (string.IsNullOrEmpty(RegitryInfo.Version))
            {
                RegitryInfo.Version = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
            }

            tokenPath = Path.Combine(logsDir, RegitryInfo.Version);
            if (!Directory.Exists(tokenPath))
            {
                IO.Directory.CreateDirectory(tokenPath);
            }

            try
            {
                var file = Path.Combine(tokenPath, "ForDeltaDRCTest.txt");
                if (File.Exists(file))
                {
                    var tokenStr = File.ReadAllText(file);
                    if (tokenStr.Trim().Equals("<DRC_TEST_TOKEN>"))
                    {
                        hasDrc = true;
                    }
                }
            }
            catch (Exception ex)
            {
                IO.LogService.Error(ex.Message);
            }

            return hasDrc;
        }

        /// <summary>
        /// Writes only when the XML is not blank and the auto-test token is present; any other case
        /// returns false.
        /// </summary>
        public static bool TrySaveFileProgrammingProjectForAutoTest(string xml,
            bool isCompileResult = false)
        {
            if (!string.IsNullOrWhiteSpace(xml))
            {
                var tokenPath = string.Empty;
                if(HasAutoTestToken(out tokenPath))
                {
                    // The file is Undefined_SaveProject.xml for a saved project and Undefined.xml
                    // for a compile result; WriteAllText overwrites an earlier file of the same
                    // name.
                    var file = Path.Combine(tokenPath,  $"Undefined{(!isCompileResult ? "_SaveProject": string.Empty)}.xml");
                    try
                    {
                        System.IO.File.WriteAllText(file, xml);
                        return true;
                    }
                    catch (Exception ex)
                    {
                        IO.LogService.Error(ex.Message);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Builds the same version-named logs folder as the token checks and creates it if it is
        /// missing, returning it through the out parameter.
        /// </summary>
        public static void GetPathOfFileName(out string path)
        {
            var logsDir = Path.Combine(RegitryInfo.GetDeltaDesignerDirLocalPath(), "logs");
            if (string.IsNullOrEmpty(RegitryInfo.Version))
            {
                RegitryInfo.Version = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
            }

            path = Path.Combine(logsDir, RegitryInfo.Version);
            if (!Directory.Exists(path))
            {
                IO.Directory.CreateDirectory(path);
            }
        }

        /// <summary>
        /// Returns true only if the first option element whose name attribute equals optName has
        /// enable="1". For example, enable="true" or enable="0" gives false, and so do a missing
        /// file, a missing option or an XML parse error, which is logged.
        /// </summary>
        public static bool HasFwTestOptionEnable(string optName)
        {
            
            GetPathOfFileName(out var filePath);
            var file = Path.Combine(filePath, "ForDeltaFwTest.xml");
            if (File.Exists(file))
            {
                try
                {
                    var options = XDocument.Load(file)?.Root?.Elements("option")?.ToList();
                    // FirstOrDefault means that if an option name appears twice, only the first
                    // entry decides the result.
                    return "1" == options?.FirstOrDefault(el => el?.Attribute("name")?.Value == optName)?.Attribute("enable")?.Value;
                }
                catch (Exception ex)
                {
                    IO.LogService.Error(ex.Message);
                }
            }

            return false;
        }

        /// <summary>
        /// 抓取資源檔
        /// </summary>
        /// <param name="dllPath">dll 路徑</param>
        /// <param name="nameSpace">命名空間</param>
        /// <param name="fileName">檔案名稱</param>
        /// <param name="destFolderPath">目標資料夾位置</param>
        public static void GetResourceFile(string dllPath, string nameSpace, string fileName, string destFolderPath)
        {
            // 讀取 dll
            var dllAssembly = Assembly.LoadFrom(dllPath + "\\" + nameSpace + ".dll");

            if (dllAssembly == null) return;

            // 指定要把哪個檔案讀取出來
            var resourceName = $"{nameSpace}.{fileName}";

            // The resource name is the namespace and file name joined by a dot, so fileName must
            // match the embedded name exactly. File.Create truncates an existing file at the
            // destination.
            using (var stream = dllAssembly.GetManifestResourceStream(resourceName))
            {
                using (var destStream = File.Create(Path.Combine(destFolderPath, fileName)))
                {
                    CopyStream(stream, destStream);
                }
            }

        }
        /// <summary>
        /// Copies in chunks until Read returns 0, writing only the bytes actually read. For
        /// example, 20,000 bytes are copied as 8192, 8192 and 3616.
        /// </summary>
        private static void CopyStream(Stream input, Stream output)

        {

            var buffer = new byte[0x2000];    // 8K

            int bytesRead;

            while ((bytesRead = input.Read(buffer, 0, buffer.Length)) > 0)

            {

                output.Write(buffer, 0, bytesRead);

            }

        }
        /// <summary>
        /// Get resource file content.
        /// </summary>
        /// <param name="destFolderPath">destination folder path</param>
        /// <returns>file content</returns>
        public static string GetResourceFileContent(string destFolderPath)
        {
            // The folder must exist before GetResourceFile creates the extracted file in it.
            // GetResourceFile runs outside the try block, so its errors reach the caller.
            Directory.CreateDirectory(destFolderPath);
            // Reads the resource from PelreLin.DranoVel.Programming.Utility.dll in the folder of
            // the executing assembly.
            GetResourceFile(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "PelreLin.DranoVel.Programming.Utility", "PFI.bin", destFolderPath);

            var zipFile = Path.Combine(destFolderPath, "PFI.bin");
            var config = ZipService.CreateUnzipConfig();
            config.ExtractLocation = destFolderPath;
            config.SelectFile = zipFile;
            // Extraction overwrites files already in the destination folder, so repeated calls to
            // the same folder do not fail on existing entries.
            config.ExtractExisting = ExtractExistingFileAction.OverwriteSilently;

            string hkspFile = string.Empty;
            string packageKetData = string.Empty;

            try
            {
                ZipService.UnzipOnce(config, "");
                hkspFile = Path.Combine(destFolderPath, "HSKP.txt");
                // The returned value is the whole text of HSKP.txt; if unzipping or reading fails,
                // it stays an empty string.
                packageKetData = File.ReadAllText(hkspFile);
            }
            catch (Exception ex)
            {
                //show error

                IoC.Get<IProjectExceptionManager>().AddException("Programming", ex, false);

                if (File.Exists(zipFile))
                {
                    File.Delete(zipFile);
                }

            }
            finally
            {
                // Runs on success and on failure, so neither the extracted archive nor the text
                // file is left in the destination folder.
                if (File.Exists(zipFile))
                {
                    File.Delete(zipFile);
                }

                // If the exception came before hkspFile was assigned, it is still the empty
                // string, for which File.Exists returns false, so nothing is deleted.
                if (File.Exists(hkspFile))
                {
                    File.Delete(hkspFile);
                }
            }

            return packageKetData;
        }
    }
}
