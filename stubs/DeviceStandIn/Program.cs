// Stand-in for the field devices that the programs talk to: serves them on 127.0.0.1 until Enter.
// "DeviceStandIn eip [port]": an EtherNet/IP adapter (port 44818 by default).
// "DeviceStandIn scope v1|v2 [port]": a controller's data tracer and logger (port 502 by default).
using System;
using System.Net;

namespace DeviceStandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length > 1 && args[0] == "scope")
            {
                using (ScopeController controller = new ScopeController(IPAddress.Loopback, args.Length > 2 ? int.Parse(args[2]) : 502, args[1] == "v2"))
                {
                    Console.WriteLine("Scope controller (" + args[1] + ") on 127.0.0.1:" + controller.Port);
                    Console.ReadLine();
                }
                return 0;
            }
            if (args.Length == 0 || args[0] != "eip")
            {
                Console.WriteLine("usage: DeviceStandIn eip [port] | scope v1|v2 [port]");
                return 1;
            }
            int port = args.Length > 1 ? int.Parse(args[1]) : EtherNetIPDevice.DefaultPort;
            using (EtherNetIPDevice device = new EtherNetIPDevice(IPAddress.Loopback, port))
            {
                Console.WriteLine("EtherNet/IP device on 127.0.0.1:" + port);
                Console.ReadLine();
            }
            return 0;
        }
    }
}
