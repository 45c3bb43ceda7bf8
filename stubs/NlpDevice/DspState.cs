// Stands in for the state of an NLP DSP device: channels, mixing and video matrices, scenes,
// groups and host mics, the structs it reports them in and the parameter changes (cmd_data) it
// takes. Channels, scenes and groups count from 0, as on the wire.
using System.Text;
using WelriRia.Common;
using WelriRia.NetHelper.Udp;
using static WelriRia.NetHelper.DataStructs;

namespace WelriRia.NlpDevice
{
    public class Channel
    {
        public string Name;
        public short Gain, Min = -7200, Max = 1200;
        public bool Mute, Phantom, Polarity, Link;

        public Channel Copy()
        {
            return (Channel)MemberwiseClone();
        }
    }

    /// <summary>
    /// Function numbers of a channel module, as the app's InputPara / OutputPara number them.
    /// </summary>
    public class Funcs
    {
        public const int Gain = 1, Mute = 2;
        public int Module, Name, Pol, Step, Link, Min, Max, Phantom = -1;

        public string Label(int f)
        {
            return f == Gain ? "gain" : f == Mute ? "mute" : f == Name ? "name" : f == Pol ? "pol" : f == Step ? "step"
                : f == Link ? "link" : f == Min ? "min" : f == Max ? "max" : f == Phantom ? "phantom" : "func " + f;
        }
    }

    public class DspState
    {
        public const int ModInput = 299, ModOutput = 295, ModMatrix = 166, ModSystem = 296, ModVideo = 400;
        public static readonly Funcs InF = new Funcs { Module = ModInput, Phantom = 4, Name = 8, Pol = 9, Step = 10, Link = 11, Min = 13, Max = 14 };
        public static readonly Funcs OutF = new Funcs { Module = ModOutput, Name = 3, Pol = 4, Step = 6, Link = 7, Min = 9, Max = 10 };

        public string Name = "NLP-DSP";
        public byte DeviceType = 1, DevNo, HostStatus;
        public bool Master = true, SystemMute, GroupBd;
        public Channel[] In, Out;
        /// <summary>
        /// Matrices are [output, input].
        /// </summary>
        public bool[,] Mix, Video;
        public short[,] MixGain, VideoGain;
        public short SystemGain;
        public int Scene;
        public string[] SceneNames = Enumerable.Range(1, MAX_SUPPORT_SENECE).Select(i => "Scene " + i).ToArray();
        private DspState[] _scenes = new DspState[MAX_SUPPORT_SENECE];
        public uint[] InGroup = new uint[32], OutGroup = new uint[32];
        public HashSet<short> ChairMics = new HashSet<short>();
        public List<short> OpenMics = new List<short>(), OnChairMics = new List<short>();

        public DspState(int inputs, int outputs, int videoIn, int videoOut)
        {
            In = Enumerable.Range(1, inputs).Select(i => new Channel { Name = "In" + i }).ToArray();
            Out = Enumerable.Range(1, outputs).Select(i => new Channel { Name = "Out" + i }).ToArray();
            Mix = new bool[outputs, inputs];
            MixGain = new short[outputs, inputs];
            for (int i = 0; i < Math.Min(inputs, outputs); i++)
            {
                Mix[i, i] = true;
            }
            Video = new bool[videoOut, videoIn];
            VideoGain = new short[videoOut, videoIn];
        }

        #region reports
        public byte[] DevInfo(byte[] ip)
        {
            var d = new devInfo
            {
                device_type = DeviceType, iptype = 1, name = Name, ipaddr = ip, netmask = new byte[] { 255, 0, 0, 0 }, gateway = new byte[4],
                macaddr = new byte[] { 2, 0, ip[0], ip[1], ip[2], ip[3] }, version = "1.0.0", dm_master = (byte)(Master ? 1 : 0), dm_ipaddr = ip,
                no = DevNo, scene = (byte)Scene, pad2 = new byte[6], localrx = (byte)In.Length, localtx = (byte)Out.Length,
                control_port = 6412, pad1 = new byte[4], uart = new tag_uart[2], senceInfo = SceneNames.SelectMany(name16).ToArray()
            };
            return DataPack.ToBytes(d);
        }

