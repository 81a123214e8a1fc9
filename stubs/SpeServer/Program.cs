// Stand-in for the DormeRel Email server: the console program that runs it on this machine.
using System;
using System.IO;
using System.Threading;

namespace SpeServer {
    /// <summary>
    /// SpeServer.exe [port] [outbox folder]: runs the server until Enter or Ctrl+C.
    /// </summary>
    public class Program {
        public static void Main(string[] args) {
            int Port = args.Length > 0 ? int.Parse(args[0]) : 8401;
            string Outbox = Path.GetFullPath(args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "outbox"));
            string Data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            Server S = new Server(Port, Outbox, Data);
            S.Start();
            Console.WriteLine("DormeRel Email server stand-in listening on http://127.0.0.1:" + Port + "/ and http://localhost:" + Port + "/");
            Console.WriteLine("Outbox: " + Outbox);
            Console.WriteLine("Sample account (Account,UserID,Password,Email): " + File.ReadAllLines(Path.Combine(Data, "accounts.csv"))[1]);
            Console.WriteLine("Press Enter or Ctrl+C to stop.");
            // Without a console to read (run in the background) it waits until it is stopped.
            if (Console.ReadLine() == null) {
                Thread.Sleep(Timeout.Infinite);
            }
            S.Stop();
        }
    }
}
