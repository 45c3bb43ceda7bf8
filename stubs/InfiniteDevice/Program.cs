// Stands in for an "Infinite" DSP device on its WebSocket side, ws://<ip>:8000/: it holds the values
// of its modules and its presets, answers the app (default preset, parameter echo, preset call and
// save, meter and redundancy subscriptions, heartbeat) and takes a user's typed lines (see help).
// Every message is one JSON object {"msg_type":n,"contents":...} per text message.
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WelriRia.InfiniteDevice;

public class Program
{
    // JsonMsgType codes.
    private const int DSPPARAM_SET = 8, PRESET_GET = 9, PRESET_CALL = 11, METER_SUBS = 17,
        DUALSYSTEM_STATUS_SUBS = 66, DUALSYSTEM_SET_CONFIG = 68, PRESET_SAVE = 160, WS_HeartBeat = 161;
    private const int Port = 8000;

    private class Client
    {
        public int Id;
        public WebSocket Ws;
        public readonly SemaphoreSlim SendGate = new SemaphoreSlim(1, 1);
        public readonly HashSet<string> Meters = new HashSet<string>();
        public bool Status;
        public int Pushes, Beats;
        public DateTime LastBeat;
    }

    /// <summary>
    /// Guards modules, presets, current and masterActive.
    /// </summary>
    private static readonly object gate = new object();
    private static readonly Dictionary<string, Module> modules = new Dictionary<string, Module>();
    private static readonly Dictionary<string, List<ModuleParam>> presets = new Dictionary<string, List<ModuleParam>>();
    private static readonly ConcurrentDictionary<int, Client> clients = new ConcurrentDictionary<int, Client>();
    private static string self, partner, current = "Default";
    private static bool isMaster = true, masterActive = true;
    private static HttpListener listener;
    private static int lastId;

