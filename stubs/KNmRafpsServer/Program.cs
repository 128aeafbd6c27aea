// Stand-in for the Kactus application server: hosts KNmRafpsService at net.tcp://localhost:{port}/{name}.
using System;
using System.Threading;

namespace KNmRafpsServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8123;
            string name = args.Length > 1 ? args[1] : "KNmRafpsWCF";
            KNmRafpsService.Open(port, name);
            Console.WriteLine("KNmRafpsServer listens at net.tcp://localhost:" + port + "/" + name);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