        /// <summary>
        /// sInfo_status, or for v1 sInfo_status_v1.
        /// </summary>
        public byte[] Status(bool v1)
        {
            var names = SceneNames.Select(n => new scene_name { name = name16(n) }).ToArray();
            channel_status[] ins = chans(In), outs = chans(Out);
            byte mute = (byte)(SystemMute ? 1 : 0);
            if (v1)
            {
                Func<channel_status, channel_status_v1> v = c => new channel_status_v1 { mute = c.mute, maxgain = c.maxgain, mingain = c.mingain, gain = c.gain };
                return DataPack.ToBytes(new sInfo_status_v1
                {
                    current_scene = (byte)Scene, nrxchannels = (byte)In.Length, ntxchannels = (byte)Out.Length, system_gain = SystemGain,
                    system_mute = mute, sName = names, mixer_mask = masks(Mix), input_channel_status = ins.Select(v).ToArray(),
                    output_channel_status = outs.Select(v).ToArray()
                });
            }
            return DataPack.ToBytes(new sInfo_status
            {
                current_scene = (byte)Scene, nrxchannels = (byte)In.Length, ntxchannels = (byte)Out.Length, system_gain = SystemGain,
                system_mute = mute, sName = names, mixer_mask = masks(Mix), input_channel_status = ins, output_channel_status = outs,
                input_group = InGroup, output_group = OutGroup
            });
        }

        private static channel_status[] chans(Channel[] list)
        {
            return list.Concat(Enumerable.Range(0, MAX_INPUT_NUM - list.Length).Select(i => new Channel { Name = string.Empty }))
                .Select(c => new channel_status
                {
                    mute = (byte)(c.Mute ? 1 : 0), link = (byte)(c.Link ? 1 : 0), maxgain = c.Max, mingain = c.Min, gain = c.Gain, name = name16(c.Name)
                }).ToArray();
        }

        /// <summary>
        /// One mask per output: input j is bit j%16 of word j/16.
        /// </summary>
        private static mixer_intput_mask[] masks(bool[,] m)
        {
            var res = new mixer_intput_mask[MAX_MIXER_OUTPUT];
            for (int o = 0; o < res.Length; o++)
            {
                res[o] = new mixer_intput_mask(0);
                for (int i = 0; o < m.GetLength(0) && i < m.GetLength(1); i++)
                {
                    res[o].input_mask[i / 16] |= (ushort)(m[o, i] ? 1 << (i % 16) : 0);
                }
            }
            return res;
        }

        private static byte[] name16(string s)
        {
            byte[] b = new byte[16];
            byte[] t = Encoding.UTF8.GetBytes(s);
            Array.Copy(t, b, Math.Min(15, t.Length));
            return b;
        }

        public byte[] VideoReport()
        {
            return DataPack.ToBytes(new tag_videoMixer { input_num = (short)Video.GetLength(1), output_num = (short)Video.GetLength(0), input_mask = masks(Video) });
        }

        public byte[] Groups()
        {
            if (GroupBd)
            {
                return DataPack.ToBytes(new tag_group_bd { input_group = InGroup[..8], output_group = OutGroup[..8] });
            }
            return DataPack.ToBytes(new tag_normalGroup { input_group = InGroup[..16], output_group = OutGroup[..16] });
        }

        /// <summary>
        /// Empty mic slots hold -1.
        /// </summary>
        public byte[] HostMics()
        {
            Func<List<short>, short[]> slots = l => l.Concat(Enumerable.Repeat((short)-1, MAX_MIC_NUM)).Take(MAX_MIC_NUM).ToArray();
            return DataPack.ToBytes(new tag_hostMicInfo { host_status = HostStatus, open_de_mic_no = slots(OpenMics), chair_vip_mic_no = slots(OnChairMics) });
        }

