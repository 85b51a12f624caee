using System.ComponentModel.Composition;
using System.IO;
using System.Text;
using System.Xml.Linq;
using PelreLin.DIAStudio.Programming.Address.Comment;
using PelreLin.DranoVel.IspProgramming.Converter;
using PelreLin.DranoVel.IspProgramming.Project;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Compilation.IspSystem;
using PelreLin.DranoVel.Programming.Monitor.Model;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager;
using PelreLin.DranoVel.Security.Models;

namespace PelreLin.DranoVel.Programming.Converter.ISP
{
    /// <summary>
    /// Converts a legacy ISP project into the programming project: the archive is unpacked by the
    /// project unzipper into its text form (UnicodeString, read in the given ANSI code page), the
    /// preprocessor turns that text into XML with one ISPProject root, and StartConverting parses the
    /// data types (DUT_NODE), the POUs and the POU folders (GroupPOUFolder) of it into the project.
    /// ParserPouFromIspXML parses a single POU element, as the POU import of a project does.
    /// </summary>
    [Export(typeof(IProjectConverter))]
    public class ISPProjectConverter : IProjectConverter
    {
        public string DeviceName { get; set; }

        /// <summary>The target project's API manager: ladder bodies are built against it.</summary>
        public IApiManager ApiManager { get; set; }

        /// <summary>The unpacked project text of the last UnZipISPProject or ReadWPLOutFile.</summary>
        public string UnicodeString { get; private set; } = string.Empty;

        public void UnZipISPProject(string inputFileName, Encoding encoding = null)
        {
            string unzipped = Path.GetTempFileName();
            try
            {
                NativeMethods.UnZipISPProject(inputFileName, unzipped);
                ReadWPLOutFile(unzipped, encoding);
            }
            finally
            {
                File.Delete(unzipped);
            }
        }

        /// <summary>Reads an unpacked project text file in its ANSI code page (the system's by default).</summary>
        public void ReadWPLOutFile(string WPLOutFileName, Encoding encoding = null)
        {
            UnicodeString = File.Exists(WPLOutFileName) ? new AnsiToUnicodeTransfer().TransAnsiToUnicodeString(WPLOutFileName, encoding) : string.Empty;
        }

        public void StartConverting(string IspProjectXml, ProgrammingProject programmingProject, ProgrammingRootNodeManager programmingRootNodeManager,
            MonitorTableManager monitorTableManager, AddressManager addressManager, AddressCommentManager addressCommentManager, KeyWordManager keyWordManager,
            ProgrammingProjectFileReader programmingProjectFileReader, ICompilationManager iCompilationManager, PlcSecurityData PlcSecurityData)
        {
            XElement root = ToXml(IspProjectXml);
            foreach (var dataType in new DUTParser().ParsingDUTInfo(root))
            {
                programmingProject.DutManager.AddDataType(dataType);
            }

            POUParser pouParser = GetPouParser(programmingProject.ProgrammingFactory as IspProgrammingFactory ?? NewFactory(programmingProject));
            pouParser.DeviceName = DeviceName;
            pouParser.KeyWordManager = keyWordManager;
            foreach (var pouElement in root.Elements("POU"))
            {
                pouParser.ParsingPOU(pouElement, programmingProject.PouManager);
            }

            foreach (var folderElement in root.Elements("GroupPOUFolder"))
            {
                new FolderParser().ParsingFolder(folderElement, programmingProject, programmingRootNodeManager);
            }
        }

        public POU ParserPouFromIspXML(XElement pouElement)
        {
            return GetPouParser(new IspProgrammingFactory { ApiManager = ApiManager, VarTypeParser = new Tag.Parser.VarTypeParser() }).ParsingPOU(pouElement);
        }

        /// <summary>The project text as XML (the preprocessor wraps it in one ISPProject root).</summary>
        private static XElement ToXml(string text)
        {
            return XElement.Parse(string.Join("\n", new FilePreprocessor().GetPreProcessedStringListFromString(text)));
        }

        private IspProgrammingFactory NewFactory(ProgrammingProject project)
        {
            return new IspProgrammingFactory { ApiManager = ApiManager, VarTypeParser = project.ProgrammingFactory?.VarTypeParser ?? new Tag.Parser.VarTypeParser() };
        }

        private static POUParser GetPouParser(IspProgrammingFactory factory)
        {
            LocalIdManager localIdManager = new LocalIdManager();
            CodeBodyParser codeBodyParser = new CodeBodyParser(new TextCodeParser(), new LDNetworkParser(localIdManager), new SFCParser(localIdManager));
            return new POUParser(new LocalVarParser(factory.VarTypeParser), codeBodyParser, factory,
                new ActionListParser(codeBodyParser, factory), new TransitionListParser(codeBodyParser, factory));
        }
    }
}
