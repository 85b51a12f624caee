/*
 * Part of the AS device class, covering library setup, tag-name checks, event forwarding and
 * project loading. It loads two named system libraries into the library manager and validates tag
 * names against a pattern and the keyword manager. It forwards editor-open and library-change
 * events to the view managers and the toolbox, and reports project edits as a device data change.
 * It lists device series names and builds the project file reader, whose instruction-existence
 * callback is answered by checking the compare-command manager and then the API library.
 */
using PelreLin.DranoVel.Auxiliary;
using PelreLin.DranoVel.Communication;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.PLC.Devices;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Programming;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Address.View;
using PelreLin.DranoVel.Programming.Compilation;
using PelreLin.DranoVel.Programming.Compilation.Function.Compile;
using PelreLin.DranoVel.Programming.Library;
using PelreLin.DranoVel.Programming.Library.Api;
using PelreLin.DranoVel.Programming.Library.Function;
using PelreLin.DranoVel.Programming.LibraryDeveloper;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Base;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Event;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using PelreLin.DranoVel.Programming.Monitor;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Security;
using PelreLin.DranoVel.Security.UI;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Parser;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules;
using PelreLin.DranoVel.UIFramework.Modules.Compare;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.VariableTable;
using DevExpress.Xpf.Diagram;
using Microsoft.CodeAnalysis;
using Microsoft.VisualStudio.Threading;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using PelreLin.DranoVel.PLC;
using Language = PelreLin.DranoVel.Programming.Utility.Language;

namespace PelreLin.DranoVel.PLC
{
    public partial class AS : PLCDeviceBase, IGnuCCompile, IBuildEvent, IDisposable, IFindReplace, IBatchReplaceRegister, IUpdateItemsCheckStatusAndCodeUsage
    {
        public void LoadSystemLibrary()
        {
            // Nothing is loaded unless the repository exists and holds at least one entry; the
            // null-conditional chain makes a missing repository fall through without an exception.
            if (libraryRepository?.LibraryRepositories?.Any() == true)
            {
                ILibraryObject dl_Hvac = null;
                ILibraryObject dl_Standard = null;
                // The two libraries are looked up independently, so either one can be added
                // without the other.
                if (libManager.FindSysLibrary("DL_HVAC", out dl_Hvac))
                {
                    libManager.AddSystemLibrary(dl_Hvac);
                }
                if (libManager.FindSysLibrary("DL_Standard", out dl_Standard))
                {
                    libManager.AddSystemLibrary(dl_Standard);
                }
                // The notification is raised whenever the repository check passed, even if neither
                // library was found and nothing was added.
                libManager.LibModifiedNotify();
            }
        }

        private bool CheckTagNameIsAvaiable(string tagName)
        {
            // The pattern only matches a name made entirely of characters in the range U+4E00 to
            // U+9FA5, so a name mixing those characters with others is not rejected here and goes
            // on to the keyword check.
            string invalidCharsPattern = "^[\\u4E00-\\u9fa5]+$";
            if (Regex.IsMatch(tagName, invalidCharsPattern))
                return false;

            // The keyword manager decides the result for every name that passes the pattern check.
            return ProgrammingProjectFunction.KeyWordManager.IsValidObjectName(tagName);
        }

        void CLangResourceManager_OpenProgramEditor(POU pou)
        {
            // The null-conditional chain makes this a no-op when the project function or its C
            // resource view manager is not set.
            ProgrammingProjectFunction?.CResourceViewManager?.OnCResourceEditor(pou);
        }

        private void LibraryManagerDataModifiedHandler(object sender, LibraryModifiedEventArgs args)
        {
            // The toolbox is rebuilt only when the event asks for a UI update; other library
            // modifications are ignored here.
            if (args.bNeedToUpdateUI)
                UpdateLibraryToolBox();
        }

