/*
 * Command-line launcher that copies data folders bundled beside the executable into a shared
 * ProgramData location and then opens a configuration dialog exported by a native DLL. Main
 * accepts either three arguments (project path, module position, language ID) or five, which add
 * input and output exchange length limits passed to the DLL before the dialog opens. Any
 * exception, including a failure to load the DLL, is swallowed, and the process exits quietly.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace EnConfigLauncher
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            try
            {
                if (args.Count() < 1)
                {
                    MessageBox.Show("No argument");
                    return;
                }

                // Any argument count other than 3 or 5, such as 2 or 4, matches neither branch and
                // exits without a message.
                if (args.Count() == 3)
                {
                    string projPath = args[0];
                    string modPos = args[1];
                    if (!int.TryParse(args[2], out int langID))
                    {
                        MessageBox.Show("Argument parse fail");
                        return;
                    }

                    CopyFilesToProgramData();
                    RunEnconfig(projPath, modPos, langID);
                }
                else if (args.Count() == 5)
                {
                    string projPath = args[0];
                    string modPos = args[1];
                    if (!int.TryParse(args[2], out int langID))
                    {
                        MessageBox.Show("Argument parse fail");
                        return;
                    }

                    if (!int.TryParse(args[3], out int lenInMax))
                    {
                        MessageBox.Show("Argument parse fail");
                        return;
                    }

                    if (!int.TryParse(args[4], out int lenOutMax))
                    {
                        MessageBox.Show("Argument parse fail");
                        return;
                    }

                    CopyFilesToProgramData();
                    // The limits are set before the dialog is shown; the three-argument path never
                    // sets them.
                    SendMessageForm.SetDataExchangeLenMax_10EN(lenInMax, lenOutMax);
                    RunEnconfig(projPath, modPos, langID);
                }
            }
            catch (Exception)
            {
            }
        }

        private static void RunEnconfig(string projPath, string modPos, int langID)
        {
            // Hard code port number and version number to fixed value,
            // because this part has no UI and not to be important.
            int commgrPort = 0;
            int fwVer = 0x2000;
            SendMessageForm.ShowDialog_10EN(projPath, modPos, commgrPort, langID, fwVer);
        }

        /// <summary>
        /// Resolves the executable's folder by converting the assembly CodeBase URI to a local
        /// path. It then mirrors the AH10EN-5A and Module subfolders into the ProgramData tree,
        /// overwriting existing files.
        /// </summary>
        private static void CopyFilesToProgramData()
        {
            // Get current path of exe
            string executableLocation = System.IO.Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);

            // Get path of ProgramData
            string storageLocation = Path.Combine(new string[] {
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "Contoso Controls",
                "HWCONFIG",
                "Data",
                "ENCONFIG"
            });

            // Both copy results are ignored, so a failed copy does not stop the dialog from
            // opening.
            DirectoryExtension.Copy(Path.Combine(executableLocation, "AH10EN-5A"), Path.Combine(storageLocation, "AH10EN-5A"));
            DirectoryExtension.Copy(Path.Combine(executableLocation, "Module"), Path.Combine(storageLocation, "Module"));
        }
    }
}
