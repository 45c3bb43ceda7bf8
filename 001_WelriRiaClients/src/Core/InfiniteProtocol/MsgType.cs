namespace WelriRia.Clients.Core.InfiniteProtocol
{
    /// <summary>
    /// Byte-sized codes; requests and responses mostly pair as N and N+1, but the numbers are not
    /// declared in ascending order.
    /// </summary>
    public enum MsgType : byte
    {
        /// <summary>
        /// 获取本机音频设备信息
        /// </summary>
        MSG_GET_DEVINFO = 1,

        /// <summary>
        /// 获取本机音频设备信息——应答
        /// </summary>
        MSG_GET_DEVINFO_RES,

        /// <summary>
        /// 设置本机音频设备信息
        /// </summary>
        MSG_SET_DEVINFO,

        /// <summary>
        /// 设置本机音频设备信息__应答
        /// </summary>
        MSG_SET_DEVINFO_RES,

        /// <summary>
        /// 获取本地IO输入信息
        /// </summary>
        MSG_GET_GPIO,

        /// <summary>
        /// 获取本地IO输入信息——应答
        /// </summary>
        MSG_GET_GPIO_RES,

        /// <summary>
        /// 设置本地IO输出信息
        /// </summary>
        MSG_SET_GPIO,

        /// <summary>
        /// 设置本地IO输出信息——应答
        /// </summary>
        MSG_SET_GPIO_RES,

        /// <summary>
        /// 获取本机音频配置参数
        /// </summary>
        MSG_GET_DEVPARAM = 17,
        /// <summary>
        /// 获取本机音频配置参数  ——应答
        /// </summary>
        MSG_GET_DEVPARAM_RES = 18,

        /// <summary>
        /// 设置本机音频调音场景
        /// </summary>
        MSG_LOADSENCE = 19,
        /// <summary>
        /// 设置本机音频调音场景——应答
        /// </summary>
        MSG_LOADSENCE_RES = 20,

        /// <summary>
        /// 保存调音场景
        /// </summary>
        MSG_SAVESENCE = 21,
        /// <summary>
        /// 保存调音场景——应答
        /// </summary>
        MSG_SAVESENCE_RES = 22,

        /// <summary>
        /// 设置本机音频配置参数
        /// </summary>
        MSG_SET_DEVPARAM = 33,

        /// <summary>
        /// 上传调音场景
        /// </summary>
        MSG_UPLOADSENCE = 23,
        /// <summary>
        /// 上传调音场景——应答
        /// </summary>
        MSG_UPLOADSENCE_RES = 24,

        /// <summary>
        /// 主机与设备之间，用于设备重启或备机重启时，通知主机
        /// </summary>
        MSG_DEV_UPGRATE_REQ = 58,
        /// <summary>
        /// 设备升级——应答
        /// </summary>
        MSG_DEV_UPGRATE_RES = 59,

        /// <summary>
        /// 160 lies outside the sequence around it; every later member must keep an explicit value
        /// that does not clash with it.
        /// </summary>
        MSG_DISCONNECT = 160,//新增，用于 由于网络异常，导致双机系统的WS通讯中断，
                             //通过此报文，同步切主机优先（断电/异常关设备），备机下电后，立即切WS通讯

        MSG_PULS = 85,//心跳消息： 通知xtouch，设备在线。用于发现记录设备

        /// <summary>
        /// 170 stands apart from the paired request and response codes.
        /// </summary>
        MSG_START_LEVEL = 170,//启动频谱消息： 通知启动指定域名信号的频谱数据广播

        /// <summary>
        /// 主机与备机之间，频道复制， 收到此消息后，直接将pbNodeID路径内容copy到pbName文件内
        /// </summary>
        MSG_CHANNEL_COPY_REQ = 0x50,
        /// <summary>
        /// Response code for the 0x50 channel copy, following the N/N+1 pairing.
        /// </summary>
        MSG_CHANNEL_COPY_RES = 0x51,
        /// <summary>
        /// 设备鉴权请求
        /// </summary>
        MSG_DEV_AUTHOR_REQ = 0x60,
        /// <summary>
        /// 设备鉴权响应
        /// </summary>
        MSG_DEV_AUTHOR_RES = 0x61,
        /// <summary>
        /// 查询用户与权限组
        /// </summary>
        MSG_DEV_GET_USER_REQ = 0x66,
        /// <summary>
        /// 查询用户与权限组——响应
        /// </summary>
        MSG_DEV_GET_USER_RES = 0x67,
        /// <summary>
        /// 设定用户与权限组
        /// </summary>
        MSG_DEV_SET_USER_REQ = 0x68,
        /// <summary>
        ///设定 用户与权限组——响应
        /// </summary>
        MSG_DEV_SET_USER_RES = 0x69,
        /// <summary>
        /// 设置权限组
        /// </summary>
        MSG_DEV_SET_GROUP_REQ = 0x6A,
        /// <summary>
        /// 设置权限组——响应
        /// </summary>
        MSG_DEV_SET_GROUP_RES = 0x6B,
        /// <summary>
        /// 0x6c	发指令设定设备IP地址。仅能有设备授权权限（最高权限）的用户才能设置成功。
        /// </summary>

        MSG_QUICK_SET_IP_REQ = 0x6C,
        /// <summary>
        /// 响应
        /// </summary>

        MSG_QUICK_SET_IP_RES = 0x6D,

        /// DANTE添加的发送消息与接收消息
        MSG_DANTE_RES = 0x6F,
        /// <summary>
        /// Here the request, 0x6E, is declared after its response, 0x6F; the pairing comes from the
        /// values, not the order.
        /// </summary>
        MSG_DANTE_REQ = 0x6E,

        /// <summary>
        /// Panel request and response, 0x70/0x71.
        /// </summary>
        MSG_NCP_PANNEL_REQ = 0x70,
        MSG_NCP_PANNEL_RES = 0x71,

        /// <summary>
        /// Decimal 124/125, which are 0x7C/0x7D.
        /// </summary>
        MSG_GET_MOBILEDEVICE = 124,
        MSG_GET_MOBILEDEVICE_RES = 125,

        /// <summary>
        /// 摄像头云台控制
        /// </summary>
        MSG_CTR_CAM_REQ = 0x86,
        /// <summary>
        /// Response code for the 0x86 camera control request.
        /// </summary>
        MSG_CTR_CAM_RES = 0x87,
        /// <summary>
        /// 获取摄像头配置
        /// </summary>
        MSG_GET_CAM_CONFIG_REQ = 0x88,
        /// <summary>
        /// Response code for the 0x88 camera configuration query.
        /// </summary>
        MSG_GET_CAM_CONFIG_RES = 0x89,
        /// <summary>
        /// 保存摄像头配置
        /// </summary>
        MSG_SAVE_CAM_CONFIG_REQ = 0x8A,
        /// <summary>
        /// Response code for the 0x8A camera configuration save.
        /// </summary>
        MSG_SAVE_CAM_CONFIG_RES = 0x8B,
        /// <summary>
        /// Camera command request and response, 0x8C/0x8D.
        /// </summary>
        MSG_SEND_CAM_CMD_REQ = 0x8C,
        MSG_SEND_CAM_CMD_RES = 0x8D,

        /// <summary>
        /// Decimal 162/163, which are 0xA2/0xA3, just after MSG_DISCONNECT at 0xA0.
        /// </summary>
        MSG_LOGIN = 162,
        MSG_LOGIN_RES = 163,

        /// <summary>
        /// Request and response pairs at 0x90-0x95.
        /// </summary>
        MSG_USER_CONFIG_REQ = 0x90,
        MSG_USER_CONFIG_RES = 0x91,
        MSG_DEV_LOCK_REQ = 0x92,
        MSG_DEV_LOCK_RES = 0x93,
        MSG_DEV_DEFAULT_REQ = 0x94,
        MSG_DEV_DEFAULT_RES = 0x95,
        /// <summary>
        /// 混合+总线快速设置
        /// </summary>
        MSG_MIXER_QUICK_SET_REQ = 0x96,
        /// <summary>
        /// Response code for the 0x96 mixer quick-set request.
        /// </summary>
        MSG_MIXER_QUICK_SET_RES = 0x97,

        /// <summary>
        /// 主备机角色切换请求
        /// </summary>
        MSG_ROLE_REVERSAL_REQ = 0x98,
        /// <summary>
        /// 角色切换响应
        /// </summary>
        MSG_ROLE_REVERSAL_RES = 0x99,
        /// <summary>
        /// 主备机工作模式切换
        /// </summary>
        MSG_REDUNDANT_SWITCH = 0x9A,
    }
}
