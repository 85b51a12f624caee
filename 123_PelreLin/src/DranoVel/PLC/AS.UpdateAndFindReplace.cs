/*
 * Wires an instruction wizard to the project's managers and sets up the default global variable
 * worksheets. Also converts a project cloned from a DVP ES3 series device into AS register
 * notation, and runs find and replace across the programming project. FindAll and ReplaceAll
 * search the same sources in the same order and differ only in the replace flag they pass to each
 * utility call. The look-at mode in the request decides which sources are searched.
 */
using Caliburn.Micro;
using PelreLin.DranoVel.Communication;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Configuration.CommonModel.Network;
using PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable;
using PelreLin.DIAStudio.Configuration.ModuleSetting.Model;
using PelreLin.DranoVel.Configuration.ModuleSetting.Model;
using PelreLin.DranoVel.DevExpressExtension;
using PelreLin.DranoVel.EtherCATComponentAdapter;
using PelreLin.DIAStudio.Interface;
using PelreLin.DranoVel.Motion.Universal;
using PelreLin.DranoVel.PLC.Devices;
using PelreLin.DranoVel.PositionPlanTable.Function;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Device.Options;
using PelreLin.DIAStudio.Programming.Address;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DIAStudio.Programming.Compilation;
using PelreLin.DranoVel.Programming.Compilation.Function.Compile;
using PelreLin.DranoVel.Programming.Compilation.IspSystem;
using PelreLin.DranoVel.Programming.Library.Api;
using PelreLin.DranoVel.Programming.LibraryUI;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Programming.Project.Function.UpdateDevice;
using PelreLin.DranoVel.Programming.Project.UI;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility.Error;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DIAStudio.Security;
using PelreLin.DranoVel.Security;
using PelreLin.DranoVel.Security.Cryption;
using PelreLin.DranoVel.Security.Zip;
using PelreLin.DranoVel.Tag.Parser;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.UpdateDeviceReport;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Compilation;
using PelreLin.DranoVel.PLC;

namespace PelreLin.DranoVel.PLC
{
    public partial class AS : PLCDeviceBase, IGnuCCompile, IBuildEvent, IDisposable, IFindReplace, IBatchReplaceRegister, IUpdateItemsCheckStatusAndCodeUsage
    {
        /// <summary>
        /// Collects the device info, the API, keyword, POU, library, address, toolbox and
        /// compare-command managers from the shared function objects. Passes them to a new wizard
        /// together with two resource paths and five feature flags. For this device, time checking,
        /// ST support and library APIs are off, sending to the position table is on, and
        /// subroutines are disabled.
        /// </summary>
        private void LoadInstructionWizardManager()
        {
            string productType = ProgrammingProjectFunction.DeviceInfoObject.ProductType;
            string productSeries = ProgrammingProjectFunction.DeviceInfoObject.ProductSeries;
            ApiLibraryManager apiLibraryManager = ProgrammingProjectFunction.ApiLibraryManager;
            KeyWordManager keyWordManager = ProgrammingProjectFunction.KeyWordManager;
            PelreLin.DranoVel.Programming.Project.Type.PouManager pouManager = ProgrammingProjectFunction.ProgrammingProject.PouManager;
            PelreLin.DranoVel.Programming.Project.Library.ProgrammingLibraryManager libraryManager = ProgrammingProjectFunction.ProgrammingProject.LibraryManager;
            AddressManager addressManager = AddressFunction.AddressManager;
            // Both paths are relative and are handed to the wizard unchanged; how they are
            // resolved is up to the wizard manager.
            string asApiCommentMappingPath = @"Programming\Resource\AS_Series\ApiCommentMapping_AS.ini";
            string apiCsvFileFolderPath = @"Programming\Resource\API_Info\API_Param\PLC";
            PelreLin.DranoVel.Programming.Library.ToolboxManager.ProgrammingToolboxManager toolboxManager = LibraryFunction.LibraryToolboxManager;
            PelreLin.DranoVel.Programming.Library.Operator.CompareCommandManager compareCommandManager = (PelreLin.DranoVel.Programming.Library.Operator.CompareCommandManager)LibraryFunction.CompareCommandManager;
            bool isSupportTimeCheck = false;
            bool isStSupport = false;
            bool isSendMessage2PositionTable = true;
            bool isLibApiEnable = false;
            bool subroutinesDisable = true;
            this.InstructionWizardManager = new PelreLin.DranoVel.Programming.LibraryUI.InstructionWizard.InstructionWizardManager(this.DeviceInfoObject, productType, productSeries, apiLibraryManager,
                keyWordManager, pouManager, libraryManager, addressManager, asApiCommentMappingPath, apiCsvFileFolderPath, toolboxManager, compareCommandManager, isSupportTimeCheck, isStSupport, isSendMessage2PositionTable, isLibApiEnable, subroutinesDisable);
            // The wizard asks for function block layout XML through this event whenever it needs
            // it, rather than receiving a copy now.
            this.InstructionWizardManager.OnGetFbNodeLayoutXml += GetFbNodeLayoutXml;
        }

