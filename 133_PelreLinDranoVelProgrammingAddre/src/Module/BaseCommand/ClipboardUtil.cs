using System.Threading;
using System.Windows;

namespace PelreLin.DranoVel.Programming.Address.View.Module.BaseCommand
{
    /// <summary>
    /// Reads the clipboard, which another program may hold open for a moment.
    /// </summary>
    public static class ClipboardUtil
    {
        /// <summary>
        /// The clipboard's text, or an empty string when it holds none. A failed read is tried
        /// again once per millisecond for up to <paramref name="retryCount"/> times.
        /// </summary>
        public static string TryGetClipboardText(int retryCount)
        {
            for (int i = 0; ; i++)
            {
                try
                {
                    return Clipboard.ContainsText() ? Clipboard.GetText() : string.Empty;
                }
                catch (System.Runtime.InteropServices.ExternalException)
                {
                    if (i >= retryCount)
                    {
                        return string.Empty;
                    }
                    Thread.Sleep(1);
                }
            }
        }
    }
}
