// Stand-in for MessageBoxManager (the helper that renames the buttons of the message boxes a
// thread shows): it keeps the captions. Mono's message box takes no window hook, so its buttons
// keep their own captions.
namespace System.Windows.Forms
{
    public static class MessageBoxManager
    {
        public static string OK = "&OK";
        public static string Cancel = "Cancel";

        public static bool IsRegistered { get; private set; }

        /// <summary>Applies the captions to the message boxes shown afterwards on this thread.</summary>
        public static void Register()
        {
            IsRegistered = true;
        }
    }
}
