using System.Linq;
using PelreLin.DranoVel.Plc.Devices.AS;
using PelreLin.DranoVel.Plc.Devices.DVP.Options;
using PelreLin.DranoVel.Plc.Function.Calendar;
using PelreLin.DranoVel.Plc.Function.CardUtility;
using PelreLin.DranoVel.Plc.Function.PlcReset;

namespace PelreLin.DranoVel.PLC
{
    public abstract partial class DVP
    {
        /// <summary>
        /// Creates the tool functions of a DVP device in the order they read each other, as the AS
        /// device does: the programming project function (with IntelliSense) and its tree node
        /// managers, the libraries and default variable sheets, the monitor, hardware configuration,
        /// EtherCAT, online manager, I/O mapping and data tracer/logger, the export and import
        /// managers, and the calendar, card utility, reset and initial-value function nodes.
        /// The ISP compilation function comes right after the POU tree node manager that its online
        /// edit takes, and before the libraries, whose manager takes its DUT builder.
        /// </summary>
        private void InitialToolFunction()
        {
            libManager = new PelreLin.DranoVel.Programming.Project.Library.ProgrammingLibraryManager(libraryRepository);
            LibraryFunction.LibraryManager = libManager;
            InitialProgrammingProjectFunction(CreateProgrammingProject(libManager), GetPouOptionManager(), new DvpVarOptionManager(), GetProjectReader,
                InitialIntelliSenseFunction);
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

            AddToolNode("PlcCalendar", new PlcCalendarManager(PlcResource));
            AddToolNode("CardUtility", new CardUtilityManager(PlcResource));
            AddToolNode("PlcReset", new PlcResetManager(PlcResource, DeviceInfoObject));
            AddToolNode("InitialValueEffect", new InitialValueEffect(PlcResource, ispCompilationFunction));
        }
    }
}
