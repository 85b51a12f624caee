/*
 * Decrypts a library file into XML, finds its project element under Solution/SollaNia (trying a
 * second location when the first is absent), and hands that element to the shared
 * ProgrammingProjectFileReader to fill a ProgrammingProject. The two ReadFromFile overloads then
 * stamp the library's NameSpace onto global variable sheets, variables, function block POUs,
 * function POUs and data types. They also make the variable sheets read-only and set lock and
 * rename flags according to whether the library is a system library. The first overload builds a
 * new ProgrammingLibrary, while the second overload and UpdateInfoFromFile refresh an existing one
 * by calling UpdateLibraryInformation before Update. When SupportNamespace is set, type references
 * in the XML are prefixed with the namespace before parsing.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Base;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Security.Cryption;

namespace PelreLin.DranoVel.Programming.Project.Library
{
    /// <summary>
    /// Reads encrypted library files into programming projects.
    /// </summary>
    public class ProgrammingLibraryReader
    {
        #region Attribute

        /// <summary>
        /// When true and the library declares a non-empty NameSpace, the ReadFromFile overloads
        /// rewrite Derived names and instanced Block type names in the XML before parsing. It
        /// defaults to false, so no rewriting happens unless a caller sets it, and
        /// UpdateInfoFromFile ignores it.
        /// </summary>
        public bool SupportNamespace { get; set; }

        /// <summary>
        /// Does the XML-to-object parsing for all three methods; this class only locates the
        /// project element and adjusts names and flags around that call.
        /// </summary>
        private ProgrammingProjectFileReader projectReader;

        #endregion

        #region Constructor

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="projectReader"></param>
        public ProgrammingLibraryReader(ProgrammingProjectFileReader projectReader)
        {
            // Stored as given; a null reader only fails later, at the LoadFileIntoProject call
            // once a project element has been found.
            this.projectReader = projectReader;
        }

        #endregion

        #region Method

        /// <summary>
        /// Loads a file into a ProgrammingProject.
        /// </summary>
        /// <param name="filePath">库文件路径</param>
        /// <param name="project"></param>
        public ProgrammingLibrary ReadFromFile(string filePath, ProgrammingProject project, ILibRepositoryManager libraryRepository, bool isSystemLibrary = false)
        {
            // The document is assumed to decrypt to a Root with Solution and SollaNia elements.
            // Those lookups are not null-guarded, so a different layout throws a
            // NullReferenceException.
            XDocument libraryDocument = CryptionService.DecryptXml(filePath);
            XElement body = libraryDocument.Root.Element("Solution").Element("SollaNia");
            // The information element feeds LibraryInformation.ParseXml; if it is absent, ParseXml
            // receives null.
            XElement head = body.Element("information");

            ///读取工程项目
            XElement mainDoc = body.Element("Device")?.Element("project");

            #region System Library读取

            //System Library的File结构不一样，因此针对System Library特别处理
            if (mainDoc == null)
            {
                // If neither path exists, mainDoc stays null: nothing is loaded into the project,
                // and the returned library gets a null folder layout.
                mainDoc = body.Element("Device")?.Element("Programming")?.Element("VfdProgramming")?.Element("project");
            }

            #endregion

            XElement folderLayout = mainDoc?.Element("FolderLayout");
            // Metadata comes from the head element rather than the project body, so NameSpace is
            // known before loading and can drive the XML rewriting below.
            ILibraryInformation library = new LibraryInformation();
            library.ParseXml(head);
            library.FilePath = filePath;
            ///是否是系统库
            library.CanNotUninstall = isSystemLibrary;

            if (mainDoc != null)
            {
                //文档转换（并非所有PLCopen文档都支持Namespace）
                if (SupportNamespace && !string.IsNullOrEmpty(library.NameSpace))
                {
                    // First() throws InvalidOperationException when the project has no POUs
                    // element. Only Derived elements under that first POUs element are renamed,
                    // and each of them must carry a Name attribute.
                    foreach (var derived in mainDoc.Descendants(PLCopenXMLTag.POUs).First().Descendants(PLCopenXMLTag.Derived))
                    {
                        // The prefix is applied to the XML before LoadFileIntoProject parses it,
                        // so the loaded objects see the qualified names. An empty NameSpace leaves
                        // the names unprefixed.
                        derived.Attribute(PLCopenXMLTag.Name).Value = library.NameSpace + "." + derived.Attribute(PLCopenXMLTag.Name).Value;
                    }

                    foreach (var block in mainDoc.Descendants(PLCopenXMLTag.Block).Where(x => x.Attribute(PLCopenXMLTag.InstanceName) != null))
                    {
                        // Only blocks that carry an InstanceName attribute get the prefix. For
                        // example, with NameSpace "MyLib", a block whose TypeName is "TON" becomes
                        // "MyLib.TON". Each such block must also carry a TypeName attribute.
                        block.Attribute(PLCopenXMLTag.TypeName).Value = library.NameSpace + "." + block.Attribute(PLCopenXMLTag.TypeName).Value;
                    }
                }

                // Runs after the rewrite so the parsed objects see the prefixed names;
                // isSystemLibrary is passed through to the reader unchanged.
                projectReader.LoadFileIntoProject(project, mainDoc, isSystemLibrary);
                // Without a namespace, none of the flags below are set, so sheets and POUs keep
                // whatever state the reader gave them.
                if (!string.IsNullOrEmpty(library.NameSpace))
                {
                    // Covers every global variable sheet the project holds after loading.
                    foreach (var globalVarWorkSheet in project.GlobalVarManager.GlobalVarWorkSheetList)
                    {
                        globalVarWorkSheet.IsReadOnly = true;
                        globalVarWorkSheet.NameSpace = library.NameSpace;
                        foreach (var variable in globalVarWorkSheet.VariableWorkSheet)
                        {
                            variable.NameSpace = library.NameSpace;

                            // System-library variables are permanently locked and cannot be
                            // renamed, while user-library variables are explicitly made renamable.
                            if (isSystemLibrary)
                            {
                                variable.IsDeltaLib = true;
                                variable.ForeverLock = true;
                                variable.IsEnableRename = false;
                            }
                            else
                            {
                                variable.IsEnableRename = true;
                            }
                        }
                    }
                    foreach (var fbPou in project.PouManager.GetFbPouList())
                    {
                        fbPou.NameSpace = library.NameSpace;
                        // Only the POU's variable sheet is made read-only, so in a user library
                        // the POU itself can still be renamed.
                        fbPou.GetVarWorkSheet().IsReadOnly = true;

                        if (isSystemLibrary)
                        {
                            fbPou.IsDeltaLib = true;
                            fbPou.ForeverLock = true;
                            fbPou.IsEnableRename = false;
                        }
                        else
                        {
                            fbPou.IsEnableRename = true;
                        }
                    }
                    // Function POUs receive the same namespace, read-only sheet and flags as
                    // function blocks.
                    foreach (var funcPou in project.PouManager.GetFunctionPouList())
                    {
                        funcPou.NameSpace = library.NameSpace;
                        funcPou.GetVarWorkSheet().IsReadOnly = true;

                        if (isSystemLibrary)
                        {
                            funcPou.IsDeltaLib = true;
                            funcPou.ForeverLock = true;
                            funcPou.IsEnableRename = false;
                        }
                        else
                        {
                            funcPou.IsEnableRename = true;
                        }
                    }
                    // Data types get no read-only setting here; only the namespace and the lock
                    // and rename flags are set.
                    foreach (var dataType in project.DutManager.DataTypeList)
                    {
                        dataType.NameSpace = library.NameSpace;

                        if (isSystemLibrary)
                        {
                            dataType.IsDeltaLib = true;
                            dataType.ForeverLock = true;
                            dataType.IsEnableRename = false;
                        }
                        else
                        {
                            dataType.IsEnableRename = true;
                        }
                    }
                }
                // Assigned even when NameSpace is empty, but only when a project element was
                // found.
                project.NameSpace = library.NameSpace;
            }

            // The third constructor argument is always null here.
            return new ProgrammingLibrary(library, project, null, folderLayout);
        }

        /// <summary>
        /// Reloads an existing library from its stored FilePath into the given project, following
        /// the same steps as the first overload. Results are written back into library instead of a
        /// new object being returned, and CanNotUninstall is not set on the parsed information.
        /// </summary>
        public void ReadFromFile(ProgrammingLibrary library, ProgrammingProject project, bool isSystemLibrary = false)
        {
            XDocument libraryDocument = CryptionService.DecryptXml(library.FilePath);
            XElement body = libraryDocument.Root.Element("Solution").Element("SollaNia");
            XElement head = body.Element("information");

            ///读取工程项目
            XElement mainDoc = body.Element("Device")?.Element("project");

            #region System Library读取

            //System Library的File结构不一样，因此针对System Library特别处理
            if (mainDoc == null)
            {
                mainDoc = body.Element("Device")?.Element("Programming")?.Element("VfdProgramming")?.Element("project");
            }

            #endregion

            XElement folderLayout = mainDoc?.Element("FolderLayout");
            ILibraryInformation currentLib = new LibraryInformation();
            currentLib.ParseXml(head);
            // The library's own path is copied into the freshly parsed information so that
            // UpdateLibraryInformation carries it over.
            currentLib.FilePath = library.FilePath;

            if (mainDoc != null)
            {
                //文档转换（并非所有PLCopen文档都支持Namespace）
                if (SupportNamespace && !string.IsNullOrEmpty(currentLib.NameSpace))
                {
                    foreach (var derived in mainDoc.Descendants(PLCopenXMLTag.POUs).First().Descendants(PLCopenXMLTag.Derived))
                    {
                        derived.Attribute(PLCopenXMLTag.Name).Value = currentLib.NameSpace + "." + derived.Attribute(PLCopenXMLTag.Name).Value;
                    }

                    foreach (var block in mainDoc.Descendants(PLCopenXMLTag.Block).Where(x => x.Attribute(PLCopenXMLTag.InstanceName) != null))
                    {
                        block.Attribute(PLCopenXMLTag.TypeName).Value = currentLib.NameSpace + "." + block.Attribute(PLCopenXMLTag.TypeName).Value;
                    }
                }

                projectReader.LoadFileIntoProject(project, mainDoc, isSystemLibrary);
                if (!string.IsNullOrEmpty(currentLib.NameSpace))
                {
                    foreach (var globalVarWorkSheet in project.GlobalVarManager.GlobalVarWorkSheetList)
                    {
                        globalVarWorkSheet.IsReadOnly = true;
                        globalVarWorkSheet.NameSpace = currentLib.NameSpace;
                        foreach (var variable in globalVarWorkSheet.VariableWorkSheet)
                        {
                            variable.NameSpace = currentLib.NameSpace;

                            if (isSystemLibrary)
                            {
                                variable.IsDeltaLib = true;
                                variable.ForeverLock = true;
                                variable.IsEnableRename = false;
                            }
                            else
                            {
                                variable.IsEnableRename = true;
                            }
                        }
                    }
                    foreach (var fbPou in project.PouManager.GetFbPouList())
                    {
                        fbPou.NameSpace = currentLib.NameSpace;
                        fbPou.GetVarWorkSheet().IsReadOnly = true;

                        if (isSystemLibrary)
                        {
                            fbPou.IsDeltaLib = true;
                            fbPou.ForeverLock = true;
                            fbPou.IsEnableRename = false;
                        }
                        else
                        {
                            fbPou.IsEnableRename = true;
                        }
                    }
                    foreach (var funcPou in project.PouManager.GetFunctionPouList())
                    {
                        funcPou.NameSpace = currentLib.NameSpace;
                        funcPou.GetVarWorkSheet().IsReadOnly = true;

                        if (isSystemLibrary)
                        {
                            funcPou.IsDeltaLib = true;
                            funcPou.ForeverLock = true;
                            funcPou.IsEnableRename = false;
                        }
                        else
                        {
                            funcPou.IsEnableRename = true;
                        }
                    }
                    foreach (var dataType in project.DutManager.DataTypeList)
                    {
                        dataType.NameSpace = currentLib.NameSpace;

                        if (isSystemLibrary)
                        {
                            dataType.IsDeltaLib = true;
                            dataType.ForeverLock = true;
                            dataType.IsEnableRename = false;
                        }
                        else
                        {
                            dataType.IsEnableRename = true;
                        }
                    }
                }
                project.NameSpace = currentLib.NameSpace;
            }

            // Information is updated before the project and folder layout. Update is still called
            // when no project element was found, in which case folderLayout is null.
            library.UpdateLibraryInformation(currentLib);
            library.Update(project, folderLayout);
        }

        /// <summary>
        /// Refreshes a library's information and project content from its file with lighter
        /// processing. It does no namespace rewriting of the XML and always loads as a non-system
        /// library. Only function block POUs and data types receive the namespace, with no
        /// read-only, lock or rename flags set.
        /// </summary>
        public void UpdateInfoFromFile(ProgrammingLibrary library, ProgrammingProject project)
        {
            XDocument libraryDocument = CryptionService.DecryptXml(library.FilePath);
            string tempPath = library.FilePath;
            // When decryption returns null, neither the information nor the project of library is
            // touched.
            if (libraryDocument != null)
            {

                XElement body = libraryDocument.Root.Element("Solution").Element("SollaNia");
                XElement head = body.Element("information");

                ///读取工程项目
                XElement mainDoc = body.Element("Device")?.Element("project");


                #region System Library读取

                //System Library的File结构不一样，因此针对System Library特别处理
                if (mainDoc == null && body.Descendants("project").Any())
                {
                    // Unlike the ReadFromFile overloads, this falls back to the first project
                    // element anywhere below SollaNia, in document order, rather than to a fixed
                    // path.
                    mainDoc = body.Descendants("project").First();
                }

                #endregion

                XElement folderLayout = mainDoc?.Element("FolderLayout");
                ILibraryInformation tempLibrary = new LibraryInformation();
                tempLibrary.ParseXml(head);

                if (mainDoc != null)
                {
                    projectReader.LoadFileIntoProject(project, mainDoc, false);
                    // Global variables, function POUs and project.NameSpace are left as the reader
                    // set them.
                    if (!string.IsNullOrEmpty(tempLibrary.NameSpace))
                    {
                        foreach (var fbPou in project.PouManager.GetFbPouList())
                        {
                            fbPou.NameSpace = tempLibrary.NameSpace;
                        }

                        foreach (var dataType in project.DutManager.DataTypeList)
                        {
                            dataType.NameSpace = tempLibrary.NameSpace;
                        }
                    }
                    // FilePath is copied only when a project element was found; otherwise the
                    // information passed on gets no path from this method.
                    tempLibrary.FilePath = tempPath;
                }

                // Runs whether or not a project element was found, so head information is applied
                // even when nothing was loaded into the project.
                library.UpdateLibraryInformation(tempLibrary);
                library.Update(project, folderLayout);
            }
        }

        #endregion

    }
}
