using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace SolsaVel.Common.Utility
{
    public static partial class ExternalExecute
    {
        // The codes passed on the builders' command lines (209 HWCONFIG writes them as numbers).
        public enum Mode { Summit, EtherNet }
        public enum SummitModeMode { SummitMaster, AHMaster, MotionSlave }
        public enum ProtocolStackIndex { SR, SR2XBACS5Ethernet, SR2XBEIPClient }

        // The programs of this suite under their own names; any other is <Soft>.exe. All lie in
        // the program's folder.
        private static readonly Dictionary<Soft, string> FileNames = new Dictionary<Soft, string>
        {
            { Soft.PingTester, "PingTest.exe" },
            { Soft.IpManager, "IPManager.exe" },
            { Soft.EnConfig, "EnConfigLauncher.exe" },
        };

        public static string GetPath(Soft soft)
        {
            string name = FileNames.TryGetValue(soft, out string fileName) ? fileName : soft + ".exe";
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
        }

        public static bool IsDotNet4Installed() => Environment.Version.Major >= 4;

        public static bool IsInstalled(Soft soft) => File.Exists(GetPath(soft));

        /// <summary>Starts the program with the arguments; onExit runs when it ends.</summary>
        public static Process Run(Soft soft, string args, Action onExit = null)
        {
            var process = new Process { StartInfo = new ProcessStartInfo(GetPath(soft), args ?? string.Empty) { UseShellExecute = false } };
            if (onExit != null)
            {
                process.EnableRaisingEvents = true;
                process.Exited += (s, e) => onExit();
            }
            process.Start();
            return process;
        }
    }
}
