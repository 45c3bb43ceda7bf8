namespace WelriRia.Clients.Core.Resx
{
    /// <summary>
    /// Named by a using alias in CommonData.3.cs; it holds nothing that the app reads.
    /// </summary>
    public class SwitchPresetResource
    {
    }
}
