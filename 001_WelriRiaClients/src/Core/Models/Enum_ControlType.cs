/*
 * User control kinds, with None as 0 and UserMixerGain last at 17. They cover buttons, gains,
 * levels, labels, text inputs and status indicators.
 */
namespace WelriRia.Clients.Core.Models
{
    public enum Enum_ControlType
    {
        None = 0,
        UserButton,
        UserChan,
        UserEditLabel,
        UserMuteButton,
        UserPresetButton,
        UserGain,
        UserLevel,
        UserMixerButton,
        StatusLED,
        UserCheckButton,
        UserTextBox,
        UserCombobox,
        UserSkipPage,//通用跳转页按钮
        UserSkipButton,//通用跳转按钮，返回上一页+按键用于home页的音乐设备跳转
        UserDeviceStatus,
        UserMicrophone,//麦克风图片控件
        UserMixerGain,// MIXER专用GAIN
    }
}
