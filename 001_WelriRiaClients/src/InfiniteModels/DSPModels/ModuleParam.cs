using System.Collections.Generic;

namespace WelriRia.Clients.InfiniteModels.DSPModels
{
    /// <summary>
    /// One parameter of a module on the wire. p_value is the text Utilities.GetJsonParam writes
    /// ("1.5", "'name'", "[i,v]", "[[i,v],[j,w]]", "[in,out,v]"); a device may also send it as JSON.
    /// </summary>
    public class ParamItem
    {
        public int p_id { get; set; }
        public EValueType p_type { get; set; }
        public object p_value { get; set; }
    }

    /// <summary>
    /// The parameters of one module; m_id is the module ID of the layout.
    /// </summary>
    public class ModuleParam
    {
        public string m_id { get; set; }
        public List<ParamItem> datas { get; set; } = new List<ParamItem>();
    }

    /// <summary>
    /// Meter frame: per module, datas[0].p_value holds one level per channel.
    /// </summary>
    public class ModuleParamList
    {
        public List<ModuleParam> level { get; set; }
    }

    /// <summary>
    /// A preset of a device with the parameters of its modules; IsDefault is 1 for the preset the
    /// device runs.
    /// </summary>
    public class DSPPreset
    {
        public string Name { get; set; }
        public int IsDefault { get; set; }
        public List<ModuleParam> Params { get; set; }
    }

    /// <summary>
    /// Which unit of a redundant pair is active (1) and the addresses of both.
    /// </summary>
    public class RedundantStatusEx
    {
        public int MasterActive { get; set; }
        public int SlaveActive { get; set; }
        public string MasterIP { get; set; }
        public string SlaveIP { get; set; }
    }
}
