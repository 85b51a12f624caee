/*
 * Holds the fixed WPF key gestures for the variable table's add, delete, move up, move down and
 * auto allocate address actions, and builds bracketed display text for them. Each gesture is
 * created once in a static field and exposed through a read-only property. Each matching string
 * property passes that same field to GetEmbraceKeyGestureString, so the displayed shortcut always
 * matches the gesture object.
 */
using System.Text;
using System.Windows.Input;

namespace PelreLin.DranoVel.VariableTable
{
    /// <summary>
    /// 變數表中的按鍵Gesture
    /// </summary>
    public static class VariableTableKeyGesture
    {
        /// <summary>
        /// 新增變數Gesture
        /// </summary>
        private static KeyGesture addVariable = new KeyGesture(Key.Insert);
        public static KeyGesture AddVariable
        {
            get { return VariableTableKeyGesture.addVariable; }
        }

        /// <summary>
        /// 刪除變數Gesture
        /// </summary>
        private static KeyGesture deleteVariable = new KeyGesture(Key.Delete);
        public static KeyGesture DeleteVariable
        {
            get { return VariableTableKeyGesture.deleteVariable; }
        }

        /// <summary>
        /// 往上移變數
        /// </summary>
        private static KeyGesture moveUpVariable = new KeyGesture(Key.Up, ModifierKeys.Alt);
        public static KeyGesture MoveUpVariable
        {
            get { return VariableTableKeyGesture.moveUpVariable; }
        }

        /// <summary>
        /// 往下移變數
        /// </summary>
        private static KeyGesture moveDownVariable = new KeyGesture(Key.Down, ModifierKeys.Alt);
        public static KeyGesture MoveDownVariable
        {
            get { return VariableTableKeyGesture.moveDownVariable; }
        }

        /// <summary>
        /// 自動分配。
        /// </summary>
        private static KeyGesture autoAllocateAddress = new KeyGesture(Key.B, ModifierKeys.Alt);

        public static KeyGesture AutoAllocateAddress
        {
            get { return VariableTableKeyGesture.autoAllocateAddress; }
        }

        /// <summary>
        /// The text is rebuilt on every read, because each of these properties calls the formatter
        /// afresh rather than caching a string.
        /// </summary>
        public static string AddVariableString
        {
            get { return GetEmbraceKeyGestureString(addVariable); }
        }

        public static string DeleteVariableString
        {
            get { return GetEmbraceKeyGestureString(deleteVariable); }
        }

        public static string MoveUpVariableString
        {
            get { return GetEmbraceKeyGestureString(moveUpVariable); }
        }

        public static string MoveDownVariableString
        {
            get { return GetEmbraceKeyGestureString(moveDownVariable); }
        }

        public static string AutoAllocateAddressString
        {
            get { return GetEmbraceKeyGestureString(autoAllocateAddress); }
        }

        /// <summary>
        /// The result is the gesture's display text for the current UI culture, wrapped in
        /// parentheses. For example, the Alt+B auto allocate gesture gives "(Alt+B)" in an English
        /// UI culture. A null argument fails at the GetDisplayStringForCulture call.
        /// </summary>
        public static string GetEmbraceKeyGestureString(KeyGesture keyGesture)
        {
            StringBuilder stringBuilder = new StringBuilder();

            stringBuilder.Append("(");
            // CurrentUICulture is read at call time, so a change of UI culture shows up the next
            // time any of the string properties is read.
            stringBuilder.Append(keyGesture.GetDisplayStringForCulture(System.Globalization.CultureInfo.CurrentUICulture));
            stringBuilder.Append(")");

            return stringBuilder.ToString();
        }
    }
}
