/*
 * Loads the HVAC and Standard system libraries, validates tag names, turns a device's category and
 * series into a list of series names, builds the chain of readers that parses a programming
 * project file, and reports whether an instruction name is known. The project reader built by
 * GetProjectReader calls back into IsInstructionExist, so instruction lookups made while parsing
 * go through this device's compare-instruction and API libraries. Library change events lead to a
 * toolbox refresh, and programming change events are reported through OnDataChanged.
 */
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Interface;
using PelreLin.DranoVel.Programming.Compilation;
using PelreLin.DranoVel.Programming.Compilation.Function.Compile;
using PelreLin.DranoVel.Programming.Library.Api;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Tag.Parser;
using PelreLin.DranoVel.UIFramework;
using System;
using StructType = PelreLin.DranoVel.Tag.Type.StructType;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PelreLin.DranoVel.PLC.Devices;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Base;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Event;
using PelreLin.DranoVel.Utility;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using System.Windows.Controls;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Product.Device;
using System.Text.RegularExpressions;
using PelreLin.DranoVel.Common.Utility;
using PelreLin.DranoVel.Communication;
using PelreLin.DranoVel.Programming.Project.Library;

namespace PelreLin.DranoVel.PLC
{
    public abstract partial class DVP : PLCDeviceBase, IGnuCCompile, IBuildEvent, IFindReplace, IBatchReplaceRegister
    {
        #region Common API

        #region Load System Library
        public void LoadSystemLibrary()
        {
            // The == true comparison turns a null repository or a null list into false, so nothing
            // is loaded or notified unless at least one repository exists.
            if (libraryRepository?.LibraryRepositories?.Any() == true)
            {
                ILibraryObject hvacLib = null;
                ILibraryObject standardLib = null;

                // Each library is looked up and added on its own, so a missing HVAC library does
                // not stop the Standard one from loading.
                if (libManager.FindSysLibrary("HVAC_DVP", out hvacLib))
                {
                    libManager.AddSystemLibrary(hvacLib);
                }

                if (libManager.FindSysLibrary("Standard_DVP", out standardLib))
                {
                    libManager.AddSystemLibrary(standardLib);
                }

                // Notification is sent once after both lookups, even when neither library was
                // found.
                libManager.LibModifiedNotify();
            }
        }
        #endregion

        /// <summary>
        /// Rejects names made only of characters in the CJK Unified Ideographs range. A name that
        /// mixes such characters with Latin letters does not match the pattern and is decided by
        /// the keyword manager.
        /// </summary>
        private bool CheckTagNameIsAvaiable(string tagName)
        {
            string pattern = @"^[\u4E00-\u9fa5]+$";
            if (Regex.IsMatch(tagName, pattern))
            {
                return false;
            }
            return ProgrammingProjectFunction.KeyWordManager.IsValidObjectName(tagName);
        }

        #region Protected Method

        protected void CLangResourceManager_OpenProgramEditor(POU pou)
        {
            // The null-conditional chain makes this do nothing when either the project function or
            // its C resource view manager is null.
            ProgrammingProjectFunction?.CResourceViewManager?.OnCResourceEditor(pou);
        }

        /// <summary>
        /// Library Manager Modified
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        protected void LibraryManagerDataModifiedHandler(object sender, LibraryModifiedEventArgs args)
        {
            // The toolbox is rebuilt only when the event asks for a UI update; other library
            // changes are ignored here.
            if (args.bNeedToUpdateUI)
            {
                UpdateLibraryToolBox();
            }
        }

