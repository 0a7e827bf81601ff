// Stand-in for the game server: its command line, printing the frames and reading operator lines.
using System;
using System.Collections.Generic;
using System.IO;

class Program
{
    static void Main(string[] args)
    {
        int port = 9000;
        byte[] wall = null;
        List<string> players = new List<string>();
        for (int i = 0; i < args.Length; i += 2)
        {
            if (args[i] == "--port" && i + 1 < args.Length)
                port = int.Parse(args[i + 1]);
            else if (args[i] == "--wall" && i + 1 < args.Length)
                wall = Array.ConvertAll(File.ReadAllText(args[i + 1]).Split((char[])null, StringSplitOptions.RemoveEmptyEntries), byte.Parse);
            else if (args[i] == "--player" && i + 1 < args.Length)
                players.Add(args[i + 1]);
            else
            {
                Console.WriteLine("usage: Server [--port N] [--wall FILE] [--player NAME:WINS:LOSSES]...");
                return;
            }
        }
        GameServer server = new GameServer(port, wall, players);
        server.Start();
        Console.WriteLine("listening on 127.0.0.1:" + server.Port);
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim().Length > 0)
                server.Command(line);
        }
        server.Stop();
    }
}
