namespace WelriRia.Clients.Core.Models
{
    /// <summary>
    /// Side of a level meter that carries the scale marks; None hides the scale.
    /// </summary>
    public enum Enum_MarkAlign
    {
        Default,
        Left,
        Right,
        None,
    }
}
