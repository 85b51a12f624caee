using System;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility.EventArg;

namespace PelreLin.DranoVel.Programming.Compilation
{
    /// <summary>
    /// The interface defined the features for compilation manager of native c
    /// </summary>
    public interface ICCompilationManager
    {
        /// <summary>
        /// Gets or sets the show out put.
        /// </summary>
        bool ShowOutPut { get; set; }

        /// <summary>
        /// Gets or sets the clear msg before start.
        /// </summary>
        bool ClearMsgBeforeStart { get; set; }

        /// <summary>
        /// Gets or sets the show compiling message.
        /// </summary>
        bool ShowCompilingMessage { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is compiling.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is compiling; otherwise, <c>false</c>.
        /// </value>
        bool IsCompiling { get; }


        /// <summary>
        /// Gets a value indicating whether this instance is compiled.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is compiled; otherwise, <c>false</c>.
        /// </value>
        bool IsCompiled { get; }
        /// <summary>
        /// Gets a value indicating whether [contain debug info].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [contain debug info]; otherwise, <c>false</c>.
        /// </value>
        bool ContainDebugInfo { get; }

        /// <summary>
        /// Gets the extracted result for execution
        /// </summary>
        /// <value>
        /// The extracted result.
        /// </value>
        byte[] ExecutionCode { get; set; }

        /// <summary>
        /// Gets the extracted result for Data
        /// </summary>
        /// <value>
        /// The extracted result.
        /// </value>
        byte[] DataCode { get; set; }


        /// <summary>
        /// Gets the extrated resut for source code
        /// </summary>
        /// <value>
        /// The extracted result.
        /// </value>
        byte[] SourceCode { get; set; }

        /// <summary>
        /// Gets or sets the compilation result.
        /// </summary>
        /// <value>
        /// The compilation result.
        /// </value>
        byte[] InitialValueByteArray { get; set; }

        /// <summary>
        /// Gets the original check sum of initial value.
        /// </summary>
        byte[] GetInitialValueCheckSum();

        /// <summary>
        /// Generates the download initial value byte array.
        /// </summary>
        void GenerateDownloadInitialValueByteArray();

        /// <summary>
        /// Backs up the compilation result.
        /// </summary>
        void BackUpCompilationResult();

        /// <summary>
        /// Restores the compilation result.
        /// </summary>
        void RestoreCompilationResult();


        /// <summary>
        /// Gets the new check sum of the execution code.
        /// </summary>
        uint GetExeCodeNewCheckSum();

        /// <summary>
        /// Gets the check sum of initial value.
        /// </summary>
        ushort GetDataCodeCheckSum();

        /// <summary>
        /// Generates the new execution code with extra information in header part.
        /// </summary>
        byte[] GenerateExecutionCodeWithHeader(byte[] initialValueByteArray);

        /// <summary>
        /// Appends the XML.
        /// </summary>
        /// <param name="source">The source.</param>
        void AppendXml(XElement source);

        /// <summary>
        /// Parses the XML.
        /// </summary>
        /// <param name="source">The source.</param>
        void ParseXml(XElement source);

        /// <summary>
        /// Compiles this instance.
        /// </summary>    
        void Compile(Action continueWith);

        /// <summary>
        /// Compiles this instance.
        /// </summary>
        void Compile();

        /// <summary>
        /// Checks this instance.
        /// </summary>
        void Check();

        /// <summary>
        /// Alls the check.
        /// </summary>
        void AllCheck();


        /// <summary>
        /// Clean up all the temp things.
        /// </summary>
        void Dispose();

        /// <summary>
        /// Programs the modified.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PelreLin.DranoVel.Programming.Utility.EventArg.ProjectModifiedEventArgs"/> instance containing the event data.</param>
        void ProgramModified(object sender, ProjectModifiedEventArgs e);

        /// <summary>
        /// Determines whether [is valid execution length].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is valid execution length]; otherwise, <c>false</c>.
        /// </returns>
        bool IsValidExecutionLength();


        /// <summary>
        /// Determines whether [is valid source length].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is valid source length]; otherwise, <c>false</c>.
        /// </returns>
        bool IsValidSourceLength();

    }

}
