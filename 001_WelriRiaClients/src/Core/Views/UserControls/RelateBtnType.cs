/*
 * Eighteen control kinds as ordinals 0 to 17. Some names match Enum_ControlType but the numbers
 * differ: StatusLED is 11 here and 9 there.
 */
namespace WelriRia.Clients.Core.Views.UserControls
{
    public enum RelateBtnType
    {
        CornerToogleButton,
        RoutePageButton,
        EditCornerToggleButton,
        LabelExt,
        LevelLabel,
        TextBoxExt,
        Meter,
        SliderExt,
        UserEditLabel,
        StepButton,
        ValueLED,
        StatusLED,
        UserMuteButton,
        UserLevel,
        PresetButton,
        UserPresetButton,
        UserMixerButton,
        UserCheckButton,
    }
}
