// Stand-in for WPF's input devices and clipboard (PresentationCore), at run time under Mono only. No key
// or button is ever down; the clipboard and drag data are kept in memory in this process.
using System.Collections.Generic;

namespace System.Windows
{
    public interface IInputElement
    {
    }

    public interface IDataObject
    {
        object GetData(string format);

        bool GetDataPresent(string format);

        void SetData(string format, object data);
    }

    public class DataObject : IDataObject
    {
        private readonly Dictionary<string, object> data = new Dictionary<string, object>();

        public DataObject()
        {
        }

        public DataObject(string format, object data)
        {
            SetData(format, data);
        }

        public object GetData(string format) => data.TryGetValue(format, out var value) ? value : null;

        public bool GetDataPresent(string format) => data.ContainsKey(format);

        public void SetData(string format, object value) => data[format] = value;
    }

    public static class Clipboard
    {
        private static DataObject content = new DataObject();

        public static void Clear() => content = new DataObject();

        public static object GetData(string format) => content.GetData(format);

        public static void SetData(string format, object data) => content.SetData(format, data);

        public static bool ContainsData(string format) => content.GetDataPresent(format);

        public static IDataObject GetDataObject() => content;
    }

    public static class DragDrop
    {
        public static DragDropEffects DoDragDrop(DependencyObject dragSource, object data, DragDropEffects allowedEffects) => DragDropEffects.None;
    }

    public partial class DragEventArgs
    {
        public IDataObject Data { get; set; }

        public DragDropEffects Effects { get; set; }
    }
}

namespace System.Windows.Input
{
    public static class CommandManager
    {
        public static void InvalidateRequerySuggested()
        {
        }
    }

    public static class Keyboard
    {
        public static bool IsKeyDown(Key key) => false;

        /// <summary>Nothing has the keyboard focus: no window is shown.</summary>
        public static IInputElement FocusedElement => null;
    }

    public class MouseDevice
    {
        public MouseButtonState LeftButton => MouseButtonState.Released;
    }

    public static class Mouse
    {
        public static MouseDevice PrimaryDevice { get; } = new MouseDevice();
    }

    public partial class MouseEventArgs
    {
        public MouseEventArgs()
        {
        }

        public MouseEventArgs(MouseDevice mouse, int timestamp)
        {
        }

        public MouseButtonState LeftButton => MouseButtonState.Released;

        public Point GetPosition(IInputElement relativeTo) => new Point();
    }

    public partial class MouseButtonEventArgs
    {
        public MouseButtonEventArgs()
        {
        }

        public MouseButtonEventArgs(MouseDevice mouse, int timestamp, MouseButton button) : base(mouse, timestamp)
        {
            ChangedButton = button;
        }

        public MouseButton ChangedButton { get; }

        public int ClickCount { get; set; } = 1;
    }

    public partial class KeyEventArgs
    {
        public Key Key { get; set; }
    }
}
