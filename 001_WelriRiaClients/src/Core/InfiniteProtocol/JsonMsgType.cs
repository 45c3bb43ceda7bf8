namespace WelriRia.Clients.Core.InfiniteProtocol
{
    /// <summary>
    /// 报文返回内容
    /// </summary>
    public enum JsonMsgResult
    {
        ///<summary>
        /// 未设置
        ///</summary>
        NONE,

        /// <summary>
        /// 获取/查询/设置 正确；
        /// </summary>
        OK,
        /// <summary>
        /// 设置（指令无效）
        /// </summary>
        FAILED,
        /// <summary>
        /// 获取/查询（查询条件没找到）
        /// </summary>
        ERROR
    }
    /// <summary>
    /// 主消息
    /// </summary>
    public enum JsonMsgType
    {
        #region >>>>>>>>>>>>>>>>>>>>>>>个人文件系统>>>>>>>>>>>>>>>>>>>>>>>
        /// <summary>
        /// 工程文件 查询
        /// </summary>
        PROJECTFILE_GET = 0x01,

        /// <summary>
        /// 工程文件 设置
        /// </summary>
        PROJECTFILE_SET = 0x02,

        /// <summary>
        /// 拓扑图 查询
        /// </summary>
        TOPOFILE_GET = 0x03,

        /// <summary>
        /// 拓扑图 设置
        /// </summary>
        TOPOFILE_SET = 0x04,

        #endregion

        #region >>>>>>>>>>>>>>>>>>>>>>>设备相关消息>>>>>>>>>>>>>>>>>>>>>>>

        /// <summary>
        /// 设备信息 查询
        /// </summary>
        DEVINFO_GET = 0x05,

        /// <summary>
        /// 设备信息 设置 需要分类发送
        /// 1.系统名称
        /// 2.静音
        /// 3.音量
        /// 4输出音量
        /// </summary>
        DEVINFO_SET = 0x06,

        /// <summary>
        /// DSP模块参数
        /// </summary>
        DSPPARAM_GET = 0x07,

        /// <summary>
        /// DSP模块参数
        /// </summary>
        DSPPARAM_SET = 0x08,

        /// <summary>
        /// 预设
        /// </summary>
        PRESET_GET = 0x09,

        /// <summary>
        /// 预设
        /// </summary>
        PRESET_SET = 0x0A,

        /// <summary>
        /// 预设召回
        /// </summary>
        PRESET_CALL = 0x0B,

        /// <summary>
        /// Meter数据采集
        /// </summary>
        METER_GET = 0x0C,

        /// <summary>
        /// GPIO 信息查询
        /// </summary>
        GPIO_GET = 0x0D,

        /// <summary>
        /// GPIO设置
        /// </summary>
        GPIO_SET = 0x0E,

        /// <summary>
        /// 订阅Meter数据
        /// WebSocket
        /// </summary>
        METER_SUBS = 0x11,

        /// <summary>
        /// 订阅系统资源数据
        /// CPU
        /// 内存 文件储存空间
        /// WebSocket
        /// </summary>
        DSPRESOURCE_SUBS = 0x12,

        /// <summary>
        /// 播放器 查询/同步
        /// </summary>
        PLAYER = 0x14,

        /// <summary>
        /// 播放器 播放/停止/暂停 控制
        /// </summary>
        PLAY_CONTROL = 0x18,

        /// <summary>
        /// 播放列表 增删该
        /// playlistMgr
        /// </summary>
        PLAYLIST = 0x19,

        /// <summary>
        /// 文档 增删该
        /// docMgr
        /// </summary>
        DOCUMENT = 0x1A,

        /// <summary>
        /// 录音机控制
        /// </summary>
        RECORDER = 0x1B,

        /// <summary>
        /// 双机系统-握手请求业务
        /// 1.主机->备机发送握手信息。
        /// 2.服从ifs协议。
        /// 备用连接通道TCP/IP。端口号：843、 878
        /// </summary>
        DUALSYSTEM_HANDSHAKE_REQ = 0x40,
        /// <summary>
        /// 双机系统-错误响应
        /// </summary>
        DUALSYSTEM_ERR_INFO_RES = 0x41,
        /// <summary>
        /// 订阅双机系统状态数据
        /// </summary>
        DUALSYSTEM_STATUS_SUBS = 0x42,
        /// <summary>
        /// 双机系统查询命令
        /// </summary>
        DUALSYSTEM_GET_STATUS = 0x43,
        /// <summary>
        /// 双机系统设置命令
        /// </summary>
        DUALSYSTEM_SET_CONFIG = 0x44,
        /// <summary>
        /// 双机系统参数查询
        /// </summary>
        DUALSYSTEM_GET_CONFIG = 0x45,
        #endregion
        /// <summary>
        /// 上传文件
        /// </summary>
        UploadFile = 0x80,
        /// <summary>
        /// Explicit codes leave gaps, at 0x0F-0x10, 0x13, 0x15-0x17, 0x1C-0x3F and 0x46-0x7F; a new
        /// code has to avoid every assigned value.
        /// </summary>
        PRESET_SAVE = 0xA0,
        /// <summary>
        /// 用于连接检查。收到正常返回ok
        /// </summary>
        WS_HeartBeat = 0xA1,
    }

    /// <summary>
    /// NONE is 0 and OK is set to 0x01, so the two never collide.
    /// </summary>
    public enum JsonSubMsgType
    {
        NONE,
        /// <summary>
        /// 子消息 开始
        /// json报文START_REQ=0x01,
        /// STRING START_RES = 0x02
        /// </summary>
        OK = 0x01,
    }
}
