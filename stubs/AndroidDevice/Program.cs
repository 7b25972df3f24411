// The phone: `dotnet run --project stubs/AndroidDevice -- <app folder>`, then one command a line (see DeviceSession.Help).
using System;

namespace AndroidDevice
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 0) { Console.Error.WriteLine("usage: AndroidDevice <app folder> [device folder]"); return 2; }
            var session = new DeviceSession();
            Console.WriteLine(session.Start(args[0], args.Length > 1 ? args[1] : null));
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit") break;
                Console.WriteLine(session.Run(line));
            }
            return 0;
        }
    }
}