    public static int Main(string[] args)
    {
        var specs = new List<string>();
        bool master = false;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--module" && i + 1 < args.Length) specs.Add(args[++i]);
            else if (args[i] == "--pair" && i + 1 < args.Length) partner = args[++i];
            else if (args[i] == "--master") master = true;
            else if (self == null && !args[i].StartsWith("--")) self = args[i];
            else return usage("unknown argument " + args[i]);
        }
        if (!deviceAddress(self) || (partner != null && (!deviceAddress(partner) || partner == self)))
        {
            return usage("the device and its partner each need a loopback address other than 127.0.0.1");
        }
        foreach (var spec in specs.Count > 0 ? specs : new List<string> { "gain1:Gain:8", "meter1:Meter:8" })
        {
            var m = Module.Parse(spec);
            if (m == null) return usage("bad module " + spec);
            modules[m.Id] = m;
        }
        isMaster = partner == null || master;
        start();
        log("modules: " + string.Join(", ", modules.Values.Select(m => m.Id + " " + m.Kind + " " + m.Size)));
        log(partner == null ? "no partner" : "this is the " + (isMaster ? "master" : "backup") + ", partner " + partner + "; " + statusText());
        log("type help for commands");
        _ = meterLoop();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (command(line.Trim()))
            {
                return 0;
            }
        }
        // No more input (run in the background): keep serving.
        Thread.Sleep(Timeout.Infinite);
        return 0;
    }

    private static int usage(string error)
    {
        Console.Error.WriteLine(error);
        Console.Error.WriteLine("usage: InfiniteDevice <ip> [--module id:Kind[:N|IxO]]... [--pair <partner-ip> [--master]]");
        return 2;
    }

    private static bool deviceAddress(string text) => IPAddress.TryParse(text, out IPAddress ip) && text.StartsWith("127.") && !ip.Equals(IPAddress.Loopback);

    private static void log(string text) => Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + text);

    private static string shorten(string text) => text.Length > 300 ? text.Substring(0, 300) + "... (" + text.Length + " chars)" : text;

    private static object msg(int type, object contents) => new { msg_type = type, contents };

    private static void start()
    {
        if (listener != null)
        {
            return;
        }
        var l = new HttpListener();
        l.Prefixes.Add("http://" + self + ":" + Port + "/");
        try
        {
            l.Start();
        }
        catch (Exception ex)
        {
            log("cannot listen on " + self + ":" + Port + ": " + ex.Message);
            return;
        }
        listener = l;
        log("listening on ws://" + self + ":" + Port + "/");
        _ = accept(l);
    }

    /// <summary>
    /// Drops every connection without a close handshake and closes the listener, as a device that
    /// is switched off.
    /// </summary>
    private static void stop()
    {
        foreach (var c in clients.Values)
        {
            c.Ws.Abort();
        }
        clients.Clear();
        listener?.Close();
        listener = null;
        log("stopped: no listener, no connections");
    }

    private static async Task accept(HttpListener l)
    {
        while (l.IsListening)
        {
            try
            {
                var ctx = await l.GetContextAsync();
                if (!ctx.Request.IsWebSocketRequest)
                {
                    ctx.Response.StatusCode = 400;
                    ctx.Response.Close();
                    continue;
                }
                var c = new Client { Id = Interlocked.Increment(ref lastId), Ws = (await ctx.AcceptWebSocketAsync(null)).WebSocket };
                clients[c.Id] = c;
                log("#" + c.Id + " connected from " + ctx.Request.RemoteEndPoint);
                _ = serve(c);
            }
            catch (Exception ex)
            {
                if (l.IsListening) log("accept: " + ex.Message);
            }
        }
    }

    private static async Task serve(Client c)
    {
        var buffer = new byte[64 * 1024];
        var message = new MemoryStream();
        try
        {
            while (c.Ws.State == WebSocketState.Open)
            {
                var r = await c.Ws.ReceiveAsync(buffer, CancellationToken.None);
                if (r.MessageType == WebSocketMessageType.Close)
                {
                    await c.Ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
                    break;
                }
                message.Write(buffer, 0, r.Count);
                if (r.EndOfMessage)
                {
                    string text = Encoding.UTF8.GetString(message.ToArray());
                    message.SetLength(0);
                    await handle(c, text);
                }
            }
        }
        catch (Exception ex)
        {
            log("#" + c.Id + " " + ex.Message);
        }
        if (clients.TryRemove(c.Id, out _))
        {
            log("#" + c.Id + " disconnected");
        }
    }

    /// <summary>
    /// Sends one JSON object as one text message; a null note sends without printing.
    /// </summary>
    private static async Task send(Client c, object message, string note = "")
    {
        string text = JsonConvert.SerializeObject(message);
        await c.SendGate.WaitAsync();
        try
        {
            await c.Ws.SendAsync(Encoding.UTF8.GetBytes(text), WebSocketMessageType.Text, true, CancellationToken.None);
            if (note != null) log("-> #" + c.Id + " " + shorten(text) + note);
        }
        catch (Exception ex)
        {
            log("-> #" + c.Id + " failed: " + ex.Message);
        }
        finally
        {
            c.SendGate.Release();
        }
    }

    private static async Task sendAll(object message, bool statusOnly = false)
    {
        foreach (var c in clients.Values.Where(c => !statusOnly || c.Status))
        {
            await send(c, message);
        }
    }

    private static async Task handle(Client c, string text)
    {
        int type;
        JToken body;
        try
        {
            var o = JObject.Parse(text);
            type = (int)o["msg_type"];
            body = o["contents"];
        }
        catch (Exception)
        {
            log("<- #" + c.Id + " not a JsonMsg, ignored: " + shorten(text));
            return;
        }
        if (type == WS_HeartBeat)
        {
            c.Beats++;
            log("<- #" + c.Id + " heartbeat " + c.Beats + (c.Beats > 1 ? " (+" + (DateTime.Now - c.LastBeat).TotalSeconds.ToString("0.00") + " s) " : " ") + body + ", answered ok");
            c.LastBeat = DateTime.Now;
            await send(c, new { msg_type = WS_HeartBeat, result = 1, contents = "ok" }, null);
            return;
        }
        log("<- #" + c.Id + " " + shorten(text));
        try
        {
            switch (type)
            {
                case PRESET_GET:
                    await send(c, msg(PRESET_GET, preset(1)));
                    break;
                case METER_SUBS:
                    lock (gate)
                    {
                        string id = (string)body["m_id"];
                        module(id);
                        if ((bool)body["subs"]) c.Meters.Add(id); else c.Meters.Remove(id);
                    }
                    break;
                case DSPPARAM_SET:
                    lock (gate)
                    {
                        apply(body.ToObject<ModuleParam>());
                    }
                    await sendAll(msg(DSPPARAM_SET, body));
                    break;
                case PRESET_CALL:
                    await call((string)body["name"]);
                    break;
                case PRESET_SAVE:
                    save((string)body["name"]);
                    await send(c, new { msg_type = PRESET_SAVE, result = 1 });
                    break;
                case DUALSYSTEM_STATUS_SUBS:
                    c.Status = (bool)body["subs"];
                    if (c.Status) await send(c, msg(DUALSYSTEM_STATUS_SUBS, status()));
                    break;
                case DUALSYSTEM_SET_CONFIG:
                    // From the partner, which switched the pair.
                    lock (gate)
                    {
                        masterActive = body.ToObject<RedundantStatusEx>().MasterActive == 1;
                    }
                    log("partner switched the pair: " + statusText());
                    await sendAll(msg(DUALSYSTEM_STATUS_SUBS, status()), true);
                    break;
                default:
                    log("   (message type " + type + " is not handled)");
                    break;
            }
        }
        catch (Exception ex)
        {
            log("   bad contents: " + ex.Message);
        }
    }

    /// <summary>
    /// A module the command line does not name is learned from the first message naming it
    /// (8 meter channels, no values until set).
    /// </summary>
    private static Module module(string id)
    {
        if (!modules.TryGetValue(id, out Module m))
        {
            modules[id] = m = Module.Parse(id + ":Learned");
            log("learned module " + id);
        }
        return m;
    }

    private static void apply(ModuleParam p)
    {
        var m = module(p.m_id);
        p.datas?.ForEach(m.Apply);
    }

    private static DSPPreset preset(int isDefault)
    {
        lock (gate)
        {
            return new DSPPreset { Name = current, IsDefault = isDefault, Params = modules.Values.Select(m => m.ToParam()).Where(p => p.datas.Count > 0).ToList() };
        }
    }

    private static void save(string name)
    {
        lock (gate)
        {
            presets[name] = preset(0).Params;
            current = name;
        }
        log("saved preset " + name);
    }

    /// <summary>
    /// Loads a stored preset (an unknown name keeps the values) and tells every client.
    /// </summary>
    private static async Task call(string name)
    {
        lock (gate)
        {
            if (presets.TryGetValue(name, out var stored)) stored.ForEach(apply);
            else log("no stored preset " + name + ", values kept");
            current = name;
        }
        await sendAll(msg(PRESET_CALL, preset(0)));
    }

    private static async Task meterLoop()
    {
        var clock = Stopwatch.StartNew();
        while (true)
        {
            await Task.Delay(100);
            foreach (var c in clients.Values)
            {
                object list;
                lock (gate)
                {
                    if (c.Meters.Count == 0) continue;
                    list = new { level = c.Meters.Select(id => new { m_id = id, datas = new[] { new { p_value = modules[id].Levels(clock.Elapsed.TotalSeconds) } } }).ToList() };
                }
                c.Pushes++;
                await send(c, msg(METER_SUBS, list), c.Pushes % 50 == 1 ? "  (meter push " + c.Pushes + ", one in 50 shown)" : null);
            }
        }
    }

    private static bool active() => isMaster == masterActive;

    private static string statusText() => (masterActive ? "master" : "backup") + " active (" + (active() ? "this device" : "the partner") + ")";

    private static RedundantStatusEx status() => new RedundantStatusEx
    {
        MasterActive = masterActive ? 1 : 0,
        SlaveActive = masterActive ? 0 : 1,
        MasterIP = isMaster ? self : partner,
        SlaveIP = isMaster ? partner ?? "" : self
    };

    /// <summary>
    /// Flips the active side, tells the partner (DUALSYSTEM_SET_CONFIG with the new status, on the
    /// partner's own port) and this device's status subscribers.
    /// </summary>
    private static async Task switchOver()
    {
        lock (gate)
        {
            masterActive = !masterActive;
        }
        log("switched: " + statusText());
        try
        {
            using (var ws = new ClientWebSocket())
            using (var cts = new CancellationTokenSource(3000))
            {
                ws.Options.Proxy = null;
                await ws.ConnectAsync(new Uri("ws://" + partner + ":" + Port + "/"), cts.Token);
                await send(new Client { Id = 0, Ws = ws }, msg(DUALSYSTEM_SET_CONFIG, status()), " (to the partner)");
                await ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", cts.Token);
            }
        }
        catch (Exception ex)
        {
            log("partner " + partner + " not reached (" + ex.Message + "): type `active " + (masterActive ? "master" : "backup") + "` on it");
        }
        await sendAll(msg(DUALSYSTEM_STATUS_SUBS, status()), true);
    }

    /// <summary>
    /// One typed line; true to quit.
    /// </summary>
    private static bool command(string line)
    {
        var w = line.Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
        string rest = w.Length > 1 ? line.Substring(w[0].Length).Trim() : "";
        switch (w.Length == 0 ? "" : w[0])
        {
            case "":
                break;
            case "set" when w.Length == 4 && int.TryParse(w[2], out int pid):
                var mp = new ModuleParam { m_id = w[1] };
                try
                {
                    lock (gate)
                    {
                        int type = module(w[1]).Params.TryGetValue(pid, out var p) ? p.Type : w[3].Contains('\'') ? 2 : w[3].Contains('.') ? 1 : 0;
                        mp.datas.Add(new ParamItem { p_id = pid, p_type = type, p_value = w[3] });
                        apply(mp);
                    }
                    log("set; DSPPARAM_SET to " + clients.Count + " client(s)");
                    sendAll(msg(DSPPARAM_SET, mp)).Wait();
                }
                catch (Exception ex)
                {
                    log("bad p_value: " + ex.Message);
                }
                break;
            case "call" when rest != "":
                call(rest).Wait();
                break;
            case "save" when rest != "":
                save(rest);
                break;
            case "switch" when partner != null:
                switchOver().Wait();
                break;
            case "active" when partner != null && (rest == "master" || rest == "backup"):
                lock (gate)
                {
                    masterActive = rest == "master";
                }
                log(statusText());
                sendAll(msg(DUALSYSTEM_STATUS_SUBS, status()), true).Wait();
                break;
            case "stop":
                stop();
                break;
            case "start":
                start();
                break;
            case "list":
                list();
                break;
            case "quit":
                stop();
                return true;
            default:
                if (w[0] != "help") log("? " + line);
                Console.WriteLine(@"  set <m_id> <p_id> <p_value>  change a value, send DSPPARAM_SET to all clients:
                               set gain1 1 [0,-6.5]  set gain1 2 [[0,1],[1,1]]  set mixer1 6 [0,1,1]
  call <name> | save <name>    load a stored preset and send PRESET_CALL to all | store the values
  switch                       flip the active side of the pair, tell the partner and the clients
  active master|backup         set the active side here only (when the partner cannot be reached)
  stop | start                 drop all connections and stop listening, answering nothing | listen
  list | quit                  show modules, values, presets, status, clients | stop and exit");
                break;
        }
        return false;
    }

    private static void list()
    {
        lock (gate)
        {
            foreach (var m in modules.Values)
            {
                Console.WriteLine("  " + m.Id + " " + m.Kind + " " + m.Size + string.Concat(m.ToParam().datas.Select(d => "\n    p" + d.p_id + " type " + d.p_type + ": " + shorten((string)d.p_value))));
            }
            Console.WriteLine("  preset " + current + ", stored: " + string.Join(", ", presets.Keys) + "\n  " + (partner == null ? "no partner" : JsonConvert.SerializeObject(status()) + ", " + statusText()));
            foreach (var c in clients.Values)
            {
                Console.WriteLine("  #" + c.Id + " meters [" + string.Join(",", c.Meters) + "]" + (c.Status ? ", status subscribed" : "") + ", " + c.Beats + " heartbeats");
            }
        }
    }
}