        private XElement GetFbNodeLayoutXml()
        {
            // Returns null while no POU tree node manager exists yet, so the wizard's handler must
            // accept a null layout.
            return (ProgrammingProjectFunction.PouTreeNodeManager != null)
                ? ProgrammingProjectFunction.PouTreeNodeManager.GetFbNodeLayoutXml()
                : null;
        }

        protected override void InitialDefaultVariableWorkSheets()
        {
            // Creates the standard, CANopen, EtherNet/IP produced-tag, EtherNet/IP consumed-tag
            // and C worksheets in that order, and adds an OPC UA tag worksheet only for AS300
            // series devices.
            ProgrammingProjectFunction.InitialDefaultGlobalVariableWorkSheet();
            ProgrammingProjectFunction.InitialCanOpenGlobalVariableWorkSheet();
            ProgrammingProjectFunction.InitialEipProducedTagGlobalVariableWorkSheet();
            ProgrammingProjectFunction.InitialEipConsumedTagGlobalVariableWorkSheet();
            ProgrammingProjectFunction.InitialCGlobalVariableWorkSheet();

            if (this.IsAs300Series())
            {
                ProgrammingProjectFunction.InitialOPCUATagGlobalVariableWorkSheet();
            }
        }

        private IUpdateDeviceProgrammingManager GetUpdateDeviceProgrammingManager(XElement source)
        {
            // Matches an optional D, then X or Y, then one to three digits, an optional "@E", and
            // up to two more digits. The pattern is not anchored, and the trailing digits apply
            // even without "@E". So "X12345" matches as three digits plus two, and "DY17@E2"
            // matches whole.
            string findPattern = @"[D]?[XY][\d]{1,3}(@E)?[\d]{0,2}";
            ConvertRegisterNotationType convertType = ConvertRegisterNotationType.OctToDecimal;

            // The manager works on the given source element, using the project, the pattern above
            // and the octal-to-decimal conversion type.
            return new UpdateDeviceProgrammingManager(source, ProgrammingProjectFunction.ProgrammingProject, findPattern, convertType);
        }

        /// <summary>
        /// Returns true with a manager set when the clone's attributes identify a DVP ES3 series
        /// device. Otherwise it returns false and leaves the manager null. A missing ProductSeries
        /// or ProductType attribute is passed on as null.
        /// </summary>
        private bool TryUpdateDVPES3SeriesToASSeries(XElement cloneData, out IUpdateDeviceProgrammingManager manager)
        {
            manager = null;
            try
            {
                if (DeviceOption.IsDvpES3SeriesDevice(cloneData.Attribute("ProductSeries")?.Value, cloneData.Attribute("ProductType")?.Value))
                {
                    manager = GetUpdateDeviceProgrammingManager(cloneData);

                    // The chain needs the Project, Types and POUs elements to exist. If any of
                    // them is missing, a NullReferenceException is thrown and reaches the caller.
                    var pouElements = cloneData.Element(PLCopenXMLTag.Project).Element(PLCopenXMLTag.Types).Element(PLCopenXMLTag.POUs).Elements(PLCopenXMLTag.POU as string);
                    if (pouElements != null)
                        manager.ConvertRegisterNotationInPOUs(pouElements);

                    // After the POUs, the manager converts the global variables, the task
                    // configuration (read through the task file reader), the register comments for
                    // X and Y only, and the monitor tables. It then removes the libraries, all on
                    // the cloned data.
                    manager.ConvertRegisterNotationInGlobarVars();
                    manager.ConvertTaskConfig(ProgrammingProjectFunction.TaskFileReader);
                    manager.ConvertRegisterNotationInRegisterComments(new string[] { "X", "Y" });
                    manager.ConvertRegisterNotationInMonitorTables();
                    manager.RemoveLibraries();

                    return true;
                }
            }
            catch
            {
                throw;
            }

            return false;
        }


