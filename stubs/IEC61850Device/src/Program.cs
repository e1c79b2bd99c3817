// Stand-in for the IEC 61850 test device (RETOM-61850) that 006 IECForm configures: console host.
// Usage: IEC61850Device.exe [address] [findPort] [dataPort] [linkPort]   (defaults 127.0.0.1 50000 50010 50020)
using System;
using System.Net;

namespace IEC61850Device
{
    static class Program
    {
        static void Main(string[] args)
        {
            IPAddress address = args.Length > 0 ? IPAddress.Parse(args[0]) : IPAddress.Loopback;
            int findPort = args.Length > 1 ? int.Parse(args[1]) : 50000;
            int dataPort = args.Length > 2 ? int.Parse(args[2]) : 50010;
            int linkPort = args.Length > 3 ? int.Parse(args[3]) : 50020;
            using (Device device = new Device(address, findPort, dataPort, linkPort))
            {
                device.Log = Console.WriteLine;
                device.Start();
                Console.WriteLine("IEC61850Device stand-in on {0}: find {1}, data {2}, link {3}. Enter to stop.", address, findPort, dataPort, linkPort);
                if (Console.In.ReadLine() == null)
                    System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }
        }
    }
}
