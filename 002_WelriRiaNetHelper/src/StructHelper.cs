using System;
using System.Runtime.InteropServices;

namespace WelriRia.NetHelper
{
    /// <summary>
    /// Members without an explicit value count on from the one before, so reordering or inserting a
    /// member shifts every later value. For example IDLE = 7 makes IN_PROGRESS 8, DYNAMIC 9 and
    /// STATIC 10.
    /// </summary>
    public enum DanteChannelStatus
    {
        DANTE_RXSTATUS_NONE,
        DANTE_RXSTATUS_UNRESOLVED,
        DANTE_RXSTATUS_RESOLVED,
        DANTE_RXSTATUS_RESOLVE_FAIL,
        DANTE_RXSTATUS_SUBSCRIBE_SELF,

        /// <summary>
        /// Values 5 and 6 are unnamed, so casting them yields an enum value with no member name.
        /// </summary>
        DANTE_RXSTATUS_IDLE = 7,
        DANTE_RXSTATUS_IN_PROGRESS,    //正在验证

        DANTE_RXSTATUS_DYNAMIC,
        DANTE_RXSTATUS_STATIC,


        /// <summary>
        /// Counting on from 14, the members run to ROOTING_WAITTING = 35. Values 11 to 13 have no
        /// name.
        /// </summary>
        DANTE_RXSTATUS_MANUAL = 14,
        DANTE_RXSTATUS_NO_CONNECTION,
        DANTE_RXSTATUS_CHANNEL_FORMAT,
        DANTE_RXSTATUS_BUNDLE_FORMAT,
        DANTE_RXSTATUS_NO_RX,
        DANTE_RXSTATUS_RX_FAIL,
        DANTE_RXSTATUS_NO_TX,
        DANTE_RXSTATUS_TX_FAIL,
        DANTE_RXSTATUS_QOS_FAIL_RX,
        DANTE_RXSTATUS_QOS_FAIL_TX,
        DANTE_RXSTATUS_TX_REJECTED_ADDR,
        DANTE_RXSTATUS_INVALID_MSG,
        DANTE_RXSTATUS_CHANNEL_LATENCY,
        DANTE_RXSTATUS_CLOCK_DOMAIN,
        DANTE_RXSTATUS_UNSUPPORTED,
        DANTE_RXSTATUS_RX_LINK_DOWN,
        DANTE_RXSTATUS_TX_LINK_DOWN,
        DANTE_RXSTATUS_DYNAMIC_PROTOCOL,
        DANTE_RXSTATUS_INVALID_CHANNEL,
        DANTE_RXSTATUS_TX_SCHEDULER_FAILURE,
        DANTE_RXSTATUS_SUBSCRIBE_SELF_POLICY,
        DANTE_ROOTING_WAITTING,
        /// <summary>
        /// Each template value counts on from 0x40: MISMATCH_FORMAT is 0x41 and so on up to
        /// TEMPLATE_FULL at 0x44.
        /// </summary>
        DANTE_RXSTATUS_TEMPLATE_MISMATCH_DEVICE = 0x40,
        DANTE_RXSTATUS_TEMPLATE_MISMATCH_FORMAT,
        DANTE_RXSTATUS_TEMPLATE_MISSING_CHANNEL,
        DANTE_RXSTATUS_TEMPLATE_MISMATCH_CONFIG,
        DANTE_RXSTATUS_TEMPLATE_FULL,
        DANTE_RXSTATUS_SYSTEM_FAIL = 0xff,
    };

    /// <summary>
    /// Numbering starts at 1, so default(DanteNetworkMode), which is 0, matches no named member.
    /// </summary>
    public enum DanteNetworkMode
    {
        /// <summary>
        /// The later members are implied as 2, 3 and 4.
        /// </summary>
        SWITCH = 1,
        REDUNDANCE,
        SWITCHAFTERREBOOT,
        REDUNDANCEAFTERREBOOT,
    };

