namespace WelriRia.Clients.Core.NLPModels
{
    /// <summary>
    /// 视频会议时设备类型区分
    /// </summary>
    public enum Enum_UserDeviceType
    {
        /// <summary>
        /// Audio is 0, Conference is 1.
        /// </summary>
        Audio, //音频
        Conference, //视频会议
    }
}
