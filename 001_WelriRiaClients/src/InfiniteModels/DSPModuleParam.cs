using WelriRia.Clients.Core;
using WelriRia.Clients.Core.InfiniteProtocol;
using WelriRia.Clients.InfiniteModels.DSPModels;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace WelriRia.Clients.InfiniteModels
{
    /// <summary>
    /// The modules of one device that the layout binds, keyed by module ID. A change of a module
    /// value is sent to DevIP as DSPPARAM_SET; values from the device come in through SetParam.
    /// </summary>
    public class DSPModuleParam
    {
        /// <summary>
        /// Set while SetParam applies values on this thread, so they are not sent back.
        /// </summary>
        [ThreadStatic]
        private static bool isSetting;

        /// <summary>
        /// Per module: (p_id, first item index or -1) to the value it addresses.
        /// </summary>
        private readonly Dictionary<string, Dictionary<(uint, int), NotifyValueInfo>> dicFieldInfos = new Dictionary<string, Dictionary<(uint, int), NotifyValueInfo>>();

        public IPAddress DevIP { get; set; }

        public Dictionary<string, BaseParam> DicDSPParams { get; set; } = new Dictionary<string, BaseParam>();

        /// <summary>
        /// Creates the module class CommonData.DicDSPModules names for the type; null for a type
        /// with no class.
        /// </summary>
        public BaseParam InitParam(Enum_DSPModuleType type, string moduleId, int tagId, string tParam)
        {
            if (CommonData.DicDSPModules == null || !CommonData.DicDSPModules.ContainsKey(type))
            {
                return null;
            }
            Type t = Type.GetType(CommonData.DicDSPModules[type]);
            if (t == null)
            {
                return null;
            }
            BaseParam param = (BaseParam)Activator.CreateInstance(t);
            param.ModuleID = moduleId;
            param.TagID = tagId;
            param.InitParam(tParam);
            DicDSPParams[moduleId] = param;
            dicFieldInfos.Remove(moduleId);
            return param;
        }

        /// <summary>
        /// Sends every later change of a module value to the device.
        /// </summary>
        public void InitNotifyValue()
        {
            foreach (var param in DicDSPParams.Values)
            {
                param.NotifyValueChanged -= Param_NotifyValueChanged;
                param.NotifyValueChanged += Param_NotifyValueChanged;
            }
        }

        private void Param_NotifyValueChanged(object sender, NotifyValueInfo info)
        {
            if (isSetting)
            {
                return;
            }
            ModuleParam moduleParam = new ModuleParam() { m_id = info.Param.ModuleID };
            Utilities.GetJsonParam(new List<NotifyValueInfo> { info }, ref moduleParam);
            if (moduleParam.datas.Count > 0)
            {
                WebSocketHelper.SendMessage(DevIP, new JsonMsg() { msg_type = JsonMsgType.DSPPARAM_SET, contents = moduleParam });
            }
        }

        /// <summary>
        /// Applies the values of a module of this set without sending them back. p_value is read
        /// in the forms GetJsonParam writes: a scalar, [i,v], [in,out,v] or a list of these. Its
        /// callers run it on the UI thread.
        /// </summary>
        public void SetParam(ModuleParam p)
        {
            if (p?.m_id == null || p.datas == null || !DicDSPParams.TryGetValue(p.m_id, out BaseParam param))
            {
                return;
            }
            if (!dicFieldInfos.TryGetValue(p.m_id, out var fields))
            {
                fields = new Dictionary<(uint, int), NotifyValueInfo>();
                foreach (var info in param.CompileFiledList)
                {
                    fields[(info.FieldInfo.FieldIndex, info.FieldInfo.ItemIndexs.Length > 0 ? info.FieldInfo.ItemIndexs[0] : -1)] = info;
                }
                dicFieldInfos[p.m_id] = fields;
            }
            isSetting = true;
            try
            {
                foreach (var item in p.datas)
                {
                    JToken value = toToken(item.p_value);
                    if (value is JArray array && array.Count > 0)
                    {
                        foreach (JArray entry in array[0] is JArray ? array.ToList() : new List<JToken> { array })
                        {
                            int index = entry.Count == 3 ? (int)entry[0] * (param as IRouter).OutputNum + (int)entry[1] : (int)entry[0];
                            setValue(fields, (uint)item.p_id, index, entry[entry.Count - 1]);
                        }
                    }
                    else if (value != null)
                    {
                        setValue(fields, (uint)item.p_id, -1, value);
                    }
                }
            }
            finally
            {
                isSetting = false;
            }
        }

        private static void setValue(Dictionary<(uint, int), NotifyValueInfo> fields, uint pid, int index, JToken value)
        {
            if (fields.TryGetValue((pid, index), out NotifyValueInfo info))
            {
                info.Value.Value = ((JValue)value).Value;
            }
        }

        /// <summary>
        /// p_value as JSON: text that starts with '[' is parsed, 'text' loses its quotes.
        /// </summary>
        private static JToken toToken(object value)
        {
            if (value is string s)
            {
                s = s.Trim();
                if (s.StartsWith("["))
                {
                    return JToken.Parse(s);
                }
                return new JValue(s.Length > 1 && s[0] == '\'' && s[s.Length - 1] == '\'' ? s.Substring(1, s.Length - 2) : s);
            }
            return value == null ? null : JToken.FromObject(value);
        }
    }
}