        void test()
        {
            // Indexes the first library's first and second nodes directly, so it assumes at least
            // one library with at least two nodes; the casts yield null for nodes that are not
            // LibraryItem.
            LibraryItem item = ProgrammingProjectFunction.ProgrammingProject.LibraryManager.Libraries[0].Nodes[0] as LibraryItem;
            item.DoubleClick += () =>
            {
                Tag.DataType data1 = new Tag.DataType("dut1", new StructType(), AccessSpecifier.ACCESS_SPECIFIER_LIBRARY, false);
                ProgrammingProjectFunction.DutViewManager.OnOpenDutEditor(data1);
            };
            // The POU is created once, when handlers are attached, and the same instance is reused
            // on every double-click.
            Programming.Project.Type.POU testPou = ProgrammingProjectFunction.ProgrammingProject.ProgrammingFactory.GetPOU("fb1", PouType.FUNCTION_BLOCK, Language.ProgrammingLanguage.SFC);
            LibraryItem ladderItem = ProgrammingProjectFunction.ProgrammingProject.LibraryManager.Libraries[0].Nodes[1] as LibraryItem;
            ladderItem.DoubleClick += () =>
            {
                ProgrammingProjectFunction.PouViewManager.OnProgrammingEditor(testPou);
            };
        }

        protected virtual List<string> GetDeviceType(string DeviceGroup = "", string DeviceType = "", List<string> extendLibrary = null)
        {
            // Only an empty string selects the default; a null group or type is passed through to
            // the DDF manager unchanged.
            if (DeviceGroup == string.Empty)
            {
                DeviceGroup = DDF.Product.ProdCategory.ToString();
            }
            if (DeviceType == string.Empty)
            {
                DeviceType = DDF.Product.ProdSeries;
            }
            // ToList gives a mutable copy so extra names can be appended without touching the
            // manager's sequence.
            var l = DdfManager.GetSeriesNames(DeviceGroup, DeviceType).ToList();
            if (extendLibrary != null)
            {
                // Extra names are appended in order, skipping any already present; for example,
                // base ["B"] with extendLibrary ["A","B"] yields ["B","A"].
                foreach (var element in extendLibrary)
                {
                    if (!l.Contains(element))
                        l.Add(element);
                }
            }
            return l;
        }

        protected void ProgrammingModifiedEvent(object sender, ProjectModifiedEventArgs args)
        {
            // Any project modification is reported as a change to this device, keyed by the device
            // name.
            OnDataChanged(this.Name, SourceId.Device);
        }
        ProgrammingProjectFileReader GetProjectReader()
        {
            var dataTypeReader = new InitialValueReader();
            var varTypeReader = new VarTypeReader();
            // The variable and var-type readers refer to each other, so the variable reader is
            // built with the var-type reader first and the back reference is assigned on the next
            // line; the POU, data-type and global-variable readers below receive these shared
            // instances.
            var variableReader = new VariableReader(dataTypeReader) { VarTypeReader = varTypeReader };
            varTypeReader.VariableReader = variableReader;
            var textCodeReader = new TextCodeReader();
            var pouInterfaceReader = new PouInterfaceReader(variableReader, varTypeReader);
            var pouReader = new PouReader(textCodeReader, pouInterfaceReader);
            var projectReader = new ProgrammingProjectFileReader(ProgrammingProjectFunction.ProgrammingProject.ProgrammingFactory, pouReader, new DataTypeReader(varTypeReader, dataTypeReader), new TaskReader(), new GlobalVarWorkSheetReader(variableReader),
                                                      new ActionReader(textCodeReader, variableReader), new TransitionReader(textCodeReader, variableReader), new MethodReader(pouReader), new ContentHeaderReader(), new FileHeaderReader(), new FbInstanceReader(), variableReader)
            {
                TaskFileReader = ProgrammingProjectFunction.TaskFileReader
            };
            // Subscribing only when no handler is attached yet keeps repeated calls from
            // registering IsInstructionExist more than once.
            if (projectReader.GraphicLangIsInstructionExistEventCount == 0)
            {
                projectReader.OnIsInstructionExistEvent += new IsInstructionExistHandler(IsInstructionExist);
            }
            return projectReader;
        }

        bool IsInstructionExist(string instructionName)
        {
            var res = false;
            ProgrammingApi pdefaultApi = null;
            // Compare instructions are checked first; a non-empty instruction string counts as
            // found, and only otherwise is the API library searched.
            if (LibraryFunction.CompareCommandManager.TryGetCompareInstructionByInstructionName(instructionName) != string.Empty)
            {
                res = true;
            }
            else if (LibraryFunction.ApiLibraryManager.TryGetProgrammingApiByName(instructionName, out pdefaultApi))
            {
                res = true;
            }
            return res;
        }
    }
}
