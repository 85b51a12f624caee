/*
 * Declares a disposable contract that moves module configuration between XElement trees and
 * Project_VirtualRack structures, and clones IControllerModuleBase instances.
 */
using System;

using System.Xml.Linq;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.ProjectFile.Latest;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.Model
{
    public interface IModuleConfigInfo : IDisposable
    {
        void AppendXml(XElement source, ConfigFormat.CFG_TYPE configType);
        void ParserXml(XElement source);
        void LoadProjectStructure(Project_VirtualRack projectVirtualRack);
        Project_VirtualRack GetLatestProjectStructure();

        IControllerModuleBase CloneControllerModule(IControllerModuleBase srcModule);
    }
}
