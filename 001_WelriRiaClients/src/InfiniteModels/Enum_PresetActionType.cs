namespace WelriRia.Clients.InfiniteModels
{
    /// <summary>
    /// CALL is 0 and SAVE is 1.
    /// </summary>
    public enum Enum_PresetActionType
    {
        /// <summary>
        /// 预设召回
        /// </summary>
        CALL,
        /// <summary>
        /// 预设保存
        /// </summary>
        SAVE
    }
}
