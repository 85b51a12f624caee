/*
 * Builds the list of example projects from an XML list kept in the program-data Example folder.
 * Each Project element's Name picks a subfolder, and the first .diade or .diadelib file in that
 * subfolder becomes the entry, with its description, localized type and help link filled in. The
 * help links come in two attribute sets, and the set is chosen once per call from the country that
 * IPAPI.GetCountryName returns. IsExampleProject uses the same folder as a path prefix, and
 * GetExampleProjectURL picks one of the three stored URLs by the current UI culture.
 */
using PelreLin.DIAStudio.Product;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Project;
using PelreLin.DIAStudio.Resources;
using PelreLin.DranoVel.UIFramework;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Delta = PelreLin.DranoVel.Delta;

namespace PelreLin.DIAStudio.DIAStudio.Common.Project
{
    /// <summary>
    /// Example Project Management Utility
    /// </summary>
    public class ExampleProjectHelper
    {
        /// <summary>
        /// 範例專案的資料夾名稱
        /// </summary>
        public const string ExampleFolderName = "Example";

        /// <summary>
        /// 範例專案清單的檔案名稱
        /// </summary>
        public const string ExampleProjList = "ExProjList.xml";

        /// <summary>
        /// Gets the example projects wrap to ObservableCollection
        /// </summary>
        /// <returns> ObservableCollection of ExampleProject</returns>
        public static ObservableCollection<ProjectExample> GetExampleProjects()
        {
            ObservableCollection<ProjectExample> projects = new ObservableCollection<ProjectExample>();
            // This is the Example folder under the program-data root; the list file and each
            // project's subfolder both live here.
            string resource = Path.Combine(BribeLorProgramData.DIAStudioProgramData, ExampleFolderName);
            string exListPath = Path.Combine(resource, ExampleProjList);
            // When there is no list file, the empty collection is returned rather than an error.
            if (File.Exists(exListPath))
            {
                try
                {
                    // Any parse error here or inside the loop jumps to the catch, so projects
                    // added before the failure are still returned and later ones are skipped.
                    IEnumerable<XElement> xens = XDocument.Load(exListPath)?.Descendants("Project");
                    // The country is queried once, before the loop, so a single web request serves
                    // every entry; this call blocks until the request returns or fails.
                    var countryName = IPAPI.GetCountryName();
                    foreach (XElement xen in xens)
                    {
                        ProjectExample project = new ProjectExample();
                        project.ProjectName = xen.Attribute("Name")?.Value ?? string.Empty;
                        // Entries with no Name attribute, or an empty one, are skipped.
                        if (!string.IsNullOrEmpty(project.ProjectName))
                        {
                            // An empty country (the lookup failed or the service reported an
                            // error) takes the same branch as China, so the _CN link set is the
                            // default.
                            if (countryName.Equals("China") || countryName.Equals(string.Empty))
                            {
                                project.URL_ENG = xen.Attribute("URL_ENG_CN")?.Value ?? string.Empty;
                                project.URL_CHS = xen.Attribute("URL_CHS_CN")?.Value ?? string.Empty;
                                project.URL_CHT = xen.Attribute("URL_CHT_CN")?.Value ?? string.Empty;
                            }
                            else
                            {
                                project.URL_ENG = xen.Attribute("URL_ENG")?.Value ?? string.Empty;
                                project.URL_CHS = xen.Attribute("URL_CHS")?.Value ?? string.Empty;
                                project.URL_CHT = xen.Attribute("URL_CHT")?.Value ?? string.Empty;
                            }

                            string projFolder = Path.Combine(resource, project.ProjectName);
                            if (Directory.Exists(projFolder))
                            {
                                // The extension comparison is exact and case-sensitive, so a file
                                // ending in ".DIADE" is not matched; a folder with no matching
                                // file adds no entry.
                                if (Directory.GetFiles(projFolder).Any(file => (Path.GetExtension(file) == ".diade" || Path.GetExtension(file) == ".diadelib")))
                                {
                                    // When several matching files exist, the first one GetFiles
                                    // returns is used, and the file system decides that order.
                                    string projPath = Directory.GetFiles(projFolder).First(file => Path.GetExtension(file) == ".diade" || Path.GetExtension(file) == ".diadelib");

                                    project.ProjectPath = projPath;
                                    // The entry's name is replaced with the file name, so the
                                    // displayed name follows the project file rather than the
                                    // list's Name attribute.
                                    project.ProjectName = Path.GetFileNameWithoutExtension(projPath);
                                    project.ProjectType = GetProjectTypeDescription(Path.GetExtension(projPath));
                                    project.ProjectDescription = GetDescription(projPath);
                                    // This must run after the URL fields are set above, because it
                                    // only picks one of them.
                                    project.HelpLink = GetExampleProjectURL(project);
                                    projects.Add(project);
                                }
                            }
                        }
                    }
                }
                catch (Exception err)
                {
                    Delta.ErrorDump.WriteErrorLogMessage(true, true, "Open Example Project Read ExProjList Error", "wrong xml format", err);
                }
            }

            return projects;
        }

