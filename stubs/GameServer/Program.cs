// Stand-in of the mobile game's server: entry point, run as `GameServer --port N`.
using System;
using System.Threading;

namespace GameServer
{
    /// <summary>
    /// Starts the stand-in server on 127.0.0.1 and keeps it up until the process is killed or Ctrl+C.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = 7000;
            for (int i = 0; i < args.Length - 1; i++)
            {
                if (args[i] == "--port")
                {
                    port = int.Parse(args[i + 1]);
                }
            }
            using (Server server = new Server(port))
            using (ManualResetEventSlim stop = new ManualResetEventSlim())
            {
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };
                server.Start();
                Console.Out.WriteLine("GameServer listening on 127.0.0.1:" + port);
                Console.Out.Flush();
                stop.Wait();
            }
        }
    }
}