        /// <summary>
        /// Hands the file path straight to the position plan table manager without checking it
        /// here.
        /// </summary>
        public void LoadIspPositionTable(string filePath)
        {
            positionPlanTableFunction.PositionPlanTableManager.LoadIspFile(filePath);
        }

        #region IExtendableObject Members

        public override IFindReplace FindReplace
        {
            // Find and replace requests are served by this device object itself through its own
            // IFindReplace members.
            get { return this; }
        }

        public override IBatchReplaceRegister BatchReplaceRegister
        {
            get
            {
                // Batch register replacement is likewise served by this object itself.
                return this;
            }
        }

        public IEnumerable<IFindResultInfo> FindAll(IFindReplaceInfo info)
        {
            // In Global mode all four sources are searched. In Usage mode DUTs are skipped. Any
            // other mode searches only POUs.
            List<IFindResultInfo> dataList = new List<IFindResultInfo>();



            if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.Global || info.ProgrammingLookAtMode == ProgrammingLookAtMode.Usage)
            {
                // The false flag makes each utility call search without changing anything; the
                // device name identifies this device in the results.
                IEnumerable<ProgrammingFindResultInfo> tempDataSheetList = ProgrammingProjectFunctionUtility.FindReplaceAllGlobalVarWorkSheet(info, ProgrammingProjectFunction, Name, false);
                dataList.AddRange(tempDataSheetList);
            }

            if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.Global)
            {
                dataList.AddRange(ProgrammingProjectFunctionUtility.FindReplaceAllDut(info, ProgrammingProjectFunction, Name, false));
            }

            // POUs are searched in every mode, so any request yields at least the POU matches.
            dataList.AddRange(ProgrammingProjectFunctionUtility.FindReplaceAllPou(info, ProgrammingProjectFunction, Name, false));

            if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.Global || info.ProgrammingLookAtMode == ProgrammingLookAtMode.Usage)
            {
                dataList.AddRange(ProgrammingProjectFunctionUtility.FindReplaceAllCResource(info, ProgrammingProjectFunction, Name, false));
            }

            // Results come back grouped by source: worksheets, DUTs, POUs, then C resources.
            return dataList;
        }

        public bool FindNext(IFindReplaceInfo info)
        {
            bool replaceStatus = false;
            return replaceStatus;
        }

        public bool Replace(IFindReplaceInfo info)
        {
            bool replaceStatus = false;
            return replaceStatus;
        }

        public IEnumerable<IFindResultInfo> ReplaceAll(IFindReplaceInfo info)
        {
            // True tells each utility call to apply replacements while it collects the results.
            bool confirmReplace = true;
            List<IFindResultInfo> dataList = new List<IFindResultInfo>();

            // Source selection is identical to FindAll, so a ReplaceAll changes exactly the
            // matches a FindAll with the same request would report.
            if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.Global || info.ProgrammingLookAtMode == ProgrammingLookAtMode.Usage)
            {
                IEnumerable<ProgrammingFindResultInfo> tempDataSheetList = ProgrammingProjectFunctionUtility.FindReplaceAllGlobalVarWorkSheet(info, ProgrammingProjectFunction, Name, confirmReplace);
                dataList.AddRange(tempDataSheetList);
            }

            if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.Global)
            {
                dataList.AddRange(ProgrammingProjectFunctionUtility.FindReplaceAllDut(info, ProgrammingProjectFunction, Name, confirmReplace));
            }

            dataList.AddRange(ProgrammingProjectFunctionUtility.FindReplaceAllPou(info, ProgrammingProjectFunction, Name, confirmReplace));

            if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.Global || info.ProgrammingLookAtMode == ProgrammingLookAtMode.Usage)
            {
                dataList.AddRange(ProgrammingProjectFunctionUtility.FindReplaceAllCResource(info, ProgrammingProjectFunction, Name, confirmReplace));
            }

            // The returned list keeps the same source grouping as FindAll.
            return dataList;
        }
        #endregion
    }
}