    public enum DanteNetworkType
    {
        LINKLOCAL_ONLY,
        LINKLOCAL_DHCP,
        DHCP_ONLY,
        STATIC
    };

    /// <summary>
    /// dante 设备状态
    /// </summary>
    public enum Dante_state : int
    {
        DR_DEVICE_STATE_ERROR,   //设备出错退出
        DR_DEVICE_STATE_RESOLVING,//设备正在创建中
        DR_DEVICE_STATE_RESOLVED, //设备创建完成
        DR_DEVICE_STATE_QUERYING, //设备正在被查询
        DR_DEVICE_STATE_ACTIVE    //设备被查询了
    };

    /// 音频EQ类型
    public enum Enum_EQType : int
    {
        eq_lpf = 0,                /*低通*/
        eq_hpf = 1,                /*高通*/
        eq_bpf_pq = 2,             /*带通范式Q*/
        eq_bpf_zero = 3,           /*带通范式0增益*/
        eq_notch = 4,              /*陷波*/
        eq_apf = 5,                /*全通,在fc频率处产生-180度相位变化 */
        eq_peaking_eq = 6,         /*均衡器系数 峰化*/
        eq_lowshelf = 7,           /*低搁架(shelf)*/
        eq_highshelf = 8           /*搁架(shelf)*/
    };
    public enum Enum_NetType
    {
        BROADCAST,		/*广播*/
        MULTIGROUPCAST,	/*多播*/
        UNITCAST			/*单播*/
    };

    /// <summary>
    /// Values are implied from 0 for pro_none to 8 for pro_ben, so a new product must go at the end
    /// to keep the existing numbers.
    /// </summary>
    public enum Enum_ProductType
    {
        pro_none,
        pro_uma,       //uma
        pro_ncp_oled,  //blueconsole
        pro_ncp_8k,    //blueconsole +
        pro_uma44d,    //uma44D
        pro_uma64d,    //uma64D
        pro_uma32d,    //uma32D
        pro_lp,        //line_plate
        pro_ben,
        TYPE_AM,
        TYPE_MIC,
    }

    /// <summary>
    /// Values are implied from 0 to 8 in the order listed, so reordering changes what each number
    /// means.
    /// </summary>
    public enum Enum_USB_PLAY_STATE
    {
        USB_PLAYER_STOP,                /*USB搜索到文件，未开始播歌*/
        USB_PLAYER_ING,                 /*USB搜索到文件，正在播歌*/
        USB_PLAYER_PAUSE,               /*USB 搜索到文件，暂停中*/
        USB_REC_STOP,                   /*USB搜索到文件，未开始录音*/
        USB_REC_ING,                    /*USB搜索到文件，正在录音*/
        USB_REC_PAUSE,                  /*U盘录音暂停*/
        USB_NO_DEVICE,                  /*U盘已移除*/
        USB_FILE_CREATE_FAIL,           /*创建文件失败*/
        USB_FILE_WRITE_FAIL,            /*写入文件失败*/

    };

    public enum PreviewParamType
    {
        MAIN,
        INPUTSOURCE,
        XOVER,
        EQ,
        COMPRESS,
        EXPANDER,
        LIMITER,
        AFC,
        AGC,
        AUTOMIXER,
        AEC,
        ANS,
        MATRIX,
        DELAY,
        OUTPUTSETTING
        
    }
    /// <summary>
    /// Values are explicit, so members may be reordered without changing their numbers. The default
    /// value 0 is Complete.
    /// </summary>
    public enum strCode
    {
        Complete = 0,//全部成功
        Failure = 1,//全部失败
        Interrupt = 2,//中断

        Continue = 3,//继续
        Success = 4,//成功
        NoExist = 5,//不存在


