/*
 * Selects the NLP or Infinite platform, valued 0 and 1.
 */
namespace WelriRia.Clients.Core.Models
{
    public enum Enum_Platform
    {
        NLP,
        Infinite
    }
}
