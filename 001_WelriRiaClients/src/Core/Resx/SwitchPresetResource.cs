namespace WelriRia.Clients.Core.Resx
{
    /// <summary>
    /// Named by a using alias in CommonData.InfinitePresetsAndEvents.cs; it holds nothing that the app reads.
    /// </summary>
    public class SwitchPresetResource
    {
    }
}
