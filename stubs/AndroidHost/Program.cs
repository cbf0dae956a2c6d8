// The start on this machine: dotnet run --project stubs/AndroidHost [-- DATENORDNER]
// Starts the app on an empty or existing data folder (default: ./daten), prints each page that is
// shown, and ends with the app put to sleep on Ctrl+C or at the end of the input.
using System;
using System.Threading;

namespace Fentetor.AndroidHost
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var host = Host.Starte(args.Length > 0 ? args[0] : "daten", Console.Out);
            var ende = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; ende.Set(); };
            new Thread(() => { while (Console.In.ReadLine() != null) { } ende.Set(); }) { IsBackground = true }.Start();
            ende.Wait();
            host.Beenden();
        }
    }
}
