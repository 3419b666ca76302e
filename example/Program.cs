// The start: registers the scene builders, loads the first scene and runs the player at about
// 60 frames a second, feeding it the commands read from standard input.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

static class Program
{
    static void Main(string[] args)
    {
        // Standard input is read on a background thread so the frame loop never blocks on
        // ReadLine; end of input queues quit.
        var lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            lines.Add("quit");
        }) { IsBackground = true }.Start();

        Scenes.Register();
        Console.WriteLine("Commands: " + Host.Commands);
        Player.Load(args.Length > 0 ? args[0] : "Splash");
        float waitUntil = 0;
        var clock = Stopwatch.StartNew();
        for (long frame = 1; Player.Running; frame++)
        {
            string command = null;
            // No command is taken while a wait is pending, so later lines queue until Time.time
            // reaches waitUntil.
            if (Time.time >= waitUntil && lines.TryTake(out command))
            {
                if (command.StartsWith("wait ")) waitUntil = Time.time + float.Parse(command.Substring(5), CultureInfo.InvariantCulture);
                // wait and quit end here and never reach Host.Execute; quit leads to
                // Application.Quit.
                if (command.StartsWith("wait ") || command.Trim() == "quit") command = null;
                if (command == null && Time.time >= waitUntil) Application.Quit();
            }
            Player.Frame(command == null ? null : () => Host.Execute(command));
            // Frame N is due at N*1000/60 ms, so frame 60 is due at 1000 ms. A late frame skips
            // the sleep, and the loop catches up.
            int ahead = (int)(frame * 1000 / 60 - clock.ElapsedMilliseconds);
            if (ahead > 0) Thread.Sleep(ahead);
        }
    }
}
