/*
 * Builds the scene for the flavour named in the first argument, then runs a loop that alternates
 * between executing queued stdin commands and stepping the engine in 1/30 s frames. A background
 * thread feeds stdin lines into a blocking queue, so the loop never blocks on input. "wait N" lets
 * about N seconds of frames pass before the next command is taken. The loop ends on quit, or once
 * input is closed and no wait is pending.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

namespace Host
{
    /// <summary>The start: does the engine's part. Builds the flavour's scene, runs the frame loop and reads one command a line from stdin.</summary>
    public static class Start
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1) { Console.Error.WriteLine("usage: Host usb|rz|yj [--data DIR]"); return 2; }
            int d = Array.IndexOf(args, "--data");
            // Without --data, or with --data as the last argument, the directory is "appdata"
            // under the working directory.
            string dataDir = Path.GetFullPath(d >= 0 && d + 1 < args.Length ? args[d + 1] : "appdata");
            SceneBuilder.Build(args[0], dataDir);

            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string l;
                while ((l = Console.ReadLine()) != null) lines.Add(l);
                // Marking the queue complete at end of input lets the loop tell "no line yet"
                // apart from "no more lines".
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            const float frame = 1f / 30f;
            float waitLeft = 0;
            while (!Engine.QuitRequested)
            {
                string line;
                // While lines are queued and no wait is pending, commands run back to back with no
                // frame steps between them.
                if (waitLeft <= 0 && lines.TryTake(out line))
                {
                    string[] w = line.Trim().Split(' ');
                    string output = "";
                    try
                    {
                        // "wait 1" sets one second, which the frame branch below uses up in about
                        // 30 steps; "wait" with no number falls through to Commands.Run, which
                        // reports an unknown command.
                        if (w[0] == "wait" && w.Length > 1) waitLeft = float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture);
                        else output = Commands.Run(line);
                    }
                    catch (Exception e) { output = "error: " + e.Message; }
                    // Trailing newlines, such as those from show, are trimmed so that no blank
                    // line follows the output.
                    if (output != "") Console.WriteLine(output.TrimEnd('\n'));
                    continue;
                }
                // This is reached only when no line was taken, so every queued command has run
                // before the loop ends.
                if (waitLeft <= 0 && lines.IsCompleted) break;
                // When idle, the engine keeps stepping at roughly 30 frames a second of real time.
                Thread.Sleep((int)(frame * 1000));
                Engine.Step(frame);
                waitLeft -= frame;
            }
            Engine.Quit();
            return 0;
        }
    }
}
