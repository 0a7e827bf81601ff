// Stand-in for the game server: a two-player table for one human client (seat 1) and a bot (seat 2).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class GameServer
{
    // Operation bytes, as the client's PaiOper.
    const byte FAPAI = 1, CHUPAI = 2, CHI_L = 3, CHI_M = 4, CHI_R = 5, PENG = 6, MGANG = 7, BGANG = 8, AGANG = 9,
        PIZI = 10, LAIZIG = 11, BUHUA = 12, TING = 13, JIABEI = 14, HU = 15, HAIDILAO = 17, GUO = 18;
    const byte UNCOMMIT = 0, SIT = 1, READY = 2, PLAYING = 3;
    // Round phases: waiting for 4_10, 4_11, the flowers (4_13), the human's turn, the human's answer to the bot's discard.
    const int DEAL = 0, LAIZI = 1, FLOWERS = 2, TURN = 3, ANSWER = 4;
    // The plain win flags (RETSuanfen's FIX_* bits of the "other" mask) and their points:
    // QINGYISE, HDLYUE, MENQING, NO19F, TINGPAI, ZIMO.
    static readonly long[] flags = { 1L << 58, 1L << 53, 1L << 48, 1L << 47, 1L << 46, 1L << 45 };
    static readonly int[] flagPoints = { 24, 8, 2, 2, 2, 2 };
    const int Caifu = 2;
    const byte Jbci = 2;
    const long DiJin = 10;
    const int Joined = 20, Left = 21;

    class Account
    {
        public string Name;
        public int Uid, Wins, Losses;
        public long Coin = 100000;
        public bool Seated;
        public Round Round;
    }

    class Round
    {
        public List<byte> Wall;
        public byte Pizi, Laizi, LastDraw, Discard, Used;
        public byte[] Dice = new byte[4];
        // [0] the human (seat 1), [1] the bot (seat 2): concealed tiles.
        public List<byte>[] Hands = { new List<byte>(), new List<byte>() };
        // The human's melds: oper, tile (a chi's lowest tile).
        public List<byte[]> Melds = new List<byte[]>();
        public List<byte[]> Log = new List<byte[]>();
        public int Phase;
        public bool Ting;
    }

    readonly object sync = new object();
    readonly int port;
    readonly byte[] wallOrder;
    readonly List<Account> accounts = new List<Account>();
    readonly Account bot = new Account { Name = "Bot", Uid = 9999, Coin = 1000000000 };
    readonly Random rnd = new Random();
    readonly List<TcpClient> clients = new List<TcpClient>();
    TcpListener listener;
    NetworkStream conn;
    Account me;

    public int Port { get; private set; }

    // players: NAME:WINS:LOSSES; wall: the dealer's 14, the other's 13, the head draws, ending with the tail (or null: shuffled).
    public GameServer(int port, byte[] wall, IEnumerable<string> players)
    {
        if (wall != null && wall.Length < 28)
            throw new ArgumentException("a wall needs 27 tiles to deal and a pizi");
        this.port = port;
        wallOrder = wall;
        foreach (string p in players)
        {
            string[] w = p.Split(':');
            accounts.Add(new Account { Name = w[0], Uid = accounts.Count + 1, Wins = int.Parse(w[1]), Losses = int.Parse(w[2]) });
        }
    }

    public void Start()
    {
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        Thread t = new Thread(accept);
        t.IsBackground = true;
        t.Start();
    }

    public void Stop()
    {
        listener.Stop();
        lock (sync)
        {
            foreach (TcpClient c in clients)
                c.Close();
            clients.Clear();
        }
    }

    // An operator line: send MAIN SUB FIELD... with typed fields b:1 o:true i:2 l:3 f:0.5 s:text B:1,2,3.
    public void Command(string line)
    {
        string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length < 3 || w[0] != "send")
        {
            Console.WriteLine("usage: send MAIN SUB [b:1 o:true i:2 l:3 f:0.5 s:text B:1,2,3]...");
            return;
        }
        try
        {
            List<object> fields = new List<object>();
            for (int i = 3; i < w.Length; i++)
            {
                string v = w[i].Substring(2);
                switch (w[i].Substring(0, 2))
                {
                    case "b:": fields.Add(byte.Parse(v)); break;
                    case "o:": fields.Add(bool.Parse(v)); break;
                    case "i:": fields.Add(int.Parse(v)); break;
                    case "l:": fields.Add(long.Parse(v)); break;
                    case "f:": fields.Add(float.Parse(v, CultureInfo.InvariantCulture)); break;
                    case "s:": fields.Add(v); break;
                    case "B:": fields.Add(v.Length == 0 ? new byte[0] : Array.ConvertAll(v.Split(','), byte.Parse)); break;
                    default: throw new FormatException("unknown field " + w[i]);
                }
            }
            lock (sync)
            {
                if (conn == null)
                    Console.WriteLine("no client");
                send(byte.Parse(w[1]), byte.Parse(w[2]), fields.ToArray());
            }
        }
        catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentException)
        {
            Console.WriteLine("bad command: " + e.Message);
        }
    }

    void accept()
    {
        try
        {
            while (true)
            {
                TcpClient c = listener.AcceptTcpClient();
                c.NoDelay = true;
                lock (sync)
                    clients.Add(c);
                Thread t = new Thread(serve);
                t.IsBackground = true;
                t.Start(c);
            }
        }
        // Stop: a pending accept fails, a later one finds the listener stopped.
        catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
        {
        }
    }

    void serve(object o)
    {
        TcpClient c = (TcpClient)o;
        NetworkStream s = null;
        try
        {
            // Stop may close the client before this thread gets its stream.
            s = c.GetStream();
            byte[] head = new byte[2];
            while (true)
            {
                s.ReadExactly(head, 0, 2);
                byte[] f = new byte[BitConverter.ToUInt16(head, 0)];
                s.ReadExactly(f, 0, f.Length);
                lock (sync)
                    receive(s, f);
            }
        }
        catch (Exception e)
        {
            if (!(e is IOException || e is ObjectDisposedException))
                Console.WriteLine(e);
        }
        lock (sync)
        {
            clients.Remove(c);
            if (s != null && conn == s)
            {
                // A running round stays with the account for its next login.
                Console.WriteLine("client dropped");
                conn = null;
                if (me.Round == null)
                    me.Seated = false;
                me = null;
            }
        }
        c.Close();
    }

    void receive(NetworkStream s, byte[] f)
    {
        int id = f[0] * 1000 + f[1];
        string name = id == 1001 ? Encoding.UTF8.GetString(f, 4, BitConverter.ToUInt16(f, 2)) : null;
        Console.WriteLine("<- " + f[0] + "_" + f[1] + " " + (name != null ? "[" + name + "]" : show(new ArraySegment<byte>(f, 2, f.Length - 2))));
        if (id == 1001)
            login(s, name);
        if (s != conn || me == null)
            return;
        Round r = me.Round;
        switch (id)
        {
            case 3001:
                if (f[2] == 1 && !me.Seated && r == null)
                    sit();
                else if (f[2] == 2 && me.Seated && r == null)
                    leave();
                break;
            case 4001:
                if (f[2] != 0 && me.Seated && r == null)
                    deal();
                break;
            case 4010:
                if (r != null && r.Phase == DEAL)
                {
                    r.Phase = LAIZI;
                    send(4, 3, r.Pizi, new byte[] { r.Laizi }, new byte[] { r.Pizi });
                }
                break;
            case 4011:
                if (r != null && r.Phase == LAIZI && replaceFlowers(r, 1))
                {
                    r.Phase = FLOWERS;
                    send(4, 4, (byte)1, (byte)0, (byte)0);
                }
                break;
            case 4013:
                // The client checks its hand again after each 4_5 and answers by itself.
                if (r != null && r.Phase == FLOWERS && f[2] == 1 && f[3] >= 46 && r.Hands[0].Contains(f[3]))
                    buhua(r, 0, f[3]);
                else if (r != null && r.Phase == FLOWERS && f[2] == 2)
                {
                    r.Phase = TURN;
                    send(4, 6, (byte)1, FAPAI, (byte)0, r.Wall.Count);
                }
                break;
            case 4021:
                if (r != null && r.Phase >= TURN)
                    oper(r, f[2], f[3]);
                break;
            case 4022:
                if (r != null && r.Phase >= TURN)
                {
                    long other;
                    int points = figures(r, out other);
                    send(4, 12, (byte)(points >= 16 ? 0 : 1), 0L, other);
                }
                break;
        }
    }

    void login(NetworkStream s, string name)
    {
        conn = null;
        me = accounts.Find(a => a.Name == name);
        if (me == null)
        {
            me = new Account { Name = name, Uid = accounts.Count + 1 };
            accounts.Add(me);
        }
        Round r = me.Round;
        if (r != null && r.Phase < TURN && replaceFlowers(r, 1) && replaceFlowers(r, 0))
        {
            // Dropped before play: the flowers are replaced unseen (no connection yet), the dealer is to discard.
            r.Phase = TURN;
        }
        conn = s;
        send(1, 1, (byte)1, player(me));
        send(1, 2, 1, true, 1f);
        send(1, 2, 2, true, 1f);
        send(1, 3, (byte)1, 1);
        send(1, 3, (byte)2, 0);
        if (me.Round == null)
        {
            me.Seated = false;
            send(3, 4, 4, "no table yet");
            return;
        }
        send(3, 2, DiJin, (byte)0, "Practice table", false);
        send(3, 3, (byte)1, Joined, PLAYING, player(me));
        send(3, 3, (byte)2, Joined, PLAYING, player(bot));
        // 4_16, G_ReConnect's arguments in order: bytes hands (tile counts, receiver first), bytes mypai,
        // byte leftNum, byte dealer seat, bytes dice, byte pizi, bytes laizi, bytes gang, int caifu,
        // log dachuArr, byte waitfor, byte jbci, byte yijbci, byte ting0, byte ting1, byte lastpai, byte lastpai1.
        send(4, 16, new byte[] { (byte)r.Hands[0].Count, (byte)r.Hands[1].Count }, r.Hands[0], (byte)r.Wall.Count, (byte)1,
            r.Dice, r.Pizi, new byte[] { r.Laizi }, new byte[] { r.Pizi }, Caifu, r.Log, (byte)(r.Phase == TURN ? 1 : 2),
            Jbci, r.Used, (byte)(r.Ting ? 1 : 0), (byte)0, r.Phase == TURN ? r.LastDraw : (byte)0, (byte)0);
    }

    void sit()
    {
        me.Seated = true;
        send(3, 2, DiJin, (byte)0, "Practice table", false);
        send(3, 3, (byte)1, Joined, SIT, player(me));
        send(3, 3, (byte)2, Joined, READY, player(bot));
        send(4, 1, (byte)1, SIT);
        send(4, 1, (byte)2, READY);
        send(3, 4, 1, "seated");
        send(3, 4, 2, "get ready");
    }

    void leave()
    {
        me.Seated = false;
        send(3, 3, (byte)1, Left, UNCOMMIT, player(me));
        send(3, 3, (byte)2, Left, UNCOMMIT, player(bot));
    }

    void deal()
    {
        Round r = me.Round = new Round();
        List<byte> w = new List<byte>();
        if (wallOrder != null)
            w.AddRange(wallOrder);
        else
        {
            for (byte v = 1; v <= 53; v++)
            {
                for (int n = v <= 7 || suit(v) != 0 ? 4 : v >= 46 ? 1 : 0; n > 0; n--)
                    w.Add(v);
            }
            for (int i = w.Count - 1; i > 0; i--)
            {
                int j = rnd.Next(i + 1);
                byte t = w[i];
                w[i] = w[j];
                w[j] = t;
            }
        }
        r.Hands[0].AddRange(w.GetRange(0, 14));
        r.Hands[1].AddRange(w.GetRange(14, 13));
        w.RemoveRange(0, 27);
        // The pizi is turned from the tail and stays out of play; the laizi follows it in its suit.
        r.Pizi = w[w.Count - 1];
        w.RemoveAt(w.Count - 1);
        int end = Array.IndexOf(new byte[] { 7, 18, 29, 40, 53 }, r.Pizi);
        r.Laizi = end < 0 ? (byte)(r.Pizi + 1) : new byte[] { 1, 10, 21, 32, 46 }[end];
        r.Wall = w;
        r.LastDraw = r.Hands[0][13];
        for (int i = 0; i < 4; i++)
            r.Dice[i] = (byte)rnd.Next(1, 7);
        send(4, 1, (byte)1, READY);
        send(4, 2, (byte)1, r.Dice, r.Hands[0], Caifu, Jbci);
    }

    // A 4_21 from the human: on its turn (holding 3n+2) or in answer to the bot's discard.
    void oper(Round r, byte op, byte t)
    {
        bool turn = r.Phase == TURN;
        // The tiles the operation takes from the hand.
        byte[] from;
        bool ok = turn;
        switch (op)
        {
            case JIABEI:
                if (r.Used < Jbci)
                    echo(op, t, ++r.Used);
                return;
            case HU:
                win(r, t);
                return;
            case GUO:
                if (!turn)
                    draw(r, FAPAI);
                return;
            case CHUPAI:
            case TING:
                ok = turn && !(op == TING && r.Ting);
                from = new byte[] { t };
                break;
            case AGANG:
                from = new byte[] { t, t, t, t };
                break;
            case BGANG:
                ok = turn && r.Melds.Exists(m => m[0] == PENG && m[1] == t);
                from = new byte[] { t };
                break;
            case PIZI:
            case LAIZIG:
            case BUHUA:
                ok = turn && (op == PIZI ? t == r.Pizi : op == LAIZIG ? t == r.Laizi : t >= 46);
                from = new byte[] { t };
                break;
            case CHI_L:
            case CHI_M:
            case CHI_R:
                // A chi names its lowest tile; the discard is its (op - CHI_L)th.
                List<byte> chi = new List<byte> { t, (byte)(t + 1), (byte)(t + 2) };
                ok = !turn && suit(t) != 0 && suit(t) == suit(t + 2) && chi[op - CHI_L] == r.Discard;
                chi.Remove(r.Discard);
                from = chi.ToArray();
                break;
            case PENG:
            case MGANG:
                ok = !turn && t == r.Discard;
                from = op == PENG ? new byte[] { t, t } : new byte[] { t, t, t };
                break;
            default:
                return;
        }
        List<byte> rest = new List<byte>(r.Hands[0]);
        foreach (byte x in from)
            ok = ok && rest.Remove(x);
        if (!ok)
            return;
        r.Hands[0] = rest;
        r.LastDraw = 0;
        // The log as G_ReConnect reads it: a claim turns the discard's entry into the claim, companions follow.
        if (!turn)
            r.Log[r.Log.Count - 1][0] = op;
        foreach (byte x in from)
            r.Log.Add(new byte[] { op == TING ? CHUPAI : op, 1, x });
        if (op >= CHI_L && op <= AGANG && op != BGANG)
            r.Melds.Add(new byte[] { op, t });
        else if (op == BGANG)
            r.Melds.Find(m => m[0] == PENG && m[1] == t)[0] = BGANG;
        echo(op, t, 0);
        if (op == TING)
        {
            r.Ting = true;
            send(4, 8, (byte)2, r.Hands[1], new byte[0], (byte)0);
        }
        if (op == CHUPAI || op == TING)
            botTurn(r);
        else if (op >= MGANG)
            draw(r, op);
        else
            r.Phase = TURN;
    }

    void echo(byte op, byte t, byte hold)
    {
        send(4, 7, (byte)1, op, t, hold);
    }

    // The bot never claims: it draws and discards what it drew, a flower first replaced.
    void botTurn(Round r)
    {
        byte t = take(r, false);
        if (t == 0)
            return;
        r.Hands[1].Add(t);
        send(4, 6, (byte)2, r.Wall.Count == 0 ? HAIDILAO : FAPAI, t, r.Wall.Count);
        while (t >= 46)
        {
            t = buhua(r, 1, t);
            if (t == 0)
                return;
        }
        r.Hands[1].Remove(t);
        r.Discard = t;
        r.Log.Add(new byte[] { CHUPAI, 2, t });
        r.Phase = ANSWER;
        send(4, 7, (byte)2, CHUPAI, t, (byte)0);
    }

    // The human's draw: from the head (FAPAI, HAIDILAO for the last tile) or from the tail after op.
    void draw(Round r, byte op)
    {
        byte t = take(r, op != FAPAI);
        if (t == 0)
            return;
        r.Hands[0].Add(t);
        r.LastDraw = t;
        r.Phase = TURN;
        send(4, 6, (byte)1, op == FAPAI && r.Wall.Count == 0 ? HAIDILAO : op, t, r.Wall.Count);
    }

    // Flower f of player p (0 human, 1 bot) replaced from the tail (4_4 opt 1, 4_5): the new tile, 0 when the round ended.
    byte buhua(Round r, int p, byte f)
    {
        r.Hands[p].Remove(f);
        r.Log.Add(new byte[] { BUHUA, (byte)(p + 1), f });
        send(4, 4, (byte)(p + 1), (byte)1, f);
        byte t = take(r, true);
        if (t == 0)
            return 0;
        r.Hands[p].Add(t);
        if (p == 0)
            r.LastDraw = t;
        send(4, 5, (byte)(p + 1), t);
        return t;
    }

    // False when the wall ran out.
    bool replaceFlowers(Round r, int p)
    {
        byte f;
        while ((f = r.Hands[p].Find(x => x >= 46)) != 0)
        {
            if (buhua(r, p, f) == 0)
                return false;
        }
        return true;
    }

    // The next tile from the head or the tail; on an empty wall the round is drawn (4_9, 4_15) and 0 returned.
    byte take(Round r, bool tail)
    {
        if (r.Wall.Count == 0)
        {
            showHands(r);
            send(4, 15, (byte)0);
            me.Round = null;
            leave();
            return 0;
        }
        int i = tail ? r.Wall.Count - 1 : 0;
        byte t = r.Wall[i];
        r.Wall.RemoveAt(i);
        return t;
    }

    void win(Round r, byte t)
    {
        bool zimo = r.Phase == TURN;
        t = !zimo ? r.Discard : t != 0 ? t : r.LastDraw;
        long other;
        int points = figures(r, out other);
        long score = points * Caifu * DiJin;
        List<byte> hand = new List<byte>(r.Hands[0]);
        if (!zimo)
            hand.Add(t);
        echo(HU, t, 0);
        showHands(r);
        send(4, 14, (byte)1, 0L, other, points, r.Used, score, (byte)0, (byte)0, hand, t);
        me.Wins++;
        me.Coin += score;
        bot.Losses++;
        bot.Coin -= score;
        me.Round = null;
        leave();
    }

    void showHands(Round r)
    {
        List<byte[]> kongs = r.Melds.FindAll(m => m[0] == AGANG);
        send(4, 9, r.Hands[0], r.Hands[1], kongs.ConvertAll(m => m[1]), new byte[0], r.Wall);
    }

    // The plain flags of a win (on the own draw, or on the bot's discard), and its points as the client's HuOpt counts them:
    // items plus side-pile tiles (none from 8 on), doubled per laizi in hand and melds and per doubling.
    int figures(Round r, out long other)
    {
        bool zimo = r.Phase == TURN;
        List<byte> tiles = new List<byte>(r.Hands[0]);
        bool open = false;
        foreach (byte[] m in r.Melds)
        {
            open = open || m[0] != AGANG;
            for (int i = 0; i < (m[0] >= MGANG ? 4 : 3); i++)
                tiles.Add((byte)(m[0] <= CHI_R ? m[1] + i : m[1]));
        }
        int laizi = tiles.FindAll(x => x == r.Laizi).Count;
        if (!zimo)
            tiles.Add(r.Discard);
        List<byte> plain = tiles.FindAll(x => x != r.Laizi);
        bool[] has =
        {
            plain.Count > 0 && suit(plain[0]) != 0 && plain.TrueForAll(x => suit(x) == suit(plain[0])),
            zimo && r.Wall.Count == 0,
            !open,
            plain.TrueForAll(x => suit(x) != 0 && (x - 10) % 11 != 0 && (x - 10) % 11 != 8),
            r.Ting,
            zimo,
        };
        int points = r.Log.FindAll(e => e[1] == 1 && (e[0] == BUHUA || e[0] == PIZI || e[0] == LAIZIG)).Count;
        if (points >= 8)
            points = 0;
        other = 0;
        for (int i = 0; i < flags.Length; i++)
        {
            if (has[i])
            {
                other |= flags[i];
                points += flagPoints[i];
            }
        }
        return points << laizi << r.Used;
    }

    // 1-3 for the suits 10-18, 21-29, 32-40; 0 for honours and flowers.
    static int suit(int v)
    {
        return v >= 10 && v <= 40 && (v - 10) % 11 < 9 ? (v - 10) / 11 + 1 : 0;
    }

    object[] player(Account a)
    {
        return new object[] { a.Uid, a.Name, a == bot ? "head2" : "head1", a == bot ? 2 : 1, a.Wins, a.Losses, a.Coin, 0L, 0L };
    }

    // One frame: 2-byte length, main, sub, the fields by type; printed as it goes.
    void send(byte main, byte sub, params object[] fields)
    {
        if (conn == null)
            return;
        List<byte> buf = new List<byte> { main, sub };
        encode(buf, fields);
        buf.InsertRange(0, BitConverter.GetBytes((ushort)buf.Count));
        Console.WriteLine("-> " + main + "_" + sub + " " + show(fields));
        try
        {
            conn.Write(buf.ToArray(), 0, buf.Count);
        }
        catch (Exception e) when (e is IOException || e is ObjectDisposedException)
        {
        }
    }

    static void encode(List<byte> buf, object f)
    {
        if (f is byte)
            buf.Add((byte)f);
        else if (f is bool)
            buf.Add((bool)f ? (byte)1 : (byte)0);
        else if (f is int)
            buf.AddRange(BitConverter.GetBytes((int)f));
        else if (f is long)
            buf.AddRange(BitConverter.GetBytes((long)f));
        else if (f is float)
            buf.AddRange(BitConverter.GetBytes((float)f));
        else if (f is string)
        {
            byte[] b = Encoding.UTF8.GetBytes((string)f);
            buf.AddRange(BitConverter.GetBytes((ushort)b.Length));
            buf.AddRange(b);
        }
        else if (f is List<byte[]>)
        {
            List<byte[]> log = (List<byte[]>)f;
            buf.AddRange(BitConverter.GetBytes((ushort)log.Count));
            foreach (byte[] e in log)
                buf.AddRange(e);
        }
        else if (f is IList<byte>)
        {
            buf.Add((byte)((IList<byte>)f).Count);
            buf.AddRange((IList<byte>)f);
        }
        else
        {
            foreach (object g in (object[])f)
                encode(buf, g);
        }
    }

    static string show(object f)
    {
        if (f is string)
            return (string)f;
        if (f is float)
            return ((float)f).ToString(CultureInfo.InvariantCulture);
        if (!(f is IEnumerable))
            return f.ToString();
        List<string> parts = new List<string>();
        foreach (object g in (IEnumerable)f)
            parts.Add(show(g));
        return "[" + string.Join(", ", parts) + "]";
    }
}
