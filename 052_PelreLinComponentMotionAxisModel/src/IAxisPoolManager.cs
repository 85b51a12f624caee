/*
 * Central contract for the axis collection. It exposes configuration, properties and the
 * description loader; creates, adds, deletes and lists axes; converts them to and from XML; and
 * takes the host's implementation functions.
 */
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Motion.Axis.Model.AppImpInterface;
using System;
using System.Collections.Generic;

namespace PelreLin.Component.Motion.Axis.Model
{
    public interface IAxisPoolManager : IComponentManager, IDisposable
    {
        IAxisConfiguration Configuration { get; }
        IAxisProperties Properties { get; }
        IAxisDescriptionLoader DescriptionLoader { get; }

        IAxisSetting CreateAxis();
        void AddNewAxis(IAxisSetting setting);
        void DeleteAxis(IAxisSetting setting);
        IEnumerable<IAxisSetting> GetAxes();

        string DumpSourceCodeToXML();
        void LoadSourcodeFromXml(string xml);

        void RegisterImplementFunctions(IAxisAppImpFuncManager axisAppImpFuncManager);
    }
}
