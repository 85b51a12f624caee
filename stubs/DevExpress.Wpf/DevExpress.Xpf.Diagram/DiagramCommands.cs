// Stand-in for DevExpress Xpf.Diagram: a diagram control's commands, which run the handlers the control registered.
using System;
using DevExpress.Diagram.Core;

namespace DevExpress.Xpf.Diagram
{
    public class DiagramCommands
    {
        private readonly DiagramControl control;
        private readonly DiagramCommandsRegistrator registrator = new DiagramCommandsRegistrator();

        public DiagramCommands(DiagramControl control)
        {
            this.control = control;
        }

        public void RegisterHandlers(Action<DiagramCommandsRegistrator> register, bool updateCommands = true)
        {
            register?.Invoke(registrator);
        }

        /// <summary>Hot keys: the stand-in binds none, so clearing them only records it.</summary>
        public void RegisterHotKeys(Action<DiagramCommandsRegistrator> register, bool updateCommands = true)
        {
            register?.Invoke(registrator);
        }

        /// <summary>Runs the registered handler of the command; the stand-in has no built-in behaviour to fall back on.</summary>
        public void Execute(DiagramCommand command)
        {
            if (registrator.Handlers.TryGetValue(command, out var handler))
            {
                handler.Item1(control, () => { });
            }
        }

        public bool CanExecute(DiagramCommand command)
        {
            return registrator.Handlers.TryGetValue(command, out var handler) && handler.Item2(control, () => false);
        }
    }

    /// <summary>A pointer or pan tool of a diagram.</summary>
    public class DiagramTool
    {
        public DiagramTool(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
