namespace WelriRia.Clients.InfiniteModels
{
    public enum Enum_DSPModuleType : int
    {
        /// <summary>
        /// Module codes are grouped by range: inputs 0x01-0x06, outputs 0x10-0x15, modules
        /// 0x20-0x31, filters 0x60-0x6C, effects 0x80-0x82. None at 0 marks no module.
        /// </summary>
        None = 0,
        #region >>>>>>>>>>>>>>>IN OUT<<<<<<<<<<<<<<<<<


        #region >>>>>>>.Input
        /// <summary>
        /// 模拟输入
        /// </summary>
        AnaInput = 0X01,
        /// <summary>
        /// 数字输入
        /// </summary>
        DanteInput = 0x02,
        /// <summary>
        /// 板载AES3输入
        /// </summary>
        ARMInput = 0x03,
        /// <summary>
        /// USB输入
        /// </summary>
        USBInput = 0x04,
        /// <summary>
        /// 回声消除输入
        /// </summary>
        AECInput = 0x05,
        /// <summary>
        /// 录音机
        /// </summary>
        Recorder = 0x06,
        #endregion

        #region >>>>>>>>>Output
        /// <summary>
        /// 模拟输出
        /// </summary>
        AnaOutput = 0x10,
        /// <summary>
        /// 数字输出
        /// </summary>
        DanteOutput = 0x11,
        /// <summary>
        /// 板载AES3输出
        /// </summary>
        ARMOutput = 0x12,
        /// <summary>
        /// USB输出
        /// </summary>
        USBOutput = 0x13,
        /// <summary>
        /// 回声消除输出
        /// </summary>
        AECOutput = 0x14,
        /// <summary>
        /// 播放器
        /// </summary>
        Player = 0x15,
        #endregion
        #region >>>>>>>>>>>>Module 功能模块<<<<<<<<<<<<<<<<<<<<<<
        /// <summary>
        /// 电平表
        /// </summary>
        Meter = 0x20,
        /// <summary>
        /// 扩展器
        /// </summary>
        Expander = 0x21,
        /// <summary>
        /// 压缩器
        /// </summary>
        Compress = 0x22,
        /// <summary>
        /// 限幅器
        /// </summary>
        Limiter = 0x23,
        /// <summary>
        /// 混频器
        /// </summary>
        Mixer = 0x24,
        /// <summary>
        /// 延时器
        /// </summary>
        Delay = 0x25,
        /// <summary>
        /// 增益
        /// </summary>
        Gain = 0x26,
        /// <summary>
        /// 自动增益分享
        /// </summary>
        GainSharingAM = 0x27,
        /// <summary>
        /// 自动开门
        /// </summary>
        GatingAM = 0x28,
        /// <summary>
        /// 连续SPL
        /// </summary>
        ContinuitySPL = 0x29,
        /// <summary>
        /// 分贝差SPL
        /// </summary>
        GapSPL = 0x2A,
        /// <summary>
        /// 帐户混音器
        /// </summary>
        Ducker = 0x2B,

        /// <summary>
        /// 自动增益
        /// </summary>
        AGC = 0x2C,
        /// <summary>
        /// 路由
        /// </summary>
        Router = 0x2D,

        /// <summary>
        /// 音调发生器
        /// </summary>
        SignalGenerator = 0x2E,
        /// <summary>
        /// 噪声门
        /// </summary>
        Gate = 0x2F,
        /// <summary>
        /// gpio 输入数据
        /// </summary>
        LogicGpioIn = 0x30,
        /// <summary>
        /// ogpio 输入数据
        /// </summary>
        LogicGpioOut = 0x31,
        #endregion

        #region >>>>>>PeakandNotchFilter 


        /// <summary>
        /// PEQ
        /// </summary>
        EQ = 0x60,
        /// <summary>
        /// GEQ	峰点均衡滤波器
        /// </summary>
        GEQ = 0x61,
        /// <summary>
        /// 交叉分频器	HighandLow shelvingfilter
        /// </summary>
        CrossOver = 0x62,
        /// <summary>
        /// NHS	限波器
        /// </summary>
        NHS = 0x63,
        /// <summary>
        /// 回音消除器	Allpassfilter
        /// </summary>
        AEC = 0x64,

        /// <summary>
        /// 限幅反馈抑制器	Highpassfilter
        /// </summary>
        ANS = 0x65,
        /// <summary>
        /// FIR 算法滤波器
        /// </summary>
        FIR = 0x66,
        /// <summary>
        /// 自动反馈抑制器
        /// </summary>
        AFC = 0x67,

        #region r基本滤波器
        /// <summary>
        /// 高通滤波器
        /// </summary>
        Highpass=0x68,
        /// <summary>
        /// 低通滤波器
        /// </summary>
        Lowpass=0x69,
        /// <summary>
        /// 高架滤波器
        /// </summary>
        Highshelf=0x6A,
        /// <summary>
        /// 低架滤波器
        /// </summary>
        Lowshelf=0x6B,


        /// <summary>
        /// 用于相位调整
        /// </summary>
        AllPass=0x6C,
        #endregion
        #endregion

        #endregion

        #region >>>>>>>>>>Effect 1037<<<<<<<<<<<

        /// <summary>
        /// 混响器
        /// </summary>
        Reverb = 0x80,
        /// <summary>
        /// 回声器
        /// </summary>
        Echo = 0x81,
        /// <summary>
        /// 移调
        /// </summary>
        Pitch = 0x82,
        #endregion

    }
}
