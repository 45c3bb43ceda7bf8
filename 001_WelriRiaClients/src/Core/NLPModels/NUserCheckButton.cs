/*
 * Check button description with checked colours, a group name, a system command and a list of
 * custom commands, alongside the IsSystemCmd and IsCustomCmd flags.
 */
using System.Collections.Generic;
using WelriRia.Clients.Core.Models;

namespace WelriRia.Clients.Core.NLPModels
{
	public class NUserCheckButton:NControlBase
	{
        public string CheckedBackground { set; get; }
        public string CheckedTextColor { set; get; }
        public string GroupName { get; set; }
        public bool IsSystemCmd { set; get; }
        public bool IsCustomCmd { set; get; }
        public SystemCmd SystemCmd { get; set; }

        public List<CustomCmd> ListCmd { get; set; }
    }
    /// <summary>
    /// Adds no members and differs from its base only by type.
    /// </summary>
    public class NUserSkipButton : NUserCheckButton
    {

    }
}
