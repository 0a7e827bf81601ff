// Plays the host's part: runs the table scene in real time and takes typed commands.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--server")
            {
                string[] hp = args[i + 1].Split(':');
                GameConfig.ServerIP = hp[0];
                GameConfig.ServerPort = int.Parse(hp[1]);
            }
            else if (args[i] == "--user")
                GameConfig.UserName = args[i + 1];
        }
        SceneBuilder.Build();

        // Lines are read on their own thread and run between frames.
        Queue<string> lines = new Queue<string>();
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
                lock (lines) lines.Enqueue(line);
            lock (lines) lines.Enqueue("quit");
        });
        reader.IsBackground = true;
        reader.Start();

        Stopwatch clock = Stopwatch.StartNew();
        double last = 0;
        while (true)
        {
            double now = clock.Elapsed.TotalSeconds;
            string cmd = null;
            lock (lines)
                if (lines.Count > 0)
                    cmd = lines.Dequeue();
            if (cmd == "quit")
                break;
            // As Unity's console, an exception in an input handler or a frame is logged and the
            // frames go on; input comes before the frame's updates.
            try
            {
                if (cmd != null)
                    Console.Write(Host.Run(cmd));
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
            }
            try
            {
                Engine.Frame((float)(now - last));
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
            }
            last = now;
            Thread.Sleep(33);
        }
        MessageLogic.Close();
    }
}
