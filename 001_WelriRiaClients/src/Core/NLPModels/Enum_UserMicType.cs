namespace WelriRia.Clients.Core.NLPModels
{
    /// <summary>
    /// Microphone role; chairman is 0 and therefore the default.
    /// </summary>
    public enum Enum_UserMicType
    {
        /// <summary>
        /// 主席
        /// </summary>
        chairman,
        /// <summary>
        /// 代表
        /// </summary>
        represent,
        /// <summary>
        /// VIP
        /// </summary>
        vip,
    }
}
