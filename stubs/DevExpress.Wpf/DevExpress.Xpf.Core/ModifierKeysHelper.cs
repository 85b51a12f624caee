// Stand-in for DevExpress Xpf.Core: reads which modifier keys are held.
using System.Windows.Input;

namespace DevExpress.Xpf.Core
{
    public static class ModifierKeysHelper
    {
        /// <summary>The modifier keys held while the key event was raised.</summary>
        public static ModifierKeys GetKeyboardModifiers(KeyEventArgs e)
        {
            return e?.KeyboardDevice?.Modifiers ?? Keyboard.Modifiers;
        }

        public static bool IsCtrlPressed(ModifierKeys modifiers) => (modifiers & ModifierKeys.Control) != 0;

        public static bool IsAltPressed(ModifierKeys modifiers) => (modifiers & ModifierKeys.Alt) != 0;

        public static bool IsShiftPressed(ModifierKeys modifiers) => (modifiers & ModifierKeys.Shift) != 0;
    }
}
