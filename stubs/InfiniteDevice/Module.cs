// Stands in for the module state of an "Infinite" DSP device: the values of each module, read and
// written in the p_value forms the app's Utilities.GetJsonParam writes and DSPModuleParam.SetParam
// reads, and the meter levels of its channels.
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WelriRia.InfiniteDevice;

public class ParamItem
{
    public int p_id, p_type;
    public object p_value;
}

public class ModuleParam
{
    public string m_id;
    public List<ParamItem> datas = new List<ParamItem>();
}

public class DSPPreset
{
    public string Name;
    public int IsDefault;
    public List<ModuleParam> Params;
}

public class RedundantStatusEx
{
    public int MasterActive, SlaveActive;
    public string MasterIP, SlaveIP;
}

/// <summary>
/// One module: per p_id its p_type and its values, keyed (-1,-1) for a scalar "v", (i,-1) for
/// "[i,v]" and (in,out) for a crosspoint "[in,out,v]". Values are kept as the text GetJsonParam
/// writes: "12", "1.5", "1"/"0", "'text'".
/// </summary>
public class Module
{
    private const int FLOAT = 1, STRING = 2, BOOL = 3;
    private static readonly Random random = new Random();

    public string Id, Kind;
    public int Ins, Outs;
    /// <summary>
    /// A channel strip (Gain, *Input: InputPara; *Output: OutputPara): its meter follows gain and mute.
    /// </summary>
    private bool strip;
    public readonly SortedDictionary<int, (int Type, SortedDictionary<(int, int), string> Values)> Params = new();

    /// <summary>
    /// "id:Kind[:N|IxO]", N channels (default 8) or I inputs by O outputs (Mixer, Router; default 8x8).
    /// </summary>
    public static Module Parse(string spec)
    {
        var parts = spec.Split(':');
        var size = (parts.Length == 3 ? parts[2] : "8").Split('x');
        int outs = 0;
        if (parts.Length < 2 || parts.Length > 3 || parts[0] == "" || parts[1] == "" || size.Length > 2
            || !int.TryParse(size[0], out int ins) || ins < 1 || (size.Length == 2 && (!int.TryParse(size[1], out outs) || outs < 1)))
        {
            return null;
        }
        var m = new Module { Id = parts[0], Kind = parts[1], Ins = ins, Outs = size.Length == 2 ? outs : ins };
        m.defaults();
        return m;
    }

    public string Size => Ins + (Kind == "Mixer" || Kind == "Router" ? "x" + Outs : "");

    /// <summary>
    /// The values a module of this kind starts with (codes of InputPara, OutputPara, MixerPara);
    /// other kinds start empty and learn what is set.
    /// </summary>
    private void defaults()
    {
        bool input = Kind == "Gain" || Kind.EndsWith("Input"), output = Kind.EndsWith("Output");
        strip = input || output;
        for (int ch = 0; ch < Ins; ch++)
        {
            if (strip)
            {
                put(1, FLOAT, (ch, -1), "0");                                        // Ch_gain
                put(2, BOOL, (ch, -1), "0");                                         // Ch_mute
            }
            if (Kind != "Gain" && (input || output))
            {
                put(input ? 8 : 3, STRING, (ch, -1), (input ? "'IN" : "'OUT") + (ch + 1) + "'"); // Ch_Name
            }
            if (Kind == "Mixer")
            {
                put(4, BOOL, (ch, -1), "0");                                         // MuteIn
            }
            for (int o = 0; o < Outs && (Kind == "Mixer" || Kind == "Router"); o++)
            {
                if (Kind == "Mixer")
                {
                    put(2, FLOAT, (ch * Outs + o, -1), "0");                         // Gain, flattened by Outs
                    put(5, BOOL, (o, -1), "0");                                      // MuteOut of each output
                }
                put(Kind == "Mixer" ? 6 : 7, BOOL, (ch, o), ch == o ? "1" : "0");    // IsPointAuto / IsPointSolo
            }
        }
    }

    private void put(int pid, int type, (int, int) key, string value)
    {
        var values = Params.TryGetValue(pid, out var p) ? p.Values : new SortedDictionary<(int, int), string>();
        values[key] = value;
        Params[pid] = (type, values);
    }

    /// <summary>
    /// Takes p_value as text or JSON: a scalar, "[i,v]", "[in,out,v]" or a list of these.
    /// </summary>
    public void Apply(ParamItem item)
    {
        JToken v = item.p_value as JToken ?? (item.p_value == null ? null : JToken.FromObject(item.p_value));
        if (v != null && v.Type == JTokenType.String && ((string)v).TrimStart().StartsWith("["))
        {
            v = JToken.Parse((string)v);
        }
        if (v is JArray a && a.Count > 0)
        {
            foreach (JArray e in a[0] is JArray ? a.Children<JArray>().ToList() : new List<JArray> { a })
            {
                put(item.p_id, item.p_type, ((int)e[0], e.Count == 3 ? (int)e[1] : -1), text(e[e.Count - 1]));
            }
        }
        else if (v is JValue)
        {
            put(item.p_id, item.p_type, (-1, -1), v.Type == JTokenType.String ? ((string)v).Trim() : text(v));
        }
    }

    private static string text(JToken v) => v.Type == JTokenType.String ? "'" + (string)v + "'"
        : v.Type == JTokenType.Boolean ? ((bool)v ? "1" : "0") : v.ToString(Formatting.None);

    /// <summary>
    /// Every value of the module, one item per p_id (a scalar and indexed values of one p_id
    /// give two); one entry stays "[i,v]", several are merged "[[i,v],[j,w]]".
    /// </summary>
    public ModuleParam ToParam()
    {
        var mp = new ModuleParam { m_id = Id };
        foreach (var (pid, p) in Params)
        {
            if (p.Values.TryGetValue((-1, -1), out string scalar))
            {
                mp.datas.Add(new ParamItem { p_id = pid, p_type = p.Type, p_value = scalar });
            }
            var entries = p.Values.Where(e => e.Key.Item1 >= 0)
                .Select(e => "[" + e.Key.Item1 + (e.Key.Item2 >= 0 ? "," + e.Key.Item2 : "") + "," + e.Value + "]").ToList();
            if (entries.Count > 0)
            {
                mp.datas.Add(new ParamItem { p_id = pid, p_type = p.Type, p_value = entries.Count == 1 ? entries[0] : "[" + string.Join(",", entries) + "]" });
            }
        }
        return mp;
    }

    /// <summary>
    /// One level per channel (inputs of a matrix) in dB, moving with time; a channel strip adds
    /// its gain, and a muted channel reads -90.
    /// </summary>
    public string Levels(double seconds)
    {
        var levels = new string[Ins];
        for (int ch = 0; ch < Ins; ch++)
        {
            double db = -30 + 14 * Math.Sin(seconds * 1.7 + ch * 0.8) + random.NextDouble() * 3;
            if (strip && number(1, ch) is double gain)
            {
                db += gain;
            }
            if (strip && number(2, ch) is double mute && mute != 0)
            {
                db = -90;
            }
            levels[ch] = Math.Clamp(db, -90, 24).ToString("0.0", CultureInfo.InvariantCulture);
        }
        return "[" + string.Join(",", levels) + "]";
    }

    private double? number(int pid, int ch)
    {
        return Params.TryGetValue(pid, out var p) && p.Values.TryGetValue((ch, -1), out string s)
            && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : null;
    }
}
