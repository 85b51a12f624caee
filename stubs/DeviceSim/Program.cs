// Stand-in device program, serving on 127.0.0.1 until Enter is pressed:
// "DeviceSim modbus-tcp [port]": a Modbus TCP controller (port 502 by default).
// "DeviceSim eip [port]": an EtherNet/IP adapter (port 44818 by default).
// "DeviceSim scope v1|v2 [port]": a controller's data tracer and logger (port 502 by default).
// "DeviceSim ah-motion [port]": a motion controller with a servo drive (port 502 by default), behind
// the communication manager (port 8895, driver 1).
// "DeviceSim ah [port]": an AH/AS series controller, protocol 0x42 over Modbus TCP (port 502 by default),
// with its racks and modules for scan, upload and download of the station.
// "DeviceSim as [port] [CPU code [module code ...]]": an AS station (port 502 by default): the CPU of that
// machine code (hex, for example 5A21) with those modules (hex codes) on its CPU rack.
// Both "ah" and "as" stand behind the communication manager (port 8895), whose driver 1 reaches them.
// "DeviceSim serial-drive <folder> [device ID [series ID]]": a servo drive on pseudo-terminals whose
// links stand in the folder as the firmware update tool finds them: COM1 a plain serial adapter on
// the drive's SCI boot port, COM2 the drive's USB serial port (device ID 1, series ID 11 by default).
using System;
using System.IO;
using System.Linq;
using System.Net;

namespace DeviceSim
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length > 1 && args[0] == "scope")
            {
                using (var controller = new ScopeController(IPAddress.Loopback, args.Length > 2 ? int.Parse(args[2]) : 502, args[1] == "v2"))
                {
                    Console.WriteLine("Scope controller (" + args[1] + ") on 127.0.0.1:" + controller.Port);
                    Console.ReadLine();
                }
                return 0;
            }
            if (args.Length > 0 && args[0] == "ah-motion")
            {
                using (var controller = new AhMotionController(args.Length > 1 ? int.Parse(args[1]) : 502))
                using (Manager(controller.Port))
                {
                    Console.WriteLine("Motion controller with a servo drive on 127.0.0.1:" + controller.Port + ", communication manager on 127.0.0.1:" + CommgrHost.ManagerPort);
                    Console.ReadLine();
                }
                return 0;
            }
            if (args.Length > 0 && args[0] == "eip")
            {
                int port = args.Length > 1 ? int.Parse(args[1]) : EipDevice.DefaultPort;
                using (new EipDevice(port))
                {
                    Console.WriteLine("EtherNet/IP adapter on 127.0.0.1:" + port);
                    Console.ReadLine();
                }
                return 0;
            }
            if (args.Length > 0 && args[0] == "ah")
            {
                using (var controller = new AhStation(args.Length > 1 ? int.Parse(args[1]) : 502))
                using (Manager(controller.Port))
                {
                    Console.WriteLine("AH/AS controller on 127.0.0.1:" + controller.Port + ", communication manager on 127.0.0.1:" + CommgrHost.ManagerPort);
                    Console.ReadLine();
                }
                return 0;
            }
            if (args.Length > 0 && args[0] == "as")
            {
                using (var controller = new AsStation(args.Length > 1 ? int.Parse(args[1]) : 502) { Firmware = 0x1000 })
                using (Manager(controller.Port))
                {
                    if (args.Length > 2)
                        controller.CpuCode = Convert.ToUInt16(args[2], 16);
                    var rack = new AsStation.Rack();
                    foreach (string code in args.Skip(3))
                    {
                        // module id, then version 01.00.00
                        ushort id = Convert.ToUInt16(code, 16);
                        rack.Modules.Add(new AsStation.Module { Record = new byte[] { (byte)(id >> 8), (byte)id, 0, 1 }.Concat(new byte[20]).ToArray() });
                    }
                    controller.Installed.Racks[1] = rack;
                    Console.WriteLine("AS station (CPU " + controller.CpuCode.ToString("X4") + ", modules " + string.Join(" ", args.Skip(3)) + ") on 127.0.0.1:" + controller.Port + ", communication manager on 127.0.0.1:" + CommgrHost.ManagerPort);
                    Console.ReadLine();
                }
                return 0;
            }
            if (args.Length > 1 && args[0] == "serial-drive")
            {
                string folder = Path.GetFullPath(args[1]);
                ushort deviceId = args.Length > 2 ? ushort.Parse(args[2]) : (ushort)1;
                ushort seriesId = args.Length > 3 ? ushort.Parse(args[3]) : (ushort)11;
                using (new SerialDrive(deviceId, seriesId, Path.Combine(folder, "USB-VID_05DD&PID_0603", "tty"), Path.Combine(folder, "SCI", "tty")))
                {
                    // A port is a link COM<n> to the "tty" link in the folder named after its PnP ID.
                    Link(Path.Combine(folder, "SCI", "tty"), Path.Combine(folder, "COM1"));
                    Link(Path.Combine(folder, "USB-VID_05DD&PID_0603", "tty"), Path.Combine(folder, "COM2"));
                    Console.WriteLine("Servo drive (device ID " + deviceId + ", series ID " + seriesId + ") on " + folder + "/COM2, its SCI boot port on COM1");
                    Console.ReadLine();
                }
                return 0;
            }
            if (args.Length < 1 || args[0] != "modbus-tcp")
            {
                Console.WriteLine("usage: DeviceSim modbus-tcp [port] | eip [port] | scope v1|v2 [port] | ah-motion [port] | ah [port] | as [port] [CPU code [module code ...]] | serial-drive <folder> [device ID [series ID]]");
                return 1;
            }
            using (var device = new ModbusTcpDevice(args.Length > 1 ? int.Parse(args[1]) : 502))
            {
                Console.WriteLine("Modbus TCP device on 127.0.0.1:" + device.Port);
                Console.ReadLine();
            }
            return 0;
        }

        /// <summary>The communication manager with its Ethernet driver 1 ("Ethernet1"), which reaches the device on that port.</summary>
        private static CommgrHost Manager(int port)
        {
            var manager = new CommgrHost();
            manager.AddDriver(new PelreLin.DranoVel.Communication.Driver.CommgrDriver { DriverName = "Ethernet1", DriverId = 1, DriverType = PelreLin.DranoVel.Communication.Commgr.CommgrDriverType.Ethernet }, "127.0.0.1:" + port);
            return manager;
        }

        private static void Link(string target, string link)
        {
            File.Delete(link);
            System.Diagnostics.Process.Start("ln", string.Format("-s \"{0}\" \"{1}\"", target, link)).WaitForExit();
        }
    }
}
