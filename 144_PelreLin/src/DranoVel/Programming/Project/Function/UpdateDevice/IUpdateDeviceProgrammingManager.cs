/*
 * Contract for adapting a project when the device is updated. It converts register notation in
 * POUs, global variables, register comments and monitor tables, and converts the task
 * configuration. It can also remove POUs of a named language, and remove libraries. Issues are
 * collected as UpdateDeviceReportMessage entries, which are read through ReportMessages or
 * GetReportMessages. One method converts registers and APIs from a POU reader and returns its own
 * messages.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Utility.Error;

namespace PelreLin.DranoVel.Programming.Project.Function.UpdateDevice
{
    public interface IUpdateDeviceProgrammingManager
    {
        Collection<UpdateDeviceReportMessage> ReportMessages { get; }      
        void ConvertRegisterNotationInPOUs(IEnumerable<XElement> elements);
        void ConvertRegisterNotationInGlobarVars();
        void ConvertTaskConfig(TaskFileReader taskFileReader);
        void ConvertRegisterNotationInRegisterComments(string[] targetRegisters);
        void ConvertRegisterNotationInMonitorTables();
        void RemovePOUsByLanguage(string lauguageName);
        void RemoveLibraries();

        Collection<UpdateDeviceReportMessage> GetReportMessages();
        Collection<UpdateDeviceReportMessage> ConvertRegisterAndAPIForWPLToDVP3AndGetReportMsg(PouReader pouReader, ErrorCodeDefinitionManager errorCodeDefManager, string CSV_DevName, string devName, Dictionary<string, string> TaskIDMap, List<string> DeletedSyvoNiaFBName);
    }
}
