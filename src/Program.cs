/*
 * Shows a console spinner while an optional shell command runs hidden through the command
 * interpreter on a background thread, or for a minimum time given by -t. The thread clears a
 * shared flag when the process exits, and the loop stops once that flag is false and the time has
 * passed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace LoadingStar
{
    class Program
    {
        static void Main(string[] args)
        {
            var argMap = new Dictionary<string, string>();
            // Arguments are read as key-value pairs, so "-t 500 --command dir" gives two entries;
            // an unpaired trailing argument is ignored and a repeated key keeps its last value.
            for (var argIndex = 0; argIndex + 1 < args.Length; argIndex += 2)
            {
                argMap[args[argIndex]] = args[argIndex + 1];
            }
            

            string command;
            argMap.TryGetValue("--command", out command);
            var waitingForCommand = !String.IsNullOrEmpty(command);

            var time = 0d;
            if (argMap.TryGetValue("-t", out var timeString))
            {
                // The value is in milliseconds, compared against elapsed time in the loop
                // condition.
                time = Double.Parse(timeString);
            }

            if (!String.IsNullOrEmpty(command))
            {
                var processStartInfo = new ProcessStartInfo()
                {
                    Arguments = "/C " + command,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    FileName = Environment.GetEnvironmentVariable("ComSpec") ?? "C:\\Windows\\System32\\cmd.exe",
                    UseShellExecute = true,
                    WorkingDirectory = Directory.GetCurrentDirectory(),
                };

                new Thread(() =>
                {
                    using (var process = Process.Start(processStartInfo))
                    {
                        process.WaitForExit();
                    }
                    waitingForCommand = false;
                }).Start();
            }



            //Start Progress Stuff
            var start = DateTimeOffset.Now;
            const string states = "/-\\|";
            var i = 0;

            Console.CursorVisible = false;

            // With -t 1000 and a command ending after 300 ms, spinning lasts about one second.
            while (waitingForCommand || (DateTimeOffset.Now - start).TotalMilliseconds < time)
            {
                Console.Write(states[i]);
                // Moving back one column lets the next character overwrite this one in place.
                Console.CursorLeft -= 1;

                Thread.Sleep(200);

                i = (i + 1) % states.Length;
                
            }
            //Clean up the leftover cursor
            Console.Write(' ');
            // The space erases the last spinner character, then the cursor returns to that column.
            Console.CursorLeft -= 1;
            Console.CursorVisible = true;
        }
    }
}
