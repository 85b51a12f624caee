using System;
using System.IO;

namespace PelreLin.DIAStudio.Resources
{
    /// <summary>
    /// The current user's DIAStudio folders: the roaming one and the local one.
    /// </summary>
    public static class DIAStudioUserPath
    {
        public static string DIAStudioUserAppDataPath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "DIAStudio"); }
        }

        public static string DIAStudioUserLocalAppDataPath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DIAStudio"); }
        }
    }
}
