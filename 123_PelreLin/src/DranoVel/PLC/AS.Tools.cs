using System.Linq;
using PelreLin.DranoVel.Plc.Devices.AS;
using PelreLin.DranoVel.Plc.Devices.AS.Options;
using PelreLin.DranoVel.Plc.Function.Calendar;
using PelreLin.DranoVel.Plc.Function.CardUtility;
using PelreLin.DranoVel.Plc.Function.PlcReset;

namespace PelreLin.DranoVel.PLC
{
    public partial class AS
    {
        /// <summary>
        /// Creates the tool functions of an AS device in the order they read each other: the
        /// programming project function (with IntelliSense and the instruction wizard) and its tree
        /// node managers, the libraries and default variable sheets, the monitor, hardware
        /// configuration, EtherCAT, online manager, I/O mapping and data tracer/logger, the export and
        /// import managers, and the calendar, card utility, reset and initial-value function nodes.
        /// The ISP compilation function comes right after the POU tree node manager that its online
        /// edit takes, and before the libraries, whose manager takes its DUT builder.
        /// </summary>
        private void InitialToolFunction()
        {
            libManager = new PelreLin.DranoVel.Programming.Project.Library.ProgrammingLibraryManager(libraryRepository);
            LibraryFunction.LibraryManager = libManager;
            InitialProgrammingProjectFunction(CreateProgrammingProject(libManager), GetPouOptionManager(), new AsVarOptionManager(), GetProjectReader,
                () => { InitialIntelliSenseFunction(); LoadInstructionWizardManager(); });
            InitialProgrammingRootNodeManager();
            ProgrammingProjectFunction.ProgrammingProject.CLangResourceManager.OpenProgramEditorEvent += CLangResourceManager_OpenProgramEditor;
            ProgrammingProjectFunction.ProjectNotifyCenter.ProjectModified += ProgrammingModifiedEvent;
            InitialIspCompilationFunction();
            ispCompilationFunction.ProgResourceFunction.ProgResourceList.First().PropertyChanged += ProgResource_PropertyChanged;
            InitialLibraryManager();
            InitialDefaultVariableWorkSheets();

            InitialPlcMonitorFunction();
            InitialPositionPlanTableFunction(ProgrammingModifiedEvent);
            InitialHWConfigFunction();
            InitialPlcEtherCAT();
            InitialPlcOnlineManager();
            InitialIOMappingManager();
            InitialOscilloscopeFunction();

            // Export has to exist before import, which takes its ExportTreeNodeInProjectTree.
            exportManager = new ExportManager(CreateProgrammingProject, ProgrammingProjectFunction, this);
            importManager = new ImportManager(() => Name, ProgrammingProjectFunction, LibraryFunction, CreateProgrammingProject, exportManager.ExportTreeNodeInProjectTree);
            ProgrammingProjectFunction.GlobalVarTreeNodeManager.GlobalVarAndDutImport = importManager;
            ProgrammingProjectFunction.PouTreeNodeManager.GlobalVarAndDutImport = importManager;

            plcCalendar = new PlcCalendarManager(PlcResource);
            AddToolNode("PlcCalendar", plcCalendar);
            CardUtility = new CardUtilityManager(PlcResource);
            AddToolNode("CardUtility", CardUtility);
            plcReset = new PelreLin.DranoVel.Auxiliary.Function.PlcReset.PlcResetManager(CommunicationProcessMgr, DeviceInfoObject);
            AddToolNode("PlcReset", new PlcResetManager(PlcResource, DeviceInfoObject));
            initialValueEffect = new InitialValueEffect(PlcResource, ispCompilationFunction);
            AddToolNode("InitialValueEffect", initialValueEffect);
        }
    }
}