        DataErr = 6,
        OffSuccess = 7,
        OffFail = 8,
        OffForce = 9,
        OffDead = 10,
        TimeOut = 11,
        True = 12,
        False = 13,
        UserOrNameError = 14,
        UserIsOnLine = 15,
        UnExists = NoExist,
        FileExists = 16,
    }
    /// <summary>
    /// Values are implied from 0 for SCENE to 5 for ADC, so position sets the number.
    /// </summary>
    public enum egpio_input_type
    {
        GPIO_INPUT_SCENE,//场景
        GPIO_INPUT_MIXER,//透明锁
        GPIO_INPUT_GAIN,//增益
        GPIO_INPUT_MUTE,//静音
        GPIO_INPUT_CMD,//CMD
        GPIO_INPUT_ADC//电阻模拟旋钮
    }
    public enum egpio_output_type
    {
        GPIO_OUTPUT_SCENE,//场景
        GPIO_OUTPUT_LEVEL,//电平
        GPIO_OUTPUT_MUTE,//静音
    }

    /// <summary>
    /// The default value 0 is FINISHED.
    /// </summary>
    public enum ProcessType
    {
        FINISHED = 0X0,
        PROCESSING = 0X1,
        FAILD = 0X2,
    }
    /// <summary>
    /// 返回消息类型头
    /// </summary>
    public enum MsgType : byte
    {
        MSG_GET_DEVINFO = 0x01, //读取设备信息
        MSG_GET_DEVINFO_RES = 0x02, //读取设备信息返回
        MSG_SET_DEVINFO = 0x03, //设置设备信息
        MSG_SET_DEVINFO_RES = 0x04, //设置设备信息返回
        MSG_GET_GPIO = 0x05, //读取GPIO
        MSG_GET_GPIO_RES = 0x06, //读取GPIO返回
        MSG_SET_GPIO = 0x07, //设置GPIO
        MSG_SET_GPIO_RES = 0x08, //设置GPIO返回

        MSG_GET_DEVPARAM = 0x11, //读取设备数据
        MSG_GET_DEVPARAM_RES = 0x12, //读取设备数据返回
        MSG_LOADSENCE = 0x13, //加载场景
        MSG_LOADSENCE_RES =0x14, //加载场景返回
        MSG_SAVESENCE = 0x15, //保存场景
        MSG_SAVESENCE_RES = 0x16, //保存场景返回
        MSG_UPLOADSENCE = 0x17, //提交场景
        MSG_UPLOADSENCE_RES = 0x18, //提交场景返回

        MSG_DISCONNECT = 0xA0, //客户端退出登录
        MSG_LOGIN = 0xA2, //客户端登录
        MSG_LOGIN_RES = 0xA3, //客户端登录返回

        /// <summary>
        /// These codes are out of numeric order, so check for a clash with existing values before
        /// adding one.
        /// </summary>
        MSG_SET_DEVPARAM = 0x21, 
        MSG_SET_DEVPARAM_RES = 0x22,

        MSG_DEV_UPGRATE_REQ = 0x3A, //升级请求
        MSG_DEV_UPGRATE_RES = 0x3B,//升级返回

        MSG_PULS = 0x55,
        MSG_START_LEVEL = 0xAA,//3分钟开始电平

        MSG_CHANNEL_COPY_REQ = 0x50,//通道复制
        MSG_CHANNEL_COPY_RES = 0x51,//通道复制

        MSG_DEV_AUTHOR_REQ       = 0x60,//设备查看keycode请求
        MSG_DEV_AUTHOR_RES       = 0x61,//设备查看keycode返回


        MSG_DEV_REBOOT_REQ = 0x3E,//设备重启

        MSG_DEV_GET_MIXGAIN = 0x65,  //查询交叉点增益命令 0x65

        MSG_DEV_GET_USER_REQ = 0x66,  //获取用户列表
        MSG_DEV_GET_USER_RES = 0x67,  //获取用户列表回复
        MSG_DEV_SET_USER_REQ = 0x68,  //设置用户信息
        MSG_DEV_SET_USER_RES = 0x69,  //设置用户信息回复
        MSG_DEV_SET_GROUP_REQ = 0x6A, //设置组信息
        MSG_DEV_SET_GROUP_RES = 0x6B, //设置组信息回复
        MSG_QUICK_SET_IP_REQ = 0x6C,  //快速设置ip命令
        MSG_QUICK_SET_IP_RES = 0x6D,  //快速设置回复