        protected void test()
        {
            LibraryItem libraryDataTypeItem = ProgrammingProjectFunction.ProgrammingProject.LibraryManager.Libraries[0].Nodes[0] as LibraryItem;
            libraryDataTypeItem.DoubleClick += () => ProgrammingProjectFunction.DutViewManager.OnOpenDutEditor(new DataType("dut1", new StructType(), AccessSpecifier.PUBLIC, false));


            POU fb1 = ProgrammingProjectFunction.ProgrammingProject.ProgrammingFactory.GetPOU("fb1", PouType.FUNCTION_BLOCK, ProgrammingLanguage.FBD);
            LibraryItem libraryPOUItem = ProgrammingProjectFunction.ProgrammingProject.LibraryManager.Libraries[0].Nodes[1] as LibraryItem;
            libraryPOUItem.DoubleClick += () => ProgrammingProjectFunction.PouViewManager.OnProgrammingEditor(fb1);


        }
        /// <summary>
        /// Only empty strings trigger the DDF defaults; null passed for DeviceGroup or DeviceType
        /// skips them. Example: if the DDF lookup yields [A, B] and extendLibrary is [B, C], the
        /// result is [A, B, C]. Lookup order is kept and each new name is appended once.
        /// </summary>
        protected virtual List<string> GetDeviceType(string DeviceGroup = "", string DeviceType = "", List<string> extendLibrary = null)
        {

            if (DeviceGroup == string.Empty)
            {
                DeviceGroup = this.DDF.Product.ProdCategory.ToString();
            }
            if (DeviceType == string.Empty)
            {
                DeviceType = this.DDF.Product.ProdSeries;
            }

            List<string> result = DdfManager.GetSeriesNames(DeviceGroup, DeviceType).ToList();

            if (extendLibrary != null)
            {
                foreach (var lib in extendLibrary)
                {
                    if (!result.Contains(lib))
                    {
                        result.Add(lib);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Any programming project modification is reported as a data change of this device under
        /// the Programming source.
        /// </summary>
        protected void ProgrammingModifiedEvent(object sender, Programming.Utility.EventArg.ProjectModifiedEventArgs args)
        {
            OnDataChanged(Name, SourceId.Programming);
        }

        protected ProgrammingProjectFileReader GetProjectReader()
        {
            InitialValueReader iniReader = new InitialValueReader();
            VarTypeReader varTypeReader = new VarTypeReader();
            // VariableReader and VarTypeReader refer to each other, so the reverse link is set
            // only after both exist. The same variable, type, initial-value and text-code reader
            // instances are shared by the POU, data type, global variable, action and transition
            // readers.
            VariableReader varReader = new VariableReader(iniReader) { VarTypeReader = varTypeReader };
            varTypeReader.VariableReader = varReader;
            TextCodeReader textCodeReader = new TextCodeReader();
            PouReader pouReader = new PouReader(textCodeReader, new PouInterfaceReader(varReader, varTypeReader));
            ProgrammingProjectFileReader projectReader = new ProgrammingProjectFileReader(ProgrammingProjectFunction.ProgrammingProject.ProgrammingFactory,
                  pouReader,   
                  new DataTypeReader(varTypeReader, iniReader),
                  new TaskReader(),
                  new GlobalVarWorkSheetReader(varReader),
                  new ActionReader(textCodeReader, varReader),
                  new TransitionReader(textCodeReader, varReader),
                  new MethodReader(pouReader),
                  new ContentHeaderReader(),
                  new FileHeaderReader(),
                  new FbInstanceReader(), 
                  varReader)
            {
                TaskFileReader = ProgrammingProjectFunction.TaskFileReader
            };

            // The handler is attached only when the reader reports no subscriber, so
            // IsInstructionExist is not registered twice on the same reader.
            if (projectReader.GraphicLangIsInstructionExistEventCount == 0)
            {
                projectReader.OnIsInstructionExistEvent += new Programming.Project.CodeWorkSheet.IsInstructionExistHandler(IsInstructionExist);
            }
            return projectReader;
        }
        /// <summary>
        /// Checks compare instructions first, where an empty string means no match, and then the
        /// API library. Returns true if either one knows the name.
        /// </summary>
        protected bool IsInstructionExist(string instructionName)
        {
            bool result = false;
            ProgrammingApi api = null;
            if (LibraryFunction.CompareCommandManager.TryGetCompareInstructionByInstructionName(instructionName) != string.Empty)
            {
                result = true;
            }
            else if (LibraryFunction.ApiLibraryManager.TryGetProgrammingApiByName(instructionName, out api))
            {
                result = true;
            }
            return result;
        }
        #endregion
        #endregion
    }
}
