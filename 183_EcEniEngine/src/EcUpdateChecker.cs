using System;
using System.Net;

namespace EcEniEngine
{
    /// <summary>
    /// Provides the information about updates of the EC-Inspector or EC-Engineer from the valvovia software page.
    /// </summary>
    public class EcUpdateChecker
    {
        /// <summary>
        /// Returns if there is a new version to download and the link to this version.
        /// </summary>
        /// <param name="version">The current version of your EC-Inspector or EC-Engineer</param>
        /// <param name="link">The download-link for the current version (Windows EC Tools)</param>
        public bool GetCurrentVersion(out string version, out string link)
        {
            version = null;
            link = null;

            try
            {
                var client = new WebClient();
                //Downloading the newest version informations (version and link) from the valvovia homepage as a string
                var texxt = client.DownloadString("http://updates.example/EC-Tools/version-check.html");

                //Splitting the string into an array, contains now for example: EC-Inspector_Version: 3.0.0.6165 <download link>
                var words = texxt.Split();

                for (var i = 0; i < words.Length; i++)
                    if (EcEniEngineDefaults.ActivateInspectorHandling)
                    {
                        if (words[i] == "EC-Inspector_Version:")
                        {
                            version = words[i + 1]; //EC-Inspector_Version: is 3.0.0.6165
                            link = words[i + 2]; //the download link
                            break;
                        }
                    }
                    else
                    {
                        if (words[i] == "EC-Engineer_Version:")
                        {
                            version = words[i + 1]; //EC-Engineer_Version: is 3.0.0.6165
                            link = words[i + 2]; //the download link
                            break;
                        }
                    }

                return version != null && link != null;
            }
            catch (WebException) //errors happen here if no internet connection exists
            {
                return false;
            }
            catch (Exception ex)
            {
                DraneZa.Logger.LogManager.GlobalLogger.LogException("GetCurrentVersion()", ex);
                return false;
            }
        }

        public static bool UpdateAvailable(out string version, out string link)
        {
            var checker = new EcUpdateChecker();

            if (checker.GetCurrentVersion(out version, out link))
            {
                var versionSplitted = version.Split('.');
                var thisVersionSplitted = EcEniEngineDefaults.AssemblyVersionString.Split('.');

                if (versionSplitted.Length >= 3 && thisVersionSplitted.Length >= 3)
                {
                    if (int.Parse(thisVersionSplitted[0]) < int.Parse(versionSplitted[0])) return true;
                    if (int.Parse(thisVersionSplitted[0]) == int.Parse(versionSplitted[0]))
                    {
                        if (int.Parse(thisVersionSplitted[1]) < int.Parse(versionSplitted[1])) return true;
                        if (int.Parse(thisVersionSplitted[1]) == int.Parse(versionSplitted[1]))
                        {
                            if (int.Parse(thisVersionSplitted[2]) < int.Parse(versionSplitted[2]))
                                return true;
                            if (int.Parse(thisVersionSplitted[2]) == int.Parse(versionSplitted[2]) &&
                                versionSplitted.Length > 3 && thisVersionSplitted.Length > 3 &&
                                int.Parse(thisVersionSplitted[3]) < int.Parse(versionSplitted[3]))
                                return true;
                        }
                    }
                }
            }

            return false;
        }
    }
}
