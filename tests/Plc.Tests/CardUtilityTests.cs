using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.Win32;
using PelreLin.DranoVel.Plc.Function.CardUtility;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Resources;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using Xunit;

namespace Plc.Tests
{
    /// <summary>
    /// The card utility node of an AS controller ("CardUtility"): opening it starts the installed
    /// card utility program with the controller's connection (driver, address, station) handed
    /// over in an ini file; a shell script stands in for the program and keeps the arguments it was
    /// given.
    /// </summary>
    public class CardUtilityTests
    {
        [Fact]
        public void OpeningTheNodeHandsTheControllersConnectionToTheCardUtility()
        {
            string root = Path.Combine(Path.GetTempPath(), "plc-card-" + Guid.NewGuid().ToString("N"));
            string program = Path.Combine(Path.Combine(root, "BribeLor") + "\\ProductModule\\PLC_Module\\Software\\PLC_CARD", "PLC CARD.exe");
            string given = Path.Combine(root, "given.txt");
            // The program's path holds backslashes: Mono looks for the file under that name and
            // starts it under the name with the backslashes as separators; it stands in both.
            foreach (string place in new[] { program, program.Replace('\\', '/') })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(place));
                File.WriteAllText(place, "#!/bin/sh\necho \"$*\" > \"" + given + "\"\n");
                Process.Start("chmod", "+x \"" + place + "\"").WaitForExit();
            }
            Registry.SetValue(ResourcePath.REGISTRY_DEVICEDATA_PATH_64, ResourcePath.DIASTUDIO_COMMON_PATH_REG_KEY, root);
            try
            {
                using (var online = new OnlineAs())
                {
                    var cardUtility = (CardUtilityManager)online.Plc.FunctionNode["CardUtility"];
                    ITreeNodeItem node = Activator.CreateInstance<TreeNodeItem>();
                    cardUtility.AppendTreeNode(node);
                    node.DoubleClick();

                    Assert.True(SpinWait.SpinUntil(() => File.Exists(given) && new FileInfo(given).Length > 0, 10000));
                    // The program is given the ini file of the device, named without ".ini".
                    Assert.StartsWith("DES_", File.ReadAllText(given));
                    Assert.EndsWith(online.Resource.DeviceName, File.ReadAllText(given).TrimEnd());
                    var ini = File.ReadAllText(Path.Combine(FileUtility.GetUserFileDirPath(), online.Resource.DeviceName + ".ini"));
                    Assert.Contains("CPU=3000", ini);
                    Assert.Contains("DRIVER_ID=3", ini);
                    Assert.Contains("TARGET_IP=127.0.0.1" + Environment.NewLine, ini);
                    Assert.Contains("TARGET_PORT=" + online.Controller.Port, ini);
                    Assert.Contains("TARGET_STATION=1", ini);
                    Assert.Contains("CON_INTERFACE=2", ini);
                }
            }
            finally
            {
                using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\PelreLin\DIAStudio", true))
                    key?.DeleteValue(ResourcePath.DIASTUDIO_COMMON_PATH_REG_KEY, false);
                Directory.Delete(root, true);
            }
        }
    }
}
