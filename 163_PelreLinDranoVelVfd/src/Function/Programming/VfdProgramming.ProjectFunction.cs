using Caliburn.Micro;
using PelreLin.DranoVel.IspProgramming.Checker.Tag;
using PelreLin.DranoVel.IspProgramming.Project;
using PelreLin.DranoVel.IspProgramming.Project.UI;
using PelreLin.DranoVel.Plc.Devices.DVP.Options;
using PelreLin.DranoVel.Plc.Devices.Options;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Checker.Tag;
using PelreLin.DranoVel.Programming.Checker.Usage;
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.Function.Notify;
using PelreLin.DranoVel.Programming.Project.IspProject;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager;
using PelreLin.DranoVel.Programming.Project.UI.ViewManager;
using PelreLin.DranoVel.Programming.UI.Utility.Error;

namespace PelreLin.DranoVel.Vfd.Function.Programming
{
    public partial class VfdProgramming
    {
        /// <summary>
        /// Builds the drive's programming project function: the project (with its library
        /// manager), option managers, view and tree node managers and checkers. Each step reads
        /// what the steps before it set, so the order stays as it is.
        /// </summary>
        private void InitialVfdProgrammingProjectFunction()
        {
            var pb = _programmingProjectBase;
            var sec = _vfdSecurityManager.SecurityData;
            var ppf = new ProgrammingProjectFunction();
            pb.ProgrammingProjectFunction = ppf;
            ppf.DeviceOperationHolder = pb.DeviceOperationHolder;
            ppf.DeviceInfoObject = pb.DeviceInfoObject;
            ppf.ProgrammingProject = CreateProgrammingProjectWithLibManager();
            ppf.InitialLibEvent();
            ppf.ProjectNotifyCenter = new ProjectNotifyCenter(ppf.ProgrammingProject);
            ppf.ApiLibraryManager = pb.LibraryFunction.ApiLibraryManager;
            ppf.KeyWordManager = new KeyWordManager();
            ppf.PouOptionManager = new DvpPouOptionManager(pb.DeviceInfoObject.ProductType, pb.DeviceInfoObject.ProductSeries);
            ppf.TaskOptionManager = new IspTaskOptionManager();
            ppf.VariableOptionManager = new DvpVarOptionManager();
            InitialIntelliSenseFunction();
            ppf.TaskFileReader = new TaskFileReader(new TaskReader());
            ppf.ProgrammingProjectFileReader = GetProjectReader();
            LoadInstructionWizardManager();
            ppf.PouViewManager = new VfdPouViewManager(ppf, pb.AddressFunction, sec, pb.LibraryFunction, pb.IntelliSenseFunction, InstructionWizardManager);
            ppf.SfcElementViewManager = new SfcElementViewManager(ppf, pb.AddressFunction, sec, pb.LibraryFunction, pb.IntelliSenseFunction, InstructionWizardManager);
            ppf.TaskViewManager = new TaskViewManager(ppf);
            ppf.GlobalVarViewManager = new GlobalVarViewManager(ppf, pb.AddressFunction);
            ppf.DutViewManager = new DutViewManager(ppf, IoC.Get<IErrorClickEventManager>());
            ppf.FbInstanceViewManager = new FbInstanceViewManager(ppf, pb.AddressFunction, sec, pb.LibraryFunction, pb.IntelliSenseFunction, InstructionWizardManager);
            ppf.ProgrammingRootNodeManager = new ProgrammingRootNodeManager(ppf.DeviceOperationHolder, ppf);
            ppf.PouTreeNodeManager = new PouTreeNodeManager(ppf, sec);
            ppf.TaskTreeNodeManager = new TaskTreeNodeManager(ppf);
            ppf.GlobalVarTreeNodeManager = new GlobalVarTreeNodeManager(ppf, pb.AddressFunction.AddressManager);
            ppf.DutTreeNodeManager = new DutTreeNodeManager(ppf);
            ppf.LibraryTreeNodeManager = new LibraryTreeNodeManager(ppf);
            ppf.ExtraToolManager = new ExtraToolManager();
            ppf.VarNameChecker = new VarNameChecker(ppf.ProgrammingProject);
            ppf.VarTypeChecker = new VfdVarTypeChecker(pb.AddressFunction.AddressManager, ppf.ProgrammingProject);
            ppf.VarInitialValueChecker = new VarInitialValueChecker(ppf.VariableOptionManager, ppf.ProgrammingProject);
            ppf.VarAddressManager = new IspVarAddressManager(ppf.ProgrammingProject, pb.AddressFunction.AddressManager, new IspVarTypeSizer());
            ppf.ProgrammingProject.VarAddressManager = ppf.VarAddressManager;
            // The register usage view's scan (AddressUsageManager.ScanAllUsageInfo) is filled by the ISP usage scan of the project.
            var usageScan = new PelreLin.DranoVel.IspProgramming.Checker.Usage.VfdAddressUsageScanManager(pb.AddressFunction.AddressUsageManager, ppf.ProgrammingProject, pb.AddressFunction.AddressManager,
                ppf.VarAddressManager, new PelreLin.DranoVel.Programming.Checker.TextWorkSheetAddressUsageMgr(ppf.ProgrammingProject.PouManager, pb.AddressFunction.AddressManager, ppf.VarAddressManager));
            ppf.AddressUsageScanManager = usageScan;
            pb.AddressFunction.AddressUsageManager.ScanEventTrigger += usageScan.ScanUsingInfoEvent;
            varModifiedUpateCenter = new VarModifiedUpateCenter(ppf.ProgrammingProject, ppf.ProjectNotifyCenter, ppf.PouViewManager.CheckIsViewExisted);
            functionModifiedUpateCenter = new FunctionModifiedUpateCenter(ppf.ProgrammingProject, ppf.ProjectNotifyCenter, ppf.PouViewManager.CheckIsViewExisted);
            ppf.ProjectNotifyCenter.ProjectModified += ProgrammingModifiedEvent;
            ppf.ProjectNotifyCenter.VarModified += ppf.ProgrammingProject.PouManager.VarModifiedEvent;
            ppf.PouVarsDiffManager = new PouVarsDiffManager(ppf.ProjectNotifyCenter, ppf.ProgrammingProject);
            ppf.PlcSecurityData = sec;
            ppf.ProgrammingLibraryReader = new ProgrammingLibraryReader(ppf.ProgrammingProjectFileReader);
            libManager.InitBindingProgrammingProjectFunction(ppf.ProgrammingLibraryReader, CreateProgrammingProject);
        }
    }
}
