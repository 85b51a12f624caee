namespace SolsaVel.Define.Enum
{
    /// <summary>
    /// How the configurator was started: with a project of its own, from outside (another
    /// program's command), or by an external software that hosts it.
    /// </summary>
    public enum AppStartupMethod
    {
        Project,
        OutSide,
        ExternalSoftware,
        // Started by opening a project file (the project tree, 045, names it).
        OpenDDPProject,
        // Members that the AS device view (006) names.
        DeviceView,
        SOGII8_Simulator_Embedded,
        Standalone,
        // Started inside a logic (PLC program) project; the AS project tree (017) then shows the PLC tag node.
        LogicProject,
        // Embedded in a host program that owns project files and communication (the PLC tag view, 013, names it).
        EmbeddedMode,
        // Members that the AH device view (005) names.
        CodesysScriptEngine,
        // Started as a PC tool, whose project is not saved under another name (the EtherCAT network view, 009).
        PcTool,
        EducationTrainingMode,
        // The configurator's own start without a project file (209 HWCONFIG reads it).
        NO_PROJECT_LOADED,
        // Started by another program's command line (209 HWCONFIG reads it).
        ExternalCommand,
        ProjectManagerMode,
        StartupByPlcOpen,
        HW001,
    }
}
