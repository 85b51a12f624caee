/*
 * Holds the fixed keyboard shortcuts for the ladder graph editor and shows each one as bracketed
 * text for menus and tooltips. Each shortcut lives in one private static field, created once when
 * the class is initialized. Most fields are exposed twice: as the raw WPF KeyGesture, which can be
 * bound to input, and as a string built by GetEmbraceKeyGestureString. Five of the fields are
 * exposed only as strings. Nothing in the class changes a field after it is created, so every
 * caller shares the same gesture objects.
 */
using System.Globalization;
using System.Text;
using System.Windows.Input;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public static class LadderEditorKeyGesture
    {
        /// <summary>
        /// Returns the shared instance rather than a copy. WPF's KeyGesture exposes its key and
        /// modifiers as read-only, so callers cannot alter the shortcut through this reference.
        /// </summary>
        public static KeyGesture ContactOption
        {
            get { return contactOption; }
        }

        public static KeyGesture CoilOption
        {
            get { return coilOption; }
        }
        public static KeyGesture JumpOption
        {
            get { return jumpOption; }
        }

        public static KeyGesture AddNetworkUnder
        {
            get { return addNetworkUnder; }
        }

        public static KeyGesture AddNetworkAbove
        {
            get { return addNetworkAbove; }
        }

        public static KeyGesture VerticalLineOption
        {
            get { return verticalLineOption; }
        }

        public static KeyGesture TriggerOption
        {
            get { return triggerOption; }
        }

        public static KeyGesture CompareOption
        {
            get { return compareOption; }
        }

        public static KeyGesture ShowHideAllNWComment
        {
            get { return showHideAllNWComment; }
        }

        public static KeyGesture ShowHideDeviceComment
        {
            get { return showHideDeviceComment; }
        }

        public static KeyGesture SymbolAddressOption
        {
            get { return symbolAddressOption; }
        }

        public static KeyGesture ToggleSelectedNetworks
        {
            get { return toggleSelectedNetworks; }
        }

        public static KeyGesture ToggleAllNetworks
        {
            get { return toggleAllNetworks; }
        }

        public static KeyGesture InsertBlockOption
        {
            get { return insertBlockOption; }
        }

        public static KeyGesture InsertInlineSTOption
        {
            get { return insertInlineSTOption; }
        }

        public static KeyGesture AddLabel
        {
            get { return addLabel; }
        }

        public static KeyGesture StartDebug
        {
            get { return startDebug; }
        }

        public static KeyGesture SetBreakpoint
        {
            get { return setBreakpoint; }
        }

        public static KeyGesture ClearBreakpoint
        {
            get { return clearBreakpoint; }
        }

        public static KeyGesture NextBreakpoint
        {
            get { return nextBreakpoint; }
        }

        public static KeyGesture StepOver
        {
            get { return stepOver; }
        }

        public static KeyGesture TraceInto
        {
            get { return traceInto; }
        }

        public static KeyGesture ContinueRun
        {
            get { return continueRun; }
        }

        public static KeyGesture StopContinueRun
        {
            get { return stopContinueRun; }
        }

        public static KeyGesture StartOnlineEdit
        {
            get { return startOnlineEdit; }
        }

        public static KeyGesture DownloadOnlineEdit
        {
            get { return downloadOnlineEdit; }
        }


        /// <summary>
        /// The string is rebuilt on every read from the current UI culture, so a culture change at
        /// run time shows up the next time it is read.
        /// </summary>
        public static string ContactOptionString 
        { get { return GetEmbraceKeyGestureString(contactOption); } }

        public static string CoilOptionString
        { get { return GetEmbraceKeyGestureString(coilOption); } }

        public static string JumpOptionString
        { get { return GetEmbraceKeyGestureString(jumpOption); } }

        public static string AddNetworkUnderString
        { get { return GetEmbraceKeyGestureString(addNetworkUnder); } }

        public static string AddNetworkAboveString
        { get { return GetEmbraceKeyGestureString(addNetworkAbove); } }

        public static string VerticalLineOptionString
        { get { return GetEmbraceKeyGestureString(verticalLineOption); } }

        public static string TriggerOptionString
        { get { return GetEmbraceKeyGestureString(triggerOption); } }

        public static string CompareOptionString
        { get { return GetEmbraceKeyGestureString(compareOption); } }

        public static string ShowHideAllNWCommentString
        { get { return GetEmbraceKeyGestureString(showHideAllNWComment); } }

        public static string ShowHideDeviceCommentString
        { get { return GetEmbraceKeyGestureString(showHideDeviceComment); } }

        public static string SymbolAddressOptionString
        { get { return GetEmbraceKeyGestureString(symbolAddressOption); } }

        public static string ToggleSelectedNetworksString
        { get { return GetEmbraceKeyGestureString(toggleSelectedNetworks); } }

        public static string ToggleAllNetworksString
        { get { return GetEmbraceKeyGestureString(toggleAllNetworks); } }

        public static string InsertBlockOptionString
        { get { return GetEmbraceKeyGestureString(insertBlockOption); } }

        public static string InsertInlineSTOptionString
        { get { return GetEmbraceKeyGestureString(insertInlineSTOption); } }

        public static string AddLabelString
        { get { return GetEmbraceKeyGestureString(addLabel); } }

        /// <summary>
        /// This property and its two neighbours, along with StepOutString and GoToCurrentStepString
        /// further down, have no KeyGesture property. Code that needs their gesture for input
        /// binding cannot get it from this class.
        /// </summary>
        public static string AddBookmarkString
        { get { return GetEmbraceKeyGestureString(addBookmark); } }

        public static string PreviousInDocBookmarkString
        { get { return GetEmbraceKeyGestureString(previousInDocBookmark); } }

        public static string NextInDocBookmarkString
        { get { return GetEmbraceKeyGestureString(nextInDocBookmark); } }

        public static string StartDebugString
        { get { return GetEmbraceKeyGestureString(startDebug); } }

        public static string SetBreakpointString
        { get { return GetEmbraceKeyGestureString(setBreakpoint); } }

        public static string ClearBreakpointString
        { get { return GetEmbraceKeyGestureString(clearBreakpoint); } }

        public static string NextBreakpointString
        { get { return GetEmbraceKeyGestureString(nextBreakpoint); } }

        public static string StepOverString
        { get { return GetEmbraceKeyGestureString(stepOver); } }

        public static string TraceIntoString
        { get { return GetEmbraceKeyGestureString(traceInto); } }

        public static string ContinueRunString
        { get { return GetEmbraceKeyGestureString(continueRun); } }

        public static string StopContinueRunString
        { get { return GetEmbraceKeyGestureString(stopContinueRun); } }

        public static string StartOnlineEditString
        { get { return GetEmbraceKeyGestureString(startOnlineEdit); } }

        public static string DownloadOnlineEditString
        { get { return GetEmbraceKeyGestureString(downloadOnlineEdit); } }

        /// <summary>
        /// stepOut and goToCurrentStep are reachable only through these two string properties.
        /// </summary>
        public static string StepOutString
        { get { return GetEmbraceKeyGestureString(stepOut); } }

        public static string GoToCurrentStepString
        { get { return GetEmbraceKeyGestureString(goToCurrentStep); } }

        /// <summary>
        /// Static initializers run before the first access to any member, so the properties
        /// declared above never observe a null field. None of these initializers reads another
        /// field, so their order does not matter.
        /// </summary>
        private static KeyGesture contactOption = new KeyGesture(Key.K, ModifierKeys.Control);
        private static KeyGesture coilOption = new KeyGesture(Key.Q, ModifierKeys.Control);
        /// <summary>
        /// Twelve fields in this list are built as a bare Escape with no modifiers. They compare
        /// equal in key and modifiers, so their display strings are identical, and a keystroke
        /// matching one of them matches all of them.
        /// </summary>
        private static KeyGesture jumpOption = new KeyGesture(Key.Escape);
        private static KeyGesture addNetworkUnder = new KeyGesture(Key.I, ModifierKeys.Control);
        private static KeyGesture addNetworkAbove = new KeyGesture(Key.I, ModifierKeys.Control | ModifierKeys.Shift);
        private static KeyGesture verticalLineOption = new KeyGesture(Key.V, ModifierKeys.Control | ModifierKeys.Shift);
        private static KeyGesture triggerOption = new KeyGesture(Key.Escape);
        private static KeyGesture compareOption = new KeyGesture(Key.Escape);
        private static KeyGesture showHideAllNWComment = new KeyGesture(Key.C, ModifierKeys.Control | ModifierKeys.Shift);
        private static KeyGesture showHideDeviceComment = new KeyGesture(Key.Escape);
        private static KeyGesture symbolAddressOption = new KeyGesture(Key.Escape);
        private static KeyGesture toggleSelectedNetworks = new KeyGesture(Key.E, ModifierKeys.Control | ModifierKeys.Shift);
        private static KeyGesture toggleAllNetworks = new KeyGesture(Key.A, ModifierKeys.Control | ModifierKeys.Shift);
        private static KeyGesture insertBlockOption = new KeyGesture(Key.B, ModifierKeys.Control);
        /// <summary>
        /// Ctrl+B, Alt+B and Ctrl+Shift+B share the B key but differ in modifiers, so each one is a
        /// separate shortcut.
        /// </summary>
        private static KeyGesture insertInlineSTOption = new KeyGesture(Key.B, ModifierKeys.Alt);
        private static KeyGesture addLabel = new KeyGesture(Key.B, ModifierKeys.Control | ModifierKeys.Shift);
        /// <summary>
        /// The F12 key is used four times in this list: Ctrl+F12, Alt+Shift+F12, Alt+F12, and F12
        /// alone for goToCurrentStep. Keep the modifier sets distinct when changing any of them.
        /// </summary>
        private static KeyGesture addBookmark = new KeyGesture(Key.F12, ModifierKeys.Control);
        private static KeyGesture previousInDocBookmark = new KeyGesture(Key.F12, ModifierKeys.Alt | ModifierKeys.Shift);
        private static KeyGesture nextInDocBookmark = new KeyGesture(Key.F12, ModifierKeys.Alt);
        private static KeyGesture startDebug = new KeyGesture(Key.Escape);
        /// <summary>
        /// Breakpoint and stepping gestures that use function keys take no modifier. WPF accepts a
        /// modifier-less KeyGesture for function keys.
        /// </summary>
        private static KeyGesture setBreakpoint = new KeyGesture(Key.F9);
        private static KeyGesture clearBreakpoint = new KeyGesture(Key.Escape);
        private static KeyGesture nextBreakpoint = new KeyGesture(Key.Escape);
        private static KeyGesture stepOver = new KeyGesture(Key.F10);
        private static KeyGesture stepOut = new KeyGesture(Key.F11);
        private static KeyGesture goToCurrentStep = new KeyGesture(Key.F12);
        private static KeyGesture traceInto = new KeyGesture(Key.F8);
        private static KeyGesture continueRun = new KeyGesture(Key.Escape);
        private static KeyGesture stopContinueRun = new KeyGesture(Key.Escape);
        private static KeyGesture startOnlineEdit = new KeyGesture(Key.Escape);
        private static KeyGesture downloadOnlineEdit = new KeyGesture(Key.Escape);

        /// <summary>
        /// Wraps a gesture's display text in parentheses so it can be appended after a command
        /// label. For example, contactOption (Ctrl with K) yields "(Ctrl+K)". A null argument
        /// throws NullReferenceException at the call below. The method is public, so it also
        /// formats gestures that do not come from this class.
        /// </summary>
        public static string GetEmbraceKeyGestureString(KeyGesture keyGesture)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("(");
            // The gesture has no display string of its own, so WPF builds the text from the
            // modifiers and key using the current UI culture. Modifier names and their order come
            // from WPF's converters, not from this class.
            sb.Append(keyGesture.GetDisplayStringForCulture(CultureInfo.CurrentUICulture));
            // The closing bracket is always appended, even if the display text is empty. An empty
            // display string would therefore give "()".
            sb.Append(")");
            return sb.ToString();
        }
    }
}
