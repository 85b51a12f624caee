using Caliburn.Micro;
using PelreLin.DranoVel.IspProgramming.Checker.Tag;
using PelreLin.DranoVel.IspProgramming.Compilation.Vfd;
using PelreLin.DranoVel.Programming.Checker.Dut;
using PelreLin.DranoVel.Programming.Checker.Loop;
using PelreLin.DranoVel.Programming.Compilation.IspSystem;
using PelreLin.DranoVel.Programming.UI.Utility.Error;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.UIFramework.Modules.BookMark;
using System.IO;

namespace PelreLin.DranoVel.PLC.Devices
{
    public abstract partial class PLCDeviceBase
    {
        /// <summary>
        /// The ISP compilation function of an AS or DVP controller, made as the drive's
        /// (163 VfdProgramming.InitialVfdCompilationFunction) around the ISP compilation manager:
        /// the project's checks (DUTs, variables, duplicate addresses, FB and DUT cycles), then the
        /// ISP compiler; the debug, step positioning, program resource (code, source, program,
        /// retentive, FB and SFC memory) and online edit functions share it. Needs the programming
        /// project function and its POU tree node manager.
        /// </summary>
        protected void InitialIspCompilationFunction()
        {
            var ppf = ProgrammingProjectFunction;
            var project = ppf.ProgrammingProject;
            var circularChecker = new ProjectCircularChecker();
            ppf.DutBuilder = new DutBuilder(new AsDutSemanticAnalyzer(ppf.KeyWordManager, ppf.VariableOptionManager.GetDutBaseTypeList,
                project.ProgrammingFactory.VarTypeParser, ppf.VariableOptionManager.GetStringTypeLengthRange), circularChecker);
            var variableChecker = new IspVariableChecker(AddressFunction.AddressManager, ppf.VarNameChecker, ppf.VarTypeChecker,
                ppf.VariableOptionManager, ppf.VarInitialValueChecker, ppf.KeyWordManager);
            var compiler = new VfdCompilationManager(DDF?.Product?.ProdType, ppf, variableChecker, new IspVarAddressChecker(AddressFunction.AddressManager),
                circularChecker, DeviceInfoObject, Directory.GetCurrentDirectory(), FileUtility.GetTempFilePath() + @"\", new ErrorCodeDefinitionManager(),
                IoC.Get<IErrorClickEventManager>(), CommunicationProcessMgr);
            ispCompilationFunction = new IspCompilationFunction(compiler, new DebugFunction(DeviceInfoObject, ppf, 10),
                new StepPositioningFunction(DeviceInfoObject, DeviceOperationHolder, ppf),
                new IspProgResourceFunction(DeviceInfoObject, AddressFunction.AddressManager, project, true),
                new OnlineEditFunction(DeviceInfoObject, compiler, project, ppf.ProgrammingProjectFileReader, ppf.PouTreeNodeManager,
                    SecurityManager.SecurityData, CommunicationProcessMgr, ppf.FbInstanceViewManager, IoC.Get<IBookMarkManager>()));
        }
    }
}