        /// <summary>
        /// Levels in hundredths of dB, inputs then outputs: each input a moving programme signal
        /// plus its gain, each output the power sum of the inputs routed to it plus its gain;
        /// muted = -95 dB.
        /// </summary>
        public short[] Levels(double t)
        {
            double[] lin = In.Select((c, i) => c.Mute ? -95 : Math.Min(24, -20 + 9 * Math.Sin(t * 2 * Math.PI / (2.5 + i * 0.37) + i) + c.Gain / 100.0)).ToArray();
            var outs = Out.Select((c, o) =>
            {
                double p = lin.Select((l, i) => Mix[o, i] && l > -95 ? Math.Pow(10, (l + MixGain[o, i] / 100.0) / 10) : 0).Sum();
                return p == 0 || c.Mute || SystemMute ? -95 : Math.Min(24, 10 * Math.Log10(p) + c.Gain / 100.0);
            });
            return lin.Concat(outs).Select(db => (short)Math.Max(-9500, Math.Round(db * 100))).ToArray();
        }
        #endregion

        #region changes
        public static byte[] Param(int module, int func, params int[] values)
        {
            return new cmd_data(module, func, -1, values).ToBytes();
        }

        public static byte[] NameParam(Funcs f, int ch, string name)
        {
            return Param(f.Module, f.Name, ch).Concat(name16(name)).ToArray();
        }

        /// <summary>
        /// Applies one 0x21 payload and returns the 0x21 payloads the device reports back (a gain
        /// step as the gain it led to); text tells what changed.
        /// </summary>
        public List<byte[]> Apply(byte[] d, out string text)
        {
            var res = new List<byte[]>();
            text = "too short";
            if (d.Length < 6)
            {
                return res;
            }
            int module = d[0] | d[1] << 8, func = d[2] | d[3] << 8;
            short v = BitConverter.ToInt16(d, d.Length >= 8 ? 6 : 4);
            text = "module " + module + " func " + func;
            if ((module == ModInput || module == ModOutput) && d.Length >= 8)
            {
                Funcs f = module == ModInput ? InF : OutF;
                Channel[] list = module == ModInput ? In : Out;
                int ch = d[4] | d[5] << 8;
                if (ch >= list.Length)
                {
                    text += ": no channel " + ch;
                    return res;
                }
                text = (module == ModInput ? "in" : "out") + ch + " " + f.Label(func) + " ";
                if (func == f.Name)
                {
                    list[ch].Name = DataConvert.BytesToUTF8(d[6..]);
                    text += "'" + list[ch].Name + "'";
                    res.Add(NameParam(f, ch, list[ch].Name));
                    return res;
                }
                // Gain and mute follow a linked partner (pairs 0-1, 2-3, ...).
                Channel pair = list[ch].Link && (ch ^ 1) < list.Length ? list[ch ^ 1] : null;
                foreach (Channel c in new[] { list[ch], pair }.Where(c => c != null))
                {
                    int n = Array.IndexOf(list, c);
                    if (func == Funcs.Gain || func == f.Step)
                    {
                        c.Gain = (short)Math.Clamp(func == Funcs.Gain ? v : c.Gain + v, c.Min, c.Max);
                        res.Add(Param(f.Module, Funcs.Gain, n, c.Gain));
                        continue;
                    }
                    if (func == Funcs.Mute)
                        c.Mute = v == 1;
                    else if (c == pair)
                        break;
                    else if (func == f.Phantom)
                        c.Phantom = v == 1;
                    else if (func == f.Pol)
                        c.Polarity = v == 1;
                    else if (func == f.Link)
                        c.Link = list[(ch ^ 1) < list.Length ? ch ^ 1 : ch].Link = v == 1;
                    else if (func == f.Min || func == f.Max)
                    {
                        if (func == f.Min) c.Min = v; else c.Max = v;
                        c.Gain = (short)Math.Clamp(c.Gain, c.Min, Math.Max(c.Min, c.Max));
                        res.Add(Param(f.Module, Funcs.Gain, n, c.Gain));
                    }
                    else
                    {
                        text += "(not a setting here) ";
                        break;
                    }
                    res.Add(Param(f.Module, func, n, v));
                }
                text += func == Funcs.Gain || func == f.Step ? list[ch].Gain / 100.0 + " dB" : v.ToString();
            }
            else if ((module == ModMatrix || module == ModVideo) && d.Length >= 8)
            {
                // Byte 4 is the output, byte 5 the input, as MainMatrix/VideoMixer send them.
                bool[,] on = module == ModMatrix ? Mix : Video;
                short[,] gain = module == ModMatrix ? MixGain : VideoGain;
                int o = d[4], i = d[5];
                text = (module == ModMatrix ? "mix" : "video") + " in" + i + "->out" + o + " ";
                if (o >= on.GetLength(0) || i >= on.GetLength(1))
                {
                    text += "out of range";
                }
                else if (func == 1)
                {
                    on[o, i] = v == 1;
                    text += on[o, i] ? "on" : "off";
                    res.Add(Param(module, 1, o | i << 8, v));
                }
                else if (func == 2 || func == 4)
                {
                    gain[o, i] = (short)Math.Clamp(func == 2 ? v : gain[o, i] + v, -7200, 1200);
                    text += "gain " + gain[o, i] / 100.0 + " dB";
                    res.Add(Param(module, 2, o | i << 8, gain[o, i]));
                }
            }
            else if (module == ModSystem && (func == 1 || func == 2))
            {
                v = BitConverter.ToInt16(d, 4);
                if (func == 2) SystemMute = v == 1; else SystemGain = v;
                text = "system " + (func == 2 ? "mute " : "gain ") + v;
                res.Add(Param(module, func, v));
            }
            return res;
        }

