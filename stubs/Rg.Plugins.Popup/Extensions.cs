// Stands in for the namespace Rg.Plugins.Popup.Extensions of Rg.Plugins.Popup, which no registry
// here serves. The app imports the namespace but uses none of its members; a namespace exists for
// the compiler only through a type in it, hence this empty internal class.
namespace Rg.Plugins.Popup.Extensions
{
    internal static class NavigationExtensions
    {
    }
}
