namespace WelriRia.Clients.InfiniteModels
{
    /// <summary>
    /// A user-facing device module, found by ModuelID and IPAddr and placed on screen through
    /// ILocation.
    /// </summary>
    public  interface IDSPUserBase :ILocation
    {
         /// <summary>
        /// 模块ID
        /// </summary>
        string ModuelID { get; set; }
        /// <summary>
        /// 模块IP
        /// </summary>
        string IPAddr { get; set; }
        /// <summary>
        /// 功能模块类型
        /// </summary>
        Enum_DSPModuleType DSPModuleType { get; set; }
        //输出DSP功能块索引，从0开始
        int OutIndex { get; set; }
        //输入DSP功能块索引，一个DSP功能块可能有多个输入，从0开始
        int InIndex { get; set; }
        /// <summary>
        /// 最小值
        /// </summary>
        float MinValue { get; set; }
        /// <summary>
        /// 最大值
        /// </summary>
        float MaxValue { get; set; }
        /// <summary>
        /// 设备值
        /// </summary>
        float Value { get; set; }
        /// <summary>
        /// 是否开启冗余机
        /// </summary>
        bool IsRedundant { get; set; }
        /// <summary>
        /// 备机IP
        /// </summary>
        string BackupIPAddr { get; set; }
        //是否镜像模块
        bool IsMirrorImage { get; set; }
        //镜像DSPIP地址，没有则为空字符串
        string MirrorImageIPAddr { get; set; }
    }
}
