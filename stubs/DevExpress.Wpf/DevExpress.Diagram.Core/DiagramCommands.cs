// Stand-in for DevExpress Diagram.Core: the diagram's commands, the handlers a control registers for them, and the connector kinds.
using System;
using System.Collections.Generic;

namespace DevExpress.Diagram.Core
{
    /// <summary>A diagram command; its handler is the one registered last for it.</summary>
    public class DiagramCommand
    {
        public DiagramCommand(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public override string ToString() => Name;
    }

    public class DiagramCommandsBase
    {
        public static readonly DiagramCommand NewFileCommand = new DiagramCommand("NewFile");
        public static readonly DiagramCommand OpenFileCommand = new DiagramCommand("OpenFile");
        public static readonly DiagramCommand SaveFileCommand = new DiagramCommand("SaveFile");
        public static readonly DiagramCommand SaveFileAsCommand = new DiagramCommand("SaveFileAs");
        public static readonly DiagramCommand ToggleFontUnderlineCommand = new DiagramCommand("ToggleFontUnderline");
        public static readonly DiagramCommand RotateCommand = new DiagramCommand("Rotate");
        public static readonly DiagramCommand ShowPrintPreviewCommand = new DiagramCommand("ShowPrintPreview");
        public static readonly DiagramCommand UndoCommand = new DiagramCommand("Undo");
        public static readonly DiagramCommand RedoCommand = new DiagramCommand("Redo");
        public static readonly DiagramCommand CutCommand = new DiagramCommand("Cut");
        public static readonly DiagramCommand CopyCommand = new DiagramCommand("Copy");
        public static readonly DiagramCommand PasteCommand = new DiagramCommand("Paste");
    }

    /// <summary>What a control registers: hot keys to drop and handlers that replace the built-in ones.</summary>
    public class DiagramCommandsRegistrator
    {
        internal readonly HashSet<DiagramCommand> ClearedHotKeys = new HashSet<DiagramCommand>();
        internal readonly Dictionary<DiagramCommand, Tuple<Action<object, Action>, Func<object, Func<bool>, bool>>> Handlers =
            new Dictionary<DiagramCommand, Tuple<Action<object, Action>, Func<object, Func<bool>, bool>>>();

        public void ClearHotKeys(DiagramCommand command)
        {
            ClearedHotKeys.Add(command);
        }

        public void RegisterHandlerEx(DiagramCommand command, Action<object, Action> execute, Func<object, Func<bool>, bool> canExecute)
        {
            Handlers[command] = Tuple.Create(execute, canExecute);
        }

        /// <summary>The same, with the command parameter, the diagram and the parameter getter passed apart.</summary>
        public void RegisterHandlerCore(DiagramCommand command, Action<object, object, Func<object>, Action> execute, Func<object, object, Func<bool>, bool> canExecute)
        {
            RegisterHandlerEx(command, (diagram, baseHandler) => execute(null, diagram, () => null, baseHandler),
                (diagram, baseCanExecute) => canExecute(null, diagram, baseCanExecute));
        }
    }

    /// <summary>The routing of a connector between its points.</summary>
    public sealed class ConnectorType
    {
        private ConnectorType(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public static readonly ConnectorType Straight = new ConnectorType("Straight");
        public static readonly ConnectorType RightAngle = new ConnectorType("RightAngle");
        public static readonly ConnectorType Curved = new ConnectorType("Curved");

        /// <summary>A connector type of the program's own; its routing is the strategy registered for it.</summary>
        public static ConnectorType Create(string name, Func<string> getDisplayName)
        {
            return new ConnectorType(name);
        }
    }
}
