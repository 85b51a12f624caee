using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace PelreLin.DranoVel.UIFramework.Commands
{
    /// <summary>The application's commands, and their shortcuts saved to and read from XML.</summary>
    public interface ICommandManager
    {
        IEnumerable<CommandViewModel> Commands { get; }

        CommandViewModel GetCommand(Type commandType);

        void Save(string fullPath);

        void AppendXml(XElement source);

        void Open(string fullPath);

        void LoadXml(XElement xmlCommands);
    }
}
