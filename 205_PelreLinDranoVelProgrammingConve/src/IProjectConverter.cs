/*
 * Declares the contract for a project converter: a device name, two file-loading steps that each
 * take an optional encoding, and a conversion step that receives project XML together with the
 * project, tree-node, monitor, address, comment, keyword, reader, compilation and security objects
 * it is to work with.
 */
using System.Text;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Address.Comment;
using PelreLin.DIAStudio.Programming.Address.Comment;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Monitor.Model;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager;
using PelreLin.DranoVel.Programming.Compilation.IspSystem;
using PelreLin.DranoVel.Security.Models;

namespace PelreLin.DranoVel.Programming.Converter
{
    public interface IProjectConverter
    {
        string DeviceName { get; set; }
        /// <summary>
        /// The encoding defaults to null; what null selects is left to each implementation.
        /// </summary>
        void ReadWPLOutFile(string WPLOutFileName, Encoding encoding = null);

        void UnZipISPProject(string inputFileName, Encoding encoding = null);


        void StartConverting(string IspProjectXml,
            PelreLin.DranoVel.Programming.Project.ProgrammingProject programmingProject,
            ProgrammingRootNodeManager programmingRootNodeManager,
            MonitorTableManager monitorTableManager,
            AddressManager addressManager,
            AddressCommentManager addressCommentManager,
            KeyWordManager keyWordManager,
            ProgrammingProjectFileReader programmingProjectFileReader,
            ICompilationManager iCompilationManager,
            PlcSecurityData PlcSecurityData);
    }
}
