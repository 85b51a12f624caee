/*
 * Installs a library package into the system repository folder. The user picks a .diadelib or
 * .diaCompiledLibrary file through OnBrowse, and CreateLibraryFolder records it in OldFullPath.
 * CreateFilefromPath then decrypts its XML, checks the library information and copies the file
 * into a Company/Title/Version subfolder. A .diaCompiledLibrary is first extracted by
 * DeCompresseZipFile into a libTmp folder beside it, and the file to install is taken from there;
 * CopyLibrary deletes that folder when copying ends. After a new install or a confirmed
 * replacement, a comma-joined notice naming the library is sent through LibrarySendMessage, and
 * the series list passed in by the constructor decides which libraries may be installed.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using System.IO;

using System.Windows;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Security.Cryption;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework;
using Microsoft.Win32;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Base;
using System.Xml.Serialization;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using SevenZip;
using PelreLin.DranoVel.Programming.Library.Function;
using PelreLin.DranoVel.Delta;
using File = PelreLin.DranoVel.IO.File;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.Library.View
{
    using Directory = System.IO.Directory;
    /// <summary>
    /// 安装库管理
    /// </summary>
    public abstract class InstallLibraryManager : ViewModelBase
    {
        #region 字段     
        /// <summary>
        /// 错误标题名称
        /// </summary>
        public const string ERROR_TITLE_NAME = "[LibraryRepositoryViewModel]";

        /// <summary>
        /// 库仓库的文件夹
        /// </summary>
        protected string folder = FileUtility.GetSysRepositoryFolderPath(); //库仓库目录

        /// <summary>
        /// 系列集合
        /// </summary>
        protected List<string> series = new List<string>();

        /// <summary>
        /// 文件完全路径
        /// </summary>
        public string OldFullPath { get; set; }

        /// <summary>
        /// 文件路径
        /// </summary>
        public string FilePath { get; set; }
        #endregion

        /// <summary>
        /// The given list replaces the field's default empty list and is kept by reference;
        /// CreateFilefromPath checks each library's Series against it.
        /// </summary>
        public InstallLibraryManager(List<string> series)
        {
            this.series = series;
        }

        #region 方法
        /// <summary>
        /// 从文件中读取。
        /// </summary>
        protected LibraryDeveloper.Base.Library ReadFromFile(string filePath)
        {
            // Returns null when DecryptXml gives null; otherwise a Library built only from the
            // information element, with null as the second constructor argument and FilePath set
            // to the file read.
            LibraryDeveloper.Base.Library library = null;
            var content = CryptionService.DecryptXml(filePath);

            if (content != null)
            {
                var informationXml = content.Root.Element("Solution").Element("SollaNia").Element("information");
                LibraryInformation info = new LibraryInformation();
                info.ParseXml(informationXml);
                library = new LibraryDeveloper.Base.Library(info, null);
                library.FilePath = filePath;          
            }
            return library;
        }

        /// <summary>
        /// 点击[浏览]按钮。
        /// </summary>    
        public bool OnBrowse()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            // Starts the picker in the folder of the previously chosen file when there is one;
            // otherwise, or when that folder can't be worked out, in the user's Personal
            // (Documents) folder.
            if (!string.IsNullOrEmpty(OldFullPath))
            {
                string dir = string.Empty;
                try
                {
                    // GetDirectoryName can throw for a malformed path and returns null for a root
                    // path; either way dir ends up null or empty and the fallback below is taken,
                    // with a thrown exception only logged.
                    dir = Path.GetDirectoryName(OldFullPath);
                }
                catch (Exception exception)
                {
                    IO.LogService.Error(exception.Message, exception);
                }
          
                    if (string.IsNullOrEmpty(dir))
                {
                    openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }
                else
                {
                    openFileDialog.InitialDirectory = dir;
                }
            }
            else
            {
                openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }

            // Only the two library extensions are offered; CreateFilefromPath treats
            // .diaCompiledLibrary as an archive and any other file as an encrypted library to read
            // directly.
            openFileDialog.Filter = "Library Files (*.diadelib)|*.diadelib|Compile Library Files (*.diaCompiledLibrary)|*.diaCompiledLibrary";

            // ShowDialog returns a nullable bool; cancelling gives false or null, and the method
            // returns false without touching OldFullPath.
            if (openFileDialog.ShowDialog() == true)
            {
                return CreateLibraryFolder(openFileDialog);
            }
            return false;
        }

        /// <summary>
        /// 创建库文件夹。
        /// </summary>   
        protected bool CreateLibraryFolder(OpenFileDialog openFileDialog)
        {
            // Storing the chosen path makes the next OnBrowse open in its folder; SafeFileName is
            // the bare file name, later used as the copied file's name and in the install notice.
            OldFullPath = openFileDialog.FileName;

            return CreateFilefromPath(OldFullPath, openFileDialog.SafeFileName); 
        }

        /// <summary>
        /// Returns true only after the file has been copied into the repository. canInstall skips
        /// the series check, and a Result other than None answers the replace prompt in advance
        /// instead of asking the user. The OldFullPath parameter hides the property of the same
        /// name, so reassigning it below changes only the local value.
        /// </summary>
        public bool CreateFilefromPath(string OldFullPath, string SafeFileName,bool canInstall = false, MessageBoxResult Result = MessageBoxResult.None)
        {
            // The repository root is created on first use so the Company/Title/Version folders
            // below can be made under it.
            if (!File.IsExist_Folder(folder))
            {
                Directory.CreateDirectory(folder);
            }
            // The extension comparison is exact and case-sensitive, so only files ending in
            // exactly .diaCompiledLibrary go through extraction.
            bool bUsedZip = Path.GetExtension(OldFullPath).Equals(".diaCompiledLibrary");
            string unZipPath = string.Empty;
            if (bUsedZip)
            {
                string zipFileName = Path.GetFileName(OldFullPath);

                // The extraction target is a libTmp folder next to the selected archive, so an
                // archive in libs extracts into libs\libTmp.
                unZipPath = Path.Combine(Path.GetDirectoryName(OldFullPath), "libTmp");

                if (!File.IsExist_Folder(unZipPath))
                {
                    File.CreateFolder(unZipPath);
                }
               var reslut = DeCompresseZipFile(OldFullPath, unZipPath);

                // Extraction failure returns false after the error is logged and shown; nothing
                // else has been created yet apart from libTmp.
                if (!reslut)
                {
                    ErrorDump.WriteErrorLogMessage(isWriteToErrorLog: true, isShowInWindow: true, titleName: ERROR_TITLE_NAME, textMessage: "DeCompresse File Failed.", innerException: null);
                    return reslut;
                }

                // An extracted file with the same name as the archive is preferred; failing that,
                // the first .diaCompiledLibrary found in libTmp is used; if neither exists, the
                // archive path itself is decrypted next.
                if (File.IsExist_File(Path.Combine(unZipPath, zipFileName)))
                {
                    OldFullPath = Path.Combine(unZipPath, zipFileName);
                }
                else if (File.IsExist_Folder(unZipPath))
                {
                    var oldFilePath = Directory.GetFiles(unZipPath, "*.diaCompiledLibrary").FirstOrDefault();
                    if (oldFilePath != null)
                    {
                        OldFullPath = oldFilePath;
                    }
                }
            }
            // From here OldFullPath points at the file to install, whether extracted or picked
            // directly.
            var content = CryptionService.DecryptXml(OldFullPath);
            if (content == null)
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("COM_E_COMMUNICATION_EXCEPTION_8601"), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), "", MessageBoxButton.OK, MessageBoxImage.Error, ButtonType.Standard);
                // On failed decryption the extraction folder is removed before returning, because
                // CopyLibrary, which otherwise deletes it, will not run.
                if (bUsedZip)
                {
                    Directory.Delete(unZipPath, true);
                }
                return false;
            }

            // Assumes the Solution/SollaNia/information chain exists; a missing element makes
            // this throw a NullReferenceException rather than show a message.
            var informationXml = content.Root.Element("Solution").Element("SollaNia").Element("information");
            // Company, Title, Version, NameSpace and Series must all be non-empty; Company, Title
            // and Version also become the three folder levels below.
            LibraryInformation information = new LibraryInformation();
            information.ParseXml(informationXml);

            if (string.IsNullOrEmpty(information.Company) || string.IsNullOrEmpty(information.Title) ||
                string.IsNullOrEmpty(information.Version) || string.IsNullOrEmpty(information.NameSpace) ||
                string.IsNullOrEmpty(information.Series))
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_LIB_THE_SPECIFIED_LIB_IS_NOT_MANAGED") + "\n" +
                    information.Title + ", " + information.Version + " (" + information.Company + ") " + UIFrameworkManager.LanguageManager.GetString("PRG_LIB_CAN_NOT_BE_INSTALLED") + ".",
                    UIFrameworkManager.LanguageManager.GetString("EPT_INFO"), null,
                                MessageBoxButton.OK, MessageBoxImage.Error, ButtonType.Standard);
                return false;
            }

            // Installing goes ahead only for a library whose Series is in the constructor's list,
            // unless canInstall is set; otherwise the not-supported message in the else branch is
            // shown.
            if (series.Contains(information.Series) || canInstall)
            {
                String folderName = information.Company;

                // Commas and dots are removed from the company folder name, so "A.B, C" becomes
                // "AB C"; Title and Version are used unchanged as folder names.
                folderName = information.Company.Replace(",", "").Replace(".", "");

                // Each path part and the file name is checked with IsFolderName before any folder
                // is made, so a Title such as ".." or a name with an invalid character is rejected
                // here.
                if (!IsFolderName(folderName) || !IsFolderName(information.Title) ||
                    !IsFolderName(information.Version) || !IsFolderName(SafeFileName))
                {
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_LIB_THE_SPECIFIED_LIB_IS_NOT_MANAGED") + "\n" +
                        information.Title + ", " + information.Version + " (" + information.Company + ") " + UIFrameworkManager.LanguageManager.GetString("PRG_LIB_CAN_NOT_BE_INSTALLED") + ".",
                        UIFrameworkManager.LanguageManager.GetString("EPT_INFO"), null,
                                    MessageBoxButton.OK, MessageBoxImage.Error, ButtonType.Standard);
                    if (bUsedZip)
                    {
                        Directory.Delete(unZipPath, true);
                    }
                    return false;
                }

                // Company and Title levels are created as needed; the Version level is left to
                // CopyLibrary, and whether it already exists decides between a first install and a
                // replacement.
                if (!File.IsExist_Folder(Path.Combine(folder, folderName)))
                {
                    Directory.CreateDirectory(Path.Combine(folder, folderName));
                }

                if (!File.IsExist_Folder(Path.Combine(folder, folderName, information.Title)))
                {
                    Directory.CreateDirectory(Path.Combine(folder, folderName, information.Title));
                }

                if (!File.IsExist_Folder(Path.Combine(folder, folderName, information.Title, information.Version)))
                {               
                    CopyLibrary(OldFullPath, folderName, information, SafeFileName, bUsedZip, unZipPath);

                    // The notice is the enable action followed by Company, Title, Version, Series
                    // and file name, joined by commas; Company here is the original text, not the
                    // cleaned folder name.
                    string title = SendMessageAction.NotifyLibraryEnable + "," +
                                   information.Company + "," +
                                   information.Title + "," +
                                   information.Version + "," +
                                   information.Series + "," +
                                   SafeFileName;
          
                    // Sent only after CopyLibrary has returned, so the files are already in the
                    // repository when the notice goes out.
                    LibrarySendMessage.CshapSendMessage(10, title, "BribeLor");


                    return true;
                }
                else //如果已经存在
                {
                    MessageBoxResult result;
                    // With Result left at None the user is asked whether to replace; a preset
                    // value is used as the answer instead, and only OK leads to replacement.
                    if (Result == MessageBoxResult.None)
                    {
                        string messageText = string.Format("{0}, {1} ({2})", information.Title, information.Version, information.Company);
                        result = MessageBoxService.Show(messageText +" "+ UIFrameworkManager.LanguageManager.GetString("BOP_MSG_ALREADY_EXISTS") + Environment.NewLine + UIFrameworkManager.LanguageManager.GetString("BOP_MSG_REPLACE"),
                            UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), null,
                            MessageBoxButton.OKCancel, MessageBoxImage.Exclamation, ButtonType.OK);
                    }                   
                    else
                    {
                        result = Result;
                    }
                    if (result == MessageBoxResult.OK)
                    {
                        if (File.IsExist_Folder(Path.Combine(folder, folderName, information.Title, information.Version)))
                        {
                            // The old version folder is deleted recursively first, so files absent
                            // from the new package do not remain beside it.
                            Directory.Delete(Path.Combine(folder, folderName, information.Title, information.Version), true);
                        }
                        CopyLibrary(OldFullPath, folderName, information, SafeFileName, bUsedZip, unZipPath);

                        // Same format as the install notice but with the update action, marking
                        // that an existing version was replaced.
                        string title = SendMessageAction.NotifyLibraryUpdate + "," +
                        information.Company + "," +
                        information.Title + "," +
                        information.Version + "," +
                        information.Series + "," +
                        SafeFileName;
                       
                        LibrarySendMessage.CshapSendMessage(10, title, "BribeLor");
                      
                        return true;

                    }
                    else
                    {
                        // A declined replacement leaves the installed version as it was and
                        // returns false.
                        return false;
                    }
                }
            }
            else
            {
                // Reached for a Series not in the list when canInstall is false; the message adds
                // the localized not-supported suffix to the library's title, version and company.
                MessageBoxService.Show(information.Title + ", " + information.Version + " (" + information.Company + ")"
                    + UIFrameworkManager.LanguageManager.GetString("PRG_NoSupportLanguage_Suffix") + "\n"
                    + UIFrameworkManager.LanguageManager.GetString("PRG_LIB_CAN_NOT_BE_INSTALLED") + ".",
                    UIFrameworkManager.LanguageManager.GetString("EPT_INFO"), null,
                    MessageBoxButton.OK, MessageBoxImage.Error, ButtonType.Standard);
                if (bUsedZip)
                {
                    Directory.Delete(unZipPath, true);
                }
                return false;
            }    

        }

        private static bool IsFolderName(string name)
        {
            // A usable folder name is non-blank, is not made only of dots and spaces, and has no
            // character from Path.GetInvalidFileNameChars: "v1.2" passes, while ".." trims to
            // empty and "a/b" contains a separator, so both fail.
            return !string.IsNullOrWhiteSpace(name) &&
                   name.Trim().TrimEnd('.').Length > 0 &&
                   name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }

        /// <summary>
        /// Copies the library file into folder/Company/Title/Version under its original file name,
        /// overwriting any file there, then copies the content and LibImages folders that sit
        /// beside the source file.
        /// </summary>
        private void CopyLibrary(string OldFullPath, string folderName, LibraryDeveloper.Interface.ILibraryInformation information, string SafeFileName, bool bUsedZip,string unZipPath)
        {
            Directory.CreateDirectory(Path.Combine(folder, folderName, information.Title, information.Version));

            FilePath = Path.Combine(Path.Combine(folder, folderName, information.Title, information.Version), SafeFileName);
            System.IO.File.Copy(OldFullPath, FilePath, true);

            //复制 content 文件
            string oldContentPath = Path.Combine(Path.GetDirectoryName(OldFullPath), "content");
            string newContentPath = Path.Combine(Path.GetDirectoryName(FilePath), "content");
            // Both subfolders are optional; a package without them installs only the library file.
            if (File.IsExist_Folder(oldContentPath))
            {
                File.CopyDir(oldContentPath, newContentPath);
            }

            //复制 LibImages 文件
            oldContentPath = Path.Combine(Path.GetDirectoryName(OldFullPath), "LibImages");
            newContentPath = Path.Combine(Path.GetDirectoryName(FilePath), "LibImages");
            if (File.IsExist_Folder(oldContentPath))
            {
                File.CopyDir(oldContentPath, newContentPath);
            }

            // The extraction folder is deleted last, because the source file and its content
            // folders may live inside it.
            if (bUsedZip)
            {
                Directory.Delete(unZipPath, true);
            }
        }

        /// <summary>
        /// Returns false for empty arguments, a missing archive, or any exception from the helper,
        /// which is logged and shown; true means DecompressZip returned without throwing.
        /// </summary>
        private bool DeCompresseZipFile(string zipFilePathAndName, string destinationDirectory)
        {
            if (string.IsNullOrEmpty(zipFilePathAndName) || string.IsNullOrEmpty(destinationDirectory))
            {
                return false;
            }

            if (!File.IsExist_File(zipFilePathAndName))
            {
                return false;
            }

            try
            {
                SevenZipHelper zipHelper = new SevenZipHelper(@"7zTool\7za.exe");

                zipHelper.DecompressZip(zipFilePathAndName, destinationDirectory);
            }
            catch (Exception exception)
            {
                ErrorDump.WriteErrorLogMessage(isWriteToErrorLog: true, isShowInWindow: true, titleName: ERROR_TITLE_NAME, textMessage: "DeCompressed Zip File fail", innerException: exception);

                return false;
            }
            return true;
        }
        #endregion  #region 方法
    }
}
