// Stand-in for the handheld the app runs on: boots the app on the Android stand-in (stubs/Android) with its storage in
// --data DIR, then takes the user's actions from standard input, one command a line, printing what changed on the screen.
using System;

namespace AndroidHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int at = Array.IndexOf(args, "--data");
            if (at < 0 || at + 1 >= args.Length)
            {
                Console.Error.WriteLine("usage: AndroidHost --data DIR   (a new folder is a new install)");
                return 2;
            }
            var device = new Host(args[at + 1], Console.Out);
            // Commands from a file or pipe are echoed, so the output reads as a transcript.
            bool echo = Console.IsInputRedirected;
            device.Boot();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (echo)
                    Console.WriteLine("> " + line);
                if (!device.Execute(line))
                    break;
            }
            return 0;
        }
    }
}
