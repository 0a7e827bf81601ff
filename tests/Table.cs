// Test helper: the example's scene with the server stand-in in-process, frames on simulated time.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Table : IDisposable
{
    public const float Dt = 1 / 30f;
    public GameServer Server;

    public Table(string user = "alice", byte[] wall = null, params string[] players)
    {
        ResetStatics();
        Server = new GameServer(0, wall, players.Length > 0 ? players : new[] { user + ":3:2" });
        Server.Start();
        GameConfig.ServerIP = "127.0.0.1";
        GameConfig.ServerPort = Server.Port;
        GameConfig.UserName = user;
        SceneBuilder.Build();
        Step(0);
    }

    // Singletons, events and table state live in statics: back to a fresh start.
    static void ResetStatics()
    {
        MessageLogic.Close();
        Engine.Reset();
        foreach (Type t in typeof(GameRun).Assembly.GetTypes())
        {
            if (t.IsGenericTypeDefinition)
                continue;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!f.IsLiteral && !f.IsInitOnly && (typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) || typeof(Delegate).IsAssignableFrom(f.FieldType)))
                    f.SetValue(null, null);
            }
        }
        Desk.Players = new Player[] { new Player(), new Player() };
        Desk.Kept = false;
        Room.currRoomInfo = new RoomInfo();
        MessageLogic.m_LoginState = 0;
        MessageLogic.G_SuanFenOverState = 0;
        MJHelper.CurrOper = new List<OPERRet>();
        MJHelper.IsAskingHu = false;
        MJHelper.flgIsZahu = false;
        ((Queue<byte[]>)typeof(MessageLogic).GetField("received", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
    }

    static int available(TcpClient c)
    {
        try
        {
            return c == null || c.Client == null ? 0 : c.Available;
        }
        catch (ObjectDisposedException)
        {
            return 0;
        }
    }

    // Waits (on the wall clock, bounded) until neither side has unread bytes.
    public void Settle()
    {
        TcpClient client = (TcpClient)typeof(MessageLogic).GetField("client", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        List<TcpClient> conns = (List<TcpClient>)typeof(GameServer).GetField("clients", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Server);
        object sync = typeof(GameServer).GetField("sync", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Server);
        Stopwatch sw = Stopwatch.StartNew();
        int quiet = 0;
        while (quiet < 3 && sw.ElapsedMilliseconds < 5000)
        {
            int pending = available(client);
            lock (sync)
                foreach (TcpClient c in conns)
                    pending += available(c);
            quiet = pending == 0 ? quiet + 1 : 0;
            Thread.Yield();
        }
    }

    public void Step(float dt = Dt)
    {
        Settle();
        Engine.Frame(dt);
    }

    public void Run(float seconds)
    {
        for (float t = 0; t < seconds; t += Dt)
            Step();
    }

    // Waits for what the network brings, in frames that take no simulated time, bounded on the
    // wall clock (Settle cannot see a message that the other side is still handling).
    public void Await(Func<bool> cond)
    {
        Stopwatch sw = Stopwatch.StartNew();
        while (!cond())
        {
            Assert.True(sw.ElapsedMilliseconds < 5000, "not reached in 5 s");
            Step(0);
        }
    }

    // The client starts again: a fresh scene logs in to the same server.
    public void Restart()
    {
        ResetStatics();
        SceneBuilder.Build();
        Step(0);
    }

    public void Until(Func<bool> cond, float maxSeconds = 30)
    {
        for (float t = 0; !cond(); t += Dt)
        {
            Assert.True(t < maxSeconds, "condition not reached in " + maxSeconds + " simulated seconds");
            Step();
        }
    }

    public void Dispose()
    {
        MessageLogic.Close();
        Server.Stop();
        Engine.Reset();
    }
}