        public void SaveScene(int n)
        {
            Scene = n;
            _scenes[n] = (DspState)MemberwiseClone();
            _scenes[n].In = In.Select(c => c.Copy()).ToArray();
            _scenes[n].Out = Out.Select(c => c.Copy()).ToArray();
            _scenes[n].Mix = (bool[,])Mix.Clone();
            _scenes[n].MixGain = (short[,])MixGain.Clone();
        }

        /// <summary>
        /// Takes the scene's saved channels, matrix and system mute; a scene never saved changes
        /// only the scene number.
        /// </summary>
        public void LoadScene(int n)
        {
            Scene = n;
            DspState s = _scenes[n];
            if (s != null)
            {
                In = s.In.Select(c => c.Copy()).ToArray();
                Out = s.Out.Select(c => c.Copy()).ToArray();
                Mix = (bool[,])s.Mix.Clone();
                MixGain = (short[,])s.MixGain.Clone();
                SystemMute = s.SystemMute;
            }
        }

        /// <summary>
        /// Puts channels in group g (in none for g &lt; 0); a channel is in one group at most.
        /// </summary>
        public static void SetGroup(uint[] groups, int g, IEnumerable<int> channels)
        {
            foreach (int ch in channels)
            {
                for (int k = 0; k < groups.Length; k++)
                {
                    groups[k] = groups[k] & ~(1u << ch % 32) | (k == g ? 1u << ch % 32 : 0);
                }
            }
        }

        /// <summary>
        /// Groups set by the app: tag_normalGroup (16 groups), or tag_group_bd (8) when shorter.
        /// </summary>
        public bool TakeGroups(byte[] d)
        {
            object n = d.ToStruct(typeof(tag_normalGroup)), bd = d.ToStruct(typeof(tag_group_bd));
            if (n == null && bd == null)
            {
                return false;
            }
            Array.Clear(InGroup);
            Array.Clear(OutGroup);
            (n != null ? ((tag_normalGroup)n).input_group : ((tag_group_bd)bd).input_group).CopyTo(InGroup, 0);
            (n != null ? ((tag_normalGroup)n).output_group : ((tag_group_bd)bd).output_group).CopyTo(OutGroup, 0);
            return true;
        }

        /// <summary>
        /// Chair/VIP mics have their own list; when ten open mics are on, the one on longest goes
        /// off.
        /// </summary>
        public void SwitchMic(short no, bool on)
        {
            OpenMics.Remove(no);
            OnChairMics.Remove(no);
            List<short> list = ChairMics.Contains(no) ? OnChairMics : OpenMics;
            if (on && list.Count == MAX_MIC_NUM)
            {
                list.RemoveAt(0);
            }
            if (on)
            {
                list.Add(no);
            }
        }
        #endregion
    }
}