        MSG_DANTE_RES = 0X6F,  //dante命令
        MSG_DANTE_REQ = 0X6E,//dante命令

        MSG_CMD_SEND = 0x74,//cmd命令

        MSG_GET_NCP_STATUS_REQ  = 0x78,  /* dsp请求开关 新增 20240731 0x78 */
        MSG_GET_NCP_STATUS_RES  = 0x79,  /* 返回状态 新增 20240731 0x79 */
        MSG_SET_MIXER_STATUS_REQ= 0x7A,  /* 开启透明锁 新增 20240731 0x7a */
        MSG_SET_MIXER_STATUS_RES= 0x7B,  /* 开启透明锁结果返回 新增 20240731 0x7b */

        MSG_GET_MOBILEDEVICE  = 0x7c,  /* 获取移动终端列表请求 新增 20240829 0x7c */
        MSG_GET_MOBILEDEVICE_RES   = 0x7d,  /* 返回状态 新增 20240829 0x7d */
        MSG_UPLOAD_USERFILE = 0x7E,//上传文件
        MSG_UPLOAD_USERFILE_RES = 0x7F,
        MSG_DOWNLOAD_USERFILE = 0x80,//下载文件
        MSG_DOWNLOAD_USERFILE_RES = 0x81,

        MSG_ROLE_REVERSAL_REQ = 0x98,//主从切换
        MSG_ROLE_REVERSAL_RES = 0x99,//主从切换

        MSG_REDUNDANT_SWITCH  = 0x9A,//冗余切换

        MSG_ATS_ORDER_GET_REQ  =  0xD0,  /* 获取ats启用设备及顺序 */
        MSG_ATS_ORDER_GET_RES  =  0xD1,
        MSG_ATS_ORDER_SET_REQ  =  0xD2,  /* 设置ats启用设备及顺序 */
        MSG_ATS_ORDER_SET_RES  =  0xD3,
        MSG_ATS_STATE_GET_REQ  =  0xD4,  /* 获取ats 当前启用的设备序号，发生切换 */
        /// <summary>
        /// The request and the response both use 0xD4, so a received byte cannot tell them apart.
        /// </summary>
        MSG_ATS_STATE_GET_RES  =  0xD4,
        /// <summary>
        /// USB_CONTROL and VMIXER_GET_STATUS share 0xB0 and 0xB1. Which one is meant has to come
        /// from context, not from this byte.
        /// </summary>
        MSG_USB_CONTROL_REQ    =  0xB0,   /* USB播放器状态请求 0xb0 */
        MSG_USB_CONTROL_RES    =  0xB1,   /* USB播放器状态返回 0xb1 */
        MSG_VMIXER_GET_STATUS_REQ =  0xB0,  /* 查询数字混音统状态 */
        MSG_VMIXER_GET_STATUS_RES =  0xB1,   /* 返回数字混音统状态接口 */

        MSG_HOST_MIC_GET_REQ     =  0xB2,    /* 获取单Mic开关通道状态 */
        MSG_HOST_MIC_GET_RES     =  0xB3,  /* 返回单Mic开关通道状态 */  
        MSG_HOST_MIC_CTRL_REQ     =  0xB4,   /* 控制单Mic开关通道状态 */
        MSG_HOST_MIC_CTRL_RES     =  0xB5,   /* 返回控制单Mic开关通道状态 */           

        MSG_INFINITECMD            =  0xB6,       /* 初始化载波设备群发的带宽和衰减的配置 */   

