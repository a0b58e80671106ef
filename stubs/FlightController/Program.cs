// Stand-in for the flight controller: console host of FlightControllerServer.
// Usage: FlightController [tcpport=5760] [udpport]
using System;
using System.Net;
using System.Threading;

namespace FlightController
{
    static class Program
    {
        static void Main(string[] args)
        {
            int tcp = args.Length > 0 ? int.Parse(args[0]) : 5760;
            int udp = args.Length > 1 ? int.Parse(args[1]) : -1;
            using (var fc = new FlightControllerServer(IPAddress.Any, tcp, udp))
            {
                Console.WriteLine("flight controller stand-in: tcp " + fc.Port + (udp >= 0 ? ", udp " + fc.UdpPort : "") + "; Enter quits");
                if (Console.ReadLine() == null)
                    Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