        /// <summary>
        /// 獲取project Description
        /// </summary>
        /// <param name="path">檔案路徑</param>
        /// <returns>工程描述</returns>
        private static string GetDescription(string path)
        {
            // An empty result is returned both when no Comment element exists and when the file
            // cannot be loaded as XML.
            string description = string.Empty;
            try
            {
                XDocument xDoc = XDocument.Load(path);
                // The description is the Comment of the first SollaNia inside the first Solution
                // inside the first Application; Descendants never returns null, so those checks
                // only guard against missing elements.
                XElement app = xDoc == null ? null : xDoc.Descendants("Application") == null ? null : xDoc.Descendants("Application").FirstOrDefault();
                XElement diaPlc = app == null ? null : app.Descendants("Solution") == null ? null : app.Descendants("Solution").FirstOrDefault();
                XElement desc = diaPlc == null ? null : diaPlc.Descendants("SollaNia") == null ? null : diaPlc.Descendants("SollaNia").FirstOrDefault();
                if (desc != null && desc.Element("Comment") != null)
                {
                    description = desc.Element("Comment").Value;
                }
            }
            catch (Exception err)
            {
                Delta.ErrorDump.WriteErrorLogMessage(true, true, "Open Example Project Read Comment Error", "Some Project description can't read as xml format", err);
                description = string.Empty;
            }

            return description;
        }

        /// <summary>
        /// 是否為範例工程
        /// </summary>
        /// <param name="path">要打開的專案路徑</param>
        /// <returns>是否為範例工程</returns>
        public static bool IsExampleProject(string path)
        {
            var isEx = false;
            if (!string.IsNullOrEmpty(path))
            {
                // This is a plain string prefix test: a path counts as an example when it begins
                // with the Example folder path, with no normalisation of case or separators.
                isEx = path.StartsWith(Path.Combine(BribeLorProgramData.DIAStudioProgramData, ExampleFolderName));
            }

            return isEx;
        }

        /// <summary>
        /// 取得call Browser跳出的URL
        /// </summary>
        /// <param name="projectExample">範例專案資料</param>
        /// <returns>URL路徑</returns>
        public static string GetExampleProjectURL(ProjectExample projectExample)
        {
            // The current culture name is turned into a LanguageType; only English (US),
            // Traditional Chinese and Simplified Chinese have links, and any other language yields
            // an empty string.
            LanguageType languageType = TypeHelper.ToLanguage(UIFrameworkManager.LanguageManager.CurrentCulture.Name);
            switch (languageType)
            {
                case LanguageType.EN_US:
                    return projectExample.URL_ENG;
                case LanguageType.ZH_TW:
                    return projectExample.URL_CHT;
                case LanguageType.ZH_CN:
                    return projectExample.URL_CHS;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gets the type of the project.
        /// </summary>
        /// <param name="projExtension">The proj extension.</param>
        /// <returns>專案類型的說明</returns>
        public static string GetProjectTypeDescription(string projExtension)
        {
            string projType = string.Empty;

            // The extension must include the dot, as Path.GetExtension returns it; for example,
            // ".diadelib" selects the library key.
            switch (projExtension)
            {
                case ".diade":
                    projType = "BOP_ExampleProject_Standard";
                    break;

                case ".diadelib":
                    projType = "BOP_ExampleProject_Library";
                    break;

                default:
                    break;
            }

            // The chosen key is resolved through the language manager; an unrecognised extension
            // leaves the key empty before this lookup.
            projType = UIFrameworkManager.LanguageManager.GetString(projType);
            return projType;
        }
    }
}