        /// <summary>
        /// Names the send side uses for codes named above.
        /// </summary>
        MT_Void = 0x00,
        MSG_SETDEVINFO = MSG_SET_DEVINFO,
        MSG_GETPARAM = MSG_GET_DEVPARAM,
        ParamNotifyRes = MSG_GET_DEVPARAM_RES,
        MSG_LOAD_PRE = MSG_LOADSENCE,
        MSG_SAVE_PRE = MSG_SAVESENCE,
        MSG_SET_PRE_PARAM = MSG_UPLOADSENCE,
        MSG_SET_DSP_PARAM = MSG_SET_DEVPARAM,
        MSG_NCP_UPGRADE = MSG_DEV_UPGRATE_REQ,
        MSG_NPC_HEART_BEAT = MSG_PULS,
        MSG_NCP_LEVEL_NOTIFY = MSG_START_LEVEL,
        DISCONNECT = MSG_DISCONNECT,
        CMD_SERIAL = MSG_CMD_SEND,
        MSG_NETPLAYER_BASE = MSG_USB_CONTROL_REQ,
        MSG_NETPLAYER_GET_PLAYLIST_REQ = MSG_USB_CONTROL_REQ,
        MSG_SETPARAM = MSG_HOST_MIC_CTRL_REQ,
        MSG_GET_ATS_CMD = MSG_ATS_ORDER_GET_REQ,
        MSG_SET_ATS_CMD = MSG_ATS_ORDER_SET_REQ,
    }

    /// <summary>
    /// SubMsgType values are implied after USB_PLAY_START = 0x00. USB_RECORD_START = 0x09 matches
    /// the next implied value, so STOP is 0xC, SET_VOL 0xD, REPORT_PLAYLIST 0xE, PLUGIN 0xF,
    /// PLUGOUT 0x10 and EXCEPTION 0x11.
    /// </summary>
    public enum SubMsgType
    {
        USB_PLAY_START = 0x00,
        USB_PLAY_PAUSE ,
        USB_FFORWARD   ,
        USB_FBACK      ,
        USB_PLAY_PREV  ,
        USB_PLAY_NEXT  ,
        USB_PLAY_INDEX ,
        USB_PLAY_AT_TIME   ,
        USB_PLAY_PASTTIME  , /*0x8*/
        USB_RECORD_START = 0x09       ,
        USB_RECORD_PAUSE   , /*0xa*/
        USB_RECORD_CONTINUE, /*0Xb*/
        USB_RECORD_STOP    ,
        USB_SET_VOL ,

        USB_REPORT_PLAYLIST, /*所有歌曲列表*/

        USB_UDISK_PLUGIN, /*U盘插入*/
        USB_UDISK_PLUGOUT, /*U盘拔出*/
        USB_EXCEPTION, /*PLAYER异常*/

    }


    /// <summary>
    /// EnumButtonStyle, EnumMessageType and EnumDialogResult all start at 0, so their defaults are
    /// DEFAULT, OK and NONE.
    /// </summary>
    public enum EnumButtonStyle
    {
        DEFAULT,
        OK,
        CANCEL,
        YESORNO,
        CUSTOM,
        NONE,
    }

    public enum EnumMessageType
    {
        OK,
        INFO,
        WARNING,
        ERROR,
        QUESTION
    }
    public enum EnumDialogResult
    {
        NONE,
        OK,
        YES,
        NO,
        CANCEL
    }

    /// <summary>
    /// The struct is fixed at 128 bytes. The two views of the packet lie side by side: an array
    /// reference may not overlap the integer id, or the type fails to load.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 128)]
    public struct MsgContent  // 所有发送给客户端的数据包
    {
        public MsgContent_U msgContent_u;
        public byte[] data;
    };
    /// <summary>
    /// Default layout applies here, so field order sets the field positions. id is the first field.
    /// </summary>
    public struct MsgContent_U
    {
        public UInt32 id;
        public byte[] reverse;
        public byte[] data;
    }

    /// <summary>
    /// First byte of a serial/TCP pass-through frame. RS232 and RS485 have the numbers of
    /// EnumProtocolType's RS232 and RS485, which other frames write in the same byte.
    /// </summary>
    public enum BoardOptType
    {
        Board_Null = 0,
        Board_Tcp = 1,
        Board_232 = 2,
        Board_485 = 3,
    }
}
