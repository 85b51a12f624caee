// Stand-in device program: "DeviceSim modbus-tcp [port]" serves a Modbus TCP controller and
// "DeviceSim eip" an EtherNet/IP adapter on 127.0.0.1, until Enter is pressed.
using System;

namespace DeviceSim
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 1 && args[0] == "eip")
            {
                using (new EipDevice())
                {
                    Console.WriteLine("EtherNet/IP adapter on 127.0.0.1:44818");
                    Console.ReadLine();
                }
                return 0;
            }
            if (args.Length < 1 || args[0] != "modbus-tcp")
            {
                Console.WriteLine("usage: DeviceSim modbus-tcp [port] | DeviceSim eip");
                return 1;
            }
            using (var device = new ModbusTcpDevice(args.Length > 1 ? int.Parse(args[1]) : 502))
            {
                Console.WriteLine("Modbus TCP device on 127.0.0.1:" + device.Port);
                Console.ReadLine();
            }
            return 0;
        }
    }
}
