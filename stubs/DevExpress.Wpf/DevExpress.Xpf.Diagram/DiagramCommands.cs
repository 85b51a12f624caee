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

        /// <summary>Starts dragging a new item from outside the diagram: the tool (a FactoryItemTool) becomes the control's active tool.</summary>
        public System.Windows.Input.ICommand StartDragTool => startDragTool ?? (startDragTool = new StartDragToolCommand(control));
        private System.Windows.Input.ICommand startDragTool;

        private sealed class StartDragToolCommand : System.Windows.Input.ICommand
        {
            private readonly DiagramControl control;
            public StartDragToolCommand(DiagramControl control) { this.control = control; }
            public event EventHandler CanExecuteChanged { add { } remove { } }
            public bool CanExecute(object parameter) => parameter is DiagramTool;
            public void Execute(object parameter) { control.ActiveTool = (DiagramTool)parameter; }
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

    /// <summary>A tool that creates a new item (through its factory) where it is dropped on the diagram.</summary>
    public class FactoryItemTool : DiagramTool
    {
        private readonly Func<string> getToolName;
        private readonly Func<object, DiagramItem> createItem;

        public FactoryItemTool(string id, Func<string> getToolName, Func<object, DiagramItem> createItem, System.Windows.Size defaultItemSize, bool isQuick = false)
            : base(id)
        {
            this.getToolName = getToolName;
            this.createItem = createItem;
            DefaultItemSize = defaultItemSize;
            IsQuick = isQuick;
        }

        public string ToolName => getToolName?.Invoke();
        public System.Windows.Size DefaultItemSize { get; }
        public bool IsQuick { get; }

        /// <summary>Creates the item the tool drops on the given diagram.</summary>
        public DiagramItem CreateItem(object diagram) => createItem(diagram);
    }
}
